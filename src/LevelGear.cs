/*
 * Pairs a gear asset with a required score, serialized as an entry of LevelData's gearToUnlock
 * list.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelGear
{
    public GearData data;
    public int scoreRequired;
}
