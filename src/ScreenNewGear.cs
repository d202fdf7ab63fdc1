/*
 * Presents, one per step, each gear id listed as newly unlocked. When none was unlocked, it
 * previews the next gear to earn with a score gauge instead. Open fetches the list and shows index
 * 0. Each Close call acts as "next": it advances the index, and only after the last entry does it
 * clear the list, close, and open either the gear screen or the cool zone. Every display plays a
 * grow-and-settle scale tween whose completion enables the next button.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class ScreenNewGear : AScreen {

    // header
    public UILabel title;

    // gear infos
    public UILabel gearType;
    public UILabel gearInfo;
    public UISprite gearIcon;

    // next gear info
    public UITexture gaugeBkg;
    public UITexture gaugeFill;
    public UILabel currentScore;
    public UILabel unlockScore;

    // gear item 
    public Transform gearItem;  // used to animate on open
    public UIButton btnNext;

    /// <summary>
    /// Position in _newGearUnlocked, reset to 0 on each Open.
    /// </summary>
    private int _gearIndex;
    private List<string> _newGearUnlocked;
    /// <summary>
    /// Set by ShowGear. Close uses it to choose ScreenGear over ScreenCoolZone.
    /// </summary>
    private bool hasUnlockedSomething;

    #region MAIN FUNCTIONS

    public void Awake()
    {
    }

	public void Start () {
	
	}

    // called when the screen is opened
    public override void Open()
    {
        base.Open();
        _gearIndex = 0;
        _newGearUnlocked = GearManager.GetNewGearUnlocked();

        ShowGear();
    }

    // called when the screen is closed
    public override void Close()
    {
        HideGear();

        // With three unlocked ids, the Close calls at indices 0 and 1 show the next id, and the
        // one at index 2 finishes. With an empty list, Count-1 is -1, so the first Close finishes.
        if (_gearIndex < _newGearUnlocked.Count - 1)
        {
            _gearIndex++;
            ShowGear(false);
        }
        else
        {
            GearManager.ClearNewGearUnlocked();
            base.Close();

            // open the gear screen
            if (hasUnlockedSomething)
            {
                Singleton<Screens>.Get.GetScreen("ScreenGear").Open();
            }
            else
            {
                Singleton<Screens>.Get.GetScreen("ScreenCoolZone").Open();
            }
        }
    }

    public void ShowGear(bool firstGear = true)
    {
        gearInfo.enabled = false;
        currentScore.enabled = false;
        unlockScore.enabled = false;
        // The info, scores and next button stay hidden until the tween's completion callback turns
        // them on.
        btnNext.isEnabled = false;

        if (_newGearUnlocked.Count > 0)
        {
            hasUnlockedSomething = true;
            title.text = "Nouveau matos débloqué !";
            AudioManager.instance.playSound(C.AUDIO_NEWITEM, 1);

            // basic animation for the item at startup
            GearData g = GearManager.GetGearData(_newGearUnlocked[_gearIndex]);
            gearType.text = C.TEXT_SLOT[(int)g.slot];
			// For a non-boy avatar, info2 is used when it is non-empty, otherwise info.
			gearInfo.text = ((GameData.data.avatar == C.AVATAR_BOY) ? g.info : ((g.info2 != string.Empty) ? g.info2 : g.info));

            gearIcon.atlas = g.iconAtlas;
            gearIcon.spriteName = ((GameData.data.avatar == C.AVATAR_BOY) ? g.iconNameMan : g.iconNameWoman);

            gaugeBkg.enabled = false;
            gaugeFill.enabled = false;

            // The x scale is applied uniformly. The item starts at half size, grows to 1.3x over
            // 0.6s, then settles back over 0.6s.
            float initialScale = gearItem.transform.localScale.x;
            gearItem.transform.localScale = Vector3.one * initialScale * 0.5f;

            Sequence seq = DOTween.Sequence();
            seq.Append(gearItem.transform.DOScale(initialScale * 1.3f, 0.6f).SetEase(Ease.OutCubic));
            seq.Append(gearItem.transform.DOScale(initialScale * 1f, 0.6f).SetEase(Ease.InCubic));
            seq.OnComplete(OnGearUnlockedUpdated);
    
            seq.Play();
        }
        else
        {
            // if first gear and there is no remain gear to unlock, display the next gear to unlock
            if (firstGear)
            {
                title.text = "Prochain matos...";
                hasUnlockedSomething = false;

                LevelGear levelGear = GearManager.GetNextGearToUnlock();

                if (levelGear != null)
                {
                    gearType.text = C.TEXT_SLOT[(int)levelGear.data.slot];
                    gearIcon.atlas = levelGear.data.iconAtlas;
                    gearIcon.spriteName = ((GameData.data.avatar == C.AVATAR_BOY) ? levelGear.data.iconNameMan : levelGear.data.iconNameWoman);

                    gaugeBkg.enabled = true;
                    gaugeFill.enabled = true;
                    // Both values are cast to float so the ratio isn't truncated. For example, 450
                    // of 600 fills 0.75.
                    gaugeFill.fillAmount = (float)GameData.data.totalScore / (float)levelGear.scoreRequired;
                    currentScore.text = string.Format("Score actuel : {0}", GameData.data.totalScore);
                    unlockScore.text = string.Format("Score nécessaire : {0}", levelGear.scoreRequired);

                    float initialScale = gearItem.transform.localScale.x;
                    gearItem.transform.localScale = Vector3.one * initialScale * 0.5f;

                    Sequence seq = DOTween.Sequence();
                    seq.Append(gearItem.transform.DOScale(initialScale * 1.2f, 0.6f).SetEase(Ease.OutCubic));
                    seq.Append(gearItem.transform.DOScale(initialScale * 1f, 0.6f).SetEase(Ease.InCubic));
                    seq.OnComplete(OnGearToUnlockUpdated);

                    seq.Play();
                }
            }
        }
    }

    /// <summary>
    /// Completion callback for an unlocked gear: reveals its description and allows moving on.
    /// </summary>
    public void OnGearUnlockedUpdated()
    {
        gearInfo.enabled = true;
        btnNext.isEnabled = true;
    }

    /// <summary>
    /// Completion callback for the preview: reveals the score labels and allows moving on.
    /// </summary>
    public void OnGearToUnlockUpdated()
    {
        currentScore.enabled = true;
        unlockScore.enabled = true;
        btnNext.isEnabled = true;
    }

    public void HideGear()
    {
    }
    #endregion
}
