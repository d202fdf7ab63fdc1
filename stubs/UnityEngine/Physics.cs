// Stand-in for the Unity engine's physics: box colliders and rigidbodies keep their state; Raycast
// and SphereCast test the world boxes of the active, enabled BoxColliders. There is no overlap
// detection: the host or a test sends OnTriggerEnter/Exit.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Each cast visits every scene object and skips inactive ones and those whose layer bit is
	/// clear in the mask. It keeps the nearest enabled BoxCollider hit that lies no farther than
	/// the distance limit.
	/// </summary>
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeAll = 126 }

	public sealed class Rigidbody : Component
	{
		[SerializeField] RigidbodyConstraints m_Constraints;
		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
	}

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>The world box that holds the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center = Vector3.zero;
		[SerializeField] Vector3 m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		public override Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = transform.TransformPoint(m_Center + Vector3.Scale(m_Size, new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)));
					min = new Vector3(Math.Min(min.x, corner.x), Math.Min(min.y, corner.y), Math.Min(min.z, corner.z));
					max = new Vector3(Math.Max(max.x, corner.x), Math.Max(max.y, corner.y), Math.Max(max.z, corner.z));
				}
				return new Bounds((min + max) / 2, max - min);
			}
		}

		/// <summary>Where a ray, its direction of unit length, first meets the box grown by radius; as in
		/// the engine, a ray that starts inside the box does not meet it.</summary>
		internal bool Cast(Vector3 origin, Vector3 direction, float radius, out float distance)
		{
			distance = 0;
			Vector3 scale = transform.lossyScale;
			Quaternion inverse = Quaternion.Inverse(transform.rotation);
			Vector3 o = inverse * (origin - transform.position), d = inverse * direction;
			float[] lo = new float[3], hi = new float[3], po = { o.x, o.y, o.z }, pd = { d.x, d.y, d.z };
			float[] c = { m_Center.x * scale.x, m_Center.y * scale.y, m_Center.z * scale.z };
			float[] h = { Math.Abs(m_Size.x * scale.x) / 2 + radius, Math.Abs(m_Size.y * scale.y) / 2 + radius, Math.Abs(m_Size.z * scale.z) / 2 + radius };
			float tmin = 0, tmax = float.MaxValue;
			bool inside = true;
			for (int a = 0; a < 3; a++)
			{
				lo[a] = c[a] - h[a];
				hi[a] = c[a] + h[a];
				inside &= po[a] > lo[a] && po[a] < hi[a];
				if (Math.Abs(pd[a]) < 1e-8f)
				{
					if (po[a] < lo[a] || po[a] > hi[a]) return false;
					continue;
				}
				float t1 = (lo[a] - po[a]) / pd[a], t2 = (hi[a] - po[a]) / pd[a];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) return false;
			}
			distance = tmin;
			return !inside;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			// The mask of -1 here includes layer 2, which Unity's default raycast mask,
			// Physics.DefaultRaycastLayers, leaves out. The same holds for SphereCast.
			return Cast(origin, 0, direction, out hitInfo, maxDistance, -1);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(origin, 0, direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo)
		{
			return Cast(origin, radius, direction, out hitInfo, float.MaxValue, -1);
		}

		static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float best = maxDistance;
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (BoxCollider box in go.GetComponents<BoxCollider>())
					if (box.enabled && box.Cast(origin, dir, radius, out float d) && d <= best)
					{
						best = d;
						hitInfo = new RaycastHit { collider = box, distance = d, point = origin + dir * d };
					}
			}
			return hitInfo.collider != null;
		}
	}

	public struct LayerMask
	{
		/// <summary>The project's named layers; skis go on layer 14.</summary>
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Perso": return 9;
				case "Module": return 12;
				case "Ski": return 14;
				default: return -1;
			}
		}
	}

	/// <summary>Assets loaded by path, as the host registers them.</summary>
	public sealed class Resources
	{
		static readonly System.Collections.Generic.Dictionary<string, Object> assets = new System.Collections.Generic.Dictionary<string, Object>();

		public static void Add(string path, Object asset) { assets[path] = asset; }
		public static Object Load(string path) { return assets.TryGetValue(path, out Object asset) ? asset : null; }
	}
}
