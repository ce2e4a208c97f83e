// Stand-in for the engine (UnityEngine.EventSystems): the event system, pointer data and handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public class EventSystem : MonoBehaviour
	{
		private static readonly List<EventSystem> _systems = new List<EventSystem>();

		public static EventSystem current
		{
			get
			{
				_systems.RemoveAll(s => s == null);
				return _systems.Count > 0 ? _systems[0] : null;
			}
		}

		public static void Reset()
		{
			_systems.Clear();
		}

		private void OnEnable()
		{
			_systems.Add(this);
		}

		private void OnDisable()
		{
			_systems.Remove(this);
		}

		// A touch is over the UI when its position lies inside an active, enabled Graphic under an enabled Canvas.
		public bool IsPointerOverGameObject(int pointerId)
		{
			// Only touches are searched, so a pointer id no current touch carries, such as the
			// mouse's -1, gives false, where Unity also answers for the mouse.
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				if (touch.fingerId == pointerId)
				{
					return IsOverGraphic(touch.position);
				}
			}
			return false;
		}

		private static bool IsOverGraphic(Vector2 screenPoint)
		{
			foreach (UI.Graphic graphic in FindObjectsOfType<UI.Graphic>())
			{
				Canvas canvas = graphic.gameObject.GetComponentInParent<Canvas>();
				if (graphic.enabled && canvas != null && canvas.enabled
					&& RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, screenPoint, canvas.worldCamera))
				{
					return true;
				}
			}
			return false;
		}
	}

	public class PointerEventData
	{
		public Vector2 position { get; }
		public Camera pressEventCamera { get; }
	}
}
