using UnityEngine;

public class Track : MonoBehaviour {

	public int id;
	public SWS.PathManager pathmanager;
	public ModuleSlots moduleslots;
	public DecorSlots decorslots;
	public EventSlots eventslots;
	public ObstacleSlots obstacleslots;
	public ObstacleSlots collectableslots;
	public Module currentModule;
	public EventModule currentEvent;
	/// <summary>
	/// The top collider gives the track's upper end volume so riders do not fall into the track.
	/// </summary>
	public Transform bottom, top; // top of track has collider to give volume to top track extremity and not fall in track
	public Transform waypointEndModule;
	public bool isFlipped;
	public GameObject PanneauExpert;
	public PlancheDecor plancheDecor;
}
