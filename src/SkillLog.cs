/*
 * Plays a one-off damaging log. Init fills a damage delivery with sender Paddle, the level's power
 * and the inspector knockback, and hands it to collDamageSender. Play moves the skill to the
 * owner's x and y at a fixed z and plays a sound and the play animation. The skill finishes as
 * soon as the animation stops.
 */
using System.Collections;
using UnityEngine;

public class SkillLog : Skill
{
	[Header("[Debug SkillLog]")]
	[SerializeField]
	private TableSkillLog.Data _tbLevel;

	[SerializeField]
	private GlobalDefines.DamageDelivery _damageDelivery;

	[Header("[Setting SkillLog]")]
	public float zPosition;
	public CollisionDamageSender collDamageSender;
	public float knockbackDistance;
	public float knockbackSpeed;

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

		aniStates = new AnimationStates();
		aniStates.play = _animation[aniClips.play.name];

		SetState(STATE.NONE, true);
	}

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillLog.Instance.GetDataByLevel(1);

		// The sender is fixed to Paddle here, and StartOperation never changes it, whatever
		// ownerType is passed.
		_damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Paddle;
		_damageDelivery.instantDeath = false;
		_damageDelivery.damage = _tbLevel.power;
		_damageDelivery.hpDamageRatio = 0f;
		// hitPos is the skill's position at Init time and is not refreshed when the skill later
		// moves.
		_damageDelivery.hitPos = _transform.position;
		_damageDelivery.knockbackDistance = knockbackDistance;
		_damageDelivery.knockbackSpeed = knockbackSpeed;
		collDamageSender.SetDamageDelivery(_damageDelivery);
	}

	public override IEnumerator LoadStuffs()
	{
		yield return StartCoroutine(LoadSounds());
	}

	protected virtual IEnumerator LoadSounds()
	{
		// Empty names are skipped. Each clip is loaded in turn, and yield return StartCoroutine
		// waits for the previous load to end.
		if (sfxOnState.play != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.play));
		}

		for (int i = 0; i < sfxOnAnimation.Length; i++)
		{
			if (sfxOnAnimation[i] != string.Empty)
			{
				yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[i]));
			}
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

	public override void StartOperation(GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level)
	{
		base.StartOperation(trOwner);

		if (level != _tbLevel.level)
		{
			_tbLevel = TableSkillLog.Instance.GetDataByLevel(level);
			// Only damage depends on the level, so only damage is refreshed before the whole
			// delivery is handed to collDamageSender again.
			_damageDelivery.damage = _tbLevel.power;
			collDamageSender.SetDamageDelivery(_damageDelivery);
		}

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
		// The owner's x and y are kept, but z is replaced with zPosition.
		pos.z = zPosition;

		_transform.position = pos;

		// play SFX
		PlaySfx(sfxOnState.play);

		// 애니메이션 설정
		_animation.Play(aniClips.play.name);

		yield break;
	}

	void PLAY_Update()
	{
		if (IsUpdatable() == false)
			return;

		// Finishing is driven by the animation. Once Animation.isPlaying turns false, the skill
		// returns to STOP and skips CommonState_Update for that frame.
		if (_animation.isPlaying == false)
		{
			FinishOperation();
			return;
		}

		CommonState_Update();
	}
	#endregion STATE PLAY
}
