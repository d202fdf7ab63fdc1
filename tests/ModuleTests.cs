/*
 * Rides generated levels until a module of a chosen type reaches the current track, then plays its
 * challenges through Program.Run commands and Launcher frame steps. RideToModule, Enter and
 * StartRunUp are built one on another, each adding the next stage of the approach, and most tests
 * begin from one of them. Asserts read the shared state held by Player.instance, Tracker,
 * LevelManager.instance, Persistant and the panel singletons. Expected scores are sums in which 25
 * is for spotting, the amount the first test measures on its own.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ModuleTests
{
	/// <summary>
	/// Read at each use rather than cached, so it follows whatever Player.instance holds at that
	/// moment.
	/// </summary>
	static Player P { get { return Player.instance; } }

	/// <summary>Rides the level of that difficulty until the track of its module of that type is
	/// reached, spotting it first if asked.</summary>
	public static Module RideToModule(int difficulty = 0, bool spot = true, int type = C.MODULE_TYPE_JUMP)
	{
		LevelTests.StartLevel(difficulty);
		// The module is looked up through the current track each time, because the current track
		// changes as the ride goes on.
		Module Current() { return LevelManager.instance.currentTrack.GetComponent<Track>().currentModule; }
		// Allows up to 150 for a module of the requested type to reach the current track. A level
		// without one fails here.
		Assert.True(Launcher.FramesUntil(() => Current() != null && Current().iType == type, 150));
		Module module = Current();
		if (spot)
		{
			// The 3.5 wait covers the spotting: in the spotting test the camera is on after 0.2
			// and the ride is back after 3.5 in total.
			Program.Run("trigger TriggerReperage");
			Launcher.Frames(3.5f);
		}
		Transform trigger = module.transform.Find("TriggerModule");
		// Stops one unit short of the module trigger along z, so that the caller decides when to
		// fire it.
		Assert.True(Launcher.FramesUntil(() => Tracker.instance.transform.position.z >= trigger.position.z - 1, 20));
		return module;
	}

	/// <summary>Enters the module from its trigger, stops at its entry and starts again.</summary>
	public static Module Enter(int difficulty = 0, bool spot = true, int type = C.MODULE_TYPE_JUMP)
	{
		Module module = RideToModule(difficulty, spot, type);
		// Riders waiting at the module are removed so that none is at the entry when the player
		// starts. The signalling test shows that starting with one there ends in a crash.
		module.removeRiders();
		Program.Run("trigger TriggerModule");
		// Stop at the entry, wait, then start the slide: StartModuleSlide is the step that leads
		// into the run-up.
		Program.Run("click HudActions.StopSlideAtModuleEntry");
		Launcher.Frames(1f);
		Program.Run("click HudActions.StartModuleSlide");
		return module;
	}

	/// <summary>Enters the module and rides into its run-up.</summary>
	public static Module StartRunUp(bool spot = true, int difficulty = 0, int type = C.MODULE_TYPE_JUMP)
	{
		Module module = Enter(difficulty, spot, type);
		// The run-up is reached when the player is in the run-up validation state, within 10.
		Assert.True(Launcher.FramesUntil(() => P.isInState((int)Player.State.QTE_ELAN_VALIDATION), 10));
		return module;
	}

	static float Band(Module module, string tag, int which = 0, string band = "BandeElan")
	{
		// Returns the z centre of the which-th box collider with that tag under the band.
		// ElementAt throws if there are fewer; for example, which 1 needs two red zones.
		return module.transform.Find(band).GetComponentsInChildren<BoxCollider>().Where(b => b.tag == tag).ElementAt(which).bounds.center.z;
	}

	/// <summary>Waits until the player is over the green (or the first zone of that tag) of the
	/// band, then presses as given.</summary>
	static void PressOn(Module module, string command, string band = "BandeElan", string tag = "BandeVerte")
	{
		float zone = Band(module, tag, 0, band);
		// The press comes once the player's z reaches the zone's centre, so it falls inside that
		// zone.
		Assert.True(Launcher.FramesUntil(() => P.transform.position.z >= zone, 15));
		Program.Run(command);
	}

	/// <summary>Wins the trick challenge on its timed buttons, which starts the sequence of the win.</summary>
	static void WinTrickChallenge()
	{
		PanelQTE qte = Singleton<PanelQTE>.Get;
		Assert.True(Launcher.FramesUntil(() => qte.gameObject.activeSelf, 5));
		Assert.Equal((int)Player.State.QTE_TRICK_VALIDATION, P.iState);
		// Clicks the single active button showing images[7], the timed one, until the panel
		// closes. Single throws if none or several match.
		while (qte.gameObject.activeSelf)
		{
			UIButton timed = qte.buttons.Single(b => b.gameObject.activeSelf && b.GetComponent<UITexture>().mainTexture == qte.images[7]);
			Program.Run("click PanelQTE.ClickQTButton " + timed.name);
			Launcher.Frames(0.6f);
		}
		Assert.True(P.isInSequence);
	}

	/// <summary>Wins the trick challenge of a rail or a box: a slide grab of the module's list plays,
	/// then the ride goes on with 50 points.</summary>
	static void WinSlideGrab(string prop, params SequenceType[] slides)
	{
		WinTrickChallenge();
		// The sequence played must be one of the slide types passed in, with the module's prop
		// shown.
		Assert.Contains(Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>().refType, slides);
		Assert.True(Shown(prop));
		Assert.True(Launcher.FramesUntil(() => !P.isInSequence, 6));
		Assert.Equal("Bonne réception !", Singleton<PanelTop>.Get.message.text);
	}

	static int Score()
	{
		// endLevel is called first, since the totals checked in these tests are read only after
		// it.
		Singleton<PanelTop>.Get.score.endLevel();
		return GameData.data.totalScore;
	}

	static bool Shown(string prop)
	{
		// The prop is found under the sequence scene's Props node. A wrong name makes Find return
		// null, so the access throws instead of returning false.
		return Singleton<SceneManager>.Get.sceneSequence.transform.Find("Props/" + prop).gameObject.activeSelf;
	}

	[Fact]
	public void SpottingSlowsTheRideLooksAtTheModuleMarksItSpottedAndSavesIt()
	{
		// Riding without spotting and then firing the trigger by hand lets the test watch the
		// spotting from its start.
		Module module = RideToModule(0, false);
		Program.Run("trigger TriggerReperage");
		Assert.Equal((int)Player.State.REPERAGE, P.iState);
		// During spotting the tracker moves at an eighth of the level's base speed.
		Assert.Equal(LevelManager.instance.fBaseSpeed / 8, Tracker.instance.mySplineMove.speed);
		Assert.True(module.isRepere);
		Assert.Same(module.zoneAttente.GetComponent<ZoneArret>()._spottedXS, module.zoneAttente.GetComponent<ZoneArret>()._renderer.material);
		Assert.Equal("FlagXS", module.drapeau._material.mainTexture.name);
		// The spot is saved per level and module index. The level reload at the end shows it kept:
		// the next module starts spotted and no unspotted module is counted.
		Assert.True(SaveManager.getReperage(0, module.iIndexReperage));
		Assert.Equal("Module repéré : Tremplin !\nBravo, c'était le dernier !", Singleton<PanelTop>.Get.message.text);
		Launcher.Frames(0.2f);
		Assert.True(module.camReperage.gameObject.activeSelf);
		Launcher.Frames(3.3f);
		Assert.Equal((int)Player.State.RIDE, P.iState);
		Assert.False(module.camReperage.gameObject.activeSelf);
		Singleton<PanelTop>.Get.score.endLevel();
		// Spotting alone is worth 25 points.
		Assert.Equal(25, GameData.data.totalScore);

		Application.LoadLevel(Scenes.LevelName);
		Assert.True(Launcher.FramesUntil(() => LevelManager.instance != null && LevelManager.instance.nextTrack != null && LevelManager.instance.nextTrack.GetComponent<Track>().currentModule != null, 60));
		Assert.True(LevelManager.instance.nextTrack.GetComponent<Track>().currentModule.isRepere);
		Assert.Equal(0, LevelManager.instance.iModuleNotSpottedCount);
	}

	[Fact]
	public void AGreenRunUpLeadsToTheTrickChallengeWhoseWinSavesTheTrickPhotoAndRidesOn()
	{
		Module module = StartRunUp();
		// In the run-up, the module's run-up camera replaces the player's, and the player is moved
		// to the module's lane.
		Assert.True(P.camModule.gameObject.activeSelf == false && module.camElan.gameObject.activeSelf);
		Assert.Equal(module.iLane, Container.instance.iLane);
		Assert.True(Singleton<PanelChooseType>.Get.gameObject.activeSelf);
		float green = Band(module, "BandeVerte");
		Assert.True(Launcher.FramesUntil(() => P.transform.position.z >= green, 15));
		// Button 1 over the green zone gives a green result and the straight trick type.
		Program.Run("click PanelChooseType.clicButton1");
		Assert.Equal(C.RESULT_GREEN, P.iResultQTE);
		Assert.Equal(SequenceType.Droit, P.refFigureType);
		Assert.Equal("Parfait !", Singleton<PanelTop>.Get.message.text);

		WinTrickChallenge();
		Assert.True(Launcher.FramesUntil(() => P.iState == (int)Player.State.RIDE, 6));
		// Winning records trick 24 as done, writes Trick_24 under Album and caches its picture.
		Assert.Contains(24, Persistant.arrTrickDone);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Album", "Trick_24")));
		Assert.NotNull(PhotoManager.GetPictureTrick(24));
		Assert.Equal("Bonne réception !", Singleton<PanelTop>.Get.message.text);

		Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 10));
		Assert.Equal((int)Player.State.RIDE, P.iState);
		Assert.True(P.camRide.gameObject.activeSelf);
		Assert.NotNull(Singleton<PanelButtons>.Get.GetButton("Stop"));
		Singleton<PanelTop>.Get.score.endLevel();
		// 25 for spotting, then 10 and 50, gives 85.
		Assert.Equal(25 + 10 + 50, GameData.data.totalScore);
	}

	[Fact]
	public void TheRunUpIsGradedByTheBandUnderThePlayerAndWhetherTheModuleIsSpotted()
	{
		// Grades through direct calls: the state is reset, the player is placed on the chosen
		// zone's centre and checkQTEElan runs, once with the module spotted and once without.
		Module module = StartRunUp();
		(string tag, int which, int spotted, int unspotted, bool early)[] cases =
			{ ("BandeVerte", 0, C.RESULT_GREEN, C.RESULT_ORANGE, false), ("BandeOrange", 0, C.RESULT_ORANGE, C.RESULT_RED, true), ("BandeRouge", 0, C.RESULT_RED, C.RESULT_RED, true), ("BandeRouge", 1, C.RESULT_RED, C.RESULT_RED, false) };
		foreach ((string tag, int which, int spotted, int unspotted, bool early) in cases)
			foreach (bool isRepere in new[] { true, false })
			{
				module.isRepere = isRepere;
				P.switchState((int)Player.State.QTE_ELAN_VALIDATION);
				P.refBandeElan = module.bandeElan;
				Vector3 position = P.transform.position;
				position.z = Band(module, tag, which);
				P.transform.position = position;
				// isTooEarly starts opposite to the expected value, so a red result shows that
				// checkQTEElan set it: the first red zone counts as early and the second as late.
				P.isTooEarly = !early;
				P.checkQTEElan();
				Assert.Equal(isRepere ? spotted : unspotted, P.iResultQTE);
				if (P.iResultQTE == C.RESULT_RED) Assert.Equal(early, P.isTooEarly);
			}
	}

	[Fact]
	public void ARunUpWithoutPressJumpsTooLongAndLeavingAnUnspottedModuleCountsItWithItsMessage()
	{
		Module module = StartRunUp(false);
		// Without spotting, the run-up band is not displayed. Without a press the jump goes too
		// long and the player ends dead (MORT), with the long path and no-spot fails recorded.
		Assert.False(module.bandeElan.GetComponent<BandeElan>().isDisplayed);
		LevelManager.instance.iTotalSecurity = -1;
		Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 20));
		// Leaving the module marks it spotted and keeps the unspotted count at zero, while the
		// no-spot fail is still added.
		Assert.True(module.isRepere);
		Assert.Equal(0, LevelManager.instance.iModuleNotSpottedCount);
		Assert.Equal((int)Player.State.MORT, P.iState);
		Assert.Contains(C.FAIL_ID_PATH_LONG, Persistant.arrFailMessage);
		Assert.Contains(C.FAIL_ID_NOSPOT, Persistant.arrFailMessage);
		Assert.Equal("Trajectoire trop longue !", Singleton<PanelTop>.Get.message.text);
	}

	[Fact]
	public void SignallingMakesTheWaitingRidersWaitLongerAndStartingWhileOneSignalsCrashesIntoIt()
	{
		Module module = RideToModule();
		// Riders are regenerated until at least one waits, since a generation can produce none.
		do
		{
			module.removeRiders();
			module.generateRiders();
		}
		while (module.arrRider.Count == 0);
		Program.Run("trigger TriggerModule");
		Program.Run("click HudActions.StopSlideAtModuleEntry");
		Rider first = module.arrRider[0].GetComponent<Rider>();
		Assert.Equal(C.RIDER_PREPARING_SIGNAL, first.iState);
		// A gesture while the first rider prepares makes it show a thumb up and wait 3.8 to 6
		// before going.
		Program.Run("click HudActions.Gesture");
		Assert.Equal((int)Player.State.SIGNAL_SHINE, P.iState);
		Launcher.Frames(0.8f);
		Assert.True(first.thumbUp.activeSelf);
		Assert.InRange(first.fTimeBeforeGoing, 3.8f, 6f);
		Assert.True(Launcher.FramesUntil(() => first.iState == C.RIDER_SIGNALING_BEFOREMODULE, 8));
		LevelManager.instance.iTotalSecurity = 100;
		// Starting while that rider signals sends it into the module. The player then leaves the
		// module in a sequence, with the rider-entry fail recorded.
		Program.Run("click HudActions.StartModuleSlide");
		Assert.Equal(C.RIDER_MODULE, first.iState);
		Launcher.Frames(1.1f);
		Assert.Null(P.currentModule);
		Assert.Contains(C.FAIL_ID_RIDER_ENTRY, Persistant.arrFailMessage);
		Assert.True(P.isInSequence);
	}

	[Fact]
	public void TheTrickChallengeOfAJumpOrARailIsLostOnANormalButtonAndFalls()
	{
		// Runs once on a difficulty 0 jump and once on a difficulty 2 rail.
		foreach ((int difficulty, int type) in new[] { (0, C.MODULE_TYPE_JUMP), (2, C.MODULE_TYPE_RAIL) })
		{
			Module module = StartRunUp(true, difficulty, type);
			PressOn(module, "click PanelChooseType.clicButton1");
			PanelQTE qte = Singleton<PanelQTE>.Get;
			Assert.True(Launcher.FramesUntil(() => qte.gameObject.activeSelf, 5));
			LevelManager.instance.iTotalSecurity = 100;
			// images[6] marks a normal button, as opposed to the timed images[7]. Clicking one
			// loses the challenge and the player falls.
			UIButton normal = qte.buttons.FirstOrDefault(b => b.gameObject.activeSelf && b.GetComponent<UITexture>().mainTexture == qte.images[6]);
			Assert.NotNull(normal);
			Program.Run("click PanelQTE.ClickQTButton " + normal.name);
			Launcher.Frames(0.6f);
			Assert.Null(P.currentModule);
			Assert.Contains(C.FAIL_ID_QTE, Persistant.arrFailMessage);
			Assert.Equal("Figure ratée !", Singleton<PanelTop>.Get.message.text);
			Assert.Equal((int)Player.State.CHUTE, P.iState);
		}
	}

	// ---- the rail, the box, the whoops and the banked turn of level 2 (and the box of level 3) ----

	[Fact]
	public void TheRailsGreenRunUpWinsASlideGrabThenItsGrindIsHeldToTheRailsEndAndTheLandingScoresThirty()
	{
		Module module = StartRunUp(true, 2, C.MODULE_TYPE_RAIL);
		Assert.Equal("Rail", module.strName);
		PanelChooseType choose = Singleton<PanelChooseType>.Get;
		Assert.True(choose.gameObject.activeSelf && !choose.isJump);
		// On a rail only the fourth trick button is shown, and the chooser is not in jump mode.
		Assert.Equal(new[] { false, false, false, true }, choose.buttons.Select(b => b.gameObject.activeSelf));
		PressOn(module, "click PanelChooseType.clicButton1");
		Assert.Equal(SequenceType.Retablissement, P.refFigureType);
		Assert.Equal("Parfait !", Singleton<PanelTop>.Get.message.text);
		WinSlideGrab("PropRail", SequenceType.Slide50, SequenceType.Slide50Nose, SequenceType.Slide50Tail);

		PanelQTEGrind grind = Singleton<PanelQTEGrind>.Get;
		Assert.True(Launcher.FramesUntil(() => grind.gameObject.activeSelf, 5));
		Assert.Equal((int)Player.State.QTE_GRIND_VALIDATION, P.iState);
		Assert.Equal(C.MODULE_PART_QTEGRIND, P.iModulePart);
		// Taps whichever side's button is shown until the grind panel closes. The limit of 40 taps
		// stops the loop if the panel stays open.
		for (int i = 0; i < 40 && grind.gameObject.activeSelf; i++)
		{
			Program.Run(grind.buttons[0].gameObject.activeSelf ? "click PanelQTEGrind.ClickQTButtonGauche" : "click PanelQTEGrind.ClickQTButtonDroite");
			Launcher.Frames(0.2f);
		}
		Assert.False(grind.gameObject.activeSelf);
		Assert.NotNull(P.currentModule);
		Assert.True(P.isInSequence);
		// After the grind the player stays in the module for the recovery, which plays with the
		// rail prop and not the box.
		Assert.Equal(C.MODULE_PART_RETABLISSEMENT, P.iModulePart);
		Assert.Equal(SequenceType.Retablissement, Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>().refType);
		Assert.True(Shown("PropRail") && !Shown("PropBox"));
		Assert.True(Launcher.FramesUntil(() => !P.isInSequence, 6));
		Assert.Equal("Bonne réception !", Singleton<PanelTop>.Get.message.text);
		Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 10));
		Assert.Equal((int)Player.State.RIDE, P.iState);
		// A rail run saves no trick photo: the Album folder is either absent or holds no Trick_
		// file.
		Assert.False(Directory.Exists(Path.Combine(Application.persistentDataPath, "Album")) && Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Album"), "Trick_*").Any());
		// 25 + 10 + 50, plus 30 for the landing, gives 115.
		Assert.Equal(25 + 10 + 50 + 30, Score());
	}

	[Fact]
	public void LeavingAModuleFromItsStopClassesACrashOnALaterTrackAsNoStop()
	{
		Module module = RideToModule();
		module.removeRiders();
		Program.Run("trigger TriggerModule");
		Program.Run("click HudActions.StopSlideAtModuleEntry");
		Launcher.Frames(1f);
		// Leaving from the stop puts the player back to riding outside the module.
		Program.Run("click HudActions.QuitModuleLeft");
		Assert.Null(P.currentModule);
		Assert.Equal((int)Player.State.RIDE, P.iState);
		// The rider that may be sent at the player, left almost stopped, goes back to the pool.
		foreach (Rider rider in LevelManager.instance.arrLevelRiders.Select(r => r.GetComponent<TrackerRider>().myRider).Where(r => r.screwObstales)) rider.DestroyRider();
		GameObject track = LevelManager.instance.currentTrack;
		LevelManager.instance.iTotalSecurity = 100;
		// Waits for a later track with an active obstacle, puts the player in its lane and fires
		// its trigger, which gives an ordinary fall.
		Assert.True(Launcher.FramesUntil(() => LevelManager.instance.currentTrack != track && LevelManager.instance.arrLevelObstacles.Any(o => o.activeInHierarchy), 60));
		Container.instance.iLane = FallTests.NearestObstacle().iLane;
		Container.instance.resetPosition(false);
		Program.Run("trigger Obstacle");
		Assert.Equal((int)Player.State.CHUTE, P.iState);
		Assert.Equal(SequenceType.Fall, Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>().refType);
	}

	[Fact]
	public void AnOrangeRunUpGoesOnToTheGrindWhichUnheldFallsOffTheRail()
	{
		Module module = StartRunUp(true, 2, C.MODULE_TYPE_RAIL);
		// An orange result still reaches the grind panel. Left untapped, it throws the player off
		// the rail with the grind fail and the fall slide sequence.
		PressOn(module, "click PanelChooseType.clicButton1", tag: "BandeOrange");
		Assert.Equal(C.RESULT_ORANGE, P.iResultQTE);
		LevelManager.instance.iTotalSecurity = 100;
		Assert.True(Launcher.FramesUntil(() => Singleton<PanelQTEGrind>.Get.gameObject.activeSelf, 5));
		Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 10));
		Assert.Contains(C.FAIL_ID_QTE_GRIND, Persistant.arrFailMessage);
		Assert.Equal("Mauvais équilibre !", Singleton<PanelTop>.Get.message.text);
		Assert.Equal(SequenceType.FallSlide50, Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>().refType);
		Assert.True(Shown("PropRail"));
		Assert.True(Launcher.FramesUntil(() => P.iState == (int)Player.State.CHUTE && !P.isInSequence, 8));
		// The message left waiting behind the fall's goes with it and shows no later.
		UILabel message = Singleton<PanelTop>.Get.message;
		UIPanel getUp = Singleton<PanelFallQTE>.Get.GetComponent<UIPanel>();
		// The get-up panel is tapped until it is disabled. The message then reads the
		// avoided-accident text and hides within 3.
		Assert.True(Launcher.FramesUntil(() => getUp.enabled, 2));
		while (getUp.enabled)
		{
			Program.Run("click HudActions.PlayerGetUp");
			Launcher.Frames(0.2f);
		}
		Assert.Equal("Accident évité", message.text);
		Assert.True(Launcher.FramesUntil(() => !message.gameObject.activeSelf, 3));
	}

	[Fact]
	public void TheBoxsGreenRunUpWinsASlideGrabThenItsRecoveryPlaysTheChosenTrickWithItsPhoto()
	{
		Module module = StartRunUp(true, 3, C.MODULE_TYPE_BOX);
		Assert.Equal("Box", module.strName);
		PanelChooseType choose = Singleton<PanelChooseType>.Get;
		Assert.Equal(new[] { true, true, true, false }, choose.buttons.Select(b => b.gameObject.activeSelf));
		// The third button picks the back flip and shows its picture, as on the jump.
		Assert.Same(choose.images[6], choose.buttons[2].GetComponent<UITexture>().mainTexture);
		// The timed button fills by the step of the level played.
		Singleton<PanelQTE>.Get.levels[0].buttonPercentAdded = 0f;
		PressOn(module, "click PanelChooseType.clicButton2");
		Assert.Equal(SequenceType.Rotation_360, P.refFigureType);
		Assert.Equal(C.RESULT_GREEN, P.iResultQTE);
		// On a box a plain Slide is also accepted.
		WinSlideGrab("PropBox", SequenceType.Slide50, SequenceType.Slide50Nose, SequenceType.Slide50Tail, SequenceType.Slide);
		SceneSequence sequence = Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>();
		// After the slide grab, the chosen 360 rotation plays and trick 3's photo is saved before
		// that sequence ends.
		Assert.True(Launcher.FramesUntil(() => P.isInSequence && sequence.refType == SequenceType.Rotation_360, 5));
		Assert.True(Launcher.FramesUntil(() => Persistant.arrTrickDone.Contains(3), 6));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Album", "Trick_3")));
		Assert.False(P.isInSequence);
		Assert.Equal("Bonne réception !", Singleton<PanelTop>.Get.message.text);
		Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 10));
		Assert.Equal((int)Player.State.RIDE, P.iState);
		Assert.Equal(25 + 10 + 50 + 30, Score());
	}

	[Fact]
	public void ARunUpOntoTheBoxWithoutPressFailsTheRecoveryAndFalls()
	{
		// With no press on a difficulty 2 box, the recovery fails and a plain fall plays with the
		// box prop.
		Module module = StartRunUp(true, 2, C.MODULE_TYPE_BOX);
		LevelManager.instance.iTotalSecurity = 100;
		Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 20));
		Assert.Contains(C.FAIL_ID_RETABLISSEMENT, Persistant.arrFailMessage);
		Assert.Equal("Rétablissement raté ...", Singleton<PanelTop>.Get.message.text);
		Assert.Equal(SequenceType.Fall, Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>().refType);
		Assert.True(Shown("PropBox") && !Shown("PropRail"));
	}

	[Fact]
	public void EachBumpOfTheWhoopsIsPressedOnItsGreenForTenPointsAndMoreSpeedThenTheRideGoesOnBesideIt()
	{
		Module module = StartRunUp(true, 2, C.MODULE_TYPE_WHOOPS);
		Assert.Equal("Whoops", module.strName);
		Assert.True(module.isTaking3Lanes);
		int lane = module.iLane;
		for (int bump = 0; bump < 3; bump++)
		{
			// Each bump has its own band, BandeElan0 to BandeElan2. The trick chooser stays hidden
			// and the Lower button shows.
			Assert.True(Launcher.FramesUntil(() => P.isInState((int)Player.State.QTE_ELAN_VALIDATION) && P.refBandeElan.name == "BandeElan" + bump, 10));
			Assert.False(Singleton<PanelChooseType>.Get.gameObject.activeSelf);
			Assert.NotNull(Singleton<PanelButtons>.Get.GetButton("Lower"));
			// Speed grows by a quarter per bump: 1, 1.25 and 1.5 times fSpeedMod.
			Assert.Equal((1f + 0.25f * bump) * LevelManager.instance.fSpeedMod, P.mySplineMove.speed, 3);
			PressOn(module, "click HudActions.PlayerLower", "BandeElan" + bump);
			Assert.Equal(C.RESULT_GREEN, P.iResultQTE);
			Assert.Equal("Parfait !", Singleton<PanelTop>.Get.message.text);
		}
		Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 10));
		Assert.Equal(0f, P.iSpeedWhoops);
		// Leaving the whoops puts the player beside it: lane 1 goes to 3, and any other lane to 1.
		Assert.Equal(lane == 1 ? 3 : 1, Container.instance.iLane);
		Assert.Equal((int)Player.State.RIDE, P.iState);
		// 25 + 10 + 3 × 10 gives 65.
		Assert.Equal(25 + 10 + 3 * 10, Score());
	}

	[Fact]
	public void AWhoopsBumpWithoutPressLosesControlAndFalls()
	{
		Module module = StartRunUp(true, 2, C.MODULE_TYPE_WHOOPS);
		// Only the first bump is pressed; a later bump left unpressed loses control.
		PressOn(module, "click HudActions.PlayerLower", "BandeElan0");
		LevelManager.instance.iTotalSecurity = 100;
		Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 20));
		Assert.Contains(C.FAIL_ID_WHOOPS, Persistant.arrFailMessage);
		Assert.Equal(SequenceType.Fall, Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>().refType);
		Assert.True(Shown("PropWhoops"));
	}

	[Fact]
	public void EachBankedTurnIsWonByTappingTheOppositeSideAsOftenAsAskedAndTheRideLeavesItOnTheRight()
	{
		Module module = Enter(2, true, C.MODULE_TYPE_VIRAGE);
		Assert.Equal("Virage relevé", module.strName);
		int lane = module.iLane;
		PanelQTEVirage virage = Singleton<PanelQTEVirage>.Get;
		// Turn n asks for n taps. Turns 1 and 3 show the left button and turn 2 the right, and
		// time runs at half speed until the turn is won.
		for (int turn = 1; turn <= 3; turn++)
		{
			Assert.True(Launcher.FramesUntil(() => virage.gameObject.activeSelf, 10));
			Assert.Equal((int)Player.State.QTE_VIRAGES_VALIDATION, P.iState);
			Assert.Equal(0.5f, Time.timeScale);
			Assert.True(module.additionalPart.gameObject.activeSelf);
			Assert.Equal("Appuie " + turn + " fois !", virage.indication.text);
			bool right = turn != 2;
			Assert.True(virage.buttonleft.gameObject.activeSelf == right && virage.buttonright.gameObject.activeSelf == !right);
			for (int tap = 0; tap < turn; tap++)
			{
				Program.Run(right ? "click PanelQTEVirage.ClickQTButtonGauche" : "click PanelQTEVirage.ClickQTButtonDroite");
				Launcher.Frames(0.1f);
			}
			Assert.False(virage.gameObject.activeSelf);
			Assert.Equal(C.RESULT_GREEN, P.iResultQTE);
			Assert.Equal("Parfait !", Singleton<PanelTop>.Get.message.text);
			Assert.Equal(1f, Time.timeScale);
			// At the turn's end the win puts back the sequence rig and the module camera.
			Transform end = module.transform.Find("PathVirages/WP" + (2 * turn - 1));
			Assert.True(Launcher.FramesUntil(() => P.transform.position.z >= end.position.z, 5));
			Assert.False(P.sequenceQTE.activeSelf);
			Assert.True(P.camModule.gameObject.activeSelf);
		}
		Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 10));
		Assert.False(module.additionalPart.gameObject.activeSelf);
		// The exit lane is two above the module's lane, capped at 4; lane 3 gives 4.
		Assert.Equal(System.Math.Min(lane + 2, 4), Container.instance.iLane);
		Assert.Equal((int)Player.State.RIDE, P.iState);
		Assert.Equal(25 + 10 + 3 * 10, Score());
	}

	[Fact]
	public void ABankedTurnTappedOnTheWrongSideOrNotAtAllFalls()
	{
		// Two failures: a tap on the wrong side, and null, which taps nothing. Both drop the
		// player out with the turns fail and time back at normal speed.
		foreach (string press in new[] { "click PanelQTEVirage.ClickQTButtonDroite", null })
		{
			Enter(2, true, C.MODULE_TYPE_VIRAGE);
			LevelManager.instance.iTotalSecurity = 100;
			Assert.True(Launcher.FramesUntil(() => Singleton<PanelQTEVirage>.Get.gameObject.activeSelf, 10));
			if (press != null) Program.Run(press);
			Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 10));
			Assert.Contains(C.FAIL_ID_VIRAGES, Persistant.arrFailMessage);
			Assert.False(Singleton<PanelQTEVirage>.Get.gameObject.activeSelf);
			Assert.Equal(1f, Time.timeScale);
			Assert.True(Shown("PropVirage"));
		}
	}
}
