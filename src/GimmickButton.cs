/*
 * A trigger button. Once play starts it enters IDLE, and each ball or enemy that enters its
 * trigger calls GimmickButtonOn on every related block. With operationOnce set, it then moves to
 * DIE, which runs Block's death and FinishOperation. At READY it logs an error if no related
 * blocks are set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GimmickButton : Gimmick
{
	public enum STATE
	{
		NONE,
		IDLE,
		DIE,
	};

	[Header("Settings")]
	public bool operationOnce = false;

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	#region State

	public override IEnumerator LoadStuffs()
	{
		yield break;
	}

	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		if(playState == PlayManager.STATE.READY)
		{
			if(_listRelationBlock == null || _listRelationBlock.Count <= 0)
			{
				Debug.LogError("Can't find relation block");
				return;
			}
		}
		else if(playState == PlayManager.STATE.PLAY)
		{
			// 시작시 발동은 일단 없음.
			StartOperation(false);
		}
		else if(playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
		{
			// Only a button that is still alive is reset to NONE when the stage clears or the game
			// ends.
			if(false == _isDie)
				SetState(STATE.NONE, true);
		}
	}

	public override void StartOperation(bool isSpawn = true)
	{
		base.StartOperation(isSpawn);
		SetState(STATE.IDLE);
	}

	public override void Init(TableBlock.Data _tbBlock)
	{
		base.Init(_tbBlock);
	}

	private void IDLE_OnTriggerEnter(Collider other)
	{
		if(false == other.CompareTag("BALL_PHYSICS") && false == other.CompareTag("ENEMY"))
			return;

		// Related blocks are notified in list order, and all of them are notified before any DIE
		// transition.
		for(int i = 0; i < _listRelationBlock.Count; i++)
		{
			var gimmick = _listRelationBlock[i] as Gimmick;
			gimmick.GimmickButtonOn();
		}

		if(operationOnce)
			SetState(STATE.DIE);
	}

	private IEnumerator DIE_EnterState()
	{
		base.Die();

		// 기믹 작동 끝
		FinishOperation();

		yield break;
	}

	#endregion
}
