/*
 * Drives the menu scene end to end: each test starts from a new save folder and a launch, acts
 * through text commands given to Program.Run (clicks on screen methods, keys, mouse events), and
 * advances the game with Launcher.Frames before reading state from the Screens singleton and
 * GameData.data. Persistant carries values across scene loads, so a test sets it before
 * Application.LoadLevel to choose the first screen or the fail messages shown. Several tests
 * launch again after an action and only then check the saved values, so what they cover is the
 * state kept across a launch and not only the state held in memory.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>A fresh save, then the menu scene loaded as the level scene loads it.</summary>
	static void OpenMenu(string screen = "")
	{
		// NewSaveFolder comes before Launch so that the launch starts from the new, empty save.
		// The avatar, gear and album tests below depend on starting with nothing saved.
		Launcher.NewSaveFolder();
		Launcher.Launch();
		// Set before LoadLevel because the menu scene picks its first screen from this value when
		// it loads. ScreenAlbum passed here is why the next test finds that screen, and only it,
		// active.
		Persistant.sMenuScreenToDisplay = screen;
		Application.LoadLevel("Screens");
		// A short run of frames lets the scene's start-up code open the requested screen before
		// the test reads it.
		Launcher.Frames(0.1f);
	}

	/// <summary>
	/// Looks a screen up by name and casts it. A name whose screen is of another type throws
	/// InvalidCastException rather than returning null.
	/// </summary>
	static T Screen<T>(string name) where T : AScreen { return (T)Singleton<Screens>.Get.GetScreen(name); }
	/// <summary>
	/// A screen counts as open when its own GameObject is active (activeSelf), whatever the state
	/// of its parents.
	/// </summary>
	static bool IsOpen(string name) { return Singleton<Screens>.Get.GetScreen(name).gameObject.activeSelf; }
	static void Run(string command) { Program.Run(command); }

	[Fact]
	public void TheSplashShowsEachTextureInTurnThenLoadsTheMenuOnTheTitle()
	{
		Launcher.NewSaveFolder();
		// Console output is captured during the launch because the asserts read the order of the
		// lines tagged [splash] and [scene] that the launch writes.
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try
		{
			Launcher.Launch();
			Launcher.Frames(7f);
		}
		finally { Console.SetOut(console); }
		string log = output.ToString();
		// IndexOf gives -1 for a missing line, so the chain below also fails when a marker is
		// absent. For example, with Splash1 missing, s1 is -1 and s0 < s1 is false.
		int s0 = log.IndexOf("[splash] Splash0"), s1 = log.IndexOf("[splash] Splash1"), s2 = log.IndexOf("[splash] Splash2"), menu = log.IndexOf("[scene] Screens");
		// The whole log is passed as the message so that a failure shows what was printed.
		Assert.True(s0 >= 0 && s0 < s1 && s1 < s2 && s2 < menu, log);
		Assert.Equal("ScreenTitle", AScreen.currentScreen);
		Assert.True(IsOpen("ScreenTitle"));
		Assert.False(IsOpen("ScreenLevels"));

		// The play button pulses again when the title comes back.
		Transform play = Screen<AScreen>("ScreenTitle").transform.Find("Play");
		// Closing and reopening the title restarts the pulse. The scale is read right after
		// opening and compared 0.25 later, so a button that is not pulsing would show an equal
		// scale.
		Run("click ScreenTitle.Close");
		Run("click ScreenTitle.Open");
		Vector3 scale = play.localScale;
		Launcher.Frames(0.25f);
		Assert.NotEqual(scale, play.localScale);
	}

	[Fact]
	public void TheMenuOpensTheAskedScreenAndTheBackKeyLeadsToTheCoolZoneWhereItTogglesTheSettings()
	{
		OpenMenu("ScreenAlbum");
		Assert.True(IsOpen("ScreenAlbum"));
		// Exactly one active screen: opening the requested screen leaves every other one closed.
		Assert.Equal(1, Singleton<Screens>.Get.screens.Count(s => s.gameObject.activeSelf));

		// Escape on the album leads to the Cool Zone and records the album as the previous screen.
		Run("key Escape");
		Assert.True(IsOpen("ScreenCoolZone"));
		Assert.False(IsOpen("ScreenAlbum"));
		Assert.Equal("ScreenAlbum", AScreen.previousScreen);

		// On the Cool Zone the same key opens the settings popup. Pressed again, it closes the
		// popup and leaves the Cool Zone open beneath.
		Run("key Escape");
		Assert.True(Singleton<Screens>.Get.popupSettings.Opened);
		Run("key Escape");
		Assert.False(Singleton<Screens>.Get.popupSettings.gameObject.activeSelf);
		Assert.True(IsOpen("ScreenCoolZone"));
	}

	[Fact]
	public void AClickOnABodySavesTheAvatarAndTheChoiceIsOnlyOfferedWhileNoneIsSaved()
	{
		OpenMenu();
		ScreenAvatarSelection selection = Screen<ScreenAvatarSelection>("ScreenAvatarSelection");
		// With no avatar saved, the selection opens with its 3D scene. The boy model holds as many
		// animations as there are equipped gear entries.
		Run("click ScreenAvatarSelection.Open");
		Assert.True(IsOpen("ScreenAvatarSelection"));
		Assert.True(selection.sceneAvatarSelection.gameObject.activeSelf);
		Assert.Equal(GameData.data.gearEquipped.Count, selection.avatarBoy._animations.Count);
		Assert.Equal("Idle_Normal", selection.avatarGirl.currentAnim);

		// A Down followed by an Up on the boy's body acts as a click. It saves the boy avatar and
		// returns to the Cool Zone with the selection scene hidden.
		Run("mouse BodyBoy Down");
		Run("mouse BodyBoy Up");
		Assert.True(IsOpen("ScreenCoolZone"));
		Assert.False(selection.sceneAvatarSelection.gameObject.activeSelf);
		// The avatar is checked after a relaunch, as in the gear and settings tests, so the check
		// covers the value kept across a launch.
		Launcher.Launch();
		Assert.Equal(C.AVATAR_BOY, GameData.data.avatar);

		Application.LoadLevel("Screens");
		Launcher.Frames(0.1f);
		// Once an avatar is saved, opening the selection is refused and the Cool Zone shows
		// instead.
		Run("click ScreenAvatarSelection.Open");
		Assert.False(IsOpen("ScreenAvatarSelection"));
		Assert.True(IsOpen("ScreenCoolZone"));
	}

	[Fact]
	public void BrowsingTurnsTheCameraToTheNextLevelAndBringsTheInterfaceBack()
	{
		OpenMenu("ScreenLevels");
		ScreenLevels levels = Screen<ScreenLevels>("ScreenLevels");
		Assert.Equal("Tu as le niveau Ourson", levels.label.text);
		Assert.Equal("Facile", levels.label3.text);

		// Left from difficulty 0 wraps to the last one, index 5. The screen hides while the camera
		// turns and comes back after about 1.2.
		Run("click ScreenLevels.ClicLeft");
		Assert.False(IsOpen("ScreenLevels"));
		Launcher.Frames(1.2f);
		Assert.True(IsOpen("ScreenLevels"));
		Assert.Equal(5, levels.iCurrentDifficulty);
		Assert.Equal("Extrêmement difficile", levels.label3.text);
		Assert.True(levels.levelButtons[5].gameObject.activeSelf);
		Assert.False(levels.levelButtons[0].gameObject.activeSelf);
		Assert.True(levels.panneauExpert.activeSelf);
		// The camera ends at 0 degrees around Y (to one decimal) and the flash has faded to zero
		// alpha, which shows that the turn has finished rather than still being under way.
		Assert.Equal(0f, levels._cam.transform.eulerAngles.y, 1);
		Assert.Equal(0f, Singleton<PanelFlash>.Get.texture.alpha, 2);

		// Right from index 5 wraps back to 0, with its easy label.
		Run("click ScreenLevels.ClicRight");
		Launcher.Frames(1.2f);
		Assert.Equal(0, levels.iCurrentDifficulty);
		Assert.Equal("Facile", levels.label3.text);
	}

	[Fact]
	public void ALockedLevelBringsTheBearWithItsThreeLinesOfAdvice()
	{
		OpenMenu("ScreenLevels");
		ScreenLevels levels = Screen<ScreenLevels>("ScreenLevels");
		// One step right reaches difficulty 1. With the fresh save's score it is locked, whereas
		// the test that sets 700 points finds it open. Releasing the mouse on its sign brings the
		// bear.
		Run("click ScreenLevels.ClicRight");
		Launcher.Frames(1.2f);
		Run("mouse Panneau Up");
		Launcher.Frames(3.5f);
		UILabel text = levels.bearText.GetComponent<UILabel>();
		Assert.True(levels.bear.gameObject.activeSelf);
		Assert.True(levels.bearText.activeInHierarchy && levels.buttonText.activeInHierarchy && levels.labelText.activeInHierarchy);
		Assert.Equal("Hé ! Un bon conseil, ne surestime pas tes capacités !", text.text);
		// Each nextText click moves to the next of the three lines. The third click sends the bear
		// away after a short wait.
		Run("click ScreenLevels.nextText");
		Assert.Equal("Choisis des parcours adaptés à ton niveau ...", text.text);
		Run("click ScreenLevels.nextText");
		Assert.Equal("Sinon, tu vas finir à l'hosto !", text.text);
		Run("click ScreenLevels.nextText");
		Launcher.Frames(0.6f);
		Assert.False(levels.bear.gameObject.activeSelf);
		Assert.True(IsOpen("ScreenLevels"));
		// The locked sign leaves the browsed difficulty at 1 instead of resetting it.
		Assert.Equal(1, levels.iCurrentDifficulty);
	}

	[Fact]
	public void ThePlayersLevelFollowsTheLevelsThresholds()
	{
		OpenMenu("ScreenLevels");
		ScreenLevels levels = Screen<ScreenLevels>("ScreenLevels");
		// The thresholds are checked at their edge: 599 gives index 0 and 600 gives index 1, while
		// 12000 gives the top index, 6.
		GameData.data.totalScore = 599;
		Assert.Equal(0, Singleton<GameManager>.Get.GetPlayerLevelIndex());
		GameData.data.totalScore = 600;
		Assert.Equal(1, Singleton<GameManager>.Get.GetPlayerLevelIndex());
		GameData.data.totalScore = 12000;
		Assert.Equal(6, Singleton<GameManager>.Get.GetPlayerLevelIndex());
		// Open reads the score again, so the label shows the top level's text without reloading
		// the scene.
		levels.Open();
		Assert.Equal("Tu es la superstar du snowpark !", levels.label.text);
	}

	[Fact]
	public void AnOpenLevelSetsTheDifficultyAndLoadsTheLevelScene()
	{
		OpenMenu("ScreenLevels");
		// 700 points is past the 600 threshold, so the difficulty 1 level reached by one step
		// right is open, and releasing on its sign launches it.
		GameData.data.totalScore = 700;
		Run("click ScreenLevels.ClicRight");
		Launcher.Frames(1.2f);
		Run("mouse Panneau Up");
		Launcher.Frames(2.4f);
		ScreenLoading loading = Screen<ScreenLoading>("ScreenLoading");
		// The loading bar holds at half while no LevelManager exists yet, then reaches 0.9 once
		// the level scene is up. FramesUntil reports whether the condition became true within its
		// limit.
		Assert.True(Launcher.FramesUntil(() => loading.barFill.fillAmount == 0.5f, 1f));
		Assert.True(IsOpen("ScreenLoading") && LevelManager.instance == null);
		Launcher.Frames(0.3f);
		Assert.Equal(0.9f, loading.barFill.fillAmount);
		// The chosen difficulty survives the scene change in Persistant. The level scene builds
		// level 1 from it, and the menu's Screens object is gone.
		Assert.Equal(1, Persistant.iDifficulty);
		Assert.Equal(-1, Persistant.iLastLevelLaunched);
		Assert.Equal(1, LevelManager.instance.idLevel);
		Assert.Null(GameObject.FindObjectOfType<Screens>());
	}

	[Fact]
	public void TheGearGridLocksByScoreEquipsInPlaceOfTheSlotsGearAndSavesOnClose()
	{
		OpenMenu("ScreenCoolZone");
		// Boy avatar, 700 points and the first head gear unlocked: item 0 is unlocked by the save,
		// item 1 is the equipped default, and item 2 stays locked.
		GameData.data.avatar = C.AVATAR_BOY;
		GameData.data.totalScore = 700;
		GameData.data.gearUnlocked.Add("Gear_Head_0");
		Run("click ScreenCoolZone.Close");
		Run("click ScreenGear.Open");
		Launcher.Frames(0.2f);
		ScreenGear gear = Screen<ScreenGear>("ScreenGear");
		Assert.Equal("25%", gear.securityLevel.text);
		Assert.True(gear.btnPrevious.gameObject.activeSelf);
		Transform row = gear.grid.GetChild(0);
		Assert.Equal("Tête", row.GetComponent<ScreenGearGridCategory>().label.text);
		ScreenGearGridCategoryItem[] items = row.GetComponent<ScreenGearGridCategory>().items;
		Assert.Equal(new[] { "Gear_Head_0", "Gear_Head_1", "Gear_Head_2", "Gear_Head_3" }, items.Select(i => i.Data.name));
		Assert.True(items[1].Selected);
		Assert.False(items[0].Locked);
		Assert.True(items[2].Locked && items[2].padlock.gameObject.activeSelf);
		// A locked item's gauge shows progress as a fraction: 700 / 1400 = 0.5, to three decimals.
		Assert.Equal(700f / 1400f, items[2].gauge.fillAmount, 3);

		// Choosing item 0 replaces the head already in the slot instead of adding one, so the list
		// keeps its 8 entries. Security goes from 25% to 35%, and the info text shows the helmet's
		// text.
		Run("click ScreenGear.OnItemClicked Grid/0/Item0");
		Assert.True(items[0].Selected);
		Assert.False(items[1].Selected);
		Assert.Equal("Gear_Head_0", GameData.data.gearEquipped[0]);
		Assert.Equal(8, GameData.data.gearEquipped.Count);
		Assert.Equal("35%", gear.securityLevel.text);
		Assert.Equal("Un casque protège ta tête en cas de chute.", gear.gearInfo.text);

		// A click on the locked item leaves the equipped head unchanged.
		Run("click ScreenGear.OnItemClicked Grid/0/Item2");
		Assert.Equal("Gear_Head_0", GameData.data.gearEquipped[0]);

		// Switching the avatar moves to the girl and swaps the item icons to the _F set.
		Run("click ScreenGear.OnClickChangeAvatar");
		Assert.Equal(C.AVATAR_GIRL, GameData.data.avatar);
		Assert.Equal("icon_Gear_Head_0_F", items[0].icon.spriteName);

		// Escape closes the gear screen. After the relaunch, both the equipped head and the girl
		// avatar are still there.
		Run("key Escape");
		Launcher.Launch();
		Assert.Equal("Gear_Head_0", GameData.data.gearEquipped[0]);
		Assert.Equal(C.AVATAR_GIRL, GameData.data.avatar);
	}

	[Fact]
	public void TheSecurityFigureIsCappedAtOneHundred()
	{
		OpenMenu("ScreenCoolZone");
		// Every listed piece is also unlocked. GearManager.Init runs before Open so that the
		// screen reads the new list, and the label must then read exactly 100%.
		GameData.data.gearEquipped = new System.Collections.Generic.List<string> { "Gear_Head_6", "Gear_Jacket_3", "Gear_Pants_3", "Gear_Dorsal_1", "Gear_Boots_3", "Gear_Ski_3", "Gear_SkiPole_3", "Gear_Ski_Main" };
		GameData.data.gearUnlocked.AddRange(GameData.data.gearEquipped);
		GearManager.Init();
		Screen<ScreenGear>("ScreenGear").Open();
		Assert.Equal("100%", Screen<ScreenGear>("ScreenGear").securityLevel.text);
	}

	[Fact]
	public void TheAlbumShowsTheSavedPhotosOpensOneAndBrowsesAndDeletesThem()
	{
		OpenMenu("ScreenCoolZone");
		// Two trick photos, with ids 3 and 7, and one fail photo are added before the album opens.
		PhotoManager.AddPhotoTrick(new Texture2D(8, 6), 3);
		PhotoManager.AddPhotoTrick(new Texture2D(8, 6), 7);
		PhotoManager.AddPhotoFail(new Texture2D(8, 6), C.FAIL_ID_WHOOPS);
		Run("click ScreenCoolZone.Close");
		Run("click ScreenAlbum.Open");
		ScreenAlbum album = Screen<ScreenAlbum>("ScreenAlbum");
		Assert.Equal("FAILS", album.title.text);
		// The fail grid always holds 19 cells and the trick grid 25, filled or not. A cell with no
		// photo shows textureNone.
		Assert.Equal(19, album.grid.GetChildList().Count);
		Assert.Equal("Whoops !", album.grid.GetChild(0).GetComponent<ScreenAlbumPhotoItem>().label.text);
		Assert.Same(PhotoManager.GetPictureFail(C.FAIL_ID_WHOOPS), album.grid.GetChild(0).GetComponent<ScreenAlbumPhotoItem>().image.mainTexture);
		Assert.Same(album.textureNone, album.grid.GetChild(1).GetComponent<ScreenAlbumPhotoItem>().image.mainTexture);

		Run("click ScreenAlbum.SwitchCategory");
		Assert.Equal("TRICKS", album.title.text);
		Assert.Equal(25, album.grid.GetChildList().Count);
		// Cell 1 has no photo, so its click keeps the album open. Cell 3 opens the viewer with its
		// caption and the delete button.
		Run("click ScreenAlbum.OnItemClicked Photo1");
		Assert.True(IsOpen("ScreenAlbum"));
		Run("click ScreenAlbum.OnItemClicked Photo3");
		ScreenPhoto photo = Screen<ScreenPhoto>("ScreenPhoto");
		Assert.True(IsOpen("ScreenPhoto"));
		Assert.Equal(PhotoManager.GetCaption(3), photo.photo.GetComponentInChildren<UILabel>().text);
		Assert.True(photo.btnDelete.gameObject.activeSelf);
		// Next and previous step only through the saved photos and wrap around: 3 to 7, 7 back to
		// 3, then previous from 3 to 7.
		Run("click ScreenPhoto.nextPhoto");
		Assert.Equal(PhotoManager.GetCaption(7), photo.photo.GetComponentInChildren<UILabel>().text);
		Run("click ScreenPhoto.nextPhoto");
		Assert.Equal(PhotoManager.GetCaption(3), photo.photo.GetComponentInChildren<UILabel>().text);
		Run("click ScreenPhoto.previousPhoto");
		Assert.Equal(PhotoManager.GetCaption(7), photo.photo.GetComponentInChildren<UILabel>().text);

		// Deleting removes the Trick_7 file under Album and the cached picture, then returns to
		// the album, where cell 7 falls back to textureNone.
		Run("click ScreenPhoto.DeletePhoto");
		Assert.True(IsOpen("ScreenAlbum"));
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "Album", "Trick_7")));
		Assert.Null(PhotoManager.GetPictureTrick(7));
		Assert.Same(album.textureNone, album.grid.GetChild(7).GetComponent<ScreenAlbumPhotoItem>().image.mainTexture);
	}

	[Fact]
	public void TheSettingsMuteSaveCycleTheQualityResetTheGameAndShowTheLogoutOnlyWhenLoggedIn()
	{
		OpenMenu("ScreenCoolZone");
		PopupSettings settings = Singleton<Screens>.Get.popupSettings;
		// Escape on the Cool Zone opens the settings. While logged out, the logout button is
		// hidden.
		Run("key Escape");
		Assert.False(settings.btnFbLogout.gameObject.activeSelf);
		Run("click PopupSettings.ToggleMusic");
		Assert.True(AudioManager.instance.sourceMusic.mute);
		// One step of quality lands on the low setting, shown as Faible and stored as 0.
		Run("click PopupSettings.ChangeQuality");
		Assert.Equal("Qualité\nFaible", settings.textGraph.text);
		// Closing after a quality change first shows an OK popup saying the change applies on the
		// next launch. Its OK closes both the popup and the settings.
		Run("click PopupSettings.Close");
		PopupOk ok = settings.popupOk;
		Assert.True(ok.gameObject.activeSelf);
		Assert.Equal("Les changements graphiques seront pris en compte au prochain lancement.", ok.message.text);
		Run("click PopupOk.OnClickOk");
		Assert.False(ok.gameObject.activeSelf);
		Assert.False(settings.gameObject.activeSelf);
		// After the relaunch, the mute flag and quality 0 are loaded, and the engine's quality
		// level matches.
		Launcher.Launch();
		Assert.True(GameData.data.isMusicMute);
		Assert.Equal(0, GameData.data.iQuality);
		Assert.Equal(0, QualitySettings.GetQualityLevel());

		Application.LoadLevel("Screens");
		Launcher.Frames(0.1f);
		// Logging in through the Facebook SDK before Open makes Open show the logout button.
		// FacebookLogout logs out and hides it again.
		FB.LogInWithPublishPermissions(new[] { "publish_actions" });
		settings = Singleton<Screens>.Get.popupSettings;
		settings.Open();
		Assert.True(settings.btnFbLogout.gameObject.activeSelf);
		Run("click PopupSettings.FacebookLogout");
		Assert.False(FB.IsLoggedIn);
		Assert.False(settings.btnFbLogout.gameObject.activeSelf);

		GameData.data.avatar = C.AVATAR_GIRL;
		PhotoManager.AddPhotoTrick(new Texture2D(8, 6), 2);
		// The confirm popup is run twice: No keeps the girl avatar, then Yes carries out the
		// reset.
		PopupConfirm confirm = Program.FindNamed("PopupConfirm").GetComponent<PopupConfirm>();
		Run("click PopupConfirm.Open PopupConfirmData");
		Assert.Equal("Effacer ta progression et ton album photo ?", confirm.message.text);
		Run("click PopupConfirm.OnClickNo");
		Assert.Equal(C.AVATAR_GIRL, GameData.data.avatar);
		Run("click PopupConfirm.Open PopupConfirmData");
		// Yes closes the popup, sets the avatar back to undefined, empties the Album folder and
		// drops the cached photos.
		Run("click PopupConfirm.OnClickYes");
		Assert.False(confirm.gameObject.activeSelf);
		Assert.Equal(C.AVATAR_UNDEFINED, GameData.data.avatar);
		Assert.Empty(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Album")));
		Assert.Null(PhotoManager.GetPictureTrick(2));
		Run("click PopupSettings.QuitGame");
		// QuitGame is observed through Engine.QuitRequested.
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void ALostRunShowsItsFailPhotosInOrderWithTheirNotesThenTheScore()
	{
		OpenMenu("ScreenCoolZone");
		// A lost run is set up in Persistant: a fail photo for the short path, two fail messages
		// added in order, hasWin false, and the photo screen requested.
		PhotoManager.AddPhotoFail(new Texture2D(8, 6), C.FAIL_ID_PATH_SHORT);
		Persistant.ResetFailMessage();
		Persistant.AddFailMessage(C.FAIL_ID_NOHELMET);
		Persistant.AddFailMessage(C.FAIL_ID_PATH_SHORT);
		Persistant.hasWin = false;
		Persistant.sMenuScreenToDisplay = "ScreenPhoto";
		Application.LoadLevel("Screens");
		Launcher.Frames(0.1f);
		ScreenPhoto photo = Screen<ScreenPhoto>("ScreenPhoto");
		Assert.True(IsOpen("ScreenPhoto"));
		Assert.False(photo.btnDelete.gameObject.activeSelf);
		// Messages show last added first: the short path (Hésitation) before no helmet
		// (Casse-cou). The delete button stays hidden for fail photos.
		Assert.Equal("Hésitation", photo.photoFail.GetComponentInChildren<UILabel>().text);
		Assert.Same(PhotoManager.GetPictureFail(C.FAIL_ID_PATH_SHORT), photo.photoFail.mainTexture);
		Assert.Equal(C.FAIL_TEXT[C.FAIL_ID_PATH_SHORT], photo.note.text);

		Run("click ScreenPhoto.Close");
		Assert.Equal("Casse-cou", photo.photoFail.GetComponentInChildren<UILabel>().text);
		Assert.Equal(C.FAIL_TEXT[C.FAIL_ID_NOHELMET], photo.note.text);
		// The last close empties the fail messages and moves to the score screen with the losing
		// title.
		Run("click ScreenPhoto.Close");
		Assert.True(IsOpen("ScreenScore"));
		Assert.Empty(Persistant.arrFailMessage);
		Assert.Equal("Dommage ...", Screen<ScreenScore>("ScreenScore").title.text);
	}

	[Fact]
	public void TheScoreScreenRoutesToTheNewTrackTheNewGearTheEndOrTheCoolZone()
	{
		OpenMenu("ScreenCoolZone");
		GameManager manager = Singleton<GameManager>.Get;
		ScreenScore score = Screen<ScreenScore>("ScreenScore");
		// Runs one visit of the score screen from a blank state, with every screen closed and the
		// new gear list cleared, then Open and Close. It returns the one screen left open, and
		// Single throws if none or several are open.
		string After(int total, int difficulty, bool completed, bool newGear, bool alreadyComplete)
		{
			Singleton<Screens>.Get.screens.ToList().ForEach(s => s.gameObject.SetActive(false));
			GameData.data.totalScore = total;
			Persistant.iDifficulty = difficulty;
			manager.FlagTrackCompleted = completed;
			manager.IsTrackAlreadyComplete = alreadyComplete;
			GearManager.ClearNewGearUnlocked();
			if (newGear) GearManager.UnlockGear("Gear_Jacket_1");
			score.Open();
			score.Close();
			return Singleton<Screens>.Get.screens.Single(s => s.gameObject.activeSelf).name;
		}
		// A completed track at difficulty 0 leads to the new track screen. At difficulty 5 with
		// 12000 points it leads to the end screen. A new gear on a track that was not completed
		// leads to the new gear screen.
		Assert.Equal("ScreenNewTrack", After(650, 0, true, false, false));
		Assert.Equal("ScreenEnd", After(12000, 5, true, false, false));
		Assert.Equal("ScreenNewGear", After(650, 0, false, true, false));
		// With these gears unlocked, the routes at 1450 points turn on difficulty and completion:
		// difficulty 2 gives new gear, difficulty 0 gives new track, and an already complete track
		// gives the Cool Zone.
		GameData.data.gearUnlocked.AddRange(new[] { "Gear_Head_0", "Gear_Ski_1", "Gear_Pants_1", "Gear_SkiPole_1", "Gear_Boots_1", "Gear_Head_2" });
		Assert.Equal("ScreenNewGear", After(1450, 2, false, false, false));
		Assert.Equal("ScreenNewTrack", After(1450, 0, false, false, false));
		Assert.Equal("ScreenCoolZone", After(1450, 0, false, false, true));

		After(650, 0, true, false, false);
		ScreenNewTrack track = Screen<ScreenNewTrack>("ScreenNewTrack");
		Assert.Equal("Level_1_Icon", track.icon.levelImage.mainTexture.name);
		Assert.Empty(track.icon.GetComponentsInChildren<UILabel>());
		Assert.Equal("Nouveau parcours débloqué !", track.title.text);
		Assert.Equal("Tu as maintenant le niveau pour glisser sur le parcours Flocon !", track.message.text);
		// After the wait the next button is enabled, and the player level is stored in PlayerPrefs
		// under stat_niveau.
		Launcher.Frames(1.3f);
		Assert.True(track.btnNext.isEnabled);
		Assert.Equal(1, PlayerPrefs.GetInt("stat_niveau", 0));
		// A difficulty without its level row, which Open accepts.
		manager.database.levelDataTable[3] = null;
		Assert.Equal("ScreenNewTrack", After(1450, 3, false, false, false));
	}

	[Fact]
	public void TheEndScreenShowsTheBearThenEachNewGearAndTheGearScreenOrTheCoolZone()
	{
		OpenMenu("ScreenEnd");
		ScreenEnd end = Screen<ScreenEnd>("ScreenEnd");
		// Two gears unlocked here fill the new gear list that the end screen walks through.
		GameData.data.avatar = C.AVATAR_BOY;
		GearManager.UnlockGear("Gear_Jacket_1");
		GearManager.UnlockGear("Gear_Ski_1");
		// The first click swaps the text for the bear and its speech. The second leaves for the
		// new gear screen.
		Run("click ScreenEnd.Clic");
		Assert.True(end.bear.activeSelf && end.textbear.activeInHierarchy);
		Assert.False(end.text.activeSelf);
		Run("click ScreenEnd.Clic");
		Assert.False(IsOpen("ScreenEnd"));
		Assert.True(IsOpen("ScreenNewGear"));
		// Each gear just unlocked in turn, the next one at each close, then the gear screen.
		ScreenNewGear newGear = Screen<ScreenNewGear>("ScreenNewGear");
		// The _M icon suffix follows the boy avatar set above.
		foreach ((string slot, string gear) in new[] { ("Veste", "Jacket_1"), ("Skis", "Ski_1") })
		{
			Assert.Equal("Nouveau matos débloqué !", newGear.title.text);
			Assert.Equal(slot, newGear.gearType.text);
			Assert.Equal(GearManager.GetGearData("Gear_" + gear).info, newGear.gearInfo.text);
			Assert.Equal("icon_Gear_" + gear + "_M", newGear.gearIcon.spriteName);
			Run("click ScreenNewGear.Close");
		}
		Assert.True(IsOpen("ScreenGear"));
		Assert.False(IsOpen("ScreenNewGear"));
		// Once every gear has been shown, the list is empty.
		Assert.Empty(GearManager.GetNewGearUnlocked());

		// Reopened with the list empty, a click leads straight to the Cool Zone.
		end.Open();
		Run("click ScreenEnd.Clic");
		Assert.True(IsOpen("ScreenCoolZone"));
		// With nothing unlocked, the screen shows the next gear and its close leads to the Cool Zone.
		Singleton<Screens>.Get.screens.ToList().ForEach(s => s.gameObject.SetActive(false));
		newGear.Open();
		Assert.Equal("Prochain matos...", newGear.title.text);
		Run("click ScreenNewGear.Close");
		Assert.True(IsOpen("ScreenCoolZone") && !IsOpen("ScreenGear") && !IsOpen("ScreenNewGear"));
	}

	[Fact]
	public void ADragTurnsTheGearAvatarAndTheArrowsScrollTheGearList()
	{
		OpenMenu("ScreenCoolZone");
		Run("click ScreenCoolZone.Close");
		Run("click ScreenGear.Open");
		ScreenGear gear = Screen<ScreenGear>("ScreenGear");
		// Only the drag between Down and Up turns the avatar, leaving it at 340 degrees. The Move
		// after Up must not turn it further.
		Run("mouse SceneGear Down");
		Run("mouse SceneGear Move 4");
		Run("mouse SceneGear Up");
		Run("mouse SceneGear Move 4");
		Assert.Equal(340f, gear.avatar.transform.eulerAngles.y, 1);

		UIProgressBar bar = gear.scrollView.verticalScrollBar;
		// Pressing the negative arrow steps the bar to 0.1 at once, and holding it scrolls to 1. A
		// press and release of the positive arrow steps it once, back to 0.9.
		Run("click ScrollNegative.OnPress true");
		Assert.Equal(0.1f, bar.value, 3);
		Launcher.Frames(3f);
		Assert.Equal(1f, bar.value, 3);
		Run("click ScrollPositive.OnPress true");
		Run("click ScrollPositive.OnPress false");
		Assert.Equal(0.9f, bar.value, 3);
	}
}
