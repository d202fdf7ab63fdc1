/*
 * First-run avatar choice. Open shows the boy and girl models only while no avatar is saved;
 * otherwise it goes straight to the cool zone. Choosing an avatar stores it, saves through Close
 * and opens the cool zone.
 */
using UnityEngine;

public class ScreenAvatarSelection : AScreen
{
    public Transform sceneAvatarSelection;
    public BodyAnimation avatarBoy;
    public BodyAnimation avatarGirl;

    public void Awake()
    {
        // The 3D selection scene stays hidden until InitAvatars activates it.
        sceneAvatarSelection.gameObject.SetActive(false);
    }
    
    public void Start()
    {
    }

    public override void Open()
    {
        if (GameData.data.avatar == C.AVATAR_UNDEFINED)
        {
            base.Open();
            InitAvatars();    
        }
        else
        {
            // base.Open is not called on this path, so currentScreen moves straight to the cool
            // zone.
            Singleton<Screens>.Get.GetScreen("ScreenCoolZone").Open();  
        }
    }

    public override void Close()
	{
        GameData.Save();

        sceneAvatarSelection.gameObject.SetActive(false);
		base.Close();
	}

	public void SetAvatarBoy()
	{
        // Set before Close, which saves, so the choice is persisted.
        GameData.data.avatar = C.AVATAR_BOY;
        Close();
        Singleton<Screens>.Get.GetScreen("ScreenCoolZone").Open();
	}
	
	public void SetAvatarGirl()
	{
        GameData.data.avatar = C.AVATAR_GIRL;
        Close();
        Singleton<Screens>.Get.GetScreen("ScreenCoolZone").Open();
	}
	
	public void InitAvatars()
	{
        sceneAvatarSelection.gameObject.SetActive(true);
        
        // The avatar field is set to each gender before that model's InitGear call, and is left as
        // girl afterwards until a choice button overwrites it.
        GameData.data.avatar = C.AVATAR_BOY;
        avatarBoy.InitGear(GameData.data.gearEquipped);
        avatarBoy.ChangeAnimCusto("Idle_Normal");

        GameData.data.avatar = C.AVATAR_GIRL;
        avatarGirl.InitGear(GameData.data.gearEquipped);
		avatarGirl.ChangeAnimCusto("Idle_Normal");
	}
}
