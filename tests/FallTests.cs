/*
 * Drives a level through Launcher frames and Program commands to check falls, deaths, the
 * wounded-rider and photo events, and the debug keys. It asserts on the game's singletons, save
 * data and panels. ToObstacle and ToEvent bring a fresh level to the state a test needs.
 * ToObstacle sets the security and puts the player in the lane of the nearest placed obstacle.
 * ToEvent waits for an event of a given id and fires its zone trigger. Each test begins from a new
 * save through LevelTests.StartLevel or Launcher, which also turns off test parallelization.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FallTests
{
	static Player P { get { return Player.instance; } }

	/// <summary>Rides until an obstacle is placed, then moves to its lane.</summary>
	static void ToObstacle(int security)
	{
		LevelTests.StartLevel(0);
		Launcher.Frames(3f);
		// Set after the level has loaded, because loading computes iTotalSecurity from the
		// equipped gear (see the security test in LevelTests). With 100 the security roll passes
		// and with -1 it fails, as TheSecurityRoll test checks.
		LevelManager.instance.iTotalSecurity = security;
		// Waits up to 30 s of game time for any pooled obstacle to be placed; NearestObstacle
		// needs one active, or First throws.
		Assert.True(Launcher.FramesUntil(() => LevelManager.instance.arrLevelObstacles.Any(o => o.activeInHierarchy), 30));
		// The player's container takes the lane of the obstacle that the next `trigger Obstacle`
		// reaches.
		Container.instance.iLane = NearestObstacle().iLane;
		Container.instance.resetPosition(false);
	}

	/// <summary>The active obstacle nearest to the player, the one `trigger Obstacle` reaches.</summary>
	internal static Obstacle NearestObstacle()
	{
		// Only active obstacles count, ranked by straight-line distance from the player's
		// transform; First throws when none is active, which is why ToObstacle waits for one.
		return LevelManager.instance.arrLevelObstacles.Where(o => o.activeInHierarchy).OrderBy(o => Vector3.Distance(o.transform.position, P.transform.position)).First().GetComponent<Obstacle>();
	}

	[Fact]
	public void ASurvivedFallPlaysTheFallSequenceThenTheGetUpChallengeLetsTheRideGoOn()
	{
		// Security 100 passes the roll, so the obstacle gives a survived fall: state CHUTE, one
		// fall counted in the save and in PlayerPrefs, and the Fall sequence playing. The generic
		// fail message is recorded even though the player lives.
		ToObstacle(100);
		Program.Run("trigger Obstacle");
		Assert.Equal((int)Player.State.CHUTE, P.iState);
		Assert.Equal(1, GameData.data.iFallCount);
		Assert.Equal(1, PlayerPrefs.GetInt("stat_nb_chutes", 0));
		SceneSequence sequence = Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>();
		Assert.True(sequence.gameObject.activeSelf);
		Assert.Equal(SequenceType.Fall, sequence.refType);
		Assert.Contains(C.FAIL_ID_GENERIC, Persistant.arrFailMessage);

		PanelFallQTE qte = Singleton<PanelFallQTE>.Get;
		// Within 5 s the get-up challenge panel opens, and by then the fall sequence has ended.
		Assert.True(Launcher.FramesUntil(() => qte.GetComponent<UIPanel>().enabled, 5));
		Assert.False(sequence.gameObject.activeSelf);
		Assert.Equal("Relève-toi vite !", Singleton<PanelTop>.Get.message.text);
		Assert.NotNull(Singleton<PanelButtons>.Get.GetButton("GetUp"));
		// Each tap refills the bar by a step.
		Program.Run("click HudActions.PlayerGetUp");
		// A single tap leaves the panel open, so one step does not fill the bar.
		Launcher.Frames(0.2f);
		Assert.True(qte.GetComponent<UIPanel>().enabled);
		// At most four more taps, 0.2 s apart, stopping as soon as the panel closes; five taps in
		// all must be enough, since the panel has to be closed afterwards.
		for (int i = 0; i < 4 && qte.GetComponent<UIPanel>().enabled; i++)
		{
			Program.Run("click HudActions.PlayerGetUp");
			Launcher.Frames(0.2f);
		}
		Assert.False(qte.GetComponent<UIPanel>().enabled);
		Assert.Equal("Accident évité", Singleton<PanelTop>.Get.message.text);
		// Back to RIDE within 3.5 s, and a second later the tracker is moving again.
		Assert.True(Launcher.FramesUntil(() => P.iState == (int)Player.State.RIDE, 3.5f));
		Launcher.Frames(1f);
		Assert.True(Tracker.instance.mySplineMove.speed > 0);
	}

	[Fact]
	public void TheSecurityRollDecidesAndEachSurvivedFallLowersItByTheDifficulty()
	{
		LevelTests.StartLevel(3);
		LevelManager.instance.iTotalSecurity = 100;
		// Fifty rolls each way: at security 100 every roll passes, at -1 every roll fails.
		Assert.True(Enumerable.Range(0, 50).All(_ => P.securityRoll()));
		LevelManager.instance.iTotalSecurity = -1;
		Assert.True(Enumerable.Range(0, 50).All(_ => !P.securityRoll()));
		LevelManager.instance.iTotalSecurity = 100;
		// A fall at difficulty 3 takes 15 off the security: 100 becomes 85.
		P.fall(C.SEQUENCE_CHUTE_OBSTACLE, "Module", false, null);
		Assert.Equal(85, LevelManager.instance.iTotalSecurity);
	}

	[Fact]
	public void ADeathTakesAFailPhotoForEachMessageAndTheMenuShowsThem()
	{
		// Security -1 fails the roll, so the obstacle kills. With a fresh save's default gear the
		// no-helmet, no-back-protector and generic messages are recorded, in that order.
		ToObstacle(-1);
		Program.Run("trigger Obstacle");
		Assert.Equal((int)Player.State.MORT, P.iState);
		Assert.Equal(new[] { C.FAIL_ID_NOHELMET, C.FAIL_ID_NODORSAL, C.FAIL_ID_GENERIC }, Persistant.arrFailMessage);
		Assert.Equal(1, GameData.data.iDeathCount);
		// Up to 8 s of ride to get back to the menu, then 0.1 s for the menu to open its first
		// screen.
		Assert.True(LevelTests.RideToTheMenu(8));
		Launcher.Frames(0.1f);
		// Each recorded fail message leaves a photo in the save's Album folder, named by
		// ACHIEVEMENTS_NAME.
		foreach (int fail in new[] { C.FAIL_ID_GENERIC, C.FAIL_ID_NODORSAL, C.FAIL_ID_NOHELMET })
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Album", C.ACHIEVEMENTS_NAME[fail])));
		// The menu opens on the photo screen showing the generic message, the last of the three
		// recorded: its name, its text and the same texture PhotoManager holds for it.
		Assert.Equal("ScreenPhoto", AScreen.currentScreen);
		ScreenPhoto photo = (ScreenPhoto)Singleton<Screens>.Get.GetScreen("ScreenPhoto");
		Assert.Equal(C.ACHIEVEMENTS_NAME[C.FAIL_ID_GENERIC], photo.photoFail.GetComponentInChildren<UILabel>().text);
		Assert.Equal(C.FAIL_TEXT[C.FAIL_ID_GENERIC], photo.note.text);
		Assert.Same(PhotoManager.GetPictureFail(C.FAIL_ID_GENERIC), photo.photoFail.mainTexture);
	}

	[Fact]
	public void TheHelmetAndBackProtectorMessagesFollowTheEquippedGear()
	{
		// Same start as LevelTests.StartLevel, except that a helmet and a back protector are
		// equipped before the level loads, since loading reads the gear.
		Launcher.NewSaveFolder();
		Launcher.Launch();
		GameData.data.gearEquipped[0] = "Gear_Head_0";
		GameData.data.gearEquipped[3] = "Gear_Dorsal_1";
		for (int i = 0; i < 30; i++) GameData.data.tuto[i] = true;
		Persistant.iDifficulty = 0;
		Application.LoadLevel(Scenes.LevelName);
		Launcher.Frames(0.1f);
		// fall is called directly, with no trigger; with the helmet and back protector on, neither
		// gear message may be among those it records.
		P.fall(C.SEQUENCE_CHUTE_MODULE, "Whoops", true, null);
		Assert.Empty(Persistant.arrFailMessage.Intersect(new[] { C.FAIL_ID_NODORSAL, C.FAIL_ID_NOHELMET }));
	}

	[Fact]
	public void ARiderHittingTheFallenPlayerEndsTheRun()
	{
		ToObstacle(100);
		// Riders that stood on the slope as walkers went back to the pool.
		foreach (Rider walker in LevelManager.instance.arrLevelRiders.Select(r => r.GetComponent<TrackerRider>().myRider).Where(r => !r.myTracker.gameObject.activeSelf))
		{
			walker.iSpecialId = 2;
			walker.DestroyRider();
		}
		Program.Run("trigger Obstacle");
		PanelFallQTE qte = Singleton<PanelFallQTE>.Get;
		// The get-up challenge opens and, with no taps, closes again within 10 s.
		Assert.True(Launcher.FramesUntil(() => qte.GetComponent<UIPanel>().enabled, 5));
		Assert.True(Launcher.FramesUntil(() => !qte.GetComponent<UIPanel>().enabled, 10));
		// Exactly one active rider carries screwObstales, the one sent down the player's lane;
		// Single throws if there are none or several.
		Rider killer = LevelManager.instance.arrLevelRiders.Select(r => r.GetComponent<TrackerRider>().myRider).Single(r => r.myTracker.gameObject.activeSelf && r.screwObstales);
		Assert.Equal(Container.instance.iLane, killer.myContainer.iLane);
		// The sent rider reaching the fallen player kills: MORT, the rider message instead of
		// TRAVERSY, and the FallGround sequence.
		Program.Run("trigger RiderBody");
		Assert.Equal((int)Player.State.MORT, P.iState);
		Assert.Contains(C.FAIL_ID_RIDER_GETUP, Persistant.arrFailMessage);
		Assert.DoesNotContain(C.FAIL_ID_TRAVERSY, Persistant.arrFailMessage);
		Assert.Equal(SequenceType.FallGround, Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>().refType);
		// After the ride back to the menu, the run still counts as lost.
		Assert.True(LevelTests.RideToTheMenu(8));
		Assert.False(Persistant.hasWin);
	}

	/// <summary>Rides until an event of that id is on the track and the player is in its zone.</summary>
	static EventModule ToEvent(int id)
	{
		LevelTests.StartLevel(0);
		// Security 100 keeps the roll passing, so an obstacle hit on the way is not a death.
		LevelManager.instance.iTotalSecurity = 100;
		// Waits up to 60 s for the current track to hold an event with this id; currentEvent is
		// null on tracks without one.
		Assert.True(Launcher.FramesUntil(() => LevelManager.instance.currentTrack.GetComponent<Track>().currentEvent?.id == id, 60));
		EventModule module = LevelManager.instance.currentTrack.GetComponent<Track>().currentEvent;
		// Then waits up to 10 s until the tracker is within 20 units in z of the event, taken as
		// being inside its zone, before firing the zone's trigger.
		Assert.True(Launcher.FramesUntil(() => Tracker.instance.transform.position.z > module.transform.position.z - 20, 10));
		Program.Run("trigger TriggerEvent");
		// The trigger makes this module the player's current event, which the later clicks act on.
		Assert.Same(module, P.currentEvent);
		return module;
	}

	[Fact]
	public void StoppingBesideTheWoundedRiderOffersTheAlertWhichScoresAndPlaysTheRescue()
	{
		// Id 0 is the wounded rider. Stopping beside it shows the Alert button after a second and
		// puts the player in the immunity zone.
		EventModule wounded = ToEvent(0);
		Program.Run("click HudActions.StopSlide");
		Launcher.Frames(1f);
		Assert.True(Singleton<PanelButtons>.Get.GetButton("Alert").gameObject.activeSelf);
		Assert.True(P.isInImmunityZone);
		// The alert shows its message at once. 1.1 s later the rescue sequence plays with its own
		// camera and the wounded rider is hidden.
		Program.Run("click HudActions.Alert");
		Assert.Equal("Blessé signalé !", Singleton<PanelTop>.Get.message.text);
		Launcher.Frames(1.1f);
		SceneSequence sequence = Singleton<SceneManager>.Get.sceneSequence.GetComponent<SceneSequence>();
		Assert.Equal(SequenceType.Secours, sequence.refType);
		Assert.True(sequence.cameraSecours.gameObject.activeSelf);
		Assert.False(wounded.gameObject.activeSelf);
		Assert.True(Launcher.FramesUntil(() => P.iState == (int)Player.State.RIDE, 5));
		// endLevel moves the run's points into the save's totalScore; the test expects 25 from the
		// rescue alert.
		Singleton<PanelTop>.Get.score.endLevel();
		Assert.Equal(25, GameData.data.totalScore);

		// Leaving the event before the rescue plays lets the ride go on.
		ToEvent(0);
		Program.Run("click HudActions.StopSlide");
		Launcher.Frames(1f);
		Program.Run("click HudActions.Alert");
		Program.Run("leave TriggerEvent");
		Assert.True(Launcher.FramesUntil(() => P.iState == (int)Player.State.RIDE, 2));
	}

	[Fact]
	public void PassingTheWoundedRiderWarnsAndRidingIntoItFallsWithItsMessage()
	{
		EventModule wounded = ToEvent(0);
		// Skipping the wounded rider hides it, clears the current event and shows the not-saved
		// tutorial in the bottom panel.
		Program.Run("trigger SkipEvent");
		Assert.False(wounded.gameObject.activeSelf);
		Assert.Null(P.currentEvent);
		Assert.Equal("Tuto" + C.TUTO_WOUNDED_NOT_SAVED, Singleton<PanelBottom>.Get._texture.mainTexture.name);
		Assert.True(Singleton<PanelBottom>.Get.gameObject.activeSelf);

		wounded = ToEvent(0);
		// Riding into the wounded rider is a fall, recorded with the wounded message, and the
		// rider is hidden.
		Program.Run("trigger Body");
		Assert.Equal((int)Player.State.CHUTE, P.iState);
		Assert.Contains(C.FAIL_ID_WOUNDED, Persistant.arrFailMessage);
		Assert.False(wounded.gameObject.activeSelf);
	}

	[Fact]
	public void PhotographingFromAnEdgeLaneStartsThePhotoChallengeWhoseWinScoresEachPhoto()
	{
		// Id 1 is the photo event. Two left slides of 0.6 s each take the player from the starting
		// lane 2 to edge lane 0, where stopping offers the Photo button.
		ToEvent(1);
		Program.Run("click HudActions.SlideLeft");
		Launcher.Frames(0.6f);
		Program.Run("click HudActions.SlideLeft");
		Launcher.Frames(0.6f);
		Program.Run("click HudActions.StopSlide");
		Launcher.Frames(1f);
		Assert.True(Singleton<PanelButtons>.Get.GetButton("Photo").gameObject.activeSelf);
		Program.Run("click HudActions.Photo");
		PanelPhotoQTE qte = Singleton<PanelPhotoQTE>.Get;
		Assert.True(Launcher.FramesUntil(() => qte.gameObject.activeSelf, 2));
		Assert.Equal((int)Player.State.QTE_PHOTOS, P.iState);
		int photos = 0;
		// Each round clicks the visible button whose texture comes first in qte.images, then waits
		// 0.6 s; the loop runs until the challenge panel hides itself.
		while (qte.gameObject.activeSelf)
		{
			UIButton best = qte.buttons.Where(b => b.gameObject.activeSelf).OrderBy(b => System.Array.IndexOf(qte.images, b.GetComponent<UITexture>().mainTexture)).First();
			Program.Run("click PanelPhotoQTE.ClickQTButton " + best.name);
			photos++;
			Launcher.Frames(0.6f);
		}
		Assert.True(Launcher.FramesUntil(() => P.iState == (int)Player.State.RIDE, 1));
		Assert.Equal("Photos réussies !", Singleton<PanelTop>.Get.message.text);
		Singleton<PanelTop>.Get.score.endLevel();
		// Each photo is worth 5 points, so three photos would give 15.
		Assert.Equal(5 * photos, GameData.data.totalScore);
	}

	[Fact]
	public void PhotographingFromAMiddleLaneSendsARider()
	{
		// Without sliding, the player stays in the middle starting lane. A photo there sets
		// isDeadByPhoto, drops the event and sends a rider marked screwObstales.
		ToEvent(1);
		Program.Run("click HudActions.StopSlide");
		Launcher.Frames(1f);
		Program.Run("click HudActions.Photo");
		Assert.True(P.isDeadByPhoto);
		Assert.Null(P.currentEvent);
		Assert.Contains(LevelManager.instance.arrLevelRiders, r => r.activeSelf && r.GetComponent<TrackerRider>().myRider.screwObstales);
	}

	[Fact]
	public void TheDebugKeysStartTheAccidentChallengeAddPointsAndChangeTheLayout()
	{
		LevelTests.StartLevel(0);
		Launcher.Frames(3f);
		// Debug key A starts the accident challenge: the player is stationed, and six buttons are
		// spread over the panel's placeholders.
		Program.Run("key A");
		PanelAccidentQTE accident = Singleton<PanelAccidentQTE>.Get;
		Assert.True(accident.GetComponent<UIPanel>().enabled);
		Assert.Equal((int)Player.State.STATIONING, P.iState);
		Assert.Equal(6, accident.placeholders.Sum(p => p.childCount));
		// Up to four good answers, 0.6 s apart, secure the zone.
		for (int i = 0; i < 4 && accident.GetComponent<UIPanel>().enabled; i++)
		{
			Program.Run("click PanelAccidentQTE.OnClickButtonGood");
			Launcher.Frames(0.6f);
		}
		Assert.Equal("Zone sécurisée", Singleton<PanelTop>.Get.message.text);

		// The final total is expected to be 100 + bonusPoints: the accident's bonus plus what
		// KeypadPlus adds. Alpha0 then empties the button layout, and Alpha1 brings back one that
		// holds the Stop button.
		Program.Run("key KeypadPlus");
		Program.Run("key Alpha0");
		Assert.Equal(0, Singleton<PanelButtons>.Get.placeholders.Sum(p => p.childCount));
		Program.Run("key Alpha1");
		Assert.NotNull(Singleton<PanelButtons>.Get.GetButton("Stop"));
		Singleton<PanelTop>.Get.score.endLevel();
		Assert.Equal(100 + accident.bonusPoints, GameData.data.totalScore);
	}
}
