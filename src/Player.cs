/*
 * Drives the player's rider through a level: one integer state from State decides which entry
 * actions run, while splineMove carries the player along either a module's own paths or, outside
 * modules, the ride that the Tracker leads along the track path. Trigger callbacks route
 * collisions by tag into module entry, spotting, collectables, events or fall. Inside a module the
 * flow runs from the stop zone through the run-up press check to a trick, grind, turn or photo
 * QTE, and ends in QuitModule, which either resumes riding or hands off to fall. fall chooses a
 * recoverable fall or a death through securityRoll, plays a scene sequence, then continues to
 * chute or loseLevel. Many steps are chained with Invoke by method name after short delays, so
 * those method names are part of how the class works.
 */
using UnityEngine;
using SWS;
using Holoville.HOTween;

/// <summary>
/// The static instance is assigned in Start, so Player.instance is null until this component's
/// Start has run; checkQTEElan and launchSequenceRetablissement read their own fields through it.
/// </summary>
public class Player : MonoBehaviour {

	/// <summary>
	/// Values are stored in iState as plain ints and compared through casts, so the explicit
	/// numbers carry the meaning; renumbering changes what a stored int refers to.
	/// </summary>
	public enum State
	{
		RIDE = 0,
		FREINAGE_MODULE = 1,
		CHUTE = 2,
		STATIONING = 3,
		QTE_ELAN_VALIDATION = 4,
		QTE_TRICK_VALIDATION = 5,
		MORT = 6,
		PREPARE_IMPACT = 7,
		SIGNAL_SHINE = 8,
		REPERAGE = 9,
		QTE_GRIND_VALIDATION = 10,
		QTE_VIRAGES_VALIDATION = 11,
		ALERT_IMPACT = 12,
		PHOTO_IMPACT = 13,
		QTE_PHOTOS = 14
	}

	public static Player instance;

	public Transform myTransform;
	public splineMove mySplineMove;
	public BodyAnimation myAnimation;
	public Collider myCollider;

	public Camera camModule;
	public Camera camRide;
	public GameObject sequenceQTE;
	/// <summary>
	/// Optional extra camera: this class only switches it off, in QuitModule and at the end of the
	/// turn QTE, and only when it is not null.
	/// </summary>
	public Camera currentCam;
    
	/// <summary>
	/// switchState sets this and runs entry actions; winQTETrick, winQTEGrind and the photo win and
	/// lose methods write RIDE here directly, so RIDE's entry animation and
	/// currentModule.playerStart do not run on those paths.
	/// </summary>
	public int iState;
	/// <summary>
	/// Scratch vector reused by several methods to edit positions component by component.
	/// </summary>
	private Vector3 tmpVector3;

	public ParticleSystem ParticleSnow;
	public ParticleSystem ParticleQTE;
	public ParticleSystem ParticleRide;
	public ParticleSystem ParticleRide2;
	public ParticleSystem Snowdrop;
	public TrailRenderer Trail1;
	public TrailRenderer Trail2;

	public bool isTurningLeft;
	public bool isTurningRight;
	public bool isInZoneArret;

	/// <summary>
	/// Outcome of the current QTE as a C.RESULT_* value; QuitModule reads it to choose between
	/// resuming the ride (anything but RESULT_RED) and the fail sequence (RESULT_RED).
	/// </summary>
	public int iResultQTE;

	/// <summary>
	/// EnterZoneArret sets it to the entry part and each QTE start sets its own part; QuitModule
	/// tests it against zero for rider fail messages and then resets it to -1.
	/// </summary>
	public int iModulePart;

	/// <summary>
	/// Set once checkQTEElan has scored a press so later calls return at once; cleared when the
	/// elan or trick validation state is entered.
	/// </summary>
	public bool hasPressedForQTE;
	/// <summary>
	/// Flags that steer fall's choice of fail messages and sequence type: fall clears GetUp and
	/// Stop on every call, isDeadByPhoto is cleared only when the Rider branch uses it, and
	/// QuitModule sets and clears the other two around its own work.
	/// </summary>
	public bool isDeadByGetUp,isDeadByStop,isDeadByNoSpotting,isDeadByPhoto,isDeadByQuittingModule;
	public bool hasSignaled;
	public bool isInElan;
	public bool isInSequence;
	public bool isBrakingForEnd;
	public bool hasStoppedAtModule;
	/// <summary>
	/// Written by checkQTEElan on red results, from the band's ResultElan or from the cursor
	/// position, and used only to choose between the two red messages.
	/// </summary>
	public bool isTooEarly;
	/// <summary>
	/// EnterZoneArret resets it to true; it picks the whoops band's display and the orange whoops
	/// message.
	/// </summary>
	public bool isWhoopsSuccess;
    /// <summary>
    /// While true, Update's stop countdown is paused.
    /// </summary>
    public bool isInImmunityZone;

    public bool isInElanSlowMotion;
    /// <summary>
    /// Speed captured at the start of each QTE and restored when the QTE is won, since Update
    /// brakes the player to zero during the trick QTE.
    /// </summary>
    public float fSavedSpeedBeforeQTE;
	/// <summary>
	/// Seconds left before Update asks for a rider while stationing off-module: switchState draws 3
	/// to 5, CHUTE sets -1 so the countdown condition (&gt; 0) fails, a successful spawn sets 999
	/// and a failed one retries after 1.
	/// </summary>
	public float fTimeStopped;

	public SequenceType refFigureType;
	public int refFigureRotation;

    /// <summary>
    /// Extra speed factor for whoops run-ups: every green whoops press adds 0.25 and QuitModule
    /// resets it, so after two greens setBandeElan uses (1 + 0.5) × fSpeedMod.
    /// </summary>
    public float iSpeedWhoops;

	/// <summary>
	/// Non-null while the player is inside a module; Update, the trigger callbacks and most module
	/// methods branch on it, and QuitModule clears it.
	/// </summary>
	public Module currentModule;
	/// <summary>
	/// Module currently being spotted; repereModule acts on it and does nothing when it is null.
	/// </summary>
	public Module currentModuleReperage;
	/// <summary>
	/// Band object stored by setBandeElan so checkQTEElan can read its cursor and both that method
	/// and quitQTEElan can hide it.
	/// </summary>
	public GameObject refBandeElan;
	/// <summary>
	/// Set when the player enters an event trigger and cleared on exit, on a skip, or once alert,
	/// photo or a collision consumes the event.
	/// </summary>
	public EventModule currentEvent;

	public int iModuleType;
	/// <summary>
	/// Reset to 1 on module entry and raised by continueQTEVirage, which caps it at 6.
	/// </summary>
	public int iVirageReleveCount;

	public int iCurrentWayPoint;

	/// <summary>
	/// Path saved by startQTETrick and loaded by teleportToPathWin.
	/// </summary>
	public PathManager pathWinQTE;
	
	/// <summary>
	/// Looping colour tween on the GetUp button started by endFadeChute; winGetUp, loseGetUp and
	/// fall kill it so it does not keep running after the fall screen ends.
	/// </summary>
	private Holoville.HOTween.Tweener tweenerGetUp;

	private Vector3 tmpVec3;
	private RaycastHit hit;

	// Use this for initialization
	void Start () 
	{
		// Other code reaching Player.instance before this line has run gets null.
		instance = this;
		myTransform = transform;
		tmpVector3 = new Vector3 (0,0,0);

        iSpeedWhoops = 0;

		// Dresses the body from the gear list saved in GameData.
		myAnimation.InitGear(GameData.data.gearEquipped);

		// currentModule is still null here, so RIDE's entry only starts the relaunch animation.
		switchState((int)State.RIDE);
	}

	/// <summary>
	/// Toggles every ride effect including Snowdrop; EnterZoneArret and QuitModule switch only four
	/// of them and leave Snowdrop alone.
	/// </summary>
	public void SetParticles(bool _activate)
	{
		ParticleRide.gameObject.SetActive(_activate);
		ParticleRide2.gameObject.SetActive(_activate);
		Trail1.gameObject.SetActive(_activate);
		Trail2.gameObject.SetActive(_activate);
		Snowdrop.gameObject.SetActive(_activate);
	}

	// Update is called once per frame
	void Update () 
	{
		// While a scene sequence plays, all per-frame speed and camera handling is suspended.
		if(isInSequence)
			return;

		if(currentModule != null)
		{
			if(isInZoneArret)
			{
				// Inside the stop zone, stationing or signaling brakes 0.5 × fSpeedMod per frame;
				// otherwise speed rises 0.1 × fSpeedMod per frame up to half the base speed. With
				// fBaseSpeed 10 and fSpeedMod 1, a speed of 4.95 becomes min(5.05, 5) = 5.
				if(isInState((int)State.STATIONING) || isInState((int)State.SIGNAL_SHINE))
				{
					brake();
				}
				else if(mySplineMove.speed < (LevelManager.instance.fBaseSpeed / 2))
				{
					mySplineMove.ChangeSpeed(Mathf.Min(mySplineMove.speed + (0.1f * LevelManager.instance.fSpeedMod), LevelManager.instance.fBaseSpeed / 2));
				}
			}
			else if(isInState((int)State.QTE_TRICK_VALIDATION))
			{
				// During the trick QTE the player slows by fSpeedMod per frame down to zero;
				// winQTETrick later restores the saved speed.
				if(mySplineMove.speed > 0)
				{
					mySplineMove.ChangeSpeed(Mathf.Max(mySplineMove.speed - (1f * LevelManager.instance.fSpeedMod), 0));
				}
			}
		}
		else
		{
			// Outside modules the ride camera yaw follows half of the Tracker's yaw, with angles
			// of 180 and above treated as negative: a Tracker yaw of 40 gives 20, and 320 (that
			// is, -40) gives 360 - 40 × 0.5 = 340 (that is, -20).
			tmpVec3 = Tracker.instance.myTransform.eulerAngles;

			if(tmpVec3.y < 180)
			{
				tmpVec3.y = tmpVec3.y * 0.5f;
			}
			else
			{
				tmpVec3.y = (360f - (360f - tmpVec3.y)*0.5f);
			}

			tmpVec3.x = 16.27f;

			camRide.transform.localEulerAngles = tmpVec3;

			// Clears the player's local pitch so the body stays level whatever rotation the path
			// applies.
			tmpVec3 = myTransform.localEulerAngles;

			tmpVec3.x = 0;

			myTransform.localEulerAngles = tmpVec3;

			// The stop countdown runs only while stationing off-module, outside lanes 0 and 4,
			// with a positive timer and outside an immunity zone.
			if(isInState((int)State.STATIONING)  && 
			   Container.instance.iLane != 0 && Container.instance.iLane != 4 && 
			   fTimeStopped > 0 && !isInImmunityZone)
			{
				fTimeStopped -= Time.deltaTime;

				if(fTimeStopped <= 0)
				{
					// When the timer runs out a rider is spawned on the player's lane; success
					// parks the timer at 999 so no second spawn follows soon, and failure retries
					// one second later.
					bool _successSpawn = LevelManager.instance.PutRiderOnTrack(Container.instance.iLane,true);

					if(_successSpawn)
					{
						fTimeStopped = 999;
					}
					else
					{
						fTimeStopped = 1;
					}
				}
			}
		}
	}

	/// <summary>
	/// Stores the new state first and then runs its entry actions; FREINAGE_MODULE, SIGNAL_SHINE,
	/// QTE_VIRAGES_VALIDATION, PHOTO_IMPACT and QTE_PHOTOS have no case and only change the int.
	/// Calling it again with the same state runs the actions again, for example drawing a new stop
	/// timer.
	/// </summary>
	public void switchState(int _state)
	{
		iState = _state;
        
		switch(iState)
		{
		case(int)State.MORT:
			break;

		case(int)State.ALERT_IMPACT:
			break;

		case(int)State.CHUTE:
			// A negative timer keeps Update's stop countdown from firing while the player is down.
			fTimeStopped = -1;

			break;

		case(int)State.QTE_ELAN_VALIDATION:

			// A press starts out as red, so checkQTEElan must find a band to improve it, and the
			// press flag is cleared so one press can be scored.
			iResultQTE = C.RESULT_RED;
			hasPressedForQTE = false;

			break;

		case(int)State.QTE_TRICK_VALIDATION:

			iResultQTE = C.RESULT_RED;
			hasPressedForQTE = false;

			break;

		case(int)State.QTE_GRIND_VALIDATION:

			// Unlike the elan and trick cases, hasPressedForQTE is left as it was.
			iResultQTE = C.RESULT_RED;
			
			break;

		case(int)State.PREPARE_IMPACT:
			
			Singleton<PanelButtons>.Get.HideLayout();

			break;

		case(int)State.STATIONING:

			// Sets the random 3 to 5 second delay before Update tries to put a rider on the lane.
			fTimeStopped = RandomGenerator.getRandomRange(3f, 5f);

			myAnimation.ChangeAnim("Freiner_Normal",0.5f,false,false);

			Singleton<PanelButtons>.Get.HideLayout();

			// Stopping at a module awards 10 points and shows the module-entry layout with the
			// gesture button; stopping elsewhere shows the plain stationing layout with the
			// gesture button off.
			if(currentModule != null)
			{
				hasStoppedAtModule = true;

				Singleton<PanelTop>.Get.score.AddPoints(10);
				Singleton<PanelButtons>.Get.SetButton("Gesture", true);
				Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.ModuleEntryStationing);
			}
			else
			{
				Singleton<PanelButtons>.Get.SetButton("Gesture", false);
				Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.Stationing);
			}

			break;

		case(int)State.RIDE:

			// The relaunch animation starts only when no relaunch, glide, drift or turn animation
			// is playing, so entering RIDE mid-turn does not cut the turn animation.
			if (!myAnimation.AnimIsPlaying("Relance_Normal")      && 
				!myAnimation.AnimIsPlaying("Glisse_Normal")            &&
				!myAnimation.AnimIsPlaying("Drift_Normal")             && 
				!myAnimation.AnimIsPlaying("Virage_Gauche_Start")      && 
				!myAnimation.AnimIsPlaying("Virage_Gauche_Middle")     &&
				!myAnimation.AnimIsPlaying("Virage_Gauche_End")        && 
				!myAnimation.AnimIsPlaying("Virage_Droite_Start")      && 
				!myAnimation.AnimIsPlaying("Virage_Droite_Middle")     && 
				!myAnimation.AnimIsPlaying("Virage_Droite_End")            
                )
			{
				myAnimation.ChangeAnim("Relance_Normal", 0.5f, false, false);
			}

			if(currentModule != null)
				currentModule.playerStart();

			break;

		case(int)State.REPERAGE:

			// Spotting slows the Tracker to one eighth of the base speed; the animation is
			// "Repérage_Gauche" when the player's lane is at or above the module's lane and
			// "Repérage_Droit" otherwise.
			Tracker.instance.mySplineMove.ChangeSpeed(LevelManager.instance.fBaseSpeed / 8);

			if(Container.instance.iLane >= currentModuleReperage.iLane)
				myAnimation.PlayAnim("Repérage_Gauche",false);
			else
				myAnimation.PlayAnim("Repérage_Droit",false);

			break;
		}
	}

	public bool isInState(int _state)
	{
		return iState == _state;
	}


	/// <summary>
	/// Moves the player from the track into a module: the early return ignores further module
	/// triggers while one is active. Riders are cleared, the Tracker is stopped and loses its path,
	/// cameras switch, the Container snaps to the module's lane, and the player is put on the
	/// module's start path at speed 3.
	/// </summary>
	private void EnterZoneArret(Collider _collider)
	{
		if(currentModule != null)
			return;

		LevelManager.instance.clearRiders(false);

        iModulePart = C.MODULE_PART_ENTRY;

		ParticleRide.gameObject.SetActive(false);
		ParticleRide2.gameObject.SetActive(false);
		Trail1.gameObject.SetActive(false);
		Trail2.gameObject.SetActive(false);

        isInZoneArret = true;

		hasSignaled = false;

        isWhoopsSuccess = true;

		// Each module entry restarts the turn count at 1.
		iVirageReleveCount = 1;

		// Halting the Tracker and clearing its path keeps it from moving on along the track while
		// the player follows the module's paths.
		Tracker.instance.mySplineMove.Stop();

		setWayPoint(0);
		Tracker.instance.mySplineMove.SetPath(null);
		
		Tracker.instance.activateSpeedRay(false);

		camRide.gameObject.SetActive(false);
		camModule.gameObject.SetActive(true);

		// The Module component is looked up on the trigger collider's parent, so a module trigger
		// has to be a child of the module object.
		currentModule = _collider.transform.parent.transform.GetComponent(typeof(Module)) as Module;
		currentModule.camReception.gameObject.SetActive(true);
        iModuleType = currentModule.iType;

		// A lane tween still running would move the Container away from the lane set just below,
		// so it is killed first.
		Container.instance.killTween();

		Container.instance.iLane = currentModule.iLane;

		Container.instance.resetPosition(false);

		// Reaching the trigger while already stationing counts as a stop at the module entry.
		if(isInState((int)State.STATIONING))
		{
			StopAtModuleEntry();
		}

        if(!currentModule.isRepere)
		{
            Singleton<PanelTop>.Get.ShowMessage("Module non repéré !", false, 1.3f);
		}

		// Aligns the player's x with the module centre before the start path takes over.
		tmpVector3 = myTransform.position;
		tmpVector3.x = currentModule.transform.position.x;
		myTransform.position = tmpVector3;

		mySplineMove.ChangeSpeed(3);

		setWayPoint(0);
		// This lookup is on currentModule's own object, so it yields currentModule and its start
		// path.
		mySplineMove.SetPath((currentModule.transform.GetComponent(typeof(Module)) as Module).pathStart);

		ShowModuleHud();
	}

	/// <summary>
	/// The tutorial shown one second later depends on the module's riders: an empty list gives the
	/// launch tutorial, otherwise the signal tutorial.
	/// </summary>
	public void StopAtModuleEntry()
	{
		hasStoppedAtModule = true;

		if(currentModule.arrRider.Count == 0)
			Invoke("ShowMessageTutoLaunch",1);
		else
			Invoke("ShowMessageTutoSignal",1);
		
		switchState((int)State.STATIONING);
	}

	/// <summary>
	/// Chooses the module-entry layout from the state at that moment; the stationing variant also
	/// awards 10 points and enables the gesture button.
	/// </summary>
	private void ShowModuleHud()
	{
		Singleton<PanelButtons>.Get.HideLayout();

		if(iState == (int)State.STATIONING)
		{
			Singleton<PanelTop>.Get.score.AddPoints(10);
			Singleton<PanelButtons>.Get.SetButton("Gesture", true);
			Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.ModuleEntryStationing);
		}
		else
		{
			Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.ModuleEntrySliding);
		}
	}

	/// <summary>
	/// Leaves the current module and returns the player to the track; it does nothing when no
	/// module is active. iResultQTE decides the ending: anything but RESULT_RED resumes riding,
	/// while RESULT_RED records a fail message for _reason and calls fall.
	/// </summary>
	public void QuitModule(bool _changeLane, bool _sideRight = true, string _reason = "", GameObject _obstacle = null)
	{
		if(currentModule == null)
			return;

		// On a turn module a plain exit (empty reason with a lane change) first moves the
		// Container up one lane.
		if(_changeLane && currentModule.iType == C.MODULE_TYPE_VIRAGE && _reason == string.Empty)
		{
			Container.instance.iLane++;
		}

		Singleton<PanelButtons>.Get.HideLayout();

        iSpeedWhoops = 0;

		// Leaving an unspotted module spots it now but sets isDeadByNoSpotting, so a module fall
		// on this exit adds the no-spotting message; the flag is cleared again at the end.
		if(!currentModule.isRepere)
		{
			isDeadByNoSpotting = true;
			currentModuleReperage = currentModule;
			repereModule();
		}

		// Ride effects come back only when the level is not flagged for low performance.
		if(!LevelManager.instance.hasShittyPerf)
		{
			ParticleRide.gameObject.SetActive(true);
			ParticleRide2.gameObject.SetActive(true);
			Trail1.gameObject.SetActive(true);
			Trail2.gameObject.SetActive(true);
		}

		if(currentModule.additionalPart != null)
			currentModule.additionalPart.gameObject.SetActive(false);

        currentModule.launchARider();

        if(_changeLane)
        {
            // A three-lane module moves the player one lane up when the module lane is 2 or less
            // and one lane down otherwise; any other module changes lane toward _sideRight.
            if(currentModule.isTaking3Lanes)
			{
				if(currentModule.iLane <= 2)
				{
					Container.instance.iLane++;
					Container.instance.changeLane(true,false,false);
				}
				else
				{
					Container.instance.iLane--;
					Container.instance.changeLane(false,false,false);
				}
			}
			else
			{
				Container.instance.changeLane(_sideRight,false,false);
			}
        }

        if(currentCam != null)
			currentCam.gameObject.SetActive(false);
        
        camRide.gameObject.SetActive(true);
        camModule.gameObject.SetActive(false);

        currentModule.camReception.gameObject.SetActive(false);
        
		// From here on currentModule is null, so the rest of the method must not use it, and
		// Update switches back to its free-ride branch.
		currentModule = null;

		setWayPoint(0);

        mySplineMove.SetPath(null);
		mySplineMove.Stop();

        isDeadByQuittingModule = false;
        
		if(LevelManager.instance.currentTrack.GetComponent<Track>().waypointEndModule == null)
		{
			Debug.LogError("Il manque un waypointEndModule !");
		}

		// Places the track's end-of-module waypoint 0.5 units ahead of the player along z before
		// the Tracker is given the track path again.
		tmpVector3 = LevelManager.instance.currentTrack.GetComponent<Track>().waypointEndModule.position;
		tmpVector3.z = myTransform.position.z + 0.5f;
		LevelManager.instance.currentTrack.GetComponent<Track>().waypointEndModule.position = tmpVector3;
		
		// Puts the player back at its local rest position (0, 0.3, 0) under its parent.
		tmpVector3 = myTransform.localPosition;
		tmpVector3.x = 0;
		tmpVector3.y = 0.3f;
		tmpVector3.z = 0;
		myTransform.localPosition = tmpVector3;
		myTransform.eulerAngles = tmpVector3;

        AudioManager.instance.crossFadeMusic(C.MUSIC_GAME, C.MUSICVOLUME, 1);

		if(iResultQTE != C.RESULT_RED)
		{
			// A quit result nearly stops the Tracker and flags isDeadByQuittingModule, so a fall
			// that follows counts as a death by stopping; a rider is also spawned on the lane when
			// the random draw returns 0.
			if(iResultQTE == C.RESULT_QUIT)
			{
				isDeadByQuittingModule = true;

                Tracker.instance.mySplineMove.ChangeSpeed(0.0000001f);

				if(RandomGenerator.getRandomRange(0,2)==0)
           			LevelManager.instance.PutRiderOnTrack(Container.instance.iLane,true);
			}
			else
			{
				// Any other non-red result resumes at half the base speed.
				Tracker.instance.mySplineMove.ChangeSpeed(LevelManager.instance.fBaseSpeed / 2);
			}

			setWayPoint(1);
			Tracker.instance.mySplineMove.SetPath(LevelManager.instance.currentTrack.GetComponent<Track>().pathmanager, false, true, 1);
			// currentModule is already null, so entering RIDE here does not call playerStart.
			switchState((int)State.RIDE);
			
			Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.Sliding);
        }
        else
        {
            // The failure branch gives the Tracker the track path again but does not set its
            // speed; fall then holds it near zero.
            setWayPoint(1);
            Tracker.instance.mySplineMove.SetPath(LevelManager.instance.currentTrack.GetComponent<Track>().pathmanager, false, true, 1);
            
			// Maps the reason to a fail message; "Elan" and any unknown reason add none.
			switch(_reason)
			{
			case("QTEVirages"):
                Persistant.AddFailMessage(C.FAIL_ID_VIRAGES);
                break;
            case("Whoops"):
                Persistant.AddFailMessage(C.FAIL_ID_WHOOPS);
                break;
            case("QTEGrind"):
                Persistant.AddFailMessage(C.FAIL_ID_QTE_GRIND);
                break;
            case("QTE"):
                Persistant.AddFailMessage(C.FAIL_ID_QTE);
                break;
            case("Elan"):
                
                break;
			case("Rider"):
				// iModulePart above zero gives the reception message, otherwise the entry message;
				// a player still at -1 from an earlier quit also gets the entry message.
				if(iModulePart > 0)
				{
					Persistant.AddFailMessage(C.FAIL_ID_RIDER_RECEPTION);
				}
				else
				{
					Persistant.AddFailMessage(C.FAIL_ID_RIDER_ENTRY);
				}
				
				break;
			}
			
			// A rider collision uses the obstacle sequence with the rider as ragdoll and then
			// clears riders; every other reason uses the module sequence without a ragdoll.
			if(_reason == "Rider")
			{
				fall(C.SEQUENCE_CHUTE_OBSTACLE,"Rider",false, _obstacle);
				LevelManager.instance.clearRiders(true);
			}
			else
			{
				fall(C.SEQUENCE_CHUTE_MODULE,_reason,false,null);
			}
        }

		isDeadByNoSpotting = false;

        iModulePart = -1;
    }

    /// <summary>
    /// Hands the player from the stop zone to a module path; isInZoneArret is cleared so Update
    /// stops braking or easing speed. Reaching this without having stopped shows the reckless-entry
    /// tutorial once and sets the flag, so later calls skip it while the flag stays set.
    /// </summary>
    public void SwitchToModulePath(PathManager _path)
    {
        currentModule.playerUse();
        isInZoneArret = false;
        setWayPoint(0);
        mySplineMove.SetPath(_path,true);

        if(!hasStoppedAtModule)
		{
			hasStoppedAtModule = true;
            Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_MODULE_RECKLESS);
		}
    }

	/// <summary>
	/// Starts the run-up for currentModule, which must be set. The band is displayed only for
	/// spotted modules, and for whoops its argument comes from isWhoopsSuccess. Speed then depends
	/// on type: jump 1 × fSpeedMod, whoops (1 + iSpeedWhoops) × fSpeedMod, anything else 0.5 ×
	/// fSpeedMod with Snowdrop at half speed. Slow motion is flagged for jump and default, not for
	/// whoops.
	/// </summary>
	public void setBandeElan(GameObject _bandeElan)
	{
        if(currentModule.isRepere)
        {
            switch(currentModule.iType)
            {
                case(C.MODULE_TYPE_WHOOPS):
				    _bandeElan.GetComponent<BandeElan>().display(isWhoopsSuccess);
                    break;

                default:
				    _bandeElan.GetComponent<BandeElan>().display(false);
                    break;
            }
        }
           
		switch(currentModule.iType)
		{
            case(C.MODULE_TYPE_JUMP):
                Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_MODULE_ELAN);
                mySplineMove.ChangeSpeed(1 * LevelManager.instance.fSpeedMod);
				Snowdrop.playbackSpeed = 1f;
                
				isInElanSlowMotion = true;

				myAnimation.ChangeAnim("LanceModule_Normal",0.1f);

                break;

            case(C.MODULE_TYPE_WHOOPS):
                Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_MODULE_WHOOPS);
                mySplineMove.ChangeSpeed((1f + iSpeedWhoops) * LevelManager.instance.fSpeedMod);
				Snowdrop.playbackSpeed = 1f;
                break;

            default:
                Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_MODULE_RECEPTIONGRIND);
                mySplineMove.ChangeSpeed(0.5f * LevelManager.instance.fSpeedMod);
				Snowdrop.playbackSpeed = 0.5f;
                isInElanSlowMotion = true;
                break;
		}
		isInElan = true;

		Singleton<PanelTop>.Get.HideJauge();
		camModule.gameObject.SetActive(false);
		// Switches from the module camera to the module's run-up camera; quitQTEElan switches
		// back.
		currentModule.camElan.gameObject.SetActive(true);

		currentModule.camReception.gameObject.SetActive(false);
		refBandeElan = _bandeElan;
        
        AudioManager.instance.crossFadeMusic(C.MUSIC_EVENT, C.MUSICVOLUME, 1);
	}

	/// <summary>
	/// Ends the run-up at most once, since isInElan guards it; the speed jumps to 8 × fSpeedMod.
	/// </summary>
	public void quitQTEElan()
	{
		if(!isInElan)
			return;
		
		isInElan = false;
        mySplineMove.ChangeSpeed(8 * LevelManager.instance.fSpeedMod);
		Snowdrop.playbackSpeed = 1f;

		// The module camera is updated before it is switched back on, so it does not show a stale
		// framing for a frame.
		camModule.GetComponent<CameraModule>().quickUpdate();

		camModule.gameObject.SetActive(true);
		currentModule.camElan.gameObject.SetActive(false);

		// Whoops, rail and box modules skip the run-up animation.
		if(currentModule.iType != C.MODULE_TYPE_WHOOPS && currentModule.iType != C.MODULE_TYPE_RAIL && currentModule.iType != C.MODULE_TYPE_BOX)
			myAnimation.PlayAnim("PriseElan_Normal",false);

		if(refBandeElan != null)
		{
			refBandeElan.GetComponent<BandeElan>().hide();
		}

		Singleton<PanelChooseType>.Get.Hide();
	}

	/// <summary>
	/// Leaves run-up slow motion: jump modules go to 1 × fSpeedMod and the rest to 0.5 × fSpeedMod,
	/// with Snowdrop at normal rate, and the module button layout is shown.
	/// </summary>
	public void AccelerateForElan()
	{
		isInElanSlowMotion = false;

        switch(currentModule.iType)
		{
		    case(C.MODULE_TYPE_JUMP):
				Snowdrop.playbackSpeed = 1f;
				mySplineMove.ChangeSpeed(1 * LevelManager.instance.fSpeedMod);
                break;

            default:
				Snowdrop.playbackSpeed = 1f;
                mySplineMove.ChangeSpeed(0.5f * LevelManager.instance.fSpeedMod);
                break;
		}

        Singleton<PanelChooseType>.Get.Hide();

        Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.Module);

		Singleton<PanelTop>.Get.HideMessage();
    }

	/// <summary>
	/// Scores the run-up press once by casting a ray 8 units down from the player and reading the
	/// tag of the band below. Green gives green on spotted modules and orange otherwise; orange
	/// gives orange on spotted modules and red otherwise; red stays red. Any other hit falls back
	/// to the band cursor. If the ray hits nothing, iResultQTE keeps its current value and the
	/// press flag stays false.
	/// </summary>
	public void checkQTEElan()
	{
		if(hasPressedForQTE)
			return;

		Singleton<PanelChooseType>.Get.Hide();

        Singleton<PanelTop>.Get.HideMessage();

		if(Physics.Raycast(myTransform.position,-Vector3.up,out hit, 8))
		{
			switch(hit.transform.tag)
			{
				case("BandeVerte"):
                    if(currentModule.isRepere)
                    {
                        iResultQTE = C.RESULT_GREEN;
				        ParticleQTE.startColor = new Color(0,1,0,0.5f);
				        ParticleQTE.Play();
				        AudioManager.instance.playSoundElan(C.AUDIO_ELAN_GREEN,0.25f);
                    }
                    else
                    {
                        iResultQTE = C.RESULT_ORANGE;
				        ParticleQTE.startColor = new Color(1,0.6f,0,0.5f);
				        ParticleQTE.Play();
				        AudioManager.instance.playSoundElan(C.AUDIO_ELAN_ORANGE,0.25f);
                    }
					hasPressedForQTE = true;
					
					break;
					
				case("BandeRouge"):
    
					// The band's ResultElan says whether this red band lies before or after the
					// good zone.
					isTooEarly = hit.transform.GetComponent<ResultElan>().isTooEarly;

					iResultQTE = C.RESULT_RED;
					ParticleQTE.startColor = new Color(1,0,0,0.5f);
					ParticleQTE.Play();
					AudioManager.instance.playSoundElan(C.AUDIO_ELAN_RED,0.25f);

					hasPressedForQTE = true;
					
					break;
					
				case("BandeOrange"):

					if(currentModule.isRepere)
                    {
                        iResultQTE = C.RESULT_ORANGE;
                    }
                    else
                    {
                        iResultQTE = C.RESULT_RED;
                    }

				    if(iResultQTE == C.RESULT_RED)
				    {
                        isTooEarly = hit.transform.GetComponent<ResultElan>().isTooEarly;
				        ParticleQTE.startColor = new Color(1,0,0,0.5f);
				        ParticleQTE.Play();
				        AudioManager.instance.playSoundElan(C.AUDIO_ELAN_RED,0.25f);
				    }
				    else
				    {
				        ParticleQTE.startColor = new Color(1,0.6f,0,0.5f);
				        ParticleQTE.Play();
				        AudioManager.instance.playSoundElan(C.AUDIO_ELAN_ORANGE,0.25f);
				    }
					
					hasPressedForQTE = true;
					
					break;

				default:
		            // Cursor fallback: z ≤ 0.5 is red and too early, z ≥ 2 is red and too late,
		            // anything between is green; a cursor at 1.2 scores green and one at 0.3
		            // scores red and too early.
		            if(refBandeElan.GetComponent<BandeElan>().cursor.transform.localPosition.z <= 0.5f)
					{
						iResultQTE = C.RESULT_RED;
		                isTooEarly = true;
					}
					else if(refBandeElan.GetComponent<BandeElan>().cursor.transform.localPosition.z >= 2f)
					{
						iResultQTE = C.RESULT_RED;
		                isTooEarly = false;
					}
					else
					{
						iResultQTE = C.RESULT_GREEN;
					}

					if(iResultQTE == C.RESULT_GREEN)
					{
						ParticleQTE.startColor = new Color(0,1,0,0.5f);
						ParticleQTE.Play();
						AudioManager.instance.playSoundElan(C.AUDIO_ELAN_GREEN,0.25f);
					}
					else
					{
						ParticleQTE.startColor = new Color(1,0,0,0.5f);
						ParticleQTE.Play();
						AudioManager.instance.playSoundElan(C.AUDIO_ELAN_RED,0.25f);
					}

					hasPressedForQTE = true;

					break;
            }
		}

		// Feedback messages and points are given only on spotted modules; a green whoops press
		// also raises iSpeedWhoops by 0.25 for later run-ups.
		if(currentModule.isRepere)
        {
            switch(iResultQTE)
            {
            case(C.RESULT_GREEN):
                Singleton<PanelTop>.Get.ShowMessage("Parfait !", false, 1.3f);
                
                if(currentModule.iType == C.MODULE_TYPE_WHOOPS)
                {
                    iSpeedWhoops += 0.25f;
                    Singleton<PanelTop>.Get.score.AddPoints(10);
                }

                break;
                
            case(C.RESULT_ORANGE):
                if(currentModule.iType == C.MODULE_TYPE_WHOOPS)
                {
                    if(instance.isWhoopsSuccess)
                    {
                        Singleton<PanelTop>.Get.ShowMessage("Gère mieux ta vitesse !", false, 1.3f);
                    }
                    else
                    {
                        Singleton<PanelTop>.Get.ShowMessage("Perte de contrôle !", false, 1.3f);
                    }
                }
                else
                {
                    Singleton<PanelTop>.Get.ShowMessage("Pas mal ...", false, 1.3f);
                    Singleton<PanelTop>.Get.score.AddPoints(10);
                }
                break;
                
            case(C.RESULT_RED):
                if(currentModule.iType == C.MODULE_TYPE_WHOOPS)
                {
                    Singleton<PanelTop>.Get.ShowMessage("Perte de contrôle !", false, 1.3f);
                }
                else if(isTooEarly)
                {
                    Singleton<PanelTop>.Get.ShowMessage("Trop d'élan !", false, 1.3f);
                }		
                else
                {
                    Singleton<PanelTop>.Get.ShowMessage("Pas assez d'élan !", false, 1.3f);
                }
                break;
            }
        }

		if(refBandeElan != null)
		{
			refBandeElan.GetComponent<BandeElan>().hide();
		}

		// This 4 × fSpeedMod speed holds only when the run-up has already ended; otherwise
		// quitQTEElan on the next line raises it to 8 × fSpeedMod and sets Snowdrop back to 1.
		mySplineMove.ChangeSpeed(4 * LevelManager.instance.fSpeedMod);
		Snowdrop.playbackSpeed = 0.5f;
		quitQTEElan();
	}

	/// <summary>
	/// Leaving an event trigger drops the event and disables the alert button, unless a sequence is
	/// playing.
	/// </summary>
	public void OnTriggerExit (Collider other)
    {
		if(isInSequence)
			return;

        switch(other.tag)
        {
            case("TriggerEvent"):
                currentEvent = null;

                Singleton<PanelButtons>.Get.SetButton("Alert", false);

                break;

            default:
                break;
        }
	}

	/// <summary>
	/// Follows the same path as a rider hitting a moving player in a module: the collider is turned
	/// off, the result forced to red and the module quit with the rider as ragdoll source.
	/// </summary>
	public void FakeCollideRider(GameObject _rider)
	{
		SetColliderState(false);
		iResultQTE = C.RESULT_RED;
		QuitModule(true,true,"Rider",_rider);
	}
	
	/// <summary>
	/// Dispatches by the other collider's tag; spotting and sequences ignore every trigger. The
	/// return statements inside cases leave the whole method.
	/// </summary>
	void OnTriggerEnter (Collider _collider) 
    {
        if(isInState((int)State.REPERAGE) || isInSequence)
            return;

		switch(_collider.tag)
        {
            case("TriggerEvent"):
                currentEvent = _collider.transform.parent.transform.GetComponent<EventModule>();
                break;
            
            // Passing a wounded event without alerting plays the fail sound and removes the event
            // when one is known.
            case("SkipEvent"):
                AudioManager.instance.playSound(C.AUDIO_FAIL, 0.25f);

                Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_WOUNDED_NOT_SAVED, true, true);

                if(currentEvent != null)
                {
                    currentEvent.gameObject.SetActive(false);
                    currentEvent = null;
                    Singleton<PanelButtons>.Get.SetButton("Alert", false);
                }


                break;

			case("TriggerReperage"):
				// Spotting starts only outside modules, outside the module braking state and for a
				// module not yet spotted; it awards 25 points.
				if(currentModule == null && !isInState((int)State.FREINAGE_MODULE) && !_collider.transform.parent.GetComponent<Module>().isRepere)
				{
					currentModuleReperage = _collider.transform.parent.GetComponent<Module>();
					currentModuleReperage.launchCamReperage();
					switchState((int)State.REPERAGE);
					repereModule();
                    Singleton<PanelTop>.Get.score.AddPoints(25);
				}
				
			    break;
                
    		case("TriggerModule"):
				if(currentModule != null)
					return;

				EnterZoneArret(_collider);

    			break;

			case("Collectable"):
				if(currentModule != null)
					return;

				AudioManager.instance.playSound(C.AUDIO_GETSTAR, 1f);

				Singleton<PanelTop>.Get.score.AddPoints(_collider.GetComponent<Collectable>().points);

				SaveManager.lowerCollectableCount(LevelManager.instance.idLevel, _collider.GetComponent<Collectable>().id);

				_collider.transform.GetComponent<Collectable>().gather();

    			break;

    		case("Decor"):

				if(currentModule != null)
					return;

				// The player's collider is turned off so the same decor cannot trigger twice; the
				// obstacle branch turns it back on when the hit does not count.
				SetColliderState(false);

				if(_collider.transform.GetComponent(typeof(Module)) != null)
				{
					Container.instance.killTween();

					// For a three-lane module the player is moved to lane 3 when the module sits
					// on lane 1 and to lane 1 otherwise, then placed back at its rest position.
					if(_collider.transform.GetComponent<Module>().isTaking3Lanes)
					{
						if(_collider.transform.GetComponent<Module>().iLane == 1)
						{
							Container.instance.iLane = 3;
							Container.instance.resetPosition(false);
						}
						else
						{
							Container.instance.iLane = 1;
							Container.instance.resetPosition(false);
						}

						resetPosition();
					}
					else
					{
						Container.instance.iLane = _collider.transform.GetComponent<Module>().iLane;

						Container.instance.resetPosition(false);

						Container.instance.putAside();
					}

					fall(C.SEQUENCE_CHUTE_OBSTACLE,"Module",false,null);
				}
				else if(_collider.transform.GetComponent(typeof(Obstacle)) != null)
				{
					// An obstacle counts only on its own lane, unless the player is in the module
					// braking state.
					if(Container.instance.iLane != _collider.transform.GetComponent<Obstacle>().iLane && !isInState((int)State.FREINAGE_MODULE))
					{
						SetColliderState(true);
						return;
					}

					Container.instance.killTween();

					Container.instance.iLane = _collider.transform.GetComponent<Obstacle>().iLane;

					Container.instance.resetPosition(false);

					Container.instance.putAside();
					
					// The obstacle's _name decides the fail message in fall, and the obstacle
					// object is cloned as the ragdoll.
					fall(C.SEQUENCE_CHUTE_OBSTACLE,_collider.transform.GetComponent<Obstacle>()._name,false,_collider.gameObject);
				}
				else
				{
					Container.instance.killTween();

					Container.instance.putAside();

					// The empty name makes fall use the generic fail message.
					fall(C.SEQUENCE_CHUTE_OBSTACLE,string.Empty,false,_collider.gameObject);
				}
				

				break;

			case("Rider"):

				if(currentModule != null)
				{
                    // Inside a module a rider ends the module only while the player is moving; a
                    // stopped player ignores it.
                    if(mySplineMove.speed != 0)
                    {
                        SetColliderState(false);
                        iResultQTE = C.RESULT_RED;
                        QuitModule(true,true,"Rider",_collider.gameObject);
                    }
					return;
				}

                // A rider signaling before a module is harmless unless it is flagged isBornToKill.
                if(_collider.gameObject.GetComponent<Rider>().isInState(C.RIDER_SIGNALING_BEFOREMODULE) && !_collider.gameObject.GetComponent<Rider>().isBornToKill)
                    return;

				SetColliderState(false);

				fall(C.SEQUENCE_CHUTE_OBSTACLE,"Rider",false, _collider.gameObject);
				
				break;

			// An event collision falls like a rider hit with the event object as ragdoll; an event
			// with id 0 also adds the wounded fail message.
			case("Event"):
				SetColliderState(false);
				fall(C.SEQUENCE_CHUTE_OBSTACLE,"Rider",false,_collider.gameObject);

				if(currentEvent != null)
                {
                    if(currentEvent.id == 0)
                    {
                        Persistant.AddFailMessage(C.FAIL_ID_WOUNDED);
                    }
                    currentEvent.gameObject.SetActive(false);
                    currentEvent = null;
                    Singleton<PanelButtons>.Get.SetButton("Alert", false);
                }
				break;
		}
	}

    /// <summary>
    /// switchState sets the result to red and clears the press flag, and the next lines then set it
    /// to green, so the trick QTE counts as won until something sets it back to red. The display
    /// and its tutorial follow after two 0.125 second delays, behind the flash.
    /// </summary>
    public void startQTETrick(PathManager _pathwin)
    {
        iModulePart = C.MODULE_PART_QTETRICK;
        switchState((int)State.QTE_TRICK_VALIDATION);
        
        fSavedSpeedBeforeQTE = mySplineMove.speed;
        
        iResultQTE = C.RESULT_GREEN;
        
		pathWinQTE = _pathwin;

        Singleton<PanelTop>.Get.Hide();

        Singleton<PanelFlash>.Get.Flash(0.25f);

        Invoke("displayQTETrick", 0.125f);
    }

    public void displayQTETrick()
    {
        // Mode 1 is the trick QTE camera; hideQTETrick reverts it.
        camModule.GetComponent<CameraModule>().SetToQTEMode(1);

		sequenceQTE.SetActive(true);
        
        myAnimation.FreezeAnim();
        
        Singleton<PanelQTE>.Get.Show();

        Invoke("displayQTETrickTuto", 0.125f);
    }

	public void displayQTETrickTuto()
    {
		Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_MODULE_QTE2);
	}

    public void hideQTETrick()
    {
        camModule.GetComponent<CameraModule>().RevertMode();

		sequenceQTE.SetActive(false);

        myAnimation.UnFreezeAnim();
    }

    /// <summary>
    /// Only a red result skips the player to the end of the current module path.
    /// </summary>
    public void loseQTETrick()
    {
		if(iResultQTE == C.RESULT_RED)
		{
			mySplineMove.GoToEnd();
		}
    }

    public void winQTETrick()
    {
        if(isInState((int)State.QTE_TRICK_VALIDATION))
        {
            mySplineMove.ChangeSpeed(fSavedSpeedBeforeQTE);
            
            iState = (int)State.RIDE;
            
            Singleton<PanelQTE>.Get.Hide();
        }
    }

    /// <summary>
    /// Same pattern as the trick QTE: it starts green, and the speed is set to half the base speed
    /// for the grind.
    /// </summary>
    public void startQTEGrind()
    {
        iModulePart = C.MODULE_PART_QTEGRIND;
        switchState((int)State.QTE_GRIND_VALIDATION);
        
        fSavedSpeedBeforeQTE = mySplineMove.speed;
        
        iResultQTE = C.RESULT_GREEN;
        
        mySplineMove.ChangeSpeed(LevelManager.instance.fBaseSpeed / 2);
        
        Singleton<PanelTop>.Get.Hide();

        Singleton<PanelFlash>.Get.Flash(0.25f);

        Invoke("displayQTEGrind", 0.125f);
    }

    public void displayQTEGrind()
    {
        // Mode 2 is shared with the photo QTE.
        camModule.GetComponent<CameraModule>().SetToQTEMode(2);
        
        sequenceQTE.SetActive(true);

        if (currentModule.iType == C.MODULE_TYPE_BOX)
        {
            myAnimation.PlayAnim("Slide_50_Start", false);
            myAnimation.QueueAnim("Slide_50_Middle");
        }
        else
        {
            myAnimation.PlayAnim("Slide_50_Start", false);
            myAnimation.QueueAnim("Slide_50_Middle");
        }

        Singleton<PanelQTEGrind>.Get.Show();

        Invoke("displayQTEGrindTuto", 0.125f);
    }

    public void displayQTEGrindTuto()
    {
		Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_MODULE_GRIND);
	}

    /// <summary>
    /// Forcing red makes QuitModule take its failure branch with reason "QTEGrind", which leads to
    /// a module fall.
    /// </summary>
    public void loseQTEGrind()
    {
        camModule.GetComponent<CameraModule>().RevertMode(true);

		sequenceQTE.SetActive(false);

		iResultQTE = C.RESULT_RED;
        QuitModule(true,true,"QTEGrind");
    }

    public void winQTEGrind()
    {
        if(isInState((int)State.QTE_GRIND_VALIDATION))
        {
            camModule.GetComponent<CameraModule>().RevertMode(true);

			sequenceQTE.SetActive(false);

            mySplineMove.ChangeSpeed(fSavedSpeedBeforeQTE);
            iState = (int)State.RIDE;
            Singleton<PanelQTEGrind>.Get.Hide();
        }
    }

    /// <summary>
    /// Unlike the trick and grind QTEs this one starts red, so the player must succeed through
    /// continueQTEVirage. currentModule.additionalPart must be set, and QuitModule hides it again.
    /// </summary>
    public void startQTEVirage(bool _sensDroit)
    {
        iModulePart = C.MODULE_PART_QTEVIRAGE;
        switchState((int)State.QTE_VIRAGES_VALIDATION);
        fSavedSpeedBeforeQTE = mySplineMove.speed;
        iResultQTE = C.RESULT_RED;

        AudioManager.instance.crossFadeMusic(C.MUSIC_EVENT, C.MUSICVOLUME, 1);

        currentModule.additionalPart.gameObject.SetActive(true);

        Singleton<PanelTop>.Get.HideMessage();

        Singleton<PanelTop>.Get.HideJauge();

        Singleton<PanelFlash>.Get.Flash(0.25f);

        // The direction picks which display method Invoke calls after 0.125 seconds.
        if(_sensDroit)
            Invoke("displayQTEVirageD", 0.125f);
        else
            Invoke("displayQTEVirageG", 0.125f);
    }

    public void displayQTEVirageD()
    {
        camModule.GetComponent<CameraModule>().SetToQTEMode(3);
        
        sequenceQTE.SetActive(true);

        // The D and G variants differ only in the third ChangeAnim argument and in the flag passed
        // to the turn panel.
        myAnimation.ChangeAnim("VirageReleve_Start", 0, false, false);
        myAnimation.QueueAnim("VirageReleve_Middle");

        Singleton<PanelQTEVirage>.Get.Show(true);

        Invoke("displayQTEVirageTuto", 0.05f);
    }

    public void displayQTEVirageG()
    {
        camModule.GetComponent<CameraModule>().SetToQTEMode(3);

        sequenceQTE.SetActive(true);

        myAnimation.ChangeAnim("VirageReleve_Start", 0, true, false);
        myAnimation.QueueAnim("VirageReleve_Middle");

        Singleton<PanelQTEVirage>.Get.Show(false);

        Invoke("displayQTEVirageTuto", 0.05f);
    }

    public void displayQTEVirageTuto()
    {
		Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_MODULE_VIRAGERELEVES);
	}

    public void winQTEVirage()
    {
		if(currentCam != null)
			currentCam.gameObject.SetActive(false);

        Singleton<PanelQTEVirage>.Get.Hide();

        camModule.GetComponent<CameraModule>().RevertMode(true);

		sequenceQTE.SetActive(false);

        AudioManager.instance.crossFadeMusic(C.MUSIC_GAME, C.MUSICVOLUME, 1);
    }

    public void loseQTEVirage()
    {
		if(currentCam != null)
			currentCam.gameObject.SetActive(false);

		Singleton<PanelQTEVirage>.Get.Hide();

        camModule.GetComponent<CameraModule>().RevertMode(true);

		sequenceQTE.SetActive(false);
		iResultQTE = C.RESULT_RED;
        QuitModule(true,true,"QTEVirages");
    }

    /// <summary>
    /// Each turn passed while still in the turn state awards 10 points, raises the count up to 6
    /// and sets the result to green.
    /// </summary>
    public void continueQTEVirage()
    {
		if(isInState((int)State.QTE_VIRAGES_VALIDATION))
	    {
		    Singleton<PanelTop>.Get.ShowMessage("Parfait !", false, 1.3f);
		    Singleton<PanelTop>.Get.score.AddPoints(10);
          
            iVirageReleveCount++;
            
		    if(iVirageReleveCount > 6)
                iVirageReleveCount = 6;
            
            iResultQTE = C.RESULT_GREEN;
            
		    Singleton<PanelQTEVirage>.Get.Hide();
        }
    }

    /// <summary>
    /// The photo QTE starts green, hides the button layout and opens its panel after the flash.
    /// </summary>
    public void startQTEPhoto()
    {
        switchState((int)State.QTE_PHOTOS);
		
		fSavedSpeedBeforeQTE = mySplineMove.speed;
		
		iResultQTE = C.RESULT_GREEN;
        
        Singleton<PanelButtons>.Get.HideLayout();
        
        Singleton<PanelTop>.Get.Hide();

        Singleton<PanelFlash>.Get.Flash(0.25f);

        Invoke("displayQTEPhoto", 0.125f);
    }

    public void displayQTEPhoto()
    {
        // The photo QTE can start off-module, where the ride camera is active, so the module
        // camera is switched on here.
        camModule.gameObject.SetActive(true);

		camModule.GetComponent<CameraModule>().SetToQTEMode(2);
        
        sequenceQTE.SetActive(true);
        
        myAnimation.PlayAnim("Idle_Normal", false);
        
        Singleton<PanelPhotoQTE>.Get.Show();
    }

    public void hideQTEPhoto()
    {
		camModule.GetComponent<CameraModule>().RevertMode();

		sequenceQTE.SetActive(false);
        
        Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.Sliding);
        Singleton<PanelButtons>.Get.Show();

        AudioManager.instance.crossFadeMusic(C.MUSIC_GAME, C.MUSICVOLUME, 1);
    }

    public void loseQTEPhoto()
    {
        // The state check makes a second lose or win call do nothing once the state has returned
        // to RIDE.
        if(isInState((int)State.QTE_PHOTOS))
        {
            hideQTEPhoto();
            
            Singleton<PanelTop>.Get.ShowMessage("Photos ratées !", false, 1.3f);
            
            myAnimation.PlayAnim("Relance_Normal",false);
			mySplineMove.ChangeSpeed(fSavedSpeedBeforeQTE);
			iState = (int)State.RIDE;
 
            Singleton<PanelPhotoQTE>.Get.Hide();
        }
    }

    public void winQTEPhoto(int _score)
    {
        if(isInState((int)State.QTE_PHOTOS))
		{
            hideQTEPhoto();
            
            Singleton<PanelTop>.Get.score.AddPoints(_score);
            Singleton<PanelTop>.Get.ShowMessage("Photos réussies !", false, 1.3f);
            
            Singleton<PanelTop>.Get.Show(true, true);

			myAnimation.PlayAnim("Relance_Normal",false);

            mySplineMove.ChangeSpeed(fSavedSpeedBeforeQTE);
			
			iState = (int)State.RIDE;
			
            Singleton<PanelPhotoQTE>.Get.Hide();
		}
    }

    /// <summary>
    /// Called every frame by Update in the stop zone; with fSpeedMod 1 a speed of 3 reaches 0 after
    /// six frames, and Max keeps it from going negative.
    /// </summary>
    public void brake()
    {
        if(mySplineMove.speed > 0)
        {
            mySplineMove.ChangeSpeed(Mathf.Max(0,mySplineMove.speed - (0.5f * LevelManager.instance.fSpeedMod)));
		}
	}

	/// <summary>
	/// Spotting lowers the level's not-spotted count, shows how many are left, marks the module and
	/// saves its spotting index for this level.
	/// </summary>
	public void repereModule()
	{
		if(currentModuleReperage != null)
		{
			LevelManager.instance.iModuleNotSpottedCount--;
			LevelManager.instance.displayModuleLeft(currentModuleReperage.strName);

			currentModuleReperage.repere();

			SaveManager.setReperage(LevelManager.instance.idLevel, currentModuleReperage.iIndexReperage);
		}
	}

	/// <summary>
	/// Signaling awards 5 points once per module entry, since EnterZoneArret clears hasSignaled;
	/// the module reacts after 0.75 seconds only when the player is in one.
	/// </summary>
	public void signal()
	{
		switchState((int)State.SIGNAL_SHINE);

		myAnimation.ChangeAnim("Signal_Depart",0.5f);
        
        Invoke("ShowMessageTutoLaunch",1);

		if(!hasSignaled)
		{
			Singleton<PanelTop>.Get.score.AddPoints(5);
			hasSignaled = true;
		}
		
		if(currentModule != null)
		    Invoke("signalImpact",0.75f);
	}
    
    public void ShowMessageTutoLaunch()
    {
        Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_MODULE_LAUNCH);
    }
    
    public void ShowMessageTutoSignal()
    {
        Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_MODULE_SIGNAL);
    }
    
    public void signalImpact()
	{
		myAnimation.ChangeAnim("Idle_Normal",0.5f);

        // The module may have been left during the delay, so it is checked again.
        if(currentModule != null)
			currentModule.playerGesture();
	}

	/// <summary>
	/// Awards 25 points on every call; the rescue sequence is scheduled only when an event was
	/// known at this moment.
	/// </summary>
	public void alert()
	{
        switchState((int)State.ALERT_IMPACT);

		myAnimation.ChangeAnim("Signal_Depart",0.5f);

        Singleton<PanelButtons>.Get.SetButton("Alert", false);
        Singleton<PanelButtons>.Get.Hide();

        Singleton<PanelTop>.Get.Show(true, true);

        Singleton<PanelTop>.Get.score.AddPoints(25);
        Singleton<PanelTop>.Get.ShowMessage("Blessé signalé !", false, 1.3f);
        
        if(currentEvent != null)
		    Invoke("alertImpact",1);
	}  

    /// <summary>
    /// Plays the rescue sequence for the reported event. It reads currentEvent.rider before the
    /// event is cleared; if the player has left the event's trigger since, the ride goes on.
    /// </summary>
    public void alertImpact()
    {
        if(currentEvent == null)
        {
            OnSequenceSecoursEnd();
            return;
        }

        Singleton<PanelTop>.Get.Hide();
        
		// The sequence type is set up before the sequence starts, the same order fall uses.
		var sceneSequence = Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>();

        sceneSequence.InitSequence(SequenceType.Secours);

		sceneSequence.StartSequenceSecours(currentEvent.rider, OnSequenceSecoursEnd);

        if(currentEvent != null)
        {
            currentEvent.gameObject.SetActive(false);
            currentEvent = null;
        }
    }

    /// <summary>
    /// Callback for the end of the rescue sequence: it restores the top panel and sliding buttons
    /// and enters RIDE.
    /// </summary>
    public void OnSequenceSecoursEnd()
    {
		Singleton<PanelTop>.Get.Show(false, true);

        Singleton<PanelTrickSequence>.Get.Hide();
        Singleton<PanelFlash>.Get.FadeOut(0.25f);

        Singleton<PanelButtons>.Get.HideLayout();
        Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.Sliding);
        Singleton<PanelButtons>.Get.Show();

		switchState((int)State.RIDE);
    }

	/// <summary>
	/// On lanes 0 and 4 the photo QTE follows after 0.75 seconds; on any other lane a rider is put
	/// on the track and isDeadByPhoto is set, so the resulting rider fall gives the photo fail
	/// message.
	/// </summary>
	public void photo()
	{
		switchState((int)State.PHOTO_IMPACT);
        
        Singleton<PanelButtons>.Get.SetButton("Photo", false);

		if(currentEvent != null)
        {
            if(Container.instance.iLane == 0 || Container.instance.iLane == 4)
		        Invoke("photoImpact",0.75f);
            else
            {
                isDeadByPhoto = true;
                LevelManager.instance.PutRiderOnTrack(Container.instance.iLane,true,true);
                currentEvent = null;
            }
        }
			
	}
    
    /// <summary>
    /// The photo QTE starts before the event is hidden and cleared.
    /// </summary>
    public void photoImpact()
    {
		if(currentEvent != null)
        {
            startQTEPhoto();
            currentEvent.gameObject.SetActive(false);
            currentEvent = null;
        }
	}

	/// <summary>
	/// Enters the recoverable fall state: the spline stops, the ground animation plays and the
	/// collider turned off on impact is turned on again. The get-up prompt follows after 0.2
	/// seconds.
	/// </summary>
	public void chute()
	{
		switchState((int)State.CHUTE);
        
        mySplineMove.Stop();
        
        Singleton<PanelFlash>.Get.FadeOut(0.25f);
        
        Singleton<PanelTop>.Get.Hide();
        
        myAnimation.ChangeAnim("AuSol",0f,false,false);
        
        Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_GETUP, true, false);
		
		Invoke("endFadeChute",0.2f);

        SetColliderState(true);
	}

    public void endFadeChute()
    {
		Singleton<PanelTop>.Get.Show(false, true);
		
		Singleton<PanelTop>.Get.ShowMessage("Relève-toi vite !", true);
        
        ParticleSnow.Play();
        
        Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.Fallen);

		Singleton<PanelFallQTE>.Get.Show ();
        
        // Loops the GetUp button colour toward yellow and back without end until the tween is
        // killed.
        tweenerGetUp = HOTween.To(Singleton<PanelButtons>.Get.GetButton("GetUp"), 0.5f, new TweenParms().Prop("defaultColor", Color.yellow).Ease(EaseType.EaseInOutQuad).Loops(-1, LoopType.Yoyo));
    }

    /// <summary>
    /// Forwards a get-up press to the fall panel only while the player is down.
    /// </summary>
    public void getUp()
    {
		if(isInState((int)State.CHUTE))
			Singleton<PanelFallQTE>.Get.OnClickButton();
    }

    /// <summary>
    /// The get-up animation gets three seconds before endWinGetUp returns to RIDE, and the
    /// temporary fail messages are reset.
    /// </summary>
    public void winGetUp()
    {
        Singleton<PanelTop>.Get.HideMessage();

        if(tweenerGetUp != null)
            tweenerGetUp.Kill();
        
        myAnimation.ChangeAnim("Relever",0f,false,false);
        
        Singleton<PanelButtons>.Get.HideLayout();
        
        Invoke("endWinGetUp",3);

        Persistant.ResetFailTempMessage();
    }

    public void endWinGetUp()
    {
		switchState((int)State.RIDE);
        Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.Sliding);
    }

    /// <summary>
    /// A rider is put on the player's lane; if it hits the player while still in CHUTE, fall counts
    /// it as a death by not getting up.
    /// </summary>
    public void loseGetUp()
    {
        if(tweenerGetUp != null)
            tweenerGetUp.Kill();
        
        Singleton<PanelButtons>.Get.HideLayout();
        LevelManager.instance.PutRiderOnTrack(Container.instance.iLane,true,true);
    }

	public void pause()
	{
		mySplineMove.Pause();
	}

	public void resume()
	{
		mySplineMove.Resume();
	}

	/// <summary>
	/// Moves the player to the start of the path saved by startQTETrick.
	/// </summary>
	public void teleportToPathWin()
	{
		mySplineMove.Stop();
		setWayPoint(0);
		mySplineMove.SetPath(pathWinQTE);
	}

    /// <summary>
    /// Survival grows with LevelManager's iTotalSecurity, and every survived fall lowers it by 5 ×
    /// difficulty: security 80 at difficulty 2 drops to 70 after one fall.
    /// </summary>
    public bool securityRoll()
    {
        return RandomGenerator.getRandomRange(0,100) <= LevelManager.instance.iTotalSecurity;
    }

    /// <summary>
    /// Handles any crash. The flag checks run in priority order: quitting a module, then stationing
    /// while the Tracker is stopped and hit by a rider, then a rider hitting a fallen player (which
    /// forces death). Any other crash while already dead or down is ignored, so one crash cannot
    /// start two sequences. Otherwise _autoKill or securityRoll chooses between CHUTE and MORT,
    /// counters are saved, and a sequence is started whose end calls loseLevel or chute.
    /// </summary>
    public void fall(int _type, string _name, bool _autoKill, GameObject _obstacle)
    {
        isDeadByGetUp = false;
        isDeadByStop = false;

        Singleton<PanelTop>.Get.HideMessage();

        if(tweenerGetUp != null)
			tweenerGetUp.Kill();

        if(isDeadByQuittingModule)
        {
            isDeadByStop = true;
            isDeadByQuittingModule = false;
        }
        else if((isInState((int)State.STATIONING)) && Tracker.instance.isStopped() && (_name == "Rider"))
        {
            isDeadByStop = true;
        }
        else if(isInState((int)State.CHUTE) && _name == "Rider")
        {
            isDeadByGetUp = true;
            _autoKill = true;
        }
        else if(isInState((int)State.MORT) || isInState((int)State.CHUTE))
        {
            return;
        }

		if(_autoKill)
		{
			switchState((int)State.MORT);
		}
		else
		{
			switchState((securityRoll() ? (int)State.CHUTE : (int)State.MORT));
		}
        

		if(isInState((int)State.MORT))
        {
            GameData.data.iDeathCount++;

            StatDataManager._instance.SetStat(StatDataManager.StatDataIdentifier.NbAccidents,GameData.data.iDeathCount);

            GameData.Save();

            getFailMessageBeforeDeath();
        }
		else
		{
			LevelManager.instance.iTotalSecurity -= (5 * Persistant.iDifficulty);
            GameData.data.iFallCount++;
            StatDataManager._instance.SetStat(StatDataManager.StatDataIdentifier.NbChutes,GameData.data.iFallCount);

            GameData.Save();
		}
        
        ParticleRide.startSize = 0;
        ParticleRide2.startSize = 0;

		// A tiny speed rather than zero holds the Tracker nearly still during the sequence.
		Tracker.instance.mySplineMove.ChangeSpeed(0.0000000001f);

		Singleton<PanelTop>.Get.Hide();

        Singleton<PanelButtons>.Get.HideLayout();

		LevelManager.instance.clearRiders(false);
		
		var sceneSequence = Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>();

        GameObject _ragdoll = null;

        switch(_type)
		{
		    case(C.SEQUENCE_CHUTE_OBSTACLE):

		        if(_obstacle != null)
                {
                    // The ragdoll is a clone of the obstacle, so the original stays in the level
                    // while the clone plays the fall.
                    _ragdoll = Instantiate(_obstacle) as GameObject;

                    switch(_name)
                    {
                        case("Rider"):
                            if(isDeadByStop)
                            {
                                Persistant.AddFailMessage(C.FAIL_ID_RIDER_STOP);
                            }
                            else if(isDeadByGetUp)
                            {
                                Persistant.AddFailMessage(C.FAIL_ID_RIDER_GETUP);
                            }
                            else if(isDeadByPhoto)
                            {
                                Persistant.AddFailMessage(C.FAIL_ID_RIDER_PHOTO);
                                isDeadByPhoto = false;
                            }
                            else
                            {
                                Persistant.AddFailMessage(C.FAIL_ID_GENERIC);
                            }

                            // A second message can be added from the rider's special id: 1 and any
                            // unlisted id add none.
                            switch(_obstacle.GetComponent<Rider>().iSpecialId)
                            {
                                case(0):
                                Persistant.AddFailMessage(C.FAIL_ID_RIDER_STOP);
                                break;

                                case(1):
                                break;

                                case(2):
                                Persistant.AddFailMessage(C.FAIL_ID_TRAVERSY);
                                break;

                                case(3):
                                Persistant.AddFailMessage(C.FAIL_ID_REMONTE);
                                break;

                                case(4):
                                Persistant.AddFailMessage(C.FAIL_ID_RIDER_PHOTO);
                                break;
                            }

                            // The cloned rider is reset to its normal state and scaled to 1.7.
                            _ragdoll.GetComponent<Rider>().iState = C.RIDER_NORMAL;
                            _ragdoll.transform.localScale = new Vector3(1.7f,1.7f,1.7f);
                            break;

                        case("Pinpin"):
                            if(isDeadByStop)
                            {
                                Persistant.AddFailMessage(C.FAIL_ID_RIDER_STOP);
                            }
                            else if(isDeadByGetUp)
                            {
                                Persistant.AddFailMessage(C.FAIL_ID_RIDER_GETUP);
                            }
                            else
                            {
                                Persistant.AddFailMessage(C.FAIL_ID_GENERIC);
                            }
                            _ragdoll.transform.localScale = new Vector3(1.7f,1.7f,1.7f);
                            break;

                        default:
                            Persistant.AddFailMessage(C.FAIL_ID_GENERIC);
                            _ragdoll.transform.localScale = Vector3.one;
                            break;
                    }
                }
				
				if(_name == "Module")
                {
                    Persistant.AddFailMessage(C.FAIL_ID_GENERIC);
				}

				// The sequence type follows the death flags: stopping, not getting up, or a plain
				// fall.
				if(isDeadByStop)
				{
					sceneSequence.InitSequence(SequenceType.FallStop);
				}
                else if(isDeadByGetUp)
                {
                    sceneSequence.InitSequence(SequenceType.FallGround);
                }
				else
				{
					sceneSequence.InitSequence(SequenceType.Fall);
				}

				if(iState == (int)State.MORT)
					sceneSequence.StartSequenceFall(_ragdoll, loseLevel, _name);
				else
					sceneSequence.StartSequenceFall(_ragdoll, chute, _name);
			break;

            case(C.SEQUENCE_CHUTE_MODULE):
            // Module falls pick the sequence from the module type saved at entry and the reason
            // string; unmatched reasons play the plain fall.
            switch(iModuleType)
            {
                case(C.MODULE_TYPE_RAIL):
                case(C.MODULE_TYPE_BOX):
                switch(_name)
                {
                    case("QTEGrind"):
					    Singleton<PanelTop>.Get.ShowMessage("Mauvais équilibre !", true);
                        sceneSequence.InitSequence(SequenceType.FallSlide50);
                        break;
                    
                    case("Retablissement"):
                        Persistant.AddFailMessage(C.FAIL_ID_RETABLISSEMENT);
					    Singleton<PanelTop>.Get.ShowMessage("Rétablissement raté ...", true);
                        sceneSequence.InitSequence(SequenceType.Fall);
                        break;

                    default:
                        sceneSequence.InitSequence(SequenceType.Fall);
                        break;
                }
                break;

                case(C.MODULE_TYPE_JUMP):
                switch(_name)
                {
                    case("ElanEarly"):
                        sceneSequence.InitSequence(SequenceType.FallEarly);
					    Singleton<PanelTop>.Get.ShowMessage("Trajectoire trop courte !", true);
					    Persistant.AddFailMessage(C.FAIL_ID_PATH_SHORT);
					    break;
					
				    case("ElanLate"):
					    sceneSequence.InitSequence(SequenceType.FallAfter);
					    Singleton<PanelTop>.Get.ShowMessage("Trajectoire trop longue !", true);
					    Persistant.AddFailMessage(C.FAIL_ID_PATH_LONG);
					    break;

                    default:
                        sceneSequence.InitSequence(SequenceType.Fall);
                        break;
			    }
                break;

                default:
                    sceneSequence.InitSequence(SequenceType.Fall);
                break;
            }

            // Set by QuitModule when the module was left unspotted.
            if(isDeadByNoSpotting)
            {
                Persistant.AddFailMessage(C.FAIL_ID_NOSPOT);
            }
			if(iState == (int)State.MORT)
				sceneSequence.StartSequenceFall(null, loseLevel, _name);
			else
				sceneSequence.StartSequenceFall(null, chute, _name);

			Singleton<PanelTop>.Get.Show(false, false);
			break;
		}

		// Riders are cleared again after the sequence has been set up, this time with the true
		// flag.
		LevelManager.instance.clearRiders(true);
    }

    public void SetColliderState(bool _activate)
    {
        myCollider.enabled = _activate;
    }

    /// <summary>
    /// Adds death messages from the equipped gear: slot 0 with the listed head gear ids adds the
    /// no-helmet message and slot 3 with "Gear_Dorsal_0" adds the no-dorsal one.
    /// </summary>
    private void getFailMessageBeforeDeath()
    {
        switch(GameData.data.gearEquipped[0])
        {
            case("Gear_Head_1"):
            case("Gear_Head_3"):
            case("Gear_Head_5"):
                Persistant.AddFailMessage(C.FAIL_ID_NOHELMET,true);
                break;
        }

        switch(GameData.data.gearEquipped[3])
        {
            case("Gear_Dorsal_0"):
                Persistant.AddFailMessage(C.FAIL_ID_NODORSAL,true);
                break;
        }
    }
	
	/// <summary>
	/// Callback for the end of a death sequence: it marks the level as lost, selects the next
	/// screen, loads the "Screens" scene, checks for stats to send and switches to menu music.
	/// </summary>
	private void loseLevel()
	{
		Persistant.hasWin = false;
		Persistant.ChangeScreen("ScreenPhoto");
		Application.LoadLevel("Screens");
		StatDataManager._instance.CheckForDataToSend();

		AudioManager.instance.stopMusic();
		AudioManager.instance.stopSound();
		AudioManager.instance.playMusic(C.MUSIC_MENU,C.MUSICVOLUME);
	}

    /// <summary>
    /// Halts the player, hides the module camera and plays the trick sequence from refFigureType
    /// and refFigureRotation. Setting the module type to jump changes how a later module fall and
    /// quitQTEElan treat this module.
    /// </summary>
    public void launchSequenceRetablissement()
    {
		var sceneSequence = Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>();

		mySplineMove.ChangeSpeed(0.0000000001f);

		camModule.gameObject.SetActive(false);

		currentModule.iType = C.MODULE_TYPE_JUMP;

        sceneSequence.InitSequence(instance.refFigureType);
        sceneSequence.StartSequenceTrick(instance.refFigureRotation, OnSequenceGrindEnd);
    }

    /// <summary>
    /// Sequence callback: it restores the module camera and HUD, sets speed 4 without the fSpeedMod
    /// factor, and awards 30 points.
    /// </summary>
    public void OnSequenceGrindEnd()
    {
        Singleton<PanelTrickSequence>.Get.Hide();
        Singleton<PanelFlash>.Get.FadeOut(0.25f);
        
        mySplineMove.ChangeSpeed(4);

        camModule.gameObject.SetActive(true);

		Singleton<PanelTop>.Get.Show(true, true);

        Singleton<PanelTop>.Get.score.AddPoints(30);
        Singleton<PanelTop>.Get.ShowMessage("Bonne réception !", false, 1.3f);
    }

	/// <summary>
	/// Same rest position QuitModule uses, without touching rotation.
	/// </summary>
	public void resetPosition()
	{
		tmpVector3 = myTransform.localPosition;
		tmpVector3.x = 0;
		tmpVector3.y = 0.3f;
		tmpVector3.z = 0;
		myTransform.localPosition = tmpVector3;
	}

    public void setWayPoint(int _waypoint)
	{
	}
}
