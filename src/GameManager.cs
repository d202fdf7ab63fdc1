/*
 * Runs the game's persistent start-up: the object survives scene loads, and Start brings up
 * analytics, saved data, gear, random numbers, photos, menu music and the saved quality level in
 * that order. It then caps the frame rate, resets the daily play time when a new calendar day has
 * begun since the last save, and reads the device location once in a coroutine. The level lookups
 * compare GameData's total score with the database's level table.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

public class GameManager : Singleton<GameManager> 
{
	public string levelName;
	public Database database;
	public int iQuality;
	public bool FlagTrackCompleted { get; set; }
	public bool IsTrackAlreadyComplete { get; set; }

	public override void Awake()
	{
		base.Awake();
		// Keeps this manager alive when scenes change, so its database and quality state stay
		// available.
		DontDestroyOnLoad(gameObject);
	}

	public void Start () 
	{
		UnityAnalyticsIntegration.Init();

		// GameData must be loaded before GearManager.Init, which reads the saved equipped gear,
		// and before SetQuality reads the saved level.
		GameData.Init();
		GameData.Load();
		GearManager.Init();
		
		RandomGenerator.init();

		PhotoManager.Init();

		AudioManager.instance.playMusic(C.MUSIC_MENU, C.MUSICVOLUME);

		SetQuality(GameData.data.iQuality);

		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 30;

		//gestion du temps joué par jour
		DateTime now = DateTime.UtcNow;
		// A clock behind the last saved date does nothing. Otherwise, last day 120 and now day 121
		// of the same year resets, and any later year resets too.
		if(now>=GameData.data.lastDate)
		{
			//si now < GameData.data.lastDate on ne fait rien car il faut laisser à l'horloge de 24H le temps de refresh
			//sinon si un des 2 jours correspond alors on remet a zéro les minutes jouées journelles
			if((now.Year>GameData.data.lastDate.Year)||(now.DayOfYear>GameData.data.lastDate.DayOfYear))
				SaveManager.dawnOfANewDay();
		}

		StartCoroutine(GetGPSLocalisation());
	}

	public int GetPlayerLevelIndex()
	{
		// Scans from the highest level down. With nextLevel values 100, 300 and 600 and a score of
		// 350, index 1 matches first and the method returns 2. A score of 50 returns 0.
		for(int i=database.levelDataTable.Count-1;i>=0;i--)
		{
			if(GameData.data.totalScore>=database.levelDataTable[i].nextLevel)
				return i+1;
		}
		return 0;
	}

	public LevelData GetPlayerLevel()
	{
		for(int i=database.levelDataTable.Count-1;i>=0;i--)
		{
			// This uses a strict comparison. With the same table, a score of 300 returns entry 0,
			// and any score at or below the first nextLevel falls back to entry 0.
			if(GameData.data.totalScore>database.levelDataTable[i].nextLevel)
				return database.levelDataTable[i];
		}
		return database.levelDataTable[0];
	}

	public void ChangeQuality(bool _updateNow=true)
	{
		// Cycles through 0, 1, 2 and 3, so 3 becomes 0. The level is stored and saved here, and it
		// takes effect only when ApplyQuality runs.
		iQuality=(iQuality+1)%4;
		GameData.data.iQuality=iQuality;
		GameData.Save();
	}

	public void SetQuality(int _quality)
	{
		iQuality=_quality;
		ApplyQuality();
	}

	public void ApplyQuality()
	{
		QualitySettings.SetQualityLevel(iQuality);	
	}

	public IEnumerator GetGPSLocalisation()
	{
		if (!Input.location.isEnabledByUser)
			yield break;
		Input.location.Start();
		
		int maxWait = 20;
		// Polls at most 20 times, one second apart, while the service is still initializing.
		while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0) 
		{
			yield return new WaitForSeconds(1);
			maxWait--;
		}
		
		if (maxWait < 1) 
		{
			print("Timed out");
			Input.location.Stop();
			yield break;
		}
		
		if (Input.location.status == LocationServiceStatus.Failed) 
		{
			print("Unable to determine device location");
			yield break;
		}

		// Stores longitude and latitude as stats, then stops the service.
		StatDataManager._instance.SetStat(StatDataManager.StatDataIdentifier.LocationLongitude, Input.location.lastData.longitude, true);
		StatDataManager._instance.SetStat(StatDataManager.StatDataIdentifier.LocationLatitude, Input.location.lastData.latitude, true);
		print("Location: " + Input.location.lastData.latitude + " " + Input.location.lastData.longitude + " " + Input.location.lastData.altitude + " " + Input.location.lastData.horizontalAccuracy + " " + Input.location.lastData.timestamp);
		Input.location.Stop();
	}
}
