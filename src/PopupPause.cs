/*
 * In-game pause menu. Open fills the music, sound and quality controls from AudioManager and
 * GameManager, shows the popup and then freezes time. Close resumes through Quit, first showing an
 * OK notice if the quality changed while paused. QuitGame instead restores time and loads the
 * Screens scene with the score screen requested. The Opened flag also serves as the Awake guard,
 * so the popup starts hidden unless Open already ran.
 */
using UnityEngine;
using System.Collections;

public class PopupPause : MonoBehaviour
{
	public UIToggle btnMusic;
	public UIToggle btnSound;
	public UILabel textGraph;
	public UITexture texGraph;
	public int iOldQuality;
	public Texture texGraphLevel1;
	public Texture texGraphLevel2;
	public Texture texGraphLevel3;
	public Texture texGraphLevel4;
    public PopupOk popupOk;

    public bool Opened { get; private set; }

    public void Awake()
    {
        if (!Opened)
        {
            gameObject.SetActive(false);
        }
    }

    public void Open()
    {
        // Repeated Open calls are ignored, so the quality snapshot and the pause coroutine are
        // taken only once per opening.
        if (Opened)
        {
            return;
        }

        Opened = true;
        btnMusic.value = AudioManager.instance.isMusicMute;
        btnSound.value = AudioManager.instance.isSoundMute;
        
        // Close compares against this snapshot to decide whether the restart notice is needed.
        iOldQuality = Singleton<GameManager>.Get.iQuality;
        UpdateQuality();
        
        gameObject.SetActive(true);
        StartCoroutine("Pause");
	}

	IEnumerator Pause()
	{
		// Time stops only after the current frame, in which the popup was activated, has been
		// rendered.
		yield return new WaitForEndOfFrame();
		
		//Stop tout
		Time.fixedDeltaTime = 0f;
		Time.timeScale = 0f;
	}
	
	public void Close()
	{
		if(iOldQuality != Singleton<GameManager>.Get.iQuality)
		{
			// Quit is passed as the OK callback, so time stays frozen and the popup stays open
			// until the notice is acknowledged.
			popupOk.Open("Les changements graphiques seront pris en compte au prochain lancement.", Quit);
		}else
		{
			Quit();
		}
	}
	
	public void Quit()
	{
        Opened = false;
        gameObject.SetActive(false);
		
		//Sinon go les anims qui se fige
		Time.timeScale = 1f;
	    // Restores Unity's default 50 Hz physics step, which Pause set to zero.
	    Time.fixedDeltaTime = 0.02f;
	}
	
	public void ToggleMusic()
	{
		AudioManager.instance.ToggleMusic();
	}

	public void ToggleSound()
	{
		AudioManager.instance.ToggleSound();
	}
	
	public void ChangeQuality()
	{
		Singleton<GameManager>.Get.ChangeQuality();

		UpdateQuality();
	}
	
	public void UpdateQuality()
	{
		// Values outside 0 to 3 leave the label and texture as they were.
		switch(Singleton<GameManager>.Get.iQuality)
		{
			case 0:
				textGraph.text = "Qualité\nFaible";
				texGraph.mainTexture = texGraphLevel1;
				break;
			case 1:
				textGraph.text = "Qualité\nMoyenne";
				texGraph.mainTexture = texGraphLevel2;
				break;
			case 2:
				textGraph.text = "Qualité\nHaute";
				texGraph.mainTexture = texGraphLevel3;
				break;
			case 3:
				textGraph.text = "Qualité\nExcellente";
				texGraph.mainTexture = texGraphLevel4;
				break;
		}
	}
	
	/// <summary>
    /// Quit current level
    /// </summary>
    public void QuitGame()
    {
        // Time scale is global and survives the scene load, so it must be restored here or the
        // menu scene would stay frozen.
        Time.timeScale = 1f;
	    Time.fixedDeltaTime = 0.02f;

        // A quit run is not won, whatever an earlier run left.
        Persistant.hasWin = false;
        // Screens.Start reads this name to decide which screen opens in the loaded scene.
        Persistant.sMenuScreenToDisplay = "ScreenScore";
        Application.LoadLevel("Screens");

		StatDataManager._instance.CheckForDataToSend();
        
        AudioManager.instance.stopMusic();
		AudioManager.instance.stopSound();
		
		//changement musique environnement
		AudioManager.instance.playMusic(C.MUSIC_MENU, C.MUSICVOLUME);
    }
}
