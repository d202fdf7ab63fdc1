/*
 * Declares an empty component with no fields or methods, so it only matters as a type to attach or
 * search for.
 */
using UnityEngine;

public class Decor : MonoBehaviour {
}
