/*
 * Drives the top overlay: it toggles the score gauge and pause button, loads the gauge with the
 * player's progress inside the current difficulty tier, and shows short messages one at a time.
 * InitScore derives the tier's span from the level table and sets GameManager's already-complete
 * flag, which ScoreGauge.endLevel reads when the level ends. Message pulses share one tweener, and
 * OnMessageShown pulls the next waiting text from messageLog.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PanelTop : Singleton<PanelTop>
{

	public ScoreGauge score;
	public UILabel totalScore;

	public UILabel message;
	/// <summary>
	/// Pending non-permanent messages in arrival order; index 0 is shown next.
	/// </summary>
	public List<string> messageLog;

    public GameObject buttonPause;
    /// <summary>
    /// The current message pulse; ShowMessage ends it and HideMessage checks whether it is still
    /// running.
    /// </summary>
    private DG.Tweening.Tweener tweener;
    
    public void Start()
    {
        // Gauge, total and message start hidden until Show, InitScore or ShowMessage turns them
        // on.
        score.gameObject.SetActive(false);
        totalScore.gameObject.SetActive(false);
        message.gameObject.SetActive(false);
    }
    
    public void Show(bool _showGauge=true, bool _pause = true)
    {
        score.gameObject.SetActive(_showGauge);
        buttonPause.SetActive(_pause);
        gameObject.SetActive(true);
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    
    public void HideJauge()
    {
        score.gameObject.SetActive(false);
    }
    
    public void ShowJauge()
    {
        score.gameObject.SetActive(true);
    }
    
		public void HidePause()
		{
			buttonPause.SetActive(false);
		}
		public void ShowPause()
		{
			buttonPause.SetActive(true);
		}
    public void InitScore()
    {
        // Cleared before the early return, so a track that is too hard never counts as already
        // complete.
        Singleton<GameManager>.Get.IsTrackAlreadyComplete = false;
        if (Persistant.isTrackTooHard) return;
        
        LevelData levelData = Singleton<GameManager>.Get.database.levelDataTable[Persistant.iDifficulty];
        // The tier's floor is the previous tier's nextLevel, or 0 at difficulty 0. For example, a
        // floor of 1000, nextLevel 2500 and totalScore 1800 give pointsMax 1500 and points 800.
        int _basePoint = Persistant.iDifficulty == 0 ? 0 : Singleton<GameManager>.Get.database.levelDataTable[Persistant.iDifficulty - 1].nextLevel;
        int _pointsMax = levelData.nextLevel  - _basePoint;
        int _points = GameData.data.totalScore - _basePoint;

        // Both branches load the gauge identically; only a finished tier sets the flag and
        // announces completion.
        if (_points < _pointsMax)
        {
            score.gameObject.SetActive(true);
            score.Init(_points, _pointsMax);
        }
        else {
        		Singleton<GameManager>.Get.IsTrackAlreadyComplete = true;
            score.gameObject.SetActive(true);
            score.Init(_points, _pointsMax);
            string _msg = string.Format("Parcours {0} complété",levelData.caption);
            ShowMessage(_msg, false);
        }
    }
    
    /// <summary>
    /// Non-permanent messages queue while one is visible and play in order after each pulse ends, or
    /// once a permanent one is hidden; a permanent one replaces the text directly.
    /// </summary>
    public void ShowMessage(string text, bool permanent, float _size = 1.3f)
    {
        // Ends the running pulse at its final state before the new text is handled.
        if (tweener != null) tweener.Kill(true);
        if (permanent)
        {
            message.gameObject.SetActive(true);
            message.text = text;
        }
        else
        {
            if (message.gameObject.activeSelf)
            {
                messageLog.Add(text);
                return;
            }

            message.gameObject.SetActive(true);
            message.text = text;
            // Two yoyo loops scale up to _size over 1.2 s and back, so each message stays about
            // 2.4 s before OnMessageShown.
            tweener = message.transform.DOScale(_size, 1.2f).SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo).OnComplete(OnMessageShown);
        }
    }

    public void HideMessage()
    {
        message.gameObject.SetActive(false);
        // No pulse is left to end, so the queue moves on here.
        if (!tweener.IsActive()) OnMessageShown();
    }
    
    public void OnMessageShown()
    {
        message.gameObject.SetActive(false);
        if (messageLog.Count > 0)
        {
            // The label was just hidden, so ShowMessage displays messageLog[0] instead of queueing
            // it again; only then is it dropped from the front.
            ShowMessage(messageLog[0], false);
            messageLog.RemoveAt(0);
        }
    }
}
