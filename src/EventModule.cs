/*
 * Places an event figure on a lane and starts its pose, both chosen by id. For id 0, the lane
 * comes from getRandomRange(0, 5) and a coin flip picks one of two fall animations with matching
 * gear and snow flag. For id 1, only lanes 0, 2 and 4 are used, with a photographer pose. Lane x
 * is -8 + lane * 4, so lane 3 gives x = 4, and vec3 keeps y and z at 0.
 */
using UnityEngine;

public class EventModule : MonoBehaviour {
	public int id;
	public int count;
	public int chance;
	public int trackNeeded;
	public int iLane;
	public BodyAnimation body;
	public GameObject rider;
	public Transform zone1;		// Box
	public Transform zone2;
	private Vector3 vec3;
	
	public void Init() {
		switch (id) {
			case 0:
				iLane = RandomGenerator.getRandomRange(0, 5);
				transform.localPosition = vec3;
				vec3.x = -8f + (iLane*4f);
				transform.localPosition = vec3;
				if (RandomGenerator.getRandomRange(0, 2) == 0) {
					body.isSnow = false; 
					body.InitTempGear(0);
					body.SetHandStuff(false);
					body.PlayAnim("Accident_Sol", false);
				} else {
					body.isSnow = true;
					body.InitTempGear(1);
					body.SetHandStuff(false);
					body.PlayAnim("Accident_Sol_Snow", false);
				}
				break;
			case 1:
				iLane = RandomGenerator.getRandomRange(0, 3)*2;
				transform.localPosition = vec3;
				vec3.x = -8f + (iLane*4f);
				transform.localPosition = vec3;
				body.InitTempGear(0);
				body.SetHandStuff(false);
				body.PlayAnim("Anim_Photograph", false);
				break;
		}
	}
}
