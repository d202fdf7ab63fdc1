// The level scene (GameManager.levelName): LevelManager with its six levels and their placeholder
// prefabs (tracks 99, 0, 1 and 2; the modules: a jump, a rail, a box, a whoops and a banked turn;
// events 0 and 1, a rider, an obstacle, a decor, the collectable), the tracker, container and
// player, the HUD and the sequence rig. Tracks are flat, 100 units long along z; lane x is
// -8 + 4 * lane. Art is blank.
using System.Collections.Generic;
using System.Linq;
using SWS;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
	/// <summary>
	/// Track length along z: each track's Top point and last path waypoint sit here, and the ground
	/// box is centred at half of it. With 100, the ground spans z -5 to 105.
	/// </summary>
	const float TrackLength = 100f;

	/// <summary>The level scene.</summary>
	public static void Level()
	{
		// The pool's transform goes to the LevelManager further down.
		Transform pool = Go("Pool").transform;
		// The tracker is created before Rig, because Rig wires the tracker's own fields and
		// parents the container, the player and the ride camera under it.
		Tracker tracker = Add<Tracker>("Tracker", null);
		Player player = Rig(tracker);

		// Each track prefab is built once, and the same object is shared by the track lists of all
		// six levels.
		GameObject track99 = Track(99), track0 = Track(0), track1 = Track(1), track2 = Track(2);
		// As with the tracks, each module prefab is built once. The tuples in the table below hold
		// these same objects.
		GameObject jump = Module(), rail = Rail(), box = BoxModule(), whoops = Whoops(), virage = Virage();
		GameObject event0 = Event(0), event1 = Event(1), rider = Rider(), obstacle = Obstacle(), decor = Decor();
		// The modules of each level, (prefab, count): the jump alone on the first two, the other
		// four types on level 2, and mixes of all five on the harder ones.
		(GameObject module, int count)[][] modules =
		{
			new[] { (jump, 1) },
			new[] { (jump, 2) },
			new[] { (rail, 1), (box, 1), (whoops, 1), (virage, 1) },
			new[] { (jump, 1), (rail, 1), (box, 1), (whoops, 1) },
			new[] { (jump, 1), (rail, 1), (box, 1), (whoops, 1), (virage, 1) },
			new[] { (jump, 2), (rail, 1), (box, 1), (whoops, 1), (virage, 1) }
		};
		// The collectable prefab goes in under this key, not into any level's lists the way the
		// other prefabs do.
		Resources.Add("Collectable/Collectable_Medium", Collectable());

		LevelManager manager = Add<LevelManager>("LevelManager", null);
		manager.pool = pool;
		// Six levels: the trackcount table, the modules table and the per-level arrays of the QTE
		// panels all need six entries each.
		manager.lstLevel = new ListLevel[6];
		for (int i = 0; i < 6; i++)
		{
			// Values per level index i. For i = 3: trackcount 11, speedMod 1.3, collectableCount
			// 16. For i = 5: 14 (the table skips 13), 1.5 and 20.
			ListLevel level = manager.lstLevel[i] = new ListLevel
			{
				id = i,
				trackcount = new[] { 8, 9, 10, 11, 12, 14 }[i],
				speedMod = 1f + 0.1f * i,
				collectableCount = 10 + 2 * i
			};
			// Every level gets the same four track entries: 99 and 0 once each, 1 three times and
			// 2 once. Track 2 is the one built with the brake-end and end-camera calls.
			level.tracks.Add(new TrackParameter { _object = track99, _count = 1 });
			level.tracks.Add(new TrackParameter { _object = track0, _count = 1 });
			level.tracks.Add(new TrackParameter { _object = track1, _count = 3 });
			level.tracks.Add(new TrackParameter { _object = track2, _count = 1 });
			// Copies row i of the modules table. For level 5 that adds the jump with count 2, then
			// rail, box, whoops and banked turn with count 1 each.
			foreach ((GameObject module, int count) in modules[i]) level.modules.Add(new ModuleParameter { _object = module, _count = count });
			// Both events are listed at chance 100 on every level.
			level.events.Add(new EventParameter { _object = event0, _count = 1, _chance = 100 });
			level.events.Add(new EventParameter { _object = event1, _count = 1, _chance = 100 });
			// Riders, obstacles and decors use the same counts on every level. Only tracks,
			// modules and the numbers set above vary.
			level.riders.Add(new RiderParameter { _object = rider, _count = 6 });
			level.obstacles.Add(new ObstacleParameter { _object = obstacle, _count = 3 });
			level.decors.Add(new DecorParameter { _object = decor, _count = 8 });
		}

		Hud();
		SceneManager scenes = Add<SceneManager>("SceneManager", null);
		// scenePhoto is an empty child. sceneSequence takes the transform of the rig that Sequence
		// returns.
		scenes.scenePhoto = Go("ScenePhoto", scenes.transform).transform;
		scenes.sceneSequence = Sequence(scenes.transform).transform;
	}

	// ---- the player ----

	static Player Rig(Tracker tracker)
	{
		// Like the player and the riders, the tracker caches its own transform and gets a fresh
		// splineMove on its own object.
		tracker.myTransform = tracker.transform;
		tracker.mySplineMove = tracker.gameObject.AddComponent<splineMove>();
		// The speed-ray particles hang under the tracker, with the active flag false.
		tracker.speedRay = Add<ParticleSystem>("SpeedRay", tracker.transform, false);
		// Hierarchy: Tracker, then Container, then Player. Moving the tracker carries the whole
		// rig.
		Container container = Add<Container>("Container", tracker.transform);
		Player player = Add<Player>("Player", container.transform);
		// The 0.3 lift matches the y offset that P adds to every module path point.
		player.transform.localPosition = new Vector3(0, 0.3f, 0);
		player.myTransform = player.transform;
		player.mySplineMove = player.gameObject.AddComponent<splineMove>();
		player.myAnimation = Body("Body", player.transform);
		// A 1 x 2 x 1 collider, the same size as a rider's box.
		BoxCollider collider = player.gameObject.AddComponent<BoxCollider>();
		collider.size = new Vector3(1, 2, 1);
		player.myCollider = collider;
		// The Rigidbody is added with default settings.
		player.gameObject.AddComponent<Rigidbody>();
		player.ParticleSnow = Add<ParticleSystem>("ParticleSnow", player.transform);
		player.ParticleQTE = Add<ParticleSystem>("ParticleQTE", player.transform);
		player.ParticleRide = Add<ParticleSystem>("ParticleRide", player.transform);
		player.ParticleRide2 = Add<ParticleSystem>("ParticleRide2", player.transform);
		player.Snowdrop = Add<ParticleSystem>("Snowdrop", player.transform);
		player.Trail1 = Add<TrailRenderer>("Trail1", player.transform);
		player.Trail2 = Add<TrailRenderer>("Trail2", player.transform);

		// The ride camera hangs under the tracker, 3 up and 6 behind, not under the player.
		// CameraRide is pointed at the container, so it follows the container's moves within the
		// tracker.
		player.camRide = Add<Camera>("CamRide", tracker.transform);
		player.camRide.transform.localPosition = new Vector3(0, 3, -6);
		CameraRide ride = player.camRide.gameObject.AddComponent<CameraRide>();
		ride.myTransform = ride.transform;
		ride.playerTransform = container.transform;
		// The skybox that the tracker holds is on the ride camera.
		tracker.mySkybox = player.camRide.gameObject.AddComponent<Skybox>();
		// The module camera has no parent and its active flag is false. Its CameraModule
		// references the player's transform, not the tracker's.
		player.camModule = Add<Camera>("CamModule", null, false);
		CameraModule camModule = player.camModule.gameObject.AddComponent<CameraModule>();
		camModule.refPlayerTransform = player.transform;
		camModule.myTransform = camModule.transform;
		camModule.myCam = player.camModule;
		// The QTE backdrop root has its active flag false. Its FondQTE gets the "Fond" child as
		// its transform.
		player.sequenceQTE = Go("SequenceQTE", null, false);
		player.sequenceQTE.AddComponent<FondQTE>()._transform = Go("Fond", player.sequenceQTE.transform).transform;
		return player;
	}

	// ---- prefabs ----

	static Transform Point(string name, Transform parent, float x, float y, float z)
	{
		// Sets the position in the parent's local space. Every slot, waypoint and track end is
		// placed this way.
		Transform t = Go(name, parent).transform;
		t.localPosition = new Vector3(x, y, z);
		return t;
	}

	/// <summary>
	/// Sets the tag on the given object itself. Passing a module's root therefore retags the root,
	/// as ModuleBase does with "Decor".
	/// </summary>
	static BoxCollider Box(GameObject go, string tag, Vector3 center, Vector3 size)
	{
		go.tag = tag;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		return box;
	}

	/// <summary>A path along the given local points; each call (waypoint, method, argument) is a persistent call of that waypoint's WaypointsEvents entry.</summary>
	static PathManager Path(string name, Transform parent, Vector3[] points, params (int waypoint, string method, object argument)[] calls)
	{
		// One child "WP0", "WP1" and so on per point, plus one ListEvent per point. A call's
		// waypoint index must be below points.Length, or the array index throws.
		PathManager path = Add<PathManager>(name, parent);
		path.waypoints = new Transform[points.Length];
		for (int i = 0; i < points.Length; i++) path.waypoints[i] = Point("WP" + i, path.transform, points[i].x, points[i].y, points[i].z);
		WaypointsEvents events = path.gameObject.AddComponent<WaypointsEvents>();
		events.waypoints = new ListEvent[points.Length];
		for (int i = 0; i < points.Length; i++) events.waypoints[i] = new ListEvent();
		// Each call targets the path's own WaypointsEvents. Calls go in in the order given, so
		// several calls on one waypoint keep their listed order, for example Elan's end followed
		// by its three results.
		foreach ((int waypoint, string method, object argument) in calls) events.waypoints[waypoint].events.AddPersistentCall(events, method, argument);
		return path;
	}

	/// <summary>
	/// Returns the child points, not the root. Each child is named after the root plus its index,
	/// for example ModuleSlot0 to ModuleSlot2.
	/// </summary>
	static Transform[] Slots(string name, Transform parent, params Vector3[] places)
	{
		Transform root = Go(name, parent).transform;
		Transform[] slots = new Transform[places.Length];
		for (int i = 0; i < places.Length; i++) slots[i] = Point(name + i, root, places[i].x, places[i].y, places[i].z);
		return slots;
	}

	/// <summary>
	/// Builds a track prefab: its end points, its path with begin and end handlers, the ground, and
	/// the module, decor, event, obstacle and collectable slots.
	/// </summary>
	static GameObject Track(int id)
	{
		Track track = Add<Track>("Track_" + id, null);
		Transform t = track.transform;
		track.id = id;
		track.bottom = Point("Bottom", t, 0, 0, 0);
		track.top = Point("Top", t, 0, 0, TrackLength);
		// The base calls: begin at waypoint 0 (z 4) and end at waypoint 2 (z 100).
		List<(int, string, object)> calls = new List<(int, string, object)> { (0, "VNTTrackBegin", null), (2, "VNTTrackEnd", null) };
		// Only track 2 gets an end camera and the two extra calls. Both go on waypoint 1 (z 50).
		if (id == 2)
		{
			Camera end = Add<Camera>("EndCamera", t, false);
			end.transform.localPosition = new Vector3(6, 4, 70);
			end.gameObject.AddComponent<CamFollow>();
			// Inserting at 1 and 2 keeps the list ordered as Begin, BrakeEnd, SetCamera, End. The
			// end camera is passed as SetCamera's argument.
			calls.Insert(1, (1, "VNTBrakeEnd", null));
			calls.Insert(2, (1, "VNTTrackSetCamera", end));
		}
		// Three waypoints at z 4, 50 and 100 along the centre line.
		track.pathmanager = Path("Path", t, new[] { new Vector3(0, 0, 4), new Vector3(0, 0, TrackLength / 2), new Vector3(0, 0, TrackLength) }, calls.ToArray());
		// The middle waypoint (z 50) marks the end of the module area. It comes before the module
		// slots at z 60.
		track.waypointEndModule = track.pathmanager.waypoints[1];
		// The top face is at y 0, since the box is centred at -5 with a height of 10. It is 60
		// wide and spans z -5 to 105.
		Box(Go("Ground", t), "Untagged", new Vector3(0, -5, TrackLength / 2), new Vector3(60, 10, TrackLength + 10));

		track.moduleslots = Add<ModuleSlots>("ModuleSlots", t);
		// Lanes 1 to 3 at x -4, 0 and 4, all at z 60. For example, iLane 1 gives -8 + 4 * 1 = -4.
		track.moduleslots.slots = Slots("ModuleSlot", track.moduleslots.transform, new Vector3(-4, 0, 60), new Vector3(0, 0, 60), new Vector3(4, 0, 60));
		for (int i = 0; i < 3; i++) track.moduleslots.slots[i].gameObject.AddComponent<ModuleSlot>().iLane = i + 1;
		track.decorslots = Add<DecorSlots>("DecorSlots", t);
		// Two decor slots, one on each side at x -18 and 18, raised 5 at mid-track.
		track.decorslots.slots = Slots("DecorSlot", track.decorslots.transform, new Vector3(-18, 5, 50), new Vector3(18, 5, 50));
		foreach (Transform slot in track.decorslots.slots)
		{
			slot.gameObject.AddComponent<DecorGenerator>()._decorcount = 3;
			// Each decor slot's "Generator" box is 6 x 2 x 80 around the slot, so it covers z 10
			// to 90 of the track.
			Box(slot.gameObject, "Generator", Vector3.zero, new Vector3(6, 2, 80));
		}
		track.eventslots = Add<EventSlots>("EventSlots", t);
		// One event slot at z 55 and one obstacle slot at z 75, both on the centre lane.
		track.eventslots.slots = Slots("EventSlot", track.eventslots.transform, new Vector3(0, 0, 55));
		track.obstacleslots = Add<ObstacleSlots>("ObstacleSlots", t);
		track.obstacleslots.slots = Slots("ObstacleSlot", track.obstacleslots.transform, new Vector3(0, 0, 75));
		// The collectable slots are held in an ObstacleSlots component: six points 0.5 up, from z
		// 15 to 65 every 10.
		track.collectableslots = Add<ObstacleSlots>("CollectableSlots", t);
		track.collectableslots.slots = Slots("CollectableSlot", track.collectableslots.transform,
			new Vector3(0, 0.5f, 15), new Vector3(0, 0.5f, 25), new Vector3(0, 0.5f, 35), new Vector3(0, 0.5f, 45), new Vector3(0, 0.5f, 55), new Vector3(0, 0.5f, 65));
		// PanneauExpert is built with its active flag false.
		track.PanneauExpert = Go("PanneauExpert", t, false);
		track.plancheDecor = Add<PlancheDecor>("PlancheDecor", t);
		track.plancheDecor.rdrLeft = Add<MeshRenderer>("Left", track.plancheDecor.transform);
		track.plancheDecor.rdrLeft2 = Add<MeshRenderer>("Left2", track.plancheDecor.transform);
		track.plancheDecor.rdrRight = Add<MeshRenderer>("Right", track.plancheDecor.transform);
		track.plancheDecor.matMountain = new Material { name = "Mountain" };
		track.plancheDecor.matSnow = new Material { name = "Snow" };
		return Engine.Prefab(track.gameObject);
	}

	/// <summary>What every module has, as the jump has it: the solid body, the spotting trigger 40
	/// units before it, the entry trigger, the stop zone, the flag, the feedbacks, the cameras and
	/// an additional part (hidden).</summary>
	static Module ModuleBase(string name, string strName, int id, int type, float length, bool threeLanes = false)
	{
		// Sets up what every module has. The kinds below add their paths on top of it.
		Module module = Add<Module>(name, null);
		Transform t = module.transform;
		module.id = id;
		module.iType = type;
		// Every module needs one track.
		module.trackNeeded = 1;
		module.fLength = length;
		module.strName = strName;
		module.isTaking3Lanes = threeLanes;
		// A three-lane module is 12 wide, three lanes of 4. The others are 4, one lane.
		float width = threeLanes ? 12 : 4;
		// The solid body, tagged "Decor", spans z 0 to length and y 0 to 2 on the module root.
		Box(module.gameObject, "Decor", new Vector3(0, 1, length / 2), new Vector3(width, 2, length));
		// The spotting trigger is 20 wide and sits 40 units before the module's start.
		Box(Go("TriggerReperage", t), "TriggerReperage", Vector3.zero, new Vector3(20, 4, 2)).transform.localPosition = new Vector3(0, 0, -40);
		// The entry trigger at z -6 is where PathStart's first waypoint lies.
		Box(Go("TriggerModule", t), "TriggerModule", Vector3.zero, new Vector3(width, 4, 1)).transform.localPosition = new Vector3(0, 0, -6);
		// The stop zone at z -3 is the second point of the player's entry path and the first of
		// the riders'.
		module.zoneAttente = Point("ZoneAttente", t, 0, 0, -3);
		ZoneArret zone = module.zoneAttente.gameObject.AddComponent<ZoneArret>();
		zone._renderer = module.zoneAttente.gameObject.AddComponent<MeshRenderer>();
		zone._spottedXS = new Material { name = "SpottedXS" };
		zone._spottedS = new Material { name = "SpottedS" };
		zone._spottedM = new Material { name = "SpottedM" };
		zone._spottedL = new Material { name = "SpottedL" };
		zone._notspotted = new Material { name = "NotSpotted" };

		// The additional part has its active flag false. The banked turn hangs its Banking under
		// it and hides it at the exit.
		module.additionalPart = Go("AdditionalPart", t, false).transform;
		module.drapeau = Add<Drapeau>("Drapeau", t);
		module.drapeau._signal = Go("Signal", module.drapeau.transform);
		module.drapeau._material = new Material { name = "Drapeau" };
		module.drapeau._textureUnSpotted = Blank("FlagUnspotted");
		module.drapeau._textureXS = Blank("FlagXS");
		module.drapeau._textureS = Blank("FlagS");
		module.drapeau._textureM = Blank("FlagM");
		module.drapeau._textureL = Blank("FlagL");
		module.drapeau._textureXL = Blank("FlagXL");
		module.drapeau._textureXXL = Blank("FlagXXL");
		module.feedback1 = Add<Feedback>("Feedback1", t, false).gameObject;
		module.feedback2 = Add<Feedback>("Feedback2", t, false).gameObject;
		module.camReperage = Add<Camera>("CamReperage", t, false);
		// Only the spotting camera gets a controller, given the offset (12, 4, -12).
		module.camReperage.gameObject.AddComponent<CameraReperage>().baseVec3 = new Vector3(12, 4, -12);
		module.camReception = Add<Camera>("CamReception", t, false);
		module.camElan = Add<Camera>("CamElan", t, false);
		return module;
	}

	/// <summary>A run-up band 12 units long from z: red, orange, green, orange, red.</summary>
	static BandeElan Band(string name, Transform parent, float z)
	{
		// Builds the band at the local origin first. The parent offset is applied at the end, per
		// the comment below.
		BandeElan band = Add<BandeElan>(name, parent);
		// The cursor starts at the band's own origin.
		band.cursor = Point("Cursor", band.transform, 0, 0, 0);
		(string tag, float from, float to, bool tooEarly)[] zones = { ("BandeRouge", 0, 3, true), ("BandeOrange", 3, 5, true), ("BandeVerte", 5, 7, false), ("BandeOrange", 7, 9, false), ("BandeRouge", 9, 12, false) };
		List<MeshRenderer> bands = new List<MeshRenderer>();
		foreach ((string tag, float from, float to, bool tooEarly) in zones)
		{
			GameObject zoneBand = Go(tag, band.transform);
			// Each zone box is centred on its span. Green (5 to 7) is centred at 6 and is 2 deep.
			// Red (9 to 12) is centred at 10.5 and is 3 deep.
			Box(zoneBand, tag, new Vector3(0, 0.1f, (from + to) / 2), new Vector3(2, 0.2f, to - from));
			zoneBand.AddComponent<ResultElan>().isTooEarly = tooEarly;
			// Only the non-red zones get renderers, so bande holds three: orange, green and
			// orange, in band order.
			if (tag != "BandeRouge") bands.Add(zoneBand.AddComponent<MeshRenderer>());
		}
		band.bande = bands.ToArray();
		// Moved once its parts are in (a new child keeps its place in the world).
		band.transform.localPosition = new Vector3(0, 0, z);
		return band;
	}

	/// <summary>
	/// The 0.3 lift puts path points at the player's height above the container. P(20, 4) gives (0,
	/// 4.3, 20).
	/// </summary>
	static Vector3 P(float z, float y = 0) { return new Vector3(0, y + 0.3f, z); }

	/// <summary>The entry paths of the player (from the entry trigger through the stop zone) and of
	/// the riders (from the stop zone), both ending in the given handler.</summary>
	static void Entry(Module module, string method, PathManager next)
	{
		// The player's path starts at the entry trigger (z -6). Its handler runs at the last
		// waypoint (index 2, z 0) and gets next as its argument.
		module.pathStart = Path("PathStart", module.transform, new[] { P(-6), P(-3), P(0) }, (2, method, next));
		// The riders' path starts at the stop zone and fires the same handler at its last
		// waypoint, index 1.
		module.pathStartPNJ = Path("PathStartPNJ", module.transform, new[] { P(-3), P(0) }, (1, method, next));
	}

	/// <summary>A run-up over the band: the challenge at its start, the graded result at its end
	/// taking the green, orange or red path.</summary>
	static PathManager Elan(string name, Transform parent, BandeElan band, float z, PathManager green, PathManager orange, PathManager red)
	{
		// Two points 12 apart, the band's full length. Waypoint 0 starts the challenge with the
		// band's object. Waypoint 1 ends it, then lists the three result handlers, one per path.
		return Path(name, parent, new[] { P(z), P(z + 12) }, (0, "VNTModuleQTEElan", band.gameObject), (1, "VNTModuleEndElan", null),
			(1, "VNTModuleTakePath_ResultGreen", green), (1, "VNTModuleTakePath_ResultOrange", orange), (1, "VNTModuleTakePath_ResultRed", red));
	}

	/// <summary>A jump (type 0): the run-up band and its result paths: green (trick challenge),
	/// orange, early and late red.</summary>
	static GameObject Module()
	{
		// A jump 20 long. Its run-up is written out here, not built with Elan, because it needs
		// separate early and late red results.
		Module module = ModuleBase("Module", "Tremplin", 0, C.MODULE_TYPE_JUMP, 20);
		Transform t = module.transform;
		BandeElan band = Band("BandeElan", t, 0);
		module.bandeElan = band.gameObject;

		// The red paths differ only in end (16 or 14) and crash argument, "ElanLate" or
		// "ElanEarly".
		PathManager late = Path("PathRedLate", t, new[] { P(12), P(16) }, (1, "VNTModuleCrash", "ElanLate"));
		PathManager early = Path("PathRedEarly", t, new[] { P(12), P(14) }, (1, "VNTModuleCrash", "ElanEarly"));
		// Orange arcs to y 2 (2.3 with P's lift) and green to 4. Both end at z 30 with
		// VNTModuleEnd(true).
		PathManager orange = Path("PathOrange", t, new[] { P(12), P(20, 2), P(30) }, (2, "VNTModuleEnd", true));
		// PathWin is not reached from the run-up. It goes in as the argument of the trick
		// challenge at green's first waypoint.
		PathManager win = Path("PathWin", t, new[] { P(24), P(30) }, (1, "VNTModuleEnd", true));
		PathManager green = Path("PathGreen", t, new[] { P(12), P(20, 4), P(30) }, (0, "VNTModuleQTETrick", win), (2, "VNTModuleEnd", true));
		PathManager elan = Path("PathElan", t, new[] { P(0), P(12) }, (0, "VNTModuleQTEElan", band.gameObject), (1, "VNTModuleEndElan", null),
			(1, "VNTModuleTakePath_ResultGreen", green), (1, "VNTModuleTakePath_ResultOrange", orange),
			(1, "VNTModuleTakePath_ResultRedEarly", early), (1, "VNTModuleTakePath_ResultRedLate", late));
		// The entry paths end by taking the run-up.
		Entry(module, "VNTModuleTakePath_Elan", elan);
		return Engine.Prefab(module.gameObject);
	}

	/// <summary>A rail (type 1): the run-up band with the trick choice, green and orange onto the
	/// rail, red off it; on green first the trick challenge, whose win plays a slide grab; the grind
	/// challenge along the rail, won at its end, then the landing with the chosen trick (the
	/// recovery) and the exit.</summary>
	static GameObject Rail()
	{
		// A rail 56 long. The rail object sits 1 up at z 30, inside the grind's span (12 to 48).
		Module module = ModuleBase("Module_Rail", "Rail", 1, C.MODULE_TYPE_RAIL, 56);
		Transform t = module.transform;
		BandeElan band = Band("BandeElan", t, 0);
		module.bandeElan = band.gameObject;
		Go("Rail", t).transform.localPosition = new Vector3(0, 1, 30);

		// Built in reverse order (landing, grind, red, green), so each path exists before it is
		// passed as an argument.
		PathManager landing = Path("PathRetablissement", t, new[] { P(48, 1), P(52), P(56) }, (0, "VNTModuleSequenceRetablissement", null), (2, "VNTModuleEnd", true));
		// The grind stays at height 1 from 12 to 48. At its end it fires the win, then takes the
		// landing.
		PathManager grind = Path("PathGrind", t, new[] { P(12, 1), P(48, 1) }, (0, "VNTModuleQTEGrind", null), (1, "VNTModuleQTEGrindWin", null), (1, "VNTModuleTakePath_Retablissement", landing));
		PathManager red = Path("PathRed", t, new[] { P(12), P(14) }, (1, "VNTModuleCrash", "QTEGrind"));
		// The hop onto the rail, where the challenge stops the ride until its win goes on to the grind.
		PathManager green = Path("PathGreen", t, new[] { P(12), P(12, 1) }, (0, "VNTModuleQTETrick", grind));
		// Orange is given the grind path itself, so only green goes through the trick challenge
		// first.
		Entry(module, "VNTModuleTakePath_Elan", Elan("PathElan", t, band, 0, green, grind, red));
		return Engine.Prefab(module.gameObject);
	}

	/// <summary>A box (type 2): the run-up band with the trick choice; green and orange hop onto
	/// the box (on green with the trick challenge, whose win plays a slide grab), whose top starts
	/// with the recovery (the chosen trick on a green run-up), red falls short of it; then the ride
	/// along the top and the exit.</summary>
	static GameObject BoxModule()
	{
		// A box 40 long. Its top is 1.5 up, from z 16 to 34, then it drops to the ground by z 40.
		Module module = ModuleBase("Module_Box", "Box", 2, C.MODULE_TYPE_BOX, 40);
		Transform t = module.transform;
		BandeElan band = Band("BandeElan", t, 0);
		module.bandeElan = band.gameObject;

		PathManager top = Path("PathRetablissement", t, new[] { P(16, 1.5f), P(34, 1.5f), P(40) }, (0, "VNTModuleSequenceRetablissement", null), (2, "VNTModuleEnd", true));
		// The same hop path is given as both the green and the orange result below. Its trick
		// challenge (waypoint 0) gets the top as argument, and waypoint 1 takes the top.
		PathManager hop = Path("PathHop", t, new[] { P(12), P(16, 1.5f) }, (0, "VNTModuleQTETrick", top), (1, "VNTModuleTakePath_Retablissement", top));
		// The crash argument here is "Retablissement".
		PathManager red = Path("PathRed", t, new[] { P(12), P(14) }, (1, "VNTModuleCrash", "Retablissement"));
		Entry(module, "VNTModuleTakePath_Elan", Elan("PathElan", t, band, 0, hop, hop, red));
		return Engine.Prefab(module.gameObject);
	}

	/// <summary>A whoops (type 3) across the three lanes: three bumps, each a run-up band whose
	/// press is graded on the Module buttons, green and orange going on to the next bump, red
	/// falling; then the exit.</summary>
	static GameObject Whoops()
	{
		// A whoops 46 long across three lanes (width 12). The exit path from z 40 to 46 is built
		// first.
		Module module = ModuleBase("Module_Whoops", "Whoops", 3, C.MODULE_TYPE_WHOOPS, 46, true);
		Transform t = module.transform;
		PathManager next = Path("PathExit", t, new[] { P(40), P(46) }, (1, "VNTModuleEnd", true));
		// Counting down lets each run-up be given the path built just before it. The order is
		// exit, PathElan2 (28 to 40), PathElan1 (14 to 26), then PathElan0 (0 to 12). All three
		// results of a band point to the same next path.
		for (int i = 2; i >= 0; i--)
		{
			BandeElan band = Band("BandeElan" + i, t, 14 * i);
			// Only the first band is the module's bandeElan. The other two are hidden.
			if (i == 0) module.bandeElan = band.gameObject;
			else band.hide();
			next = Elan("PathElan" + i, t, band, 14 * i, next, next, next);
		}
		// After the loop, next is PathElan0, so the entry leads into the first bump.
		Entry(module, "VNTModuleTakePath_Elan", next);
		return Engine.Prefab(module.gameObject);
	}

	/// <summary>A banked turn (type 4): from the stop zone into three turns, right, left and right,
	/// each a challenge with its camera whose end takes the result (a lost turn falls); then the
	/// exit, one lane further right.</summary>
	static GameObject Virage()
	{
		// A banked turn 44 long. It has no run-up band, so bandeElan stays unset.
		Module module = ModuleBase("Module_Virage", "Virage relevé", 4, C.MODULE_TYPE_VIRAGE, 44);
		Transform t = module.transform;
		Go("Banking", module.additionalPart);
		Camera[] cams = new Camera[3];
		// Three turn cameras, each with its active flag false. Waypoints 0, 2 and 4 switch to them
		// in turn.
		for (int i = 0; i < 3; i++) cams[i] = Add<Camera>("CamVirage" + i, t, false);
		// Turns span 0–12, 14–26 and 28–40, and the exit 40–44. Waypoint 0 also changes speed (3).
		// The QTEVirage flag runs true, false, true. The last waypoint hides the additional part
		// before the end.
		PathManager turns = Path("PathVirages", t, new[] { P(0), P(12), P(14), P(26), P(28), P(40), P(44) },
			(0, "VNTPlayerSpeedChange", 3f), (0, "VNTModuleSetCam", cams[0]), (0, "VNTModuleQTEVirage", true), (1, "VNTModuleQTEVirageWin", null),
			(2, "VNTModuleSetCam", cams[1]), (2, "VNTModuleQTEVirage", false), (3, "VNTModuleQTEVirageWin", null),
			(4, "VNTModuleSetCam", cams[2]), (4, "VNTModuleQTEVirage", true), (5, "VNTModuleQTEVirageWin", null),
			(6, "VNTModuleHideAdditional", null), (6, "VNTModuleEnd", true));
		// After each turn's end, the result: a turn not won is lost there (the path is not taken).
		WaypointsEvents events = turns.GetComponent<WaypointsEvents>();
		// Added after the path is built, so at waypoints 1, 3 and 5 ResultRed comes after that
		// turn's win call. The path itself is its argument.
		foreach (int end in new[] { 1, 3, 5 }) events.waypoints[end].events.AddPersistentCall(events, "VNTModuleTakePath_ResultRed", turns);
		// The banked turn is entered with the Transition handler instead of the run-up one.
		Entry(module, "VNTModuleTakePath_Transition", turns);
		return Engine.Prefab(module.gameObject);
	}

	/// <summary>Event 0, a wounded rider lying on the track, or 1, a photographer; the body is what
	/// the player can ride into, a rider model as the other riders.</summary>
	static GameObject Event(int id)
	{
		// Each event gets one track, like the modules.
		EventModule module = Add<EventModule>("Event_" + id, null);
		module.id = id;
		module.trackNeeded = 1;
		module.body = Body("Body", module.transform);
		// The body's box is tagged "Event", and the body also carries a Rider component.
		Box(module.body.gameObject, "Event", Vector3.zero, new Vector3(2, 1, 2));
		module.body.gameObject.AddComponent<Rider>();
		module.rider = module.body.gameObject;
		// Box returns the collider, so zone1 and zone2 are the trigger objects' transforms at the
		// event's origin. The offset lies in the collider: the trigger spans z -16 to 0, and the
		// skip zone spans 5 to 7.
		module.zone1 = Box(Go("TriggerEvent", module.transform), "TriggerEvent", new Vector3(0, 0, -8), new Vector3(20, 4, 16)).transform;
		module.zone2 = Box(Go("SkipEvent", module.transform), "SkipEvent", new Vector3(0, 0, 6), new Vector3(20, 4, 2)).transform;
		return Engine.Prefab(module.gameObject);
	}

	static GameObject Rider()
	{
		// The rider prefab mirrors the player's rig: tracker, container and body. The root is
		// tagged "TrackerRider".
		TrackerRider tracker = Add<TrackerRider>("Rider", null);
		tracker.tag = "TrackerRider";
		tracker.myTransform = tracker.transform;
		tracker.mySplineMove = tracker.gameObject.AddComponent<splineMove>();
		ContainerRider container = Add<ContainerRider>("ContainerRider", tracker.transform);
		container.myTransform = container.transform;
		Rider rider = Add<Rider>("RiderBody", container.transform);
		rider.transform.localPosition = new Vector3(0, 0.3f, 0);
		// Same 1 x 2 x 1 size as the player's collider, tagged "Rider".
		Box(rider.gameObject, "Rider", Vector3.zero, new Vector3(1, 2, 1));
		rider.myTransform = rider.transform;
		rider.mySplineMove = rider.gameObject.AddComponent<splineMove>();
		// Riders get a fixed spline speed of 8.
		rider.mySplineMove.speed = 8;
		rider.myAnimation = Body("Body", rider.transform);
		// The references run both ways: the body knows its tracker and container, and both of them
		// know the body.
		rider.myTracker = tracker;
		rider.myContainer = container;
		// ThumbUp has its active flag false.
		rider.thumbUp = Go("ThumbUp", rider.transform, false);
		tracker.myRider = rider;
		container.myRider = rider;
		return Engine.Prefab(tracker.gameObject);
	}

	static GameObject Obstacle()
	{
		Obstacle obstacle = Add<Obstacle>("Obstacle", null);
		// The obstacle's _name is "Photo".
		obstacle._name = "Photo";
		// Centred 1 up, so the 2-high box rests on the ground.
		Box(obstacle.gameObject, "Decor", new Vector3(0, 1, 0), new Vector3(1, 2, 1));
		obstacle.myAnimation = Body("Body", obstacle.transform);
		return Engine.Prefab(obstacle.gameObject);
	}

	static GameObject Decor()
	{
		Decor decor = Add<Decor>("Tree", null);
		// A 2 x 4 x 2 box centred 2 up, so it also rests on the ground. It is tagged "Decor" like
		// the other solids.
		Box(decor.gameObject, "Decor", new Vector3(0, 2, 0), new Vector3(2, 4, 2));
		decor.gameObject.AddComponent<MeshRenderer>();
		decor.gameObject.AddComponent<RandomRotY>();
		decor.gameObject.AddComponent<RandomSize>();
		return Engine.Prefab(decor.gameObject);
	}

	/// <summary>A collectable worth 100 points that counts for one in the saved count.</summary>
	static GameObject Collectable()
	{
		Collectable collectable = Add<Collectable>("Collectable_Medium", null);
		// id 1, with a unit box tagged "Collectable" at its origin.
		collectable.id = 1;
		Box(collectable.gameObject, "Collectable", Vector3.zero, new Vector3(1, 1, 1));
		collectable.particle = Add<ParticleSystem>("Particle", collectable.transform);
		return Engine.Prefab(collectable.gameObject);
	}

	// ---- HUD ----

	static UISprite Sprite(string name, Transform parent, bool active = true)
	{
		// The sprite name is the object name, so Sprite("Star", …) shows the sprite "Star".
		UISprite sprite = Add<UISprite>(name, parent, active);
		sprite.spriteName = name;
		return sprite;
	}

	static GameObject ButtonPrefab()
	{
		// A single button prefab with a label and a background texture. It is reused by every
		// PanelButtons setup and by both accident buttons.
		UIButton button = Add<UIButton>("HudButton", null);
		Label("Label", button.transform);
		Add<UITexture>("Background", button.transform);
		return Engine.Prefab(button.gameObject);
	}

	static UIButton TexturedButton(string name, Transform parent, MonoBehaviour target, string method)
	{
		UIButton button = Button(name, parent, target, method);
		button.gameObject.AddComponent<UITexture>();
		return button;
	}

	/// <summary>A side button of the grind and the banked turn, its art a blank placeholder, so the
	/// report shows which side the challenge asks for.</summary>
	static UIButton SideButton(string name, Transform parent, MonoBehaviour target, string method)
	{
		UIButton button = TexturedButton(name, parent, target, method);
		// The texture name is "Button" plus the side, for example "ButtonGauche".
		button.GetComponent<UITexture>().mainTexture = Blank("Button" + name);
		return button;
	}

	static void Hud()
	{
		Transform hud = Go("HUD").transform;
		HudActions actions = Add<HudActions>("HudActions", hud);
		// Eight blank textures. The same array object goes to the images of both PanelQTE and
		// PanelPhotoQTE.
		Texture2D[] photos = new Texture2D[8];
		for (int i = 0; i < photos.Length; i++) photos[i] = Blank("Button" + i);

		PanelTop top = Add<PanelTop>("PanelTop", hud);
		top.score = Add<ScoreGauge>("ScoreGauge", top.transform);
		top.score.gauge = Sprite("Gauge", top.score.transform);
		top.score.gaugeBis = Sprite("GaugeBis", top.score.transform);
		top.score.star = Sprite("Star", top.score.transform);
		top.score.check = Sprite("Check", top.score.transform);
		top.score.lblPoints = Label("Points", top.score.transform);
		top.totalScore = Label("TotalScore", top.transform);
		top.message = Label("Message", top.transform);
		PopupPause pause = Add<PopupPause>("PopupPause", hud);
		// The pause popup is created first, because the pause button needs it as its click target.
		top.buttonPause = Button("Pause", top.transform, pause, "Open").gameObject;

		PanelButtons buttons = Add<PanelButtons>("PanelButtons", hud);
		// Five placeholders: four in a row at x -300, -100, 100 and 300, and one 150 above centre.
		// A layout's position is an index into this array, so it must be 0 to 4.
		buttons.placeholders = Slots("Placeholder", buttons.transform, new Vector3(-300, 0, 0), new Vector3(-100, 0, 0), new Vector3(100, 0, 0), new Vector3(300, 0, 0), new Vector3(0, 150, 0));
		GameObject prefab = ButtonPrefab();
		// Every button in a layout shares the one prefab. Its click calls the named HudActions
		// method. The layout's name is the enum member's text.
		PanelButtons.LayoutButtons Layout(PanelButtons.LayoutName name, params (string button, int position, string method, bool enabled)[] setups)
		{
			PanelButtons.LayoutButtons layout = new PanelButtons.LayoutButtons { name = name.ToString(), buttons = new List<PanelButtons.ButtonSetup>() };
			foreach ((string button, int position, string method, bool enabled) in setups)
				layout.buttons.Add(new PanelButtons.ButtonSetup { name = button, position = position, prefab = prefab, enabled = enabled, onClick = new List<EventDelegate> { new EventDelegate(actions, method) } });
			return layout;
		}
		// In the Sliding layout, Left goes at x -300, Stop at -100, Right at 100, Fakie at 300,
		// and Regular above. Alert, Photo and Gesture are the setups with enabled false.
		buttons.layouts = new List<PanelButtons.LayoutButtons>
		{
			Layout(PanelButtons.LayoutName.Sliding, ("Left", 0, "SlideLeft", true), ("Stop", 1, "StopSlide", true), ("Right", 2, "SlideRight", true), ("Fakie", 3, "SwitchFakie", true), ("Regular", 4, "SwitchRegular", true)),
			Layout(PanelButtons.LayoutName.Stationing, ("Left", 0, "SlideLeft", true), ("Go", 1, "StartSlide", true), ("Right", 2, "SlideRight", true), ("Alert", 3, "Alert", false), ("Photo", 4, "Photo", false)),
			Layout(PanelButtons.LayoutName.ModuleEntrySliding, ("Stop", 1, "StopSlideAtModuleEntry", true)),
			Layout(PanelButtons.LayoutName.ModuleEntryStationing, ("QuitLeft", 0, "QuitModuleLeft", true), ("Go", 1, "StartModuleSlide", true), ("QuitRight", 2, "QuitModuleRight", true), ("Gesture", 3, "Gesture", false)),
			Layout(PanelButtons.LayoutName.Module, ("Lower", 1, "PlayerLower", true), ("Land", 2, "PlayerLandTrick", true)),
			Layout(PanelButtons.LayoutName.Fallen, ("GetUp", 1, "PlayerGetUp", true))
		};

		PanelBottom bottom = Add<PanelBottom>("PanelBottom", hud);
		bottom.full = Go("Full", bottom.transform);
		bottom._texture = Add<UITexture>("Tutorial", bottom.transform);
		// Thirty slots. Indices 0 through C.TUTO_GETUP get textures named "Tuto" plus the index,
		// and every later slot is null.
		for (int i = 0; i < 30; i++) bottom.lstTexure.Add(i <= C.TUTO_GETUP ? Blank("Tuto" + i) : null);
		// The close button calls the bottom panel's QuitMessage.
		Button("Close", bottom.transform, bottom, "QuitMessage");

		PanelFlash flash = Add<PanelFlash>("PanelFlash", hud);
		flash.texture = Add<UITexture>("Flash", flash.transform);
		PopupOk ok = Add<PopupOk>("PopupOk", hud);
		ok.message = Label("Message", ok.transform);
		pause.btnMusic = Add<UIToggle>("BtnMusic", pause.transform);
		pause.btnSound = Add<UIToggle>("BtnSound", pause.transform);
		pause.textGraph = Label("TextGraph", pause.transform);
		pause.texGraph = Add<UITexture>("TexGraph", pause.transform);
		// Four graph textures, plus the popup that the pause panel uses.
		pause.texGraphLevel1 = Blank("Graph1");
		pause.texGraphLevel2 = Blank("Graph2");
		pause.texGraphLevel3 = Blank("Graph3");
		pause.texGraphLevel4 = Blank("Graph4");
		pause.popupOk = ok;

		PanelQTE qte = Add<PanelQTE>("PanelQTE", hud);
		qte.buttons = new UIButton[6];
		// All six QTE buttons send their clicks to the same ClickQTButton.
		for (int i = 0; i < 6; i++) qte.buttons[i] = TexturedButton("QTEButton" + i, qte.transform, qte, "ClickQTButton");
		qte.images = photos;
		qte.barFill = Add<UITexture>("BarFill", qte.transform);
		qte.indication = Label("Indication", qte.transform);
		qte.levels = new PanelQTE.LevelParams[6];
		// Integer division: levels 0 and 1 use 3 buttons, 2 and 3 use 4, and 4 and 5 use 5, never
		// all six. emptySpeed rises from 0.10 to 0.20.
		for (int i = 0; i < 6; i++) qte.levels[i] = new PanelQTE.LevelParams { startValue = 0.5f, emptySpeed = 0.1f + 0.02f * i, emptySpeedAcceleration = 0.01f, iButtonCount = 3 + i / 2, iButtonGrab = 2, buttonPercentAdded = 0.25f };

		PanelQTEGrind grind = Add<PanelQTEGrind>("PanelQTEGrind", hud);
		// Two side buttons, left first, both on the grind panel.
		grind.buttons = new[] { SideButton("Gauche", grind.transform, grind, "ClickQTButtonGauche"), SideButton("Droite", grind.transform, grind, "ClickQTButtonDroite") };
		grind.barPos = Add<UITexture>("BarPos", grind.transform);
		grind.barNeg = Add<UITexture>("BarNeg", grind.transform);
		grind.levels = new PanelQTEGrind.LevelParams[6];
		// Only the top of the drain range rises: emptySpeedMax goes from 0.40 at level 0 to 0.65
		// at level 5.
		for (int i = 0; i < 6; i++) grind.levels[i] = new PanelQTEGrind.LevelParams { emptySpeedMin = 0.2f, emptySpeedMax = 0.4f + 0.05f * i, increase = 0.05f };

		PanelQTEVirage virage = Add<PanelQTEVirage>("PanelQTEVirage", hud);
		virage.buttonleft = SideButton("Gauche", virage.transform, virage, "ClickQTButtonGauche");
		virage.buttonright = SideButton("Droite", virage.transform, virage, "ClickQTButtonDroite");
		virage.viragegauche = Go("VirageGauche", virage.transform);
		virage.viragedroite = Go("VirageDroite", virage.transform);
		virage.bargauche = Add<UITexture>("BarGauche", virage.transform);
		virage.bardroite = Add<UITexture>("BarDroite", virage.transform);
		virage.indication = Label("Indication", virage.transform);
		virage.levels = new PanelQTEVirage.LevelParams[6];
		// Three per level, as many as the banked turn has QTEVirage calls.
		for (int i = 0; i < 6; i++) virage.levels[i] = new PanelQTEVirage.LevelParams { count = 3 };

		PanelPhotoQTE photo = Add<PanelPhotoQTE>("PanelPhotoQTE", hud);
		photo.buttons = new UIButton[6];
		// Same pattern as the QTE panel: six buttons sharing one click handler, and the shared
		// image array.
		for (int i = 0; i < 6; i++) photo.buttons[i] = TexturedButton("PhotoButton" + i, photo.transform, photo, "ClickQTButton");
		photo.images = photos;
		photo.barFill = Add<UITexture>("BarFill", photo.transform);
		photo.PhotoCount = Label("PhotoCount", photo.transform);
		photo.levels = new PanelPhotoQTE.LevelParams[6];
		// A fresh eight-value array per level, falling from 0.2 to -0.4.
		for (int i = 0; i < 6; i++) photo.levels[i] = new PanelPhotoQTE.LevelParams { emptySpeed = 0.1f + 0.02f * i, emptySpeedAcceleration = 0.01f, iButtonCount = 3 + i / 2, buttonPercentAdded = new[] { 0.2f, 0.15f, 0.1f, 0f, -0.1f, -0.2f, -0.3f, -0.4f } };

		PanelFallQTE fallQte = Add<PanelFallQTE>("PanelFallQTE", hud);
		// The fall, accident and trick panels each get a UIPanel of their own.
		fallQte.gameObject.AddComponent<UIPanel>();
		fallQte.barFill = Add<UITexture>("BarFill", fallQte.transform);

		PanelAccidentQTE accident = Add<PanelAccidentQTE>("PanelAccidentQTE", hud);
		accident.gameObject.AddComponent<UIPanel>();
		// Six placeholders in two rows of three, at y 100 and -100.
		accident.placeholders = Slots("Placeholder", accident.transform, new Vector3(-200, 100, 0), new Vector3(0, 100, 0), new Vector3(200, 100, 0), new Vector3(-200, -100, 0), new Vector3(0, -100, 0), new Vector3(200, -100, 0));
		accident.barFill = Add<UITexture>("BarFill", accident.transform);
		// Both accident buttons use the shared prefab. They differ in background (green or white)
		// and in which of the panel's handlers they call.
		accident.buttonGood = new PanelAccidentQTE.ButtonSetup { name = "Sécuriser", prefab = prefab, background = Color.green, onClick = new List<EventDelegate> { new EventDelegate(accident, "OnClickButtonGood") } };
		accident.buttonBad = new PanelAccidentQTE.ButtonSetup { name = "Attendre", prefab = prefab, background = Color.white, onClick = new List<EventDelegate> { new EventDelegate(accident, "OnClickButtonBad") } };

		PanelChooseType choose = Add<PanelChooseType>("PanelChooseType", hud);
		// The fourth button, shown alone at difficulties 0 to 2 for a recovery, picks as the first one
		// does: clicButton's recovery at those difficulties is set by index 0 alone.
		choose.buttons = new[] { TexturedButton("Figure1", choose.transform, choose, "clicButton1"), TexturedButton("Figure2", choose.transform, choose, "clicButton2"),
			TexturedButton("Figure3", choose.transform, choose, "clicButton3"), TexturedButton("Figure4", choose.transform, choose, "clicButton1") };
		// Seven figure images for the four buttons.
		choose.images = new Texture[7];
		for (int i = 0; i < 7; i++) choose.images[i] = Blank("Figure" + i);

		PanelTrickSequence trick = Add<PanelTrickSequence>("PanelTrickSequence", hud);
		trick.gameObject.AddComponent<UIPanel>();
		trick.lblNbRotations = Label("NbRotations", trick.transform);
	}

	// ---- the sequence rig: three posed avatars per trick, fall or rescue, and the photo ----

	static GameObject Sequence(Transform parent)
	{
		// The rig is created with its active flag false. SceneManager keeps its transform.
		SceneSequence sequence = Add<SceneSequence>("SceneSequence", parent, false);
		Transform t = sequence.transform;
		sequence.background = Add<GUITexture>("Background", t);
		// Each sequence camera gets one 3.25-long clip named after it, for example
		// "CameraJump_Move". The clip is registered under that same name.
		Camera SequenceCamera(string name)
		{
			Camera camera = Add<Camera>(name, t, false);
			camera.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { name = name + "_Move", length = 3.25f }, name + "_Move");
			return camera;
		}
		sequence.cameraJump = SequenceCamera("CameraJump");
		sequence.cameraSlide = SequenceCamera("CameraSlide");
		sequence.cameraSecours = SequenceCamera("CameraSecours");
		sequence.propHolder = Go("PropHolder", t);
		// Three avatars under the prop holder, one per pose.
		sequence.avatar1 = Body("Avatar1", sequence.propHolder.transform);
		sequence.avatar2 = Body("Avatar2", sequence.propHolder.transform);
		sequence.avatar3 = Body("Avatar3", sequence.propHolder.transform);
		List<AnimationClip> grabs = new List<AnimationClip>();
		// Keeps the body clips whose names start with "Grab_", in the order BodyClips returns
		// them.
		foreach (AnimationClip clip in BodyClips()) if (clip.name.StartsWith("Grab_")) grabs.Add(clip);
		sequence.grabs = grabs.ToArray();

		Transform props = Go("Props", t).transform;
		Transform ragdoll = Go("Ragdoll", props).transform;
		// The ragdoll's type is -1. It is put first in every sequence's objects below.
		ragdoll.gameObject.AddComponent<FakePropSequence>().iType = -1;
		// A prop of each module type but the jump, shown (as its FakePropSequence type matches the
		// module ridden) in the sequences its ride plays: the tricks, slides, landings and falls of
		// the rail and the box, the fall of the whoops and of the banked turn.
		List<(Transform prop, System.Func<SequenceType, bool> shows)> moduleProps = new List<(Transform, System.Func<SequenceType, bool>)>();
		// One prop per module type except the jump. Each prop's FakePropSequence type is the
		// module's type constant.
		foreach ((string name, int type) in new[] { ("PropRail", C.MODULE_TYPE_RAIL), ("PropBox", C.MODULE_TYPE_BOX), ("PropWhoops", C.MODULE_TYPE_WHOOPS), ("PropVirage", C.MODULE_TYPE_VIRAGE) })
		{
			Transform prop = Go(name, props).transform;
			prop.gameObject.AddComponent<FakePropSequence>().iType = type;
			// Declared inside the loop, so each closure captures its own value. The predicate
			// reads as Fall or (slides and (type up to FallSlide50 or Retablissement)).
			bool slides = type <= C.MODULE_TYPE_BOX;
			moduleProps.Add((prop, s => s == SequenceType.Fall || slides && (s <= SequenceType.FallSlide50 || s == SequenceType.Retablissement)));
		}
		PhotoCapture camera = Add<PhotoCapture>("Photo", t);
		camera.renderCamera = Add<Camera>("PhotoCamera", camera.transform);
		// The photo camera renders into its own 64 x 48 texture with a 16-bit depth buffer.
		camera.renderCamera.targetTexture = new RenderTexture(64, 48, 16);
		camera.avatar = Body("PhotoAvatar", camera.transform);
		PhotoFail fail = camera.gameObject.AddComponent<PhotoFail>();
		fail.mat = new Material { name = "FailCaption" };
		// The fail photo reuses the capture's avatar as its first and adds two more.
		fail.avatar1 = camera.avatar;
		fail.avatar2 = Body("PhotoAvatar2", camera.transform);
		fail.avatar3 = Body("PhotoAvatar3", camera.transform);
		// Fills every public PhotoFail field whose name starts with "tex_" with the blank named by
		// the rest of the field name. Each such field must accept Blank's texture, or SetValue
		// throws.
		foreach (System.Reflection.FieldInfo field in typeof(PhotoFail).GetFields())
			if (field.Name.StartsWith("tex_")) field.SetValue(fail, Blank(field.Name.Substring(4)));

		// Fills every public SequenceParams field of SceneSequence. The field name minus
		// "sequence", after SequenceTypeName, must be a SequenceType name, or Enum.Parse throws.
		foreach (System.Reflection.FieldInfo field in typeof(SceneSequence).GetFields())
		{
			if (field.FieldType != typeof(SequenceParams)) continue;
			SequenceType type = (SequenceType)System.Enum.Parse(typeof(SequenceType), SequenceTypeName(field.Name.Substring("sequence".Length)));
			// Three steps give clip names "Sequence_<type>_Start", "_Middle" and "_End". Clip
			// yields null for a name that no body clip has.
			string[] steps = { "Start", "Middle", "End" };
			field.SetValue(sequence, new SequenceParams
			{
				type = type,
				background = Blank("Background_" + type),
				animations = System.Array.ConvertAll(steps, step => Clip("Sequence_" + type + "_" + step)),
				objects = new[] { ragdoll }.Concat(moduleProps.Where(p => p.shows(type)).Select(p => p.prop)).ToArray(),
				photos = new[] { camera },
				isTrick = type < SequenceType.Slide
			});
		}
		return sequence.gameObject;
	}

	static string SequenceTypeName(string field)
	{
		// Adds the underscore the enum names have. "Rotation180" becomes "Rotation_180", and every
		// occurrence is replaced.
		return field.Replace("Rotation180", "Rotation_180").Replace("Rotation360", "Rotation_360");
	}

	/// <summary>A clip of the sequences, one of every body's clips.</summary>
	static AnimationClip Clip(string name) { return System.Array.Find(BodyClips(), c => c.name == name); }
}
