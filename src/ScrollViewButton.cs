/*
 * Scrolls an NGUI scroll view from a button. A press scrolls once by clickStrength. Holding past
 * clickDurationThreshold scrolls continuously at stickyPressStrength per second, and the hold
 * releases itself when the scroll bar reaches the end in that direction.
 */
using UnityEngine;

public class ScrollViewButton : MonoBehaviour {
	
	public enum E_Direction
	{
		Positive,
		Negative,
	}
	
	public UIScrollView scrollView;
	public E_Direction direction;

	private bool _beingPressed = false;
	
	public float clickStrength = .1f;
	public float clickDurationThreshold = .2f;
	public float stickyPressStrength = .5f;
	
	/// <summary>
	/// Set to -1 while the button is not pressed.
	/// </summary>
	private float _pressStartTime = -1;

	private void Start()
	{
		_beingPressed = false;
		_pressStartTime = -1;
	}

	private void Update()
	{
		if(_beingPressed)
		{
			if(Time.time >= _pressStartTime + clickDurationThreshold)
			{
				// Example: a strength of 0.5 at 60 fps scrolls about 0.0083 per frame.
				scrollView.Scroll(stickyPressStrength * Time.deltaTime * (direction == E_Direction.Positive ? 1 : -1));
				
				if(direction == E_Direction.Positive)
				{
					// Whether the end value is 0 or 1 depends on each bar's fill direction.
					// Reaching it within 0.001 releases the press.
					if((scrollView.verticalScrollBar != null && IsApproxEqual(scrollView.verticalScrollBar.value, scrollView.verticalScrollBar.fillDirection == UIProgressBar.FillDirection.TopToBottom ? 0 : 1, 0.001f)) ||
					   (scrollView.horizontalScrollBar != null && IsApproxEqual(scrollView.horizontalScrollBar.value, scrollView.horizontalScrollBar.fillDirection == UIProgressBar.FillDirection.RightToLeft ? 1 : 0,  0.001f)))
					{
						OnPress(false);
					}
				}
				else
				{
					if((scrollView.verticalScrollBar != null && IsApproxEqual(scrollView.verticalScrollBar.value, scrollView.verticalScrollBar.fillDirection == UIProgressBar.FillDirection.TopToBottom ? 1 : 0, 0.001f)) ||
					   (scrollView.horizontalScrollBar != null && IsApproxEqual(scrollView.horizontalScrollBar.value, scrollView.horizontalScrollBar.fillDirection == UIProgressBar.FillDirection.RightToLeft ? 0 : 1,  0.001f)))
					{
						OnPress(false);
					}
				}
			}
		}
	}


	public void OnGUI()
	{
	}

	public void OnPress(bool ispressed)
	{
		_beingPressed = ispressed;
		
		if(ispressed == false)
		{
			_pressStartTime = -1;
		}
		else
		{
			_pressStartTime = Time.time;
			
			// This first nudge applies to every press, whether short or held.
			scrollView.Scroll(clickStrength * (direction == E_Direction.Positive ? 1 : -1));
		}
	}
	
	private bool IsApproxEqual(float a, float b, float tolerance = 0.00005f)
	{
	    return Mathf.Abs(a - b) < tolerance;
	}
}
