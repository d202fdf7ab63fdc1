/*
 * Only obstacles whose _name is exactly "Photo" get gear, through InitTempGear(0) on start.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	public string _name;
	public int iLane;
	public BodyAnimation myAnimation;
	
	public void Start()
	{
		if(_name == "Photo")
			initRandomGear();
	}
	public void initRandomGear()
	{
		myAnimation.InitTempGear(0);
	}
}
