/*
 * Launches electric projectiles through a child Shooter. StartOperation configures the shooter and
 * the cooldown. Play switches to PLAY, which moves the skill to the owner and launches, and the
 * skill finishes once the shooter stops launching. It also calls Play itself whenever the game
 * enters PlayManager.STATE.PLAY, and it passes stop-action changes on to the shooter.
 */
using System.Collections;
using UnityEngine;

public class SkillLaunchElectric : Skill
{
	protected Shooter _shooter;

	[Header("[Debug SkillLaunchElectric]")]
	[SerializeField]
	private TableSkillLaunchElectric.Data _tbLevel;

	[SerializeField]
	private GlobalDefines.OBJECT_TYPE _ownerType;

	public enum STATE
	{
		NONE,
		STOP,
		PLAY,
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		CurrentState = STATE.NONE;
	}

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillLaunchElectric.Instance.GetDataByLevel(1);
		// The shooter is looked up once here. LoadStuffs and the state methods use it, so Init
		// must run before them.
		_shooter = GetComponentInChildren<Shooter>();
	}

	public override IEnumerator LoadStuffs()
	{
		yield return StartCoroutine(_shooter.LoadStuffs());
	}

	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		base.OnChangePlayState(playState);

		if (playState == PlayManager.STATE.PLAY)
		{
			// This still goes through base.Play's check, so entering the game's PLAY state does
			// not bypass it.
			Play();
		}
		else if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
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

		// The delivery is rebuilt when either the level or the owner differs from what the shooter
		// holds. Damage here comes from hpDamageRatio alone, with power and distance set to 0.
		if (level != _tbLevel.level ||
			ownerType != _shooter.sender)
		{
			_tbLevel = TableSkillLaunchElectric.Instance.GetDataByLevel(level);
			// The struct is never initialised with new, so every field must be assigned before it
			// is passed.
			GlobalDefines.ProjectileDelivery projDelivery;
			projDelivery.power = 0;
			projDelivery.hpDamageRatio = _tbLevel.hpDamageRatio;
			projDelivery.distance = 0;
			_shooter.SetProjectileDelivery(ownerType, projDelivery);
		}

		if (_availableStart)
			_coolTime = _tbLevel.coolTime;

		SetState(STATE.STOP);
	}

	public override void FinishOperation()
	{
		SetState(STATE.STOP);

		base.FinishOperation();
	}

	public override bool IsPlayState()
	{
		return (STATE)CurrentState == STATE.PLAY;
	}

	public override bool Play()
	{
		if (!base.Play())
			return false;

		SetState(STATE.PLAY);

		return true;
	}

	#region STATE STOP
	IEnumerator STOP_EnterState()
	{
		_shooter.Stop();
		yield break;
	}

	void STOP_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();
	}
	#endregion STATE STOP

	#region STATE PLAY
	IEnumerator PLAY_EnterState()
	{
		_transform.position = _trOwner.position;

		_shooter.Launch(true);

		yield break;
	}

	void PLAY_Update()
	{
		if (IsUpdatable() == false)
			return;

		// When the shooter has nothing left to launch, the skill finishes and returns to STOP.
		// CommonState_Update still runs this frame.
		if (_shooter.IsLaunchingProjectile() == false)
		{
			FinishOperation();
		}

		CommonState_Update();
	}
	#endregion STATE PLAY
}
