/*
 * A toggle switch. Each ball or enemy that enters its trigger flips _isOn, recolors the mesh (red
 * for on, blue for off) and calls GimmickSwitch with the new value on every related block. Init
 * applies startOn the same way before play, so related blocks also receive that first value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GimmickSwitch : Gimmick
{
	public enum STATE
	{
		NONE,
		IDLE,
		DIE,
	};

	[Header("Settings")]
	public bool startOn = false;
	protected bool _isOn;

	protected MeshRenderer _renderer;

	protected override void OnAwake()
	{
		base.OnAwake();

		_renderer = GetComponent<MeshRenderer>();
	}

	public override void Init(TableBlock.Data _tbBlock)
	{
		base.Init(_tbBlock);
		_isOn = startOn;
		// SetSwitch walks _listRelationBlock, so the relation list must already be set, and not
		// null, when Init runs.
		SetSwitch(startOn);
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
			if(false == _isDie)
				SetState(STATE.NONE, true);
		}
	}

	public override void StartOperation(bool isSpawn = true)
	{
		base.StartOperation(isSpawn);
		SetState(STATE.IDLE);
	}

	private void SetSwitch(bool isOn) 
	{
		if(!isOn)
			_renderer.material.color = Color.blue;
		else
			_renderer.material.color = Color.red;

		for(int i = 0; i < _listRelationBlock.Count; i++)
		{
			var gimmick = _listRelationBlock[i] as Gimmick;
			gimmick.GimmickSwitch(isOn);
		}
	}

	private void IDLE_OnTriggerEnter(Collider other)
	{
		if(false == other.CompareTag("BALL_PHYSICS") && false == other.CompareTag("ENEMY"))
			return;

		// Each entry toggles the switch, so two objects entering one after the other leave it as
		// it was.
		_isOn = !_isOn;
		SetSwitch(_isOn);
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
