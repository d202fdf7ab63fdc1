// The scenes the game loads, built as the editor would have saved them: the objects, their
// components and the inspector fields the code reads. Art is blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The same name is registered as a scene in Register and stored in GameManager.levelName in
	/// BootObjects, so a change here changes both.
	/// </summary>
	public const string LevelName = "Level";

	/// <summary>Registers the builder of each scene the game loads by name.</summary>
	public static void Register()
	{
		Engine.AddScene("Screens", Menu);
		Engine.AddScene(LevelName, Level);
	}

	/// <summary>The first scene: the objects that live through every scene load, and the splash.</summary>
	public static void Boot()
	{
		// BootObjects runs first, so the managers and the loaded Database exist before any menu
		// object is made.
		BootObjects();
		GameObject menu = Go("Menu");
		menu.AddComponent<MenuScreen>();
		// The splash and its three pictures start inactive, under the Menu object.
		GameObject splash = Go("Splash", menu.transform, false);
		ScreenSplashScreen splashScreen = splash.AddComponent<ScreenSplashScreen>();
		// Pictures are added to _screens in order, so _screens[0] is Splash0 and _screens[2] is
		// Splash2, and each SplashFadeIn points back to the same ScreenSplashScreen.
		for (int i = 0; i < 3; i++)
		{
			UITexture texture = Add<UITexture>("Splash" + i, splash.transform, false);
			texture.mainTexture = Blank("Splash" + i);
			texture.gameObject.AddComponent<UIPlaySound>();
			texture.gameObject.AddComponent<SplashFadeIn>().splash = splashScreen;
			splashScreen._screens.Add(texture);
		}
		Go("End", menu.transform, false);
		Go("PhotoFail", menu.transform, false);
	}

	/// <summary>The objects of the first scene that every later scene keeps.</summary>
	public static void BootObjects()
	{
		GameObject manager = new GameObject("GameManager");
		Database database = manager.AddComponent<Database>();
		// The file is read from a data folder beside the program. A missing file or JSON property
		// throws here, before GameManager is added.
		LoadDatabase(database, System.IO.Path.Combine(AppContext.BaseDirectory, "data", "Database.json"));
		GameManager gameManager = manager.AddComponent<GameManager>();
		gameManager.database = database;
		gameManager.levelName = LevelName;
		manager.AddComponent<StatDataManager>();

		GameObject audio = new GameObject("AudioManager");
		AudioManager audioManager = audio.AddComponent<AudioManager>();
		// Each AddComponent call makes a separate AudioSource on the one object, one for each
		// field.
		audioManager.sourceSound = audio.AddComponent<AudioSource>();
		audioManager.sourceSoundElan = audio.AddComponent<AudioSource>();
		audioManager.sourceMusic = audio.AddComponent<AudioSource>();
		audioManager.sourceMusicFade = audio.AddComponent<AudioSource>();
		// These are placeholder clips named Sound_0 to Sound_11 and Music_0 to Music_2.
		audioManager.sounds = Clips("Sound_", 12);
		audioManager.musics = Clips("Music_", 3);

		new GameObject("Persistant").AddComponent<Persistant>();
	}

	// ---- building blocks ----

	public static GameObject Go(string name, Transform parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		if (!active) go.SetActive(false);
		return go;
	}

	public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Go(name, parent, active).AddComponent<T>();
	}

	public static UILabel Label(string name, Transform parent, string text = "", bool active = true)
	{
		UILabel label = Add<UILabel>(name, parent, active);
		label.text = text;
		return label;
	}

	public static UIButton Button(string name, Transform parent, MonoBehaviour target, string method, bool active = true)
	{
		UIButton button = Add<UIButton>(name, parent, active);
		// A null target gives a button with no click handler. The method is kept only by name and
		// is looked up when EventDelegate.Execute passes it to Engine.Send.
		if (target != null) button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	/// <summary>A blank placeholder for a texture of the art.</summary>
	public static Texture2D Blank(string name)
	{
		Texture2D texture = new Texture2D(4, 4);
		texture.name = name;
		return texture;
	}

	static AudioClip[] Clips(string prefix, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		// Names run from prefix+0 to prefix+(count-1), and a count of zero gives an empty array.
		for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = prefix + i };
		return clips;
	}

	/// <summary>Fills the Database from data/Database.json: levels, gear, default gear and captions.</summary>
	public static void LoadDatabase(Database database, string path)
	{
		using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
		JsonElement root = doc.RootElement;
		// IncludeFields lets Deserialize fill public fields as well as properties, and the enum
		// converter accepts enum values written as names.
		JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		options.Converters.Add(new System.Text.Json.Serialization.JsonStringEnumConverter());
		Dictionary<string, GearData> gear = new Dictionary<string, GearData>();
		UIAtlas atlas = Engine.Prefab(new GameObject("IconAtlas").AddComponent<UIAtlas>());
		foreach (JsonElement e in root.GetProperty("gear").EnumerateArray())
		{
			GearData data = e.Deserialize<GearData>(options);
			// Each gear gets two placeholder prefabs with a MeshRenderer, one for the boy and one
			// for the girl. These replace anything the JSON set for those fields.
			data.attachmentsBoy = new[] { Engine.Prefab(new GameObject(data.name + "_Boy", typeof(MeshRenderer))) };
			data.attachmentsGirl = new[] { Engine.Prefab(new GameObject(data.name + "_Girl", typeof(MeshRenderer))) };
			data.iconAtlas = atlas;
			// Levels and default gear refer to gear through this name map. A repeated name
			// overwrites the map entry, but both items stay in the table.
			gear[data.name] = data;
			database.gearDataTable.Add(data);
		}
		// OrderBy is stable, so gear is grouped by slot and items of the same slot keep the order
		// they have in the file.
		database.gearDataTable = database.gearDataTable.OrderBy(g => g.slot).ToList();
		// Levels are read after gear because their unlocks look gear up by name.
		foreach (JsonElement e in root.GetProperty("levels").EnumerateArray())
		{
			LevelData level = new LevelData
			{
				name = e.GetProperty("name").GetString(),
				caption = e.GetProperty("caption").GetString(),
				nextLevel = e.GetProperty("nextLevel").GetInt32(),
				icon = Blank(e.GetProperty("name").GetString() + "_Icon"),
				color = Color.white,
				gearToUnlock = new List<LevelGear>()
			};
			// A gear name that is not in the map throws KeyNotFoundException. The same holds for
			// the names in gearUnlocked and gearEquipped below, which keep file order and add a
			// name listed twice twice.
			foreach (JsonElement u in e.GetProperty("gearToUnlock").EnumerateArray())
				level.gearToUnlock.Add(new LevelGear { data = gear[u.GetProperty("gear").GetString()], scoreRequired = u.GetProperty("scoreRequired").GetInt32() });
			database.levelDataTable.Add(level);
		}
		foreach (JsonElement n in root.GetProperty("gearUnlocked").EnumerateArray()) database.gearUnlocked.Add(gear[n.GetString()]);
		foreach (JsonElement n in root.GetProperty("gearEquipped").EnumerateArray()) database.gearEquipped.Add(gear[n.GetString()]);
		database.photoDataTable = new Database.PhotoData
		{
			goodCaptions = root.GetProperty("goodCaptions").Deserialize<string[]>(),
			badCaptions = root.GetProperty("badCaptions").Deserialize<string[]>()
		};
	}
}
