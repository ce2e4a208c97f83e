// Stand-in for the engine (UnityEngine.UI): selectables and buttons; a click is the host invoking onClick.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color pressedColor;
		public Color disabledColor;
	}

	public class Selectable : MonoBehaviour
	{
		private Image _image;

		public bool interactable { get; set; } = true;

		public ColorBlock colors { get; set; }

		public Image image
		{
			get
			{
				if (_image == null)
				{
					_image = GetComponent<Image>();
				}
				return _image;
			}
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		// Listeners wired into a prefab (the editor's persistent calls) are copied with it, pointing at the copy.
		private ButtonClickedEvent _onClick;

		public ButtonClickedEvent onClick
		{
			get { return _onClick ?? (_onClick = new ButtonClickedEvent()); }
		}
	}
}
