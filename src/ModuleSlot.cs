/*
 * Component whose only data is one public integer, serialized per GameObject.
 */
using UnityEngine;

public class ModuleSlot : MonoBehaviour {
	public int iLane; //存放车道ID
}
