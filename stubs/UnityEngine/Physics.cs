// Engine stand-in: colliders and Physics.Raycast against them (boxes, spheres and capsules in
// their local space). There is no simulation; Rigidbody is plain state.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>The local-space box this collider fills.</summary>
		internal virtual void LocalBox(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; }

		/// <summary>
		/// Only the local-space box from LocalBox is tested, so a capsule is hit on its bounding
		/// box, while Unity hits the rounded shape.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min, max;
			LocalBox(out min, out max);
			double tNear = double.NegativeInfinity, tFar = double.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				double t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				tNear = Math.Max(tNear, Math.Min(t1, t2));
				tFar = Math.Min(tFar, Math.Max(t1, t2));
			}
			if (tNear > tFar || tFar < 0) return false;
			// A ray that starts inside the box hits here at distance 0, whereas Unity's raycasts
			// do not report a collider that contains the ray's origin.
			Vector3 local = o + d * (float)Math.Max(0, tNear);
			Vector3 world = transform.TransformPoint(local);
			float distance = Vector3.Distance(ray.origin, world);
			if (distance > maxDistance) return false;
			hit.collider = this;
			hit.distance = distance;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		internal override void LocalBox(out Vector3 min, out Vector3 max) { min = center - size / 2f; max = center + size / 2f; }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		internal override void LocalBox(out Vector3 min, out Vector3 max)
		{
			var half = new Vector3(radius, radius, radius);
			half[direction] = Math.Max(height / 2f, radius);
			min = center - half;
			max = center + half;
		}
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Player.AllGameObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					RaycastHit h;
					if (c.enabled && c.Raycast(ray, out h, maxDistance) && (!found || h.distance < hitInfo.distance))
					{
						hitInfo = h;
						found = true;
					}
				}
			}
			return found;
		}
	}
}
