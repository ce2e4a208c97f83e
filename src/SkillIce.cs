/*
 * Runs a timed ice field skill. On Play it moves to the owner's x and y at a fixed z, starts the
 * ground particles and the animation, and every buffCycle seconds sweeps a box forward to slow
 * each ENEMY-tagged collider it hits. After the level's durationSec it waits for the ground
 * particles to report stopped, then finishes. SkillManager.PlaySkill calls StartOperation before
 * Play, and PLAY_EnterState relies on the owner transform and the owner type set there.
 */
using System.Collections;
using UnityEngine;

public class SkillIce : Skill
{
	[Header("[Debug SkillIce]")]
	[SerializeField]
	private TableSkillIce.Data _tbLevel;

	[SerializeField]
	private GlobalDefines.OBJECT_TYPE _ownerType;

	private TrailRenderer _trail;
	/// <summary>
	/// Holds the inspector trail time, so StartOperation can restore it after zeroing it to wipe
	/// old segments.
	/// </summary>
	private float _trailTime;
	/// <summary>
	/// Seconds since the last slow buff was sent; it is reset to zero after each send.
	/// </summary>
	private float _updateBuffTime;

	public float zPosition;
	public ParticleSystem fxIceGround;
	protected ParticleSystem[] _fxIceGrounds;

	[Header("[Setting SkillIce]")]
	public float speedMultiple = 0.5f;
	public float buffCycle = 0.5f;
	public float buffDuration = 1f;
	/// <summary>
	/// Half the box width on x, so the default 2.5 gives a box 5 units wide, 1 high and 2 deep.
	/// </summary>
	public float buffHalfWidth = 2.5f;
	public float distance = 32.5f;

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
		WAIT_EFFECT,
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
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		_trail = GetComponentInChildren<TrailRenderer>();
		_trailTime = _trail.time;
		_trail.enabled = false;

		// GetComponentsInChildren includes fxIceGround's own system as well as its children, so
		// SetLevel reaches every one of them.
		_fxIceGrounds = fxIceGround.GetComponentsInChildren<ParticleSystem>();

		aniStates = new AnimationStates();
		aniStates.play = _animation[aniClips.play.name];

		SetState(STATE.NONE, true);
	}

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		SetLevel(1);
	}

	public override IEnumerator LoadStuffs()
	{
		yield return StartCoroutine(LoadSounds());
	}

	protected virtual IEnumerator LoadSounds()
	{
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

	private void SetLevel(int level)
	{
		_tbLevel = TableSkillIce.Instance.GetDataByLevel(level);

		for (int i = 0; i < _fxIceGrounds.Length; i++)
		{
			ParticleSystem.MainModule main = _fxIceGrounds[i].main;
			// Each particle lifetime is set to durationSec, the same time PLAY_Update waits before
			// it switches to WAIT_EFFECT.
			main.startLifetime = _tbLevel.durationSec;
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

		// Init has already loaded level 1, so the row and the particle lifetimes are reloaded only
		// when the level changes.
		if (level != _tbLevel.level)
		{
			SetLevel(level);
		}

		// Zeroing the time before Clear and then restoring the cached value drops segments left
		// from the previous position.
		_trail.time = 0f;
		_trail.Clear();
		_trail.time = _trailTime;
		_trail.enabled = true;

		_ownerType = ownerType;

		SetState(STATE.STOP, false);
	}

	public override void FinishOperation()
	{
		_trail.enabled = false;
		fxIceGround.Stop();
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

	RaycastHit[] GetHitsByBoxCast()
	{
		var pos = _transform.position;
		// The cast height is pinned at y 0.5 whatever the skill's height. The box keeps world
		// orientation through Quaternion.identity and sweeps distance units along forward.
		pos.y = 0.5f;

		return Physics.BoxCastAll(pos,
			new Vector3(buffHalfWidth, 0.5f, 1f),
			_transform.forward,
			Quaternion.identity,
			distance);
	}

	Transform SendIceBuff()
	{
		var hits = GetHitsByBoxCast();
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].collider.CompareTag("ENEMY"))
			{
				// A new Buff is built for each enemy hit. DontRequireReceiver lets objects without
				// a TakeBuff method be skipped without an error.
				Buff buff = new Buff(_ownerType, Buff.TYPE.DecreaseMoveSpeed, buffDuration, speedMultiple);
				GlobalDefines.BuffDelivery buffDelivery = new GlobalDefines.BuffDelivery(buff);
				hits[i].collider.gameObject.SendMessage("TakeBuff", buffDelivery, SendMessageOptions.DontRequireReceiver);
			}
		}

		return null;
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

		pos.z = zPosition;

		_transform.position = pos;

		PlaySfx(sfxOnState.play);

		// 애니메이션 설정
		_animation.Play(aniClips.play.name);
		fxIceGround.Play();

		// Starting the counter at buffCycle makes the first PLAY_Update send a buff at once. With
		// buffCycle 0.5, later sends come about every 0.5 seconds.
		_updateBuffTime = buffCycle;
		_updateStateTime = 0f;

		yield break;
	}

	void PLAY_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();

		_updateBuffTime += Time.deltaTime;

		if (_updateBuffTime >= buffCycle)
		{
			SendIceBuff();
			_updateBuffTime = 0f;
		}

		_updateStateTime += Time.deltaTime;
		// Once durationSec has elapsed, no more buffs are sent and the skill waits in WAIT_EFFECT.
		if (_updateStateTime >= _tbLevel.durationSec)
		{
			SetState(STATE.WAIT_EFFECT, false);
			return;
		}
	}
	#endregion STATE PLAY

	#region STATE WAIT_EFFECT
	void WAIT_EFFECT_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();

		// Finishing waits for the ground particle system to report stopped.
		if (fxIceGround.isStopped)
		{
			FinishOperation();
			return;
		}
	}
	#endregion STATE WAIT_EFFECT
}
