/*
 * Component whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class Rotate1 : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
