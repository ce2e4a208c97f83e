/*
 * A fence driven by a switch. For MOVING fences, SetPosition records the placed spot as the on
 * position and a spot moveDistance away, opposite offToOnDirection, as the off position. READY
 * snaps the fence to whichever position matches _isOn. Each GimmickSwitch call flips _isOn, picks
 * the matching destination and enters MOVING. In MOVING the fence slides at moveSpeed; on arrival
 * it refreshes the pathfinding graph over its old and new bounds, then returns to IDLE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GimmickSwitchFence : Gimmick
{
	public enum STATE
	{
		NONE,
		IDLE,
		MOVING,
		DIE,
	};

	public enum SWITCH_TYPE
	{
		FLASHING,		// 번쩍임.
		MOVING,			// 움직임.
	}

	// 이동 타입.
	public enum MOVING_DIRECTION
	{
		X_AXIS_PLUS,
		X_AXIS_MINUS,
		Y_AXIS_PLUS,
		Y_AXIS_MINUS,
		Z_AXIS_PLUS,
		Z_AXIS_MINUS,
	}


	[Header("Settings")]
	public SWITCH_TYPE type;		// 해제 형태.
	public bool startOn;
	protected bool _isOn;			// 해제 되어 있으면 true. 기본 시작은 false.

	[Header("For Moving Type")]
	public MOVING_DIRECTION offToOnDirection;	// Off일 때 움직이는 방향. On일 때 원점.
	public float moveDistance;
	public float moveSpeed;		// 이동 속도. 떨어지는 속도.

	protected Vector3 _onPosition;
	protected Vector3 _offPosition;
	protected Vector3 _destPosition;	// 목적지.
	private Bounds _graphBounds;	// Bounds last applied to the pathfinding graph.


	protected override void OnAwake()
	{
		base.OnAwake();
	}

	public override void Init(TableBlock.Data _tbBlock)
	{
		base.Init(_tbBlock);
		_isOn = startOn;

	}

	#region State

	public override IEnumerator LoadStuffs()
	{
		yield break;
	}

	public override void SetPosition(Vector3 position)
	{
		base.SetPosition(position);

		if(type == SWITCH_TYPE.FLASHING)
		{
		}
		else if(type == SWITCH_TYPE.MOVING)
		{
			_onPosition = _transform.position;
			_offPosition = _transform.position;

			// Example: X_AXIS_PLUS with moveDistance 2, placed at x=5, gives an off position of
			// x=3, so turning on moves the fence 2 units along +X.
			if(offToOnDirection == MOVING_DIRECTION.X_AXIS_PLUS)
				_offPosition.x -= moveDistance;
			else if(offToOnDirection == MOVING_DIRECTION.X_AXIS_MINUS)
				_offPosition.x += moveDistance;
			else if(offToOnDirection == MOVING_DIRECTION.Y_AXIS_PLUS)
				_offPosition.y -= moveDistance;
			else if(offToOnDirection == MOVING_DIRECTION.Y_AXIS_MINUS)
				_offPosition.y += moveDistance;
			else if(offToOnDirection == MOVING_DIRECTION.Z_AXIS_PLUS)
				_offPosition.z -= moveDistance;
			else if(offToOnDirection == MOVING_DIRECTION.Z_AXIS_MINUS)
				_offPosition.z += moveDistance;
		}
	}

	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		if(playState == PlayManager.STATE.READY)
		{
			if(type == SWITCH_TYPE.FLASHING)
			{
			}
			else if(type == SWITCH_TYPE.MOVING)
			{
				if(_isOn)
					_transform.position = _onPosition;
				else
					_transform.position = _offPosition;
			}
		}
		else if(playState == PlayManager.STATE.PLAY)
		{
			StartOperation(false);
		}
		else if(playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
		{
			if(false == _isDie)
				CurrentState = STATE.NONE;
		}
	}

	public override void StartOperation(bool isSpawn = true)
	{
		base.StartOperation(isSpawn);

		// The first collider's bounds are stored so the later move can rescan the area the fence
		// leaves.
		_graphBounds = _colliders[0].bounds;
		AstarPath.active.UpdateGraphs(_graphBounds);
		CurrentState = STATE.IDLE;
	}

	private void MOVING_Update()
	{
		// 무브만 체크.
		_transform.position = Vector3.MoveTowards(_transform.position, _destPosition, Time.deltaTime * moveSpeed);

		// MoveTowards never overshoots, so the position finally reaches the destination and ends
		// the move.
		if(UtilFunctions.Vector3Equal(_destPosition, _transform.position))
		{
			// 목적지 도달. IDLE 상태로 전환.
			AstarPath.active.UpdateGraphs(_graphBounds);
			// The first UpdateGraphs rescans the old bounds the fence has just left. The bounds
			// are then taken again at the new spot and rescanned there.
			_graphBounds = _colliders[0].bounds;
			AstarPath.active.UpdateGraphs(_graphBounds);
			SetState(STATE.IDLE);
		}
	}
	#endregion

	// 버튼이 켜져중인지 아닌지는 자신이 처리한다.
	public override void GimmickSwitch(bool isOn)
	{
		if(IsUpdatable() == false)
			return;

		// The argument is not read: each call flips _isOn, so the fence follows the number of
		// calls rather than the value sent.
		_isOn = !_isOn;

		if(type == SWITCH_TYPE.MOVING)
		{
			if(_isOn)
			{
				_destPosition = _onPosition;
			}
			else
			{
				_destPosition = _offPosition;
			}

			SetState(STATE.MOVING);
		}
	}
}
