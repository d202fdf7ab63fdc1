/*
 * Tests that drive the launched game against the stub server, which sits behind the HTTP proxy and
 * writes what it receives into Server.Folder. They cover player id registration, sending and
 * clearing stat flags, GPS floats under a comma-decimal culture, album photo sharing through the
 * Facebook login and upload, and analytics startup. Tests share PlayerPrefs, the
 * StatDataManager._instance singleton and the server folder, so each one begins with
 * Launcher.NewSaveFolder. Each Server.Stop is paired with Server.Start in a finally block, so
 * later tests still find the proxy running.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	/// <summary>
	/// Looks the stat up through the singleton, so it always reads the instance created by the
	/// latest launch.
	/// </summary>
	static StatData Stat(string name) { return StatDataManager._instance.GetStat(name); }

	static void LaunchWithPlayer()
	{
		Launcher.NewSaveFolder();
		Launcher.Launch();
		// -1 is the default for a missing key, so the wait ends once the launch has stored a
		// player id.
		Assert.True(Wait.Until(() => PlayerPrefs.GetInt("player_id", -1) != -1), "no player id");
	}

	[Fact]
	public void TheFirstLaunchGetsAPlayerIdAndAFlaggedStatIsSentThenClearedAndTheNextLaunchKeepsTheId()
	{
		LaunchWithPlayer();
		int id = PlayerPrefs.GetInt("player_id", -1);

		StatDataManager._instance.SetStat(StatDataManager.StatDataIdentifier.NbChutes, 3);
		Assert.True(Stat("stat_nb_chutes").HasBeenModified());
		// SetStat only flags the stat. This call does the sending, and the flag clears only after
		// the server succeeds, which is what the wait below checks.
		StatDataManager._instance.CheckForDataToSend();
		Assert.True(Wait.Until(() => !Stat("stat_nb_chutes").HasBeenModified()));
		Assert.Contains("\"stat_nb_chutes\":3", Server.Stats(id));

		// Snapshot taken before relaunching, so the final assert shows the second launch
		// registered no new player.
		string players = File.ReadAllText(Path.Combine(Server.Folder, "players.json"));
		Application.Quit();
		Launcher.Launch();
		Launcher.Frames(0.2f);
		Assert.Equal(id, PlayerPrefs.GetInt("player_id", -1));
		Assert.Equal(3, Stat("stat_nb_chutes").GetIntValue());
		Assert.Equal(players, File.ReadAllText(Path.Combine(Server.Folder, "players.json")));
	}

	[Fact]
	public void WithTheGpsSettingTheLaunchStoresTheLocationAndSendsFloatsBesideInts()
	{
		Environment.SetEnvironmentVariable("GPS_LOCATION", "45.92,6.87");
		// On a device whose decimal separator is a comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Under fr-FR, 45.92 formats as "45,92". The assertions check that the stored floats and
		// the sent JSON still carry dot-decimal values.
		CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
		try { LaunchWithPlayer(); }
		finally { Environment.SetEnvironmentVariable("GPS_LOCATION", null); CultureInfo.CurrentCulture = culture; }
		Assert.Equal(6.87f, PlayerPrefs.GetFloat("stat_location_long", 0));
		Assert.Equal(45.92f, PlayerPrefs.GetFloat("stat_location_lat", 0));

		int id = PlayerPrefs.GetInt("player_id", -1);
		Assert.True(Wait.Until(() => Server.Stats(id).Contains("\"stat_location_lat\":45.92")), Server.Stats(id));
		using (JsonDocument doc = JsonDocument.Parse(Server.Stats(id)))
		{
			Assert.Equal(6.87, doc.RootElement.GetProperty("stat_location_long").GetDouble(), 3);
			Assert.Equal(45.92, doc.RootElement.GetProperty("stat_location_lat").GetDouble(), 3);
			Assert.Equal(0, doc.RootElement.GetProperty("stat_score").GetInt32());
			// The stats document must hold exactly seven properties, so adding or removing a stat
			// changes this count.
			Assert.Equal(7, doc.RootElement.EnumerateObject().Count());
		}
	}

	[Fact]
	public void AStatStaysFlaggedWhileTheServerIsDownOrRefusesAndIsClearedOnItsSuccess()
	{
		LaunchWithPlayer();
		int id = PlayerPrefs.GetInt("player_id", -1);
		// With the proxy down, the send fails. The stat must stay flagged, and its value must
		// still be saved in PlayerPrefs.
		Server.Stop();
		try
		{
			StatDataManager._instance.SetStat(StatDataManager.StatDataIdentifier.Score, 250);
			StatDataManager._instance.CheckForDataToSend();
			Launcher.Frames(0.5f);
			Assert.True(Stat("stat_score").HasBeenModified());
			Assert.Equal(250, PlayerPrefs.GetInt("stat_score", 0));
		}
		finally { Server.Start(); }

		StatDataManager._instance.CheckForDataToSend();
		Assert.True(Wait.Until(() => !Stat("stat_score").HasBeenModified()));
		Assert.Contains("\"stat_score\":250", Server.Stats(id));

		// Replaces the id with one the server never issued, so the server refuses the send.
		// Wait.Until, limited to 1 second, must then give false.
		PlayerPrefs.SetInt("player_id", 99999);
		Application.Quit();
		Launcher.Launch();
		StatDataManager._instance.SetStat(StatDataManager.StatDataIdentifier.Score, 300);
		StatDataManager._instance.CheckForDataToSend();
		Launcher.Frames(1f);
		Assert.False(Wait.Until(() => !Stat("stat_score").HasBeenModified(), 1));
	}

	static ScreenPhoto OpenTrickPhoto(int index)
	{
		Launcher.NewSaveFolder();
		// Set before Launch so the menu opens on the album screen.
		Persistant.sMenuScreenToDisplay = "ScreenAlbum";
		Launcher.Launch();
		Application.LoadLevel("Screens");
		Launcher.Frames(0.1f);
		Assert.True(FB.IsInitialized);
		PhotoManager.AddPhotoTrick(new Texture2D(8, 6), index);
		ScreenAlbum album = (ScreenAlbum)Singleton<Screens>.Get.GetScreen("ScreenAlbum");
		// Set before SwitchCategory so the switch follows this flag. Clicking the grid child at
		// index then opens ScreenPhoto.
		album.isAlbumFail = true;
		album.SwitchCategory();
		album.OnItemClicked(album.grid.GetChild(index).gameObject);
		return (ScreenPhoto)Singleton<Screens>.Get.GetScreen("ScreenPhoto");
	}

	[Fact]
	public void SharingAnAlbumPhotoLogsInUploadsThePictureAndPostsIt()
	{
		ScreenPhoto photo = OpenTrickPhoto(4);
		// Listing taken before the share, so the single new file can be picked out afterwards.
		string[] before = Directory.GetFiles(Path.Combine(Server.Folder, "screenshots"));
		Program.Run("click ScreenPhoto.sendToFacebook");
		Assert.True(photo.overlay.activeSelf);
		Assert.True(Wait.Until(() => !photo.overlay.activeSelf));
		Assert.True(FB.IsLoggedIn);
		Assert.False(photo.popupOk.gameObject.activeSelf);
		string[] after = Directory.GetFiles(Path.Combine(Server.Folder, "screenshots"));
		Assert.Equal(before.Length + 1, after.Length);
		string uploaded = Array.Find(after, f => Array.IndexOf(before, f) < 0);
		Assert.StartsWith("100000000000001_", Path.GetFileName(uploaded));
		// The upload must match the saved Trick_4 file byte for byte.
		Assert.Equal(File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "Album", "Trick_4")), File.ReadAllBytes(uploaded));

		// A plain login, logged in or not, shares nothing again.
		FacebookManager._instance.LoginPlayer(false);
		FacebookManager._instance.LogoutPlayer();
		FacebookManager._instance.LoginPlayer(false);
		Assert.True(FB.IsLoggedIn);
		Assert.False(Wait.Until(() => Directory.GetFiles(Path.Combine(Server.Folder, "screenshots")).Length > after.Length, 1));
		FacebookManager._instance.LogoutPlayer();
	}

	[Fact]
	public void AMissingPhotoOrAStoppedServerEndsTheShareInFailure()
	{
		ScreenPhoto photo = OpenTrickPhoto(5);
		// Removing the saved file makes the share fail at once, so the popup is checked without
		// waiting.
		File.Delete(Path.Combine(Application.persistentDataPath, "Album", "Trick_5"));
		Program.Run("click ScreenPhoto.sendToFacebook");
		Assert.True(photo.popupOk.gameObject.activeSelf);
		Assert.Equal("Echec du partage de photo, veuillez vérifier l'état de votre connexion", photo.popupOk.message.text);
		Program.Run("click PopupOk.OnClickOk");

		// Restores the photo, so the second failure can only come from the stopped server. The
		// login fails too, which is why FB.IsLoggedIn is false.
		PhotoManager.AddPhotoTrick(new Texture2D(8, 6), 5);
		Server.Stop();
		try
		{
			Program.Run("click ScreenPhoto.sendToFacebook");
			Assert.True(Wait.Until(() => photo.popupOk.gameObject.activeSelf));
			Assert.False(photo.overlay.activeSelf);
			Assert.False(FB.IsLoggedIn);
		}
		finally { Server.Start(); }
	}

	[Fact]
	public void TheLaunchStartsTheAnalytics()
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// Launch output is captured, and Console.Out is restored in the finally block even if the
		// launch throws.
		Console.SetOut(output);
		try
		{
			Launcher.NewSaveFolder();
			Launcher.Launch();
		}
		finally { Console.SetOut(console); }
		Assert.Contains("[Analytics] started for project YOUR_UNITY_ANALYTICS_PROJECT_ID", output.ToString());
	}
}
