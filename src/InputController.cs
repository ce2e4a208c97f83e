/*
 * Turns touch input into floor-plane events. Each frame, unless play is paused, every touch not
 * over UI (when that check is on) is raycast from the main camera. The first FLOOR hit's x and z
 * become the event's x and y. Fingers 0 to 4 each have their own begin, move and end events, which
 * receive all raycast hits, the position and the movement since that finger's last stored point.
 * Finger 0 also raises shortTab when it ends within limitTouchTime of its start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputController : Singleton<InputController>
{
	public enum InputState
	{
		None,
		Began,
		Ended,
		Moved,
	}

	[SerializeField]
	[Header("[Debug]")]
	private bool _ignoreTouchOnUI;

	/// <summary>
	/// x and y are the floor hit's world x and z; dx and dy are the change from the finger's last
	/// stored point.
	/// </summary>
	public delegate void listener(RaycastHit[] hits, int id, float x, float y, float dx, float dy);

	[Header("[Settings]")]
	public float limitTouchTime = 0.5f; // 짧게 터치를 인식하기 위한 터치 유지 시간.
	private float _beginTouchTime = 0f;

	public class RayCastInfo
	{
		public Vector2 point;
		public RaycastHit[] hits;

		public RayCastInfo() { }
	}

	/// <summary>
	/// Holds the last floor point for each finger, indexed by fingerId, with room for IDs 0 to 4.
	/// </summary>
	private Vector2[] delta = new Vector2[5];


	public static event listener begin0;
	public static event listener begin1;
	public static event listener begin2;
	public static event listener begin3;
	public static event listener begin4;

	public static event listener move0;
	public static event listener move1;
	public static event listener move2;
	public static event listener move3;
	public static event listener move4;

	public static event listener end0;
	public static event listener end1;
	public static event listener end2;
	public static event listener end3;
	public static event listener end4;


	public static event listener shortTab;

	public void SetIgnoreTouchOnUI(bool ignore)
	{
		_ignoreTouchOnUI = ignore;
	}

	// touch position to game coordinate converters
	private Vector2 GetRayCastPosition(Vector2 screenPoint)
	{
		if(Camera.main == null)
			return Vector2.zero;

		var ray = Camera.main.ScreenPointToRay(screenPoint);
		// RaycastAll returns hits in no set order, so with several FLOOR colliders the one chosen
		// is whichever comes first in the array.
		var hits = Physics.RaycastAll(ray);

		var point = Vector3.zero;

		for(int i = 0; i < hits.Length; i++)
		{
			if(hits[i].collider.CompareTag("FLOOR"))
			{
				point = hits[i].point;
				break;
			}
		}
		return new Vector2(point.x, point.z);
	}

	// touch position to game coordinate converters
	private RayCastInfo GetRayCastInfo(Vector2 screenPoint)
	{
		// Returns null without a main camera, and Update then skips the touch.
		if(Camera.main == null)
			return null;

		var info = new RayCastInfo();
		var ray = Camera.main.ScreenPointToRay(screenPoint);
		info.hits = Physics.RaycastAll(ray);

		// If no hit is tagged FLOOR, point stays (0, 0), but the hits are still passed on to
		// listeners.
		for(int i = 0; i < info.hits.Length; i++)
		{
			if(info.hits[i].collider.CompareTag("FLOOR"))
			{
				info.point = new Vector2(info.hits[i].point.x, info.hits[i].point.z);
				break;
			}
		}
		return info;
	}

	// Update is called once per frame
	void Update()
	{
		// While paused, touches are dropped entirely, so a Began or Ended phase in that time is
		// never seen.
		if(PlayManager.Instance.IsPause()) // 게임 플레이가 정지한 상황에서는 입력을 막음.
			return;

		int count = Input.touchCount;
		if(count == 0)
			return;

		for(int i = 0; i < count; i++)
		{
			// fetch touch
			var touch = Input.GetTouch(i);
			int touchID = touch.fingerId;

			// ignore touch on UI Elements
			if(!_ignoreTouchOnUI && EventSystem.current.IsPointerOverGameObject(touchID))
			{
				// Only this touch is skipped; later touches this frame are still handled.
				continue;
			}

			// convert touching position to game coordinates.
			var info = GetRayCastInfo(touch.position);
			if(info == null)
				continue;
			var point = info.point;


			// 이전 위치 값 초기화.
			if(touch.phase == TouchPhase.Began)
			{
				// Seeding the stored point with the start position makes the first Moved delta
				// relative to where the finger landed.
				delta[touchID] = new Vector2(point.x, point.y);
			}

			float x = point.x;
			float y = point.y;

			float dx, dy;

			// 델타는 잡는 순간에는 0.
			if(touch.phase == TouchPhase.Began)
			{
				dx = dy = 0;
			}
			else
			{
				// Example: a finger that began at (1, 2) and is now at (1.5, 2) gives dx 0.5 and
				// dy 0. On Ended, the delta is measured from the last Moved point.
				dx = point.x - delta[touchID].x;
				dy = point.y - delta[touchID].y;
			}

			// Stationary phases send no events; a cancelled touch raises end like an ended one.
			if(touch.phase == TouchPhase.Began)
			{
				switch(touchID)
				{
				case 0:
					if(begin0 != null) { begin0(info.hits, touchID, x, y, dx, dy); }
					break;
				case 1:
					if(begin1 != null) { begin1(info.hits, touchID, x, y, dx, dy); }
					break;
				case 2:
					if(begin2 != null) { begin2(info.hits, touchID, x, y, dx, dy); }
					break;
				case 3:
					if(begin3 != null) { begin3(info.hits, touchID, x, y, dx, dy); }
					break;
				case 4:
					if(begin4 != null) { begin4(info.hits, touchID, x, y, dx, dy); }
					break;
				}

				if(touchID == 0)
					_beginTouchTime = Time.time;

			}
			else if(touch.phase == TouchPhase.Moved)
			{
				switch(touchID)
				{
				case 0:
					if(move0 != null) { move0(info.hits, touchID, x, y, dx, dy); }
					break;
				case 1:
					if(move1 != null) { move1(info.hits, touchID, x, y, dx, dy); }
					break;
				case 2:
					if(move2 != null) { move2(info.hits, touchID, x, y, dx, dy); }
					break;
				case 3:
					if(move3 != null) { move3(info.hits, touchID, x, y, dx, dy); }
					break;
				case 4:
					if(move4 != null) { move4(info.hits, touchID, x, y, dx, dy); }
					break;
				}

				// The stored point is updated after the listeners run, so they receive the change
				// from the previous point.
				delta[touchID] = point;
			}
			else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				switch(touchID)
				{
				case 0:
					if(end0 != null) { end0(info.hits, touchID, x, y, dx, dy); }
					break;
				case 1:
					if(end1 != null) { end1(info.hits, touchID, x, y, dx, dy); }
					break;
				case 2:
					if(end2 != null) { end2(info.hits, touchID, x, y, dx, dy); }
					break;
				case 3:
					if(end3 != null) { end3(info.hits, touchID, x, y, dx, dy); }
					break;
				case 4:
					if(end4 != null) { end4(info.hits, touchID, x, y, dx, dy); }
					break;
				}

				// 현재 시간을 받아서 짧게 터치한 시간보다 적으면.
				if(touchID == 0 && touch.phase == TouchPhase.Ended)
				{
					// Example: with limitTouchTime 0.5, a touch that began at 10.0 and ended at
					// 10.3 gives 0.3, so shortTab fires after end0. A cancelled touch never counts
					// as a tap.
					float time = Time.time - _beginTouchTime;
					if(time <= limitTouchTime)
					{
						// 짧게 터치가 되었음.
						if(shortTab != null)
						{
							shortTab(info.hits, 0, x, y, dx, dy);
						}
					}
				}
			}
		}
	}
}
