/*
 * Paired teleporters. At READY each one caches its first related block as its partner and clears
 * its ID list. When a ball or enemy enters one, it plays the in effect, and the partner's
 * TeleportOut moves the object to the partner, plays the out effect and records the object's
 * instance ID. When that object then lands in the partner's trigger, the recorded ID is removed
 * and the entry is ignored, so the object is not sent straight back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GimmickTeleport : Gimmick
{
	public enum STATE
	{
		NONE,
		IDLE,
	};

	private GimmickTeleport _otherTeleport;			// 상대 텔레포터.

	[Header("[Setting GimmickTeleport]")]
	public ParticleSystem fxTeleportIn;
	public ParticleSystem fxTeleportOut;


	private List<int> _listTeleportedID = new List<int>();			// 텔레포트된 객체 ID. 연결 페어에서 Out될 때 안됨. 다시 In 될때 처리해야함.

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
				Debug.LogWarning("Can't find other teleport block");
				return;
			}

			// 인게임 대기시 가장 첫번째 요소 캐싱.
			_otherTeleport = _listRelationBlock[0] as GimmickTeleport;
			_listTeleportedID.Clear();
		}
		else if(playState == PlayManager.STATE.PLAY)
		{
			StartOperation(false);
		}
		else if(playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
		{
			if(false == _isDie)
			{
				StopAllCoroutines();
				SetState(STATE.NONE, true);
			}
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

		int instanceID = other.gameObject.GetInstanceID();

		// Only one matching entry is removed per trigger entry, so an ID recorded twice is skipped
		// on two separate entries.
		for(int i = _listTeleportedID.Count - 1; i >= 0; i--)
		{
			if(_listTeleportedID[i] == instanceID)
			{
				_listTeleportedID.RemoveAt(i);
				return;
			}
		}

		// 이펙트 재생.
		fxTeleportIn.Play();

		_otherTeleport.TeleportOut(other.gameObject.transform);
	}

	// 상대 트리거에서 충돌되서 벗어난 객체들을 이동시킴.
	public void TeleportOut(Transform other)
	{


		fxTeleportOut.Play();

		// The ID is recorded before Teleport runs, so it is already in the list when the object
		// appears inside this trigger.
		_listTeleportedID.Add(other.gameObject.GetInstanceID());

		// 공.
		if(other.CompareTag("BALL_PHYSICS"))
		{
			var ball = other.GetComponent<Ball>();
			ball.Teleport(_transform.position);
		}
		// 적.
		else if(other.CompareTag("ENEMY"))
		{
			var enemy = other.GetComponent<Enemy>();
			enemy.Teleport(_transform.position);
		}
	}

	#endregion
}
