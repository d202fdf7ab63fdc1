/*
 * Component carrying one serialized flag, isTooEarly, with no behaviour of its own.
 */
using UnityEngine;

public class ResultElan : MonoBehaviour
{
	public bool isTooEarly;
}
