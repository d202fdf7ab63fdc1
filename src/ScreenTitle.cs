/*
 * Hides the debug label object when the title screen starts.
 */
using UnityEngine;

public class ScreenTitle : AScreen {
    
	public GameObject _labelDebug;
	public void Start()
	{
		_labelDebug.SetActive(false);
	}
}
