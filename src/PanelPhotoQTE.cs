/*
 * Runs a timed photo mini-game. Show opens the panel and starts a DOTween that drains barFill
 * toward zero. Each click on a picture button stops that drain and tweens the fill up or down by
 * the amount set for that picture. Every tween completion calls CheckBarProgress, which ends the
 * game on a full bar (a win scaled by photos taken) or an empty one (a loss). Otherwise it
 * reshuffles the pictures and restarts a slightly faster drain. All per-difficulty values come
 * from levels indexed by Persistant.iDifficulty, so levels needs an entry for every difficulty
 * value in use.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;

public class PanelPhotoQTE : Singleton<PanelPhotoQTE>
{

  #region VARIABLES

  public UIButton[] buttons;
  public UnityEngine.Texture[] images;
  public UITexture barFill;
  public float startValue = 0.5f;
  public float emptySpeed = 0.1f;
  public float emptySpeedAcceleration = 0.01f;
  public int iButtonCount = 6;
  int iPhoto;

  /// <summary>
  /// Per-difficulty settings. buttonPercentAdded is indexed by a picture's position in images, so
  /// it needs an entry for every picture that can be shown. A negative entry marks a picture that
  /// lowers the bar.
  /// </summary>
  [Serializable]
  public class LevelParams
  {
    public float emptySpeed = 0.1f;
    public float emptySpeedAcceleration = 0.01f;
    public int iButtonCount = 6;
    public float[] buttonPercentAdded;
  }
  public LevelParams[] levels;

  /// <summary>
  /// Holds the first iButtonCount entries of images and is rebuilt on each Show. Its Count bounds
  /// which buttons RandomizeButtons shuffles.
  /// </summary>
  List<UnityEngine.Texture> usedTextures;

  public UILabel PhotoCount;

  #endregion





  #region ALGORITHMIC METHODS

  public void Start()
  {
    // Hide
    gameObject.SetActive(false);
  }

  public void Show()
  {
    // Stays true until Hide clears it, so the player remains in sequence mode for the whole
    // mini-game.
    Player.instance.isInSequence = true;

    // Show
    gameObject.SetActive(true);
    iPhoto = 0;
    PhotoCount.text = "0";

    // Reset fill
    barFill.fillAmount = startValue;

    // Reset buttons
    iButtonCount = levels[Persistant.iDifficulty].iButtonCount;
    InitButtons();
    RandomizeButtons();
    ShowButtons();

    // Start tween
    _emptySpeed = levels[Persistant.iDifficulty].emptySpeed;
    // The duration makes the bar drain at emptySpeed fill units per second: a start of 0.5 at a
    // speed of 0.1 empties in 5 seconds.
    float timer = barFill.fillAmount / _emptySpeed;
    _barTween = DOTween.To(() => barFill.fillAmount, x => barFill.fillAmount = x, 0f, timer)
     .OnComplete(CheckBarProgress);
  }

  public void Hide()
  {
    // Kill tween
    if (tweenerHot != null)
      tweenerHot.Kill(false);

    Player.instance.isInSequence = false;

    // Hide
    gameObject.SetActive(false);
  }

  void InitButtons()
  {
    // Reset textures
    usedTextures = new List<UnityEngine.Texture>();
    // The count of six is fixed here, so buttons and images need at least six entries. Button i
    // always starts with images[i], and that is how ClickQTButton later maps a texture back to its
    // setting.
    for (int i = 0; i < 6; i++)
    {
      if (i < iButtonCount)
      {
        // Show button
        buttons[i].gameObject.SetActive(true);
        buttons[i].GetComponent<UIButton>().defaultColor = UnityEngine.Color.white;
        usedTextures.Add(images[i]);
      }
      else
      {
        // Hide button
        buttons[i].gameObject.SetActive(false);
      }
    }

    // Randomize textures
    for (int i = 0; i < usedTextures.Count; i++) buttons[i].GetComponent<UITexture>().mainTexture = usedTextures[i];
  }

  /// <summary>
  /// Each active button swaps its texture with a randomly chosen active button. The set of pictures
  /// on screen stays the same and only their places change. Hidden buttons past usedTextures.Count
  /// are never touched.
  /// </summary>
  void RandomizeButtons()
  {
    // Kill tween
    if (tweenerHot != null)
      tweenerHot.Kill(false);

    // Randomize textures
    for (int i = 0; i < usedTextures.Count; i++)
    {
      // Random
      tempInt = RandomGenerator.getRandomRange(0, usedTextures.Count);

      // Swap textures
      tempTexture = buttons[i].GetComponent<UITexture>().mainTexture;
      buttons[i].GetComponent<UITexture>().mainTexture = buttons[tempInt].GetComponent<UITexture>().mainTexture;
      buttons[tempInt].GetComponent<UITexture>().mainTexture = tempTexture;
      buttons[i].GetComponent<UIButton>().defaultColor = UnityEngine.Color.white;
    }

    // Init pulse highlight
    for (int i = 0; i < usedTextures.Count; i++)
    {
      // Find up arrow
      if (Array.IndexOf(images, buttons[i].GetComponent<UITexture>().mainTexture) == 0)
      {
        break;
      }
    }
  }

  /// <summary>
  /// The button's picture, looked up by its index in images, decides the bar change. A slot showing
  /// the texture that came from images[1] uses buttonPercentAdded[1], wherever it now sits.
  /// </summary>
  public void ClickQTButton(UnityEngine.Transform button)
  {
    // During the tutorial, a picture with a negative setting is ignored before any tween is
    // stopped. Any other picture closes the tutorial message and is then handled normally.
    if (PanelBottom.isInTuto)
    {
      int iTutoIndex = Array.IndexOf(images, button.GetComponent<UITexture>().mainTexture);
      float tutoPercentAdded = levels[Persistant.iDifficulty].buttonPercentAdded[iTutoIndex];
      if (tutoPercentAdded < 0)
        return;

      Singleton<PanelBottom>.Get.QuitMessage();
    }

    // Kill tween
    _barTween.Kill(false);

    // Hide buttons
    HideButtons();

    // Check type
    int iIndex = Array.IndexOf(images, button.GetComponent<UITexture>().mainTexture);
    float percentAdded = levels[Persistant.iDifficulty].buttonPercentAdded[iIndex];
    float newFillAmount = barFill.fillAmount + percentAdded;

    // A positive amount counts as a photo taken: it shows a caption, increments the counter shown
    // in PhotoCount and plays a grab animation. Zero or a negative amount plays the AuSol
    // animation instead.
    if (percentAdded > 0)
    {
      Singleton<PanelTop>.Get.ShowMessage(PhotoManager.GetRandomCaption(true), false, 1.3f);

      iPhoto++;
      PhotoCount.text = ""+iPhoto;

      // Picks one of eight grab animations at random. If the picked one is already playing, a
      // different one is used so the pose visibly changes: Grab_TruckDriver, or Grab_Trail when
      // Grab_TruckDriver itself was picked.
      switch (RandomGenerator.getRandomRange(0, 8))
      {
        case 0:
          if (!Player.instance.myAnimation.AnimIsPlaying("Grab_Critical"))
          {
            Player.instance.myAnimation.ChangeAnim("Grab_Critical", 0.5f, false, false);
          }
          else
          {
            Player.instance.myAnimation.ChangeAnim("Grab_TruckDriver", 0.5f, false, false);
          }
          break;
        case 1:
          if (!Player.instance.myAnimation.AnimIsPlaying("Grab_Japan"))
          {
            Player.instance.myAnimation.ChangeAnim("Grab_Japan", 0.5f, false, false);
          }
          else
          {
            Player.instance.myAnimation.ChangeAnim("Grab_TruckDriver", 0.5f, false, false);
          }
          break;
        case 2:
          if (!Player.instance.myAnimation.AnimIsPlaying("Grab_Mute"))
          {
            Player.instance.myAnimation.ChangeAnim("Grab_Mute", 0.5f, false, false);
          }
          else
          {
            Player.instance.myAnimation.ChangeAnim("Grab_TruckDriver", 0.5f, false, false);
          }
          break;
        case 3:
          if (!Player.instance.myAnimation.AnimIsPlaying("Grab_LuiKang"))
          {
            Player.instance.myAnimation.ChangeAnim("Grab_LuiKang", 0.5f, false, false);
          }
          else
          {
            Player.instance.myAnimation.ChangeAnim("Grab_TruckDriver", 0.5f, false, false);
          }
          break;
        case 4:
          if (!Player.instance.myAnimation.AnimIsPlaying("Grab_NoseFront"))
          {
            Player.instance.myAnimation.ChangeAnim("Grab_NoseFront", 0.5f, false, false);
          }
          else
          {
            Player.instance.myAnimation.ChangeAnim("Grab_TruckDriver", 0.5f, false, false);
          }
          break;
        case 5:
          if (!Player.instance.myAnimation.AnimIsPlaying("Grab_Safety"))
          {
            Player.instance.myAnimation.ChangeAnim("Grab_Safety", 0.5f, false, false);
          }
          else
          {
            Player.instance.myAnimation.ChangeAnim("Grab_TruckDriver", 0.5f, false, false);
          }
          break;
        case 6:
          if (!Player.instance.myAnimation.AnimIsPlaying("Grab_Trail"))
          {
            Player.instance.myAnimation.ChangeAnim("Grab_Trail", 0.5f, false, false);
          }
          else
          {
            Player.instance.myAnimation.ChangeAnim("Grab_TruckDriver", 0.5f, false, false);
          }
          break;
        case 7:
          if (!Player.instance.myAnimation.AnimIsPlaying("Grab_TruckDriver"))
          {
            Player.instance.myAnimation.ChangeAnim("Grab_TruckDriver", 0.5f, false, false);
          }
          else
          {
            Player.instance.myAnimation.ChangeAnim("Grab_Trail", 0.5f, false, false);
          }
          break;
      }
    }
    else
    {
      Player.instance.myAnimation.ChangeAnim("AuSol", 0.25f, false, false);
    }

    // Start tween
    _barTween = DOTween.To(() => barFill.fillAmount, x => barFill.fillAmount = x, newFillAmount, 0.5f)
     .OnComplete(CheckBarProgress);
  }

  void ShowButtons()
  {
    // Unhide up and down arrows
    for (int i = 0; i < buttons.Length; i++) if (i < iButtonCount) buttons[i].gameObject.SetActive(true);
  }

  void HideButtons()
  {
    // Hide all of buttons
    for (int i = 0; i < buttons.Length; i++) buttons[i].gameObject.SetActive(false);
  }

  /// <summary>
  /// Runs whenever any fill tween completes, including the 0.5 s click tweens. A click can
  /// therefore end the game itself when its tween lands the bar on full or empty.
  /// </summary>
  public void CheckBarProgress()
  {
    Singleton<PanelFlash>.Get.Stop();

    // Fall
    if (barFill.fillAmount == 1)
    {
      // Hide ends the sequence first. The result is delivered 0.25 s later through Invoke by
      // method name, so renaming InvokeWinQTEPhoto or InvokeLoseQTEPhoto breaks the call without a
      // compile error.
      Hide();

      // Player flash
      Singleton<PanelFlash>.Get.Flash(0.5f);

      // Launch message
      Invoke("InvokeWinQTEPhoto", 0.25f);


    }
    else if (barFill.fillAmount == 0)
    {
      Hide();

      // Player flash
      Singleton<PanelFlash>.Get.Flash(0.5f);

      // Launch message
      Invoke("InvokeLoseQTEPhoto", 0.25f);
    }
    else
    {
      // Neither end was reached, so the pictures are reshuffled and the drain restarts from the
      // current fill, faster by emptySpeedAcceleration each round. With 0.1 and 0.01 the rounds
      // drain at 0.11, 0.12 and so on per second; a fill of 0.6 at 0.11 empties in about 5.45 s.
      Singleton<PanelFlash>.Get.Flash(0.25f);

      // Reset
      RandomizeButtons();
      ShowButtons();

      // Start tween
      _emptySpeed = _emptySpeed + levels[Persistant.iDifficulty].emptySpeedAcceleration;
      float timer = barFill.fillAmount / _emptySpeed;
      _barTween = DOTween.To(() => barFill.fillAmount, x => barFill.fillAmount = x, 0f, timer)
       .OnComplete(CheckBarProgress);
    }
  }

  public void InvokeWinQTEPhoto()
  {
    // The reward is five per photo taken, so 4 photos give 20.
    Player.instance.winQTEPhoto(iPhoto * 5);
  }

  public void InvokeLoseQTEPhoto()
  {
    Player.instance.loseQTEPhoto();
  }
  #endregion

  #region PRIVACY

  DG.Tweening.Tweener _barTween;
  DG.Tweening.Tweener tweenerHot;
  /// <summary>
  /// Current drain rate: set from the level on Show, raised every round in CheckBarProgress, and
  /// read by both to compute tween durations.
  /// </summary>
  float _emptySpeed;
  int tempInt;
  UnityEngine.Texture tempTexture;

  #endregion
}
