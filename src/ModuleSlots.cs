/*
 * Inspector-filled array of slot transforms; starts empty and holds no logic.
 */
using UnityEngine;

public class ModuleSlots : MonoBehaviour
{
	public Transform[] slots = new Transform[0];
}
