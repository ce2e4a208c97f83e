// Stand-in for the engine (UnityEngine): colliders. Their world bounds come from the transform; nothing is simulated.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		// The box around the local box (localCenter +- localExtents) once it is placed in the world.
		protected Bounds WorldBounds(Vector3 localCenter, Vector3 localExtents)
		{
			Bounds box = new Bounds(transform.TransformPoint(localCenter), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3(
					(i & 1) == 0 ? -localExtents.x : localExtents.x,
					(i & 2) == 0 ? -localExtents.y : localExtents.y,
					(i & 4) == 0 ? -localExtents.z : localExtents.z);
				box.Encapsulate(transform.TransformPoint(localCenter + corner));
			}
			return box;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds => WorldBounds(center, size * 0.5f);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		// 0, 1, 2: the capsule's axis is local x, y, z.
		public int direction { get; set; } = 1;

		public override Bounds bounds
		{
			get
			{
				Vector3 extents = Vector3.one * radius;
				extents[direction] = Math.Max(height * 0.5f, radius);
				return WorldBounds(center, extents);
			}
		}
	}
}
