/*
 * Drives the level scene from a fresh save. It covers pool sizes and seeded placement, the track
 * chain to the finish and its scoring, lane and stop controls, collectables, tutorials and
 * messages, the pause, security from gear, and placement rules. StartLevel and StartLevelWithSeed
 * give a test a loaded level after two frames. RideToTheMenu runs frames until a Screens object
 * exists, which is taken as the menu being back. Times are game seconds run through
 * Launcher.Frames and FramesUntil with real time off, so the tests do not depend on the machine's
 * speed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>A fresh save whose tutorials are seen, then the level scene as the menu loads it.</summary>
	internal static void StartLevel(int difficulty = 0, bool tutorialsSeen = true)
	{
		Launcher.NewSaveFolder();
		Launcher.Launch();
		// A fresh save has C.AVATAR_UNDEFINED; an avatar is set before the level loads.
		GameData.data.avatar = C.AVATAR_BOY;
		// 30 is the number of tutorial flags a new save holds. Marking them seen keeps tutorial
		// panels, which nearly freeze time, from showing.
		if (tutorialsSeen) for (int i = 0; i < 30; i++) GameData.data.tuto[i] = true;
		Persistant.iDifficulty = difficulty;
		Application.LoadLevel(Scenes.LevelName);
		Program.Frame();
		Program.Frame();
	}

	/// <summary>Runs the ride until the menu is back, at most that long.</summary>
	public static bool RideToTheMenu(float seconds = 120)
	{
		// Checks after each frame, up to seconds / FrameTime frames, and gives false if none of
		// them finds a Screens object.
		for (int i = 0; i < seconds / Engine.FrameTime; i++)
		{
			Program.Frame();
			if (GameObject.FindObjectOfType<Screens>() != null) return true;
		}
		return false;
	}

	static LevelManager Level { get { return LevelManager.instance; } }

	[Fact]
	public void TheLevelFillsItsPoolsPlacesItsContentFromTheSeedAndShowsTheHudAfterItsDelays()
	{
		// Difficulty 1 pools 6 tracks, one module, 2 events, 6 riders and 12 collectables. Its
		// route has 9 track slots, holding 2 modules, 2 events and 12 collectables.
		StartLevel(1);
		Assert.Equal(6, Level.arrLevelTracks.Count);
		Assert.Single(Level.arrLevelModules);
		Assert.Equal(2, Level.arrLevelEvents.Count);
		Assert.Equal(6, Level.arrLevelRiders.Count);
		Assert.Equal(12, Level.arrLevelCollectables.Count);
		Assert.Equal(9, Level.arrModuleLocations.Count);
		List<int> modules = new List<int>(Level.arrModuleLocations), events = new List<int>(Level.arrEventLocations), collectables = new List<int>(Level.arrCollectableLocations);
		Assert.Equal(2, modules.Count(m => m != -1));
		Assert.Equal(2, events.Count(e => e != -1));
		Assert.Equal(12, collectables.Sum());

		// The HUD appears in steps: the message after 1.1 s, and the slide buttons only after 2.6
		// s in all.
		Assert.False(Singleton<PanelTop>.Get.message.gameObject.activeSelf);
		Launcher.Frames(1.1f);
		Assert.Equal("2 modules à repérer", Singleton<PanelTop>.Get.message.text);
		Assert.Null(Singleton<PanelButtons>.Get.GetButton("Left"));
		Launcher.Frames(1.5f);
		Assert.NotNull(Singleton<PanelButtons>.Get.GetButton("Left"));

		// Reloading the level keeps the seed, and so places the modules and events as before.
		int seed = GameData.data.seedLevel[1];
		Application.LoadLevel(Scenes.LevelName);
		Launcher.Frames(0.1f);
		Assert.Equal(seed, GameData.data.seedLevel[1]);
		Assert.Equal(modules, Level.arrModuleLocations);
		Assert.Equal(events, Level.arrEventLocations);
	}

	[Fact]
	public void EachTrackHandsTheRideToTheNextOneUntilTheFinishBrakesItAndTheRunIsSavedAndScored()
	{
		StartLevel(0);
		List<GameObject> tracks = new List<GameObject>();
		// Up to 60 s of frames, stopping early if the level goes away or reaches its end.
		for (int i = 0; i < 60 / Engine.FrameTime && LevelManager.instance != null; i++)
		{
			// Records each change of current track once.
			if (tracks.LastOrDefault() != Level.currentTrack)
			{
				// The riders of the track left went back to the pool, though the pool may lay that track
				// again ahead: each rider stands on its own track.
				Assert.DoesNotContain(Level.arrLevelRiders, r => r.activeSelf && r.transform.position.z < r.GetComponent<TrackerRider>().myRider.currentTrack.bottom.position.z - 1);
				tracks.Add(Level.currentTrack);
			}
			if (Level.isAtEnd) break;
			Program.Frame();
		}
		Assert.True(Level.isAtEnd);
		// The ride starts on track 99, then track 0, and passes 9 tracks in all, never the same
		// object twice in a row. It ends with track 2 queued next and the player preparing for the
		// impact.
		Assert.Equal(99, tracks[0].GetComponent<Track>().id);
		Assert.Equal(0, tracks[1].GetComponent<Track>().id);
		Assert.Equal(9, tracks.Count);
		for (int i = 1; i < tracks.Count; i++) Assert.NotSame(tracks[i - 1], tracks[i]);
		Assert.Equal(2, Level.nextTrack.GetComponent<Track>().id);
		Assert.Equal((int)Player.State.PREPARE_IMPACT, Player.instance.iState);

		// Within 5 s the tracker stops, braking for the finish. The finish gives 100 points and
		// counts a finished run in the save and in PlayerPrefs.
		Assert.True(Launcher.FramesUntil(() => Tracker.instance.mySplineMove.speed == 0, 5));
		Assert.True(Player.instance.isBrakingForEnd);
		Assert.Equal(100, GameData.data.totalScore);
		Assert.Equal(1, GameData.data.iParcourtFinished);
		Assert.Equal(1, PlayerPrefs.GetInt("stat_nb_parcours_finis", 0));
		Assert.True(RideToTheMenu(3));
		Launcher.Frames(0.1f);
		Assert.Equal("ScreenScore", AScreen.currentScreen);
		Assert.Equal("Bien joué !", ((ScreenScore)Singleton<Screens>.Get.GetScreen("ScreenScore")).title.text);
	}

	[Fact]
	public void FinishingUnlocksTheGearTheNewTotalReachesAndARunWithTricksOpensOnThePhotos()
	{
		StartLevel(0);
		// 440 plus the finish's 100 makes 540, which reaches Gear_Ski_1.
		GameData.data.totalScore = 440;
		Singleton<PanelTop>.Get.InitScore();
		// A trick with its photo makes the menu open on the photo screen instead of the score
		// screen.
		Persistant.AddTrickDone(3);
		PhotoManager.AddPhotoTrick(new Texture2D(8, 6), 3);
		Assert.True(RideToTheMenu());
		Launcher.Frames(0.1f);
		Assert.Equal(540, GameData.data.totalScore);
		Assert.Contains("Gear_Ski_1", GameData.data.gearUnlocked);
		Assert.Equal("ScreenPhoto", AScreen.currentScreen);
	}

	[Fact]
	public void TheSlideButtonsChangeLanesTheStyleButtonsFlipTheLayoutAndStoppingInAMiddleLaneSendsARider()
	{
		StartLevel(0);
		Launcher.Frames(3f);
		// The lane changes at once, from the starting lane 2 to 1, while the container reaches x =
		// -4 only after the 0.6 s slide.
		Program.Run("click HudActions.SlideLeft");
		Assert.Equal(1, Container.instance.iLane);
		Launcher.Frames(0.6f);
		Assert.Equal(-4f, Container.instance.transform.localPosition.x, 2);
		Assert.Equal((int)Player.State.RIDE, Player.instance.iState);
		Program.Run("click HudActions.SlideRight");
		Launcher.Frames(0.6f);
		Assert.Equal(2, Container.instance.iLane);

		// Fakie mirrors the first placeholder's x, and regular puts it back.
		float x = Singleton<PanelButtons>.Get.placeholders[0].localPosition.x;
		Program.Run("click HudActions.SwitchFakie");
		Assert.Equal(-x, Singleton<PanelButtons>.Get.placeholders[0].localPosition.x);
		Program.Run("click HudActions.SwitchRegular");
		Assert.Equal(x, Singleton<PanelButtons>.Get.placeholders[0].localPosition.x);

		// Stopping in lane 2 starts a countdown held in fTimeStopped: between 3 and 5 s at first,
		// and between 1.9 and 4 s a second later.
		Program.Run("click HudActions.StopSlide");
		Assert.Equal((int)Player.State.STATIONING, Player.instance.iState);
		// 3 to 5 seconds, less the frame the click ran.
		Assert.InRange(Player.instance.fTimeStopped, 3f - Engine.FrameTime, 5f);
		Launcher.Frames(1f);
		Assert.Equal(0f, Tracker.instance.mySplineMove.speed);
		Assert.NotNull(Singleton<PanelButtons>.Get.GetButton("Go"));
		Assert.InRange(Player.instance.fTimeStopped, 1.9f, 4f);
		// The countdown's end shows as fTimeStopped above 900, within 20 s. By then one rider has
		// been sent down the player's lane and is moving forward in z.
		Assert.True(Launcher.FramesUntil(() => Player.instance.fTimeStopped > 900f, 20));
		Rider killer = Level.arrLevelRiders.Select(r => r.GetComponent<TrackerRider>().myRider).Single(r => r.myTracker.gameObject.activeSelf && r.screwObstales);
		Assert.Equal(2, killer.myContainer.iLane);
		float z = killer.myTracker.transform.position.z;
		Launcher.Frames(0.5f);
		Assert.True(killer.myTracker.transform.position.z > z);

		// Starting again returns to RIDE at once, and the tracker is moving a second later.
		Program.Run("click HudActions.StartSlide");
		Assert.Equal((int)Player.State.RIDE, Player.instance.iState);
		Launcher.Frames(1f);
		Assert.True(Tracker.instance.mySplineMove.speed > 0);
	}

	[Fact]
	public void StoppingInAnEdgeLaneSendsNoRider()
	{
		StartLevel(0);
		Launcher.Frames(3f);
		Program.Run("click HudActions.SlideLeft");
		Launcher.Frames(0.6f);
		Program.Run("click HudActions.SlideLeft");
		Launcher.Frames(0.6f);
		// Two left slides reach edge lane 0. Stopped there, fTimeStopped does not change over 6 s
		// and no rider is sent.
		Assert.Equal(0, Container.instance.iLane);
		Program.Run("click HudActions.StopSlide");
		float stopped = Player.instance.fTimeStopped;
		Launcher.Frames(6f);
		Assert.Equal(stopped, Player.instance.fTimeStopped);
		Assert.DoesNotContain(Level.arrLevelRiders, r => r.activeSelf && r.GetComponent<TrackerRider>().myRider.screwObstales);
	}

	[Fact]
	public void ACollectableAddsItsPointsAndLowersTheSavedCount()
	{
		StartLevel(0);
		// Waits up to 40 s for a collectable and takes the one nearest the player, the one
		// `trigger Collectable_Medium` is expected to reach.
		Assert.True(Launcher.FramesUntil(() => Level.arrLevelCollectables.Any(c => c.activeInHierarchy), 40));
		GameObject collectable = Level.arrLevelCollectables.Where(c => c.activeInHierarchy)
			.OrderBy(c => Vector3.Distance(c.transform.position, Player.instance.transform.position)).First();
		int saved = SaveManager.getCollectableCount(0);
		Program.Run("trigger Collectable_Medium");
		// The saved count drops at once. 0.3 s later the collectable is back, inactive, under the
		// level's pool, and endLevel brings its 100 points into the total.
		Assert.Equal(saved - 1, SaveManager.getCollectableCount(0));
		Launcher.Frames(0.3f);
		Assert.False(collectable.activeSelf);
		Assert.Same(Level.pool, collectable.transform.parent);
		Singleton<PanelTop>.Get.score.endLevel();
		Assert.Equal(100, GameData.data.totalScore);
	}

	[Fact]
	public void ATutorialShowsOnceFreezingTimeUntilDismissedPointsFillTheGaugeAndMessagesPulseAway()
	{
		// With tutorials left unseen, the module-arrows tutorial shows after 3.6 s, is marked
		// seen, and sets timeScale to 1e-7.
		StartLevel(0, false);
		Launcher.Frames(3.6f);
		PanelBottom bottom = Singleton<PanelBottom>.Get;
		Assert.True(bottom.gameObject.activeSelf);
		Assert.Equal("Tuto" + C.TUTO_MODULE_ARROWS, bottom._texture.mainTexture.name);
		Assert.True(GameData.data.tuto[C.TUTO_MODULE_ARROWS]);
		Assert.Equal(1e-7f, Time.timeScale);
		// With a tutorial up, another ShowMessage followed by an early QuitMessage leaves the
		// panel open. Only after 20.1 s more does QuitMessage close it and restore timeScale 1.
		bottom.ShowMessage(C.TUTO_MODULE_UNSPOTTED);
		Program.Run("click PanelBottom.QuitMessage");
		Assert.True(bottom.gameObject.activeSelf);
		Launcher.Frames(20.1f);
		Program.Run("click PanelBottom.QuitMessage");
		Assert.False(bottom.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		// A tutorial already seen does not show again.
		bottom.ShowMessage(C.TUTO_MODULE_ARROWS);
		Assert.False(bottom.gameObject.activeSelf);

		ScoreGauge gauge = Singleton<PanelTop>.Get.score;
		// 150 points fill the gauge to 150 / 600 = 0.25 after 0.6 s.
		gauge.AddPoints(150);
		Launcher.Frames(0.6f);
		Assert.Equal(150f / 600f, gauge.gauge.fillAmount, 3);

		PanelTop top = Singleton<PanelTop>.Get;
		Assert.False(top.message.gameObject.activeSelf);
		// A new message replaces the one shown. A non-permanent message is gone after 2.5 s; a
		// permanent one stays.
		top.ShowMessage("un", false);
		Assert.Equal("un", top.message.text);
		top.ShowMessage("deux", false);
		Assert.Equal("deux", top.message.text);
		Launcher.Frames(2.5f);
		Assert.False(top.message.gameObject.activeSelf);
		top.ShowMessage("permanent", true);
		Launcher.Frames(2.5f);
		Assert.True(top.message.gameObject.activeSelf);
	}

	[Fact]
	public void TheModuleAndQuestionAnnouncementsShowOnlyOnTracksThatHoldThem()
	{
		StartLevel(0);
		// The level is reloaded with seed 8, which must yield both kinds of announcement.
		StartLevelWithSeed(0, 8);
		PanelBottom bottom = Singleton<PanelBottom>.Get;
		List<string> shown = new List<string>();
		// A reused track that holds no module or no event keeps no current one.
		bool stale = false;
		while (true)
		{
			// Each track that begins with a module or a wounded rider announces it, as on a first play.
			GameData.data.tuto[C.TUTO_MODULE_UNSPOTTED] = GameData.data.tuto[C.TUTO_EVENT_WOUNDED_SPOTTED] = false;
			// Called on every frame while waiting, so a stale track met on the way is caught, not
			// only the one where a panel shows.
			bool Shown()
			{
				Track current = Level.currentTrack?.GetComponent<Track>();
				stale |= current?.currentEvent != null && current.eventslots.slots.All(s => s.childCount == 0)
					|| current?.currentModule != null && current.moduleslots.slots.All(s => s.childCount == 0);
				return bottom.gameObject.activeSelf;
			}
			// The loop ends the first time 60 s pass with no announcement.
			if (!Launcher.FramesUntil(Shown, 60)) break;
			Track track = Level.currentTrack.GetComponent<Track>();
			shown.Add(bottom._texture.mainTexture.name);
			// An unspotted-module announcement needs a filled module slot on the current track.
			// Any other announcement must be the wounded-rider one, with an id-0 event in a slot.
			if (shown.Last() == "Tuto" + C.TUTO_MODULE_UNSPOTTED) Assert.Contains(track.moduleslots.slots, s => s.childCount > 0);
			else
			{
				Assert.Equal("Tuto" + C.TUTO_EVENT_WOUNDED_SPOTTED, shown.Last());
				Assert.Contains(track.eventslots.slots, s => s.childCount > 0 && s.GetChild(0).GetComponent<EventModule>().id == 0);
			}
			// Waits 20.1 s before quitting, since the tutorial test shows that an earlier
			// QuitMessage leaves the panel open.
			Launcher.Frames(20.1f);
			Program.Run("click PanelBottom.QuitMessage");
		}
		Assert.Contains("Tuto" + C.TUTO_MODULE_UNSPOTTED, shown);
		Assert.Contains("Tuto" + C.TUTO_EVENT_WOUNDED_SPOTTED, shown);
		Assert.False(stale);
	}

	[Fact]
	public void ThePauseStopsTimeItsTogglesWorkAndQuittingReturnsToTheScoreScreen()
	{
		StartLevel(0);
		Launcher.Frames(3f);
		// The pause sets timeScale 0, and the tracker does not move over a second of frames.
		Program.Run("click PopupPause.Open");
		Assert.Equal(0f, Time.timeScale);
		float z = Tracker.instance.transform.position.z;
		Launcher.Frames(1f);
		Assert.Equal(z, Tracker.instance.transform.position.z);
		Program.Run("click PopupPause.ToggleSound");
		Assert.True(AudioManager.instance.sourceSound.mute);
		Program.Run("click PopupPause.ChangeQuality");
		// After a quality change, closing goes through an OK popup before timeScale is back at 1.
		Program.Run("click PopupPause.Close");
		Program.Run("click PopupOk.OnClickOk");
		Assert.Equal(1f, Time.timeScale);

		// Even with hasWin set, quitting from the pause leads to the score screen with the losing
		// title.
		Persistant.hasWin = true;
		Program.Run("click PopupPause.Open");
		Program.Run("click PopupPause.QuitGame");
		Launcher.Frames(0.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("ScreenScore", AScreen.currentScreen);
		Assert.Equal("Dommage ...", GameObject.FindObjectOfType<ScreenScore>().title.text);
		Assert.Equal(0, GameData.data.iQuality);
	}

	[Fact]
	public void SecurityIsTheEquippedGearsSumOverTwentyFiveCappedAtOneHundred()
	{
		Launcher.NewSaveFolder();
		Launcher.Launch();
		// Only the head gear differs from a fresh save's default set, which gives 55.
		GameData.data.gearEquipped[0] = "Gear_Head_6";
		Persistant.iDifficulty = 0;
		Application.LoadLevel(Scenes.LevelName);
		Launcher.Frames(0.1f);
		Assert.Equal(55, Level.iTotalSecurity);
		GameData.data.gearEquipped = new List<string> { "Gear_Head_6", "Gear_Jacket_3", "Gear_Pants_3", "Gear_Dorsal_1", "Gear_Boots_3", "Gear_Ski_3", "Gear_SkiPole_3", "Gear_Ski_Main" };
		// prepareLevel recomputes the security from this set without reloading the scene, and the
		// value stops at 100.
		Level.prepareLevel(0);
		Assert.Equal(100, Level.iTotalSecurity);
	}

	[Fact]
	public void ModulesGoOnEvenTracksEventsOnOddOnesAndCollectablesAtMostSixOffTheModuleTracks()
	{
		// Seeds 2477 and 4954 at difficulty 5. Modules go only on even slots and events only on
		// odd ones. Each slot gets 0 to 6 collectables, with none on a module's slot and none on
		// the first or last slot.
		foreach (int seed in new[] { 1, 2 })
		{
			StartLevelWithSeed(5, seed * 2477);
			for (int i = 0; i < Level.arrModuleLocations.Count; i++)
			{
				if (Level.arrModuleLocations[i] != -1) Assert.Equal(0, i % 2);
				if (Level.arrEventLocations[i] != -1) Assert.Equal(1, i % 2);
				Assert.InRange(Level.arrCollectableLocations[i], 0, 6);
				if (Level.arrModuleLocations[i] != -1) Assert.Equal(0, Level.arrCollectableLocations[i]);
			}
			Assert.Equal(0, Level.arrCollectableLocations[0]);
			Assert.Equal(0, Level.arrCollectableLocations.Last());
		}
	}

	static void StartLevelWithSeed(int difficulty, int seed)
	{
		// Starts a level only when there is none yet, so a test can call this again to reload with
		// another seed.
		if (GameData.data == null || LevelManager.instance == null) StartLevel(difficulty);
		// The seed is written into the save, so the reload below places the level from it.
		GameData.data.seedLevel[difficulty] = seed;
		SaveManager.setCollectableCount(difficulty, 0);
		Application.LoadLevel(Scenes.LevelName);
		Program.Frame();
		Program.Frame();
	}
}
