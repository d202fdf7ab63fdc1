/*
 * Runs a short camera rise over a module. LaunchCamera flashes the screen, hides the buttons and
 * plays a sound. LaunchCamera2 runs 0.125 s later, mid-flash, swaps out the ride camera and tweens
 * 5.88 units up over 3 s. endTween and endTween2 flash again, clear riders, restore the ride
 * camera, return the player to normal and show the sliding buttons.
 */
using UnityEngine;
using DG.Tweening;

public class CameraReperage : MonoBehaviour {
    
    public Vector3 baseVec3;
    public Vector3 finalVec3;
    
    public void LaunchCamera() {
    	PanelFlash.Get.Flash(0.25f);
    	// Invoke finds the method by its name string, so renaming LaunchCamera2 would silently
    	// break this chain.
    	Invoke("LaunchCamera2", 0.125f);
    	PanelButtons.Get.HideLayout();
    	AudioManager.instance.playSound(C.AUDIO_MODULESPOTTED, 1);
    }
    
    public void LaunchCamera2() {
    	transform.position = transform.parent.transform.position + baseVec3;
    	finalVec3 = transform.position;
    	finalVec3.y += 5.88f;
    	gameObject.SetActive(true);
    	Player.instance.camRide.gameObject.SetActive(false);
    	transform.DOMove(finalVec3, 3).SetEase(Ease.InOutQuad).OnComplete(endTween);
    }
    
    public void endTween() {
    	PanelFlash.Get.Flash(0.25f);
    	Invoke("endTween2", 0.125f);
    }
    
    public void endTween2() {
    	LevelManager.instance.clearRiders(false);
    	Player.instance.camRide.gameObject.SetActive(true);
    	gameObject.SetActive(false);
    	Player.instance.switchState(C.PLAYER_STATE_NORMAL);
    	PanelButtons.Get.ShowLayout(PanelButtons.LayoutName.Sliding);
    }
}
