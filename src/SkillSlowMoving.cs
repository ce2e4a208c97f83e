/*
 * Slows enemies around the skill's position while it is in PLAY. Entering PLAY primes the timer so
 * a pulse fires on the first updatable frame. After that, every buffCycle seconds it finds
 * colliders within the level's radius, and each one tagged ENEMY is sent a speed-down buff
 * carrying the owner type stored in StartOperation. The play manager entering PLAY starts the
 * skill, and stage clear or game over forces STOP.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SkillSlowMoving : Skill
{
	public enum STATE
	{
		NONE = 0,
		STOP,
		PLAY
	}

	[SerializeField]
	[Header("[Debug SkillSlowMoving]")]
	TableSkillSlowMoving.Data _tbLevel;

	[SerializeField]
	GlobalDefines.OBJECT_TYPE _ownerType;

	[Header("[Setting SkillSlowMoving]")]
	public float buffCycle = 0.5f;
	public float buffDuration = 1.0f;

	protected override void OnAwake()
	{
		base.OnAwake();

		CurrentState = STATE.NONE;
	}

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillSlowMoving.Instance.GetDataByLevel(1);
	}

	public override IEnumerator LoadStuffs()
	{
		yield break;
	}

	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		base.OnChangePlayState(playState);

		if(playState == PlayManager.STATE.PLAY)
		{
			// Play goes through base.Play, so whether the skill actually enters PLAY here depends
			// on the base checks.
			Play();
		}
		else if(playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
		{
			SetState(STATE.STOP, true);
		}
	}

	public override void StartOperation(GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level)
	{
		base.StartOperation(trOwner);

		if(level != _tbLevel.level)
		{
			_tbLevel = TableSkillSlowMoving.Instance.GetDataByLevel(level);
		}
		if(_availableStart)
		{
			_coolTime = _tbLevel.coolTime;
		}

		_ownerType = ownerType;
		SetState(STATE.STOP, false);
	}

	public override void FinishOperation()
	{
		SetState(STATE.STOP, false);

		base.FinishOperation();
	}

	public override bool IsPlayState()
	{
		return (STATE)CurrentState == STATE.PLAY;
	}

	public override bool Play()
	{
		if(!base.Play())
		{
			return false;
		}

		SetState(STATE.PLAY, false);

		return true;
    }

	IEnumerator STOP_EnterState()
	{
		yield break;
	}

	void STOP_Update()
	{
		if(!IsUpdatable())
		{
			return;
		}

	    CommonState_Update();
    }

    IEnumerator PLAY_EnterState()
	{
        // Setting the timer to a full cycle makes the first PLAY_Update reach the threshold at
        // once instead of waiting buffCycle seconds.
        _updateStateTime = buffCycle;
		yield break;
    }

	void PLAY_Update()
	{
		if(!IsUpdatable())
		{
			return;
		}

	    CommonState_Update();

		_updateStateTime += Time.deltaTime;

		if(_updateStateTime >= buffCycle)
		{
			Collider[] colliders = Physics.OverlapSphere(_transform.position, _tbLevel.radius);
			for(int i = 0; i < colliders.Length; i++)
			{
				if(colliders[i].CompareTag("ENEMY"))
				{
					// With the defaults, a 1.0 s buff is sent every 0.5 s, so an enemy that stays
					// in range gets a new buff before the previous one's duration has run out.
					Buff buff = new Buff(_ownerType, Buff.TYPE.DecreaseMoveSpeed, buffDuration, _tbLevel.speedMultiple);
					GlobalDefines.BuffDelivery buffDelivery = new GlobalDefines.BuffDelivery(buff);
					colliders[i].gameObject.SendMessage("TakeBuff", buffDelivery, SendMessageOptions.DontRequireReceiver);
				}
			}

			_updateStateTime = 0.0f;
		}
    }
}
