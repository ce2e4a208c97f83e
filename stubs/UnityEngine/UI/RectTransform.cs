// Stand-in for the engine (UnityEngine): RectTransform, anchored at the middle of its parent, with the engine's pivot and offset
// arithmetic, and RectTransformUtility.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		private Vector2 _sizeDelta = new Vector2(100f, 100f);

		/// <summary>
		/// The pivot is fixed at the centre and cannot be set, unlike Unity's, so rect and the
		/// offsets below always use 0.5 on both axes.
		/// </summary>
		public Vector2 pivot { get; } = new Vector2(0.5f, 0.5f);

		public Vector2 sizeDelta
		{
			get { return _sizeDelta; }
			set { _sizeDelta = value; }
		}

		// The pivot's local position measured from the anchor reference point in the parent's rect.
		public Vector2 anchoredPosition
		{
			get
			{
				Vector3 local = localPosition;
				Vector2 anchor = AnchorReference();
				return new Vector2(local.x - anchor.x, local.y - anchor.y);
			}
			set
			{
				Vector2 anchor = AnchorReference();
				localPosition = new Vector3(anchor.x + value.x, anchor.y + value.y, localPosition.z);
			}
		}

		public Rect rect { get { return new Rect(-pivot.x * _sizeDelta.x, -pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y); } }

		public Vector2 offsetMin
		{
			get
			{
				Vector2 pos = anchoredPosition;
				return new Vector2(pos.x - _sizeDelta.x * pivot.x, pos.y - _sizeDelta.y * pivot.y);
			}
			set
			{
				Vector2 old = offsetMin;
				Vector2 offset = new Vector2(value.x - old.x, value.y - old.y);
				_sizeDelta = new Vector2(_sizeDelta.x - offset.x, _sizeDelta.y - offset.y);
				Vector2 pos = anchoredPosition;
				anchoredPosition = new Vector2(pos.x + offset.x * (1f - pivot.x), pos.y + offset.y * (1f - pivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get
			{
				Vector2 pos = anchoredPosition;
				return new Vector2(pos.x + _sizeDelta.x * (1f - pivot.x), pos.y + _sizeDelta.y * (1f - pivot.y));
			}
			set
			{
				Vector2 old = offsetMax;
				Vector2 offset = new Vector2(value.x - old.x, value.y - old.y);
				_sizeDelta = new Vector2(_sizeDelta.x + offset.x, _sizeDelta.y + offset.y);
				Vector2 pos = anchoredPosition;
				anchoredPosition = new Vector2(pos.x + offset.x * pivot.x, pos.y + offset.y * pivot.y);
			}
		}

		private Vector2 AnchorReference()
		{
			RectTransform parentRect = parent as RectTransform;
			return parentRect != null ? parentRect.rect.center : Vector2.zero;
		}
	}

	public static class RectTransformUtility
	{
		// Without a camera the screen is the world's xy plane (an overlay canvas); with one, the camera's ray meets the rect's plane.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Ray ray = cam != null
				? cam.ScreenPointToRay(screenPoint)
				: new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
			Vector3 normal = rect.rotation * Vector3.back;
			float denom = Vector3.Dot(ray.direction, normal);
			if (Mathf.Abs(denom) < 1e-6f)
			{
				return false;
			}
			float distance = Vector3.Dot(rect.position - ray.origin, normal) / denom;
			if (distance < 0f)
			{
				return false;
			}
			Vector3 local = rect.InverseTransformPoint(ray.origin + ray.direction * distance);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}

		internal static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
		}
	}
}
