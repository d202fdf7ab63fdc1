/*
 * Runs a timed security mini-game. Show enables the panel, puts one good button and five bad ones
 * at random in six placeholders, and starts a bar draining from startValue. A good click raises
 * the bar, and each round CheckBarProgress shuffles new buttons and drains faster. A bad click
 * empties the bar. A full bar awards bonusPoints, and an empty one shows the failure message. Only
 * one tween is kept, in _barTween, and it is killed before each new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG;
using DG.Tweening;

public class PanelAccidentQTE : Singleton<PanelAccidentQTE>
{
	[Serializable]
	public     class ButtonSetup
	{
		public     string name;
		public     GameObject prefab;
		public     Color background = Color.white;
		public     List<EventDelegate> onClick;
	}

	public     Transform[] placeholders;
	public     ButtonSetup buttonGood;
	public     ButtonSetup buttonBad;

	public     UITexture barFill;

	public     int bonusPoints = 10;

	private     Tweener _barTween;

	public     float startValue = 0.5f;
	public     float emptyTime = 10f;
	public     float emptyTimeDec = 2f;
	private     float _emptyTime = 0f;

	public     float bonusTime = 2f;

	public     void Start()
	{
		GetComponent<UIPanel>().enabled = false;
	}

	public     void Show()
	{
		GetComponent<UIPanel>().enabled = true;
		// Killing without completing keeps an older tween's OnComplete from starting another
		// round.
		_barTween.Kill(false);
		RemoveButtons();
		CreateButtons();
		InitBar();
	}

	public     void Hide()
	{
		RemoveButtons();
		GetComponent<UIPanel>().enabled = false;
	}

	private     void InitBar()
	{
		_emptyTime = emptyTime;
		barFill.fillAmount = startValue;
		// The duration scales with the fill, so the drain rate stays at one full bar per
		// _emptyTime. With 10 and 0.5, the bar empties in 5 seconds.
		_barTween = DOTween.To(
			() => barFill.fillAmount,
			x => barFill.fillAmount = x, 0, _emptyTime * barFill.fillAmount)
				.OnComplete(CheckBarProgress);
	}

	private     void CreateButtons()
	{
		// The good button takes a position first, and each chosen index is removed so that no two
		// buttons share a placeholder.
		List<int> availablePositions = new List<int>() { 0, 1, 2, 3, 4, 5 };

		int position = RandomGenerator.getRandomRange(0, availablePositions.Count - 1);
		int newPos = availablePositions[position];
		CreateButton(buttonGood, newPos);
		availablePositions.RemoveAt(position);

		while(availablePositions.Count > 0)
		{
			position = RandomGenerator.getRandomRange(0, availablePositions.Count - 1);
			newPos = availablePositions[position];
			CreateButton(buttonBad, newPos);
			availablePositions.RemoveAt(position);		
		}
	}

	private     void CreateButton(ButtonSetup setup, int position)
	{
		GameObject button = (GameObject)Instantiate(setup.prefab, Vector3.zero, Quaternion.identity);
		// The label is optional, but the prefab needs a UITexture and a UIButton.
		if(button.GetComponentInChildren<UILabel>())
		{
			button.GetComponentInChildren<UILabel>().text = setup.name;
		}
		button.GetComponentInChildren<UITexture>().color = setup.background;
		button.GetComponentInChildren<UIButton>().onClick = setup.onClick;
		button.name = "Button" + setup.name;
		button.transform.parent = placeholders[position];
		button.transform.localPosition = Vector3.zero;
		button.transform.localScale = Vector3.one;
	}

	public     void RemoveButtons()
	{
		for(int i = 0; i<placeholders.Length;i++)
		{
			foreach (Transform child in placeholders[i].transform)
			{
				Destroy(child.gameObject);
			}
		}
	}

	public     void OnClickButtonGood()
	{
		_barTween.Kill(false);
		RemoveButtons();

		// With _emptyTime 10 and bonusTime 2, the bar gains 0.2 (0.5 becomes 0.7) over half a
		// second, which is two seconds of drain.
		float newValue = barFill.fillAmount + ((1f / _emptyTime) * bonusTime);
		_barTween = DOTween.To(
			() => barFill.fillAmount,
			x => barFill.fillAmount = x, newValue, 0.5f)
				.OnComplete(CheckBarProgress);
	}

	public     void OnClickButtonBad()
	{
		_barTween.Kill(false);
		// Hide clears the buttons, and the bar then drains to 0 so that CheckBarProgress reports
		// the failure.
		Hide();

		_barTween = DOTween.To(
			() => barFill.fillAmount,
			x => barFill.fillAmount = x, 0, 0.5f)
				.OnComplete(CheckBarProgress);
	}

	public     void CheckBarProgress()
	{
		// The fill must land exactly on 1 or 0 to end the game, and any other value starts another
		// round.
		if(barFill.fillAmount == 1f)
		{
			Hide();
			Singleton<PanelTop>.Get.score.AddPoints(bonusPoints,ScoreGauge.FillType.ShowSegment);
			Singleton<PanelTop>.Get.ShowMessage("Zone sécurisée", false, 1.3f);
		} else if (barFill.fillAmount == 0f)
		{
			Hide();
			Singleton<PanelTop>.Get.ShowMessage("Sécurisation ratée", false, 1.3f);
		} else {
			CreateButtons();
			// With the defaults 10 and 2, the drain time falls to 8, 6, 4, 2 and then 0, and cuts
			// stop once it is no longer above 1.
			if(_emptyTime > 1f)
			{
				_emptyTime -= emptyTimeDec;
			}
			_barTween = DOTween.To(
				() => barFill.fillAmount,
				x => barFill.fillAmount = x, 0, _emptyTime * barFill.fillAmount)
					.OnComplete(CheckBarProgress);
		}
	}

	public void Update () 
	{

		// Pressing A brakes the player and opens the mini-game directly.
		if (Input.GetKeyUp(KeyCode.A))
		{
			Player.instance.switchState(C.PLAYER_STATE_BRAKING);
			Singleton<PanelButtons>.Get.HideLayout();
			Singleton<PanelAccidentQTE>.Get.Show();
		}
	}
}
