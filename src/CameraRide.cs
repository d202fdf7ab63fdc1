/*
 * Eases the ride camera toward the player's local x with SmoothDamp while keeping its own y and z.
 * The smoothing time is 0.45 / fSpeedMod, so a modifier of 1.5 gives 0.3 s.
 */
using UnityEngine;

public class CameraRide : MonoBehaviour {
    public Transform myTransform;
    public Transform playerTransform;
    public Vector3 vec3Target;
    private Vector3 refVelocity = Vector3.zero;
    
    void Update () {
    		vec3Target = myTransform.localPosition;
        	vec3Target.x = playerTransform.localPosition.x;
        	myTransform.localPosition = Vector3.SmoothDamp(myTransform.localPosition, vec3Target, ref refVelocity, 0.45f/LevelManager.instance.fSpeedMod);
    }
}
