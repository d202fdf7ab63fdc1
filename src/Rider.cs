/*
 * Runs a rider as a per-frame state machine keyed on iState, using the state constants of C.
 * switchState performs the entry actions for a state. Public calls drive the transitions:
 * UseModule, signal, postponeSignal, playerStart, QuitModule, RestartAfterModule and
 * reachEndTrack. The usual path runs from preparing a signal, to signaling, through the module, to
 * waiting after it, then back to riding. fTimeBeforeGoing is one countdown shared by all states,
 * and its meaning changes with the state. DestroyRider returns the object to RIDER_NORMAL for
 * reuse instead of destroying it.
 */
using UnityEngine;

public class Rider : MonoBehaviour
{
	/// <summary>No rider is ever in this state, so a rider never matches it.</summary>
	public const int NO_STATE = -1;

	public int iSpecialId = -1;

	public int iState;
	/// <summary>
	/// Seconds left before the current state's next action; in RIDER_RIDING it is the interval
	/// between obstacle raycasts.
	/// </summary>
	public float fTimeBeforeGoing;

	public Transform myTransform;
	public SWS.splineMove mySplineMove;
	public BodyAnimation myAnimation;
	public TrackerRider myTracker;
	public ContainerRider myContainer;

	public Module currentModule;
	public SWS.PathManager currentPath;
	public Track currentTrack;

	public GameObject thumbUp;

	public int iCurrentWayPoint;

	public int iType;
	public bool isTurningRight;
	public bool isTurningLeft;

	public bool isWalkingRight;

	public bool isBornToKill;
	public bool isDoesntCare;
	/// <summary>
	/// Set by postponeSignal while waiting before a module; the next UseModule doubles its delay
	/// once and clears it.
	/// </summary>
	bool sawASignalBefore;
	public bool screwObstales;

	public bool isWalkerIdle;

	RaycastHit hit;
	Vector3 tmpTransformRay;
	Vector3 tmpTransformRay2;
	Vector3 tmpVector3;

	public void initRandomGear()
	{
		myAnimation.InitTempGear(iType);
	}

	void Update()
	{
		switch (iState)
		{
		case C.RIDER_PREPARING_SIGNAL:
			// The countdown runs only while the value is non-negative, so the action fires on the
			// frame it crosses zero.
			if (fTimeBeforeGoing >= 0.0f)
			{
				fTimeBeforeGoing -= Time.deltaTime;
				if (fTimeBeforeGoing <= 0.0f)
				{
                    signal();
                }
			}
			break;
		case C.RIDER_SIGNALING_BEFOREMODULE:
			if (fTimeBeforeGoing >= 0.0f)
			{
				fTimeBeforeGoing -= Time.deltaTime;
				if (fTimeBeforeGoing <= 0.0f)
				{
					switchState(C.RIDER_MODULE);
				}
			}
			break;
		case C.RIDER_WAITING_AFTERMODULE:
			if (fTimeBeforeGoing >= 0.0f)
			{
				// The timer is frozen while Player.instance.iModulePart is above zero.
				if (Player.instance.iModulePart <= 0)
				{
					fTimeBeforeGoing -= Time.deltaTime;
				}
				if (fTimeBeforeGoing <= 0.0f)
				{
					// RestartAfterModule may call DestroyRider, which nulls currentModule, so the
					// check below must come after it.
					RestartAfterModule();

					if (currentModule != null)
					{
						currentModule.launchARider();
					}
				}
			}
			break;
		case C.RIDER_RIDING:
			// Replays the glide animation whenever the current one has finished.
			if (!myAnimation.CurrentAnimIsPlaying())
			{
				playGlisse();
			}
			if (!screwObstales)
			{
				// Every 0.125 s, casts a 30-unit ray forward from 0.5 above the rider. A Decor,
				// TriggerModule, Rider or Event hit changes lane and delays the next check to 0.5
				// s.
				if (fTimeBeforeGoing >= 0.0f)
				{
					fTimeBeforeGoing -= Time.deltaTime;
					if (fTimeBeforeGoing <= 0.0f)
					{
						tmpTransformRay = transform.TransformDirection(Vector3.forward);
						tmpTransformRay2 = transform.position;
						tmpTransformRay2.y += 0.5f;
						this.fTimeBeforeGoing = 0.125f;
						if (Physics.Raycast(tmpTransformRay2, tmpTransformRay, out this.hit, 30.0f, -52225))
						{
							if (this.hit.transform.tag == "Decor" || this.hit.transform.tag == "TriggerModule" || this.hit.transform.tag == "Rider" || this.hit.transform.tag == "Event")
							{
                                this.myContainer.chooseAnotherLane();
								this.fTimeBeforeGoing = 0.5f;
							}
						}
					}
				}
				else
				{
					// A negative timer is pushed back to 0.01 so the checks resume.
					fTimeBeforeGoing = 0.01f;
				}
			}
			break;
		case C.RIDER_WALKING:
			if (isWalkingRight)
			{
				// Moves 0.05 per frame, so the speed depends on frame rate; with fScaleMod 1,
				// crossing from -8 to 8 takes 320 frames.
				if (myContainer.transform.position.x < 8f * LevelManager.instance.fScaleMod)
				{
					tmpVector3 = myContainer.transform.position;
					tmpVector3.x += 0.05f;
					myContainer.transform.position = tmpVector3;
				}
				else
				{
					// isWalkerIdle makes the idle animation start only once at the edge.
					if (!isWalkerIdle)
					{
						myAnimation.ChangeAnim("Idle_Normal", 0.5f, false, false);
						isWalkerIdle = true;
					}
				}
			}
			else
			{
				if (myContainer.transform.position.x > -8f * LevelManager.instance.fScaleMod)
				{
					tmpVector3 = myContainer.transform.position;
					tmpVector3.x -= 0.05f;
					myContainer.transform.position = tmpVector3;
				}
				else
				{
					if (!isWalkerIdle)
					{
						myAnimation.ChangeAnim("Idle_Normal", 0.5f, false, false);
						isWalkerIdle = true;
					}
				}
			}
			break;
		}
	}

	public void switchState(int _state)
	{
		this.iState = _state;
		// Every state change clears the spline's reverse flag.
		this.mySplineMove.reverse = false;
		switch (this.iState)
		{
		case C.RIDER_NORMAL:
			break;
		case C.RIDER_RIDING:
			// The first obstacle check comes 0.25 s after entering riding.
			this.fTimeBeforeGoing = 0.25f;
			this.playRelance();
			break;
		case C.RIDER_WAITING_BEFOREMODULE:
			myAnimation.PlayAnimWithRandomTime("Idle_Normal");
			break;
		case C.RIDER_PREPARING_SIGNAL:
            this.fTimeBeforeGoing = RandomGenerator.getRandomRange(1.0f, 3.0f);
			myAnimation.ChangeAnim("Idle_Normal", 0.5f, false, false);
			break;
		case C.RIDER_SIGNALING_BEFOREMODULE:
            this.isDoesntCare = false;
            this.fTimeBeforeGoing = RandomGenerator.getRandomRange(1.0f, 2.0f);
			myAnimation.ChangeAnim("Signal_Depart", 0.5f, false, false);
			break;
		case C.RIDER_MODULE:
			myAnimation.ChangeAnim("Glisse_Normal", 0.5f, false, false);
			// Resets the waypoint index before restarting the path at waypoint 0, then notifies
			// the module.
			this.setWayPoint(0);
			this.mySplineMove.SetPath(currentPath, true, true, 0);

			if (currentModule != null)
			{
				currentModule.riderUse();
			}
			break;
		case C.RIDER_WAITING_AFTERMODULE:
			myAnimation.ChangeAnim("Idle_Normal", 0.5f, false, false);
			break;
		case C.RIDER_WALKING:
			this.isWalkerIdle = false;
            // A draw of 0 or 1 picks the direction; the rider starts at the opposite edge and
            // faces the way it walks, at 90 or 270 degrees.
            this.isWalkingRight = (RandomGenerator.getRandomRange(0, 2) == 0);
			tmpVector3 = myContainer.transform.position;
			if (isWalkingRight)
			{
				tmpVector3.x = -8f * LevelManager.instance.fScaleMod;
			}
			else
			{
				tmpVector3.x = 8f * LevelManager.instance.fScaleMod;
			}
			myContainer.transform.position = tmpVector3;
			tmpVector3 = myTransform.localEulerAngles;
			if (isWalkingRight)
			{
				tmpVector3.y = 90.0f;
			}
			else
			{
				tmpVector3.y = 270.0f;
			}
			myTransform.localEulerAngles = tmpVector3;
			break;
		}
	}

	public bool isInState(int _state)
	{
		return (this.iState == _state);
	}

	public void playGlisse()
	{
		if (this.iType == 0)
		{
			myAnimation.ChangeAnim("Glisse_Normal", 0.5f, false, false);
		}
		else
		{
			myAnimation.ChangeAnim("GlisseSnowBoard_Normal", 0.5f, false, false);
		}
	}

	public void playRelance()
	{
		if (this.iType == 0)
		{
			myAnimation.ChangeAnim("Relance_Normal", 0.5f, false, false);
		}
	}

	/// <summary>
	/// With -1, picks lane 1 to 3 at random and destroys the rider, returning false, if that lane
	/// equals Container.instance.iLane; an explicit lane skips the check.
	/// </summary>
	public bool chooseAStartingLane(int _lane = -1)
	{
		if (_lane == -1)
		{
            myContainer.iLane = RandomGenerator.getRandomRange(1, 4);
			if (myContainer.iLane == Container.instance.iLane)
			{
                DestroyRider();
				return false;
            }
		}
		else
		{
			myContainer.iLane = _lane;
		}
		myTracker.transform.position = currentTrack.bottom.position;
		myContainer.resetPosition(false);
		return true;
	}

	public void UseModule(SWS.PathManager _path, Module _module)
	{
		// The path and module are stored here for the later switch to RIDER_MODULE.
		currentPath = _path;
		currentModule = _module;
		switchState(C.RIDER_PREPARING_SIGNAL);
		if (sawASignalBefore)
		{
			// Doubles the fresh 1 to 3 s delay, so a draw of 2.0 becomes 4.0 s.
			fTimeBeforeGoing *= 2.0f;

			sawASignalBefore = false;
		}
	}

	public void reachEndTrack()
	{
		// Already on the next track means there is nowhere further to go, so the rider is
		// recycled.
		if (this.currentTrack == LevelManager.instance.nextTrack.GetComponent<Track>())
		{
			DestroyRider();
			return;
		}
		currentTrack = LevelManager.instance.nextTrack.GetComponent<Track>();
		this.setWayPoint(0);
		this.myTracker.mySplineMove.SetPath(currentTrack.pathmanager, true, true, 0);
	}

	public void signal()
	{
        switchState(C.RIDER_SIGNALING_BEFOREMODULE);
	}

	/// <summary>
	/// The first call sets isDoesntCare and reacts to the state; while that flag stays set, later
	/// calls only reset the timer to 0.5 s.
	/// </summary>
	public void postponeSignal()
	{
        if (isDoesntCare)
        {
            fTimeBeforeGoing = 0.5f;
            return;
        }

        isDoesntCare = true;
		switch (iState)
		{
		case C.RIDER_WAITING_BEFOREMODULE:
			sawASignalBefore = true;
			thumbUp.SetActive(true);
			break;
		case C.RIDER_PREPARING_SIGNAL:
            fTimeBeforeGoing = RandomGenerator.getRandomRange(4.0f, 6.0f);
			thumbUp.SetActive(true);
			break;
		case C.RIDER_SIGNALING_BEFOREMODULE:
            // On a draw of 0, the flag is cleared so that the recursive call takes the preparing
            // branch. That call replaces the 1 to 3 s delay with 4 to 6 s and shows thumbUp.
            if (RandomGenerator.getRandomRange(0, 2) == 0)
			{
				isDoesntCare = false;
                switchState(C.RIDER_PREPARING_SIGNAL);
                postponeSignal();
			}
			else
			{
				fTimeBeforeGoing = 0.5f;
			}
			break;
		}
	}

    public void forgetSignal()
    {
        isDoesntCare = false;
    }

	/// <summary>
	/// Riders still before the module go to RIDER_ZOMBIE, which has no entry action and no Update
	/// case; riders inside the module are recycled; other states are untouched.
	/// </summary>
	public void cancelSignal()
	{
		switch (iState)
		{
		case C.RIDER_WAITING_BEFOREMODULE:
		case C.RIDER_SIGNALING_BEFOREMODULE:
		case C.RIDER_PREPARING_SIGNAL:
			switchState(C.RIDER_ZOMBIE);
			break;
		case C.RIDER_MODULE:
			DestroyRider();
			break;
		}
	}

	public void playerStart()
	{
		switch (iState)
		{
		case C.RIDER_SIGNALING_BEFOREMODULE:
			switchState(C.RIDER_MODULE);
			// Invoke finds FakeCollide by its name string, so renaming that method silently breaks
			// the call.
			Invoke("FakeCollide", 1.0f);
			break;
		}
	}

    public void FakeCollide()
    {
        Player.instance.FakeCollideRider(gameObject);
    }

	public void SwitchToModulePath(SWS.PathManager _path)
	{
		this.setWayPoint(0);
		mySplineMove.SetPath(_path, true, true, 0);
	}

	public void QuitModule()
	{
        // The switch must come first because this state sets no timer; then a draw of 0 to 2 out
        // of 0 to 9 (3 in 10) waits 1 to 5 s, otherwise 0.1 s.
        switchState(C.RIDER_WAITING_AFTERMODULE);
		if (RandomGenerator.getRandomRange(0, 10) <= 2)
		{
            fTimeBeforeGoing = RandomGenerator.getRandomRange(1.0f, 5.0f);
		}
		else
		{
			fTimeBeforeGoing = 0.1f;
		}		
	}

	public void RestartAfterModule()
	{
        if (currentModule == null || currentTrack == null)
        {
            DestroyRider();
            return;
        }

        if (currentTrack.waypointEndModule == null)
        {
            DestroyRider();
            return;
        }

        // Leaves the module's rider list before riding again; the riding entry sets the 0.25 s
        // obstacle timer.
        this.currentModule.arrRider.Remove(this.gameObject);
        switchState(C.RIDER_RIDING);
        myContainer.resetPosition(false);
        // Moves the track's shared waypointEndModule to 0.5 ahead of this rider in z.
        tmpVector3 = currentTrack.waypointEndModule.position;
        tmpVector3.z = this.myTransform.position.z + 0.5f;
        currentTrack.waypointEndModule.position = tmpVector3;
        tmpVector3 = myTransform.localPosition;
        tmpVector3.x = 0.0f;
        tmpVector3.y = 0.3f;
        tmpVector3.z = 0.0f;
        myTransform.localPosition = tmpVector3;
        // tmpVector3 is reused and zeroed to reset the rider, container and tracker rotations.
        tmpVector3.x = 0.0f;
        tmpVector3.y = 0.0f;
        tmpVector3.z = 0.0f;
        myTransform.localEulerAngles = tmpVector3;
        myContainer.transform.localEulerAngles = tmpVector3;
        myTracker.transform.localEulerAngles = tmpVector3;
        this.isBornToKill = true;
        // Tracker speed is 25 to 50 percent of fBaseSpeed, and the path resumes from waypoint 1.
        myTracker.mySplineMove.ChangeSpeed(LevelManager.instance.fBaseSpeed * RandomGenerator.getRandomRange(0.25f, 0.5f));
        this.setWayPoint(1);
        myTracker.mySplineMove.SetPath(currentTrack.pathmanager, false, true, 1);
        return;
	}

	public void setWayPoint(int _waypoint)
	{
		iCurrentWayPoint = _waypoint;
	}

	/// <summary>
	/// Clears references and local transforms, switches to RIDER_NORMAL, and deactivates and stops
	/// the tracker so the rider can be reused.
	/// </summary>
	public void DestroyRider()
	{
		currentModule = null;
		currentTrack = null;
		currentPath = null;
		iSpecialId = -1;
		tmpVector3 = Vector3.zero;
		tmpVector3.y = 0.3f;
		myTransform.localPosition = tmpVector3;
		myTransform.localRotation = Quaternion.identity;
		myTracker.myTransform.position = Vector3.zero;
		myTracker.myTransform.localRotation = Quaternion.identity;
		myContainer.myTransform.localPosition = Vector3.zero;
		screwObstales = false;
        switchState(C.RIDER_NORMAL);
        myTracker.gameObject.SetActive(false);
        // switchState clears reverse only on mySplineMove, so the tracker's flag is cleared
        // separately.
        myTracker.mySplineMove.reverse = false;
        myTracker.mySplineMove.Stop();
        mySplineMove.Stop();
	}
}
