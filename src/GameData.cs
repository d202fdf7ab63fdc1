/*
 * Holds the player's progress and settings in DataPlayer and saves them with BinaryFormatter to
 * player.dat in Unity's persistent data folder. GameData keeps a single static DataPlayer. Init
 * must run before Save or Load because it sets the file path. Load reads the file; when no file
 * exists, it creates defaults, initializes them and saves them. If deserialization fails with
 * nothing loaded yet, it falls back to defaults. Reset swaps in fresh defaults.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// BinaryFormatter stores the class whole, field names and types included, so changing them affects
/// how older save files read back.
/// </summary>
[Serializable]
public class DataPlayer
{
    public int avatar;

    public int totalScore;

    // The string is the gear name since GearData is not serializable
    public List<string> gearUnlocked;
    public List<string> gearEquipped;

    public List<int> seedLevel;
    public List<int> collectableCount;

    /// <summary>
    /// InitLists fills this as 6 inner lists of 10 flags each, indexed first by list and then by
    /// entry.
    /// </summary>
    public List<List<bool>> reperage;

    public int iParcourtFinished;
    public int iDeathCount;
    public int iFallCount;

    public DateTime lastDate;

    public List<bool> tuto;

    public bool isMusicMute;
    public bool isSoundMute;

    /// <summary>
    /// Set to 3 by this initializer; the constructor leaves it alone.
    /// </summary>
    public int iQuality = 3;

    /// <summary>
    /// Gives every list an empty instance but no entries, so a bare new DataPlayer() has
    /// zero-length seedLevel, collectableCount, reperage and tuto until InitLists runs.
    /// </summary>
    public DataPlayer()
    {
        avatar = C.AVATAR_UNDEFINED;
        totalScore = 0;
        gearUnlocked = new List<string>();
        gearEquipped = new List<string>();
        iParcourtFinished = 0;
        iDeathCount = 0;
        iFallCount = 0;
        seedLevel = new List<int>();
        collectableCount = new List<int>();
        reperage = new List<List<bool>>();
        tuto = new List<bool>();
        lastDate = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }

    /// <summary>
    /// Every list except the two gear lists is appended to rather than replaced, so run this once
    /// on a fresh instance: a second call would leave seedLevel with 12 entries.
    /// </summary>
    public void InitLists()
    {
        if (gearUnlocked != null && gearEquipped != null)
        {
            // The gear lists are rebuilt from the GameManager database's unlocked and equipped
            // gear, keeping only their names.
            gearUnlocked = Singleton<GameManager>.Get.database.gearUnlocked.ConvertAll(x => x.name);
            gearEquipped = Singleton<GameManager>.Get.database.gearEquipped.ConvertAll(x => x.name);
        }

        if (seedLevel != null)
        {
            seedLevel.Add(0);
            seedLevel.Add(0);
            seedLevel.Add(0);
            seedLevel.Add(0);
            seedLevel.Add(0);
            seedLevel.Add(0);
        }

        if (collectableCount != null)
        {
            collectableCount.Add(0);
            collectableCount.Add(0);
            collectableCount.Add(0);
            collectableCount.Add(0);
            collectableCount.Add(0);
            collectableCount.Add(0);
        }

        if (reperage != null)
        {
            for (int i = 0; i < 6; i++)
            {
                reperage.Add(new List<bool>());
                for (int j = 0; j < 10; j++)
                {
                    reperage[reperage.Count - 1].Add(false);
                }
            }
        }

        if (tuto != null)
        {
            for (int i = 0; i < 30; i++)
            {
                tuto.Add(false);
            }
        }
    }

    /// <summary>
    /// Debug dump with one field per line; reperage and lastDate are left out, and the int lists
    /// are turned into string arrays so string.Join can take them.
    /// </summary>
    public string ToStringContent()
    {
        string content = string.Empty;

        content += "avatar: " + avatar; content += "\n";
        content += "totalScore: " + totalScore; content += "\n";
        content += "gearUnlocked length:" + gearUnlocked.Count + ", " + string.Join(", " ,gearUnlocked.ToArray()); content += "\n";
        content += "gearEquipped length: " + gearEquipped.Count + ", " + string.Join(", ", gearEquipped.ToArray()); content += "\n";
        content += "seedLevel length: " + seedLevel.Count + ", " + string.Join(", ", seedLevel.ToArray().Select(i => i.ToString()).ToArray()); content += "\n";
        content += "collectableCount length: " + collectableCount.Count + ", " + string.Join(", ", collectableCount.ToArray().Select(i => i.ToString()).ToArray()); content += "\n";
        content += "iParcourtFinished: " + iParcourtFinished; content += "\n";
        content += "iDeathCount: " + iDeathCount; content += "\n";
        content += "iFallCount: " + iFallCount; content += "\n";
        content += "tuto length: " + tuto.Count; content += "\n";
        content += "isMusicMute: " + isMusicMute; content += "\n";
        content += "isSoundMute: " + isSoundMute; content += "\n";
        content += "iQuality: " + iQuality; content += "\n";
        return content;
    }
}

public class GameData : MonoBehaviour
{
    #region fields
    public static DataPlayer data;
    private static string _filePath;
    #endregion

    #region Save/Load
    public static void Init()
    {
        // Set in Init, ahead of any Save or Load.
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        // Example: with a persistent data path P, the save file is P/player.dat.
        _filePath = Application.persistentDataPath + "/player.dat";
    }

    public static void Save()
    {
        // FileMode.Create replaces any existing file.
        FileStream fileStream = new FileStream(_filePath, FileMode.Create);

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(fileStream, data);
        }
        catch (SerializationException ex)
        {
            // Only SerializationException is caught and logged; the finally block closes the
            // stream either way.
            Debug.LogError("Failed to serialize. Reason: " + ex.Message);
        }
        finally
        {
            fileStream.Close();
        }
    }

    public static void Load()
    {
        FileInfo fileInfo = new FileInfo(_filePath);
        // With no file, defaults are built and written at once, and the early return means the
        // audio mute at the end of this method is applied only after reading an existing file.
        if (fileInfo == null || !fileInfo.Exists)
        {
            data = new DataPlayer();
            data.InitLists();
            data.iQuality = 3; // 0 is the ugly version // We don't want this version for the first loading
            Save();
            return;
        }
        else
        {
            FileStream fileStream = new FileStream(_filePath, FileMode.Open);

            try
            {
                BinaryFormatter bf = new BinaryFormatter();
                data = (DataPlayer)bf.Deserialize(fileStream);
            }
            catch (SerializationException ex)
            {
                Debug.LogError("Failed to deserialize. Reason: " + ex.Message);
                // A failed read keeps whatever data already held, for example from an earlier
                // Load; defaults are created only when nothing is loaded yet, and they are not
                // saved here.
                if (data == null)
                {
                    data = new DataPlayer();
                    data.InitLists();
                }
            }
            finally
            {
                fileStream.Close();
            }
        }

        // Applies the stored music and sound mute flags to the audio manager.
        AudioManager.instance.SetMute(data.isMusicMute, data.isSoundMute);
    }
    #endregion

    #region Reset
    // Hard reset only for the moment
    public static void Reset()
    {
        // Fresh defaults replace data in memory only; this method does not call Save.
        data = new DataPlayer();
        data.InitLists();
        SaveManager.dawnOfANewDay();
    }
    #endregion
}
