/*
 * Static accessors over GameData.data lists, indexed directly by level, module or id. Each setter
 * saves at once through GameData.Save. The reset helpers do not save, so dawnOfANewDay calls them
 * and then saves a single time.
 */
using System;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    public static void dawnOfANewDay()
    {
        // Each level seed is rerolled from the time-seeded stream, with values from 1 to 99998.
        for (int i = 0; i < GameData.data.seedLevel.Count; i++)
        {
            GameData.data.seedLevel[i] = RandomGenerator.getRandomRange(1, 99999);
        }
        // Passing -1 clears every level's count.
        SaveManager.resetCollectableCount(-1);
        SaveManager.resetReperage();
		GameData.data.lastDate = DateTime.UtcNow;
        GameData.Save();
    }

    public static void resetCollectableCount(int _level = -1)
    {
        // -1 clears every entry, and any other value clears only that index.
        if (_level == -1)
        {
            for (int i = 0; i < GameData.data.collectableCount.Count; i++)
            {
                GameData.data.collectableCount[i] = 0;
            }
        }
        else
        {
            GameData.data.collectableCount[_level] = 0;
        }
    }

    public static void resetReperage()
    {
        // Clears every flag in every level's inner list.
        for (int i = 0; i < GameData.data.reperage.Count; i++)
        {
			for(int j = 0; j < GameData.data.reperage[i].Count; j++)
			{
				GameData.data.reperage[i][j] = false;
			}
        }
    }

    public static int getCollectableCount(int _level)
    {
        return GameData.data.collectableCount[_level];
    }

    public static void setCollectableCount(int _level, int _count)
    {
        GameData.data.collectableCount[_level] = _count;
        GameData.Save();
    }

    public static void lowerCollectableCount(int _level, int _count)
    {
        GameData.data.collectableCount[_level] -= _count;
        GameData.Save();
    }

    public static bool getReperage(int _level, int _module)
    {
		return GameData.data.reperage[_level][_module];
    }

    public static void setReperage(int _level, int _module)
    {
		GameData.data.reperage[_level][_module] = true;
        GameData.Save();
    }

    public static bool getTuto(int _id)
    {
        return GameData.data.tuto[_id];
    }

    public static void setTuto(int _id)
    {
        GameData.data.tuto[_id] = true;
        GameData.Save();
    }

    public static int getSeedLevel(int _id)
    {
        return GameData.data.seedLevel[_id];
    }
}
