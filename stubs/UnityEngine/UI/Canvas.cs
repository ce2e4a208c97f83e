// Stand-in for the engine (UnityEngine, UnityEngine.UI): canvas, scaler, scroll view and layout element; nothing is laid out.
using UnityEngine.EventSystems;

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
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}

	public class ScrollRect : UIBehaviour
	{
	}

	public class LayoutElement : UIBehaviour
	{
		public virtual bool ignoreLayout { get; set; }
	}
}
