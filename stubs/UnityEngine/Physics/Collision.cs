// Stand-in for the engine (UnityEngine): Collision, ContactPoint and RaycastHit, the answers of contacts and queries.
namespace UnityEngine
{
	public class Collision
	{
		// Host side: the host's part builds the collision it reports to a script.
		public Collision(Collider other, params ContactPoint[] contacts)
		{
			collider = other;
			this.contacts = contacts ?? new ContactPoint[0];
		}

		public Collider collider { get; }
		public GameObject gameObject => collider != null ? collider.gameObject : null;
		public ContactPoint[] contacts { get; }
	}

	public struct ContactPoint
	{
		// Host side: the host's part builds the contacts of a collision.
		public ContactPoint(Vector3 point, Vector3 normal)
		{
			this.point = point;
			this.normal = normal;
		}

		public Vector3 point { get; }
		public Vector3 normal { get; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		internal float distance { get; set; }
	}
}
