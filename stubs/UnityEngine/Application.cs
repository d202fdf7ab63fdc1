// Stand-in for the Unity engine's static services: Application, Time, Random, Debug, PlayerPrefs,
// QualitySettings, SystemInfo, Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public sealed class Application
	{
		/// <summary>The folder named by PERSISTENT_DATA_PATH, else one under the user's home.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "skipark");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static bool isEditor { get { return false; } }
		/// <summary>
		/// Always reports a local network here, unlike Unity, which reports the device's actual
		/// connection.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>
		/// Only stored here: frames still advance by the fixed Engine.FrameTime, unlike Unity,
		/// which paces frames by this rate.
		/// </summary>
		public static int targetFrameRate { get; set; }

		public static void LoadLevel(string name) { Engine.RequestLoad(name, null); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestLoad(name, op);
			return op;
		}

		public static void Quit()
		{
			foreach (GameObject go in Engine.SceneObjects())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour b && b.live) Engine.Send(b, "OnApplicationQuit");
			PlayerPrefs.Save();
			Engine.QuitRequested = true;
		}
	}

	public sealed class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
		/// <summary>Kept in double, as the engine does, so a tiny time scale still moves it.</summary>
		internal static double exactTime;
		public static float time { get { return (float)exactTime; } }
		/// <summary>
		/// Advanced by the fixed frame time, not read from a real clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			deltaTime = Engine.FrameTime * timeScale;
			exactTime += (double)Engine.FrameTime * timeScale;
			realtimeSinceStartup += Engine.FrameTime;
		}

		internal static void Reset() { timeScale = 1f; fixedDeltaTime = 0.02f; exactTime = 0; deltaTime = 0; }
	}

	/// <summary>One global generator whose whole state is the int that `seed` reads and writes.</summary>
	public sealed class Random
	{
		static uint state = (uint)Environment.TickCount;

		public static int seed { get { return (int)state; } set { state = (uint)value; } }

		static uint Next()
		{
			state = state * 1664525u + 1013904223u;
			return state;
		}

		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return min + (int)(((ulong)Next() * (ulong)(max - min)) >> 32);
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * (Next() / (float)uint.MaxValue);
		}
	}

	public sealed class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>Preferences kept in the file PlayerPrefs.txt of the persistent data folder.</summary>
	public sealed class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		static Dictionary<string, string> Values
		{
			get
			{
				if (file != Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"))
				{
					values = new Dictionary<string, string>();
					file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
						}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
		}
		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		}
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(file, lines);
		}
	}

	public sealed class QualitySettings : Object
	{
		static int level = 3;
		public static int vSyncCount { get; set; }
		public static void SetQualityLevel(int index) { level = index; }
		public static int GetQualityLevel() { return level; }
	}

	public sealed class SystemInfo
	{
		/// <summary>Stable for this machine and user.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}

	public sealed class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, unlike Unity, which gives the current window or display size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}
}
