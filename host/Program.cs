// The start: builds the first scene, runs frames at 30 a second and reads one command a line from
// standard input (click, key, mouse, trigger, leave, wait, quit), printing the log, each scene load and what it shows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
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
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
			StartServer(System.IO.Path.Combine(Application.persistentDataPath, "server"));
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

	/// <summary>Starts stubs/server on a free port of 127.0.0.1, keeping its data in that folder, and
	/// makes it this process's HTTP proxy, so that the game's URLs reach it. It stops with the process.</summary>
	public static Process StartServer(string folder, int port = 0)
	{
		if (port == 0)
		{
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Process server = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { System.IO.Path.Combine(AppContext.BaseDirectory, "Server.dll"), port.ToString(), folder } });
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (!server.HasExited) server.Kill(); };
		for (int i = 0; i < 100; i++)
		{
			try
			{
				using (new System.Net.Sockets.TcpClient("127.0.0.1", port)) break;
			}
			catch (System.Net.Sockets.SocketException) { System.Threading.Thread.Sleep(100); }
		}
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
		return server;
	}

	/// <summary>Registers the scenes, builds the first one and runs its first frame.</summary>
	public static void Launch()
	{
		Engine.Reset();
		Scenes.Register();
		Engine.SceneLoaded -= Loaded;
		Engine.SceneLoaded += Loaded;
		Engine.SceneUnloading -= Show;
		Engine.SceneUnloading += Show;
		bool saved = System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "player.dat"));
		Console.WriteLine("[scene] boot");
		Engine.Build(Scenes.Boot);
		Frame();
		DataPlayer data = GameData.data;
		Console.WriteLine("[save] " + Application.persistentDataPath + "/player.dat " + (saved ? "loaded" : "created") + ": avatar " + data.avatar
			+ ", score " + data.totalScore + ", day " + data.lastDate.ToString("yyyy-MM-dd") + ", seeds " + string.Join(" ", data.seedLevel));
	}

	static void Loaded(string name) { Console.WriteLine("[scene] " + name); }
	static readonly Dictionary<AScreen, bool> opened = new Dictionary<AScreen, bool>();

	/// <summary>Runs one host command, then one frame so that it takes effect.</summary>
	public static void Run(string line)
	{
		Execute(line);
		Show();
	}

	static void Execute(string line)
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
				case "mouse": Mouse(words[1], words[2], words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : 0); break;
				case "trigger": Trigger(words[1], "OnTriggerEnter"); break;
				case "leave": Trigger(words[1], "OnTriggerExit"); break;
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
		int count = words.Length - 2;
		Component component = type == null ? null : Find(type);
		if (type == null && FindNamed(target[0]) is GameObject named)
			foreach (MonoBehaviour b in named.GetComponents<MonoBehaviour>())
				if (Method(b.GetType(), target[1], count) != null) component = b;
		if (component == null) { Console.WriteLine("no " + target[0] + " in the scene"); return; }
		MethodInfo method = Method(component.GetType(), target[1], count);
		if (method == null) { Console.WriteLine("no method " + words[1] + " with " + count + " arguments"); return; }
		ParameterInfo[] parameters = method.GetParameters();
		object[] args = new object[parameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = i < count ? Argument(words[i + 2], parameters[i].ParameterType) : parameters[i].DefaultValue;
		Engine.Guard(() => method.Invoke(method.IsStatic ? null : component, args));
	}

	/// <summary>A method of that name, non-public or static too, taking that many arguments, the others optional.</summary>
	static MethodInfo Method(Type type, string name, int count)
	{
		for (Type t = type; t != null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == name && m.GetParameters().Length >= count && m.GetParameters().Count(p => !p.IsOptional) <= count) return m;
		return null;
	}

	/// <summary>trigger|leave NAME: the Player enters or leaves the collider of the object of that
	/// name (or that name and "(Clone)") nearest to it, as the physics engine would tell it.</summary>
	static void Trigger(string name, string message)
	{
		Player player = Player.instance;
		if (player == null) { Console.WriteLine("no player in this scene"); return; }
		Collider nearest = null;
		foreach (GameObject go in Engine.SceneObjects())
			if (go.activeInHierarchy && (go.name == name || go.name == name + "(Clone)") && go.GetComponent<Collider>() is Collider c
				&& (nearest == null || Vector3.Distance(go.transform.position, player.transform.position) < Vector3.Distance(nearest.transform.position, player.transform.position)))
				nearest = c;
		if (nearest == null) { Console.WriteLine("no active " + name + " with a collider"); return; }
		foreach (MonoBehaviour b in player.gameObject.GetComponents<MonoBehaviour>()) Engine.Send(b, message, nearest);
	}

	/// <summary>mouse NAME Down|Up: the mouse pressed or released over that object's collider;
	/// mouse NAME Move DX: the mouse moved by DX on x this frame, the button kept as it is.</summary>
	static void Mouse(string name, string action, float dx)
	{
		GameObject go = FindNamed(name);
		if (go == null) { Console.WriteLine("no object " + name); return; }
		if (action == "Move") { Input.SetMouse(0, Input.GetMouseButton(0), dx); return; }
		bool down = action == "Down";
		Input.SetMouse(0, down);
		foreach (Component c in go.GetComponents<Component>())
			if (c is MonoBehaviour b && b.enabled)
			{
				if (down) Engine.Send(b, "OnMouseEnter");
				Engine.Send(b, down ? "OnMouseDown" : "OnMouseUp");
			}
	}

	static object Argument(string word, Type type)
	{
		if (type == typeof(GameObject)) return FindNamed(word);
		if (typeof(Component).IsAssignableFrom(type)) return FindNamed(word)?.transform.GetComponent(type);
		if (type.IsEnum) return Enum.Parse(type, word);
		return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
	}

	/// <summary>The object of that type, an active one first, as a wired button would reach it.</summary>
	public static Component Find(Type type)
	{
		Component found = null;
		foreach (GameObject go in Engine.SceneObjects())
			if (go.transform.GetComponent(type) is Component c && (found == null || go.activeInHierarchy && !found.gameObject.activeInHierarchy)) found = c;
		return found;
	}

	/// <summary>An object by its name, an active one first; "Name/child/2" goes on down by child
	/// name or by index.</summary>
	public static GameObject FindNamed(string path)
	{
		string[] parts = path.Split('/');
		GameObject found = null;
		foreach (GameObject go in Engine.SceneObjects())
			if (go.name == parts[0] && (found == null || go.activeInHierarchy && !found.activeInHierarchy)) found = go;
		for (int i = 1; i < parts.Length && found != null; i++)
		{
			Transform t = found.transform;
			found = (int.TryParse(parts[i], out int index) ? (index < t.childCount ? t.GetChild(index) : null) : t.Find(parts[i]))?.gameObject;
		}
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
		foreach (GameObject go in Engine.SceneObjects())
			if (go.GetComponent<AScreen>() is AScreen s)
			{
				bool open = go.activeInHierarchy;
				if (open && !(opened.TryGetValue(s, out bool was) && was)) Console.WriteLine("[screen] " + go.name);
				opened[s] = open;
			}
		Sounds();
		Ride();
	}

	static GameObject track;
	static int lane = -1, state = -1, riders;

	/// <summary>In the level: each track reached, lane and state of the player.</summary>
	static void Ride()
	{
		if (LevelManager.instance == null || Player.instance == null || Container.instance == null) { track = null; lane = state = -1; riders = 0; return; }
		if (LevelManager.instance.currentTrack != track)
		{
			track = LevelManager.instance.currentTrack;
			Track t = track.GetComponent<Track>();
			Console.WriteLine("[track] " + track.name + " at z " + track.transform.position.z.ToString("0", CultureInfo.InvariantCulture)
				+ string.Concat(t.moduleslots.GetComponentsInChildren<Module>().Select(m => ", module " + m.strName + " in lane " + m.iLane + (m.isRepere ? " (spotted)" : "")))
				+ string.Concat(t.eventslots.GetComponentsInChildren<EventModule>().Select(e => ", event " + e.id + " in lane " + e.iLane))
				+ string.Concat(t.obstacleslots.GetComponentsInChildren<Obstacle>().Select(o => ", obstacle in lane " + o.iLane))
				+ string.Concat(t.collectableslots.GetComponentsInChildren<Collectable>().Select(c => ", collectable at x " + c.transform.position.x.ToString("0", CultureInfo.InvariantCulture))));
		}
		if (Container.instance.iLane != lane) Console.WriteLine("[player] lane " + (lane = Container.instance.iLane));
		int now = LevelManager.instance.arrLevelRiders.Count(r => r.activeSelf);
		if (now != riders) Console.WriteLine("[riders] " + (riders = now) + " on the slope");
		if (Player.instance.iState != state) Console.WriteLine("[player] " + (Player.State)(state = Player.instance.iState));
	}

	static readonly Dictionary<UnityEngine.Object, string> shown = new Dictionary<UnityEngine.Object, string>();
	static DateTime saved, started = DateTime.UtcNow;
	static readonly Dictionary<string, DateTime> album = new Dictionary<string, DateTime>();

	/// <summary>Prints what changed on screen since the last command: the texts, sprites, pictures
	/// and gauges of the visible widgets, the scroll bars, the body a drag turns, those just hidden,
	/// and each write of the save.</summary>
	public static void Show()
	{
		foreach (GameObject go in Engine.SceneObjects())
			foreach (Component c in go.GetComponents<Component>())
			{
				string now = !go.activeInHierarchy || !(c is Behaviour b) || !b.enabled ? null : Describe(c);
				shown.TryGetValue(c, out string before);
				if (now != null && now != before) Console.WriteLine("  " + Path(go) + ": " + now);
				else if (now == null && before != null && go.transform.parent != null && go.transform.parent.gameObject.activeInHierarchy)
					Console.WriteLine("  " + Path(go) + ": hidden");
				if (now != null || before != null) shown[c] = now;
			}
		foreach (string photo in System.IO.Directory.GetFiles(System.IO.Path.Combine(Application.persistentDataPath, "Album")))
		{
			DateTime written = System.IO.File.GetLastWriteTimeUtc(photo);
			if (written > started && (!album.TryGetValue(photo, out DateTime before) || before != written))
				Console.WriteLine("[album] " + System.IO.Path.GetFileName(photo) + " saved");
			album[photo] = written;
		}
		string file = System.IO.Path.Combine(Application.persistentDataPath, "player.dat");
		if (System.IO.File.Exists(file) && System.IO.File.GetLastWriteTimeUtc(file) != saved && GameData.data != null)
		{
			if (saved != default(DateTime))
				Console.WriteLine("[save] player.dat written: avatar " + GameData.data.avatar + ", score " + GameData.data.totalScore + (GameData.data.isMusicMute ? ", music off" : "")
					+ (GameData.data.isSoundMute ? ", sound off" : "") + ", quality " + GameData.data.iQuality + ", equipped " + string.Join(" ", GameData.data.gearEquipped));
			saved = System.IO.File.GetLastWriteTimeUtc(file);
		}
	}

	static string Describe(Component c)
	{
		string fill = c is UIBasicSprite s && s.fillAmount != 1f ? " fill " + s.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "";
		switch (c)
		{
			case UIToggle toggle: return toggle.value ? "on" : "off";
			case UIProgressBar bar: return "value " + bar.value.ToString("0.00", CultureInfo.InvariantCulture);
			case AvatarDragRotate drag: return drag.targetBody.name + " turned to " + drag.targetBody.transform.eulerAngles.y.ToString("0", CultureInfo.InvariantCulture) + "°";
			case UILabel l: return l.text.Length > 0 ? l.text.Replace("\n", " ") : null;
			case UISprite sprite: return sprite.spriteName.Length > 0 || fill.Length > 0 ? ("sprite " + sprite.spriteName + fill).Trim() : null;
			case UITexture t: return t.mainTexture != null || fill.Length > 0 ? ((t.mainTexture != null ? "picture " + (t.mainTexture.name.Length > 0 ? t.mainTexture.name : t.mainTexture.width + "x" + t.mainTexture.height) : "") + fill).Trim() : null;
			case GUITexture g: return g.texture != null ? "picture " + g.texture.name : null;
			default: return null;
		}
	}

	/// <summary>Up to four levels of names, an index where siblings share a name: what FindNamed takes.</summary>
	static string Path(GameObject go)
	{
		string path = "";
		Transform t = go.transform;
		for (int depth = 0; depth < 4 && t != null && t.GetComponent<AScreen>() == null; depth++, t = t.parent)
		{
			string name = t.name;
			if (t.parent != null)
			{
				int same = 0;
				foreach (Transform sibling in t.parent) if (sibling.name == name) same++;
				for (int i = 0; same > 1 && i < t.parent.childCount; i++) if (t.parent.GetChild(i) == t) name = i.ToString();
			}
			path = path.Length == 0 ? name : name + "/" + path;
		}
		return path;
	}

	static void Sounds()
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
