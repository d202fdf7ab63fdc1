/*
 * Holds the spline mover, transform and waypoint fields for a rider, and publishes itself as the
 * static instance in Start. Update does nothing.
 */
using UnityEngine;
using SWS;
using DG.Tweening;

public class TrackerRider : MonoBehaviour {
	public static TrackerRider instance;
	public Rider 			myRider;
	public Transform	 	myTransform;
	public splineMove	 	mySplineMove;
	public Vector3			refWaypointToReach;
	public Vector3			refWaypointToReach2;
	public bool				needToReachWaypoint;
	void Start () {
		instance = this;    
		needToReachWaypoint = false;
	}
	void Update () {  
		
	}	
}
