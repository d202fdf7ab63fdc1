/*
 * Invokes events when the mouse is released after a press on this collider.
 */
using UnityEngine;
using UnityEngine.Events;

public class Button : MonoBehaviour 
{
	public UnityEvent events = new UnityEvent();
	
	void OnMouseUp()
	{
		events.Invoke();
	}
}
