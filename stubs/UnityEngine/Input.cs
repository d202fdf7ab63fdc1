// Stand-in for the Unity engine's input: keys, mouse and the location service, set by the host.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum KeyCode { None, A, Alpha0, Alpha1, Alpha2, Escape, KeypadMultiply, KeypadPlus }

	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

	public struct LocationInfo
	{
		public float latitude { get; internal set; }
		public float longitude { get; internal set; }
		public float altitude { get; internal set; }
		public float horizontalAccuracy { get; internal set; }
		public double timestamp { get; internal set; }
	}

	/// <summary>The device position comes from the setting GPS_LOCATION="latitude,longitude"; without it
	/// the user has not enabled the service.</summary>
	public class LocationService
	{
		public bool isEnabledByUser { get { return Setting() != null; } }
		public LocationServiceStatus status { get; private set; }
		public LocationInfo lastData { get; private set; }

		static float[] Setting()
		{
			string value = Environment.GetEnvironmentVariable("GPS_LOCATION");
			if (string.IsNullOrEmpty(value)) return null;
			string[] parts = value.Split(',');
			if (parts.Length != 2) return null;
			float[] coords = new float[2];
			for (int i = 0; i < 2; i++)
				if (!float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out coords[i])) return null;
			return coords;
		}

		public void Start()
		{
			float[] coords = Setting();
			if (coords == null) { status = LocationServiceStatus.Failed; return; }
			lastData = new LocationInfo { latitude = coords[0], longitude = coords[1], horizontalAccuracy = 10, timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
			status = LocationServiceStatus.Running;
		}

		public void Stop() { status = LocationServiceStatus.Stopped; }
	}

	public sealed class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly bool[] buttons = new bool[3];
		static float mouseX;

		public static LocationService location { get; } = new LocationService();

		/// <summary>The host presses and releases a key within the next frame.</summary>
		public static void PressKey(KeyCode key) { pressed.Add(key); }
		/// <summary>The host holds or releases a mouse button, moving the mouse by dx on x this frame.</summary>
		public static void SetMouse(int button, bool down, float dx = 0) { buttons[button] = down; mouseX = dx; }

		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return pressed.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static float GetAxis(string axisName) { return axisName == "Mouse X" ? mouseX : 0f; }

		internal static void EndFrame() { pressed.Clear(); mouseX = 0; }
		internal static void Clear() { EndFrame(); Array.Clear(buttons, 0, buttons.Length); }
	}
}
