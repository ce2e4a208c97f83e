/*
 * Fires a powered serve through a child Shooter. StartOperation gives the shooter a projectile
 * carrying the level's power and sets the cooldown. Play enters PLAY, which moves the skill to the
 * owner, plays a sound and launches, and the skill finishes once the shooter stops launching.
 * Clearing the stage or game over forces STOP, and stop-action changes are passed to the shooter.
 */
using System.Collections;
using UnityEngine;

public class SkillPowerServe : Skill
{
	[Header("[Debug SkillPowerServe]")]
	[SerializeField]
	private TableSkillPowerServe.Data _tbLevel;

	[Header("[Setting SkillPowerServe]")]
	protected Shooter _shooter;

	// Sounds
	[Header("[Setting Sound]")]
	public SoundOnState sfxOnState;

	public enum STATE
	{
		NONE,
		STOP,
		PLAY,
	}

	[System.Serializable]
	public class SoundOnState
	{
		public string play;
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		CurrentState = STATE.NONE;
	}

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillPowerServe.Instance.GetDataByLevel(1);
		_shooter = GetComponentInChildren<Shooter>();
	}

	public override IEnumerator LoadStuffs()
	{
		yield return StartCoroutine(LoadSounds());
		// Sounds load before the shooter's own assets, and the two waits run one after the other.
		yield return StartCoroutine(_shooter.LoadStuffs());
	}

	protected virtual IEnumerator LoadSounds()
	{
		if (sfxOnState.play != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.play));
		}
	}

	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		base.OnChangePlayState(playState);

		if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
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

		// The delivery is rebuilt only when the level or the owner differs from what the shooter
		// holds. Here power comes from the table, while hpDamageRatio and distance are 0.
		if (level != _tbLevel.level ||
			ownerType != _shooter.sender)
		{
			_tbLevel = TableSkillPowerServe.Instance.GetDataByLevel(level);
			// The struct is never initialised with new, so all three fields must be assigned
			// before it is passed.
			GlobalDefines.ProjectileDelivery projDelivery;
			projDelivery.power = _tbLevel.power;
			projDelivery.hpDamageRatio = 0;
			projDelivery.distance = 0;
			_shooter.SetProjectileDelivery(ownerType, projDelivery);
		}

		// The cooldown is taken from the level row only when _availableStart is set.
		if (_availableStart)
			_coolTime = _tbLevel.coolTime;

		SetState(STATE.STOP, false);
	}

	public override void FinishOperation()
	{
		SetState(STATE.STOP, true);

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

		SetState(STATE.PLAY, false);

		return true;
	}

	#region STATE STOP
	IEnumerator STOP_EnterState()
	{
		// Entering STOP halts the shooter, so no launch continues after the skill stops.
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

		// play SFX
		PlaySfx(sfxOnState.play);

		_shooter.Launch(true);

		yield break;
	}

	void PLAY_Update()
	{
		if (IsUpdatable() == false)
			return;

		// Once the shooter has nothing left to launch, the skill finishes. CommonState_Update
		// still runs this frame.
		if (_shooter.IsLaunchingProjectile() == false)
		{
			FinishOperation();
		}

		CommonState_Update();
	}
	#endregion STATE PLAY
}
