/*
 * Keeps the gear state. The saved unlocked list and saved equipped list live in GameData. A static
 * list gathers the names unlocked in the current session, a per-slot dictionary mirrors the
 * equipped gear, and one field holds the next score-gated gear. Init must run after GameData is
 * loaded, and Equip, IsEquipped and GetGearBySlot all rely on the dictionary it builds.
 * InitNextGearToUnlock must run before CheckGearToUnlock can unlock anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GearManager
{
	// gear unlocked this time
	private static List<string> _gearUnlocked = new List<string>();

	// gear equipped (for sprites mode)
	private static Dictionary<GearSlot, string> _gearEquipped;

	// next gear to unlock
	private static LevelGear _nextGearToUnlock;



	public static bool IsGearUnlocked(string name)
	{
		return GameData.data.gearUnlocked.Exists(x => x == name);
	}

	public static void UnlockGear(string gearName)
	{
		// An unknown name only logs an error. A name that is already unlocked changes nothing, so
		// neither list gets duplicates. Nothing is saved here.
		if(Singleton<GameManager>.Get.database.gearDataTable.Exists(x => x.name == gearName))
		{
			if(!GameData.data.gearUnlocked.Exists(x => x == gearName))
			{
				GameData.data.gearUnlocked.Add(gearName);
				_gearUnlocked.Add(gearName);			
			}
		}
		else
		{
			Debug.LogError("Error: gear '" + gearName + "' doesn't exist !");
		}
	}

	public static List<string> GetGearLocked()
	{
		List<string> all = Singleton<GameManager>.Get.database.gearDataTable.ConvertAll(x => x.name);
		// Except also drops duplicate names from the result.
		List<string> ret = all.Except(GameData.data.gearUnlocked).ToList();
		return ret;
	}

	public static string GetRandomLockedGear()
	{
		List<string> locked = GetGearLocked();
		if(locked.Count > 0)
			return locked[RandomGenerator.getRandomRange(0, locked.Count - 1)];
		else
			return null;
	}

	public static GearData GetGearData(string name)
	{
		return Singleton<GameManager>.Get.database.gearDataTable.Find(x => x.name == name);
	}



	// gear unlocked this time
	public static List<string> GetNewGearUnlocked()
	{
		return _gearUnlocked;
	}

	public static void ClearNewGearUnlocked()
	{
		_gearUnlocked.Clear();
	}



	public static void Init()
	{
		_gearEquipped = new Dictionary<GearSlot, string>();

		// Each saved name must exist in gearDataTable, and each slot may appear once, because Add
		// throws on a repeated slot key.
		foreach(string name in GameData.data.gearEquipped)
		{
			GearData gear = Singleton<GameManager>.Get.database.gearDataTable.Find(x => x.name == name);
			_gearEquipped.Add(gear.slot, gear.name);
		}
	}

	public static void Equip(GearData data)
	{		
		// The slot must already have an entry from Init, and the old name must be in the saved
		// list. It is overwritten in place, so the saved list keeps one name per slot.
		string oldGearName = _gearEquipped[data.slot];

		_gearEquipped[data.slot] = data.name;

		int index = GameData.data.gearEquipped.IndexOf(oldGearName);
		GameData.data.gearEquipped[index] = data.name;
	}

	public static bool IsEquipped(GearData data)
	{
		return _gearEquipped[data.slot] == data.name;
	}

	public static string GetGearBySlot(GearSlot slot)
	{
		return _gearEquipped[slot];
	}



	public static void InitNextGearToUnlock()
	{
		_nextGearToUnlock = GetNextGearToUnlock();
	}

	public static LevelGear GetNextGearToUnlock()
	{
		// Walks levels in table order and each level's gear in list order, returning the first
		// gear that is still locked, or null when everything is unlocked.
		foreach(LevelData level in Singleton<GameManager>.Get.database.levelDataTable)
		{
			foreach(LevelGear gear in level.gearToUnlock)
			{
				if(!IsGearUnlocked(gear.data.name))
					return gear;
			}
		}
		return null;
	}

	public static void CheckGearToUnlock()
	{
		// The recursion unlocks several gears in one call when the score has passed several
		// thresholds. It stops when no gear is left or the next threshold is above the score.
		if(_nextGearToUnlock != null && GameData.data.totalScore >= _nextGearToUnlock.scoreRequired)
		{
			Debug.Log("Unlock " + _nextGearToUnlock.data.name + " !!! (score = " + GameData.data.totalScore + ", item = " + _nextGearToUnlock.scoreRequired + " )");
			GearManager.UnlockGear(_nextGearToUnlock.data.name);
			_nextGearToUnlock = GearManager.GetNextGearToUnlock();
			CheckGearToUnlock(); 
		}
	}
}
