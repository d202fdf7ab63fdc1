/*
 * Drives the player's camera rig along its spline each frame. It steers toward a queued waypoint,
 * then either brakes or accelerates depending on the player's state and lane, scrolls the skybox
 * with speed, and scales the ride particles. When braking brings speed to zero, it shows the alert
 * or photo buttons and finishes the level at the end.
 */
using UnityEngine;
using SWS;
using DG.Tweening;

public class Tracker : MonoBehaviour {
	public static Tracker instance;
	public Transform	 	myTransform;
	public splineMove	 	mySplineMove;
	public Skybox			mySkybox;
	public ParticleSystem	speedRay;
	public Vector3			refWaypointToReach;
	public Vector3			refWaypointToReach2;
	public bool				needToReachWaypoint;

	public float			fYSkyBox;
	public Vector2			vec2SkyBox;

	public Vector3			tmpVector3;

	public bool isBraking;
	void Awake(){  
		instance = this;    
		needToReachWaypoint = false;

		isBraking				= false;
		
		// Start every skybox face at offset zero, matching fYSkyBox, which Update then drifts
		// downward.
		mySkybox.material.SetTextureOffset("_FrontTex", new Vector2(0f,0f));
		mySkybox.material.SetTextureOffset("_LeftTex",  new Vector2(0,0));
		mySkybox.material.SetTextureOffset("_RightTex", new Vector2(0,0));
		mySkybox.material.SetTextureOffset("_BackTex",  new Vector2(0,0));
		fYSkyBox = 0f;
		vec2SkyBox = new Vector2(0f,0f);
	}
	
	
	/// <summary>
	/// Resets the skybox offsets on quit so the material is left at zero after the session.
	/// </summary>
	void OnApplicationQuit(){
		if(mySkybox != null){
			mySkybox.material.SetTextureOffset("_FrontTex", new Vector2(0f,0f));
			mySkybox.material.SetTextureOffset("_LeftTex",  new Vector2(0,0));
			mySkybox.material.SetTextureOffset("_RightTex", new Vector2(0,0));
			mySkybox.material.SetTextureOffset("_BackTex",  new Vector2(0,0));
		}
	}
	void Update () {  
		// No movement at all while scouting, alerting, in the photo QTE, fallen, or while a module
		// runs.
		if(	Player.instance.isInState(C.PLAYER_STATE_REPERAGE)
		   || Player.instance.isInState(C.PLAYER_STATE_ALERTING)
		   || Player.instance.isInState(C.PLAYER_STATE_QTE_PHOTO)
		   || Player.instance.isInState(C.PLAYER_STATE_FALLEN)
		   || Player.instance.currentModule != null)
			return;
		// With Z locked, the roll angle is forced back to zero every frame.
		if(instance.mySplineMove.lockRotation == DG.Tweening.AxisConstraint.Z)
		{
			tmpVector3 = myTransform.eulerAngles;
			tmpVector3.z = 0f;
			myTransform.eulerAngles = tmpVector3;
		}
		if(needToReachWaypoint){
			Vector3 dirToAim = refWaypointToReach - myTransform.position;
			
			// Example: speed 15 and deltaTime 0.02 give a step of 0.3 units, and the turn toward
			// refWaypointToReach is limited to 0.02 radians.
			float step = mySplineMove.speed * Time.deltaTime; 
			Vector3 newDir = Vector3.RotateTowards(myTransform.forward, dirToAim, step/15f, 5f);
			
			// Move our position a step closer to the target.
			myTransform.rotation = Quaternion.LookRotation(newDir);
			myTransform.position = Vector3.MoveTowards(myTransform.position, refWaypointToReach2, step);
			// Within 0.3 units of refWaypointToReach2, the flag clears so the next track is
			// requested once.
			if(Vector3.Distance (myTransform.position, refWaypointToReach2) < 0.3f)
			{
				needToReachWaypoint = false;
				LevelManager.instance.reachNextTrack();
			}
		}
		if(Player.instance.isInState(C.PLAYER_STATE_BRAKING)
		   || Player.instance.isInState(C.PLAYER_STATE_DEAD)
		   || Player.instance.isInState(C.PLAYER_STATE_PHOTOGRAPHING)
		   || Player.instance.isBrakingForEnd){
			// On a too-hard track, braking is skipped and the fall check below decides instead.
			if(!Persistant.isTrackTooHard)
				brake();
		}
		else if(!Player.instance.isInState(C.PLAYER_STATE_QTE_TRICK)){
			if(!Player.instance.isTurningLeft
				&& !Player.instance.isTurningRight
			   && !Player.instance.myAnimation.CurrentAnimIsPlaying() ){
				Player.instance.myAnimation.ChangeAnim("Glisse_Normal",0.5f);
			}
			// Lanes 0 and 4 cap speed at half the base speed. Example: base 20, fSpeedMod 1 and
			// speed 9.95 give min(10.05, 10) = 10.
			if(Container.instance.iLane == 0 || Container.instance.iLane == 4){
				//Increase slowly  
				if(mySplineMove.speed != LevelManager.instance.fBaseSpeed/2f)              
					mySplineMove.ChangeSpeed((Mathf.Min(mySplineMove.speed + 0.1f * LevelManager.instance.fSpeedMod, LevelManager.instance.fBaseSpeed/2f)));
			}
			else{
				//Increase slowly  
				if(mySplineMove.speed != LevelManager.instance.fBaseSpeed)              
					mySplineMove.ChangeSpeed((Mathf.Min(mySplineMove.speed + 0.1f * LevelManager.instance.fSpeedMod, LevelManager.instance.fBaseSpeed)));
			}
		}
		// Reaching half the base speed on a too-hard track makes the player fall.
		if(Persistant.isTrackTooHard && mySplineMove.speed >= LevelManager.instance.fBaseSpeed/2f){
			Player.instance.fall(C.SEQUENCE_CHUTE_OBSTACLE, "hard", true, null);
		}
		
		//GestionSkyBox
		fYSkyBox = Mathf.Max(fYSkyBox - ((mySplineMove.speed/100000f)),-0.03f);
		vec2SkyBox.y = fYSkyBox;
		mySkybox.material.SetTextureOffset("_FrontTex", vec2SkyBox);
		mySkybox.material.SetTextureOffset("_LeftTex", vec2SkyBox);
		mySkybox.material.SetTextureOffset("_RightTex", vec2SkyBox);
		mySkybox.material.SetTextureOffset("_BackTex", vec2SkyBox);
		
		if(Container.instance.iLane == 0 || Container.instance.iLane == 4){
			// At half base speed in an edge lane this gives 0.2 × 0.5 × 4 = 0.4, the same size as
			// full base speed in a middle lane (0.2 × 1 × 2).
			Player.instance.ParticleRide.startSize = (0.2f * (mySplineMove.speed/LevelManager.instance.fBaseSpeed))*4f;
			Player.instance.ParticleRide2.startSize = (0.2f * (mySplineMove.speed/LevelManager.instance.fBaseSpeed))*4f;
		}else{
			Player.instance.ParticleRide.startSize = (0.2f * (mySplineMove.speed/LevelManager.instance.fBaseSpeed))*2f;
			Player.instance.ParticleRide2.startSize = (0.2f * (mySplineMove.speed/LevelManager.instance.fBaseSpeed))*2f;
		}
		
		// The speed ray shows only when speed equals the base exactly, which the Mathf.Min cap
		// makes reachable. SetActive is called only when the state differs.
		if(mySplineMove.speed == LevelManager.instance.fBaseSpeed && !speedRay.gameObject.activeSelf)
			activateSpeedRay(true);
		else if(mySplineMove.speed != LevelManager.instance.fBaseSpeed && speedRay.gameObject.activeSelf)
		   	activateSpeedRay(false);
	}	
	private void brake(){
		if(mySplineMove.speed > 0){
			if(Player.instance.isBrakingForEnd){
				// Each call removes a tenth of the base speed, clamped at zero. Example: base 20
				// stops a rider at speed 20 after 10 frames.
				mySplineMove.ChangeSpeed(Mathf.Max(mySplineMove.speed - LevelManager.instance.fBaseSpeed/10f, 0)); 
			}else{
				if(Player.instance.currentModule == null){
					mySplineMove.ChangeSpeed(Mathf.Max(mySplineMove.speed - LevelManager.instance.fBaseSpeed/10f, 0)); 
				}else
					mySplineMove.ChangeSpeed(Mathf.Max(mySplineMove.speed - LevelManager.instance.fBaseSpeed/5f, 0));
			}


		}
		// This block repeats every frame while stopped, so the buttons are re-set each frame.
		if (mySplineMove.speed <= 0) {
			Player.instance.myAnimation.ChangeAnim("IdleSnow_Normal",0.5f);
			if(Player.instance.currentEvent != null){
				if(Player.instance.currentEvent.id == 0
				   && !Player.instance.isInState(C.PLAYER_STATE_DEAD)){
					PanelButtons.Get.SetButton("Alert", true);
					Player.instance.isInImmunityZone = true;					
				}else if(Player.instance.currentEvent.id == 1
				   && !Player.instance.isInState(C.PLAYER_STATE_PHOTOGRAPHING))
					PanelButtons.Get.SetButton("Photo", true);
				   
			}
			if(LevelManager.instance.isAtEnd){				
				PanelTop.Get.score.endLevel();
				Persistant.hasWin = true;
				LevelManager.instance.endLevel();
				// Clearing isAtEnd keeps the end-of-level sequence from running again on the next
				// stopped frame.
				LevelManager.instance.isAtEnd = false;
			}
		}
	}
	public bool isStopped(){
		return mySplineMove.speed<=0;
	}
	public void activateSpeedRay(bool _activate){
		speedRay.gameObject.SetActive(_activate);
	}
}
