using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ModuleTests
{
	static Player P { get { return Player.instance; } }

	/// <summary>Rides until the module's track is reached, spotting it first if asked.</summary>
	public static Module RideToModule(int difficulty = 0, bool spot = true)
	{
		LevelTests.StartLevel(difficulty);
		Assert.True(Launcher.FramesUntil(() => LevelManager.instance.currentTrack.GetComponent<Track>().currentModule != null, 60));
		Module module = LevelManager.instance.currentTrack.GetComponent<Track>().currentModule;
		if (spot)
		{
			Program.Run("trigger TriggerReperage");
			Launcher.Frames(3.5f);
		}
		Transform trigger = module.transform.Find("TriggerModule");
		Assert.True(Launcher.FramesUntil(() => Tracker.instance.transform.position.z >= trigger.position.z - 1, 20));
		return module;
	}

	/// <summary>Enters the module, stops at its entry and starts the run-up.</summary>
	public static Module StartRunUp(bool spot = true)
	{
		Module module = RideToModule(0, spot);
		module.removeRiders();
		Program.Run("trigger TriggerModule");
		Program.Run("click HudActions.StopSlideAtModuleEntry");
		Launcher.Frames(1f);
		Program.Run("click HudActions.StartModuleSlide");
		Assert.True(Launcher.FramesUntil(() => P.isInState(Player.playerState.QTEElan), 10));
		return module;
	}

	static float Band(Module module, string tag, int which = 0)
	{
		return module.bandeElan.GetComponentsInChildren<BoxCollider>().Where(b => b.tag == tag).ElementAt(which).bounds.center.z;
	}

	[Fact]
	public void SpottingSlowsTheRideLooksAtTheModuleMarksItSpottedAndSavesIt()
	{
		Module module = RideToModule(0, false);
		Program.Run("trigger TriggerReperage");
		Assert.Equal((int)Player.State.REPERAGE, P.iState);
		Assert.Equal(LevelManager.instance.fBaseSpeed / 8, Tracker.instance.mySplineMove.speed);
		Assert.True(module.isRepere);
		Assert.Same(module.zoneAttente.GetComponent<ZoneArret>()._spottedXS, module.zoneAttente.GetComponent<ZoneArret>()._renderer.material);
		Assert.Equal("FlagXS", module.drapeau._material.mainTexture.name);
		Assert.True(SaveManager.getReperage(0, module.iIndexReperage));
		Assert.Equal("Module repéré : Tremplin !\nBravo, c'était le dernier !", Singleton<PanelTop>.Get.message.text);
		Launcher.Frames(0.2f);
		Assert.True(module.camReperage.gameObject.activeSelf);
		Launcher.Frames(3.3f);
		Assert.Equal((int)Player.State.RIDE, P.iState);
		Assert.False(module.camReperage.gameObject.activeSelf);
		Singleton<PanelTop>.Get.score.endLevel();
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
		Assert.True(P.camModule.gameObject.activeSelf == false && module.camElan.gameObject.activeSelf);
		Assert.Equal(module.iLane, Container.instance.iLane);
		Assert.True(Singleton<PanelChooseType>.Get.gameObject.activeSelf);
		float green = Band(module, "BandeVerte");
		Assert.True(Launcher.FramesUntil(() => P.transform.position.z >= green, 15));
		Program.Run("click PanelChooseType.clicButton1");
		Assert.Equal(0, P.iResultQTE);
		Assert.Equal(SequenceType.Droit, P.refFigureType);
		Assert.Equal("Parfait !", Singleton<PanelTop>.Get.message.text);

		PanelQTE qte = Singleton<PanelQTE>.Get;
		Assert.True(Launcher.FramesUntil(() => qte.gameObject.activeSelf, 5));
		Assert.Equal((int)Player.State.QTE_TRICK_VALIDATION, P.iState);
		while (qte.gameObject.activeSelf)
		{
			UIButton timed = qte.buttons.Single(b => b.gameObject.activeSelf && b.GetComponent<UITexture>().mainTexture == qte.images[7]);
			Program.Run("click PanelQTE.ClickQTButton " + timed.name);
			Launcher.Frames(0.6f);
		}
		Assert.True(P.isInSequence);
		Assert.True(Launcher.FramesUntil(() => P.iState == (int)Player.State.RIDE, 6));
		Assert.Contains(24, Persistant.arrTrickDone);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Album", "Trick_24")));
		Assert.NotNull(PhotoManager.GetPictureTrick(24));
		Assert.Equal("Bonne réception !", Singleton<PanelTop>.Get.message.text);

		Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 10));
		Assert.Equal((int)Player.State.RIDE, P.iState);
		Assert.True(P.camRide.gameObject.activeSelf);
		Assert.NotNull(Singleton<PanelButtons>.Get.GetButton("Stop"));
		Singleton<PanelTop>.Get.score.endLevel();
		Assert.Equal(25 + 10 + 50, GameData.data.totalScore);
	}

	[Fact]
	public void TheRunUpIsGradedByTheBandUnderThePlayerAndWhetherTheModuleIsSpotted()
	{
		Module module = StartRunUp();
		(string tag, int which, int spotted, int unspotted, bool early)[] cases =
			{ ("BandeVerte", 0, 0, 2, false), ("BandeOrange", 0, 2, 1, true), ("BandeRouge", 0, 1, 1, true), ("BandeRouge", 1, 1, 1, false) };
		foreach ((string tag, int which, int spotted, int unspotted, bool early) in cases)
			foreach (bool isRepere in new[] { true, false })
			{
				module.isRepere = isRepere;
				P.switchState(Player.playerState.QTEElan);
				P.refBandeElan = module.bandeElan;
				Vector3 position = P.transform.position;
				position.z = Band(module, tag, which);
				P.transform.position = position;
				P.isTooEarly = !early;
				P.checkQTEElan();
				Assert.Equal(isRepere ? spotted : unspotted, P.iResultQTE);
				if (P.iResultQTE == 1) Assert.Equal(early, P.isTooEarly);
			}
	}

	[Fact]
	public void ARunUpWithoutPressFallsShortOfTheLandingAndLeavingAnUnspottedModuleCountsItWithItsMessage()
	{
		Module module = StartRunUp(false);
		Assert.False(module.bandeElan.GetComponent<BandeElan>().isDisplayed);
		LevelManager.instance.iTotalSecurity = -1;
		Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 20));
		Assert.True(module.isRepere);
		Assert.Equal(0, LevelManager.instance.iModuleNotSpottedCount);
		Assert.Equal((int)Player.State.MORT, P.iState);
		Assert.Contains(2, Persistant.arrFailMessage);
		Assert.Contains(6, Persistant.arrFailMessage);
		Assert.Equal("Trajectoire trop longue !", Singleton<PanelTop>.Get.message.text);
	}

	[Fact]
	public void SignallingMakesTheWaitingRidersWaitLongerAndStartingWhileOneSignalsCrashesIntoIt()
	{
		Module module = RideToModule();
		do
		{
			module.removeRiders();
			module.generateRiders();
		}
		while (module.arrRider.Count == 0);
		Program.Run("trigger TriggerModule");
		Program.Run("click HudActions.StopSlideAtModuleEntry");
		Rider first = module.arrRider[0].GetComponent<Rider>();
		Assert.Equal(6, first.iState);
		Program.Run("click HudActions.Gesture");
		Assert.Equal((int)Player.State.SIGNAL_SHINE, P.iState);
		Launcher.Frames(0.8f);
		Assert.True(first.thumbUp.activeSelf);
		Assert.InRange(first.fTimeBeforeGoing, 3.8f, 6f);
		Assert.True(Launcher.FramesUntil(() => first.iState == 2, 8));
		LevelManager.instance.iTotalSecurity = 100;
		Program.Run("click HudActions.StartModuleSlide");
		Assert.Equal(3, first.iState);
		Launcher.Frames(1.1f);
		Assert.Null(P.currentModule);
		Assert.Contains(9, Persistant.arrFailMessage);
		Assert.True(P.isInSequence);
	}

	[Fact]
	public void TheTrickChallengeIsLostOnANormalButtonAndFalls()
	{
		Module module = StartRunUp();
		Assert.True(Launcher.FramesUntil(() => P.transform.position.z >= Band(module, "BandeVerte"), 15));
		Program.Run("click PanelChooseType.clicButton2");
		PanelQTE qte = Singleton<PanelQTE>.Get;
		Assert.True(Launcher.FramesUntil(() => qte.gameObject.activeSelf, 5));
		LevelManager.instance.iTotalSecurity = 100;
		UIButton normal = qte.buttons.FirstOrDefault(b => b.gameObject.activeSelf && b.GetComponent<UITexture>().mainTexture == qte.images[6]);
		Assert.NotNull(normal);
		Program.Run("click PanelQTE.ClickQTButton " + normal.name);
		Launcher.Frames(0.6f);
		Assert.Null(P.currentModule);
		Assert.Contains(7, Persistant.arrFailMessage);
		Assert.Equal((int)Player.State.CHUTE, P.iState);
	}

	/// <summary>Drives a module path's handlers as its waypoints would, on a module of that type.</summary>
	static WaypointsEvents DriveModule(int type)
	{
		Module module = RideToModule();
		module.iType = type;
		module.removeRiders();
		Program.Run("trigger TriggerModule");
		P.mySplineMove.Stop();
		WaypointsEvents events = module.pathStart.GetComponent<WaypointsEvents>();
		events.launchEvents(P.gameObject, 0);
		return events;
	}

	[Fact]
	public void TheGrindChallengeHoldsWhileTheRightSideIsPressedAndIsWonAtTheRailsEnd()
	{
		WaypointsEvents events = DriveModule(1);
		events.VNTModuleQTEGrind();
		PanelQTEGrind grind = Singleton<PanelQTEGrind>.Get;
		Launcher.Frames(0.2f);
		Assert.True(grind.gameObject.activeSelf);
		Assert.Equal((int)Player.State.QTE_GRIND_VALIDATION, P.iState);
		for (int i = 0; i < 20; i++)
		{
			Program.Run(grind.buttons[0].gameObject.activeSelf ? "click PanelQTEGrind.ClickQTButtonGauche" : "click PanelQTEGrind.ClickQTButtonDroite");
			Launcher.Frames(0.2f);
		}
		Assert.True(grind.gameObject.activeSelf);
		events.VNTModuleQTEGrindWin();
		Assert.False(grind.gameObject.activeSelf);
		Assert.Equal((int)Player.State.RIDE, P.iState);
	}

	[Fact]
	public void AnUnheldGrindFallsOffTheRail()
	{
		WaypointsEvents events = DriveModule(1);
		LevelManager.instance.iTotalSecurity = 100;
		events.VNTModuleQTEGrind();
		Assert.True(Launcher.FramesUntil(() => P.currentModule == null, 10), "state " + P.iState + " pos " + Singleton<PanelQTEGrind>.Get.barPos.fillAmount + " neg " + Singleton<PanelQTEGrind>.Get.barNeg.fillAmount + " active " + Singleton<PanelQTEGrind>.Get.gameObject.activeSelf + " errors " + string.Join("|", Engine.Errors));
		Assert.Contains(5, Persistant.arrFailMessage);
		Assert.Equal("Mauvais équilibre !", Singleton<PanelTop>.Get.message.text);
		Assert.Equal(SequenceType.FallSlide50, Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>().refType);
	}

	[Fact]
	public void EachBankedTurnIsWonOnTheOppositeSideUpToSixTapsAndLostOnTheOtherSide()
	{
		WaypointsEvents events = DriveModule(4);
		PanelQTEVirage virage = Singleton<PanelQTEVirage>.Get;
		for (int turn = 1; turn <= 7; turn++)
		{
			events.VNTModuleQTEVirage(true);
			Launcher.Frames(0.2f);
			Assert.Equal(0.5f, Time.timeScale);
			Assert.Equal("Appuie " + P.iVirageReleveCount + " fois !", virage.indication.text);
			Assert.True(virage.buttonleft.gameObject.activeSelf && !virage.buttonright.gameObject.activeSelf);
			for (int tap = 0; tap < System.Math.Min(turn, 6) && virage.gameObject.activeSelf; tap++)
			{
				Program.Run("click PanelQTEVirage.ClickQTButtonGauche");
				Launcher.Frames(0.1f);
			}
			Assert.False(virage.gameObject.activeSelf);
			Assert.Equal(0, P.iResultQTE);
			events.VNTModuleQTEVirageWin();
		}
		Assert.Equal(6, P.iVirageReleveCount);
		Assert.Equal(1f, Time.timeScale);

		LevelManager.instance.iTotalSecurity = 100;
		events.VNTModuleQTEVirage(false);
		Launcher.Frames(0.2f);
		Program.Run("click PanelQTEVirage.ClickQTButtonGauche");
		Launcher.Frames(0.1f);
		Assert.Null(P.currentModule);
		Assert.Contains(1, Persistant.arrFailMessage);
	}

	[Fact]
	public void TheRecoveryPlaysTheChosenTrickAndLandsForThirtyPoints()
	{
		WaypointsEvents events = DriveModule(2);
		P.iResultQTE = 0;
		P.refFigureType = SequenceType.Rotation_180;
		P.refFigureRotation = 180;
		events.VNTModuleSequenceRetablissement();
		Assert.True(P.isInSequence);
		Assert.Equal(0, P.currentModule.iType);
		Assert.True(Launcher.FramesUntil(() => !P.isInSequence && Singleton<PanelTop>.Get.message.text == "Bonne réception !", 6));
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Album", "Trick_2")));
		Singleton<PanelTop>.Get.score.endLevel();
		Assert.Equal(25 + 30, GameData.data.totalScore);
	}
}
