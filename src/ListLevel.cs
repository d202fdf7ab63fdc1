/*
 * Holds one level's serialized spawn settings and prebuilds its pooled objects. Each load method
 * instantiates prefabs from one parameter list, parents them under LevelManager.instance.pool,
 * parks them at y = -100 and deactivates them. It then adds them to the matching LevelManager
 * array, so LevelManager.instance and its pool must exist before any load call. Tracks, decors,
 * riders and obstacles get one instance per unit of _count. Modules and events get a single
 * instance that carries the count on its component. Rider, obstacle and event instances are
 * resized by LevelManager.instance.fScaleMod.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ListLevel
{
	public int id;
	public int trackcount = 5;
	public float scaleMod = 1.0f;
	public float speedMod = 1.0f;
	public int collectableCount = 10;
	public List<TrackParameter> tracks = new List<TrackParameter>();
	public List<ModuleParameter> modules = new List<ModuleParameter>();
	public List<DecorParameter> decors = new List<DecorParameter>();
	public List<EventParameter> events = new List<EventParameter>();
	public List<RiderParameter> riders = new List<RiderParameter>();
	public List<ObstacleParameter> obstacles = new List<ObstacleParameter>();
	/// <summary>
	/// Scratch reference reused by every loop; it only holds the most recent instance and carries
	/// nothing between calls.
	/// </summary>
	private GameObject tmpGameObject;
	
	public void loadTracks()
	{
		for(int i=0; i < tracks.Count; i++)
		{
			// An entry with _count 3 yields three separate track instances, while a _count of 0 or
			// less yields none.
			for(int j=0; j < tracks[i]._count; j++)
			{
				tmpGameObject = (GameObject)GameObject.Instantiate(tracks[i]._object);
				tmpGameObject.transform.parent = LevelManager.instance.pool;
				tmpGameObject.transform.position = new Vector3(0,-100,0);
				// The track is briefly active so getDecorsForTrack works on a live Track
				// component, then it is switched off again before being pooled.
				tmpGameObject.SetActive(true);
				LevelManager.instance.getDecorsForTrack(tmpGameObject.GetComponent<Track>());
				tmpGameObject.SetActive(false);
				LevelManager.instance.arrLevelTracks.Add(tmpGameObject);
			}
		}
	}
	
	public void loadModules()
	{
		for(int i=0; i < modules.Count; i++)
			{
				tmpGameObject = (GameObject)GameObject.Instantiate(modules[i]._object);
				tmpGameObject.transform.parent = LevelManager.instance.pool;
				// Only one module instance exists per entry; its repeat count is stored on the
				// Module component instead of cloning the prefab several times.
				tmpGameObject.GetComponent<Module>().count = modules[i]._count;
				tmpGameObject.transform.position = new Vector3(0,-100,0);
				tmpGameObject.SetActive(false);
				LevelManager.instance.arrLevelModules.Add(tmpGameObject);
			}
	}
	
	public void loadDecors()
	{
		for(int i=0; i < decors.Count; i++)
		{
			for(int j=0; j < decors[i]._count; j++)
			{
				tmpGameObject = (GameObject)GameObject.Instantiate(decors[i]._object);
				tmpGameObject.transform.parent = LevelManager.instance.pool;
				tmpGameObject.transform.position = new Vector3(0,-100,0);
				tmpGameObject.SetActive(false);
				LevelManager.instance.arrLevelDecors.Add(tmpGameObject);
			}
		}
	}
	
	public void loadEvents()
	{
		for(int i=0; i < events.Count; i++)
	    {
		    tmpGameObject = (GameObject)GameObject.Instantiate(events[i]._object);
	        tmpGameObject.transform.parent = LevelManager.instance.pool;
	        // Like modules, each event entry makes one instance, with its count and chance copied
	        // onto the EventModule.
	        tmpGameObject.GetComponent<EventModule>().count = events[i]._count;
	        tmpGameObject.GetComponent<EventModule>().chance = events[i]._chance;
	        // Both zones get a uniform scale equal to fScaleMod, e.g. 1.5 gives (1.5, 1.5, 1.5),
	        // replacing whatever local scale the prefab had.
	        tmpGameObject.GetComponent<EventModule>().zone1.localScale = new Vector3(LevelManager.instance.fScaleMod,LevelManager.instance.fScaleMod,LevelManager.instance.fScaleMod);
		    tmpGameObject.GetComponent<EventModule>().zone2.localScale = new Vector3(LevelManager.instance.fScaleMod,LevelManager.instance.fScaleMod,LevelManager.instance.fScaleMod);
	        tmpGameObject.transform.position = new Vector3(0,-100,0);
	        tmpGameObject.SetActive(false);
	        LevelManager.instance.arrLevelEvents.Add(tmpGameObject);
	    }
	}
	
	public void loadRiders()
	{
		for(int i=0; i < riders.Count; i++)
		{
			for(int j=0; j < riders[i]._count; j++)
			{
				tmpGameObject = (GameObject)GameObject.Instantiate(riders[i]._object);
				tmpGameObject.transform.parent = LevelManager.instance.pool;
				tmpGameObject.transform.position = new Vector3(0,-100,0);
				// Each fresh instance's collider is scaled once, so a size of (1, 2, 1) with
				// fScaleMod 1.5 becomes (1.5, 3, 1.5).
				tmpGameObject.GetComponent<TrackerRider>().myRider.GetComponent<BoxCollider>().size *= LevelManager.instance.fScaleMod;
				tmpGameObject.GetComponent<TrackerRider>().myRider.initRandomGear();
				tmpGameObject.SetActive(false);
				LevelManager.instance.arrLevelRiders.Add(tmpGameObject);
			}
		}
	}
	
	public void loadObstacles()
	{
		for(int i=0; i < obstacles.Count; i++)
		{
			for(int j=0; j < obstacles[i]._count; j++)
			{
				tmpGameObject = (GameObject)GameObject.Instantiate(obstacles[i]._object);
				tmpGameObject.transform.parent = LevelManager.instance.pool;
				tmpGameObject.transform.position = new Vector3(0,-100,0);
				tmpGameObject.GetComponent<BoxCollider>().size *= LevelManager.instance.fScaleMod;
				tmpGameObject.SetActive(false);
				LevelManager.instance.arrLevelObstacles.Add(tmpGameObject);
			}
		}
	}
	
	public void loadCollectables()
	{
		// A fixed 12 collectables are made, loaded by resource path rather than from a parameter
		// list.
		for(int i=0; i < 12; i++)
	    {
		    tmpGameObject = GameObject.Instantiate(Resources.Load("Collectable/Collectable_Medium")) as GameObject;
	        tmpGameObject.transform.parent = LevelManager.instance.pool;
	        tmpGameObject.transform.position = new Vector3(0,-100,0);
	        tmpGameObject.SetActive(false);
	        LevelManager.instance.arrLevelCollectables.Add(tmpGameObject);
	    }
	}
}
/// <summary>
/// Prefab plus how many pooled copies loadTracks makes of it; the three parameter classes below
/// have the same shape for decors, riders and obstacles.
/// </summary>
[System.Serializable]
public class TrackParameter
{
	public GameObject _object;
	public int _count;
}

[System.Serializable]
public class DecorParameter
{
	public GameObject _object;
	public int _count;
}

[System.Serializable]
public class RiderParameter
{
	public GameObject _object;
	public int _count;
}

[System.Serializable]
public class ObstacleParameter
{
	public GameObject _object;
	public int _count;
}
