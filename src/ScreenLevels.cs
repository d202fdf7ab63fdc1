/*
 * Lets the player browse six difficulty tracks one at a time and launch the chosen one.
 * iCurrentDifficulty, kept in 0..5, decides which level button, difficulty label and sign texture
 * are visible. The arrow handlers wrap that index and swing the camera behind a flash fade.
 * StartGame either refuses a track whose previous tier threshold isn't met, showing a bear with
 * three warning lines, or stores the choice in Persistant and zooms toward the loading screen. The
 * steps chain through DOTween OnComplete callbacks and string-named Invoke calls, so renaming a
 * private step breaks the chain.
 */
using UnityEngine;
using DG.Tweening;

public class ScreenLevels : AScreen 
{

    public UILabel label;
    public UILabel label3;
    public ButtonLevel[] levelButtons;
    public Transform sceneLevel;

	public Transform bear;
    public GameObject bearText;
    public GameObject buttonText;
    public GameObject labelText;

    public Panneau _panneau;
    public Camera _cam;

    /// <summary>
    /// Index of the bear's current warning line. displayText sets it to 0 and nextText advances it.
    /// </summary>
    private int iIndexText;

    public int iCurrentDifficulty ;

    public GameObject panneauExpert;

    /// <summary>
    /// Shared scratch vector. The finishRotate methods reuse the x and z left in it by ClicRight or
    /// ClicLeft.
    /// </summary>
    public Vector3 tmpVec3;

    #region MAIN FUNCTIONS
    public void Start()
    {
        // Resumes on the last launched track if one was stored, otherwise on the player's own
        // level. A player index of 6 (past the last tier) becomes 5, the last button.
        iCurrentDifficulty = (Persistant.iLastLevelLaunched != -1) ? Persistant.iLastLevelLaunched : GameManager.Get.GetPlayerLevelIndex();

        if (iCurrentDifficulty >= 6)
        {
            iCurrentDifficulty = 5;
        }

        updateLevel();

    }

    public override void Open()
    {
        base.Open();
        sceneLevel.gameObject.SetActive(true);

        int index = GameManager.Get.GetPlayerLevelIndex();

        // An index of 6 or more means every tier is passed, so a fixed message replaces the table
        // lookup.
        if (index < 6)
        {
			LevelData data = GameManager.Get.database.levelDataTable[index];
			label.text = string.Format("Tu as le niveau {0}", data.caption);
        }
        else
        {
            label.text = "Tu es la superstar du snowpark !";
        }

		

        for(int i=0; i<levelButtons.Length; i++)
			levelButtons[i].Init();

        
    }

    public override void Close()
    {
        sceneLevel.gameObject.SetActive(false);
        base.Close();
    }

    #endregion

    #region UPDATE LEVEL

    /// <summary>
    /// Wraps 5 to 0. The camera turns to y=45 over 0.5s while the flash fades in over 0.45s, so the
    /// content swap in finishRotateRight happens under the flash.
    /// </summary>
    public void ClicRight()
    {
        iCurrentDifficulty++;
        if (iCurrentDifficulty >= 6) {
            iCurrentDifficulty = 0;
        }

        tmpVec3 = _cam.transform.eulerAngles;
        tmpVec3.y = 45;

        _cam.transform.DORotate(tmpVec3, 0.5f).SetEase(Ease.Linear).OnComplete(finishRotateRight);

        Singleton<PanelFlash>.Get.FadeIn(0.45f);

        base.Close();
    }

    /// <summary>
    /// Mirror of ClicRight: wraps 0 to 5 and turns the camera to y=-45.
    /// </summary>
    public void ClicLeft()
    {
        iCurrentDifficulty--;
        if (iCurrentDifficulty < 0)
        {
            iCurrentDifficulty = 5;
        }

        tmpVec3 = _cam.transform.eulerAngles;
        tmpVec3.y = -45;

        _cam.transform.DORotate(tmpVec3, 0.5f).SetEase(Ease.Linear).OnComplete(finishRotateLeft);

        Singleton<PanelFlash>.Get.FadeIn(0.45f);

        base.Close();
    }

    /// <summary>
    /// After the swap, the camera jumps to 315 (the same heading as -45) and turns on to 360. The
    /// view seems to keep rotating and enters from the opposite side. displayInterface then reopens
    /// the screen.
    /// </summary>
    private void finishRotateRight()
    {
        updateLevel();

        tmpVec3.y = 315;
        _cam.transform.eulerAngles = tmpVec3;

        tmpVec3.y = 360;
        _cam.transform.DORotate(tmpVec3, 0.5f).SetEase(Ease.Linear).OnComplete(displayInterface);

        Singleton<PanelFlash>.Get.FadeOut(0.45f);
    }

    /// <summary>
    /// Jumps the camera to 45, then turns it back to 0, so the view enters from the opposite side
    /// after a left click.
    /// </summary>
    private void finishRotateLeft()
    {
        updateLevel();

        tmpVec3.y = 45;
        _cam.transform.eulerAngles = tmpVec3;

        tmpVec3.y = 0;
        _cam.transform.DORotate(tmpVec3, 0.5f).SetEase(Ease.Linear).OnComplete(displayInterface);

        Singleton<PanelFlash>.Get.FadeOut(0.45f);
    }

    private void displayInterface()
    {
        base.Open();
    }

    /// <summary>
    /// Hides all six buttons, then shows only the current one. iCurrentDifficulty outside 0..5
    /// would throw here. The expert sign shows for indices 4 and 5.
    /// </summary>
    private void updateLevel()
    {
		levelButtons[0].gameObject.SetActive(false);
        levelButtons[1].gameObject.SetActive(false);
        levelButtons[2].gameObject.SetActive(false);
        levelButtons[3].gameObject.SetActive(false);
        levelButtons[4].gameObject.SetActive(false);
		levelButtons[5].gameObject.SetActive(false);
        levelButtons[iCurrentDifficulty].gameObject.SetActive(true);
        switch (iCurrentDifficulty)
        {
			case 0 : label3.text = "Facile"; break;
			case 1 : label3.text = "Moyen"; break;
            case 2 : label3.text = "Difficile"; break;
            case 3 : label3.text = "Très difficile"; break;
            case 4 : label3.text = "Extrêmement difficile"; break;
            case 5 : label3.text = "Extrêmement difficile"; break;
        }

        _panneau.setTexture(iCurrentDifficulty);

        panneauExpert.SetActive(iCurrentDifficulty >= 4);
    }

    public void StartGame(GameObject button)
    {
        // Track n needs totalScore at or above the nextLevel of track n-1, and track 0 is always
        // open. For example, choosing track 2 with levelDataTable[1].nextLevel of 500 and a score
        // of 420 leads to the bear.
        if((iCurrentDifficulty > 0) && (GameData.data.totalScore < GameManager.Get.database.levelDataTable[iCurrentDifficulty-1].nextLevel))
        {
            base.Close();

			

            // The camera creeps to local z=3 over 2.5s before the bear appears.
            tmpVec3 = _cam.transform.localPosition;
            tmpVec3.z = 3;

            _cam.transform.DOLocalMove(tmpVec3, 2.5f, false).SetEase(Ease.InQuad).OnComplete(displayBear);

            return;
        }

        base.Close();

        // save current level in item launched for the gear screen
        if(GameManager.Get.GetPlayerLevelIndex() != iCurrentDifficulty)
        {
            // Stored only when the choice differs from the player's own level. Otherwise -1 lets
            // Start fall back to the player's level next time.
            Persistant.iLastLevelLaunched = iCurrentDifficulty;
        }
        else
        {
            Persistant.iLastLevelLaunched = -1;
        }

        Persistant.iDifficulty = iCurrentDifficulty;

        // The launch zoom goes to z=7 over 2.5s. fadeOut, invoked at 1s, starts a 0.95s flash, so
        // the screen is covered before launchLevel runs.
        tmpVec3 = _cam.transform.localPosition;
        tmpVec3.z = 7;

        _cam.transform.DOLocalMove(tmpVec3, 2.5f, false).SetEase(Ease.InQuad).OnComplete(launchLevel);

        this.Invoke("fadeOut", 1);
    }

    private void displayBear()
    {
        // The bear starts low at y=-6 and slides up to -2.4 in 0.25s. The camera then moves to
        // world z=0 before the text shows.
        tmpVec3 = bear.transform.localPosition;
        tmpVec3.y = -6;
        bear.transform.localPosition = tmpVec3;

        tmpVec3.y = -2.4f;
        bear.transform.DOLocalMove(tmpVec3, 0.25f, false).SetEase(Ease.InQuad);

        AudioManager.instance.playSound(6, 0.25f);

        bearText.SetActive(false);
        bear.gameObject.SetActive(true);

        tmpVec3 = _cam.transform.position;
        tmpVec3.z = 0;

        _cam.transform.DOMove(tmpVec3, 0.75f, false).SetEase(Ease.InQuad).OnComplete(displayText);


    }

    private void displayText()
    {
        iIndexText = 0;
        bearText.GetComponent<UILabel>().text = "Hé ! Un bon conseil, ne surestime pas tes capacités !";

        bearText.SetActive(true);
        buttonText.SetActive(true);
        labelText.SetActive(true);
    }

    /// <summary>
    /// Values 1 and 2 show the next lines. Any later click dismisses the bear.
    /// </summary>
    public void nextText()
    {
        iIndexText++;
        switch(iIndexText)
        {
            case 1 : bearText.GetComponent<UILabel>().text = "Choisis des parcours adaptés à ton niveau ..."; break;
            case 2 : bearText.GetComponent<UILabel>().text = "Sinon, tu vas finir à l'hosto !"; break;
            default :
                fadeBear();
                break;
        }
    }

    /// <summary>
    /// removeBear is invoked at 0.5s, just after the 0.4s flash covers the screen. The bear is then
    /// hidden and the interface reopened unseen.
    /// </summary>
    private void fadeBear()
    {
        bearText.SetActive(false);
        buttonText.SetActive(false);
        labelText.SetActive(false);

        Singleton<PanelFlash>.Get.FadeIn(0.4f);
        this.Invoke("removeBear", 0.5f);
    }

    private void removeBear()
    {
        bear.gameObject.SetActive(false);

        displayInterface();

        Singleton<PanelFlash>.Get.FadeOut(0.4f);
    }
    
    private void fadeOut()
    {
        Singleton<PanelFlash>.Get.FadeIn(0.95f);
    }

    /// <summary>
    /// Both screens are fetched by their registered names.
    /// </summary>
    private void launchLevel()
    {
        Singleton<Screens>.Get.GetScreen("ScreenLevels").Close();

        Singleton<Screens>.Get.GetScreen("ScreenLoading").Open();

    }
}

#endregion
