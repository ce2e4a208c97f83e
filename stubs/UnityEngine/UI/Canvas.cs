// Stand-in for the engine (UnityEngine, UnityEngine.UI): canvas, scaler, scroll view and layout element; nothing is laid out.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }

		public static void ForceUpdateCanvases()
		{
		}
	}
}

namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution { get; } = new Vector2(800f, 600f);
	}

	public class ScrollRect : MonoBehaviour
	{
	}

	public class LayoutElement : MonoBehaviour
	{
		public bool ignoreLayout { get; set; }
	}
}
