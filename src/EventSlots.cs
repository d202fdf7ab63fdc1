/*
 * The slot transforms start as an empty array rather than null, so loops over them run zero times.
 */
using UnityEngine;
using DG.Tweening;

public class EventSlots : MonoBehaviour {
	public Transform[]			slots = new Transform[0];
}
