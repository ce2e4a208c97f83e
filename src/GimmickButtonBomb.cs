/*
 * A bomb that another block sets off; it has no trigger handler of its own. A button's
 * GimmickButtonOn moves it to DIE. Entering DIE runs Block's death and FinishOperation, then
 * damages every collider tagged ENEMY, PROP or GATE within explosionRadius of the bomb's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GimmickButtonBomb : Gimmick
{
	public enum STATE
	{
		NONE,
		IDLE,
		DIE,
	};

	[Header("Settings")]
	public bool instantDeath = false;
	public float power = 10f;
	public float explosionRadius = 1.5f;

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	public override void Init(TableBlock.Data _tbBlock)
	{
		base.Init(_tbBlock);
	}

	#region State

	public override IEnumerator LoadStuffs()
	{
		yield break;
	}

	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		if(playState == PlayManager.STATE.PLAY)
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

	private IEnumerator DIE_EnterState()
	{
		base.Die();

		// 기믹 작동 끝
		FinishOperation();

		// OverlapSphere returns every collider touching the sphere, so an object with several
		// tagged colliders gets one TakeDamage message per collider.
		Collider[] cols = Physics.OverlapSphere(_transform.position, explosionRadius);
		for(int i = 0; i < cols.Length; i++)
		{
			if(cols[i].CompareTag("ENEMY") || cols[i].CompareTag("PROP") || cols[i].CompareTag("GATE"))
			{
				GlobalDefines.DamageDelivery damageDelivery;
				damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Gimmick;
				damageDelivery.throwWhenDie = false;
				// instantDeath and power come from the inspector. HP-ratio damage, knockback and
				// ball counts are zeroed, so the message carries flat damage only.
				damageDelivery.instantDeath = instantDeath;
				damageDelivery.damage = power;
				damageDelivery.hpDamageRatio = 0f;
				damageDelivery.hitPos = _transform.position;
				damageDelivery.knockbackSpeed = 0f;
				damageDelivery.knockbackDistance = 0f;
				damageDelivery.ballBounceCount = 0;
				damageDelivery.ballKillCount = 0;

				// DontRequireReceiver lets a tagged object with no TakeDamage method be passed
				// over without an error.
				cols[i].gameObject.SendMessage("TakeDamage", damageDelivery, SendMessageOptions.DontRequireReceiver);
			}
		}

		yield break;
	}
	#endregion


	public override void GimmickButtonOn()
	{
		SetState(STATE.DIE);
	}
}
