/*
 * Runs a melee guard enemy that walks toward negative z, attacks targets it finds nearby, and
 * every skillCycle seconds either summons blocks or casts a quake skill. OnAwake resolves the
 * animation states from the configured clips, Init queues the summoned block IDs for preloading,
 * and LoadStuffs loads the base assets, then the effects, then the sounds, one after another. A
 * change of play state starts the machine at IDLE or SPAWN, or stops it on stage clear or game
 * over. CHECK_STATE is the hub: CheckState picks stun, a delayed attack, a skill or movement, and
 * the timed states return there once their clip length has passed. TakeDamage and SelfDestruct
 * interrupt the machine from outside, and animation events apply melee damage, fire the quake
 * skill and play effects and sounds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyGuard : Enemy
{
	/// <summary>
	/// Clips assigned in the inspector. OnAwake reads the name of every clip here except die and
	/// selfDestruct without a null check, so those seven clips must be set.
	/// </summary>
	[System.Serializable]
	public class AnimationClips
	{
		public AnimationClip idle;
		public AnimationClip walk;
		public AnimationClip attack;
		public AnimationClip readySummon;
		public AnimationClip summon;
		public AnimationClip quake;
		public AnimationClip damage;
		public AnimationClip die;
		public AnimationClip selfDestruct;
	}

	/// <summary>
	/// Runtime animation states looked up by clip name. die and selfDestruct stay null when their
	/// clip is unset, and DIE and SELF_DESTRUCT then fall back to a thrown-block exit.
	/// </summary>
	[System.Serializable]
	public class AnimationStates
	{
		public AnimationState idle;
		public AnimationState walk;
		public AnimationState attack;
		public AnimationState readySummon;
		public AnimationState summon;
		public AnimationState quake;
		public AnimationState damage;
		public AnimationState die;
		public AnimationState selfDestruct;
	}

	/// <summary>
	/// An entry whose name is the empty string is skipped by LoadEffects.
	/// </summary>
	[System.Serializable]
	public class EffectOnState
	{
		public GlobalDefines.EffectInformation spawn;
		public GlobalDefines.EffectInformation summon;
		public GlobalDefines.EffectInformation damage;
		public GlobalDefines.EffectInformation die;
		public GlobalDefines.EffectInformation selfDestruct;
	}

	[System.Serializable]
	public class SoundOnState
	{
		public string spawn;
		public string damage;
		public string die;
		public string selfDestruct;
	}

	/// <summary>
	/// NONE is the state set on awake and after the stage ends while the guard is alive.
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
		READY_SUMMON,
		SUMMON,
		QUAKE,
		TAKE_DAMAGE,
		KNOCKBACK,
		STUN,
		DIE,
		SELF_DESTRUCT
	}

	[Header("[Setting State Action]")]
	public float skillCycle;
	/// <summary>
	/// Advanced only in CommonState_Update and reset only when CheckState chooses a skill.
	/// </summary>
	protected float _updateSkillTime;
	/// <summary>
	/// Used by TakeDamage when a frontal hit carries no knockback of its own.
	/// </summary>
	public float knockbackDistanceByFrontDamage;
	public float knockbackSpeedByFrontDamage;
	public float minSpawnZPosition;	// 소환된 몬스터 위치
	public float maxSpawnZPosition;	// 소환된 몬스터 위치
	public Transform[] trSpawnPositions;	// 소환된 몬스터 위치
	public float spawnRadius;	// 소환된 몬스터 위치간 반경
	/// <summary>
	/// Preloaded in Init and passed to SummonEnemy when SUMMON starts.
	/// </summary>
	public int[] summonedBlockIDs;
	public int skillQuakeID;

	[Header("[Setting Animation State]")]
	public AnimationClips aniClips;
	protected AnimationStates _aniStates;

	[Header("[Setting Effect]")]
	public EffectOnState fxOnState;
	/// <summary>
	/// Looked up by name in OnAnimationEffectEvent; a null transform means the effect plays at the
	/// guard's position.
	/// </summary>
	public GlobalDefines.EffectInformation[] fxOnAnimation;

	[Header("[Setting Sound]")]
	public SoundOnState sfxOnState;
	public string[] sfxOnAnimation;

	/// <summary>
	/// Tags that the box cast in CheckState treats as melee targets.
	/// </summary>
	protected readonly string[] _attackTargetTags = new string[] {"PADDLE", "DEFENDER", "PROP", "ENEMY"};

	#region Initialize
	protected override void OnAwake()
	{
		base.OnAwake();

		_aniStates = new AnimationStates();

		// Indexing by clip name requires each clip to be present on the defaultAnimation
		// component.
		_aniStates.idle = defaultAnimation[aniClips.idle.name];
		_aniStates.walk = defaultAnimation[aniClips.walk.name];
		_aniStates.attack = defaultAnimation[aniClips.attack.name];
		_aniStates.readySummon = defaultAnimation[aniClips.readySummon.name];
		_aniStates.summon = defaultAnimation[aniClips.summon.name];
		_aniStates.quake = defaultAnimation[aniClips.quake.name];
		_aniStates.damage = defaultAnimation[aniClips.damage.name];
		// The die clip is taken from dieAnimation when that component exists, otherwise from
		// defaultAnimation.
		if (aniClips.die != null)
		{
			if (dieAnimation != null)
				_aniStates.die = dieAnimation[aniClips.die.name];
			else
				_aniStates.die = defaultAnimation[aniClips.die.name];
		}

		if (aniClips.selfDestruct != null)
		{
			if (dieAnimation != null)
				_aniStates.selfDestruct = dieAnimation[aniClips.selfDestruct.name];
			else
				_aniStates.selfDestruct = defaultAnimation[aniClips.selfDestruct.name];
		}

		CurrentState = STATE.NONE;
	}

	public override void Init(TableBlock.Data tbBlock)
	{
		base.Init(tbBlock);

		// Skips preloading when the guard has no summons configured.
		if (summonedBlockIDs != null && summonedBlockIDs.Length > 0)
		{
			SingletonGameObject<BlockManager>.Instance.AddPreloadBlocks(summonedBlockIDs);
		}
	}

	public override IEnumerator LoadStuffs()
	{
		// Each loader finishes before the next one starts.
		yield return StartCoroutine(base.LoadStuffs());
		yield return StartCoroutine(LoadEffects());
		yield return StartCoroutine(LoadSounds());
	}

	protected virtual IEnumerator LoadEffects()
	{
		if (fxOnState.spawn.name != string.Empty)
		{
			yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.spawn.name));
		}
		if (fxOnState.summon.name != string.Empty)
		{
			yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.summon.name));
		}
		if (fxOnState.damage.name != string.Empty)
		{
			yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.damage.name));
		}
		if (fxOnState.die.name != string.Empty)
		{
			yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.die.name));
		}
		for (int i = 0; i < fxOnAnimation.Length; ++i)
		{
			if (fxOnAnimation[i].name != string.Empty)
			{
				yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnAnimation[i].name));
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
		// Entering PLAY starts the machine without spawning, so it goes straight to IDLE with no
		// spawn sound or effect.
		if (playState == PlayManager.STATE.PLAY)
		{
			StartOperation(false);
		}
		else if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
		{
			// A dead guard is left alone so that its die coroutine can still reach
			// FinishOperation.
			if (_isDie == false)
			{
				StopAllCoroutines();
				SetState(STATE.NONE, true);
			}
		}
	}

	public override void StartOperation(bool isSpawn)
	{
		base.StartOperation(isSpawn);

		if (isSpawn == false)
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
	#endregion Initialize

	#region State Function
	#region Default
	protected virtual IEnumerator SPAWN_EnterState()
	{
		// SPAWN only plays its sound and effect, then hands over to IDLE on entry.
		PlaySfx(sfxOnState.spawn);
		PlayFx(fxOnState.spawn);

		SetState(STATE.IDLE);
		yield break;
	}

	protected virtual void SPAWN_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();
	}

	protected virtual IEnumerator IDLE_EnterState()
	{
		SetState(STATE.CHECK_STATE);
		yield break;
	}

	protected virtual void IDLE_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();
	}

	protected virtual IEnumerator CHECK_STATE_EnterState()
	{
		STATE state = CheckState();
		SetState(state);
		yield break;
	}

	protected virtual IEnumerator MOVE_EnterState()
	{
		// The target keeps the current x and y and sets z to the game-over line, so the walk runs
		// along z only.
		_destMovePos = _transform.position;
		_destMovePos.z = -14.5f;

		_animation.Play(aniClips.walk.name);
		yield break;
	}

	protected virtual void MOVE_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();

		// 상태 갱신
		STATE state = CheckState();
		// CheckState runs every frame, so a target coming into range, stun or a ready skill stops
		// the walk at once.
		if (state != STATE.MOVE)//동시에 하지 않음
		{
			SetState(state);
			return;
		}

		_destMovePos.x = _transform.position.x;	// 현재 x 위치 유지, x 위치가 같으면 넉백하지 않는 걸로 체크하기에
		// MoveTowards never overshoots. For example, with MoveSpeed 2 and a 0.02 s frame the guard
		// moves at most 0.04 units per frame.
		_transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * MoveSpeed);
		if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
		{
			SetState(STATE.IDLE);
		}

		// Reaching the z line ends the whole game, not just this enemy's turn.
		if (_transform.position.z <= -14.5f)
		{
			PlayManager.Instance.GameOver();
			return;
		}
	}

	protected virtual IEnumerator DELAY_ATTACK_EnterState()
	{
		_updateStateTime = 0.0f;
		yield break;
	}

	protected virtual void DELAY_ATTACK_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();

		_updateStateTime += Time.deltaTime;
		// Because the check is strict, the guard waits slightly longer than meleeAttackDelay
		// before attacking.
		if (_updateStateTime > meleeAttackDelay)
		{
			SetState(STATE.ATTACK);
		}
	}

	protected virtual IEnumerator ATTACK_EnterState()
	{
		// The damage itself is applied by OnAnimationEvent_GiveAttackDamage at the frame the clip
		// marks.
		_animation.Play(aniClips.attack.name);
		_updateStateTime = 0.0f;
		yield break;
	}

	protected virtual void ATTACK_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();

		_updateStateTime += Time.deltaTime;
		// After one full attack clip the guard re-checks, so it attacks again while a target stays
		// in range.
		if (_updateStateTime > aniClips.attack.length)
		{
			SetState(STATE.CHECK_STATE);
		}
	}

	protected virtual IEnumerator READY_SUMMON_EnterState()
	{
		_animation.Play(aniClips.readySummon.name);
		_updateStateTime = 0f;
		yield break;
	}

	protected virtual void READY_SUMMON_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();

		_updateStateTime += Time.deltaTime;
		if (_updateStateTime >= aniClips.readySummon.length)
		{
			SetState(STATE.SUMMON);
		}
	}

	protected virtual IEnumerator SUMMON_EnterState()
	{
		PlayFx(fxOnState.summon);
		_animation.Play(aniClips.summon.name);
		_updateStateTime = 0.0f;

		// Blocks are summoned once on entry, at the start of the summon clip rather than at its
		// end.
		SummonEnemy(trSpawnPositions, summonedBlockIDs, minSpawnZPosition, maxSpawnZPosition, spawnRadius);
		yield break;
	}

	protected virtual void SUMMON_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();

		_updateStateTime += Time.deltaTime;
		if (_updateStateTime >= aniClips.summon.length)
		{
			SetState(STATE.CHECK_STATE);
		}
	}

	protected virtual IEnumerator QUAKE_EnterState()
	{
		// The quake skill is fired by OnAnimationEvent_Quake during this clip, not here.
		_animation.Play(aniClips.quake.name);

		_updateStateTime = 0;
		yield break;
	}

	protected virtual void QUAKE_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();

		_updateStateTime += Time.deltaTime;
		if (_updateStateTime >= aniClips.quake.length)
		{
			SetState(STATE.CHECK_STATE);
		}
	}

	protected virtual IEnumerator TAKE_DAMAGE_EnterState()
	{
		PlaySfx(sfxOnState.damage);
		PlayFx(fxOnState.damage);
		_animation.Play(aniClips.damage.name);
		_updateStateTime = 0.0f;
		yield break;
	}

	protected virtual void TAKE_DAMAGE_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();

		_updateStateTime += Time.deltaTime;
		if (_updateStateTime > aniClips.damage.length)
		{
			SetState(STATE.CHECK_STATE);
		}
	}

	protected virtual IEnumerator KNOCKBACK_EnterState()
	{
		PlaySfx(sfxOnState.damage);
		PlayFx(fxOnState.damage);

		// The destination is computed from the knockback distance that TakeDamage stored just
		// before switching state.
		_destMovePos = GetKnockbackDestPosition(_transform.position, _knockbackDistance);
		
		_animation.Play(aniClips.damage.name);
		yield break;
	}

	protected virtual void KNOCKBACK_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();

		_destMovePos.x = _transform.position.x;	// 현재 x 위치 유지, x 위치가 같으면 넉백하지 않는 걸로 체크하기에
		_transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * _knockbackSpeed);
		if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
		{
			// Knockback ends when the guard reaches the destination, and control then returns to
			// the hub.
			SetState(STATE.CHECK_STATE);
		}
	}

	/// <summary>
	/// STUN has no enter step. It holds until IsStun clears, with the skill timer still advancing.
	/// </summary>
	protected virtual void STUN_Update()
	{
		if (IsUpdatable() == false)
			return;

		CommonState_Update();

		if (IsStun == false)
		{
			SetState(STATE.CHECK_STATE);
		}
	}

	protected virtual IEnumerator DIE_EnterState()
	{
		// base.Die runs before the sound and effect, at the start of the death sequence.
		base.Die();
		PlaySfx(sfxOnState.die);
		PlayFx(fxOnState.die);

		// The throw flag in the stored delivery wins. Without it the die animation plays, and
		// without a die state the block is thrown anyway.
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

		// FinishOperation runs only after the animation or throw coroutine has completed.
		FinishOperation();
	}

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
			// Builds a delivery that throws the guard back along -z by DIE_THROW_DISTANCE over
			// DIE_THROW_TIME, starting now.
			_throwDelivery.sender = GlobalDefines.OBJECT_TYPE.Self;
			_throwDelivery.startPos = _transform.position;
			_throwDelivery.finishPos = _transform.position + (-Vector3.forward * GlobalDefines.DIE_THROW_DISTANCE);
			_throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
			_throwDelivery.startTime = Time.time;
			yield return StartCoroutine(ThrowBlock(_throwDelivery));
		}

		FinishOperation();
	}
	#endregion Default
	#endregion State Function

	protected override void CommonState_Update()
	{
		if (IsUpdatable() == false)
			return;

		base.CommonState_Update();

		// The skill timer counts only updatable frames, so time in which IsUpdatable is false does
		// not bring a skill closer.
		_updateSkillTime += Time.deltaTime;
	}

	protected virtual STATE CheckState()
	{
		// Stun takes priority over every other choice.
		if (IsStun)
		{
			return STATE.STUN;
		}
		else
		{
			STATE nextState = STATE.MOVE;

			// A melee target takes priority over skills. The target found here is kept for the
			// attack damage event.
			_trAttackTarget = SearchTargetByBoxCast(_attackTargetTags, meleeAttackRange);	// 근거리 타겟이 있는지 검사
			if (_trAttackTarget != null)
			{
				nextState = STATE.DELAY_ATTACK;
			}
			else if (_updateSkillTime >= skillCycle)
			{
				// The integer Random.Range excludes its upper bound, so rand is 0 or 1 and each
				// skill has an even chance.
				int rand = Random.Range(0, 2);
				if (rand == 0)
					nextState = STATE.READY_SUMMON;
				else
					nextState = STATE.QUAKE;

				// While targets keep the guard attacking, the timer keeps running. For example,
				// with skillCycle 5 and 8 seconds spent fighting, a skill is chosen on the first
				// check with no target.
				_updateSkillTime = 0f;
			}

			return nextState;
		}
	}

	public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
	{
		// Hits after death are ignored and the current HP is returned unchanged.
		if (_isDie)
			return _hp;

		_hp = base.TakeDamage(damageDelivery);
		if (_hp > 0.0f)
		{
			// Knockback carried by the delivery takes precedence over the frontal-hit rule.
			if (damageDelivery.knockbackDistance > 0f)
			{
				_knockbackDistance = damageDelivery.knockbackDistance;
				_knockbackSpeed = damageDelivery.knockbackSpeed;
				SetState(STATE.KNOCKBACK);
			}
			else
			{
				// This is a frontal hit, within the collider's x span and in front of its min z.
				// With bounds x -1..1 and min z 5, a hit at (0.5, 0, 4) knocks back, while one at
				// (2, 0, 4) only plays damage.
				if ((_collider.bounds.min.x <= damageDelivery.hitPos.x) && (damageDelivery.hitPos.x <= _collider.bounds.max.x)
					&& (damageDelivery.hitPos.z < _collider.bounds.min.z))
				{
					_knockbackDistance = knockbackDistanceByFrontDamage;
					_knockbackSpeed = knockbackSpeedByFrontDamage;
					SetState(STATE.KNOCKBACK);
				}
				else
				{
					SetState(STATE.TAKE_DAMAGE);
				}
			}
		}
		else
		{
			// HP at or below zero sends the guard to DIE.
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

		// Keeps the stored move destination on the new x.
		_destMovePos.x = position.x;
	}

	#region Animation event
	void OnAnimationEvent_GiveAttackDamage()
	{
		if (IsUpdatable() == false)
			return;

		// Re-checks range at the hit frame, because the target may have left since CheckState
		// found it.
		if (_trAttackTarget != null && IsTargetByBoxCast(_trAttackTarget, meleeAttackRange))
		{
			GlobalDefines.DamageDelivery damageDelivery;
			damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Enemy;
			damageDelivery.throwWhenDie = false;
			// The melee hit is marked as instant death, with damage taken from the level table's
			// melee power.
			damageDelivery.instantDeath = true;
			damageDelivery.damage = _tbLevel.meleePower;
			damageDelivery.hpDamageRatio = 0.0f;
			damageDelivery.hitPos = _transform.position;
			damageDelivery.knockbackSpeed = 0.0f;
			damageDelivery.knockbackDistance = 0.0f;
			damageDelivery.ballBounceCount = 0;
			damageDelivery.ballKillCount = 0;
			// DontRequireReceiver means a target without a TakeDamage handler is skipped silently.
			_trAttackTarget.SendMessage("TakeDamage", damageDelivery, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnAnimationEvent_Quake()
	{
		if (IsUpdatable() == false)
			return;

		SingletonGameObject<SkillManager>.Instance.PlaySkill(GlobalDefines.OBJECT_TYPE.Enemy, _transform, skillQuakeID, _tbLevel.level);
	}

	void OnAnimationEffectEvent(string effectName)
	{
		// The first entry whose name matches is played; no match only logs a warning.
		for (int i = 0; i < fxOnAnimation.Length; ++i)
		{
			if (fxOnAnimation[i].name == effectName)
			{
				SingletonGameObject<EffectManager>.Instance.Play(fxOnAnimation[i].name, (fxOnAnimation[i].transform != null) ? fxOnAnimation[i].transform.position : _transform.position);
				return;
			}
		}
		Debug.LogWarning("Can't find effect: " + effectName);
	}

	void OnAnimationSoundEvent(string soundName)
	{
		// Plays the first matching sound name once; no match only logs a warning.
		for (int i = 0; i < sfxOnAnimation.Length; ++i)
		{
			if (sfxOnAnimation[i] == soundName)
			{
				SoundManager.Instance.PlayOneShot(sfxOnAnimation[i]);
				return;
			}
		}
		Debug.LogWarning("Can't find sound: " + soundName);
	}
	#endregion Animation event
}
