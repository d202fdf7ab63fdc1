using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class DebugTmp
{
	readonly ITestOutputHelper o;
	public DebugTmp(ITestOutputHelper o) { this.o = o; }
	[Fact]
	public void Run()
	{
		Launcher.NewSaveFolder();
		Launcher.Launch();
		GameData.data.avatar = 0;
		for (int k = 0; k < 30; k++) GameData.data.tuto[k] = true;
		Persistant.iDifficulty = 0;
		Application.LoadLevel(Scenes.LevelName);
		GameObject last = null;
		for (int i = 0; i < 3000; i++)
		{
			Program.Frame();
			if (i == 300) { Program.Run("click HudActions.SlideLeft"); Launcher.Frames(1); Program.Run("click HudActions.StopSlide"); }
			if (i > 300 && i < 500 && i % 10 == 0) o.WriteLine(i + " stop " + Tracker.instance.transform.position + " speed " + Tracker.instance.mySplineMove.speed + " state " + Player.instance.iState + " lane " + Container.instance.iLane + " t " + Player.instance.fTimeStopped);
			if (GameObject.FindObjectOfType<Screens>() != null) { o.WriteLine(i + " MENU " + AScreen.currentScreen + " score " + GameData.data.totalScore); break; }
			if (LevelManager.instance != null && LevelManager.instance.currentTrack != last) { last = LevelManager.instance.currentTrack; o.WriteLine(i + " TRACK " + last.name + " " + last.transform.position); }
			if (i % 300 == 1) o.WriteLine(i + " tracker " + Tracker.instance.transform.position + " speed " + Tracker.instance.mySplineMove.speed + " ts " + Time.timeScale + " state " + Player.instance.iState + " errors " + Engine.Errors.Count);
		}
		foreach (var e in Engine.Errors) o.WriteLine(e.ToString());
	}
}
