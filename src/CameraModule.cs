/*
 * Drives an extra camera around the player during QTE modes. SetToQTEMode places it behind the
 * player, restricts it to the Perso, Module and Ski layers drawn over earlier cameras, and starts
 * the event music; mode 3 just disables it. Update then orbits it in modes 1 and 2 or holds a
 * fixed offset in mode 0. RevertMode restores the skybox and the culling mask saved in Start.
 */
using UnityEngine;

public class CameraModule : MonoBehaviour {
	
	public Transform refPlayerTransform;
	
	public Transform myTransform;
	public Camera myCam;
	public Vector3 tmpVec3;
	
	// [0] Default
	// [1] Just Over Module
	// [2] QTE Grind
	// [3] QTE Trick
	private int iQTEMode;
	
	private int saveCullingMask;
	
	private Vector3 saveCameraRotate;
	
	void Start () {
		saveCullingMask = myCam.cullingMask;
	}
	
	public void SetToQTEMode(int _mode) {
		iQTEMode = _mode;
		if (_mode == 3) {
			gameObject.SetActive(false);
		} else {
			gameObject.SetActive(true);
			// Save
			saveCameraRotate = myTransform.localEulerAngles;
			// Init
			tmpVec3 = refPlayerTransform.position;
			// The camera is offset 1.04 up and 3 back from the player, so a player at (0,0,10)
			// puts it at (0,1.04,7); the branch below then sets the mode's final placement.
			tmpVec3.y += 1.04f;
			tmpVec3.z += -3;
			myTransform.position = tmpVec3;
			myTransform.localEulerAngles = Vector3.zero;
			if (iQTEMode == 2)
			{
				tmpVec3 = refPlayerTransform.position;
				tmpVec3.y += 2.04f;
				tmpVec3.z += -3;
				myTransform.position = tmpVec3;
				myTransform.localEulerAngles = new Vector3(10, 0, 0);
			} else {
				tmpVec3 = refPlayerTransform.position;
				tmpVec3.y += 1.04f;
				tmpVec3.z += -3;
				myTransform.position = tmpVec3;
				myTransform.localEulerAngles = Vector3.zero;
			}
			
			myCam.clearFlags = CameraClearFlags.Depth;
			myCam.cullingMask = (1 << LayerMask.NameToLayer ("Perso")) | (1 << LayerMask.NameToLayer ("Module")) | (1 << LayerMask.NameToLayer ("Ski"));
			AudioManager.instance.crossFadeMusic(C.MUSIC_EVENT, C.MUSICVOLUME, 1);
		}
	}
	
	public void RevertMode(bool _showCam = true) {
		iQTEMode = 0;
		tmpVec3.x = 4.5f;
		tmpVec3.y = -53;
		tmpVec3.z = 31;
		myTransform.localEulerAngles = tmpVec3;
		
		gameObject.SetActive(_showCam);
		myCam.clearFlags = CameraClearFlags.Skybox;
		myCam.cullingMask = saveCullingMask;
	}
	
	void Update () {
		if (iQTEMode == 3) return;
		if (refPlayerTransform != null) {
			if (iQTEMode == 1) {
				if (Vector3.Distance(myTransform.position, refPlayerTransform.position) > 2) {
					myTransform.RotateAround(refPlayerTransform.position, Vector3.up, -40*Time.deltaTime);
					myTransform.Translate(Vector3.forward * Time.deltaTime * 0.75f);
				}
			} else if (iQTEMode == 2) {
				myTransform.RotateAround(refPlayerTransform.position, Vector3.up, -80*Time.deltaTime);
			} else {
				quickUpdate();
			}
		}
	}
	
	public void quickUpdate() {
		if (refPlayerTransform != null && iQTEMode == 0) {
			tmpVec3 = refPlayerTransform.position;
			tmpVec3.x += 2.25f;
			tmpVec3.y += 2.08f;
			tmpVec3.z += -3;
			myTransform.position = tmpVec3;
		}
	}
}
