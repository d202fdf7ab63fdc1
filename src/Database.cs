/*
 * Holds Inspector-filled data tables: photo captions split into bad and good lists, level data,
 * all gear, and the unlocked and equipped gear. PhotoData is Serializable so Unity stores it
 * inside this component.
 */
using UnityEngine;
using System.Collections.Generic;

public class Database : MonoBehaviour {
    
    [System.Serializable]
    public class PhotoData {
        public string[] badCaptions;
        public string[] goodCaptions;
    }
    
    public PhotoData photoDataTable;
    public List<LevelData> levelDataTable = new List<LevelData>();
    public List<GearData> gearDataTable = new List<GearData>();
    public List<GearData> gearUnlocked = new List<GearData>();
    public List<GearData> gearEquipped = new List<GearData>();
    
}
