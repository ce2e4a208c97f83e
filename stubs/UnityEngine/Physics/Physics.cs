// Stand-in for the engine (UnityEngine): Physics queries, answered from the bounds of the active, enabled colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider collider in Colliders())
			{
				if (collider.bounds.SqrDistance(position) <= radius * radius)
				{
					found.Add(collider);
				}
			}
			return found.ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return Sweep(ray.origin, Vector3.zero, ray.direction, float.PositiveInfinity, false);
		}

		// As in the engine, a collider the box already overlaps at the start is not reported.
		public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance)
		{
			RaycastHit[] hits = Sweep(center, AxisExtents(halfExtents, orientation), direction, maxDistance, false);
			hitInfo = hits.Length > 0 ? hits[0] : default;
			return hits.Length > 0;
		}

		// As in the engine, a collider the box overlaps at the start is reported at distance 0, point zero.
		public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation, float maxDistance)
		{
			return Sweep(center, AxisExtents(halfExtents, orientation), direction, maxDistance, true);
		}

		private static IEnumerable<Collider> Colliders()
		{
			foreach (Collider collider in Object.FindObjectsOfType<Collider>())
			{
				if (collider.enabled)
				{
					yield return collider;
				}
			}
		}

		private static Vector3 AxisExtents(Vector3 halfExtents, Quaternion orientation)
		{
			Vector3 x = orientation * new Vector3(halfExtents.x, 0f, 0f);
			Vector3 y = orientation * new Vector3(0f, halfExtents.y, 0f);
			Vector3 z = orientation * new Vector3(0f, 0f, halfExtents.z);
			return new Vector3(
				Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x),
				Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y),
				Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
		}

		// Moves a box of the given half-extents (zero for a ray) from origin along direction, nearest hit first.
		private static RaycastHit[] Sweep(Vector3 origin, Vector3 extents, Vector3 direction, float maxDistance, bool reportStartOverlaps)
		{
			Vector3 dir = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider collider in Colliders())
			{
				Bounds target = collider.bounds;
				Bounds grown = target;
				grown.extents += extents;
				if (grown.Contains(origin))
				{
					if (reportStartOverlaps)
					{
						hits.Add(new RaycastHit { collider = collider, point = Vector3.zero, distance = 0f });
					}
					continue;
				}
				if (Enter(grown, origin, dir, out float distance) && distance <= maxDistance)
				{
					Vector3 point = target.ClosestPoint(origin + dir * distance);
					hits.Add(new RaycastHit { collider = collider, point = point, distance = distance });
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// Where a ray from outside the box enters it.
		private static bool Enter(Bounds box, Vector3 origin, Vector3 dir, out float distance)
		{
			float tMin = float.NegativeInfinity;
			float tMax = float.PositiveInfinity;
			Vector3 lo = box.min;
			Vector3 hi = box.max;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1e-8f)
				{
					if (origin[i] < lo[i] || origin[i] > hi[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (lo[i] - origin[i]) / dir[i];
				float t2 = (hi[i] - origin[i]) / dir[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			if (tMin < 0f || tMin > tMax)
			{
				return false;
			}
			distance = tMin;
			return true;
		}
	}
}
