/*
 * Turns this object every frame to face the position of Player.instance.myTransform.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour {
	void Update(){
		transform.LookAt (Player.instance.myTransform.position);
	}
}
