/*
 * Runs the trick mini-game that decides whether a jump or slide figure lands. Show reads the
 * difficulty's settings, lights a random set of buttons and starts a DOTween draining barFill.
 * Each click stops the drain and tweens the fill either up or to empty, and every completion goes
 * to CheckBarProgress. A full bar prepares the trick sequence for the current module type,
 * upgrading a jump figure to its grab variant when the bar filled within iButtonGrab presses, and
 * starts it with OnSequenceEnd as the callback. An empty bar fails the module. DOTween drives the
 * bar and HOTween drives the pulsing highlight on the timed button.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using DG.Tweening;

public class PanelQTE : Singleton<PanelQTE>
{

  #region VARIABLES

  public UIButton[] buttons;
  public UnityEngine.Texture[] images;
  public UITexture barFill;
  public int iButtonPressed;
  public float startValue = 0.5f;
  public float emptySpeed = 0.1f;
  public float emptySpeedAcceleration = 0.01f;
  public int iButtonCount = 6;
  public int iButtonGrab = 2;

  /// <summary>
  /// Per-difficulty settings, copied into the public fields on Show. buttonPercentAdded is the
  /// single amount that any accepted press adds.
  /// </summary>
  [Serializable]
  public class LevelParams
  {
    public float startValue = 0.5f;
    public float emptySpeed = 0.1f;
    public float emptySpeedAcceleration = 0.01f;
    public int iButtonCount = 6;
    public int iButtonGrab = 2;
    public float buttonPercentAdded;
  }
  public LevelParams[] levels;

  public UILabel indication;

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

    // Init
    iButtonCount = levels[Persistant.iDifficulty].iButtonCount;
    iButtonGrab = levels[Persistant.iDifficulty].iButtonGrab;
    startValue = levels[Persistant.iDifficulty].startValue;
    // Counts presses in this run. CheckBarProgress compares it with iButtonGrab to decide whether
    // a grab is still possible.
    iButtonPressed = 0;

    // Reset fill
    barFill.fillAmount = startValue;

    // Reset buttons
    InitButtons();

    // Start tween
    _emptySpeed = levels[Persistant.iDifficulty].emptySpeed;

    // A grab is offered only above the lowest difficulty, and only for the nine rotation and flip
    // figures listed. Every other figure type leaves it off.
    canHazGrab = false;
    if (Persistant.iDifficulty > 0)
      if (Player.instance.refFigureType == SequenceType.Rotation_180 || Player.instance.refFigureType == SequenceType.Rotation_360 || Player.instance.refFigureType == SequenceType.FrontFlip || Player.instance.refFigureType == SequenceType.BackFlip || Player.instance.refFigureType == SequenceType.Cork || Player.instance.refFigureType == SequenceType.Rodeo || Player.instance.refFigureType == SequenceType.Bio || Player.instance.refFigureType == SequenceType.Misty || Player.instance.refFigureType == SequenceType.FlatSpin)
        canHazGrab = true;

    // The bar drains at emptySpeed fill units per second, so 0.5 at 0.1 takes 5 seconds.
    float timer = barFill.fillAmount / _emptySpeed;
    if (canHazGrab)
      indication.text = "Appuie vite pour faire un grab !";
    else
      indication.text = "";
    _barTween = DOTween.To(() => barFill.fillAmount, x => barFill.fillAmount = x, 0f, timer)
     .OnComplete(CheckBarProgress);
  }

  public void Hide()
  {
    // Kill tween
    if (tweenerHot != null)
      tweenerHot.Kill();

    // Hide
    gameObject.SetActive(false);
  }

  void InitButtons()
  {
    // Randomize buttons
    RandomizeButtons();
  }

  /// <summary>
  /// Shows exactly iButtonCount distinct buttons out of the six slots by drawing random slots and
  /// skipping any already active. iButtonCount must be at most 6 or the loop never ends; a value of
  /// 0 shows no buttons.
  /// </summary>
  void RandomizeButtons()
  {

    // Kill tween
    if (tweenerHot != null)
      tweenerHot.Kill();

    // Hide
    buttons[0].gameObject.SetActive(false);
    buttons[1].gameObject.SetActive(false);
    buttons[2].gameObject.SetActive(false);
    buttons[3].gameObject.SetActive(false);
    buttons[4].gameObject.SetActive(false);
    buttons[5].gameObject.SetActive(false);

    // Randomize count iButtonCount times
    tempCount = iButtonCount;
    while (tempCount != 0)
    {
      // Random
      tempInt = RandomGenerator.getRandomRange(0, 6);

      // Show
      if (!buttons[tempInt].gameObject.activeSelf)
      {
        // Show if not yet shown
        buttons[tempInt].gameObject.SetActive(true);
        // The first button placed gets images[7], the timed button, plus a looping yoyo tween of
        // its default colour to green; the others get images[6]. The tween is kept in tweenerHot
        // so the next randomize or Hide can stop it.
        buttons[tempInt].GetComponent<UIButton>().defaultColor = UnityEngine.Color.white;

        // First button has no starting overide
        if (tempCount == iButtonCount)
        {
          // Set first starting button
          buttons[tempInt].GetComponent<UITexture>().mainTexture = images[7];

          // Tween color
          tweenerHot = HOTween.To(buttons[tempInt].GetComponent<UIButton>(), 0.5f, new TweenParms().Prop("defaultColor", UnityEngine.Color.green).Ease(EaseType.EaseInOutQuad).Loops(-1, Holoville.HOTween.LoopType.Yoyo));
        }
        else
        {
          // Set rest of buttons
          buttons[tempInt].GetComponent<UITexture>().mainTexture = images[6];
        }

        tempCount--;
      }
    }
  }

  /// <summary>
  /// During the tutorial, a press on the images[7] button returns with no effect. Any other press
  /// closes the tutorial message first and then continues.
  /// </summary>
  public void ClickQTButton(UnityEngine.Transform button)
  {
    if (PanelBottom.isInTuto)
    {
      if (Array.IndexOf(images, button.GetComponent<UITexture>().mainTexture) == 7)
        return;

      Singleton<PanelBottom>.Get.QuitMessage();
    }

    // Kill tween
    _barTween.Kill(false);

    // Hide buttons
    HideButtons();

    // Check type
    iButtonPressed++;
    // The target fill depends on the pressed texture's index in images. A target of 0 drains the
    // bar to empty in 0.5 s, which CheckBarProgress then treats as a failure.
    float newFillAmount = 0;
    switch (Array.IndexOf(images, button.GetComponent<UITexture>().mainTexture))
    {
      // Any other texture index adds fill only if that index is at most the current difficulty.
      default:
        // Les boutons autorisés ont une case spéciale
        iDifficultyQTE = Array.IndexOf(images, button.GetComponent<UITexture>().mainTexture);
        // An index above the current difficulty counts as wrong. At difficulty 1, indices 0 and 1
        // add buttonPercentAdded while index 2 empties the bar.
        if (iDifficultyQTE > Persistant.iDifficulty)
        {
          newFillAmount = 0f;
        }
        else
        {
          newFillAmount = barFill.fillAmount + levels[Persistant.iDifficulty].buttonPercentAdded;
        }
        break;
      case 6: // Bouton normal
        newFillAmount = 0f;
        break;
      case 7: // Bouton chronométré
        newFillAmount = barFill.fillAmount + levels[Persistant.iDifficulty].buttonPercentAdded;
        break;
    }

    // Start tween
    _barTween = DOTween.To(() => barFill.fillAmount, x => barFill.fillAmount = x, newFillAmount, 0.5f)
     .OnComplete(CheckBarProgress);
  }

  void HideButtons()
  {
    // Hide all of buttons
    for (int i = 0; i < buttons.Length; i++) buttons[i].gameObject.SetActive(false);
  }

  /// <summary>
  /// Called when any bar tween completes: the first drain, a later faster drain, or a 0.5 s click
  /// tween.
  /// </summary>
  public void CheckBarProgress()
  {
    // Fall
    if (barFill.fillAmount == 1)
    {
      Hide();
      Singleton<PanelTop>.Get.Hide();
      Player.instance.hideQTETrick();
      SceneSequence refSeq = Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>();

      // The module type decides which sequence is prepared. A type other than jump, rail or box
      // prepares none before StartSequenceTrick runs.
      switch (Player.instance.currentModule.iType)
      {
        case C.MODULE_TYPE_JUMP:
            // Figure qte
            if (canHazGrab && iButtonPressed <= iButtonGrab)
            {
              // The figure becomes its grab variant only if the bar filled within iButtonGrab
              // presses. With iButtonGrab 2, filling on the second press grabs and filling on the
              // third does not.
              switch (Player.instance.refFigureType)
              {
                case SequenceType.Rotation_180:
                  Player.instance.refFigureType = SequenceType.Rotation_180Grab;
                  break;
                case SequenceType.Rotation_360:
                  Player.instance.refFigureType = SequenceType.Rotation_360Grab;
                  break;
                case SequenceType.FrontFlip:
                  Player.instance.refFigureType = SequenceType.FrontFlipGrab;
                  break;
                case SequenceType.BackFlip:
                  Player.instance.refFigureType = SequenceType.BackFlipGrab;
                  break;
                case SequenceType.Cork:
                  Player.instance.refFigureType = SequenceType.CorkGrab;
                  break;
                case SequenceType.Rodeo:
                  Player.instance.refFigureType = SequenceType.RodeoGrab;
                  break;
                case SequenceType.Bio:
                  Player.instance.refFigureType = SequenceType.BioGrab;
                  break;
                case SequenceType.Misty:
                  Player.instance.refFigureType = SequenceType.MistyGrab;
                  break;
                case SequenceType.FlatSpin:
                  Player.instance.refFigureType = SequenceType.FlatSpinGrab;
                  break;
              }
            }

            refSeq.InitSequence(Player.instance.refFigureType);
          break;
        // Rails choose among three slide sequences at random.
        case C.MODULE_TYPE_RAIL:
            // Slide Grab aléatoire
            switch (RandomGenerator.getRandomRange(0, 3))
          {
            case 0:
              refSeq.InitSequence(SequenceType.Slide50);
              break;

            case 1:
              refSeq.InitSequence(SequenceType.Slide50Nose);
              break;

            case 2:
              refSeq.InitSequence(SequenceType.Slide50Tail);
              break;
          }

          break;
        // Boxes add the plain Slide as a fourth random choice.
        case C.MODULE_TYPE_BOX:
            // Slide Grab aléatoire
            switch (RandomGenerator.getRandomRange(0, 4))
          {
            case 0:
              refSeq.InitSequence(SequenceType.Slide50);
              break;

            case 1:
              refSeq.InitSequence(SequenceType.Slide50Nose);
              break;

            case 2:
              refSeq.InitSequence(SequenceType.Slide50Tail);
              break;

            case 3:
              refSeq.InitSequence(SequenceType.Slide);
              break;
          }

          break;
      }

      // On lance la sequence au final
      refSeq.StartSequenceTrick(Player.instance.refFigureRotation, OnSequenceEnd);
    }
    // Failed
    else if (barFill.fillAmount == 0)
    {
      // Figure raté modules 1, 2, 3, 4
      Hide();

      // Lost points
      Player.instance.iResultQTE = C.RESULT_RED;

      // Jump end
      Player.instance.QuitModule(true, true, "QTE", null);
      Player.instance.hideQTETrick();

      // Launch message
      Singleton<PanelTop>.Get.ShowMessage("Figure ratée !", false, 1.3f);
    }
    else
    {
      // After iButtonGrab presses without a full bar, any press that fills it later would exceed
      // iButtonGrab and lose the grab, so the label warns now.
      if (canHazGrab && iButtonPressed >= iButtonGrab)
      {
        // afficher disable grab
        indication.text = "Trop tard pour le grab !";
      }
      // Reset
      RandomizeButtons();

      // Start tween
      _emptySpeed = _emptySpeed + levels[Persistant.iDifficulty].emptySpeedAcceleration;
      // The drain speeds up by emptySpeedAcceleration each round. The reshuffle above has already
      // moved the pulse tween to a new timed button.
      float timer = barFill.fillAmount / _emptySpeed;
      _barTween = DOTween.To(() => barFill.fillAmount, x => barFill.fillAmount = x, 0f, timer)
       .OnComplete(CheckBarProgress);
    }
  }

  /// <summary>
  /// Callback passed to StartSequenceTrick that runs when the trick sequence finishes. It restores
  /// the module camera and HUD, marks the result green, teleports the player and awards 50 points.
  /// </summary>
  public void OnSequenceEnd()
  {
    // Launch message
    Singleton<PanelTrickSequence>.Get.Hide();
    Singleton<PanelFlash>.Get.FadeOut(0.25f);

    // Show the camera again
    Player.instance.camModule.gameObject.SetActive(true);

    Player.instance.iResultQTE = C.RESULT_GREEN;
    Player.instance.winQTETrick();
    Player.instance.teleportToPathWin();
    Singleton<PanelTop>.Get.Show(true, true);
    Singleton<PanelTop>.Get.score.AddPoints(50, ScoreGauge.FillType.ShowSegment);
    Singleton<PanelTop>.Get.ShowMessage("Bonne réception !", false, 1.3f);
  }

  #endregion

  #region PRIVACY

  DG.Tweening.Tweener _barTween;
  Holoville.HOTween.Tweener tweenerHot;
  float _emptySpeed;
  int iDifficultyQTE;
  /// <summary>
  /// Set only in Show. CheckBarProgress reads it both for the too-late label and for the grab
  /// upgrade.
  /// </summary>
  bool canHazGrab;
  int tempInt;
  int tempCount;
  UnityEngine.Texture tempTexture;

  #endregion
}
