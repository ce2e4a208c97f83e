/*
 * Fires projectiles from a child Shooter at the owner's position, using a STOP/PLAY cycle: Play
 * enters PLAY, which launches, and PLAY_Update returns to STOP once the Shooter stops launching.
 * It also fires on its own, because STOP_Update calls Play whenever the cooldown has reached the
 * table value. For the CarUnique type, StartOperation also sets the maximum cooldown from the
 * table.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SkillTankLaunch : Skill
{
	public enum STATE
	{
		NONE = 0,
		STOP,
		PLAY
	}

	protected Shooter _shooter;

	[SerializeField]
	[Header("Debug Table")]
	TableSkillTankLaunch.Data _tbLevel;

	protected override void OnAwake()
	{
		base.OnAwake();

		CurrentState = STATE.NONE;
	}

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillTankLaunch.Instance.GetDataByLevel(1);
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
			_tbLevel = TableSkillTankLaunch.Instance.GetDataByLevel(level);

			// Setting launch projectile table data
			GlobalDefines.ProjectileDelivery launchProjDelivery;
			launchProjDelivery.power = _tbLevel.power;
			launchProjDelivery.hpDamageRatio = 0.0f;
			launchProjDelivery.distance = 0.0f;
			// The delivery is rebuilt only when the level differs from the cached row or the owner
			// differs from the Shooter's sender. Power is its only nonzero field.
			_shooter.SetProjectileDelivery(ownerType, launchProjDelivery);
		}

		// The car's own tank launch counts its cooldown through play; one from a slot plays when pressed.
		if(_tbSkill.type == TYPE.CarUnique)
		{
			_maxCoolTime = _tbLevel.coolTime;
		}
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

		// Play still passes through base.Play, so this check can call it on every STOP frame until
		// the base accepts and the state changes to PLAY.
		if(_coolTime >= _tbLevel.coolTime)
		{
			Play();
		}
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

		// The cooldown update still runs on the same frame that FinishOperation switches back to
		// STOP.
		if(_shooter.IsLaunchingProjectile() == false)
		{
			FinishOperation();
		}

	    CommonState_Update();
    }
}
