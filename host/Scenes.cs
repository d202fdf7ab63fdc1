// The scenes the game loads, built as the editor would have saved them: the objects, their
// components and the inspector fields the code reads. Art is blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class Scenes
{
	public const string LevelName = "Level";

	/// <summary>The first scene: the objects that live through every scene load.</summary>
	public static void Boot()
	{
		GameObject manager = new GameObject("GameManager");
		Database database = manager.AddComponent<Database>();
		LoadDatabase(database, Path.Combine(AppContext.BaseDirectory, "data", "Database.json"));
		GameManager gameManager = manager.AddComponent<GameManager>();
		gameManager.database = database;
		gameManager.levelName = LevelName;
		manager.AddComponent<StatDataManager>();

		GameObject audio = new GameObject("AudioManager");
		AudioManager audioManager = audio.AddComponent<AudioManager>();
		audioManager.sourceSound = audio.AddComponent<AudioSource>();
		audioManager.sourceSoundElan = audio.AddComponent<AudioSource>();
		audioManager.sourceMusic = audio.AddComponent<AudioSource>();
		audioManager.sourceMusicFade = audio.AddComponent<AudioSource>();
		audioManager.sounds = Clips("Sound_", 12);
		audioManager.musics = Clips("Music_", 3);

		new GameObject("Persistant").AddComponent<Persistant>();
	}

	static AudioClip[] Clips(string prefix, int count)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = prefix + i };
		return clips;
	}

	/// <summary>Fills the Database from data/Database.json: levels, gear, default gear and captions.</summary>
	public static void LoadDatabase(Database database, string path)
	{
		using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
		JsonElement root = doc.RootElement;
		JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		options.Converters.Add(new System.Text.Json.Serialization.JsonStringEnumConverter());
		Dictionary<string, GearData> gear = new Dictionary<string, GearData>();
		foreach (JsonElement e in root.GetProperty("gear").EnumerateArray())
		{
			GearData data = e.Deserialize<GearData>(options);
			data.attachmentsBoy = new GameObject[0];
			data.attachmentsGirl = new GameObject[0];
			gear[data.name] = data;
			database.gearDataTable.Add(data);
		}
		database.gearDataTable.Sort((a, b) => a.slot.CompareTo(b.slot));
		foreach (JsonElement e in root.GetProperty("levels").EnumerateArray())
		{
			LevelData level = new LevelData
			{
				name = e.GetProperty("name").GetString(),
				caption = e.GetProperty("caption").GetString(),
				nextLevel = e.GetProperty("nextLevel").GetInt32(),
				icon = new Texture2D(2, 2),
				color = Color.white,
				gearToUnlock = new List<LevelGear>()
			};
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
