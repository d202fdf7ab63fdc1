/*
 * One cell of the gear grid. SetData shows a gear's icon for the current avatar and clears the
 * selection, frame, padlock and gauge. Select and Deselect toggle the frame, and Lock shows the
 * padlock with a progress gauge toward the score that unlocks the gear.
 */
using UnityEngine;

public class ScreenGearGridCategoryItem : MonoBehaviour
{
    public UILabel lblName;
    public UISprite icon;
    public UISprite padlock;
    public UISprite frame;
    public UITexture gauge;
    public UITexture gaugeBkg;

    private GearData _data;
    private UIButtonScale _buttonScale;

    public GearData Data
    {
        get { return _data; }
    }

    public bool Locked { get; private set; }
    public bool Selected { get; private set; }

    public void Awake()
    {
        // Cached here for Lock, which disables it; Lock therefore needs Awake to have run.
        _buttonScale = GetComponent<UIButtonScale>();
    }

    public void Start()
    {

    }

    public void SetData(GearData data)
    {
        _data = data;

        lblName.text = string.Empty;
        
        icon.atlas = _data.iconAtlas;
        icon.depth = 3; //default value is 1 to be over background
        icon.spriteName = GameData.data.avatar == C.AVATAR_BOY ? _data.iconNameMan : _data.iconNameWoman;

        gauge.enabled = false;
        gaugeBkg.enabled = false;
        padlock.gameObject.SetActive(false);
        frame.gameObject.SetActive(false);

        // Locked is not cleared here; Lock is the only place that changes it.
        Selected = false;
    }

    public void UpdateIcon()
    {
        icon.spriteName = GameData.data.avatar == C.AVATAR_BOY ? _data.iconNameMan : _data.iconNameWoman;   
    }

    public void Select()
    {
        frame.gameObject.SetActive(true);
        Selected = true;
    }

    public void Deselect()
    {
        frame.gameObject.SetActive(false);
        Selected = false;
    }

    public void Lock()
    {
        Locked = true;
        padlock.gameObject.SetActive(true);
        // Disabling the scale effect stops a locked cell from reacting visually to presses; clicks
        // still reach ScreenGear, which ignores them for locked items.
        _buttonScale.enabled = false;

        int nbLevels = Singleton<GameManager>.Get.database.levelDataTable.Count;
        // Levels are searched in order, and the first one listing this gear supplies the score
        // target; for example, 750 points against a requirement of 1000 fill the gauge to 0.75. If
        // no level lists the gear, both gauges stay hidden.
        for (int i = 0; i < nbLevels; i++)
        {
            LevelGear levelGear = Singleton<GameManager>.Get.database.levelDataTable[i].gearToUnlock.Find(x => x.data == Data);

            if (levelGear != null)
            {
                gaugeBkg.enabled = true;

                float value = (float) GameData.data.totalScore / (float) levelGear.scoreRequired;
                gauge.enabled = true;
                gauge.fillAmount = value;

                break;
            }
        }
    }
}
