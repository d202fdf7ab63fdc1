/*
 * Reports track progress after a run on Persistant.iDifficulty. If the total score reaches that
 * track's nextLevel, it announces the next track as unlocked and records the new level stat.
 * Otherwise it previews the next track with current and required scores. A scale tween reveals the
 * details and the next button, and Close chains to ScreenNewGear when gear is waiting, else to
 * ScreenCoolZone.
 */
using UnityEngine;
using DG.Tweening;

public class ScreenNewTrack : AScreen {

    // header
    public UILabel title;

    // gear infos
    public ButtonLevel icon;

    // next level info
    public UILabel message;
    public UILabel currentScore;
    public UILabel unlockScore;

    public UIButton btnNext;

    #region MAIN FUNCTIONS

    public void Start () {
	
	}

    // called when the screen is opened
    public override void Open()
    {
        // Track 5 has no successor, so Open goes straight to Close, which still chains onward
        // without running base.Open.
        if(Persistant.iDifficulty == 5)
        {
            Close();
            return;
        }

        base.Open();

        message.enabled = false;
        currentScore.enabled = false;
        unlockScore.enabled = false;
        btnNext.isEnabled = false;

        LevelData levelData = GameManager.Get.database.levelDataTable[Persistant.iDifficulty];
        if (levelData != null)
        {
            // The comparison is inclusive. A score of 1000 against a threshold of 1000 takes the
            // unlocked branch.
            if(GameData.data.totalScore >= levelData.nextLevel)
            {
                // if level just unlocked
                title.text = "Nouveau parcours débloqué !";

                float initialScale = icon.transform.localScale.x;
                // Both branches show the following track, iDifficulty+1, on the icon.
                icon.Init(Persistant.iDifficulty+1);
                icon.transform.localScale = Vector3.one * initialScale * 0.5f;

                // Records the newly reached track index as the Niveau stat.
                StatDataManager._instance.SetStat(StatDataManager.StatDataIdentifier.Niveau, Persistant.iDifficulty+1, true);

                Sequence seq = DOTween.Sequence();
                seq.Append(icon.transform.DOScale(initialScale * 1.3f, 0.6f).SetEase(Ease.OutCubic));
                seq.Append(icon.transform.DOScale(initialScale * 1f, 0.6f).SetEase(Ease.InCubic));
                seq.OnComplete(OnLevelUnlockedUpdated);

                seq.Play();

                AudioManager.instance.playSound(9, 0.5f);

                LevelData newLevelData = GameManager.Get.database.levelDataTable[Persistant.iDifficulty + 1];
                message.text = string.Format("Tu as maintenant le niveau pour glisser sur le parcours {0} !", newLevelData.caption);
            }
            else
            {
                title.text = "Prochain parcours...";

                float initialScale = icon.transform.localScale.x;
                icon.Init(Persistant.iDifficulty+1);
                icon.transform.localScale = Vector3.one * initialScale * 0.5f;

                Sequence seq = DOTween.Sequence();
                seq.Append(icon.transform.DOScale(initialScale * 1.3f, 0.6f).SetEase(Ease.OutCubic));
                seq.Append(icon.transform.DOScale(initialScale * 1f, 0.6f).SetEase(Ease.InCubic));
                seq.OnComplete(OnLevelToUnlockUpdated);

                seq.Play();

                currentScore.text = string.Format("Score actuel : {0}", GameData.data.totalScore);
                unlockScore.text = string.Format("Score nécessaire : {0}", levelData.nextLevel);
            }
        }
        
    }

    public void OnLevelUnlockedUpdated()
    {
        message.enabled = true;
        btnNext.isEnabled = true;
    }

    public void OnLevelToUnlockUpdated()
    {
        currentScore.enabled = true;
        unlockScore.enabled = true;
        btnNext.isEnabled = true;
    }

    // called when the screen is closed
    public override void Close()
    {
        // Runs for the next button and for the track-5 shortcut from Open alike.
        base.Close();

        // we open the new gear screen here
        if (GearManager.GetNewGearUnlocked().Count > 0)
        {
            Singleton<Screens>.Get.GetScreen("ScreenNewGear").Open();
        }
        else
        {
            Singleton<Screens>.Get.GetScreen("ScreenCoolZone").Open();
        }
    }
    #endregion
}
