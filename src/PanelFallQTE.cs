/*
 * Runs a tap-to-refill gauge: the bar starts at startValue and drains toward empty, and each
 * OnClickButton pushes it up. CheckBarProgress runs whenever a tween ends. A full bar wins with
 * points and a message, an empty bar loses, and anything between restarts the drain with a shorter
 * full-bar time.
 */
using UnityEngine;
using DG.Tweening;

public class PanelFallQTE : Singleton<PanelFallQTE>
{
    public Transform[] placeholders;
	public ButtonSetup buttonGood;
	public ButtonSetup buttonBad;

	public UITexture barFill;

	public int bonusPoints = 10;
	public float startValue = 0.5f;
	public float emptyTime = 10.0f;
	public float emptyTimeDec = 2.0f;
	public float bonusTime = 2.0f;

	private Tweener _barTween;
	private float _emptyTime = 0.0f;


	// Use this for initialization
	public void Start ()
	{
		// Only the UIPanel is disabled, so the GameObject stays active for Show.
		GetComponent<UIPanel>().enabled = false;
	}

    public void Show()
    {
		GetComponent<UIPanel>().enabled = true;

		InitBar();
	}

	public void Hide()
	{
		GetComponent<UIPanel>().enabled = false;
	}

	private void InitBar()
	{
		_emptyTime = emptyTime;
		barFill.fillAmount = startValue;
		// The duration scales with the fill, so the bar drains at one full bar per _emptyTime
		// seconds. With 10 and 0.5, the drain lasts 5 seconds.
		_barTween = DOTween.To(() => barFill.fillAmount, x => barFill.fillAmount = x, 0.0f, _emptyTime * barFill.fillAmount).OnComplete(CheckBarProgress);
	}

	public void OnClickButton()
	{
		_barTween.Kill();
		// The bonus equals bonusTime seconds of drain; with _emptyTime 10 and bonusTime 2, that is
		// +0.2. The fill stops at 1.0, which CheckBarProgress takes as the win.
		float target = barFill.fillAmount + ((1f / _emptyTime) * bonusTime);
		_barTween = DOTween.To(() => barFill.fillAmount, x => barFill.fillAmount = x, target, 0.125f).OnComplete(CheckBarProgress);
	}


	public void CheckBarProgress ()
	{
		if (barFill.fillAmount == 1.0)
		{
			Hide();
			Player.instance.winGetUp();
			Singleton<PanelTop>.Get.score.AddPoints(5, ScoreGauge.FillType.ShowSegment);
			Singleton<PanelTop>.Get.ShowMessage("Accident évité", false, 1.3f);
		}
		else if (barFill.fillAmount == 0.0)
		{
			Hide();
			Player.instance.loseGetUp();
		}
		else
		{
			if (_emptyTime > 1.0f)
			{
				// While above 1, the full-bar time drops each check; with defaults it goes 10, 8,
				// 6, 4.
				_emptyTime = _emptyTime - emptyTimeDec;
			}
			_barTween = DOTween.To(() => barFill.fillAmount, x => barFill.fillAmount = x, 0.0f, _emptyTime * barFill.fillAmount).OnComplete(CheckBarProgress);
		}
	}

	[System.Serializable]
	public class ButtonSetup
	{
		public string name;
		public GameObject prefab;
		public Color background = Color.white;
		public System.Collections.Generic.List<EventDelegate> onClick;
	}
}
