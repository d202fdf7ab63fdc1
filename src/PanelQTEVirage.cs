/*
 * Runs a tap challenge during a turn. Show records the direction, shows one button and runs the
 * game at half speed. Each click handler either raises one bar by one share of the player's
 * required press count, or tweens it back to zero, depending on that direction. When a bar tween
 * finishes, CheckBarProgress reports a full bar as success or an empty one as failure to Player.
 * Hide stops any tween, empties both bars and restores normal time.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class PanelQTEVirage : Singleton<PanelQTEVirage>
{

	public UIButton buttonleft;
	public UIButton buttonright;
	[Serializable]
	public class LevelParams{
		public float count;
	}
	public GameObject viragegauche;
	public GameObject viragedroite;
	public UITexture bargauche;
	public UITexture bardroite;
	public LevelParams[] levels;
	/// <summary>
	/// Set by Show; decides whether each click handler fills its bar or drains it.
	/// </summary>
	private bool sensDroit;
	private bool speed;
	public UILabel indication;
	/// <summary>
	/// Killed before every new bar tween, so only the latest press animates and calls
	/// CheckBarProgress.
	/// </summary>
	private Tweener _barTween;
	private int tempInt;
	private Texture tempTexture;
	
	public void Start () {
		gameObject.SetActive(false);
	}
	

	
	public void Show(bool _sensDroit){
		sensDroit=_sensDroit;
		gameObject.SetActive(true);
		viragedroite.SetActive(_sensDroit);
		viragegauche.SetActive(!_sensDroit);
		
		indication.text="Appuie "+Player.instance.iVirageReleveCount+" fois !";
		
		buttonleft.gameObject.SetActive(_sensDroit);
		buttonright.gameObject.SetActive(!_sensDroit);
		// Both bars restart from 0.1 rather than 0, which CheckBarProgress would read as a loss.
		bargauche.fillAmount=0.1f;
		bardroite.fillAmount=0.1f;
		
		// DOTween tweens follow the scaled time by default, so each 0.05 s bar tween takes 0.1 s
		// of real time while this holds.
		Time.timeScale=0.5f;
	}
	
	public void Hide(){
		// Killing without completing keeps the pending OnComplete from calling CheckBarProgress
		// after the panel closes.
		if(_barTween!=null)
			_barTween.Kill();
		bargauche.fillAmount=0f;
		bardroite.fillAmount=0f;
		Time.timeScale=1f;
		gameObject.SetActive(false);
	}
	
	public void ClickQTButtonDroite()
	{
		if(_barTween!=null)
			_barTween.Kill();
		
		// With sensDroit false, the left bar grows by 1/iVirageReleveCount over 0.05 s (a count of
		// 4 adds 0.25); otherwise it tweens to 0. Either way the result is checked when the tween
		// ends.
		if(!sensDroit)
			_barTween=DOTween.To(()=>bargauche.fillAmount,x=>bargauche.fillAmount=x,bargauche.fillAmount+(1f/Player.instance.iVirageReleveCount),0.05f).OnComplete(CheckBarProgress);
		else 
			_barTween=DOTween.To(()=>bargauche.fillAmount,x=>bargauche.fillAmount=x,0f,0.05f).OnComplete(CheckBarProgress);

		
	}
	public void ClickQTButtonGauche()
	{
		if(_barTween!=null)
			_barTween.Kill();
		
		// Mirrors the right-click handler for the right bar: it fills when sensDroit is true and
		// drains otherwise.
		if(sensDroit)
			_barTween=DOTween.To(()=>bardroite.fillAmount,x=>bardroite.fillAmount=x,bardroite.fillAmount+(1f/Player.instance.iVirageReleveCount),0.05f).OnComplete(CheckBarProgress);
		else 
			_barTween=DOTween.To(()=>bardroite.fillAmount,x=>bardroite.fillAmount=x,0f,0.05f).OnComplete(CheckBarProgress);
		
	}
	
	public void CheckBarProgress(){
		// Exact float comparisons: a bar at exactly 1 wins and a bar at exactly 0 loses. Any other
		// value leaves the challenge running for the next press.
		if(bargauche.fillAmount==1||bardroite.fillAmount==1){
			AudioManager.instance.playSound(C.AUDIO_ELAN_GREEN,0.25f);
			Player.instance.continueQTEVirage();}
		else if(bargauche.fillAmount==0||bardroite.fillAmount==0){
			Player.instance.loseQTEVirage();}
	}
	/// <summary>
	/// Fades the flash, re-enables the camera module and records a green result before winQTEGrind.
	/// It then shows the top panel with gauge and pause button and awards 20 points with the
	/// segment animation.
	/// </summary>
	public void OnSequenceEnd(){
		Singleton<PanelFlash>.Get.FadeOut(0.25f);
		Player.instance.camModule.gameObject.SetActive(true);
		Player.instance.iResultQTE=C.RESULT_GREEN;
		Player.instance.winQTEGrind();

		Singleton<PanelTop>.Get.Show(true,true);
		Singleton<PanelTop>.Get.score.AddPoints(20, ScoreGauge.FillType.ShowSegment);

	}

}
