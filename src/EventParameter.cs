/*
 * Serializable data holding a GameObject and two integers, editable in Unity's Inspector.
 */
using UnityEngine;

[System.Serializable]
public class EventParameter {
	public GameObject _object;
	public int _count;
	public int _chance;
}
