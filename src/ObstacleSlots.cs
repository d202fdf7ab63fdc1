/*
 * Inspector-filled array of obstacle slot transforms, empty by default, with no logic.
 */
using UnityEngine;

public class ObstacleSlots : MonoBehaviour
{
	public Transform[] slots = new Transform[0];
}
