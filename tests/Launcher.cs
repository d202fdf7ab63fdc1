using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start does, in a save folder of its own, and runs its frames.</summary>
public static class Launcher
{
	public static string NewSaveFolder()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		// A fresh process would find the album folder again; PhotoManager keeps it for the process.
		typeof(PhotoManager).GetField("_directoryPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		return dir;
	}

	/// <summary>A launch of the app on the current save folder.</summary>
	public static void Launch()
	{
		Program.RealTime = false;
		// A launch is a new process: the game's statics start again from their first values.
		PanelBottom.isInTuto = false;
		AScreen.previousScreen = AScreen.currentScreen = null;
		GearManager.ClearNewGearUnlocked();
		Persistant.sMenuScreenToDisplay = string.Empty;
		Persistant.iLastLevelLaunched = -1;
		Persistant.iDifficulty = 0;
		Persistant.hasWin = false;
		Program.Launch();
	}

	public static void Frames(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Engine.FrameTime); i++) Program.Frame();
	}

	/// <summary>Runs frames until the condition holds, for at most that long in game time.</summary>
	public static bool FramesUntil(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds / Engine.FrameTime; i++)
		{
			if (condition()) return true;
			Program.Frame();
		}
		return condition();
	}
}

public static class Wait
{
	/// <summary>Runs frames until the condition holds, for at most that many seconds of real time:
	/// what the servers answer arrives in real time.</summary>
	public static bool Until(System.Func<bool> condition, double seconds = 10)
	{
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		while (!condition())
		{
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Program.Frame();
			System.Threading.Thread.Sleep(5);
		}
		return true;
	}
}
