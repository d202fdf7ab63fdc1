/*
 * Stores one level's settings as a Unity asset: icon, caption, color, next level number and the
 * gear list.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelData : ScriptableObject 
{
	public Texture icon;
    public string caption;
    public Color color;
    public int nextLevel;
    public List<LevelGear> gearToUnlock;
}
