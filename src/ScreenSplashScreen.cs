/*
 * Plays a sequence of splash textures, then loads the "Screens" scene asynchronously.
 * DisplayNextScreen hides every texture and activates the next one at alpha 0. CloseCurrentScreen
 * holds the current screen, fades it out and then calls DisplayNextScreen again. On the last
 * screen, it skips the hold and fade and loads the scene at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenSplashScreen : AScreen
{
	public List<UITexture> _screens;

	private UITexture _currentUiTexture;
	private UIPlaySound _currentSound;

	[Tooltip("Temps que met un écran à fade avant de passer à un autre")]
	public float closeScreenDuration = .5f;
	[Tooltip("Temps durant lequel un écran reste affiché")]
	public float screenDisplayDuration = 1.5f;

	/// <summary>
	/// Starts at -1 so that the first DisplayNextScreen call shows index 0.
	/// </summary>
	private int _currentScreenIndex = -1;

	public void Start()
	{
		_currentScreenIndex = -1;

		DisplayNextScreen();
	}

	private void disableAllScreens()
	{
		foreach(UITexture _texture in _screens)
		{
			if(_texture != null)
				_texture.gameObject.SetActive(false);
		}
	}

	public void DisplayNextScreen()
	{
		disableAllScreens();

		_currentScreenIndex++;

		if(_currentScreenIndex < _screens.Count)
		{

			_currentUiTexture = _screens[_currentScreenIndex].GetComponent<UITexture>();
			_currentUiTexture.alpha = 0;

			_screens[_currentScreenIndex].gameObject.SetActive(true);
		}
		else
		{
			Application.LoadLevelAsync("Screens");
		}
	}

	public void CloseCurrentScreen()
	{
		StartCoroutine(cCloseCurrentScreen());
	}

	IEnumerator cCloseCurrentScreen()
	{
		_currentUiTexture = _screens[_currentScreenIndex].GetComponent<UITexture>();
		_currentSound = _screens[_currentScreenIndex].GetComponent<UIPlaySound>();

		// The sound plays only for screens before the last one.
		if(_currentScreenIndex < _screens.Count-1)
		{
			if(_currentSound != null)
			{
				_currentSound.Play();
			}
		}
		else
		{
			Application.LoadLevelAsync("Screens");
			yield break;
		}

		yield return new WaitForSeconds(screenDisplayDuration);

		_currentUiTexture = _screens[_currentScreenIndex].GetComponent<UITexture>();
		_currentSound = _screens[_currentScreenIndex].GetComponent<UIPlaySound>();

		float currentAlpha = 1;
		float currentDuration = 0;
	

		// Linear fade: with a 0.5 s duration, alpha is 0.5 after 0.25 s. Clamping the elapsed time
		// makes alpha reach exactly 0, which ends the loop.
		while(currentAlpha > 0)
		{
			currentDuration += Time.deltaTime;

			if(currentDuration >= closeScreenDuration)
			{
				currentDuration = closeScreenDuration;
			}

			currentAlpha = 1 - (currentDuration / closeScreenDuration);
			_currentUiTexture.alpha = currentAlpha;

			yield return null;
		}

		DisplayNextScreen();
	}
}
