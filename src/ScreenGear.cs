/*
 * Gear selection screen. On Open it shows the score and the next unlock threshold, rebuilds a grid
 * of gear rows from the database, dresses the 3D avatar in the equipped gear and shows a security
 * percentage. Clicking an unlocked item equips it, keeping one selection per slot, and updates the
 * avatar, description and security. The grid stays invisible until the HackGrid coroutine has
 * moved rows and placed the fake header and footer. Close saves, hides the avatar scene and
 * unhooks the click handlers, so it relies on Open having built the item list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenGear : AScreen
{
    public UIButton btnPrevious;
    public UIButton btnNext;

    public Transform sceneGear;
    public BodyAnimation avatar;
    public UIScrollView scrollView;
	public UIGrid grid;
	public GameObject categoryTemplate;
	public GameObject FakeHeader;
	public GameObject FakeFooter;

	public UILabel gearInfo;
	public UILabel score;  
	public UILabel nextGear;
	public UILabel securityLevel;

    public string textDescH = string.Empty;
    public string textDescF = string.Empty;

    private List<ScreenGearGridCategoryItem> _gridItems;
    private List<ScreenGearGridCategory> _gridCategories;
    private int iTotalSecurity;

    public void Awake()
    {
        sceneGear.gameObject.SetActive(false);
    }

    public void Start()
    {
    

    }
    public override void Open()
    {
        // Arriving from the cool zone shows a back button; any other origin shows a next button.
        if (AScreen.previousScreen == "ScreenCoolZone") //from cool zone
        {
            btnPrevious.gameObject.SetActive(true);
            btnNext.gameObject.SetActive(false);
        }
        else
        {
            btnPrevious.gameObject.SetActive(false);
            btnNext.gameObject.SetActive(true);
        }
        base.Open();

        InitScore();
        InitGrid();
        InitAvatar();

        UpdateSecurity();
    }
    public override void Close()
	{
        GameData.Save();

        sceneGear.gameObject.SetActive(false);

        // Removes the handlers added in InitGrid before the list is emptied.
        foreach(ScreenGearGridCategoryItem item in _gridItems)
        {
            UIEventListener.Get(item.gameObject).onClick -= OnItemClicked;
        }
        _gridItems.Clear();

        base.Close();
	}

	public void InitScore()
	{
        score.text = GameData.data.totalScore.ToString();

        // Null when no gear is left to unlock, which is shown as a dash.
        LevelGear nextGearToUnlock = GearManager.GetNextGearToUnlock();

        if (nextGearToUnlock == null)
        {
            nextGear.text = "-";
        }
        else
        {
            nextGear.text = nextGearToUnlock.scoreRequired.ToString();    
        }
    }

    public void InitGrid()
    {
        scrollView.panel.alpha = 0.0f; //to avoid grid to be seen while wait [fake hackGrid] finish
        
        FakeHeader.SetActive(false);
        FakeFooter.SetActive(false);

        this.gearInfo.text = string.Empty;

        // New lists are made on every call, and the old rows are destroyed just below, so no
        // earlier items remain.
        _gridCategories = new List<ScreenGearGridCategory>();
        _gridItems = new List<ScreenGearGridCategoryItem>();

        NGUITools.DestroyChildren(grid.transform);
        
        ScreenGearGridCategory category = null;
        GameObject uiCategory;

        // Gear is read in database order, and a new row starts for the first gear, on a slot
        // change, or when the row already holds four. For example, six displayed gears of one slot
        // followed by two of another give rows of 4, 2 and 2. Gears of one slot share rows only
        // while they are consecutive in the table.
        foreach (GearData gear in Singleton<GameManager>.Get.database.gearDataTable)
        {
            if (!gear.displayed)
            {
                continue;
            }

            if (category == null)
            {
                uiCategory = NGUITools.AddChild(grid.gameObject, categoryTemplate);
                category = uiCategory.GetComponent<ScreenGearGridCategory>();
                category.Init(gear.slot);
                _gridCategories.Add(category);
            }
            else if (category.Slot != gear.slot)
            {
                uiCategory = NGUITools.AddChild(grid.gameObject, categoryTemplate);
                category = uiCategory.GetComponent<ScreenGearGridCategory>();
                category.Init(gear.slot);
                _gridCategories.Add(category);
            }
            else if (category.NbItems == 4)
            {
                uiCategory = NGUITools.AddChild(grid.gameObject, categoryTemplate);
                category = uiCategory.GetComponent<ScreenGearGridCategory>();
                category.Init(gear.slot);
                _gridCategories.Add(category);
            }

            // AddItem returns null only for a full row, which the checks above prevent.
            ScreenGearGridCategoryItem item = category.AddItem(gear);

            if (item != null)
            {
                UIEventListener.Get(item.gameObject).onClick += OnItemClicked;

                // Unlocked gear is selected if it is equipped; locked gear gets the padlock and
                // the unlock gauge.
                if (GearManager.IsGearUnlocked(item.Data.name))
                {
                    if (GearManager.IsEquipped(gear))
                    {
                        item.Select();    
                    }
                }
                else
                {
                    item.Lock();
                }

                _gridItems.Add(item); 
            }
        }
        
        grid.Reposition();

        StartCoroutine(HackGrid());
    }
    
    public void UpdateSecurity()
    {
		// Starts at 25, adds the security of each equipped gear and caps the sum at 100; for
		// example, 25 + 30 + 40 + 20 = 115 is shown as 100%.
		iTotalSecurity= 25;
		for(int i=0;i<GameData.data.gearEquipped.Count;i++)
		{
			iTotalSecurity += GearManager.GetGearData(GameData.data.gearEquipped[i]).security;
		}

		if(iTotalSecurity>100)
		{
            iTotalSecurity = 100;
		}

		securityLevel.text = iTotalSecurity + "%";
	}
    
    /*
     Hack to set the spaces between different categories (library does not work the right way when setting another height for the sprite background) 
     */
    public IEnumerator HackGrid()
    {
        // Runs 0.1 s of scaled time after InitGrid's Reposition; the code below needs at least two
        // rows because it indexes rows 0 and 1.
        yield return new WaitForSeconds(0.1f);
        _gridCategories[0].transform.localPosition = new Vector3(0.0f, -60.5f, 0.0f);
        _gridCategories[1].label.gameObject.SetActive(false);

        UISprite background = _gridCategories[1].GetComponentInChildren<UISprite>();
        background.transform.localPosition = new Vector3(0.0f, -25.0f, 0.0f);
        background.height = 150;
        
        scrollView.ResetPosition();
        
		FakeHeader.SetActive(true);
        // The footer sits 115 units below the last row, offset by the grid's own position.
        FakeFooter.transform.localPosition = _gridCategories[_gridCategories.Count - 1].transform.localPosition + grid.transform.localPosition + new Vector3(0.0f, -115.0f, 0.0f);
		FakeFooter.SetActive(true);

        // Reveals the grid that InitGrid made transparent.
        scrollView.panel.alpha = 1.0f;
    }
    
    private void OnItemClicked(GameObject uiItem)
    {
        ScreenGearGridCategoryItem item = uiItem.GetComponent<ScreenGearGridCategoryItem>();

        // Clicking a locked item changes nothing, although the security text is still refreshed
        // below.
        if (!item.Locked)
        {
            if (!item.Selected)
            {
                // Only one item per slot may be selected, so the previously selected one is
                // cleared first.
                ScreenGearGridCategoryItem otherSelectedItem = _gridItems.Find(x => x.Data.slot == item.Data.slot && x.Selected);
                
                if (otherSelectedItem != null)
                {
                    otherSelectedItem.Deselect();
                }

                item.Select();
                
                GearManager.Equip(item.Data);
                // The slot's old gear is removed from the model before the new gear is added.
                avatar.RemoveGear(item.Data.slot);
                avatar.EquipGear(item.Data, true);

                avatar.ResyncAnimations();
            }

            // Also reached when an already selected item is clicked, so its description is shown
            // again.
            textDescH = item.Data.info;
            textDescF = item.Data.info2;
        	UpdateDescription();
        }
        
        UpdateSecurity();
    }
    
    public void UpdateDescription()
    {
		if(GameData.data.avatar==C.AVATAR_BOY)
		{
			gearInfo.text = textDescH;
		}else
		{
		    // For the girl avatar, the first text is used when the second one is empty.
		    gearInfo.text = textDescF != string.Empty ? textDescF : textDescH;
		}
	}
	
	public void InitAvatar()
	{
		sceneGear.gameObject.SetActive(true);
		avatar.InitGear(GameData.data.gearEquipped);
		avatar.ChangeAnimCusto("Idle_Normal");
	}

	public void OnClickChangeAvatar()
	{
		// Flips the saved avatar, then rebuilds the model and refreshes every grid icon and the
		// description for the new avatar.
		if(GameData.data.avatar==C.AVATAR_BOY)
		{
            GameData.data.avatar = C.AVATAR_GIRL;
		}else
		{
            GameData.data.avatar = C.AVATAR_BOY;    
		}

        InitAvatar();
		foreach (ScreenGearGridCategoryItem item in _gridItems)
		{
			item.UpdateIcon();
		}
		
		UpdateDescription();
	}
}
