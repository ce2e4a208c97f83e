/*
 * Runs a melee-and-ranged enemy as a state machine. After its shooters, effects and sounds are
 * loaded, StartOperation fills the damage and projectile deliveries and enters SPAWN or IDLE.
 * CHECK_STATE then picks the next state from the stun flag, a box-cast for a nearby target and a
 * skill timer; otherwise the enemy walks toward a fixed z line, and reaching that line calls
 * GameOver. Melee hits and shots are fired from animation events that read those deliveries, and
 * each timed state goes back to CHECK_STATE once its clip length has passed. TakeDamage and
 * SelfDestruct break into this loop with knockback, damage, death or self-destruct.
 */
using System.Collections;
using UnityEngine;

public class EnemyHiphop : Enemy
{
	#region [Status Define]
	/// <summary>
	/// Each value is handled by methods named after it: a NAME_EnterState coroutine and a
	/// NAME_Update method. NONE has neither, CHECK_STATE has no update method and STUN has no enter
	/// coroutine.
	/// </summary>
	public enum STATE
	{
		NONE = 0,
		SPAWN,
		IDLE,
		CHECK_STATE,
		MOVE,
		DELAY_ATTACK,
		ATTACK,
		READY_SOUNDWAVE,
		LAUNCH_SOUNDWAVE,
		DISRESPECT,
		TAKE_DAMAGE,
		KNOCKBACK,
		STUN,
		DIE,
		SELF_DESTRUCT
	}
	
	/// <summary>
	/// Clip names are used in OnAwake to look up animation states, and clip lengths decide how long
	/// the timed states last.
	/// </summary>
	[System.Serializable]
	public class AnimationClips
	{
		public AnimationClip	idle;
		public AnimationClip	walk;
		public AnimationClip	attack;
		public AnimationClip	readySoundWave;
		public AnimationClip	launchSoundWave;
		public AnimationClip	disrespect;
		public AnimationClip	damage;
		public AnimationClip	die;
		public AnimationClip	selfDestruct;
	}

	/// <summary>
	/// Filled at runtime in OnAwake. die and selfDestruct stay null when their clips are
	/// unassigned, and DIE and SELF_DESTRUCT check for that null to choose a throw instead.
	/// </summary>
	[System.Serializable]
	public class AnimationStates
	{
		public AnimationState idle;
		public AnimationState walk;
		public AnimationState attack;
		public AnimationState readySoundWave;
		public AnimationState launchSoundWave;
		public AnimationState disrespect;
		public AnimationState damage;
		public AnimationState die;
		public AnimationState selfDestruct;
	}
	
	/// <summary>
	/// An effect is loaded or skipped depending on whether its name is the empty string.
	/// </summary>
	[System.Serializable]
	public class EffectOnState
	{
		public GlobalDefines.EffectInformation	spawn;
		public GlobalDefines.EffectInformation	damage;
		public GlobalDefines.EffectInformation	die;
		public GlobalDefines.EffectInformation	selfDestruct;
	}
	
	/// <summary>
	/// These are sound names, and an empty string means nothing is loaded for that state.
	/// </summary>
	[System.Serializable]
	public class SoundOnState
	{
		public string spawn;
		public string damage;
		public string die;
		public string selfDestruct;
	}
	#endregion
	
	[Header("[Setting EnemyHiphop]")]
	public Shooter					soundWaveShooter;
	public Shooter					disrespectShooter;
	/// <summary>
	/// Set up in StartOperation and sent to the melee target by OnAnimationEvent_GiveAttackDamage.
	/// </summary>
	protected GlobalDefines.DamageDelivery			_damageDelivery;
	/// <summary>
	/// Passed to SearchTargetByBoxCast, so other enemies ahead of this one can also become melee
	/// targets.
	/// </summary>
	protected readonly string[]						_attackTargetTags		= new string[]
	{
		"PADDLE",
		"DEFENDER",
		"PROP",
		"ENEMY"
	};
	
	[Header("[Setting State Action]")]
	public float						skillCycle;
	protected float						_updateSkillTime;
	protected GlobalDefines.ProjectileDelivery		_projectileDeliverty;
	/// <summary>
	/// Used by TakeDamage when a hit lands in front of the collider and the delivery carries no
	/// knockback of its own.
	/// </summary>
	public float						knockbackDistanceByFrontDamage;
	public float						knockbackSpeedByFrontDamage;
	
	[Header("[Setting Animation State]")]
	public AnimationClips				aniClips;
	protected AnimationStates			_aniStates;
	
	[Header("[Setting Effect]")]
	public EffectOnState				fxOnState;
	public GlobalDefines.EffectInformation[]		fxOnAnimation;
	
	[Header("[Setting Sound]")]
	public SoundOnState		sfxOnState;
	public string[]			sfxOnAnimation;
	

	#region [MonoBehaviour Functions]
	/// <summary>
	/// Looks up each AnimationState by clip name. The first seven clips have their .name read
	/// without a check, so they must be assigned. die and selfDestruct are optional and are taken
	/// from dieAnimation when it exists.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		
		_aniStates = new AnimationStates();
		_aniStates.idle		= defaultAnimation[aniClips.idle.name];
		_aniStates.walk		= defaultAnimation[aniClips.walk.name];
		_aniStates.attack	= defaultAnimation[aniClips.attack.name];
		_aniStates.readySoundWave	= defaultAnimation[aniClips.readySoundWave.name];
		_aniStates.launchSoundWave	= defaultAnimation[aniClips.launchSoundWave.name];
		_aniStates.disrespect		= defaultAnimation[aniClips.disrespect.name];
		_aniStates.damage	= defaultAnimation[aniClips.damage.name];
		if (aniClips.die != null)
		{
			if (dieAnimation != null)
			{
				_aniStates.die = dieAnimation[aniClips.die.name];
			}
			else
			{
				_aniStates.die = defaultAnimation[aniClips.die.name];
			}
		}
		if (aniClips.selfDestruct != null)
		{
			if (dieAnimation != null)
			{
				_aniStates.selfDestruct = dieAnimation[aniClips.selfDestruct.name];
			}
			else
			{
				_aniStates.selfDestruct = defaultAnimation[aniClips.selfDestruct.name];
			}
		}
		
		// Stays in NONE until StartOperation picks SPAWN or IDLE.
		CurrentState	= STATE.NONE;
	}
	
	public override IEnumerator LoadStuffs()
	{
		// Each step is awaited in turn: base content, both shooters, then effects, then sounds.
		yield return StartCoroutine(base.LoadStuffs());
		
		yield return StartCoroutine(soundWaveShooter.LoadStuffs());
		yield return StartCoroutine(disrespectShooter.LoadStuffs());
		
		yield return StartCoroutine(LoadEffects());
		yield return StartCoroutine(LoadSounds());
	}
	
	protected virtual IEnumerator LoadEffects()
	{
		if (fxOnState.spawn.name != string.Empty)
		{
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.spawn.name));
		}
		if (fxOnState.damage.name != string.Empty)
		{
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.damage.name));
		}
		if (fxOnState.die.name != string.Empty)
		{
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.die.name));
		}
		// Animation-event effects are loaded here so OnAnimationEffectEvent can play them by name
		// later.
		for (int i = 0; i < fxOnAnimation.Length; ++i)
		{
			if (fxOnAnimation[i].name != string.Empty)
			{
				yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnAnimation[i].name));
			}
		}
	}
	
	protected virtual IEnumerator LoadSounds()
	{
		if (sfxOnState.spawn != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.spawn));
		}
		if (sfxOnState.damage != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.damage));
		}
		if (sfxOnState.die != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.die));
		}
		for (int i = 0; i < sfxOnAnimation.Length; ++i)
		{
			if (sfxOnAnimation[i] != string.Empty)
			{
				yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[i]));
			}
		}
	}

	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		switch(playState)
		{
		case PlayManager.STATE.PLAY:
			StartOperation(false);
			break;
		// When a stage ends, a living enemy stops both shooters and its coroutines and is forced
		// to NONE. A dead one is left alone so its DIE sequence can finish.
		case PlayManager.STATE.CLEAR_STAGE:
		case PlayManager.STATE.GAME_OVER:
			if (!_isDie)
			{
				soundWaveShooter.Stop();
				disrespectShooter.Stop();
				StopAllCoroutines();
				SetState(STATE.NONE, true);
			}
			break;
		}
	}
	#endregion

	public override void StartOperation(bool isSpawn)
	{
		base.StartOperation(isSpawn);
		
		_damageDelivery.sender			= GlobalDefines.OBJECT_TYPE.Enemy;
		_damageDelivery.throwWhenDie	= false;
		_damageDelivery.instantDeath	= true;
		// Melee damage comes from the level table and kills the target outright, because
		// instantDeath is set.
		_damageDelivery.damage			= _tbLevel.meleePower;
		_damageDelivery.hpDamageRatio	= 0f;
		_damageDelivery.hitPos			= _transform.position;
		_damageDelivery.knockbackSpeed		= 0f;
		_damageDelivery.knockbackDistance	= 0f;
		_damageDelivery.ballBounceCount		= 0;
		_damageDelivery.ballKillCount		= 0;
		
		_projectileDeliverty.power			= _tbLevel.rangedPower;
		_projectileDeliverty.hpDamageRatio	= 0f;
		_projectileDeliverty.distance		= 0f;
		
		// Aims at the paddle once at start. DISRESPECT aims again each time it begins, passing
		// false.
		disrespectShooter.LookTarget(PlayManager.Instance.GetPaddle().GetTransform(), true);
		
		if (!isSpawn)
		{
			SetState(STATE.IDLE);
		}
		else
		{
			SetState(STATE.SPAWN);
		}
	}

	public override void FinishOperation()
	{
		soundWaveShooter.Stop();
		disrespectShooter.Stop();
		base.FinishOperation();
	}
	
	#region [State Functions]
	#region [SPAWN]
	protected virtual IEnumerator SPAWN_EnterState()
	{
		PlaySfx(sfxOnState.spawn);
		PlayFx(fxOnState.spawn);
		
		// SPAWN only plays its sound and effect, then moves straight on to IDLE.
		SetState(STATE.IDLE);
		
		yield break;
	}
	
	protected virtual void SPAWN_Update()
	{
		if (!IsUpdatable())
		{
			return;
		}
		CommonState_Update();
	}
	#endregion
	
	#region [IDLE]
	protected virtual IEnumerator IDLE_EnterState()
	{
		// IDLE keeps no state of its own and hands control to CHECK_STATE at once.
		SetState(STATE.CHECK_STATE);
		yield break;
	}
	
	protected virtual void IDLE_Update()
	{
		if (!IsUpdatable())
		{
			return;
		}
		CommonState_Update();
	}
	#endregion
	
	#region [CHECK_STATE]
	protected virtual IEnumerator CHECK_STATE_EnterState()
	{
		// The decision is applied straight away, so CHECK_STATE lasts no time.
		STATE destState = CheckState();
		SetState(destState);
		yield break;
	}
	#endregion
	
	#region [MOVE]
	protected virtual IEnumerator MOVE_EnterState()
	{
		// The destination keeps the current x and y, and only z is set to the line at -14.5.
		_destMovePos	= _transform.position;
		_destMovePos.z	= -14.5f;
		
		_animation.Play(aniClips.walk.name);
		
		yield break;
	}
	
	protected virtual void MOVE_Update()
	{
		if (!IsUpdatable())
		{
			return;
		}
		CommonState_Update();
		// The choice is re-checked every frame, so a target or a due skill interrupts walking.
		STATE destState = CheckState();
		if (destState != STATE.MOVE)
		{
			SetState(destState);
			return;
		}
		
		// x is copied from the current position each frame, so after a sideways change such as
		// Teleport the enemy moves only in y and z. With a MoveSpeed of 2 and a deltaTime of 0.02,
		// it moves 0.04 units per frame.
		_destMovePos.x = _transform.position.x;		
		_transform.position	= Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * MoveSpeed);
		if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
		{
			SetState(STATE.IDLE);
		}
		// Checked after the IDLE switch, so arriving at the line sets IDLE and still calls
		// GameOver in the same frame.
		if (_transform.position.z <= -14.5f)
		{
			PlayManager.Instance.GameOver();
			return;
		}
	}
	#endregion
	
	#region [DELAY_ATTACK]
	protected virtual IEnumerator DELAY_ATTACK_EnterState()
	{
		_updateStateTime	= 0f;
		yield break;
	}
	
	protected virtual void DELAY_ATTACK_Update()
	{
		if (!IsUpdatable())
		{
			return;
		}
		CommonState_Update();
		_updateStateTime += Time.deltaTime;
		// The comparison is strict, so ATTACK starts on the first frame after meleeAttackDelay
		// seconds have passed.
		if (_updateStateTime > meleeAttackDelay)
		{
			SetState(STATE.ATTACK);
		}
	}
	#endregion
	
	#region [ATTACK]
	// Animation Event: OnAnimationEvent_GiveAttackDamage
	protected virtual IEnumerator ATTACK_EnterState()
	{
		// Damage is not dealt here but by the GiveAttackDamage animation event. The timer only
		// decides when the clip has finished.
		_animation.Play(aniClips.attack.name);
		_updateStateTime	= 0f;
		
		yield break;
	}
	
	protected virtual void ATTACK_Update()
	{
		if (!IsUpdatable())
		{
			return;
		}
		CommonState_Update();
		_updateStateTime	+= Time.deltaTime;
		if (_updateStateTime > aniClips.attack.length)
		{
			SetState(STATE.CHECK_STATE);
		}
	}
	#endregion
	
	#region [READY_SOUNDWAVE]
	protected virtual IEnumerator READY_SOUNDWAVE_EnterState()
	{
		_animation.Play(aniClips.readySoundWave.name);
		_updateStateTime	= 0f;
		
		yield break;
	}
	
	protected virtual void READY_SOUNDWAVE_Update()
	{
		if (!IsUpdatable())
		{
			return;
		}
		CommonState_Update();
		_updateStateTime	+= Time.deltaTime;
		// Uses >= so the launch follows on the frame the ready clip ends.
		if (_updateStateTime >= aniClips.readySoundWave.length)
		{
			SetState(STATE.LAUNCH_SOUNDWAVE);
		}
	}
	#endregion
	
	#region [LAUNCH_SOUNDWAVE]
	// Animation Event: OnAnimationEvent_LaunchSoundWave
	protected virtual IEnumerator LAUNCH_SOUNDWAVE_EnterState()
	{
		// The projectile leaves when the LaunchSoundWave animation event fires during this clip.
		_animation.Play(aniClips.launchSoundWave.name);
		_updateStateTime	= 0f;
		
		yield break;
	}
	
	protected virtual void LAUNCH_SOUNDWAVE_Update()
	{
		if (!IsUpdatable())
		{
			return;
		}
		CommonState_Update();
		_updateStateTime	+= Time.deltaTime;
		if (_updateStateTime >= aniClips.launchSoundWave.length)
		{
			SetState(STATE.CHECK_STATE);
		}
	}
	#endregion
	
	#region [DISRESPECT]
	// Animation Event: OnAnimationEvent_LaunchDisrespect
	protected virtual IEnumerator DISRESPECT_EnterState()
	{
		_animation.Play(aniClips.disrespect.name);
		_updateStateTime	= 0f;
		// Aims at the paddle's current transform before the Disrespect animation event fires the
		// shot.
		disrespectShooter.LookTarget(PlayManager.Instance.GetPaddle().GetTransform(), false);
		yield break;
	}
	
	protected virtual void DISRESPECT_Update()
	{
		if (!IsUpdatable())
		{
			return;
		}
		CommonState_Update();
		_updateStateTime	+= Time.deltaTime;
		if (_updateStateTime >= aniClips.disrespect.length)
		{
			SetState(STATE.CHECK_STATE);
		}
	}
	#endregion
	
	#region [TAKE_DAMAGE]
	protected virtual IEnumerator TAKE_DAMAGE_EnterState()
	{
		PlaySfx(sfxOnState.damage);
		PlayFx(fxOnState.damage);
		// Reuses the damage clip, and the time spent here is set by that clip's length.
		_animation.Play(aniClips.damage.name);
		_updateStateTime	= 0f;
		
		yield break;
	}
	
	protected virtual void TAKE_DAMAGE_Update()
	{
		if (!IsUpdatable())
		{
			return;
		}
		CommonState_Update();
		_updateStateTime += Time.deltaTime;
		if (_updateStateTime > aniClips.damage.length)
		{
			SetState(STATE.CHECK_STATE);
		}
	}
	#endregion

	#region [KNOCKBACK]
	protected virtual IEnumerator KNOCKBACK_EnterState()
	{
		PlaySfx(sfxOnState.damage);
		PlayFx(fxOnState.damage);
		// The distance comes from TakeDamage, either from the incoming delivery or from the
		// front-hit settings.
		_destMovePos	= GetKnockbackDestPosition(_transform.position, _knockbackDistance);
		_animation.Play(aniClips.damage.name);
		yield break;
	}
	
	protected virtual void KNOCKBACK_Update()
	{
		if (!IsUpdatable())
		{
			return;
		}
		CommonState_Update();
		
		// x is held at the current value as in MOVE, and the enemy slides back at _knockbackSpeed
		// units per second until it reaches the target.
		_destMovePos.x = _transform.position.x;
		_transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * _knockbackSpeed);
		if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
		{
			SetState(STATE.CHECK_STATE);
		}
	}
	#endregion

	#region [STUN]
	protected virtual void STUN_Update()
	{
		if (!IsUpdatable())
		{
			return;
		}
		
		CommonState_Update();
		// STUN has no enter coroutine. It waits here until IsStun clears, then checks again for
		// its next state.
		if (!IsStun)
		{
			SetState(STATE.CHECK_STATE);
		}
	}
	#endregion
	
	#region [DIE]
	protected virtual IEnumerator DIE_EnterState()
	{
		// base.Die runs first, then the sound and effect play, and then a throw or the die clip is
		// awaited before FinishOperation stops the shooters.
		base.Die();

		PlaySfx(sfxOnState.die);
		PlayFx(fxOnState.die);
		
		// A throw requested by the killing blow comes first. Otherwise the die clip plays if there
		// is one, or the enemy is thrown with the current _throwDelivery.
		if (_throwDelivery.throwWhenDie)
		{
			yield return StartCoroutine(ThrowBlock(_throwDelivery));
		}
		else if (_aniStates.die != null)
		{
			yield return StateMachines.PlayAnimation(_aniStates.die);
		}
		else
		{
			yield return StartCoroutine(ThrowBlock(_throwDelivery));
		}
		FinishOperation();
	}
	#endregion
	
	#region [SELF_DESTRUCT]
	protected virtual IEnumerator SELF_DESTRUCT_EnterState()
	{
		base.Die();

		PlaySfx(sfxOnState.selfDestruct);
		PlayFx(fxOnState.selfDestruct);
		
		if (_aniStates.selfDestruct != null)
		{
			yield return StateMachines.PlayAnimation(_aniStates.selfDestruct);
		}
		else
		{
			// With no self-destruct clip, the enemy builds its own throw: DIE_THROW_DISTANCE
			// backward along -z over DIE_THROW_TIME, starting now.
			_throwDelivery.sender			= GlobalDefines.OBJECT_TYPE.Self;
			_throwDelivery.startPos			= _transform.position;
			_throwDelivery.finishPos		= _transform.position - Vector3.forward * GlobalDefines.DIE_THROW_DISTANCE;
			_throwDelivery.moveTime			= GlobalDefines.DIE_THROW_TIME;
			_throwDelivery.startTime		= Time.time;
			yield return StartCoroutine(ThrowBlock(_throwDelivery));
		}
		FinishOperation();
	}
	#endregion
	#endregion
	
	protected override void CommonState_Update()
	{
		if (!IsUpdatable())
		{
			return;
		}
		base.CommonState_Update();
		// The skill timer keeps running during attacks and damage reactions too, because every
		// update method calls this.
		_updateSkillTime	+= Time.deltaTime;
	}
	
	protected virtual STATE CheckState()
	{
		// Priority order: stun, then a melee target in range, then a due skill, and otherwise
		// MOVE.
		if (IsStun)
		{
			return STATE.STUN;
		}

		STATE destState	= STATE.MOVE;
		
		_trAttackTarget	= SearchTargetByBoxCast(_attackTargetTags, meleeAttackRange);
		if (_trAttackTarget != null)
		{
			destState	= STATE.DELAY_ATTACK;
		}
		else if (_updateSkillTime >= skillCycle)
		{
			// Random.Range with int arguments excludes the upper bound, so the result is 0 or 1
			// and each skill has an even chance.
			int percent = Random.Range(0, 2);
			if (percent == 0)
			{
				destState	= STATE.READY_SOUNDWAVE;
			}
			else
			{
				destState	= STATE.DISRESPECT;
			}
			
			_updateSkillTime	= 0f;
		}
		return destState;
	}
	
	#region [Common Functions]
	public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
	{
		// Hits after death are ignored and the current hp is returned unchanged.
		if (_isDie)
		{
			return _hp;
		}
		_hp = base.TakeDamage(damageDelivery);
		if (_hp > 0)
		{
			if (damageDelivery.knockbackDistance > 0)
			{
				_knockbackDistance	= damageDelivery.knockbackDistance;
				_knockbackSpeed		= damageDelivery.knockbackSpeed;
				SetState(STATE.KNOCKBACK);
			}
			else if (_collider.bounds.min.x <= damageDelivery.hitPos.x && damageDelivery.hitPos.x <= _collider.bounds.max.x
				&& damageDelivery.hitPos.z < _collider.bounds.min.z)
			{
				_knockbackDistance	= knockbackDistanceByFrontDamage;
				_knockbackSpeed		= knockbackSpeedByFrontDamage;
				SetState(STATE.KNOCKBACK);
			}
			else
			{
				SetState(STATE.TAKE_DAMAGE);
			}
		}
		else
		{
			// Forced, so it takes effect even if the enemy is already in a different state.
			SetState(STATE.DIE, true);
		}
		return _hp;
	}
	
	public override void SelfDestruct()
	{
		// Forced, matching how DIE is entered from TakeDamage.
		SetState(STATE.SELF_DESTRUCT, true);
	}

	public override void Teleport(Vector3 position)
	{
		base.Teleport(position);
		// Keeps the move destination on the new x so MOVE and KNOCKBACK don't pull back to the old
		// one.
		_destMovePos.x	= position.x;
	}
	#endregion
	
	#region [Animation Event]
	private void OnAnimationEvent_GiveAttackDamage()
	{
		if (!IsUpdatable())
		{
			return;
		}
		// The target is checked again when the event fires, so a target that has left melee range
		// takes no damage. DontRequireReceiver lets a target that has no TakeDamage ignore the
		// message.
		if (_trAttackTarget != null && IsTargetByBoxCast(_trAttackTarget, meleeAttackRange))
		{
			_trAttackTarget.SendMessage("TakeDamage", _damageDelivery, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void OnAnimationEvent_LaunchSoundWave()
	{
		if (!IsUpdatable())
		{
			return;
		}
		// The delivery is set again before every launch, so the shot carries the rangedPower set
		// in StartOperation.
		soundWaveShooter.SetProjectileDelivery(GlobalDefines.OBJECT_TYPE.Enemy, _projectileDeliverty);
		soundWaveShooter.Launch(true);
	}
	
	private void OnAnimationEvent_LaunchDisrespect()
	{
		if (!IsUpdatable())
		{
			return;
		}
		disrespectShooter.SetProjectileDelivery(GlobalDefines.OBJECT_TYPE.Enemy, _projectileDeliverty);
		disrespectShooter.Launch(true);
	}
	
	private void OnAnimationEffectEvent(string effectName)
	{
		for (int i = 0; i < fxOnAnimation.Length; ++i)
		{
			// The first entry whose name matches is played, at its own transform when it has one
			// and at the enemy's position otherwise.
			if (fxOnAnimation[i].name == effectName)
			{
				EffectManager.Instance.Play(fxOnAnimation[i].name, fxOnAnimation[i].transform != null ? fxOnAnimation[i].transform.position : _transform.position);
				return;
			}
		}
		Debug.LogWarning("Can't find effect: " + effectName);
	}
	
	private void OnAnimationSoundEvent(string soundName)
	{
		for (int i = 0; i < sfxOnAnimation.Length; ++i)
		{
			// The first matching name is played, and if none matches a warning is logged.
			if (sfxOnAnimation[i] == soundName)
			{
				SoundManager.Instance.PlayOneShot(sfxOnAnimation[i]);
				return;
			}
		}
		Debug.LogWarning("Can't find sound: " + soundName);
	}
	#endregion
}
