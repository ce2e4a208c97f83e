/*
 * Plays a quake attack that damages and stuns through collDamageSender. SetLevel fills a damage
 * delivery and a Stun buff from the level row and the owner type and hands both to the sender.
 * StartOperation calls SetLevel every time, resets the trail and goes to STOP. Play moves the
 * skill to the owner and plays the animation, and the skill finishes when the animation stops.
 */
using System.Collections;
using UnityEngine;

public class SkillQuake : Skill
{
	[Header("[Debug SkillQuake]")]
	[SerializeField]
	private TableSkillQuake.Data _tbLevel;

	[SerializeField]
	private GlobalDefines.DamageDelivery _damageDelivery;

	[SerializeField]
	private GlobalDefines.BuffDelivery _buffDelivery;

	private TrailRenderer _trail;

	[Header("[Setting SkillQuake]")]
	public CollisionDamageSender collDamageSender;

	// Animations
	[Header("[Setting Animation State]")]
	public AnimationClips aniClips;
	protected AnimationStates aniStates;

	// Sounds
	[Header("[Setting Sound]")]
	public SoundOnState sfxOnState;
	public string[] sfxOnAnimation;

	public enum STATE
	{
		NONE,
		STOP,
		PLAY,
	}

	[System.Serializable]
	public class AnimationClips
	{
		public AnimationClip play;
	}

	[System.Serializable]
	public class AnimationStates
	{
		public AnimationState play;
	}

	[System.Serializable]
	public class SoundOnState
	{
		public string play;
		public string collision;
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		_trail = GetComponentInChildren<TrailRenderer>();
		_trail.enabled = false;

		aniStates = new AnimationStates();
		aniStates.play = _animation[aniClips.play.name];

		// The Stun buff is created once here, and SetLevel only rewrites its fields, so OnAwake
		// must run before any SetLevel call.
		_buffDelivery.buff = new Buff(GlobalDefines.OBJECT_TYPE.None, Buff.TYPE.Stun, 0f, 0f);

		SetState(STATE.NONE, true);
	}

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		// Init uses owner None at level 1; the real owner arrives with StartOperation.
		SetLevel(GlobalDefines.OBJECT_TYPE.None, 1);
	}

	private void SetLevel(GlobalDefines.OBJECT_TYPE ownerType, int level)
	{
		_tbLevel = TableSkillQuake.Instance.GetDataByLevel(level);

		_damageDelivery.sender = ownerType;
		_damageDelivery.instantDeath = false;
		_damageDelivery.damage = _tbLevel.power;
		_damageDelivery.hpDamageRatio = 0f;
		// hitPos records where the skill stands when SetLevel runs, which is before
		// PLAY_EnterState moves it.
		_damageDelivery.hitPos = _transform.position;
		collDamageSender.SetDamageDelivery(_damageDelivery);

		_buffDelivery.buff.sender = ownerType;
		_buffDelivery.buff.type = Buff.TYPE.Stun;
		_buffDelivery.buff.time = _tbLevel.stunDuration;
		// The stun value is fixed at 1; only its duration comes from stunDuration.
		_buffDelivery.buff.value = 1f;
		collDamageSender.SetBuffDelivery(_buffDelivery);
	}

	public override IEnumerator LoadStuffs()
	{
		yield break;
	}

	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		base.OnChangePlayState(playState);

		if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
		{
			SetState(STATE.STOP, true);
		}
	}

	public override void StartOperation(GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level)
	{
		base.StartOperation(trOwner);

		// Both deliveries are rebuilt on every start, even at the same level, because they store
		// the owner type, which may change between uses.
		SetLevel(ownerType, level);

		// Reading the current time, zeroing it, clearing and restoring it wipes old trail segments
		// while keeping the configured trail length.
		float trailTime = _trail.time;
		_trail.time = 0f;
		_trail.Clear();
		_trail.time = trailTime;
		_trail.enabled = true;

		SetState(STATE.STOP, false);
	}

	public override void FinishOperation()
	{
		_trail.enabled = false;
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
		var pos = _trOwner.position;

		// The skill takes the owner's full position, z included.
		_transform.position = pos;

		// 애니메이션 설정
		_animation.Play(aniClips.play.name);

		yield break;
	}

	void PLAY_Update()
	{
		if (IsUpdatable() == false)
			return;

		// When nothing is playing, FinishOperation disables the trail and returns the skill to
		// STOP.
		if (_animation.isPlaying == false)
		{
			FinishOperation();
			return;
		}

		CommonState_Update();
	}
	#endregion STATE PLAY
}
