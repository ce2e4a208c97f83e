/*
 * Fires projectiles from a child Shooter at the owner's position as a two-state skill.
 * StartOperation picks the level row, reconfigures the Shooter's projectile only when the level or
 * owner has changed, and parks the skill in STOP. Play switches to PLAY, whose enter handler moves
 * to the owner and launches; PLAY_Update finishes the operation once the Shooter stops launching.
 * Stage clear or game over forces STOP, and stop-action changes are passed through to the Shooter.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SkillRockSmashing : Skill
{
	public enum STATE
	{
		NONE = 0,
		STOP,
		PLAY
	}

	protected Shooter _shooter;

	[SerializeField]
	[Header("Debug SkillRockSmashing")]
	TableSkillRockSmashing.DataRockSmashing _tbLevel;

	protected override void OnAwake()
	{
		base.OnAwake();

		CurrentState = STATE.NONE;
	}

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillRockSmashing.Instance.GetDataByLevel(1);
		// Init must run before LoadStuffs, OnChangeStopAction or StartOperation, because all of
		// them use this Shooter.
		_shooter = GetComponentInChildren<Shooter>();
	}

	public override IEnumerator LoadStuffs()
	{
		yield return StartCoroutine(_shooter.LoadStuffs());
	}

	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		base.OnChangePlayState(playState);

		if(playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
		{
			SetState(STATE.STOP, true);
        }
    }

    protected override void OnChangeStopAction(bool stopAction)
    {
        base.OnChangeStopAction(stopAction);

		_shooter.StopAction(stopAction);
    }

    public override void StartOperation(GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level)
	{
		base.StartOperation(trOwner);
		
		// Setting skill table data
		if(level != _tbLevel.level || ownerType != _shooter.sender)
		{
			_tbLevel = TableSkillRockSmashing.Instance.GetDataByLevel(level);

			// Setting launch projectile table data
			GlobalDefines.ProjectileDelivery launchProjDelivery;
			// The struct is declared without new, so each of its fields must be assigned before it
			// can be passed. Only power comes from the table; the other two fields are zero.
			launchProjDelivery.power = _tbLevel.power;
			launchProjDelivery.hpDamageRatio = 0.0f;
			launchProjDelivery.distance = 0.0f;
			_shooter.SetProjectileDelivery(ownerType, launchProjDelivery);
		}

		// The cooldown is set to the table value only when the base allows a fresh start.
		if(_availableStart)
		{
			_coolTime = _tbLevel.coolTime;
		}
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
		_shooter.Stop();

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
		_transform.position = _trOwner.position;

		_shooter.Launch(true);

		yield break;
    }

	void PLAY_Update()
	{
		if(!IsUpdatable())
		{
			return;
		}

		if(_shooter.IsLaunchingProjectile() == false)
		{
			FinishOperation();
		}

	    CommonState_Update();
    }
}
