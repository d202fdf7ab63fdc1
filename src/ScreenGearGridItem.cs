/*
 * Shows one gear entry in a grid and switches its look between normal, selected and locked.
 * SetData fills the label and the avatar-specific icon, and hides the gauge and the padlock.
 * Select, Deselect and Lock then recolor both the background and the button. Lock also searches
 * the level table for the score that unlocks this gear and shows the player's progress toward it
 * as a gauge fill.
 */
using UnityEngine;

public class ScreenGearGridItem : MonoBehaviour {
    public UISprite background;
    public UILabel lblName;
    public UISprite icon;
    public UISprite padlock;

    public Color selectedColor;     // color when selected
    public Color lockedColor;       // color when locked
    public UITexture gauge;
    public UITexture gaugeBkg;

    private GearData _data;
    private UIButton _button;
    private UIButtonScale _buttonScale;

    #region MAIN FUNCTIONS

    /// <summary>
    /// Caches the UIButton and UIButtonScale on this same GameObject. Select, Deselect and Lock use
    /// these without null checks.
    /// </summary>
    public void Awake()
    {
        _button = GetComponent<UIButton>();
        _buttonScale = GetComponent<UIButtonScale>();
    }

    public void Start () {
    }

    #endregion

    #region ACCESSORS

    public GearData Data
    {
        get { return _data; }
    }

    public bool Locked
    {
        get; private set;
    }


    public bool Selected
    {
        get; private set;
    }
    #endregion

    // change style item to match correct data
    public void SetData(GearData data)
    {
        _data = data;
        lblName.text = _data.description;

        icon.atlas = _data.iconAtlas;
        // The boy avatar gets the man icon; any other avatar value gets the woman icon.
        icon.spriteName = ((GameData.data.avatar == C.AVATAR_BOY) ? _data.iconNameMan : _data.iconNameWoman);

        // When a sprite name is set, the text is cleared so the icon stands alone. The description
        // stays visible only for entries with an empty sprite name.
        if (icon.spriteName != string.Empty)
            lblName.text = string.Empty;

        // SetData resets the gauge and the padlock, so Lock must be called again after every
        // SetData for a locked entry.
        gauge.enabled = false;
        gaugeBkg.enabled = false;
        padlock.gameObject.SetActive(false);
    }

    public void Select()
    {
        Selected = true;
        background.color = selectedColor;
        // Setting defaultColor as well as the background means the button goes back to the
        // selected color after a hover or press, not to its old color.
        _button.defaultColor = selectedColor;
    }

    public void Deselect()
    {
        Selected = false;
        background.color = Color.white;
        _button.defaultColor = Color.white;
    }

    public void Lock()
    {
        Locked = true;
        padlock.gameObject.SetActive(true);
        background.color = lockedColor;
        // Hover and pressed use the locked color and the scale effect is turned off, so a locked
        // entry gives no press feedback. The Locked flag alone does not block clicks.
        _button.hover = lockedColor;
        _button.pressed = lockedColor;
        _buttonScale.enabled = false;
        gaugeBkg.enabled = true;

        // search for corresponding gear data in all levels
        int lenLevels = GameManager.Get.database.levelDataTable.Count;
        for (int i = 0; i < lenLevels; i++)
        {
            // Matches by reference to Data, and the first level that lists this gear wins. If no
            // level lists it, the gauge stays disabled and only its background shows.
            LevelGear lg = GameManager.Get.database.levelDataTable[i].gearToUnlock.Find(x => x.data == Data);
            if (lg != null)
            {
                print(Data.description + " > " + GameData.data.totalScore + " / " + (float)lg.scoreRequired);
                gauge.enabled = true;
                // Casting to float avoids integer division. For example, a score of 300 against
                // 1200 required gives a fill of 0.25.
                float percent = GameData.data.totalScore / (float)lg.scoreRequired;
                gauge.fillAmount = percent;
                break;
            }
        }
    }
}
