/*
 * Menu settings popup with music and sound toggles, a graphics quality selector, a reset of saved
 * progress, an app exit and a Facebook logout. Open reads the current values into the controls and
 * shows the logout controls only while logged in. Close hides the popup directly, or after an OK
 * notice if the quality changed since Open. Unlike the pause popup, it never changes time scale
 * and Open has no repeat guard; Screens toggles it with Escape from the cool zone.
 */
using UnityEngine;
using Facebook.Unity;

public class PopupSettings : MonoBehaviour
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

    public UIButton btnFbLogout;
    public UILabel labelFbLogout;

    public bool Opened { get; private set; }

    public void Awake()
    {
        // Opened is false until Open runs, so a popup that is active at load hides itself, while
        // one activated by Open stays visible.
        if (!Opened)
        {
            gameObject.SetActive(false);
        }
    }

    public void Open()
    {
        Opened = true;
        btnMusic.value = AudioManager.instance.isMusicMute;
        btnSound.value = AudioManager.instance.isSoundMute;

        // Kept so that Close can tell whether ChangeQuality was used during this opening.
        iOldQuality = Singleton<GameManager>.Get.iQuality;
        UpdateQuality();
        CheckFbLogoutState();
		
        gameObject.SetActive(true);
    }
	
	public void Close()
	{
		if(iOldQuality != Singleton<GameManager>.Get.iQuality)
		{
			// Passing Quit as the callback keeps the popup open until the notice's OK is clicked.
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
	}
	
	public void ToggleMusic()
	{
		AudioManager.instance.ToggleMusic();
	}

	public void ToggleSound()
	{
		AudioManager.instance.ToggleSound();
	}
	
	public void ResetGame()
	{
		// Reset runs before Save so that the cleared data is what gets written; gear state is then
		// reinitialized and the photo directory deleted.
		GameData.Reset();
		GameData.Save();
        GearManager.Init();

        PhotoManager.DeleteDirectory();
    }

    public void QuitGame()
    {
        Application.Quit();
    }
	
	public void ChangeQuality()
	{
		// GameManager changes iQuality, and UpdateQuality then refreshes the label and texture to
		// match.
		Singleton<GameManager>.Get.ChangeQuality();
		
		UpdateQuality();
	}
	
	public void UpdateQuality()
	{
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
	
    public void FacebookLogout()
    {
        if (FacebookManager._instance != null)
        { 
            // Both logout controls are hidden immediately, without rechecking the login state.
            FacebookManager._instance.LogoutPlayer();
            
            btnFbLogout.gameObject.SetActive(false);
            labelFbLogout.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("facebook instance is null");
        }
    }

    private void CheckFbLogoutState()
    {
        // Skipped when either control is unassigned; otherwise both follow FB.IsLoggedIn.
        if (btnFbLogout != null && labelFbLogout != null)
        {
            btnFbLogout.gameObject.SetActive(FB.IsLoggedIn);
            labelFbLogout.gameObject.SetActive(FB.IsLoggedIn); 
        }   
    }
}
