/*
 * Runs a balance mini-game with two opposing bars, barPos and barNeg. One side is active at
 * random, and its bar rises toward full at the current speed. Pressing the zeroing button for that
 * side sets the speed to zero so the bar drains back. Every tween completion goes to
 * CheckBarProgress: a full bar loses, and a drained bar picks a new random side with a faster
 * rise. Speeds come from levels indexed by Persistant.iDifficulty.
 */
using System;
using DG.Tweening;

public class PanelQTEGrind : Singleton<PanelQTEGrind>
{

  #region VARIABLES

  public UIButton[] buttons;
  public UITexture barPos;
  public UITexture barNeg;
  public float startValue = 0.5f;

  [Serializable]
  public class LevelParams
  {
    public float emptySpeedMin;
    public float emptySpeedMax;
    public float increase;
  }
  public LevelParams[] levels;

  /// <summary>
  /// When true, barPos is the active bar and buttons[0] is visible; when false, barNeg is active
  /// and buttons[1] is visible.
  /// </summary>
  bool _sensDroit;
  float totalIncrease;

  #endregion





  #region ALGORITHMIC METHODS

  public void Start()
  {
    // Hide
    gameObject.SetActive(false);
  }

  public void Show()
  {
    // Show
    gameObject.SetActive(true);

    // Reset fill
    barPos.fillAmount = 0;
    barNeg.fillAmount = 0;

    // Reset increase
    totalIncrease = 0;

    // Reset buttons
    ShowButtons();

    if (RandomGenerator.getRandomRange(0, 2) == 0)
      _sensDroit = true;
    else
      _sensDroit = false;

    _emptySpeed = levels[Persistant.iDifficulty].emptySpeedMax;
    emptyBar();
  }

  public void Hide()
  {
    // Kill tween
    if (_barTween != null)
      _barTween.Kill(false);

    // Hide
    gameObject.SetActive(false);
  }

  /// <summary>
  /// Zeroes the speed only when _sensDroit is false. Otherwise the speed is kept and the active bar
  /// restarts its rise from where it is.
  /// </summary>
  public void ClickQTButtonDroite()
  {
    if (_sensDroit)
    {
      //rien direct lose
    }
    else
    {
      _emptySpeed = 0;
    }

    emptyBar();
  }

  /// <summary>
  /// Mirror of ClickQTButtonDroite: zeroes the speed only when _sensDroit is true.
  /// </summary>
  public void ClickQTButtonGauche()
  {
    if (_sensDroit)
    {
      _emptySpeed = 0;
    }
    else
    {
      //rien direct lose
    }

    emptyBar();
  }

  /// <summary>
  /// A speed at or above emptySpeedMin raises the active bar to 1 at that many units per second: a
  /// fill of 0.2 at 0.25 takes 3.2 s. Below it, including the zero set by a press, the bar drains
  /// to 0 in fill / 2 seconds, so 0.4 takes 0.2 s.
  /// </summary>
  void emptyBar()
  {
    // Kill tween
    _barTween.Kill(false);

    // Start tween
    if (_sensDroit)
    {
      buttons[0].gameObject.SetActive(true);
      buttons[1].gameObject.SetActive(false);

      if (_emptySpeed >= levels[Persistant.iDifficulty].emptySpeedMin)
      {
        float fillLeft;
        fillLeft = (1f - barPos.fillAmount);
        float timer = fillLeft / _emptySpeed;
        _barTween = DOTween.To(() => barPos.fillAmount, x => barPos.fillAmount = x, 1, timer)
         .OnComplete(CheckBarProgress);
      } else {
        float timer = barPos.fillAmount / 2;
        _barTween = DOTween.To(() => barPos.fillAmount, x => barPos.fillAmount = x, 0f, timer)
         .OnComplete(CheckBarProgress);
      }
    }
    else
    {
      buttons[0].gameObject.SetActive(false);
      buttons[1].gameObject.SetActive(true);

      if (_emptySpeed >= levels[Persistant.iDifficulty].emptySpeedMin)
      {
        float fillLeft;
        fillLeft = (1f - barNeg.fillAmount);
        float timer = fillLeft / _emptySpeed;
        _barTween = DOTween.To(() => barNeg.fillAmount, x => barNeg.fillAmount = x, 1, timer)
         .OnComplete(CheckBarProgress);
      } else {
        float timer = barNeg.fillAmount / 2;
        _barTween = DOTween.To(() => barNeg.fillAmount, x => barNeg.fillAmount = x, 0f, timer)
         .OnComplete(CheckBarProgress);
      }
    }
  }

  void ShowButtons()
  {
    // Unhide up and down arrows
    for (int i = 0; i < buttons.Length; i++) buttons[i].gameObject.SetActive(true);
  }

  void HideButtons()
  {
    // Hide all of buttons
    for (int i = 0; i < buttons.Length; i++) buttons[i].gameObject.SetActive(false);
  }

  public void CheckBarProgress()
  {
    // Fall
    if (barPos.fillAmount == 1 || barNeg.fillAmount == 1)
    {
      Hide();

      // Lost points
      Player.instance.loseQTEGrind();

      // Launch message
      Singleton<PanelTop>.Get.ShowMessage("Figure ratée !", false, 1.3f);
    }
    // Fail
    else if (barPos.fillAmount <= 0 || barNeg.fillAmount <= 0)
    {
      // A drained bar starts a new round on a random side, and the newly active bar gets the
      // emptySpeedMin value as its fill. The rise speed is emptySpeedMax plus the increases so
      // far: with 0.2 and 0.05, successive drains give 0.2, 0.25, 0.3.
      _sensDroit = RandomGenerator.getRandomRange(0, 2) == 0 ? true : false;

      if (_sensDroit)
      {
        barPos.fillAmount = levels[Persistant.iDifficulty].emptySpeedMin;
      }
      else
      {
        barNeg.fillAmount = levels[Persistant.iDifficulty].emptySpeedMin;
      }

      _emptySpeed = levels[Persistant.iDifficulty].emptySpeedMax + totalIncrease;
      totalIncrease += levels[Persistant.iDifficulty].increase;

      emptyBar();
    }
    // Reset
    else
    {
      emptyBar();
    }
  }

  /// <summary>
  /// Win handler: fades the flash, restores the module camera and HUD, marks the result green and
  /// adds 20 points.
  /// </summary>
  public void OnSequenceEnd()
  {
    // Player flash
    Singleton<PanelFlash>.Get.FadeOut(0.25f);

    // Show the camera again
    Player.instance.camModule.gameObject.SetActive(true);

    // Win !
    Player.instance.iResultQTE = C.RESULT_GREEN;
    Player.instance.winQTEGrind();
    Singleton<PanelTop>.Get.Show(true, true);
    Singleton<PanelTop>.Get.score.AddPoints(20, ScoreGauge.FillType.ShowSegment);
  }

  #endregion

  #region PRIVACY

  DG.Tweening.Tweener _barTween;
  float _emptySpeed;
  int tempInt;
  UnityEngine.Texture tempTexture;

  #endregion
}
