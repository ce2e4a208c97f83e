// Stand-in for the engine (UnityEngine): Camera with its projection settings and screen rays.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private const float NearClipPlane = 0.3f;

		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;

		// The first enabled camera tagged MainCamera on an active object.
		public static Camera main
		{
			get
			{
				foreach (Camera cam in FindObjectsOfType<Camera>())
				{
					if (cam.enabled && cam.CompareTag("MainCamera"))
					{
						return cam;
					}
				}
				return null;
			}
		}

		// The ray starts on the near clip plane; the camera looks along its local +z over the whole screen.
		public Ray ScreenPointToRay(Vector3 position)
		{
			float width = System.Math.Max(1, Screen.width);
			float height = System.Math.Max(1, Screen.height);
			float x = position.x / width * 2f - 1f;
			float y = position.y / height * 2f - 1f;
			float aspect = width / height;
			Quaternion rotation = transform.rotation;
			if (orthographic)
			{
				Vector3 offset = new Vector3(x * orthographicSize * aspect, y * orthographicSize, NearClipPlane);
				return new Ray(transform.position + rotation * offset, rotation * Vector3.forward);
			}
			float tanHalf = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 nearPoint = new Vector3(x * tanHalf * aspect * NearClipPlane, y * tanHalf * NearClipPlane, NearClipPlane);
			return new Ray(transform.position + rotation * nearPoint, rotation * nearPoint.normalized);
		}
	}
}
