/*
 * Two-step end screen. The first click swaps the text for the bear and its caption. The second
 * closes the screen and opens ScreenNewGear if new gear was unlocked, or the cool zone otherwise.
 */
using UnityEngine;

public class ScreenEnd : AScreen
{
    public GameObject bear;
	public GameObject textbear;
	public GameObject text;

	private int index;

	public void Start()
    {
		// Start runs once per object, so the click count is zeroed only then, not on each Open.
		index = 0;
    }

    public override void Open()
	{
        base.Open();
	}

	public override void Close()
	{
        base.Close();
	}

	public void Clic()
	{
		index++;
		if(index==1)
		{
			bear.SetActive(true);
			textbear.SetActive(true);
			text.SetActive(false);
		}else{
            Close();
		    // Close runs first so that previousScreen is this screen when the next one opens.
		    if (GearManager.GetNewGearUnlocked().Count > 0)
            {
                Singleton<Screens>.Get.GetScreen("ScreenNewGear").Open();  
            }else
            {
                Singleton<Screens>.Get.GetScreen("ScreenCoolZone").Open();  
            }
		    
		}
	}
}
