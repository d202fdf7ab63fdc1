/*
 * Runs the UnityEvents attached to waypoints when an object reaches them, and holds the handlers
 * those events call. launchEvents reads the invoker's tag to decide whether the player or a rider
 * triggered it, and stores that in isPlayer and rider. It then catches up on any waypoints that
 * were skipped and invokes the current one. The VNT* handlers read isPlayer and rider to act
 * either on Player.instance and the Container/LevelManager singletons or on the stored rider. Each
 * launchEvents call overwrites that shared state, so a handler acts on whichever invoker was
 * recorded most recently. setFirstWaypoint seeds a counter before the first trigger.
 */
#region usings

using UnityEngine;
using System;
using UnityEngine.Events;

#endregion

public class WaypointsEvents : MonoBehaviour
{
    /// <summary>
    /// True when the last launchEvents invoker had neither the "TrackerRider" nor the "Rider" tag.
    /// Most handlers run their player branch only when this is true.
    /// </summary>
    private bool isPlayer;
    /// <summary>
    /// Set only by the rider branches of launchEvents. The rider-side branches of the handlers use
    /// it, so it stays unset until a rider has triggered a waypoint.
    /// </summary>
    private Rider rider;
    /// <summary>
    /// Each entry holds the event list invoked when its index is reached. The player counter and
    /// the rider counter below index into this array.
    /// </summary>
    public ListEvent[] waypoints = new ListEvent[0];
    /// <summary>
    /// Reset at the start of every launchEvents call, so the limit of 20 catch-up invocations
    /// applies to each trigger separately.
    /// </summary>
    private int iCatchUpCount;
    /// <summary>
    /// Index of the next waypoint the player is expected to reach. It is advanced by launchEvents
    /// after each invocation.
    /// </summary>
    private int iCurrentWayPointPlayer;
    /// <summary>
    /// Index of the next waypoint for riders. This one counter is shared by every rider invoker,
    /// whether it is tagged "TrackerRider" or "Rider".
    /// </summary>
    private int iCurrentWayPointRider;
    /// <summary>
    /// Scratch vector used by the rotation handlers to change a single Euler component and write
    /// the whole vector back.
    /// </summary>
    private Vector3 tmpVector3 = new Vector3(0, 0, 0);

    /// <summary>
    /// permet de définir la position de départ dans la liste des waypoints
    /// </summary>
    public void setFirstWaypoint(int _index, bool _player)
    {
        // Stores the index as given, with no range check. The next launchEvents call compares its
        // _index against this value.
        if (_player)
        {
            iCurrentWayPointPlayer = _index;
        }
        else
        {
            iCurrentWayPointRider = _index;
        }
    }

    #region basics

    /// <summary>
    /// Worked example: counter 3 and _index 5 invokes waypoints 3 and 4 in the loop, then invokes
    /// 5, leaving the counter at 6. Counter 6 and _index 2 instead jumps the counter to 2, invokes
    /// only waypoint 2, and leaves the counter at 3.
    /// </summary>
    public void launchEvents(GameObject _invoker, int _index)
    {
        iCatchUpCount = 0;
        // For a tracker, the Rider is taken from the TrackerRider component's myRider rather than
        // from the invoker itself.
        if (_invoker.tag == "TrackerRider")
        {
            isPlayer = false;
            rider = _invoker.GetComponent<TrackerRider>().myRider;
            if (_index > iCurrentWayPointRider)
            {
                while (_index > iCurrentWayPointRider)
                {
                    // After 20 catch-up invocations the loop logs and stops with the counter still
                    // short of _index. The final Invoke below then fires the waypoint the counter
                    // reached, not _index.
                    if (iCatchUpCount >= 20)
                    {
                        Debug.LogError("problème index event 1 : " + _invoker + " " + _index + " " +
                                            iCurrentWayPointRider + " " + this.gameObject.name);
                        break;
                    }
                    waypoints[iCurrentWayPointRider].events.Invoke();
                    iCurrentWayPointRider++;
                    iCatchUpCount++;
                }
            }
            else
            {
                // An equal or lower index moves the counter straight to _index without firing
                // anything in between, so going back rewinds progress.
                iCurrentWayPointRider = _index;
            }
            // Clamps to the last entry, so triggers past the end re-invoke the final waypoint
            // instead of indexing out of the array.
            if (iCurrentWayPointRider >= waypoints.Length)
                iCurrentWayPointRider = waypoints.Length - 1;
            waypoints[iCurrentWayPointRider].events.Invoke();
            // Advancing after the invoke leaves the counter pointing at the next expected
            // waypoint.
            iCurrentWayPointRider++;
        }
        else if (_invoker.tag == "Rider")
        {
            // Same logic as the tracker branch, but the Rider component is read from the invoker
            // directly. It uses the same shared rider counter.
            isPlayer = false;
            rider = _invoker.GetComponent<Rider>();
            if (_index > iCurrentWayPointRider)
            {
                while (_index > iCurrentWayPointRider)
                {
                    if (iCatchUpCount >= 20)
                    {
                        Debug.LogError("problème index event 2 : " + _invoker + " " + _index + " " +
                                            iCurrentWayPointRider + " " + this.gameObject.name);
                        break;
                    }
                    waypoints[iCurrentWayPointRider].events.Invoke();
                    iCurrentWayPointRider++;
                    iCatchUpCount++;
                }
            }
            else
            {
                iCurrentWayPointRider = _index;
            }
            if (iCurrentWayPointRider >= waypoints.Length)
                iCurrentWayPointRider = waypoints.Length - 1;
            waypoints[iCurrentWayPointRider].events.Invoke();
            iCurrentWayPointRider++;
        }
        else
        {
            // Any tag other than the two rider tags is treated as the player. This branch uses its
            // own counter and leaves rider untouched.
            isPlayer = true;
            if (_index > iCurrentWayPointPlayer)
            {
                while (_index > iCurrentWayPointPlayer)
                {
                    if (iCatchUpCount >= 20)
                    {
                        Debug.LogError("problème index event 3 : " + _invoker + " " + _index + " " +
                                            iCurrentWayPointPlayer + " " + this.gameObject.name);
                        break;
                    }
                    waypoints[iCurrentWayPointPlayer].events.Invoke();
                    iCurrentWayPointPlayer++;
                    iCatchUpCount++;
                }
            }
            else
            {
                iCurrentWayPointPlayer = _index;
            }
            if (iCurrentWayPointPlayer >= waypoints.Length)
                iCurrentWayPointPlayer = waypoints.Length - 1;
            waypoints[iCurrentWayPointPlayer].events.Invoke();
            iCurrentWayPointPlayer++;
        }
    }

    /// <summary>
    /// Read-modify-write on the Euler angles of the player's child "Body": only X is replaced and Y
    /// and Z are kept. Riders are ignored.
    /// </summary>
    public void VNTRotationXChange(float _value)
    {
        if (isPlayer)
        {
            tmpVector3 = Player.instance.transform.Find("Body").transform.eulerAngles;
            tmpVector3.x = _value;
            Player.instance.transform.Find("Body").transform.eulerAngles = tmpVector3;
        }
        else
        {
        }
    }

    /// <summary>
    /// Same as the X handler, but only Y is replaced.
    /// </summary>
    public void VNTRotationYChange(float _value)
    {
        if (isPlayer)
        {
            tmpVector3 = Player.instance.transform.Find("Body").transform.eulerAngles;
            tmpVector3.y = _value;
            Player.instance.transform.Find("Body").transform.eulerAngles = tmpVector3;
        }
        else
        {
        }
    }

    public void VNTParticleActivate(string _particle)
    {
    }

    public void VNTParticleDeactivate(string _particle)
    {
    }

    /// <summary>
    /// On a flipped track the sides are mirrored, so a left turn plays the right-turn clips and
    /// sets isTurningRight. The start clip plays at once with a 0 blend, and the middle clip is
    /// queued to follow it.
    /// </summary>
    public void VNTLeftTurn()
    {
        if (isPlayer)
        {
            if (!LevelManager.instance.currentTrack.GetComponent<Track>().isFlipped)
            {
                Player.instance.myAnimation.ChangeAnim("Virage_Gauche_Start", 0f, false);
                Player.instance.myAnimation.QueueAnim("Virage_Gauche_Middle");
                Player.instance.isTurningLeft = true;
            }
            else
            {
                Player.instance.myAnimation.ChangeAnim("Virage_Droite_Start", 0f, false);
                Player.instance.myAnimation.QueueAnim("Virage_Droite_Middle");
                Player.instance.isTurningRight = true;
            }
        }
        else
        {
        }
    }

    /// <summary>
    /// Mirror of VNTLeftTurn: a flipped track plays the left-turn clips and sets isTurningLeft.
    /// </summary>
    public void VNTRightTurn()
    {
        if (isPlayer)
        {
            if (!LevelManager.instance.currentTrack.GetComponent<Track>().isFlipped)
            {
                Player.instance.myAnimation.ChangeAnim("Virage_Droite_Start", 0f, false);
                Player.instance.myAnimation.QueueAnim("Virage_Droite_Middle");
                Player.instance.isTurningRight = true;
            }
            else
            {
                Player.instance.myAnimation.ChangeAnim("Virage_Gauche_Start", 0f, false);
                Player.instance.myAnimation.QueueAnim("Virage_Gauche_Middle");
                Player.instance.isTurningLeft = true;
            }
        }
        else
        {
        }
    }

    /// <summary>
    /// Blends back to "Glisse_Normal" over 0.5 if either turn flag is set. Both flags are cleared
    /// afterwards whether or not a turn was active.
    /// </summary>
    public void VNTStopTurn()
    {
        if (isPlayer)
        {
            if (Player.instance.isTurningRight)
            {
                Player.instance.myAnimation.ChangeAnim("Glisse_Normal", 0.5f, false);
            }
            if (Player.instance.isTurningLeft)
            {
                Player.instance.myAnimation. ChangeAnim("Glisse_Normal", 0.5f, false);
            }
            Player.instance.isTurningLeft = false;
            Player.instance.isTurningRight = false;
        }
        else
        {
        }
    }

    public void VNTAnimChange(string _name)
    {
        if (isPlayer)
        {
            // Skips the change when the clip is already playing, so repeated events do not restart
            // it.
            if (!Player.instance.myAnimation.AnimIsPlaying(_name))
                Player.instance.myAnimation.ChangeAnim(_name, 0.25f, false);
        }
        else
        {
        }
    }

    public void VNTAnimStop()
    {
        if (isPlayer)
        {
            
        }
        else
        {
        }
    }


    /// <summary>
    /// Sets isBrakingForEnd before switching to the braking clip.
    /// </summary>
    public void VNTBrakeEnd()
    {
        if (isPlayer)
        {
            Player.instance.isBrakingForEnd = true;
            Player.instance.myAnimation.ChangeAnim("Freiner_Normal", 0.5f, false);
        }
        else
        {
        }
    }
    public void VNTSpeedChange(float _speed)
    {
        if (isPlayer)
        {
            // The player's speed includes the whoops bonus before scaling, while riders get only
            // the level modifier. Example: _speed 10, iSpeedWhoops 2 and fSpeedMod 1.5 give the
            // player 18 and a rider 15.
            Player.instance.mySplineMove.ChangeSpeed((_speed + Player.instance.iSpeedWhoops) * LevelManager.instance.fSpeedMod);
        }
        else
        {
            rider.mySplineMove.ChangeSpeed(_speed * LevelManager.instance.fSpeedMod);
        }
    }

    public void VNTPlayerSpeedChange(float _speed)
    {
        if (isPlayer)
        {
            // Unlike VNTSpeedChange, this leaves out iSpeedWhoops: _speed 10 with fSpeedMod 1.5
            // gives 15. Riders are ignored.
            Player.instance.mySplineMove.ChangeSpeed(_speed * LevelManager.instance.fSpeedMod);
        }
        else
        {
        }
    }

    /// <summary>
    /// Swaps the ride camera for the given camera and clears the riders. It then puts the Container
    /// on lane 2, stops its tween and resets its position, with the lane assigned before
    /// resetPosition runs.
    /// </summary>
    public void VNTTrackSetCamera(Camera cam)
    {
        if (isPlayer)
        {
            Player.instance.camRide.gameObject.SetActive(false);
            cam.gameObject.SetActive(true);
            LevelManager.instance.clearRiders(true);
            Container.instance.iLane = 2;
            Container.instance.killTween();
            Container.instance.resetPosition(false);
            
        }
    }

    public void VNTModuleTakePath_Transition(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            // Besides switching path, the transition hides the current module's reception camera
            // and the button layout. A rider only switches path.
            Player.instance.iModulePart = C.MODULE_PART_TRANSITION;
            Player.instance.SwitchToModulePath(_path);
            Player.instance.currentModule.camReception.gameObject.SetActive(false);
            PanelButtons.Get.HideLayout();
        }
        else
        {
            rider.SwitchToModulePath(_path);
        }
    }

    public void VNTModuleTakePath_Reception(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            // As in the other TakePath handlers, the player's iModulePart is set before
            // SwitchToModulePath, so the new part is already recorded when the path changes.
            Player.instance.iModulePart = C.MODULE_PART_RECEPTION;
            Player.instance.SwitchToModulePath(_path);            
        }
        else
        {
            rider.SwitchToModulePath(_path);
        }
    }

    public void VNTModuleTakePath_Retablissement(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            Player.instance.iModulePart = C.MODULE_PART_RETABLISSEMENT;
            Player.instance.SwitchToModulePath(_path);
        }
        else
        {
            rider.SwitchToModulePath(_path);
        }
    }

    public void VNTModuleTakePath_Elan(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            Player.instance.iModulePart = C.MODULE_PART_ELAN;
            Player.instance.SwitchToModulePath(_path);
        }
        else
        {
            rider.SwitchToModulePath(_path);
        }
    }

    public void VNTModuleTakePath_Jump(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            Player.instance.iModulePart = C.MODULE_PART_JUMP;
            Player.instance.SwitchToModulePath(_path);
        }
        else
        {
            rider.SwitchToModulePath(_path);
        }
    }

    public void VNTModuleState(int _state)
    {
        if (isPlayer)
        {
            // Sets the module part straight from the given int, without a path change.
            Player.instance.iModulePart = _state;
        }
        else
        {
        }
    }

    public void VNTModuleSetCamElan(Camera cam)
    {
        if (isPlayer)
        {
            // Deactivates the old elan camera before replacing the reference. The new camera is
            // not activated here.
            Player.instance.currentModule.camElan.gameObject.SetActive(false);
            Player.instance.currentModule.camElan = cam;
        }
        else
        {
        }
    }

    public void VNTModuleSetCam(Camera cam)
    {
        if (isPlayer)
        {
            // Deactivates the previous camera if there is one, then stores and activates the new
            // one. Cameras set through this handler therefore replace one another.
            if (Player.instance.currentCam != null)
                Player.instance.currentCam.gameObject.SetActive(false);
            Player.instance.currentCam = cam;
            cam.gameObject.SetActive(true);
        }
    }

    public void VNTModuleRemoveCam()
    {
        if (isPlayer)
        {
            // Deactivates the camera but keeps it in currentCam, so a later VNTModuleSetCam
            // deactivates it again before switching.
            if (Player.instance.currentCam != null)
                Player.instance.currentCam.gameObject.SetActive(false);
        }
    }

    public void VNTModuleQTEElan(GameObject _bandeElan)
    {
        if (isPlayer)
        {
            Player.instance.switchState(C.PLAYER_STATE_QTE_ELAN);
            Player.instance.setBandeElan(_bandeElan);
            PanelButtons.Get.HideLayout();
            // JUMP, RAIL and BOX modules open the type chooser, with isRookieSlot true only for
            // JUMP. Every other module type shows the Module button layout.
            if (Player.instance.currentModule.iType == C.MODULE_TYPE_JUMP || Player.instance.currentModule.iType == C.MODULE_TYPE_RAIL || Player.instance.currentModule.iType == C.MODULE_TYPE_BOX)
            {
                bool isRookieSlot = Player.instance.currentModule.iType == C.MODULE_TYPE_JUMP;
                PanelChooseType.Get.Show(isRookieSlot);
            }
            else
            {
                PanelButtons.Get.ShowLayout(PanelButtons.LayoutName.Module);
            }
        }
        else
        {
        }
    }

    public void VNTModuleEndElan()
    {
        if (isPlayer)
        {
            // Player only; the exit itself is handled by Player.quitQTEElan.
            Player.instance.quitQTEElan();
        }
        else
        {
        }
    }

    public void VNTModuleTakePath_ResultGreen(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            // The player takes the path only on a green QTE result, and returns early if there is
            // no current module. A rider always takes the path.
            if (Player.instance.iResultQTE == C.RESULT_GREEN)
            {
                if (Player.instance.currentModule == null)
                    return;
                switch (Player.instance.currentModule.iType)
                {
                    // A green whoops sets isWhoopsSuccess, which the orange handler checks later.
                    case C.MODULE_TYPE_WHOOPS:
                        Player.instance.isWhoopsSuccess = true;
                        Player.instance.SwitchToModulePath(_path);
                        break;
                    default:
                        Player.instance.SwitchToModulePath(_path);
                        break;
                }
            }
            else
            {
            }
        }
        else
        {
            rider.SwitchToModulePath(_path);
        }
    }

    public void VNTModuleTakePath_ResultOrange(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            if (Player.instance.iResultQTE == C.RESULT_ORANGE)
            {
                if (Player.instance.currentModule == null)
                    return;
                switch (Player.instance.currentModule.iType)
                {
                    case C.MODULE_TYPE_WHOOPS:
                        // An orange result on a whoops only continues if isWhoopsSuccess was set
                        // by an earlier green, and that flag is then cleared. Otherwise the result
                        // is downgraded to RED and the module is quit with reason "Whoops". Riders
                        // do nothing here.
                        if (Player.instance.isWhoopsSuccess)
                        {
                            Player.instance.isWhoopsSuccess = false;
                            Player.instance.SwitchToModulePath(_path);
                        }
                        else
                        {
                            Player.instance.iResultQTE = C.RESULT_RED;
                            Player.instance.QuitModule(true, true, "Whoops");
                        }
                        break;
                    default:
                        Player.instance.SwitchToModulePath(_path);
                        break;
                }
            }
            else
            {
            }
        }
        else
        {
        }
    }

    public void VNTModuleTakePath_ResultRed(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            if (Player.instance.iResultQTE == C.RESULT_RED)
            {
                if (Player.instance.currentModule == null)
                    return;
                // On red, a whoops quits the module and a virage calls loseQTEVirage; any other
                // module type takes the path. Riders do nothing.
                switch (Player.instance.currentModule.iType)
                {
                    case C.MODULE_TYPE_WHOOPS:
                        Player.instance.QuitModule(true, true, "Whoops");
                        break;
                    case C.MODULE_TYPE_VIRAGE:
                        Player.instance.loseQTEVirage();
                        break;
                    default:
                        Player.instance.SwitchToModulePath(_path);
                        break;
                }
            }
        }
    }

    public void VNTModuleTakePath_ResultNotRed(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            // The player takes the path for any result except red. A rider always takes it.
            if (Player.instance.iResultQTE != C.RESULT_RED)
            {
                Player.instance.SwitchToModulePath(_path);
            }
            else
            {
            }
        }
        else
        {
            rider.SwitchToModulePath(_path);
        }
    }

    public void VNTModuleTakePath_ResultNotGreen(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            // Player only: any result except green takes the path.
            if (Player.instance.iResultQTE != C.RESULT_GREEN)
            {
                Player.instance.SwitchToModulePath(_path);
            }
            else
            {
            }
        }
    }

    public void VNTModuleTakePath_ResultRedEarly(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            if (Player.instance.iResultQTE == C.RESULT_RED)
            {
                // Red results are split by timing: this handler takes the path only when
                // isTooEarly is set, and VNTModuleTakePath_ResultRedLate only when it is not.
                if (Player.instance.isTooEarly)
                {
                    Player.instance.SwitchToModulePath(_path);
                }
            }
        }
    }

    public void VNTModuleTakePath_ResultRedLate(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            if (Player.instance.iResultQTE == C.RESULT_RED)
            {
                if (!Player.instance.isTooEarly)
                {
                    Player.instance.SwitchToModulePath(_path);
                }
            }
        }
    }

    public void VNTModuleTakePath_ResultNotRedRight(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            if (Player.instance.iResultQTE != C.RESULT_RED)
            {
                // Lanes above 2 count as right, for example lane 3. Lane 2 itself goes to
                // VNTModuleTakePath_ResultNotRedLeft. Riders take the path whatever their lane.
                if (Container.instance.iLane > 2)
                {
                    Player.instance.SwitchToModulePath(_path);
                }
                else
                {
                }
            }
        }
        else
        {
            rider.SwitchToModulePath(_path);
        }
    }

    public void VNTModuleTakePath_ResultNotRedLeft(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            if (Player.instance.iResultQTE != C.RESULT_RED)
            {
                // Lane 2 and below count as left. This is the complement of the lane > 2 test in
                // VNTModuleTakePath_ResultNotRedRight.
                if (Container.instance.iLane <= 2)
                {
                    Player.instance.SwitchToModulePath(_path);
                }
                else
                {
                }
            }
        }
        else
        {
            rider.SwitchToModulePath(_path);
        }
    }

    public void VNTModuleQTETrick(SWS.PathManager _pathWin)
    {
        if (isPlayer)
        {
            // The trick QTE starts only after a green result. The module part is recorded before
            // startQTETrick receives the winning path.
            if (Player.instance.iResultQTE == C.RESULT_GREEN)
            {
                Player.instance.iModulePart = C.MODULE_PART_QTETRICK;
                
                Player.instance.startQTETrick(_pathWin);                
            }
        }
    }

    public void VNTModuleQTEVirage(bool _sensDroit)
    {
        if (isPlayer)
        {
            // The module part is recorded first, then the turn QTE starts in the direction given
            // by _sensDroit.
            Player.instance.iModulePart = C.MODULE_PART_QTEVIRAGE;
            Player.instance.startQTEVirage(_sensDroit);
        }
    }

    public void VNTModuleQTEVirageWin()
    {
        if (isPlayer)
        {
            // Player only; the win is handled by Player.winQTEVirage.
            Player.instance.winQTEVirage();
        }
    }


    public void VNTModuleQTEGrind()
    {
        if (isPlayer)
        {
            // Same order as the other QTE starts: the module part is set, then startQTEGrind is
            // called.
            Player.instance.iModulePart = C.MODULE_PART_QTEGRIND;
            Player.instance.startQTEGrind();
        }
    }

    public void VNTModuleQTEGrindWin()
    {
        if (isPlayer)
        {
            // Player only; the win is handled by Player.winQTEGrind.
            Player.instance.winQTEGrind();
        }
    }

    public void VNTModuleSequenceRetablissement()
    {
        if (isPlayer)
        {
            // The sequence runs only after a green result.
            if (Player.instance.iResultQTE == C.RESULT_GREEN)
            {
                Player.instance.launchSequenceRetablissement();
            }
        }
    }

    public void VNTModulePath(SWS.PathManager _path)
    {
        if (isPlayer)
        {
            // Switches path without checking any QTE result, for the player and for a rider alike.
            Player.instance.SwitchToModulePath(_path);
        }
        else
        {
            rider.SwitchToModulePath(_path);
        }
    }

    public void VNTModuleCrash(string _reason)
    {
        if (isPlayer)
        {
            // Quits the module with both flags true and passes the reason through. Riders are
            // unaffected.
            Player.instance.QuitModule(true, true, _reason);
        }
    }

    public void VNTModuleSwitchLane(bool _side = true)
    {
        if (isPlayer)
        {
            // The player changes lane on the Container singleton, while a rider changes lane on
            // its own container.
            Container.instance.changeLane(_side);
        }
        else
        {
            rider.myContainer.changeLane(_side);
        }
    }

    public void VNTModuleEnd(bool _changeLane)
    {
        if (isPlayer)
        {
            // The player passes _changeLane through. A rider's QuitModule takes no arguments.
            Player.instance.QuitModule(_changeLane, true);
        }
        else
        {
            rider.QuitModule();
        }
    }
    public void VNTModuleHideAdditional()
    {
        if (isPlayer)
        {
            // Both the module and its additional part are null-checked before hiding.
            if (Player.instance.currentModule != null && Player.instance.currentModule.additionalPart!= null)
                Player.instance.currentModule.additionalPart.gameObject.SetActive(false);
        }
        else
        {
        }
    }

    public void VNTModuleHipEnd(bool _rightSide)
    {
        if (isPlayer)
        {
            // The player passes the side to QuitModule. A rider instead moves its container lane
            // by one (right increments, left decrements) before quitting.
            Player.instance.QuitModule(true, _rightSide);
        }
        else
        {
            if (_rightSide)
            {
                rider.myContainer.iLane++;
            }else
            {
                rider.myContainer.iLane--;
            }
            rider.QuitModule();
        }
    }

    public void VNTLockRotation()
    {
        if (isPlayer)
        {
            // FreezeAll with FreezePositionY removed by XOR leaves only vertical movement free.
            // The spline's rotation is then locked on all axes and the Euler angles are zeroed.
            Player.instance.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll ^ RigidbodyConstraints.FreezePositionY;
            Player.instance.mySplineMove.lockRotation = DG.Tweening.AxisConstraint.X | DG.Tweening.AxisConstraint.Y | DG.Tweening.AxisConstraint.Z;
            Player.instance.transform.eulerAngles = Vector3.zero;
        }
        else
        {
        }
    }

    public void VNTUnlockRotation()
    {
        if (isPlayer)
        {
            // Only X and Z position stay frozen, which frees rotation and Y. The spline's rotation
            // lock is cleared, but the zeroed angles are not restored.
            Player.instance.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
            Player.instance.mySplineMove.lockRotation = DG.Tweening.AxisConstraint.None;
        }
        else
        {
        }
    }

    public void VNTTrackBegin()
    {
        if (isPlayer)
        {
            // The player notifies the level. A rider calls reachEndTrack here only while in
            // Rider.NO_STATE.
            LevelManager.instance.reachBeginTrack();
        }
        else if (rider.isInState(Rider.NO_STATE))
        {
            rider.reachEndTrack();
        }
    }


    public void VNTTrackEnd()
    {
        if (isPlayer)
        {
            // The turn flags are cleared before the level is notified. A rider in any state other
            // than NO_STATE calls reachEndTrack.
            Player.instance.isTurningLeft = false;
            Player.instance.isTurningRight = false;
            LevelManager.instance.reachEndTrack();
        }else if (!rider.isInState(Rider.NO_STATE))
        {
            rider.reachEndTrack();
        }
    }

    public void VNTMiscDisplayObject(GameObject _object)
    {
        if (isPlayer)
        {
            // Only the player's passage shows the object.
            _object.SetActive(true);
        }
    }

    public void VNTMiscHideObject(GameObject _object)
    {
        if (isPlayer)
        {
            // Only the player's passage hides the object.
            _object.SetActive(false);
        }
    }
    #endregion

}

/// <summary>
/// Holds one waypoint's UnityEvent. Marking it Serializable lets Unity store it inside the
/// waypoints array.
/// </summary>
[Serializable]
public class ListEvent
{
    /// <summary>
    /// Initialized so that a new entry has a non-null event that launchEvents can invoke.
    /// </summary>
    public UnityEvent events = new UnityEvent();
}
