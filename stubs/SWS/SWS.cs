// Replacement for the waypoint mover kit (SWS): a PathManager holds waypoints; a splineMove moves
// its object along them at its speed each frame and, on reaching waypoint i, calls
// launchEvents(gameObject, i) on the WaypointsEvents of the path.
using DG.Tweening;
using UnityEngine;

namespace SWS
{
	public class PathManager : MonoBehaviour
	{
		public Transform[] waypoints = new Transform[0];
	}

	public class splineMove : MonoBehaviour
	{
		public float speed;
		public AxisConstraint lockRotation;
		public PathType pathType;
		/// <summary>Follows the path from its last waypoint back to its first.</summary>
		public bool reverse;

		PathManager path;
		int target = -1;
		bool paused;

		public void ChangeSpeed(float value) { speed = value; }

		public void SetPath(PathManager newPath) { SetPath(newPath, true); }
		public void SetPath(PathManager newPath, bool moveToPath) { SetPath(newPath, moveToPath, false, 0); }

		/// <summary>
		/// Follows newPath from waypoint startPoint (counted from the end when reverse): with
		/// moveToPath the object travels there from where it is, else it jumps there at once.
		/// With setFirstWaypoint the path's events restart at startPoint too. A null path stops.
		/// </summary>
		public void SetPath(PathManager newPath, bool moveToPath, bool setFirstWaypoint, int startPoint)
		{
			path = newPath;
			paused = false;
			target = -1;
			if (path == null || path.waypoints.Length == 0) return;
			target = reverse ? path.waypoints.Length - 1 - startPoint : startPoint;
			if (setFirstWaypoint && path.GetComponent<WaypointsEvents>() != null)
				path.GetComponent<WaypointsEvents>().setFirstWaypoint(target, tag != "TrackerRider" && tag != "Rider");
			if (!moveToPath) Arrive(path);
		}

		/// <summary>Jumps to the last waypoint of the path, reached at once.</summary>
		public void GoToEnd()
		{
			if (path == null) return;
			target = reverse ? 0 : path.waypoints.Length - 1;
			Arrive(path);
		}

		public void Stop()
		{
			path = null;
			target = -1;
		}

		public void Pause(float seconds = 0) { paused = true; }
		public void Resume() { paused = false; }

		void Update()
		{
			float distance = speed * Time.deltaTime;
			PathManager current = path;
			while (!paused && path == current && target >= 0 && distance > 0)
			{
				Vector3 to = path.waypoints[target].position, from = transform.position;
				float left = Vector3.Distance(from, to);
				Face(to - from);
				if (left > distance)
				{
					transform.position = Vector3.MoveTowards(from, to, distance);
					return;
				}
				distance -= left;
				Arrive(current);
			}
		}

		/// <summary>On the target waypoint: its events fire, then the next one is aimed at.</summary>
		void Arrive(PathManager current)
		{
			int index = target;
			transform.position = current.waypoints[index].position;
			target = reverse ? index - 1 : index + 1;
			if (target < 0 || target >= current.waypoints.Length) target = -1;
			WaypointsEvents events = current.GetComponent<WaypointsEvents>();
			if (events != null) events.launchEvents(gameObject, index);
		}

		/// <summary>Turns the object to its direction of travel, but on the locked axes.</summary>
		void Face(Vector3 direction)
		{
			if (direction.magnitude < 1e-4f) return;
			Vector3 look = Quaternion.LookRotation(direction).eulerAngles, now = transform.eulerAngles;
			if ((lockRotation & AxisConstraint.X) != 0) look.x = now.x;
			if ((lockRotation & AxisConstraint.Y) != 0) look.y = now.y;
			if ((lockRotation & AxisConstraint.Z) != 0) look.z = now.z;
			transform.eulerAngles = look;
		}
	}
}
