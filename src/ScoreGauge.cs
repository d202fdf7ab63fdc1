/*
 * Shows progress toward a score cap on two fill sprites and commits the gained points when the
 * level ends. Init loads the current points and cap and snapshots the saved total. AddPoints
 * raises the local score, clamped to the cap, along with that snapshot. It animates either the
 * main fill alone or a preview fill, a +N label and a star pulse. endLevel writes the snapshot
 * back to GameData, records the stat and may flag the track as newly completed.
 */
using DG.Tweening;
using UnityEngine;

public class ScoreGauge:MonoBehaviour {
    public UISprite gauge;
    public UISprite gaugeBis;
    public UISprite star;
    public UISprite check;
    public UILabel lblPoints;

    private int _capScore;
    private int _score;
    /// <summary>
    /// Running total kept apart from GameData until endLevel; unlike _score it is never capped.
    /// </summary>
    private int _tempTotalScore;
    /// <summary>
    /// AddPoints does nothing until Init has run at least once.
    /// </summary>
    private bool _initialized;

    
    public enum FillType{
        Classic,
        ShowSegment
    }
    
    public void Start() {
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Init(int points, int maxPoints)
    {
        _tempTotalScore = GameData.data.totalScore;
        _score = points;
        _capScore = maxPoints;
        _initialized = true;
        lblPoints.text = string.Empty;
        // For example, 800 of 1500 sets both fills to about 0.533; a maxPoints of 0 yields an
        // infinite or NaN fill instead of an exception.
        float _scoreP = (float)_score / maxPoints;
        gauge.fillAmount = _scoreP;
        gaugeBis.fillAmount = _scoreP;
        star.gameObject.SetActive(false);
        if (_score >= _capScore)
        {
            check.gameObject.SetActive(true);
        }
        else {
            check.gameObject.SetActive(false);
        }
        // The gauge ends hidden even if the caller had just activated it; the next AddPoints shows
        // it again.
        gameObject.SetActive(false);
    }

    public void AddPoints(int points, FillType fillType = FillType.Classic) {
        if (!_initialized) return;

        if(!gameObject.activeSelf) gameObject.SetActive(true);
        // The total grows by the full amount even when _score is clamped. For example, 1450 of
        // 1500 plus 100 adds 100 to the total but stops the score at 1500.
        if (_score < _capScore)
        {
            _tempTotalScore += points;
            _score += points;

            if (_score > _capScore) _score = _capScore;
            float _scoreP = (float)_score / _capScore;
            if (fillType == FillType.Classic)
            {
                DOTween.To(() => gauge.fillAmount, x => gauge.fillAmount = x, _scoreP, 0.5f)
                       .SetEase(Ease.OutQuad);
            }
            else if (fillType == FillType.ShowSegment)
            {
                // The preview fill jumps to the new level and fades in over 0.2 s; the main fill
                // catches up over 1 s after a 0.5 s delay.
                gaugeBis.fillAmount = _scoreP;
                gaugeBis.alpha = 0f;
                DOTween.To(() => gaugeBis.alpha, x => gaugeBis.alpha = x, 1f, 0.2f);
                DOTween.To(() => gauge.fillAmount, x => gauge.fillAmount = x, _scoreP, 1f).SetEase(Ease.OutQuad).SetDelay(0.5f);
                lblPoints.text = "+" + points.ToString();
                star.gameObject.SetActive(true);
                // Stops a star pulse left from an earlier call before resetting its scale, so
                // pulses never stack.
                star.transform.DOKill();
                star.transform.localScale = Vector3.one*0.5f;
                star.transform.DOScale(1.3f, 1f).SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo).OnComplete(OnStarUpdated);
            }
        
        }
        else {
            // At the cap no points are added; the check gives way to a shorter star pulse with no
            // label.
            lblPoints.text =  string.Empty;
            check.gameObject.SetActive(false);
            gaugeBis.alpha = 0f;
            DOTween.To(()=>gaugeBis.alpha,x=>gaugeBis.alpha=x,1f,0.2f);
            star.gameObject.SetActive(true);
            star.transform.DOKill();
            star.transform.localScale = Vector3.one*0.5f;
            star.transform.DOScale(1.3f, 0.6f).SetEase(Ease.OutCubic).SetLoops(2, LoopType.Yoyo).OnComplete(OnStarUpdated);
        }
    }

    private void OnStarUpdated()
    {
        star.gameObject.SetActive(false);
        // After the pulse, a capped gauge shows its check and stays visible; otherwise the whole
        // gauge hides.
        if (_score >= _capScore)
        {
            check.gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
        
        
    }

    public void endLevel() {
    		GameData.data.totalScore = _tempTotalScore;
		StatDataManager._instance.SetStat(StatDataManager.StatDataIdentifier.Score, GameData.data.totalScore, true);
		GearManager.CheckGearToUnlock();

        // The track is flagged only when the cap is reached on a track that InitScore did not find
        // already complete.
        if (_score >= _capScore && !Singleton<GameManager>.Get.IsTrackAlreadyComplete)
        {
			Singleton<GameManager>.Get.FlagTrackCompleted = true;
		}
    }
    
    public void Update()
    {
    	// Keypad plus adds 100 points with the segment animation; keypad multiply reloads the
    	// gauge at 0 of 1000.
    	if (Input.GetKeyUp(KeyCode.KeypadPlus))
    	{
    	AddPoints(100, FillType.ShowSegment);
    	}
    	
    	if (Input.GetKeyUp(KeyCode.KeypadMultiply))
    	{
    	Init(0, 1000);
    	}
    }
}
