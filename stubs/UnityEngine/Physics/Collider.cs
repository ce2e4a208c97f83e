// Stand-in for the engine (UnityEngine): colliders. Their world bounds come from the transform; nothing is simulated.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		// The box around the local box (+- localExtents about the object's origin) once it is placed in the world.
		internal Bounds WorldBounds(Vector3 localExtents)
		{
			Bounds box = new Bounds(transform.position, Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3(
					(i & 1) == 0 ? -localExtents.x : localExtents.x,
					(i & 2) == 0 ? -localExtents.y : localExtents.y,
					(i & 4) == 0 ? -localExtents.z : localExtents.z);
				box.Encapsulate(transform.TransformPoint(corner));
			}
			return box;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds => WorldBounds(size * 0.5f);
	}

	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
				return new Bounds(transform.position, Vector3.one * (2f * r));
			}
		}
	}

	// The engine's default capsule: height 2 along the local y axis.
	public class CapsuleCollider : Collider
	{
		public float radius { get; } = 0.5f;

		public override Bounds bounds => WorldBounds(new Vector3(radius, Math.Max(1f, radius), radius));
	}
}
