/*
 * Checks what a launch does to the save and to shared game services: creating the save from the
 * database and reloading it, the daily reseed, the random streams, gear unlocking by score, and
 * the music. Each launch goes through Launcher, which points the save at a new temporary folder
 * and resets the statics a new process would start with. A Launch after GameData.Save therefore
 * builds a new DataPlayer from what was written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LaunchTests
{
	[Fact]
	public void FirstLaunchCreatesTheSaveFromTheDatabaseAndTheNextLaunchLoadsIt()
	{
		string dir = Launcher.NewSaveFolder();
		Launcher.Launch();
		// A first launch writes player.dat and creates the Album folder in the new save folder. It
		// fills the save from the database's gear lists by name and with 30 tutorial flags, and
		// sets quality level 3.
		Assert.True(File.Exists(Path.Combine(dir, "player.dat")));
		Assert.True(Directory.Exists(Path.Combine(dir, "Album")));
		DataPlayer first = GameData.data;
		Database database = Singleton<GameManager>.Get.database;
		Assert.Equal(C.AVATAR_UNDEFINED, first.avatar);
		Assert.Equal(database.gearEquipped.ConvertAll(g => g.name), first.gearEquipped);
		Assert.Equal(database.gearUnlocked.ConvertAll(g => g.name), first.gearUnlocked);
		Assert.Equal(30, first.tuto.Count);
		Assert.Equal(3, QualitySettings.GetQualityLevel());

		first.totalScore = 1234;
		GameData.Save();
		Launcher.Launch();
		// A new DataPlayer is read back, keeping the score and the level seeds.
		Assert.NotSame(first, GameData.data);
		Assert.Equal(1234, GameData.data.totalScore);
		Assert.Equal(first.seedLevel, GameData.data.seedLevel);
	}

	[Fact]
	public void ANewDayReseedsEveryLevelAndClearsCollectablesAndSpottedModulesButAnEarlierClockDoesNot()
	{
		Launcher.NewSaveFolder();
		Launcher.Launch();
		List<int> seeds = new List<int>(GameData.data.seedLevel);
		GameData.data.collectableCount[2] = 3;
		GameData.data.reperage[1][4] = true;
		// A saved date a day ahead is a clock that went back, so the launch changes neither the
		// seeds nor the collectable counts.
		GameData.data.lastDate = DateTime.UtcNow.AddDays(1);
		GameData.Save();

		Launcher.Launch();
		Assert.Equal(seeds, GameData.data.seedLevel);
		Assert.Equal(3, GameData.data.collectableCount[2]);

		// A saved date a day behind is a new day: each of the first six seeds is redrawn within 1
		// to 99998, collectable counts and spotted modules are cleared, and the date becomes
		// today.
		GameData.data.lastDate = DateTime.UtcNow.AddDays(-1);
		GameData.Save();
		// The date stream is seeded with the launch's second: a launch in another second.
		System.Threading.Thread.Sleep(1000);
		Launcher.Launch();
		for (int i = 0; i < 6; i++) Assert.NotEqual(seeds[i], GameData.data.seedLevel[i]);
		Assert.All(GameData.data.seedLevel, s => Assert.InRange(s, 1, 99998));
		Assert.All(GameData.data.collectableCount, c => Assert.Equal(0, c));
		Assert.DoesNotContain(true, GameData.data.reperage.SelectMany(l => l));
		Assert.Equal(DateTime.UtcNow.Date, GameData.data.lastDate.Date);
	}

	[Fact]
	public void RandomStreamsDoNotDisturbEachOtherAndRepeatForTheSameSeed()
	{
		RandomGenerator.init();
		RandomGenerator.setPseudoRandomSeed(4242);
		int[] alone = Enumerable.Range(0, 5).Select(_ => RandomGenerator.getPseudoRandomRange(0, 1000)).ToArray();

		// Draws from the plain stream and from UnityEngine.Random between the pseudo draws leave
		// the pseudo sequence for seed 4242 unchanged. The Distinct check keeps a constant
		// sequence from passing.
		RandomGenerator.setPseudoRandomSeed(4242);
		int[] mixed = Enumerable.Range(0, 5).Select(_ =>
		{
			RandomGenerator.getRandomRange(0, 1000);
			UnityEngine.Random.Range(0, 10);
			return RandomGenerator.getPseudoRandomRange(0, 1000);
		}).ToArray();

		Assert.Equal(alone, mixed);
		Assert.True(alone.Distinct().Count() > 1);
	}

	[Fact]
	public void GearUnlocksByScoreInLevelOrderAndStopsAtTheFirstGearTheScoreDoesNotReach()
	{
		Launcher.NewSaveFolder();
		Launcher.Launch();
		// Cleared first, so the list holds only what this check unlocks.
		GearManager.ClearNewGearUnlocked();
		GameData.data.totalScore = 1000;
		GearManager.InitNextGearToUnlock();
		GearManager.CheckGearToUnlock();

		// A total of 1000 unlocks these five in level order. Gear_Boots_1 is out of reach, so
		// unlocking stops there and it becomes the next gear to unlock.
		Assert.Equal(new[] { "Gear_Head_0", "Gear_Jacket_1", "Gear_Ski_1", "Gear_Pants_1", "Gear_SkiPole_1" }, GearManager.GetNewGearUnlocked());
		Assert.True(GearManager.IsGearUnlocked("Gear_SkiPole_1"));
		Assert.False(GearManager.IsGearUnlocked("Gear_Boots_1"));
		Assert.Equal("Gear_Boots_1", GearManager.GetNextGearToUnlock().data.name);
	}

	[Fact]
	public void TheMenuMusicPlaysAtLaunchCrossFadesAndStaysMutedAcrossLaunches()
	{
		Launcher.NewSaveFolder();
		Launcher.Launch();
		AudioManager audio = AudioManager.instance;
		Assert.True(audio.sourceMusic.isPlaying);
		Assert.Same(audio.musics[C.MUSIC_MENU], audio.sourceMusic.clip);
		Assert.Equal(C.MUSICVOLUME, audio.sourceMusic.volume, 3);

		// With both arguments 0.5, after 0.6 s the new clip plays on sourceMusic at 0.5 and the
		// old one sits on sourceMusicFade at 0.
		audio.crossFadeMusic(C.MUSIC_GAME, 0.5f, 0.5f);
		Launcher.Frames(0.6f);
		Assert.Same(audio.musics[C.MUSIC_GAME], audio.sourceMusic.clip);
		Assert.Same(audio.musics[C.MUSIC_MENU], audio.sourceMusicFade.clip);
		Assert.Equal(0.5f, audio.sourceMusic.volume, 3);
		Assert.Equal(0f, audio.sourceMusicFade.volume, 3);
		// At the same volume the new track still fades in; a new track cuts the old one off.
		audio.crossFadeMusic(C.MUSIC_EVENT, 0.5f, 0.5f);
		Launcher.Frames(0.1f);
		// The new track fades up from 0 toward 0.5 over 0.5 s, so after 0.1 s it is at 0.5 × 0.1 /
		// 0.5 = 0.1.
		Assert.Equal(0.1f, audio.sourceMusic.volume, 2);
		audio.playMusic(C.MUSIC_MENU);
		// playMusic stops the fading source at once.
		Assert.False(audio.sourceMusicFade.isPlaying);

		// Muting the music survives a relaunch and leaves the sound effects unmuted.
		audio.ToggleMusic();
		Launcher.Launch();
		Assert.True(AudioManager.instance.sourceMusic.mute);
		Assert.False(AudioManager.instance.sourceSound.mute);
	}
}
