// The start: builds the first scene, runs frames at 30 a second and reads one command a line from
// standard input (click, key, wait, quit), printing the log, each scene load and what it shows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>Frames follow the clock in the start; tests run them as fast as they can.</summary>
	public static bool RealTime;
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double nextFrame;
	static readonly Dictionary<AudioSource, string> heard = new Dictionary<AudioSource, string>();

	public static void Main()
	{
		RealTime = true;
		Launch();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			Run(line);
		}
		if (!Engine.QuitRequested) Application.Quit();
	}

	/// <summary>Registers the scenes, builds the first one and runs its first frame.</summary>
	public static void Launch()
	{
		Engine.Reset();
		Engine.SceneLoaded -= Loaded;
		Engine.SceneLoaded += Loaded;
		bool saved = System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "player.dat"));
		Console.WriteLine("[scene] boot");
		Engine.Build(Scenes.Boot);
		Frame();
		DataPlayer data = GameData.data;
		Console.WriteLine("[save] " + Application.persistentDataPath + "/player.dat " + (saved ? "loaded" : "created") + ": avatar " + data.avatar
			+ ", score " + data.totalScore + ", day " + data.lastDate.ToString("yyyy-MM-dd") + ", seeds " + string.Join(" ", data.seedLevel));
	}

	static void Loaded(string name) { Console.WriteLine("[scene] " + name); }

	/// <summary>Runs one host command, then one frame so that it takes effect.</summary>
	public static void Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words[0])
			{
				case "wait":
					int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameTime);
					for (int i = 0; i < frames && !Engine.QuitRequested; i++) Frame();
					return;
				case "quit": Application.Quit(); return;
				case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1])); break;
				case "click": Click(words); break;
				default: Console.WriteLine("unknown command: " + words[0]); return;
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			Console.WriteLine("bad command: " + e.Message);
			return;
		}
		Frame();
	}

	/// <summary>click Type.Method [args]: what a button wired to that method does.</summary>
	static void Click(string[] words)
	{
		string[] target = words[1].Split('.');
		Type type = typeof(GameManager).Assembly.GetType(target[0]);
		UnityEngine.Object component = type == null ? null : FindActive(type);
		if (component == null) { Console.WriteLine("no active " + target[0]); return; }
		MethodInfo method = Engine.Find(type, target[1], words.Length - 2);
		if (method == null) { Console.WriteLine("no method " + words[1] + " with " + (words.Length - 2) + " arguments"); return; }
		ParameterInfo[] parameters = method.GetParameters();
		object[] args = new object[parameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = Argument(words[i + 2], parameters[i].ParameterType);
		Engine.Send(component, target[1], args);
	}

	static object Argument(string word, Type type)
	{
		if (type == typeof(GameObject)) return FindNamed(word);
		if (typeof(Component).IsAssignableFrom(type)) return FindNamed(word)?.transform.GetComponent(type);
		if (type.IsEnum) return Enum.Parse(type, word);
		return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
	}

	public static UnityEngine.Object FindActive(Type type)
	{
		foreach (GameObject go in Engine.SceneObjects())
			if (go.activeInHierarchy && go.transform.GetComponent(type) is Component c) return c;
		return null;
	}

	public static GameObject FindNamed(string name)
	{
		GameObject found = null;
		foreach (GameObject go in Engine.SceneObjects())
			if (go.name == name && (found == null || go.activeInHierarchy && !found.activeInHierarchy)) found = go;
		return found;
	}

	/// <summary>Runs one frame, on the clock in the start, and prints what it changed.</summary>
	public static void Frame()
	{
		if (RealTime)
		{
			double wait = nextFrame - clock.Elapsed.TotalSeconds;
			if (wait > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(wait));
			nextFrame = Math.Max(nextFrame, clock.Elapsed.TotalSeconds) + Engine.FrameTime;
		}
		Engine.Frame();
		Report();
	}

	static void Report()
	{
		AudioManager audio = AudioManager.instance;
		if (audio == null) return;
		foreach ((string name, AudioSource source) in new[] { ("music", audio.sourceMusic), ("sound", audio.sourceSound), ("sound", audio.sourceSoundElan) })
		{
			string now = source.isPlaying ? source.clip.name + (source.mute ? " (muted)" : "") : "";
			heard.TryGetValue(source, out string before);
			if (now != (before ?? "") && now != "") Console.WriteLine("[" + name + "] " + now + " playing, volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture));
			heard[source] = now;
		}
	}
}
