/*
 * Builds a level as a chain of pooled tracks and runs the handover from one track to the next as
 * the player moves. prepareLevel seeds the pseudo-random generator from the level's saved seed and
 * loads the level's object lists. It then plans, per track index, which module, event or
 * collectable count that track gets, and places the start track (id 99) and the first following
 * track. Afterwards reachBeginTrack and reachEndTrack alternate, guarded by hasReachedBegin: the
 * begin call returns the old track's contents to the pool and calls getNextTrack to build the
 * track after, and the end call moves the tracker onto the next path. Pooled objects are reused by
 * toggling their active state and reparenting them under slots or under pool. The tmp fields are
 * scratch values that many of these methods overwrite.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class LevelManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start; the rider, slot and decor helpers reach pool, the rider list and the
	/// scale through it.
	/// </summary>
	public static LevelManager instance;

	/// <summary>
	/// Indexed by idLevel, which prepareLevel takes from its argument; each entry supplies the
	/// track count, scale and speed modifiers, the collectable count and the loaders run before
	/// planning.
	/// </summary>
	public ListLevel[] lstLevel = new ListLevel[1];

	public int idLevel;

	/// <summary>
	/// Parent of every pooled object that is not in use; the remove methods move slot children back
	/// here.
	/// </summary>
	public Transform pool;

	[HideInInspector]
	public List<GameObject> arrLevelTracks = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> arrLevelModules = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> arrLevelDecors = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> arrLevelEvents = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> arrLevelRiders = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> arrLevelObstacles = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> arrLevelCollectables = new List<GameObject>();

	/// <summary>
	/// Two tracks are live at a time; getNextTrack places nextTrack so that its bottom sits on
	/// currentTrack's top.
	/// </summary>
	public GameObject currentTrack;

	public GameObject nextTrack;

	//GENERATOR
	private RaycastHit hit;

	//GAMEPLAY
	private int iCurrentTrack;
	/// <summary>
	/// Regular track indexes run from 0 to iTrackCount - 1; when iCurrentTrack reaches iTrackCount,
	/// the next begin ends the level.
	/// </summary>
	private int iTrackCount;
	private int iModuleCount;
	/// <summary>
	/// Number of saved spotting flags still false among the first iModuleCount indexes; only read
	/// here for HUD messages.
	/// </summary>
	public int iModuleNotSpottedCount;
	private int iEventCount;
	public bool isAtEnd;

	/// <summary>
	/// One entry per track index: -1 for no module, otherwise a module id. Modules only go on even
	/// indexes.
	/// </summary>
	[HideInInspector]
	public List<int> arrModuleLocations = new List<int>();
	/// <summary>
	/// One entry per track index: -1 for no event, 99 for a reserved event slot with no event in
	/// it, otherwise an event id. Events only go on odd indexes.
	/// </summary>
	[HideInInspector]
	public List<int> arrEventLocations = new List<int>();

	/// <summary>
	/// Number of collectables (0 to 6) for each track index.
	/// </summary>
	[HideInInspector]
	public List<int> arrCollectableLocations = new List<int>();

	/// <summary>
	/// Switches to true on begin and to false on end, so each track boundary is handled only once
	/// per side.
	/// </summary>
	public bool hasReachedBegin;
	/// <summary>
	/// Counts modules as they are placed and serves as the save key for each module's spotted flag,
	/// so the same level order maps to the same flags.
	/// </summary>
	private int iIndexReperage;

	/// <summary>
	/// Base of 25 plus the security of each equipped gear, capped at 100.
	/// </summary>
	[HideInInspector]
	public int iTotalSecurity;

	/// <summary>
	/// Lane of the next collectable. getCollectable moves it by at most one step and keeps it
	/// between 1 and 3.
	/// </summary>
	public int iLaneLastCollectable;

	/// <summary>
	/// prepareLevel multiplies this by the level's speed modifier; rider speeds are fractions of
	/// the result.
	/// </summary>
	[HideInInspector]
	public float fBaseSpeed = 20;

	[HideInInspector]
	public float fScaleMod = 1;

	[HideInInspector]
	public float fSpeedMod = 1;

	/// <summary>
	/// True at quality 0; it cuts decor counts to a third and turns player particles off.
	/// </summary>
	[HideInInspector]
	public bool hasShittyPerf;

	/// <summary>
	/// Scratch values shared across methods; no value here survives a call that another method
	/// relies on.
	/// </summary>
	private Vector3 tmpVec3;
	private int tmpInt;
	private int tmpInt2;
	private GameObject tmpGameObject;

	private bool tempHasAModule;
	private bool tempHasAEvent;

	private Rider tmpRider;

	#region INIT
	/// <summary>
	/// Level choice comes straight from Persistant.iDifficulty, which must be a valid index into
	/// lstLevel.
	/// </summary>
	private void Start()
	{
		instance = this;
		hit = new RaycastHit();

		hasShittyPerf = (Singleton<GameManager>.Get.iQuality == 0);
		prepareLevel(Persistant.iDifficulty);
		hasReachedBegin = false;
	}

	public void prepareLevel(int _id)
	{
		// Order matters below: the seed and resets come first, then the pools are loaded, then
		// locations are planned, then the start track is placed.
		AudioManager.instance.crossFadeMusic(C.MUSIC_GAME, C.MUSICVOLUME, 1f);
		
		//PHASE 1
		RandomGenerator.setPseudoRandomSeed(SaveManager.getSeedLevel(_id));
		Persistant.ResetTrickDone();
		Persistant.ResetFailMessage();
		Persistant.ResetFailTempMessage();

		// Example: two gears with security 30 and 60 give 25 + 90 = 115, which is clamped to 100.
		iTotalSecurity = 25;
		for (int a = 0; a < GameData.data.gearEquipped.Count; a++)
		{
			iTotalSecurity += GearManager.GetGearData(GameData.data.gearEquipped[a]).security;
		}
		if (iTotalSecurity > 100)
		{
			iTotalSecurity = 100;
		}

		idLevel = _id;
		// -1 means the start track is current; the first reachBeginTrack only moves this to 0.
		iCurrentTrack = -1;
		iTrackCount = lstLevel[idLevel].trackcount;
		isAtEnd = false;
		iLaneLastCollectable = RandomGenerator.getRandomRange(1, 3);
		iIndexReperage = 0;

		fScaleMod = lstLevel[idLevel].scaleMod;
		fSpeedMod = lstLevel[idLevel].speedMod;

		// Multiplied in place, so the value depends on how many times this runs.
		fBaseSpeed *= fSpeedMod;

		GearManager.InitNextGearToUnlock();

		//PHASE 2
		arrLevelTracks.Clear();
		arrLevelModules.Clear();
		arrLevelDecors.Clear();
		arrLevelEvents.Clear();
		arrLevelRiders.Clear();
		arrLevelObstacles.Clear();
		arrLevelCollectables.Clear();

		lstLevel[idLevel].loadModules();
		lstLevel[idLevel].loadDecors();
		lstLevel[idLevel].loadEvents();
		lstLevel[idLevel].loadRiders();
		lstLevel[idLevel].loadTracks();
		lstLevel[idLevel].loadObstacles();
		lstLevel[idLevel].loadCollectables();

		iModuleCount = 0;
		iModuleNotSpottedCount = 0;

		// iModuleCount is the sum of each module entry's _count. Example: counts of 2 and 1 give
		// 3, so the spotting flags for indexes 0, 1 and 2 are checked.
		for (int a = 0; a < lstLevel[idLevel].modules.Count; a++)
		{
			iModuleCount += lstLevel[idLevel].modules[a]._count;
		}

		for (int a = 0; a < iModuleCount; a++)
		{
			if (!SaveManager.getReperage(idLevel, a))
			{
				iModuleNotSpottedCount++;
			}
		}

		iEventCount = 0;
		for (int a = 0; a < lstLevel[idLevel].events.Count; a++)
		{
			iEventCount += lstLevel[idLevel].events[a]._count;
		}

		// Modules are planned before collectables because collectable planning skips module tracks
		// and uses iModuleCount.
		randomizeModuleLocations();
		randomizeEventLocations();
		randomizeCollectableLocations();

		//PHASE 3
		currentTrack = getATrackWithID(99);
		currentTrack.transform.position = new Vector3(0, 0, 0);
		currentTrack.transform.localScale = new Vector3(fScaleMod, fScaleMod, fScaleMod);
		currentTrack.GetComponent<Track>().plancheDecor.Reskin();
		currentTrack.SetActive(true);
		// The expert sign shows from difficulty 4 up.
		currentTrack.GetComponent<Track>().PanneauExpert.SetActive(Persistant.iDifficulty >= 4);

		// With iCurrentTrack at -1, this builds the track with id 0.
		getNextTrack();

		// Puts the tracker 2 units along z past the start track's bottom point before it is given
		// that track's path.
		tmpVec3 = currentTrack.GetComponent<Track>().bottom.position;
		tmpVec3.z += 2;
		Tracker.instance.transform.position = tmpVec3;

		Tracker.instance.mySplineMove.SetPath(currentTrack.GetComponent<Track>().pathmanager);

		// Invoke names the method by string, so renaming displayModuleCount would silently stop
		// the call.
		Invoke("displayModuleCount", 1);

		InitHud();
	}
	#endregion

	#region END LEVEL
	/// <summary>
	/// Records the finished run and saves it, then waits 2 seconds before leaving through
	/// endLevel2.
	/// </summary>
	public void endLevel()
	{
		GameData.data.iParcourtFinished++;
		StatDataManager._instance.SetStat(StatDataManager.StatDataIdentifier.NbParcoursFinis, GameData.data.iParcourtFinished);
		GameData.Save();

		Invoke("endLevel2", 2);
	}

	public void endLevel2()
	{
		// Any recorded trick sends the player to the photo screen; otherwise they go to the score
		// screen. Both are shown in the Screens scene.
		if (Persistant.arrTrickDone.Count > 0)
		{
			Persistant.ChangeScreen("ScreenPhoto");
			Application.LoadLevel("Screens");
		}
		else
		{
			Persistant.sMenuScreenToDisplay = "ScreenScore";
			Application.LoadLevel("Screens");
		}

		// Pending stats are checked and the music is switched back to the menu track after the
		// scene load is requested.
		StatDataManager._instance.CheckForDataToSend();

		AudioManager.instance.stopMusic();
		AudioManager.instance.stopSound();
		AudioManager.instance.playMusic(C.MUSIC_MENU, C.MUSICVOLUME);
	}
	#endregion

	#region HUD
	/// <summary>
	/// Starts a timed chain: score set up now, DisplayHud after 2.5 s, then DisplayTuto1 1 s later.
	/// </summary>
	private void InitHud()
	{
		Singleton<PanelTop>.Get.InitScore();

		Invoke("DisplayHud", 2.5f);
	}

	private void DisplayHud()
	{
		// Scales the player's collider by the level scale. This multiplies the current size, so
		// each call compounds it.
		Player.instance.transform.GetComponent<BoxCollider>().size *= fScaleMod;

		Singleton<PanelButtons>.Get.ShowLayout(PanelButtons.LayoutName.Sliding);

		Invoke("DisplayTuto1", 1f);
	}

	private void DisplayTuto1()
	{
		Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_MODULE_ARROWS, true);
	}
	#endregion

	#region TRACK SYSTEM
	/// <summary>
	/// Draws a random pooled track and draws again whenever it gets the current track, the final
	/// track (id 2) or the start track (id 99). The pool must hold at least one other track, or the
	/// draws never stop.
	/// </summary>
	public GameObject getATrack()
	{
		tmpInt = RandomGenerator.getPseudoRandomRange(0, arrLevelTracks.Count);
		if (arrLevelTracks[tmpInt] == currentTrack || arrLevelTracks[tmpInt].GetComponent<Track>().id == 2 || arrLevelTracks[tmpInt].GetComponent<Track>().id == 99)
		{
			return getATrack();
		}
		else {
			return arrLevelTracks[tmpInt];
		}
	}

	/// <summary>
	/// Returns the first track with the given id that is not currentTrack. If none matches, it
	/// returns the first pooled track, which may be any id.
	/// </summary>
	public GameObject getATrackWithID(int _id)
	{
		for (int a = 0; a < arrLevelTracks.Count; a++)
		{
			if (arrLevelTracks[a].GetComponent<Track>().id == _id && arrLevelTracks[a] != currentTrack)
			{
				return arrLevelTracks[a];
			}
		}
		return arrLevelTracks[0];
	}
	#endregion

	#region TRACK GENERATION
	/// <summary>
	/// Runs when the player enters a track's start. Example with iTrackCount 4: calls at
	/// iCurrentTrack 0, 1 and 2 build planned tracks, the call at 3 builds the final track id 2,
	/// and the call at 4 ends the level.
	/// </summary>
	public void reachBeginTrack()
	{
		// A second begin without an end in between is ignored.
		if (hasReachedBegin)
		{
			return;
		}
		hasReachedBegin = true;

		// The first begin happens on the start track, and the next track was already built in
		// prepareLevel, so only the counter moves.
		if (iCurrentTrack == -1)
		{
			iCurrentTrack = 0;
			return;
		}

		// Reaching the final track's start awards 100 points and puts the player in the end state
		// without building anything more.
		if (iCurrentTrack == iTrackCount)
		{
			isAtEnd = true;
			Singleton<PanelTop>.Get.score.AddPoints(100, ScoreGauge.FillType.ShowSegment);
			Player.instance.switchState(C.PLAYER_STATE_END);
			return;
		}

		// The riders, module, event, obstacles and collectables of the track being left are
		// returned while currentTrack still points at it, because each remove method reads
		// currentTrack.
		clearRidersForTrack();
		// A rider sent at a player who left a module almost stopped goes with its track.
		Player.instance.isDeadByQuittingModule = false;
		removeModule();
		removeEvent();
		removeObstacle();
		removeCollectable();

		currentTrack.SetActive(false);
		// The track built by the previous getNextTrack becomes current.
		currentTrack = nextTrack;

		// Shows the spotted or unspotted hint for a module. A 3-lane module also turns on player
		// immunity, which reachEndTrack turns off.
		if (currentTrack.GetComponent<Track>().currentModule != null)
		{
			if (currentTrack.GetComponent<Track>().currentModule.isRepere)
			{
				Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_MODULE_SPOTTED, true);
			}
			else {
				Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_MODULE_UNSPOTTED, true);
			}

			if (currentTrack.GetComponent<Track>().currentModule.isTaking3Lanes)
			{
				Player.instance.isInImmunityZone = true;
			}
		}
		// Event id 0 shows the wounded-rider hint.
		if (currentTrack.GetComponent<Track>().currentEvent != null && currentTrack.GetComponent<Track>().currentEvent.id == 0)
		{
			Singleton<PanelBottom>.Get.ShowMessage(C.TUTO_EVENT_WOUNDED_SPOTTED, true);
		}

		// Track id 0 uses a linear path; all other tracks use a CatmullRom path.
		if (currentTrack.GetComponent<Track>().id == 0)
		{
			Tracker.instance.mySplineMove.pathType = PathType.Linear;
		}
		else {
			Tracker.instance.mySplineMove.pathType = PathType.CatmullRom;
		}

		if (iCurrentTrack == iTrackCount)
		{
			isAtEnd = true;
			Singleton<PanelTop>.Get.score.AddPoints(100, ScoreGauge.FillType.ShowSegment);
			Player.instance.switchState(C.PLAYER_STATE_END);
		}

		// Builds the following track using the index before the increment. Example: at 0,
		// arrModuleLocations[0] decides the track that is built, and the counter then becomes 1.
		getNextTrack();
		iCurrentTrack++;
	}

	/// <summary>
	/// Chooses and places nextTrack, then fills it. A planned module or event decides which track
	/// id is needed; a plain track gets a rider, obstacles and collectables instead.
	/// </summary>
	public void getNextTrack()
	{
		tempHasAModule = false;
		tempHasAEvent = false;
		// A module takes priority over an event when choosing the track id. A value of 0 from the
		// id lookups leads to a track with id 0.
		if (iCurrentTrack < iTrackCount - 1 && iCurrentTrack >= 0)
		{
			if (arrModuleLocations[iCurrentTrack] != -1)
			{
				nextTrack = getATrackWithID(getTrackIDForModuleWithID(arrModuleLocations[iCurrentTrack]));
			}
			else
			{
				if (arrEventLocations[iCurrentTrack] != -1)
				{
					nextTrack = getATrackWithID(getTrackIDForEventWithID(arrEventLocations[iCurrentTrack]));
				}
				else
				{
					nextTrack = getATrack();
				}
			}
		}
		else if (iCurrentTrack < 0)
		{
			nextTrack = getATrackWithID(0);
		}
		else
		{
			nextTrack = getATrackWithID(2);
		}

		// The position is reset first so that bottom.position is measured from the origin;
		// subtracting it from currentTrack's top then puts the new bottom on that top.
		nextTrack.transform.position = new Vector3(0, 0, 0);

		nextTrack.transform.position = currentTrack.GetComponent<Track>().top.position - nextTrack.GetComponent<Track>().bottom.position;
		if (nextTrack.GetComponent<Track>().id != 2)
		{
			// A draw of 0 gives 1 + 0 = 1 and a draw of 1 gives 1 - 2 = -1. For example, with
			// fScaleMod 1.5 a draw of 1 mirrors the track to an x scale of -1.5. The final track
			// is never mirrored.
			nextTrack.transform.localScale = new Vector3((1 + (RandomGenerator.getPseudoRandomRange(0, 2) * -2)) * fScaleMod, fScaleMod, fScaleMod);
		}
		else
		{
			nextTrack.transform.localScale = new Vector3(fScaleMod, fScaleMod, fScaleMod);
		}
		nextTrack.GetComponent<Track>().isFlipped = (nextTrack.transform.localScale.x < 0);
		nextTrack.GetComponent<Track>().plancheDecor.Reskin();
		nextTrack.SetActive(true);
		// On a mirrored track the module slots get an x scale of -1, which cancels the parent's
		// -1, so modules are not mirrored.
		if (nextTrack.GetComponent<Track>().isFlipped)
		{
			nextTrack.GetComponent<Track>().moduleslots.transform.localScale = new Vector3(-1, 1, 1);
		}
		else {
			nextTrack.GetComponent<Track>().moduleslots.transform.localScale = new Vector3(1, 1, 1);
		}
		//PANNEAUX DE REPERAGE
		if (iCurrentTrack < iTrackCount - 1 && iCurrentTrack >= 0)
		{
			// A planned module is only placed if the track has module slots. Otherwise the track
			// is treated as having no module and gets obstacles instead.
			if (arrModuleLocations[iCurrentTrack] != -1 && nextTrack.GetComponent<Track>().moduleslots.GetComponent<ModuleSlots>().slots.Length > 0)
			{
				tmpGameObject = getModuleWithID(arrModuleLocations[iCurrentTrack]);
				tmpGameObject.SetActive(true);
				if (tmpGameObject.GetComponent<Module>().isTaking3Lanes)
				{
					// A 3-lane module goes in slot 0 or slot 2 (draw times 2); other modules can
					// go in any slot.
					tmpInt = RandomGenerator.getPseudoRandomRange(0, 2) * 2;
				}
				else {
					tmpInt = RandomGenerator.getPseudoRandomRange(0, nextTrack.GetComponent<Track>().moduleslots.GetComponent<ModuleSlots>().slots.Length);
				}
				tmpGameObject.transform.parent = nextTrack.GetComponent<Track>().moduleslots.GetComponent<ModuleSlots>().slots[tmpInt];
				// Moves the module back along the slot's z by half its length.
				tmpGameObject.transform.localPosition = new Vector3(0, 0, -(tmpGameObject.GetComponent<Module>().fLength / 2));
				tmpGameObject.transform.localScale = new Vector3(1, 1, 1);

				if (tmpGameObject.GetComponent<Module>().bandeElan != null)
				{
					tmpGameObject.GetComponent<Module>().bandeElan.GetComponent<BandeElan>().hide();
				}

				tmpGameObject.GetComponent<Module>().camReception.gameObject.SetActive(false);
				// The module takes its lane from the slot it was put in, then builds its own
				// riders.
				tmpGameObject.GetComponent<Module>().iLane = nextTrack.GetComponent<Track>().moduleslots.GetComponent<ModuleSlots>().slots[tmpInt].GetComponent<ModuleSlot>().iLane;
				tmpGameObject.GetComponent<Module>().generateRiders();

				// The spotted flag is read with the running placement index, so modules are
				// matched to save flags in placement order.
				tmpGameObject.GetComponent<Module>().iIndexReperage = iIndexReperage;
				tmpGameObject.GetComponent<Module>().isRepere = SaveManager.getReperage(idLevel, iIndexReperage);

				tmpGameObject.GetComponent<Module>().drapeau.setDrapeau(Persistant.iDifficulty, tmpGameObject.GetComponent<Module>().isRepere);

				tmpGameObject.GetComponent<Module>().feedback1.SetActive(tmpGameObject.GetComponent<Module>().isRepere);
				tmpGameObject.GetComponent<Module>().feedback2.SetActive(!tmpGameObject.GetComponent<Module>().isRepere);
				tmpGameObject.GetComponent<Module>().zoneAttente.GetComponent<ZoneArret>().SetMaterial(tmpGameObject.GetComponent<Module>().isRepere);

				Player.instance.hasStoppedAtModule = false;
				iIndexReperage++;

				nextTrack.GetComponent<Track>().currentModule = tmpGameObject.GetComponent<Module>();

				tempHasAModule = true;
			}

			// An event entry blocks the plain-track filling even when it is 99 or the track has no
			// event slots, so that track gets no rider, obstacles or collectables.
			if (arrEventLocations[iCurrentTrack] != -1)
			{
				//EVENT
				if (nextTrack.GetComponent<Track>().eventslots.GetComponent<EventSlots>().slots.Length > 0)
				{
					if (arrEventLocations[iCurrentTrack] != 99)
					{
						tmpGameObject = getEventWithID(arrEventLocations[iCurrentTrack]);
						tmpGameObject.SetActive(true);
						// The event slot is drawn with getRandomRange, outside the seeded
						// sequence.
						tmpInt = RandomGenerator.getRandomRange(0, nextTrack.GetComponent<Track>().eventslots.GetComponent<EventSlots>().slots.Length);//LEVENEMENT
						tmpGameObject.transform.parent = nextTrack.GetComponent<Track>().eventslots.GetComponent<EventSlots>().slots[tmpInt];
						tmpGameObject.transform.localPosition = new Vector3(0, 0, 0);
						tmpGameObject.GetComponent<EventModule>().Init();

						nextTrack.GetComponent<Track>().currentEvent = tmpGameObject.GetComponent<EventModule>();
					}
				}
				tempHasAEvent = true;
			}

			if (!tempHasAModule && !tempHasAEvent)
			{
				// A random rider is offered only to a regular track that has neither a module nor
				// an event.
				PutRiderOnTrack();
			}
		}

		// This branch also runs for the id 0 track and the final track, so they get obstacles;
		// collectables are limited to regular indexes.
		if (!tempHasAModule && !tempHasAEvent)
		{
			getObstaclesForTrack(nextTrack.GetComponent<Track>());
			if (iCurrentTrack >= 0 && iCurrentTrack < iTrackCount - 1)
			{
				getCollectablesForTrack(nextTrack.GetComponent<Track>());
			}
		}
	}

	/// <summary>
	/// Runs at a track's end: it ends 3-lane immunity and moves the tracker onto nextTrack's path.
	/// </summary>
	public void reachEndTrack()
	{
		if (!hasReachedBegin)
		{
			return;
		}
		hasReachedBegin = false;

		if (currentTrack.GetComponent<Track>().currentModule != null && currentTrack.GetComponent<Track>().currentModule.isTaking3Lanes)
		{
			Player.instance.isInImmunityZone = false;
		}

		// Rotation lock is Y and Z while entering the final track and X while leaving the start
		// track; at other indexes the previous setting stays.
		if (iCurrentTrack == iTrackCount)
		{
			Tracker.instance.mySplineMove.lockRotation = AxisConstraint.Y | AxisConstraint.Z;
		}
		else if (iCurrentTrack == 0)
		{
			Tracker.instance.mySplineMove.lockRotation = AxisConstraint.X;
		}

		Player.instance.setWayPoint(0);
		Tracker.instance.mySplineMove.SetPath(nextTrack.GetComponent<Track>().pathmanager, true);
	}

	/// <summary>
	/// Moves the tracker onto nextTrack's path without the begin guard and without clearing
	/// immunity.
	/// </summary>
	public void reachNextTrack()
	{
		Player.instance.setWayPoint(0);
		Tracker.instance.mySplineMove.SetPath(nextTrack.GetComponent<Track>().pathmanager);
	}

	/// <summary>
	/// Takes one random rider from the pool. If that rider is already active and _force is false,
	/// it returns false without trying another rider. It returns true only when a lane was chosen
	/// and the rider was started.
	/// </summary>
	public bool PutRiderOnTrack(int _lane = -1, bool _bornToKill = false, bool _force = false)
	{
		tmpInt2 = RandomGenerator.getRandomRange(0, arrLevelRiders.Count);
		if (!arrLevelRiders[tmpInt2].activeSelf || _force)
		{
			tmpRider = arrLevelRiders[tmpInt2].GetComponent<TrackerRider>().myRider;
			// The rider is reset before it is reused, including when _force takes an active one.
			tmpRider.DestroyRider();
			// Half the time, or always when a lane is given, the rider rides down the current
			// track. Otherwise one of four placements on the next track is drawn.
			if (RandomGenerator.getRandomRange(0, 2) == 0 || _lane != -1)
			{
				// Unless _bornToKill is set, no rider is placed while the current or next track
				// holds a 3-lane module.
				if(!_bornToKill)
				{
					if(currentTrack != null && currentTrack.GetComponent<Track>().currentModule != null && currentTrack.GetComponent<Track>().currentModule.isTaking3Lanes)
					{
						return false;
					}
					if(nextTrack != null && nextTrack.GetComponent<Track>().currentModule != null && nextTrack.GetComponent<Track>().currentModule.isTaking3Lanes)
					{
						return false;
					}
				}

				tmpRider.currentTrack = currentTrack.GetComponent<Track>();
				if (tmpRider.chooseAStartingLane(_lane))
				{
					if (_bornToKill)
					{
						tmpRider.screwObstales = true;
					}

					tmpRider.setWayPoint(0);
					tmpRider.myTracker.mySplineMove.SetPath(currentTrack.GetComponent<Track>().pathmanager);
					// Example: at a base speed of 20 the rider moves at 25 to 30.
					tmpRider.myTracker.mySplineMove.ChangeSpeed(fBaseSpeed * RandomGenerator.getRandomRange(1.25f, 1.5f));
					tmpRider.myTracker.gameObject.SetActive(true);
					tmpRider.myAnimation.SetHandStuff(false);
					tmpRider.playGlisse();
					tmpRider.isBornToKill = _bornToKill;
					tmpRider.switchState(C.RIDER_RIDING);
					return true;
				}
			}
			else
			{
				switch (RandomGenerator.getRandomRange(0, 4))
				{
					// Case 0: a rider standing still (speed 0) on the next track, either idle
					// (iSpecialId 0) or taking photos (iSpecialId 4).
					case 0:
						tmpRider.currentTrack = nextTrack.GetComponent<Track>();
						if (tmpRider.chooseAStartingLane(RandomGenerator.getRandomRange(1, 4)))
						{
							tmpRider.setWayPoint(0);
							tmpRider.myTracker.mySplineMove.SetPath(nextTrack.GetComponent<Track>().pathmanager);
							tmpRider.myTracker.mySplineMove.ChangeSpeed(0);
							tmpRider.myTracker.gameObject.SetActive(true);
							tmpRider.myAnimation.SetHandStuff(false);
							if (RandomGenerator.getRandomRange(0, 2) == 0)
							{
								tmpRider.myAnimation.PlayAnim("IdleSnow_Normal", false);
								tmpRider.iSpecialId = 0;
							}
							else
							{
								tmpRider.myAnimation.PlayAnim("Anim_Photograph", false);
								tmpRider.iSpecialId = 4;
							}
							tmpRider.isBornToKill = true;
							tmpRider.switchState(C.RIDER_NORMAL);
							return true;
						}
						break;
					// Case 1: a slow rider at a quarter to half of base speed (iSpecialId 1).
					case 1:
						tmpRider.currentTrack = nextTrack.GetComponent<Track>();
						if (tmpRider.chooseAStartingLane(RandomGenerator.getRandomRange(1, 4)))
						{
							tmpRider.setWayPoint(0);
							tmpRider.myTracker.mySplineMove.SetPath(nextTrack.GetComponent<Track>().pathmanager);
							tmpRider.myTracker.mySplineMove.ChangeSpeed(fBaseSpeed * RandomGenerator.getRandomRange(0.25f, 0.5f));
							tmpRider.myTracker.gameObject.SetActive(true);
							tmpRider.myAnimation.SetHandStuff(false);
							tmpRider.playGlisse();
							tmpRider.isBornToKill = true;
							tmpRider.switchState(C.RIDER_RIDING);
							tmpRider.iSpecialId = 1;
							return true;
						}
						break;
					// Case 2: a walker that gets no path or speed, only the ski or snowboard
					// walking animation that exists (iSpecialId 2).
					case 2:
						tmpRider.currentTrack = nextTrack.GetComponent<Track>();
						if (tmpRider.chooseAStartingLane(RandomGenerator.getRandomRange(1, 4)))
						{
							tmpRider.myTracker.gameObject.SetActive(true);
							if (tmpRider.myAnimation.hasAnim("Anim_Marche_Ski"))
							{
								tmpRider.myAnimation.PlayAnim("Anim_Marche_Ski", false);
							}
							else if (tmpRider.myAnimation.hasAnim("Anim_Marche_Snow"))
							{
								tmpRider.myAnimation.PlayAnim("Anim_Marche_Snow", false);
							}
							tmpRider.myAnimation.SetHandStuff(true);
							tmpRider.isBornToKill = true;
							tmpRider.switchState(C.RIDER_WALKING);
							tmpRider.iSpecialId = 2;
							return true;
						}
						break;
					// Case 3: a climber on a reversed path at 5 to 10 percent of base speed
					// (iSpecialId 3).
					case 3:
						tmpRider.currentTrack = nextTrack.GetComponent<Track>();
						if (tmpRider.chooseAStartingLane(RandomGenerator.getRandomRange(1, 4)))
						{
							tmpRider.myTracker.mySplineMove.reverse = true;
							tmpRider.setWayPoint(0);
							tmpRider.myTracker.mySplineMove.SetPath(nextTrack.GetComponent<Track>().pathmanager);
							tmpRider.myTracker.mySplineMove.ChangeSpeed(fBaseSpeed * RandomGenerator.getRandomRange(0.05f, 0.1f));
							tmpRider.myTracker.gameObject.SetActive(true);
							tmpRider.myAnimation.SetHandStuff(true);
							if (tmpRider.myAnimation.hasAnim("Anim_Marche_Ski"))
							{
								tmpRider.myAnimation.PlayAnim("Anim_Marche_Ski", false);
							}
							else if (tmpRider.myAnimation.hasAnim("Anim_Marche_Snow"))
							{
								tmpRider.myAnimation.PlayAnim("Anim_Marche_Snow", false);
							}
							tmpRider.isBornToKill = true;
							tmpRider.switchState(C.RIDER_CLIMBING);
							tmpRider.iSpecialId = 3;
							return true;
						}
						break;
				}
			}
		}
		return false;
	}
	#endregion

	#region RIDER MANAGEMENT
	/// <summary>
	/// Removes the active riders whose track is currentTrack; reachBeginTrack calls it before
	/// switching tracks.
	/// </summary>
	public void clearRidersForTrack()
	{
		for (int a = 0; a < instance.arrLevelRiders.Count; a++)
		{
			if (instance.arrLevelRiders[a].activeSelf && instance.arrLevelRiders[a].GetComponent<TrackerRider>().myRider.currentTrack == currentTrack.GetComponent<Track>())
			{
				instance.arrLevelRiders[a].GetComponent<TrackerRider>().myRider.DestroyRider();
			}
		}
	}

	/// <summary>
	/// Without _force, only riders in the RIDING or ZOMBIE state are removed.
	/// </summary>
	public void clearRiders(bool _force = false)
	{
		for (int a = 0; a < instance.arrLevelRiders.Count; a++)
		{
			if (instance.arrLevelRiders[a].activeSelf)
			{
				if (instance.arrLevelRiders[a].GetComponent<TrackerRider>().myRider.isInState(C.RIDER_RIDING) || instance.arrLevelRiders[a].GetComponent<TrackerRider>().myRider.isInState(C.RIDER_ZOMBIE) || _force)
				{
					instance.arrLevelRiders[a].GetComponent<TrackerRider>().myRider.DestroyRider();
				}
			}
		}
	}
	#endregion

	#region MODULE
	/// <summary>
	/// Appends one -1 per track, then puts modules on even indexes (draw times 2), drawing again
	/// whenever the index is taken. If the module count reaches half the track count, it logs and
	/// leaves every entry at -1.
	/// </summary>
	public void randomizeModuleLocations()
	{
		for (int a = 0; a < iTrackCount; a++)
		{
			arrModuleLocations.Add(-1);
		}

		tmpInt = iModuleCount;
		if (tmpInt >= arrModuleLocations.Count / 2)
		{
			Debug.Log("Trop de module");
			return;
		}
		while (tmpInt > 0)
		{
			tmpInt2 = RandomGenerator.getPseudoRandomRange(0, (arrModuleLocations.Count / 2) - 1);
			if (arrModuleLocations[tmpInt2 * 2] == -1)
			{
				// If getAModule has no stock left it returns -1; the entry stays empty but still
				// counts toward the total.
				arrModuleLocations[tmpInt2 * 2] = getAModule();
				tmpInt--;
			}
		}
	}

	/// <summary>
	/// Hands out module ids in pool order: the first module with count left loses one from its
	/// count and its id is returned.
	/// </summary>
	public int getAModule()
	{
		for (int a = 0; a < arrLevelModules.Count; a++)
		{
			if (arrLevelModules[a].GetComponent<Module>().count > 0)
			{
				arrLevelModules[a].GetComponent<Module>().count--;
				return arrLevelModules[a].GetComponent<Module>().id;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the first pooled module with this id, or null.
	/// </summary>
	public GameObject getModuleWithID(int id)
	{
		for (int a = 0; a < arrLevelModules.Count; a++)
		{
			if (arrLevelModules[a].GetComponent<Module>().id == id)
			{
				return arrLevelModules[a];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the track id that this module needs, or 0 if no module has that id.
	/// </summary>
	public int getTrackIDForModuleWithID(int id)
	{
		for (int a = 0; a < arrLevelModules.Count; a++)
		{
			if (arrLevelModules[a].GetComponent<Module>().id == id)
			{
				return arrLevelModules[a].GetComponent<Module>().trackNeeded;
			}
		}
		return 0;
	}

	/// <summary>
	/// Clears the track's module reference, then empties every module slot. Reparenting a child to
	/// the pool lowers childCount, which is what ends the while loop.
	/// </summary>
	public void removeModule()
	{
		currentTrack.GetComponent<Track>().currentModule = null;
		if (currentTrack.GetComponent<Track>().moduleslots == null)
		{
			return;
		}

		for (int a = 0; a < currentTrack.GetComponent<Track>().moduleslots.slots.Length; a++)
		{
			while (currentTrack.GetComponent<Track>().moduleslots.slots[a].childCount > 0)
			{
				// The module's riders are removed before it is deactivated.
				currentTrack.GetComponent<Track>().moduleslots.slots[a].GetChild(0).GetComponent<Module>().removeRiders();
				currentTrack.GetComponent<Track>().moduleslots.slots[a].GetChild(0).gameObject.SetActive(false);
				currentTrack.GetComponent<Track>().moduleslots.slots[a].GetChild(0).parent = instance.pool;
			}
		}
	}

	/// <summary>
	/// Shows the spotted module's name with one of two randomly chosen wordings. The singular form
	/// is used for one remaining module, the plural for more, and a closing message at zero. It
	/// reads iModuleNotSpottedCount as it is and does not change it.
	/// </summary>
	public void displayModuleLeft(string _name)
	{
		if (iModuleNotSpottedCount == 1)
		{
			Singleton<PanelTop>.Get.ShowMessage("Module repéré : " + _name + " !\n" + ((RandomGenerator.getRandomRange(0, 2) == 0) ? "Encore " : "Plus que ") + " " + iModuleNotSpottedCount + " module à repérer", false, 0.8f);
		}
		else if (iModuleNotSpottedCount > 1)
		{
			Singleton<PanelTop>.Get.ShowMessage("Module repéré : " + _name + " !\n" + ((RandomGenerator.getRandomRange(0, 2) == 0) ? "Encore " : "Plus que ") + " " + iModuleNotSpottedCount + " modules à repérer", false, 0.8f);
		}
		else
		{
			Singleton<PanelTop>.Get.ShowMessage("Module repéré : " + _name + " !\nBravo, c'était le dernier !", false, 0.8f);
		}
	}

	/// <summary>
	/// Runs 1 s after prepareLevel. It also sets player particles from the performance flag, and
	/// shows nothing when every module is already spotted.
	/// </summary>
	public void displayModuleCount()
	{
		Player.instance.SetParticles(!hasShittyPerf);

		if (iModuleNotSpottedCount == 1)
		{
			Singleton<PanelTop>.Get.ShowMessage(iModuleNotSpottedCount + " module à repérer", false, 0.8f);
		}
		else if (iModuleNotSpottedCount > 1)
		{
			Singleton<PanelTop>.Get.ShowMessage(iModuleNotSpottedCount + " modules à repérer", false, 0.8f);
		}
	}
	#endregion

	#region EVENT
	/// <summary>
	/// Like the module plan, but events go on odd indexes (2k + 1), so a track never has both a
	/// planned module and a planned event.
	/// </summary>
	public void randomizeEventLocations()
	{
		for (int a = 0; a < iTrackCount; a++)
		{
			arrEventLocations.Add(-1);
		}

		tmpInt = iEventCount;
		if (tmpInt >= arrEventLocations.Count / 2)
		{
			Debug.Log("Trop d'event");
			return;
		}
		while (tmpInt > 0)
		{
			tmpInt2 = RandomGenerator.getPseudoRandomRange(0, (arrEventLocations.Count / 2) - 1);
			if (arrEventLocations[(tmpInt2 * 2) + 1] == -1)
			{
				arrEventLocations[(tmpInt2 * 2) + 1] = getAEvent();
				tmpInt--;
			}
		}
	}

	/// <summary>
	/// Walks the event pool in order. Each event with count left loses one from its count and is
	/// kept if a roll of 0 to 100 is at or below its chance. If no event passes, 99 is returned,
	/// which reserves the slot with no event.
	/// </summary>
	public int getAEvent()
	{
		for (int a = 0; a < arrLevelEvents.Count; a++)
		{
			if (arrLevelEvents[a].GetComponent<EventModule>().count > 0)
			{
				arrLevelEvents[a].GetComponent<EventModule>().count--;
				if (RandomGenerator.getRandomRange(0, 100) <= arrLevelEvents[a].GetComponent<EventModule>().chance)
				{
					return arrLevelEvents[a].GetComponent<EventModule>().id;
				}
			}
		}
		return 99;
	}

	/// <summary>
	/// Returns the first pooled event with this id, or null.
	/// </summary>
	public GameObject getEventWithID(int id)
	{
		for (int a = 0; a < arrLevelEvents.Count; a++)
		{
			if (arrLevelEvents[a].GetComponent<EventModule>().id == id)
			{
				return arrLevelEvents[a];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the track id that this event needs, or 0 when no event has that id, as with the
	/// reserved 99.
	/// </summary>
	public int getTrackIDForEventWithID(int id)
	{
		for (int a = 0; a < arrLevelEvents.Count; a++)
		{
			if (arrLevelEvents[a].GetComponent<EventModule>().id == id)
			{
				return arrLevelEvents[a].GetComponent<EventModule>().trackNeeded;
			}
		}
		return 0;
	}

	public void removeEvent()
	{
		currentTrack.GetComponent<Track>().currentEvent = null;
		for (int a = 0; a < currentTrack.GetComponent<Track>().eventslots.slots.Length; a++)
		{
			while (currentTrack.GetComponent<Track>().eventslots.slots[a].childCount > 0)
			{
				currentTrack.GetComponent<Track>().eventslots.slots[a].GetChild(0).gameObject.SetActive(false);
				currentTrack.GetComponent<Track>().eventslots.slots[a].GetChild(0).parent = instance.pool;
			}
		}
	}
	#endregion

	#region DECOR
	/// <summary>
	/// Fills every decor slot of the given track.
	/// </summary>
	public void getDecorsForTrack(Track _track)
	{
		if (_track.decorslots.slots.Length > 0)
		{
			for (int a = 0; a < _track.decorslots.slots.Length; a++)
			{
				getDecor(_track.decorslots.slots[a]);
			}
		}
	}

	public void getDecor(Transform _slot)
	{
		// Low performance keeps a third of the slot's count, rounded down by integer division: 10
		// becomes 3.
		int decorCount =  (instance.hasShittyPerf ? _slot.GetComponent<DecorGenerator>()._decorcount / 3 : _slot.GetComponent<DecorGenerator>()._decorcount);
		for (int a = 0; a < decorCount; a++)
		{
			// Each attempt draws a random decor object. An object that is already active is
			// skipped, so fewer than decorCount may be placed.
			tmpGameObject = arrLevelDecors[RandomGenerator.getPseudoRandomRange(0, arrLevelDecors.Count)];
			if (!tmpGameObject.activeSelf)
			{
				tmpGameObject.SetActive(true);
				tmpGameObject.transform.parent = _slot;
				tmpGameObject.transform.localPosition = _slot.GetComponent<DecorGenerator>().getRandomPoint();
				// A sphere of radius 1 is cast downward from a random point in the slot. The decor
				// lands where it hits unless the hit is tagged Decor or Generator or nothing is
				// hit; in those cases it goes back to the pool.
				if (Physics.SphereCast(tmpGameObject.transform.position, 1.0f, -Vector3.up, out hit))
				{
					if (hit.transform.tag != "Decor" && hit.transform.tag != "Generator")
					{
						tmpGameObject.transform.position = hit.point;
					}
					else
					{
						tmpGameObject.SetActive(false);
						tmpGameObject.transform.parent = instance.pool;
					}
				}
				else
				{
					tmpGameObject.SetActive(false);
					tmpGameObject.transform.parent = instance.pool;
				}
			}
		}
	}

	/// <summary>
	/// Returns all decor under the current track's decor slots to the pool.
	/// </summary>
	public void removeDecor()
	{
		for (int a = 0; a < currentTrack.GetComponent<Track>().decorslots.slots.Length; a++)
		{
			while (currentTrack.GetComponent<Track>().decorslots.slots[a].childCount > 0)
			{
				currentTrack.GetComponent<Track>().decorslots.slots[a].GetChild(0).gameObject.SetActive(false);
				currentTrack.GetComponent<Track>().decorslots.slots[a].GetChild(0).parent = instance.pool;
			}
		}
	}
	#endregion

	#region OBSTACLE
	/// <summary>
	/// Tries to place one obstacle in each obstacle slot.
	/// </summary>
	public void getObstaclesForTrack(Track _track)
	{
		if (_track.obstacleslots.slots.Length > 0)
		{
			for (int a = 0; a < _track.obstacleslots.slots.Length; a++)
			{
				getObstacle(_track.obstacleslots.slots[a]);
			}
		}
	}

	/// <summary>
	/// Draws a random pooled obstacle and places nothing if that one is already active.
	/// </summary>
	public void getObstacle(Transform _slot)
	{
		tmpGameObject = arrLevelObstacles[RandomGenerator.getPseudoRandomRange(0, arrLevelObstacles.Count)];
		if (!tmpGameObject.activeSelf)
		{
			tmpGameObject.SetActive(true);
			tmpGameObject.transform.parent = _slot;
			tmpGameObject.transform.localPosition = new Vector3(0, 0, 0);
			// Half the time the obstacle goes on an edge lane (0 or 4); otherwise the lane comes
			// from a draw between 1 and 4.
			if (RandomGenerator.getPseudoRandomRange(0, 2) == 0)
			{
				tmpGameObject.transform.GetComponent<Obstacle>().iLane = RandomGenerator.getPseudoRandomRange(0, 2) * 4;
			}
			else
			{
				tmpGameObject.transform.GetComponent<Obstacle>().iLane = RandomGenerator.getPseudoRandomRange(1, 4);
			}
			// The world-space x offset is (-8 + lane × 4) × scale: lane 0 gives -8, lane 2 gives 0
			// and lane 4 gives +8. World space keeps it from being mirrored with the track.
			tmpGameObject.transform.Translate(new Vector3((-8 + (tmpGameObject.transform.GetComponent<Obstacle>().iLane * 4)) * instance.fScaleMod, 0, 0), Space.World);
		}
	}

	/// <summary>
	/// Returns every obstacle under the current track's obstacle slots to the pool.
	/// </summary>
	public void removeObstacle()
	{
		for (int a = 0; a < currentTrack.GetComponent<Track>().obstacleslots.slots.Length; a++)
		{
			while (currentTrack.GetComponent<Track>().obstacleslots.slots[a].childCount > 0)
			{
				currentTrack.GetComponent<Track>().obstacleslots.slots[a].GetChild(0).gameObject.SetActive(false);
				currentTrack.GetComponent<Track>().obstacleslots.slots[a].GetChild(0).parent = instance.pool;
			}
		}
	}
	#endregion

	#region COLLECTABLE
	/// <summary>
	/// The saved collectable count is taken from the level data when it is not positive. It is
	/// capped at six per track, not counting two tracks or any module tracks.
	/// </summary>
	public void randomizeCollectableLocations()
	{
		for (int a = 0; a < iTrackCount; a++)
		{
			arrCollectableLocations.Add(0);
		}

		if (SaveManager.getCollectableCount(idLevel) <= 0)
		{
			SaveManager.setCollectableCount(idLevel, lstLevel[idLevel].collectableCount);
		}

		int collectableCount = SaveManager.getCollectableCount(idLevel);
		// Example: 10 tracks and 3 modules leave 5 usable tracks, so the limit is 30. A saved
		// count of 40 gives 40 / 6 = 6, which is more than 5, so the count becomes 30.
		if (collectableCount / 6 > arrCollectableLocations.Count - 2 - iModuleCount)
		{
			collectableCount = (arrCollectableLocations.Count - 2 - iModuleCount) * 6;
			Debug.Log("Trop de collectable, met la valeur à = " + collectableCount);
		}

		int failCount = 0;
		while (collectableCount > 0)
		{
			if (failCount < 100)
			{
				// Random phase: draws an index from 1 up to Count - 1 and adds one collectable if
				// that track has fewer than six and no planned module.
				tmpInt2 = RandomGenerator.getRandomRange(1, arrCollectableLocations.Count - 1);
				if (arrCollectableLocations[tmpInt2] < 6 && arrModuleLocations[tmpInt2] == -1)
				{
					arrCollectableLocations[tmpInt2]++;
					collectableCount--;
				}
				else
				{
					failCount++;
					// Each failure sets the index to 0, so after 100 failures the walk below
					// starts at index 0.
					tmpInt2 = 0;
				}
			}
			else
			{
				// Walk phase: fills the current index until it holds six or has a module, then
				// moves on. It stops once it passes the last track, even if collectables remain.
				if (arrCollectableLocations[tmpInt2] < 6 && arrModuleLocations[tmpInt2] == -1)
				{
					arrCollectableLocations[tmpInt2]++;
					collectableCount--;
				}
				else
				{
					tmpInt2++;
				}
				if (tmpInt2 >= arrCollectableLocations.Count)
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// Maps the planned count for the index to fixed slot patterns. Counts 2, 5 and 6 need at least
	/// six slots. For count 3, every branch of the draw uses slots 0 to 2.
	/// </summary>
	public void getCollectablesForTrack(Track _track)
	{
		if (_track.collectableslots.slots.Length > 0)
		{
			switch (arrCollectableLocations[iCurrentTrack])
			{
				case 1:
					getCollectable(_track.collectableslots.slots[3], 1);
					break;
				case 2:
				if (RandomGenerator.getRandomRange(0, 2) == 0)
				{
						getCollectable(_track.collectableslots.slots[4], 1);
						getCollectable(_track.collectableslots.slots[5], 1);
				}
				else
				{
						getCollectable(_track.collectableslots.slots[0], 1);
						getCollectable(_track.collectableslots.slots[1], 1);
				}
					break;
				case 3:
				switch (RandomGenerator.getRandomRange(0, 3))
				{
					case 0:
						getCollectable(_track.collectableslots.slots[0], 1);
						getCollectable(_track.collectableslots.slots[1], 1);
						getCollectable(_track.collectableslots.slots[2], 1);
						break;
					case 1:
						getCollectable(_track.collectableslots.slots[0], 1);
						getCollectable(_track.collectableslots.slots[1], 1);
						getCollectable(_track.collectableslots.slots[2], 1);
						break;
					case 2:
						getCollectable(_track.collectableslots.slots[0], 1);
						getCollectable(_track.collectableslots.slots[1], 1);
						getCollectable(_track.collectableslots.slots[2], 1);
						break;
				}
					break;
				case 4:
					getCollectable(_track.collectableslots.slots[1], 1);
					getCollectable(_track.collectableslots.slots[2], 1);
					getCollectable(_track.collectableslots.slots[3], 1);
					getCollectable(_track.collectableslots.slots[4], 1);
					break;
				case 5:
					getCollectable(_track.collectableslots.slots[0], 1);
					getCollectable(_track.collectableslots.slots[1], 1);
					getCollectable(_track.collectableslots.slots[2], 1);
					getCollectable(_track.collectableslots.slots[3], 1);
					getCollectable(_track.collectableslots.slots[4], 1);
					break;
				case 6:
					getCollectable(_track.collectableslots.slots[0], 1);
					getCollectable(_track.collectableslots.slots[1], 1);
					getCollectable(_track.collectableslots.slots[2], 1);
					getCollectable(_track.collectableslots.slots[3], 1);
					getCollectable(_track.collectableslots.slots[4], 1);
					getCollectable(_track.collectableslots.slots[5], 1);
					break;
			}
		}
	}

	/// <summary>
	/// Uses the first inactive collectable and does nothing if none is free. It places the
	/// collectable in the slot, offset to iLaneLastCollectable's lane with the same world-space
	/// formula as obstacles.
	/// </summary>
	public void getCollectable(Transform _slot, int collectableValue)
	{
		for (int a = 0; a < arrLevelCollectables.Count; a++)
		{
			if (!arrLevelCollectables[a].activeSelf)
			{
				tmpGameObject = arrLevelCollectables[a];
				tmpGameObject.transform.parent = _slot;
				tmpGameObject.transform.localPosition = new Vector3(0, 0, 0);
				tmpGameObject.transform.Translate(new Vector3((-8 + (iLaneLastCollectable * 4)) * instance.fScaleMod, 0, 0), Space.World);
				tmpGameObject.SetActive(true);
				// Moves the lane for the next one: a draw of 0 moves it down only from 2 or above,
				// a draw of 2 moves it up only from 2 or below, and a draw of 1 keeps it. This
				// keeps the lane between 1 and 3.
				switch (RandomGenerator.getRandomRange(0, 3))
				{
					case 0:
						if (iLaneLastCollectable >= 2)
						{
							iLaneLastCollectable--;
						}
						break;
					case 2:
						if (iLaneLastCollectable <= 2)
						{
							iLaneLastCollectable++;
						}
						break;
				}
				return;
			}
		}
	}

	/// <summary>
	/// Returns every collectable under the current track's collectable slots to the pool.
	/// </summary>
	public void removeCollectable()
	{
		for (int a = 0; a < currentTrack.GetComponent<Track>().collectableslots.slots.Length; a++)
		{
			while (currentTrack.GetComponent<Track>().collectableslots.slots[a].childCount > 0)
			{
				currentTrack.GetComponent<Track>().collectableslots.slots[a].GetChild(0).gameObject.SetActive(false);
				currentTrack.GetComponent<Track>().collectableslots.slots[a].GetChild(0).parent = instance.pool;
			}
		}
	}
	#endregion
}
