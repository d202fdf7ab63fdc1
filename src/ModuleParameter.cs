/*
 * Serializable pair of a GameObject and one integer, editable in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class ModuleParameter {
	public GameObject _object;
	public int _count;
}
