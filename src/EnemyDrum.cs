/*
 * Runs a drum-shaped enemy as a state machine in which each STATE value is driven by a matching
 * NAME_EnterState coroutine and/or NAME_Update method, with SetState switching between them. It
 * idles, then rolls dice in CHECK_STATE to either step forward, charge a roll that explodes on
 * contact, or idle again. Damage, knockback, stun and death interrupt that loop through TakeDamage
 * and SelfDestruct. OnAwake must resolve animation states and LoadStuffs must preload every named
 * effect and sound before play starts. Animation events fire the melee hit, effects and sounds by
 * name.
 */
using UnityEngine;
using System.Collections;

public class EnemyDrum : Enemy
{
	[System.Serializable]
	public class AnimationClips
	{
		/// <summary>
		/// At least one idle clip is required, because IDLE_EnterState indexes a random entry of
		/// this array.
		/// </summary>
		public AnimationClip[]	idles;
		public AnimationClip 	walk;
		public AnimationClip 	readyRoll;
		public AnimationClip 	roll;
		public AnimationClip 	damage;
		public AnimationClip 	explode;
		public AnimationClip 	die;
		public AnimationClip 	selfDestruct;
	}
	
	[System.Serializable]
	public class AnimationStates
	{
		public AnimationState[]	idles;
		public AnimationState 	walk;
		public AnimationState 	readyRoll;
		public AnimationState 	roll;
		public AnimationState 	damage;
		public AnimationState 	explode;
		public AnimationState 	die;
		public AnimationState 	selfDestruct;
	}
	
	[System.Serializable]
	public class EffectOnState
	{
		public GlobalDefines.EffectInformation spawn;
		public GlobalDefines.EffectInformation damage;
		public GlobalDefines.EffectInformation explode;
		public GlobalDefines.EffectInformation die;
		public GlobalDefines.EffectInformation selfDestruct;
	}
	
	[System.Serializable]
	public class SoundOnState
	{
		public string spawn;
		public string damage;
		public string explode;
		public string die;
		public string selfDestruct;
	}
	
	public enum STATE
	{
		NONE = 0,
		SPAWN,
		IDLE,
		CHECK_STATE,
		MOVE,
		READY_ROLL,
		ROLL,
		TAKE_DAMAGE,
		KNOCKBACK,
		STUN,
		EXPLODE,
		DIE,
		SELF_DESTRUCT,
	}
	
	public float		readyRollDuration;
	public float		rollSpeed;
	
	[Header("[Setting Animation State]")]
	public AnimationClips		aniClips;
	/// <summary>
	/// Built in OnAwake from the clip names. Explode, die and selfDestruct stay null when their
	/// clip is unset, and their enter states then take a fallback path.
	/// </summary>
	protected AnimationStates	_aniStates;
	
	[Header("[Setting Effect]")]
	public EffectOnState			fxOnState;
	/// <summary>
	/// Looked up by name from animation events in OnAnimationEffectEvent. The first entry whose
	/// name matches is used.
	/// </summary>
	public GlobalDefines.EffectInformation[]	fxOnAnimation;
	
	[Header("[Setting Sound]")]
	public SoundOnState			sfxOnState;
	public string[]				sfxOnAnimation;
	
	[Header("[Setting State Action]")]
	public float				idleCycle = 3f;
	/// <summary>
	/// The two probabilities are stacked thresholds against a 1–99 roll: with 30 and 30, rolls 1–29
	/// move and 30–59 may roll.
	/// </summary>
	public int					probabilityMoving = 30;
	public int					probabilityRolling = 30;
	public float				moveRange = 0.5f;
	public float				splashRadius = 1.5f;
	protected float RollSpeed
	{
		get
		{
			float increasPercent = _buffManager.GetBuffValue(Buff.TYPE.IncreaseMoveSpeed);
			float decreasePercent = _buffManager.GetBuffValue(Buff.TYPE.DecreaseMoveSpeed);
			// The buff percentages are fractions of the base speed, e.g. rollSpeed 4 with +0.25
			// and −0.1 gives 4 + 1 − 0.4 = 4.6.
			return rollSpeed + (rollSpeed * increasPercent) - (rollSpeed * decreasePercent);
		}
		set
		{
			this.rollSpeed = value;
		}
	}
	/// <summary>
	/// Tags that stop a walk and trigger the explosion of a roll when found within
	/// meleeAttackRange.
	/// </summary>
	protected readonly string[]	_stopMovingTags = new string[] { "PADDLE", "DEFENDER", "PROP" };
	/// <summary>
	/// Only props block the decision to start rolling; CHECK_STATE searches for them over a long
	/// range.
	/// </summary>
	protected readonly string[]	_stopRollingTags = new string[] { "PROP" };
	
	protected override void OnAwake()
	{
		base.OnAwake();
		
		_aniStates = new AnimationStates();
		
		_aniStates.idles = new AnimationState[aniClips.idles.Length];
		for(int i=0; i<aniClips.idles.Length; i++)
		{
			_aniStates.idles[i] = defaultAnimation[aniClips.idles[i].name];
		}
		
		_aniStates.walk = defaultAnimation[aniClips.walk.name];
		
		_aniStates.readyRoll = defaultAnimation[aniClips.readyRoll.name];
		
		_aniStates.roll = defaultAnimation[aniClips.roll.name];
		
		_aniStates.damage = defaultAnimation[aniClips.damage.name];
		
		// Death-type clips are read from dieAnimation when that component exists, otherwise from
		// defaultAnimation.
		if(aniClips.explode != null)
		{
			if(dieAnimation != null)
			{
				_aniStates.explode = dieAnimation[aniClips.explode.name];
			}
			else
			{
				_aniStates.explode = defaultAnimation[aniClips.explode.name];
			}
		}
		
		if(aniClips.die != null)
		{
			if(dieAnimation != null)
			{
				_aniStates.die = dieAnimation[aniClips.die.name];
			}
			else
			{
				_aniStates.die = defaultAnimation[aniClips.die.name];
			}
		}
		
		if(aniClips.selfDestruct != null)
		{
			if(dieAnimation != null)
			{
				_aniStates.selfDestruct = dieAnimation[aniClips.selfDestruct.name];
			}
			else
			{
				_aniStates.selfDestruct = defaultAnimation[aniClips.selfDestruct.name];
			}
		}
		
		// Starts inert; OnChangePlayState or StartOperation moves the enemy out of NONE.
		SetState(STATE.NONE, true);
	}
	
	public override IEnumerator LoadStuffs()
	{
		// Loading runs in sequence, so base assets finish before effects, and effects before
		// sounds.
		yield return StartCoroutine(base.LoadStuffs());
		
		// Load Effects
		yield return StartCoroutine(LoadEffects());
		
		// Load Sounds
		yield return StartCoroutine(LoadSounds());
	}
	
	protected virtual IEnumerator LoadEffects()
	{
		// Only non-empty names are loaded; each load is awaited before the next one starts.
		if(fxOnState.spawn.name != string.Empty)
		{
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.spawn.name));
		}
		
		if(fxOnState.damage.name != string.Empty)
		{
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.damage.name));
		}
		
		if(fxOnState.explode.name != string.Empty)
		{
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.explode.name));
		}
		
		if(fxOnState.die.name != string.Empty)
		{
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.die.name));
		}
		
		for(int i=0; i<fxOnAnimation.Length; i++)
		{
			if(fxOnAnimation[i].name != string.Empty)
			{
				yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnAnimation[i].name));
			}
		}
	}
	
	protected virtual IEnumerator LoadSounds()
	{
		if(sfxOnState.spawn != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.spawn));
		}
		
		if(sfxOnState.damage != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.damage));
		}
		
		if(sfxOnState.explode != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.explode));
		}
		
		if(sfxOnState.die != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.die));
		}
		
		for(int i=0; i<sfxOnAnimation.Length; i++)
		{
			if(sfxOnAnimation[i] != string.Empty)
			{
				yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[i]));
			}
		}
	}
	
	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		if(playState == PlayManager.STATE.PLAY)
		{
			StartOperation(false);
		}
		else if(playState == PlayManager.STATE.CLEAR_STAGE || 
				playState == PlayManager.STATE.GAME_OVER)
		{
			// An enemy already dying keeps its coroutines so its death sequence can finish; any
			// other enemy is stopped and frozen in NONE.
			if(!_isDie)
			{
				StopAllCoroutines();
				SetState(STATE.NONE, true);
			}
		}
	}
	
	public override void StartOperation(bool isSpawn)
	{
		base.StartOperation(isSpawn);
		
		if(!isSpawn)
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
		base.FinishOperation();
	}
	
	protected virtual IEnumerator SPAWN_EnterState()
	{
		PlaySfx(sfxOnState.spawn);
		PlayFx(fxOnState.spawn);
		
		// Spawn effects are one-shot and control passes straight to IDLE.
		SetState(STATE.IDLE);
		
		yield break;
	}
	
	protected virtual void SPAWN_Update()
	{
		if(!IsUpdatable())
			return;
		
		CommonState_Update();
	}
	
	protected virtual IEnumerator IDLE_EnterState()
	{
		int randValue = Random.Range(0, aniClips.idles.Length);
		// Picks one idle clip uniformly from the configured list.
		_animation.Play(aniClips.idles[randValue].name);
		
		// Reset so the idle timer counts from zero on every entry.
		_updateStateTime = 0f;
		
		yield break;
	}
	
	protected virtual void IDLE_Update()
	{
		if(!IsUpdatable())
			return;
		
		CommonState_Update();
		
		_updateStateTime += Time.deltaTime;
		if(_updateStateTime >= idleCycle)
		{
			SetState(STATE.CHECK_STATE);
			return;
		}
	}
	
	protected virtual IEnumerator CHECK_STATE_EnterState()
	{
		// A stun pending when the decision is made takes priority over every random choice.
		if(IsStun)
		{
			SetState(STATE.STUN);
			yield break;
		}
		
		// 움직일수 있는 조건을 검사하고..
		Transform tr = SearchTargetByBoxCast(_stopRollingTags, 29);
		
		// Random.Range with integers excludes the upper bound, so the roll is 1–99.
		int randValue = Random.Range(1, 100);
		if(randValue < probabilityMoving)
		{
			SetState(STATE.MOVE);
		}
		else if(tr == null && _transform.position.z > -11f && 
			   	randValue < (probabilityMoving + probabilityRolling))
		{
			SetState(STATE.READY_ROLL);
		}
		else
		{
			SetState(STATE.IDLE);
		}
	}
	
	protected virtual IEnumerator MOVE_EnterState()
	{
		// Setting dest move position
		_destMovePos = _transform.position;
		// Each walk is a single step toward lower z, e.g. from z −5 with moveRange 0.5 to −5.5.
		_destMovePos.z -= moveRange;
		
		_animation.Play(aniClips.walk.name);
		
		yield break;
	}
	
	protected virtual void MOVE_Update()
	{
		if(!IsUpdatable())
			return;
		
		CommonState_Update();
		
		// 멈출수 있는 조건을 검사하고..
		Transform tr = SearchTargetByBoxCast(_stopMovingTags, meleeAttackRange);
		// Reaching a paddle, defender or prop cuts the step short.
		if(tr != null)
		{
			SetState(STATE.IDLE);
			return;
		}
		
		_transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * MoveSpeed);
		// Arriving at the step target ends the walk and restarts the idle cycle.
		if(UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
		{
			SetState(STATE.IDLE);
			return;
		}
		
		// 위치가 -14.5f 보다 큰지 검사하고..
		if(_transform.position.z <= -14.5f)
		{
			// 게임 오버
			PlayManager.Instance.GameOver();
			return;
		}
	}
	
	protected virtual IEnumerator READY_ROLL_EnterState()
	{
		_animation.Play(aniClips.readyRoll.name);
		
		// The timer is reused here to wind up for readyRollDuration seconds before rolling.
		_updateStateTime = 0f;
		
		yield break;
	}
	
	protected virtual void READY_ROLL_Update()
	{
		if(!IsUpdatable())
			return;
		
		CommonState_Update();
		
		_updateStateTime += Time.deltaTime;
		if(_updateStateTime >= readyRollDuration)
		{
			SetState(STATE.ROLL);
			return;
		}
	}
	
	protected virtual IEnumerator ROLL_EnterState()
	{
		// Setting dest move position
		_destMovePos = _transform.position;
		// The roll target keeps x and y and only sets z, so the drum rolls straight to −11 unless
		// something stops it.
		_destMovePos.z = -11f;
		
		_animation.Play(aniClips.roll.name);
		
		yield break;
	}
	
	protected virtual void ROLL_Update()
	{
		if(!IsUpdatable())
			return;
		
		CommonState_Update();
		
		// 멈출수 있는 조건을 검사하고..
		Transform tr = SearchTargetByBoxCast(_stopMovingTags, meleeAttackRange);
		// Contact and arrival both end in the explosion, so a roll never returns to idle by
		// itself.
		if(tr != null)
		{
			SetState(STATE.EXPLODE, true);
			return;
		}
		
		// Uses the buffed RollSpeed instead of the walk MoveSpeed.
		_transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * RollSpeed);
		if(UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
		{
			// State를 폭발로 변경 시키고..
			SetState(STATE.EXPLODE, true);
			return;
		}
		
		// 위치가 -14.5f 보다 큰지 검사하고..
		if(_transform.position.z <= -14.5f)
		{
			// 게임 오버
			PlayManager.Instance.GameOver();
			return;
		}
	}
	
	protected virtual IEnumerator TAKE_DAMAGE_EnterState()
	{
		PlaySfx(sfxOnState.damage);
		PlayFx(fxOnState.damage);
		
		_animation.Play(aniClips.damage.name);
		
		_updateStateTime = 0f;
		
		yield break;
	}
	
	protected virtual void TAKE_DAMAGE_Update()
	{
		if(!IsUpdatable())
			return;
		
		CommonState_Update();
		
		_updateStateTime += Time.deltaTime;
		// Stays in this state until the damage clip has played in full, then decides again.
		if(_updateStateTime <= aniClips.damage.length)
			return;
		
		SetState(STATE.CHECK_STATE);
	}
	
	protected virtual IEnumerator KNOCKBACK_EnterState()
	{
		PlaySfx(sfxOnState.damage);
		PlayFx(fxOnState.damage);
		
		// Distance and speed were stored by TakeDamage just before it switched to this state.
		_destMovePos = GetKnockbackDestPosition(_transform.position, _knockbackDistance);
		
		_animation.Play(aniClips.damage.name);
		
		yield break;
	}
	
	protected virtual void KNOCKBACK_Update()
	{
		if(!IsUpdatable())
			return;
		
		CommonState_Update();
		
		// 넉백의 경우 위치를 고정.
		_destMovePos.x = _transform.position.x;
		
		// Movement stops once the pinned destination is reached, then control returns to
		// CHECK_STATE.
		_transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * _knockbackSpeed);
		if(UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
		{
			SetState(STATE.CHECK_STATE);
		}
	}
	
	protected virtual void STUN_Update()
	{
		if(!IsUpdatable())
			return;
		
		CommonState_Update();
		
		// Waits each frame until the stun ends.
		if(IsStun)
			return;
		
		SetState(STATE.CHECK_STATE);
	}
	
	protected virtual IEnumerator EXPLODE_EnterState()
	{
		// 공격이 끝나면 이 적을 죽인다.
		Die();
		
		// 효과 재생
		PlaySfx(sfxOnState.explode);
		PlayFx(fxOnState.explode);
		
		// 자폭 공격처리
		Collider[] hitColliders = Physics.OverlapSphere(_transform.position, splashRadius);
		for(int i=0; i<hitColliders.Length; i++)
		{
			// Skips colliders on the enemy side, so the blast only damages the opposing side.
			if(!UtilFunctions.IsOtherSideCollider(GlobalDefines.OBJECT_TYPE.Enemy, hitColliders[i], false))
				continue;
			
			GlobalDefines.DamageDelivery dd;
			dd.sender = GlobalDefines.OBJECT_TYPE.Enemy;
			dd.throwWhenDie = false;
			dd.instantDeath = false;
			// The splash uses the same melee power as a normal hit, with no knockback and no
			// hp-ratio damage.
			dd.damage = _tbLevel.meleePower;
			dd.hpDamageRatio = 0f;
			dd.hitPos = _transform.position;
			dd.knockbackSpeed = 0f;
			dd.knockbackDistance = 0f;
			dd.ballBounceCount = 0;
			dd.ballKillCount = 0;
				
			hitColliders[i].gameObject.SendMessage("TakeDamage", dd, SendMessageOptions.DontRequireReceiver);
		}
		
		// 애니메이션이 있다면 재생.. 없으면 종료.
		if(_aniStates.explode != null)
		{
			// FinishOperation waits until the explode animation has played; without it, the enemy
			// finishes at once.
			yield return StateMachines.PlayAnimation(_aniStates.explode);
			
			FinishOperation();
		}
		else
		{
			FinishOperation();
		}
	}
	
	protected virtual IEnumerator DIE_EnterState()
	{
		// 공격이 끝나면 이 적을 죽인다.
		Die();
		
		PlaySfx(sfxOnState.die);
		PlayFx(fxOnState.die);
		
		// A killing hit from the paddle always throws the body, even when a die animation exists.
		// A die animation is used otherwise, and the throw is the last fallback.
		if(_throwDelivery.sender == GlobalDefines.OBJECT_TYPE.Paddle)
		{
			yield return StartCoroutine(ThrowBlock(_throwDelivery));
		}
		else if(_aniStates.die != null)
		{
			yield return StateMachines.PlayAnimation(_aniStates.die);
		}
		else
		{
			yield return StartCoroutine(ThrowBlock(_throwDelivery));
		}
		
		FinishOperation();
	}
	
	protected virtual IEnumerator SELF_DESTRUCT_EnterState()
	{
		// 공격이 끝나면 이 적을 죽인다.
		Die();
		
		PlaySfx(sfxOnState.selfDestruct);
		PlayFx(fxOnState.selfDestruct);
		
		if(_aniStates.selfDestruct != null)
		{
			yield return StateMachines.PlayAnimation(_aniStates.selfDestruct);
		}
		else
		{
			// With no self-destruct clip, the throw data is built here: the body moves
			// DIE_THROW_DISTANCE along −forward over DIE_THROW_TIME, starting now.
			_throwDelivery.sender = GlobalDefines.OBJECT_TYPE.Self;
			_throwDelivery.startPos = _transform.position;
			_throwDelivery.finishPos = _transform.position - (Vector3.forward * GlobalDefines.DIE_THROW_DISTANCE);
			_throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
			_throwDelivery.startTime = Time.time;
			
			yield return StartCoroutine(ThrowBlock(_throwDelivery));
		}
		
		FinishOperation();
	}
	
	protected override void CommonState_Update()
	{
		if(!IsUpdatable())
			return;
		
		base.CommonState_Update();
	}
	
	public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
	{
		// Once dead, further hits change nothing and only report the current hp.
		if(_isDie)
			return this._hp;
	
		_hp = base.TakeDamage(damageDelivery);
		
		if(base._hp > 0f)
		{
			// A positive knockback distance takes precedence over the plain damage reaction.
			if(damageDelivery.knockbackDistance > 0f)
			{
				_knockbackDistance = damageDelivery.knockbackDistance;
				_knockbackSpeed = damageDelivery.knockbackSpeed;
				SetState(STATE.KNOCKBACK);
			}
			else
			{
				SetState(STATE.TAKE_DAMAGE);
			}
		}
		else
		{
			SetState(STATE.DIE, true);
		}
		
		return _hp;
	}
	
	public override void SelfDestruct()
	{
		SetState(STATE.SELF_DESTRUCT, true);
	}
	
	public override void Teleport(Vector3 position)
	{
		base.Teleport(position);
		
		// Resetting the destination stops any move or knockback in progress from pulling the enemy
		// back toward its old target.
		_destMovePos = position;
		
		// A roll is cancelled, because its fixed z target no longer relates to the new position.
		if((STATE)CurrentState == STATE.ROLL)
		{
			SetState(STATE.IDLE);	
		}
	}
	
	private void OnAnimationEvent_GiveAttackDamage()
	{
		if(!IsUpdatable())
			return;
		
		// 타겟이 있고 타겟이 일정거리내에 있있다면 공격..
		if(_trAttackTarget != null)
		{
			// The hit lands only if the target is still within melee range at the moment the
			// animation event fires.
			if(IsTargetByBoxCast(_trAttackTarget, meleeAttackRange))
			{
				GlobalDefines.DamageDelivery dd;
				dd.sender = GlobalDefines.OBJECT_TYPE.Enemy;
				dd.throwWhenDie = false;
				dd.instantDeath = false;
				dd.damage = _tbLevel.meleePower;
				dd.hpDamageRatio = 0f;
				dd.hitPos = _transform.position;
				dd.knockbackSpeed = 0f;
				dd.knockbackDistance = 0f;
				dd.ballBounceCount = 0;
				dd.ballKillCount = 0;
				
				_trAttackTarget.SendMessage("TakeDamage", dd, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	// Use by animation event functions
	private void OnAnimationEffectEvent(string effectName)
	{
		for(int i=0; i<fxOnAnimation.Length; i++)
		{
			if(fxOnAnimation[i].name == effectName)
			{
				// Spawns the effect at the entry's own transform when one is set, otherwise at the
				// enemy's position.
				EffectManager.Instance.Play(fxOnAnimation[i].name, fxOnAnimation[i].transform != null ? fxOnAnimation[i].transform.position : _transform.position);
				return;
			}
		}
		
		Debug.LogWarning("Can't find effect: " + effectName);
	}
	
	// Use by animation event functions
	private void OnAnimationSoundEvent(string soundName)
	{
		// Only names listed in sfxOnAnimation can play, which matches the set LoadSounds
		// preloaded.
		for(int i=0; i<sfxOnAnimation.Length; i++)
		{
			if(sfxOnAnimation[i] == soundName)
			{
				SoundManager.Instance.PlayOneShot(sfxOnAnimation[i]);
				return;
			}
		}
		
		Debug.LogWarning("Can't find sound: " + soundName);
	}
}
