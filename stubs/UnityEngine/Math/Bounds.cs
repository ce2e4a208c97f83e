// Stand-in for the engine (UnityEngine): Bounds, an axis-aligned box from a centre and half-extents.
namespace UnityEngine
{
	public struct Bounds
	{
		private Vector3 _center;
		private Vector3 _extents;

		/// <summary>
		/// Internal here; Unity's Bounds(center, size) constructor is public.
		/// </summary>
		internal Bounds(Vector3 center, Vector3 size)
		{
			_center = center;
			_extents = size * 0.5f;
		}

		/// <summary>
		/// Read-only here; Unity's center also has a setter.
		/// </summary>
		public Vector3 center => _center;

		internal Vector3 extents
		{
			get => _extents;
			set => _extents = value;
		}

		public Vector3 min => _center - _extents;

		public Vector3 max => _center + _extents;

		internal void Encapsulate(Vector3 point)
		{
			Vector3 lo = Vector3.Min(min, point);
			Vector3 hi = Vector3.Max(max, point);
			_extents = (hi - lo) * 0.5f;
			_center = lo + _extents;
		}

		internal bool Contains(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public Vector3 ClosestPoint(Vector3 point) => Vector3.Min(Vector3.Max(point, min), max);

		public float SqrDistance(Vector3 point) => (ClosestPoint(point) - point).sqrMagnitude;
	}
}
