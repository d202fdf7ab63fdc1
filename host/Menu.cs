// The menu scene "Screens": the screens matched by name, the popups, the flash and the 3-D sets
// (avatars, level sign, bear), with the inspector fields their code reads. Art is blank.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Holds the clip array built by the first BodyClips call, so every later call returns that
	/// same array.
	/// </summary>
	static AnimationClip[] clips;

	/// <summary>Every clip a body plays, the sequences' frames too, blank; the idle, ride, walk and
	/// lying clips loop.</summary>
	public static AnimationClip[] BodyClips()
	{
		// On every call after the first, the list below is not rebuilt. Each body wired by Body
		// therefore shares one array and the same clip objects, so changing a clip on one body
		// changes it for all.
		if (clips != null) return clips;
		// The 41 fixed names come first. The numbered photo clips and the sequence clips are
		// appended after them, so an index into the result depends on this order.
		List<string> names = new List<string> { "Accident_Debout", "Accident_Debout_Snow", "Accident_Sol", "Accident_Sol_Snow", "Anim_Marche_Ski",
			"Anim_Marche_Snow", "Anim_Photograph", "AuSol", "Drift_Normal", "Freiner_Normal", "GlisseSnowBoard_Normal", "Glisse_Normal", "Grab_Critical",
			"Grab_Japan", "Grab_LuiKang", "Grab_Mute", "Grab_NoseFront", "Grab_Safety", "Grab_Trail", "Grab_TruckDriver", "IdleSnow_Normal", "Idle_Normal",
			"LanceModule_Normal", "PriseElan_Normal", "Relance_Normal", "Relever", "Repérage_Droit", "Repérage_Gauche", "Secours_Cadavre",
			"Secours_Cadavre_Snow", "Signal_Depart", "Slide_50_Middle", "Slide_50_Start", "VirageReleve_Middle", "VirageReleve_Start",
			"Virage_Droite_Start", "Virage_Droite_Middle", "Virage_Droite_End", "Virage_Gauche_Start", "Virage_Gauche_Middle", "Virage_Gauche_End" };
		// The loop bound is inclusive, giving 29 clips, PhotoAlbum_00 to PhotoAlbum_28. The "00"
		// format pads single digits, so 5 becomes "PhotoAlbum_05".
		for (int i = 0; i <= 28; i++) names.Add("PhotoAlbum_" + i.ToString("00"));
		// Adds three clips for each name of SequenceType, in declaration order. A member named X
		// gives Sequence_X_Start, Sequence_X_Middle and Sequence_X_End, so the total is 41 + 29 +
		// 3 × the number of names.
		foreach (string type in System.Enum.GetNames(typeof(SequenceType)))
			foreach (string step in new[] { "Start", "Middle", "End" }) names.Add("Sequence_" + type + "_" + step);
		// The loop test mixes substrings and prefixes. "Middle" anywhere makes the middle step of
		// every turn, slide and sequence loop, while its Start and End play once. "Idle" or
		// "Glisse" anywhere also loops, as in "IdleSnow_Normal" and "GlisseSnowBoard_Normal".
		// "Accident_Sol_Snow" loops through its prefix, while "Accident_Debout" and "Grab_Mute"
		// fall to Once.
		clips = names.ConvertAll(n => new AnimationClip
		{
			name = n,
			wrapMode = n.Contains("Idle") || n.Contains("Glisse") || n.Contains("Middle") || n.StartsWith("Anim_") || n.StartsWith("AuSol") || n.StartsWith("Accident_Sol")
				|| n.StartsWith("Secours") || n.StartsWith("Drift") || n.StartsWith("Freiner") || n.StartsWith("PriseElan") ? WrapMode.Loop : WrapMode.Once
		}).ToArray();
		return clips;
	}

	public static BodyAnimation Body(string name, Transform parent)
	{
		BodyAnimation body = Add<BodyAnimation>(name, parent);
		// Hands over the shared cached array rather than a fresh one.
		body.animationClips = BodyClips();
		return body;
	}

	/// <summary>A screen, hidden until Screens opens it.</summary>
	static T Screen<T>(string name, Transform parent, List<Transform> screens) where T : AScreen
	{
		T screen = Add<T>(name, parent, false);
		// Screens are appended in call order, so the order of the Screen calls in Menu is the
		// order of Screens.screens.
		screens.Add(screen.transform);
		return screen;
	}

	/// <summary>The menu scene.</summary>
	public static void Menu()
	{
		Transform ui = Go("UI Root").transform;
		ui.gameObject.AddComponent<TouchScript>();
		ui.gameObject.AddComponent<Interface>();
		Go("FPS").AddComponent<TPShowFPS>();
		// Requires the GameManager singleton and at least one gearDataTable entry. The atlas of
		// entry 0 is the only one read here.
		Add<Test>("Atlas", ui).iconAtlas = Database().gearDataTable[0].iconAtlas;
		// The camera has no parent and is used only by the level screen, through Levels.
		Camera cam = Add<Camera>("MenuCamera", null);
		// Filled by each Screen call and copied into Screens at the end of the screen list.
		List<Transform> list = new List<Transform>();
		Screens screens = Add<Screens>("Screens", ui);
		Transform root = screens.transform;

		// The popups and the flash hang directly under UI Root, so they are not among the screens
		// Screens holds. This popupOk is shared by the photo screen and the settings popup.
		PopupOk popupOk = Add<PopupOk>("PopupOk", ui);
		popupOk.message = Label("Message", popupOk.transform);
		PopupConfirm confirm = Add<PopupConfirm>("PopupConfirm", ui);
		confirm.message = Label("Message", confirm.transform);
		PanelFlash flash = Add<PanelFlash>("PanelFlash", ui);
		flash.texture = Add<UITexture>("Flash", flash.transform);
		Go("FacebookManager").AddComponent<FacebookManager>();

		ScreenTitle title = Screen<ScreenTitle>("ScreenTitle", root, list);
		// Stores the label's GameObject, not the label, so ScreenTitle reaches it as an object.
		title._labelDebug = Label("LabelDebug", title.transform, "debug").gameObject;
		// The Play button gets no target or method from this call; its only added behaviour is
		// Pulse.
		Button("Play", title.transform, null, null).gameObject.AddComponent<Pulse>();
		Add<Rotate>("Snowflake", title.transform);
		Add<Rotate1>("Logo", title.transform);

		ScreenAvatarSelection avatars = Screen<ScreenAvatarSelection>("ScreenAvatarSelection", root, list);
		// The avatar set sits at the scene root, outside the UI, and holds both selectable bodies.
		avatars.sceneAvatarSelection = Go("SceneAvatarSelection", null, false).transform;
		avatars.avatarBoy = Body("BodyBoy", avatars.sceneAvatarSelection);
		avatars.avatarGirl = Body("BodyGirl", avatars.sceneAvatarSelection);
		// The target method is named by string, so renaming SetAvatarBoy or SetAvatarGirl on the
		// screen must be matched here.
		avatars.avatarBoy.gameObject.AddComponent<BodySelection>().onClick.Add(new EventDelegate(avatars, "SetAvatarBoy"));
		avatars.avatarGirl.gameObject.AddComponent<BodySelection>().onClick.Add(new EventDelegate(avatars, "SetAvatarGirl"));

		// ScreenCoolZone and ScreenRules are bare AScreen objects, with no fields wired.
		Screen<AScreen>("ScreenCoolZone", root, list);
		Screen<AScreen>("ScreenRules", root, list);
		ScreenLevels levels = Screen<ScreenLevels>("ScreenLevels", root, list);
		ScreenGear gear = Screen<ScreenGear>("ScreenGear", root, list);
		ScreenAlbum album = Screen<ScreenAlbum>("ScreenAlbum", root, list);
		ScreenPhoto photo = Screen<ScreenPhoto>("ScreenPhoto", root, list);
		ScreenScore score = Screen<ScreenScore>("ScreenScore", root, list);
		ScreenNewTrack newTrack = Screen<ScreenNewTrack>("ScreenNewTrack", root, list);
		ScreenNewGear newGear = Screen<ScreenNewGear>("ScreenNewGear", root, list);
		ScreenEnd end = Screen<ScreenEnd>("ScreenEnd", root, list);
		ScreenLoading loading = Screen<ScreenLoading>("ScreenLoading", root, list);
		loading.barFill = Add<UITexture>("BarFill", loading.transform);
		// ToArray copies the list at this point, so a screen added with Screen after this line
		// would be missing from Screens.
		screens.screens = list.ToArray();

		// Levels takes the UI root as well, because some of its widgets live outside the level
		// screen.
		Levels(levels, cam, ui);
		Gear(gear);
		Album(album);
		photo.photoFail = Add<UITexture>("PhotoFail", photo.transform);
		// The caption labels are not kept in any field. They exist only as children of each
		// picture.
		Label("Caption", photo.photoFail.transform);
		photo.photo = Add<UITexture>("Photo", photo.transform);
		Label("Caption", photo.photo.transform);
		photo.postIt = Go("PostIt", photo.transform);
		photo.note = Label("Note", photo.postIt.transform);
		// Both the previous and the next button call Close; only their labels differ.
		photo.btnPrevious = Button("BtnPrevious", photo.transform, photo, "Close");
		photo.lblPrevious = Label("LblPrevious", photo.transform, "Retour");
		photo.btnNext = Button("BtnNext", photo.transform, photo, "Close");
		photo.lblNext = Label("LblNext", photo.transform, "Suivant");
		photo.btnDelete = Button("BtnDelete", photo.transform, photo, "DeletePhoto");
		// The share, left and right controls are stored as GameObjects, while their buttons keep
		// the photo screen as target.
		photo.share = Button("Share", photo.transform, photo, "sendToFacebook").gameObject;
		photo.objectLeft = Button("Left", photo.transform, photo, "previousPhoto").gameObject;
		photo.objectRight = Button("Right", photo.transform, photo, "nextPhoto").gameObject;
		photo.overlay = Go("Overlay", photo.transform, false);
		photo.popupOk = popupOk;
		photo.gameObject.AddComponent<PhotoTest>();

		score.totalScoreText = Label("TotalScoreText", score.transform, "Score total");
		score.totalScore = Label("TotalScore", score.transform);
		score.title = Label("Title", score.transform);
		score.trackCompletedText = Label("TrackCompleted", score.transform, "Parcours complété !");
		// The score set is another root-level 3-D set, holding the avatar body shown on that
		// screen.
		score.sceneScore = Go("SceneScore", null, false).transform;
		score.avatar = Body("Avatar", score.sceneScore);

		newTrack.title = Label("Title", newTrack.transform);
		// Index 0 with caption false reads the icon of levelDataTable[0] but creates no caption
		// label, so the icon's levelCaption stays unset here.
		newTrack.icon = LevelButton("Icon", newTrack.transform, 0, false);
		newTrack.message = Label("Message", newTrack.transform);
		newTrack.currentScore = Label("CurrentScore", newTrack.transform);
		newTrack.unlockScore = Label("UnlockScore", newTrack.transform);
		newTrack.btnNext = Button("BtnNext", newTrack.transform, newTrack, "Close");

		newGear.title = Label("Title", newGear.transform);
		// The type, info, icon and gauges are children of GearItem rather than of the screen, so
		// they follow that object.
		newGear.gearItem = Go("GearItem", newGear.transform).transform;
		newGear.gearType = Label("GearType", newGear.gearItem);
		newGear.gearInfo = Label("GearInfo", newGear.gearItem);
		newGear.gearIcon = Add<UISprite>("GearIcon", newGear.gearItem);
		newGear.gaugeBkg = Add<UITexture>("GaugeBkg", newGear.gearItem);
		newGear.gaugeFill = Add<UITexture>("GaugeFill", newGear.gearItem);
		newGear.currentScore = Label("CurrentScore", newGear.transform);
		newGear.unlockScore = Label("UnlockScore", newGear.transform);
		newGear.btnNext = Button("BtnNext", newGear.transform, newGear, "Close");

		end.text = Label("Text", end.transform, "Tu as terminé tous les parcours !").gameObject;
		end.bear = Go("Bear", end.transform, false);
		// The bear and its text are separate objects from the first text, so each can be shown on
		// its own.
		end.textbear = Label("TextBear", end.transform, "Bravo, tu es un vrai champion de la glisse en sécurité !", false).gameObject;

		PopupSettings settings = Add<PopupSettings>("PopupSettings", ui);
		// The settings popup is under UI Root like the other popups, but Screens also gets a
		// reference to it.
		screens.popupSettings = settings;
		settings.btnMusic = Add<UIToggle>("BtnMusic", settings.transform);
		settings.btnSound = Add<UIToggle>("BtnSound", settings.transform);
		settings.textGraph = Label("TextGraph", settings.transform);
		settings.texGraph = Add<UITexture>("TexGraph", settings.transform);
		settings.texGraphLevel1 = Blank("Graph1");
		settings.texGraphLevel2 = Blank("Graph2");
		settings.texGraphLevel3 = Blank("Graph3");
		settings.texGraphLevel4 = Blank("Graph4");
		settings.popupOk = popupOk;
		// The logout button calls FacebookLogout on the settings popup itself.
		settings.btnFbLogout = Button("BtnFbLogout", settings.transform, settings, "FacebookLogout");
		settings.labelFbLogout = Label("LabelFbLogout", settings.transform, "Déconnexion Facebook");
		// The reset wipes the progress and the album, so it asks first.
		PopupConfirmData reset = Add<PopupConfirmData>("PopupConfirmData", settings.transform);
		reset.text = "Effacer ta progression et ton album photo ?";
		// The list runs in order: ResetGame on the settings popup first, then Close on the shared
		// PopupConfirm. "No" only closes it.
		reset.onClickYes = new List<EventDelegate> { new EventDelegate(settings, "ResetGame"), new EventDelegate(confirm, "Close") };
		reset.onClickNo = new List<EventDelegate> { new EventDelegate(confirm, "Close") };
	}

	/// <summary>
	/// Looks the singleton up again on each call, so GameManager and its database must exist before
	/// Menu runs.
	/// </summary>
	static Database Database() { return Singleton<GameManager>.Get.database; }

	static ButtonLevel LevelButton(string name, Transform parent, int index, bool caption = true)
	{
		ButtonLevel button = Add<ButtonLevel>(name, parent);
		button.levelIndex = index;
		button.gauge = Add<UITexture>("Gauge", button.transform);
		button.levelImage = Add<UITexture>("Image", button.transform);
		// The index must be valid in levelDataTable. Levels asks for 0 to 5, so the table needs at
		// least six entries.
		button.levelImage.mainTexture = Database().levelDataTable[index].icon;
		// A caption label is created only when asked for, and its text comes from the same table
		// row as the icon.
		if (caption) button.levelCaption = Label("Caption", button.transform, Database().levelDataTable[index].caption);
		return button;
	}

	static void Levels(ScreenLevels levels, Camera cam, Transform ui)
	{
		Transform t = levels.transform;
		levels.label = Label("Label", t);
		levels.label3 = Label("Label3", t);
		levels.levelButtons = new ButtonLevel[6];
		// Builds Level0 to Level5, each button's levelIndex equal to its place in levelButtons.
		for (int i = 0; i < 6; i++) levels.levelButtons[i] = LevelButton("Level" + i, t, i);
		// The bear's advice shows while ScreenLevels is closed, so it lies outside that screen.
		levels.bearText = Label("BearText", ui, "", false).gameObject;
		// The button under the UI root calls nextText on the level screen.
		levels.buttonText = Button("ButtonText", ui, levels, "nextText", false).gameObject;
		levels.labelText = Label("LabelText", ui, "Suivant", false).gameObject;
		// The arrow buttons are not stored; they reach the screen only through ClicLeft and
		// ClicRight.
		Button("Left", t, levels, "ClicLeft");
		Button("Right", t, levels, "ClicRight");
		levels._cam = cam;
		// The root-level level set holds the bear, the expert sign and the Panneau sign.
		levels.sceneLevel = Go("SceneLevel", null, false).transform;
		levels.bear = Go("Bear", levels.sceneLevel, false).transform;
		levels.panneauExpert = Go("PanneauExpert", levels.sceneLevel, false);
		Panneau sign = levels._panneau = Add<Panneau>("Panneau", levels.sceneLevel);
		sign._material = new Material { name = "Panneau" };
		// Six textures, one per field from XS to XXL.
		sign._textureXS = Blank("XS");
		sign._textureS = Blank("S");
		sign._textureM = Blank("M");
		sign._textureL = Blank("L");
		sign._textureXL = Blank("XL");
		sign._textureXXL = Blank("XXL");
		// The persistent call passes the sign's own GameObject to StartGame as its argument.
		sign.gameObject.AddComponent<Button>().events.AddPersistentCall(levels, "StartGame", sign.gameObject);
	}

	static void Gear(ScreenGear gear)
	{
		Transform t = gear.transform;
		gear.btnPrevious = Button("BtnPrevious", t, gear, "Close");
		gear.btnNext = Button("BtnNext", t, gear, "Close");
		gear.sceneGear = Go("SceneGear", null, false).transform;
		gear.avatar = Body("Avatar", gear.sceneGear);
		// The drag component sits on the set, not on the body, and turns the body through
		// targetBody.
		gear.sceneGear.gameObject.AddComponent<AvatarDragRotate>().targetBody = gear.avatar.gameObject;
		gear.scrollView = Add<UIScrollView>("ScrollView", t);
		gear.scrollView.gameObject.AddComponent<UIPanel>();
		// The scroll bar is a child of the screen, not of the scroll view, and fills from top to
		// bottom.
		gear.scrollView.verticalScrollBar = Add<UIProgressBar>("ScrollBar", t);
		gear.scrollView.verticalScrollBar.fillDirection = UIProgressBar.FillDirection.TopToBottom;
		foreach (ScrollViewButton.E_Direction direction in new[] { ScrollViewButton.E_Direction.Positive, ScrollViewButton.E_Direction.Negative })
		{
			// Concatenating the enum gives its member name, so the arrows are named ScrollPositive
			// and ScrollNegative.
			ScrollViewButton arrow = Add<ScrollViewButton>("Scroll" + direction, t);
			arrow.scrollView = gear.scrollView;
			arrow.direction = direction;
		}
		gear.grid = Add<UIGrid>("Grid", gear.scrollView.transform);
		// The header and footer are children of the scroll view, beside the grid rather than
		// inside it.
		gear.FakeHeader = Go("FakeHeader", gear.scrollView.transform);
		gear.FakeFooter = Go("FakeFooter", gear.scrollView.transform);
		gear.gearInfo = Label("GearInfo", t);
		gear.score = Label("Score", t);
		gear.nextGear = Label("NextGear", t);
		gear.securityLevel = Label("SecurityLevel", t);

		// The category is built at the scene root. It gets exactly four item slots and is then
		// handed to Engine.Prefab, whose result becomes the template.
		ScreenGearGridCategory category = Add<ScreenGearGridCategory>("Category", null);
		Add<UISprite>("Background", category.transform);
		category.label = Label("Label", category.transform);
		category.items = new ScreenGearGridCategoryItem[4];
		for (int i = 0; i < 4; i++)
		{
			ScreenGearGridCategoryItem item = Add<ScreenGearGridCategoryItem>("Item" + i, category.transform);
			item.gameObject.AddComponent<UIButtonScale>();
			item.lblName = Label("Name", item.transform);
			item.icon = Add<UISprite>("Icon", item.transform);
			item.padlock = Add<UISprite>("Padlock", item.transform);
			// The padlock and frame get fixed sprite names, while their icon sprite is left empty
			// here.
			item.padlock.spriteName = "Padlock";
			item.frame = Add<UISprite>("Frame", item.transform);
			item.frame.spriteName = "Frame";
			item.gauge = Add<UITexture>("Gauge", item.transform);
			item.gaugeBkg = Add<UITexture>("GaugeBkg", item.transform);
			category.items[i] = item;
		}
		gear.categoryTemplate = Engine.Prefab(category.gameObject);

		// The grid item is kept in no field; it stays under the gear screen as a child named
		// GridItem.
		ScreenGearGridItem gridItem = Add<ScreenGearGridItem>("GridItem", t, false);
		gridItem.gameObject.AddComponent<UIButton>();
		gridItem.gameObject.AddComponent<UIButtonScale>();
		gridItem.background = Add<UISprite>("Background", gridItem.transform);
		gridItem.lblName = Label("Name", gridItem.transform);
		gridItem.icon = Add<UISprite>("Icon", gridItem.transform);
		gridItem.padlock = Add<UISprite>("Padlock", gridItem.transform);
		gridItem.gauge = Add<UITexture>("Gauge", gridItem.transform);
		gridItem.gaugeBkg = Add<UITexture>("GaugeBkg", gridItem.transform);
	}

	static void Album(ScreenAlbum album)
	{
		Transform t = album.transform;
		album.btnPrevious = Button("BtnPrevious", t, album, "Close");
		album.btnNext = Button("BtnNext", t, album, "Close");
		album.scrollView = Add<UIScrollView>("ScrollView", t);
		album.grid = Add<UIGrid>("Grid", album.scrollView.transform);
		album.title = Label("Title", t);
		album.textureNone = Blank("None");
		// The Switch button is not stored; it only calls SwitchCategory on the album.
		Button("Switch", t, album, "SwitchCategory");
		// Holds the last six of the 25 photo items, later copied to item1 through item6.
		GameObject[] last = new GameObject[6];
		// Creates Photo0 to Photo24 under the grid, each with an image and a label.
		for (int i = 0; i < 25; i++)
		{
			ScreenAlbumPhotoItem item = Add<ScreenAlbumPhotoItem>("Photo" + i, album.grid.transform);
			item.image = Add<UITexture>("Image", item.transform);
			item.label = Label("Label", item.transform);
			// The offset maps i 19 to 24 onto slots 0 to 5. For example, Photo19 becomes item1 and
			// Photo24 becomes item6.
			if (i >= 19) last[i - 19] = item.gameObject;
		}
		album.item1 = last[0];
		album.item2 = last[1];
		album.item3 = last[2];
		album.item4 = last[3];
		album.item5 = last[4];
		album.item6 = last[5];
	}
}

/// <summary>
/// What each splash texture's tween did in the editor: fade the texture in, then tell the splash
/// screen it has been shown.
/// </summary>
public class SplashFadeIn : MonoBehaviour
{
	public ScreenSplashScreen splash;

	void OnEnable()
	{
		UITexture texture = GetComponent<UITexture>();
		Debug.Log("[splash] " + name);
		DG.Tweening.TweenSettingsExtensions.OnComplete(DG.Tweening.DOTween.To(() => texture.alpha, a => texture.alpha = a, 1f, 0.5f), splash.CloseCurrentScreen);
	}
}
