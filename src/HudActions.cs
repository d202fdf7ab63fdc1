/*
 * Provides the entry points for the HUD buttons. Each one forwards a single action to the player,
 * to the lane container or to the button panel.
 */
using UnityEngine;

public class HudActions : Singleton<HudActions> {


    
    public void SlideLeft()
    {
        // The left and right slides differ only in the first flag passed to changeLane. The quit
        // methods below likewise differ only in their second flag.
        Container.instance.changeLane(false, true, false);
    }

    public void SlideRight()
    {
        Container.instance.changeLane(true, true, false);
    }

    public void QuitModuleLeft()
    {
        Player.instance.iResultQTE = C.RESULT_QUIT;
        // The quit result is set before QuitModule runs.
        Player.instance.QuitModule(true, false, string.Empty, null);
    }

    public void QuitModuleRight()
    {
        Player.instance.iResultQTE = C.RESULT_QUIT;
        Player.instance.QuitModule(true, true, string.Empty, null);
    }

    public void StopSlide()
    {
        Player.instance.switchState(C.PLAYER_STATE_BRAKING);
    }

    public void StopSlideAtModuleEntry()
    {
        Player.instance.StopAtModuleEntry();
    }

    public void StartSlide()
    {
        Player.instance.switchState(C.PLAYER_STATE_NORMAL);
		// Clears the old buttons before building the Sliding layout, because ShowLayout does not
		// remove existing buttons.
		Singleton<PanelButtons>.Get.HideLayout();
		Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.Sliding);
    }

    public void SwitchFakie()
    {
        // Both switch methods mirror the panel, so each call toggles its side.
        Singleton<PanelButtons>.Get.FlipHorizontally();
    }

    public void SwitchRegular()
    {
        Singleton<PanelButtons>.Get.FlipHorizontally();
    }

    public void StartModuleSlide()
    {
        Player.instance.switchState(C.PLAYER_STATE_NORMAL);
		Singleton<PanelButtons>.Get.HideLayout();
    }

    public void PlayerLower()
    {
        Player.instance.checkQTEElan();
		Singleton<PanelButtons>.Get.HideLayout();
    }

    public void PlayerLandTrick()
    {           
        Player.instance.checkQTEElan();        
		Singleton<PanelButtons>.Get.HideLayout();
    }

    public void PlayerGetUp()
    {
        Player.instance.getUp();       
    }

    public void Photo()
    {
        Player.instance.photo();
    }

    public void Alert()
    {
        Player.instance.alert();
    }

    public void Gesture()
    {
        Player.instance.signal();
    }


}
