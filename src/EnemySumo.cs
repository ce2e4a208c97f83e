/*
 * Runs a melee enemy as a state machine: it walks along z toward a fixed line, strikes targets
 * found by a box cast, and at intervals uses one of two skills, a spirit volley or a burst of
 * floor projectiles. CheckState is the hub that every non-terminal path returns to; it picks stun,
 * attack, a skill or movement and resets the skill timers when a skill is chosen. Each STATE value
 * has matching <STATE>_EnterState and <STATE>_Update methods; most set a timer on entry and leave
 * once it passes the clip length. The damage, spirit launches and projectile spawns happen in
 * animation event handlers, so they depend on the fields CheckState and StartOperation set:
 * _trAttackTarget, _damageDelivery and _projectileDeliverty. TakeDamage, SelfDestruct and
 * play-state changes interrupt from outside by forcing KNOCKBACK, TAKE_DAMAGE, DIE, SELF_DESTRUCT
 * or NONE.
 */
using UnityEngine;
using System.Collections;

public class EnemySumo : Enemy
{
    public enum STATE
    {
        NONE,
        SPAWN,
        IDLE,

        CHECK_STATE, MOVE,
        DELAY_ATTACK, ATTACK,

        READY_SPIRITS, LAUNCH_SPIRITS,
        FLIP_FLOOR,

        TAKE_DAMAGE,
        KNOCKBACK,
        STUN,

        DIE, SELF_DESTRUCT
    }

	//==========================================================
	// Inspector Variables
	//==========================================================
    #region [Inspector Variables]
    [Header("[Setting EnemySumo]")]
	public Shooter spiritsShooter;
    /// <summary>
    /// Filled in StartOperation and sent as-is to the melee target by
    /// OnAnimationEvent_GiveAttackDamage.
    /// </summary>
    protected GlobalDefines.DamageDelivery _damageDelivery;
    /// <summary>
    /// Carries rangedPower; the same value is handed to spiritsShooter and to every flip-floor
    /// projectile.
    /// </summary>
    protected GlobalDefines.ProjectileDelivery _projectileDeliverty;

    [Header("[Setting State Action]")]
	public float skillCycle;
	/// <summary>
	/// Grows in CommonState_Update every updatable frame; CheckState compares it with skillCycle
	/// and zeros it when a skill is picked.
	/// </summary>
	protected float _updateSkillTime;

    public string flipFloorProjectileName = string.Empty;
    /// <summary>
    /// Serves two roles: the pool size preloaded in LoadProjectile and the number of FLIP_FLOOR
    /// passes per skill use.
    /// </summary>
    public int flipFloorCountAtOnce = 6;
    /// <summary>
    /// Counted up by OnAnimationEvent_LaunchFlipFloor and zeroed by CheckState, so each skill use
    /// starts from zero.
    /// </summary>
    protected int _updateflipFloorCount;

	/// <summary>
	/// Used only when a hit carries no knockback of its own but lands on the front face of the
	/// collider.
	/// </summary>
	public float knockbackDistanceByFrontDamage;
	public float knockbackSpeedByFrontDamage;

    [Header("[Setting Animation State]")]
	public AnimationClips aniClips;
	/// <summary>
	/// Runtime animation states resolved from aniClips in OnAwake.
	/// </summary>
	protected AnimationStates _aniStates;

    [Header("[Setting Effect]")]
    public ParticleSystem fxReadySpirits;
    public ParticleSystem fxFlipFloorLeft;
    public ParticleSystem fxFlipFloorRight;

    public EffectOnState fxOnState;
    public GlobalDefines.EffectInformation[] fxOnAnimation;

    [Header("[Setting Sound]")]
    public SoundOnState sfxOnState;
    public string[] sfxOnAnimation;
    #endregion // Inspector Variables
	//==========================================================

    protected readonly string[] _attackTargetTags = { "PADDLE", "DEFENDER", "PROP", "ENEMY", };

    protected override void OnAwake()
    {
        base.OnAwake();

		_aniStates = new AnimationStates();

		// The clips from idle to damage are looked up by name without a null check, so each must
		// be assigned; die and selfDestruct are optional and guarded below.
		_aniStates.idle = defaultAnimation[aniClips.idle.name];
        _aniStates.walk = defaultAnimation[aniClips.walk.name];

		_aniStates.attack = defaultAnimation[aniClips.attack.name];
		_aniStates.readySpirits = defaultAnimation[aniClips.readySpirits.name];
		_aniStates.launchSpirits = defaultAnimation[aniClips.launchSpirits.name];
		_aniStates.flipFloor = defaultAnimation[aniClips.flipFloor.name];

		_aniStates.damage = defaultAnimation[aniClips.damage.name];
		// The die and self-destruct states come from the dieAnimation component when one exists,
		// otherwise from defaultAnimation.
		if (aniClips.die != null)
		{
			if (dieAnimation != null)
                _aniStates.die = dieAnimation[aniClips.die.name];
			else // default animation
                _aniStates.die = defaultAnimation[aniClips.die.name];
		}
		if (aniClips.selfDestruct != null)
		{
			if (dieAnimation != null)
                _aniStates.selfDestruct = dieAnimation[aniClips.selfDestruct.name];
			else // default animation
                _aniStates.selfDestruct = defaultAnimation[aniClips.selfDestruct.name];
		}

        // Stays in NONE until StartOperation picks SPAWN or IDLE.
        CurrentState = STATE.NONE;
    }
		
	public override IEnumerator LoadStuffs()
    {
        // Each loader is awaited in turn, base first, then the shooter, the flip-floor pool,
        // effects and sounds.
        yield return StartCoroutine(base.LoadStuffs());

        yield return StartCoroutine(spiritsShooter.LoadStuffs());
        yield return StartCoroutine(LoadProjectile());
        yield return StartCoroutine(LoadEffects());
        yield return StartCoroutine(LoadSounds());
    }

    public virtual IEnumerator LoadProjectile()
	{
		// An empty name skips preloading; otherwise the pool gets flipFloorCountAtOnce
		// projectiles, one per launch event in a single skill use.
		if (flipFloorProjectileName != string.Empty)
            yield return StartCoroutine(SingletonGameObject<ProjectileManager>.Instance.LoadProjectile(flipFloorProjectileName, flipFloorCountAtOnce));
	}

	/// <summary>
	/// Preloads each non-empty effect name from the state slots and the animation list, one after
	/// another; empty names are skipped.
	/// </summary>
	protected virtual IEnumerator LoadEffects()
	{
        // OnState
        if (fxOnState.spawn.name != string.Empty)
            yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.spawn.name));
        
        if (fxOnState.damage.name != string.Empty)
			yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.damage.name));

        if (fxOnState.die.name != string.Empty)
			yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.die.name));

        // OnAnimation
        for (int i = 0; i < fxOnAnimation.Length; i++)
		{
			if (fxOnAnimation[i].name != string.Empty)
                yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnAnimation[i].name));
		}
	}

	/// <summary>
	/// Same pattern as LoadEffects for sound clip names: empty strings are skipped and each load
	/// finishes before the next starts.
	/// </summary>
	protected virtual IEnumerator LoadSounds()
	{
        // OnState
		if (sfxOnState.spawn != string.Empty)
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.spawn));

		if (sfxOnState.damage != string.Empty)
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.damage));

		if (sfxOnState.die != string.Empty)
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.die));

        // OnAnimation
		for (int i = 0; i < sfxOnAnimation.Length; i++)
		{
			if (sfxOnAnimation[i] != string.Empty)
				yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[i]));
		}
	}

	/// <summary>
	/// PLAY restarts without the spawn step, going straight to IDLE; clearing or losing stops the
	/// shooter and all coroutines and forces NONE, except while dying so the death sequence can
	/// finish.
	/// </summary>
	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
        switch (playState)
        {
            case PlayManager.STATE.PLAY:
                StartOperation(false);
                break;
            case PlayManager.STATE.CLEAR_STAGE:
            case PlayManager.STATE.GAME_OVER:
                if (!_isDie)
                {
                    spiritsShooter.Stop();

                    // Ends any running enter coroutine, such as a pending state chain, before the
                    // forced switch to NONE.
                    StopAllCoroutines();
                    SetState(STATE.NONE, true);
                }
                break;
        }
	}
    
	public override void StartOperation(bool isSpawn = true)
	{
        base.StartOperation(isSpawn);

        //=====================================================
        // 1. DamageDelivery 세팅
        _damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Enemy;
        _damageDelivery.throwWhenDie = false;
        _damageDelivery.instantDeath = true;
        // Melee damage comes from the level table's meleePower.
        _damageDelivery.damage = _tbLevel.meleePower;
        _damageDelivery.hpDamageRatio = 0.0f; // always give the fixed damage
        _damageDelivery.hitPos = _transform.position;
        _damageDelivery.knockbackSpeed = 0.0f;
        _damageDelivery.knockbackDistance = 0.0f;
        _damageDelivery.ballBounceCount = 0;
        _damageDelivery.ballKillCount = 0;

        // 2. ProjectileDelivery 세팅
        _projectileDeliverty.power = _tbLevel.rangedPower;
        _projectileDeliverty.hpDamageRatio = 0.0f; // always give the fixed damage
        _projectileDeliverty.distance = 0.0f;
        // The shooter receives the ranged delivery once per operation, before any LAUNCH_SPIRITS
        // event can fire.
        spiritsShooter.SetProjectileDelivery(GlobalDefines.OBJECT_TYPE.Enemy, _projectileDeliverty);
        
        // Clears the charge effect in case an earlier run left it playing mid-READY_SPIRITS.
        if (fxReadySpirits)
            fxReadySpirits.Stop();
        
        //======================================================
        // OtherSetting
        if (!isSpawn)
        {
            // 2. 상태 세팅
            SetState(STATE.IDLE, false);
        }
        // 2. 상태 세팅
        else
        {
            SetState(STATE.SPAWN, false);
        }
	}

	public override void FinishOperation()
	{
        // The shooter is stopped before base cleanup so no spirits launch after the enemy is
        // finished.
        spiritsShooter.Stop();

        base.FinishOperation();
	}

	//============================================================
	// SPAWN State
	//============================================================
	protected virtual IEnumerator SPAWN_EnterState()
    {
		PlaySfx(sfxOnState.spawn);
        PlayFx(fxOnState.spawn);

        // SPAWN only plays its sound and effect and moves on; IDLE does the same into CHECK_STATE,
        // so a spawn chains SPAWN, IDLE, CHECK_STATE and then whatever CheckState picks.
        SetState(STATE.IDLE);
        yield break;
    }

    protected virtual void SPAWN_Update()
    {
        if (!IsUpdatable()) return;
        CommonState_Update();
	}
		
	//============================================================
	// IDLE State
	//============================================================
	protected virtual IEnumerator IDLE_EnterState()
    {
        SetState(STATE.CHECK_STATE);
        yield break;
    }

    protected virtual void IDLE_Update()
    {
        if (!IsUpdatable()) return;
        CommonState_Update();
	}

	//============================================================
	// CHECK_STATE State
	//============================================================
	protected virtual IEnumerator CHECK_STATE_EnterState()
	{
		// CHECK_STATE has no update method; it resolves in its enter step.
		var nextState = CheckState();

        SetState(nextState);
        yield break;
	}

	//============================================================
	// MOVE State
	//============================================================
	protected virtual IEnumerator MOVE_EnterState()
    {
        // The destination keeps the current x and y and only sets z to the fixed line at -14.5.
        _destMovePos = _transform.position;
        _destMovePos.z = -14.5f;

		_animation.Play(aniClips.walk.name);
        yield break;
    }

    protected virtual void MOVE_Update()
    {
        if (!IsUpdatable()) return;
        CommonState_Update();

		// CheckState runs every frame while walking, so a target in range, a stun or a ready skill
		// interrupts the walk; picking a skill also resets the skill timers as a side effect.
		var nextState = CheckState();
        if (nextState != STATE.MOVE)
        {
            SetState(nextState);
            return;
        }

        // Pins x to the current x so movement happens only along z, even after Teleport changes x.
        _destMovePos.x = _transform.position.x;

		// Step per frame is deltaTime times MoveSpeed; with MoveSpeed 2 and a 0.02 s frame the
		// enemy advances 0.04 units toward z = -14.5.
		_transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * MoveSpeed);

		if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
            SetState(STATE.IDLE);

        // Reaching the line at z = -14.5 ends the game; in that frame IDLE has already been
        // requested above, so both happen together.
        if (_transform.position.z <= -14.5f)
        {
            PlayManager.Instance.GameOver();
            return;
        }
    }

	//============================================================
	// DELAY_ATTACK State
	//============================================================
	protected virtual IEnumerator DELAY_ATTACK_EnterState()
	{
		// The wait uses a strict greater-than against meleeAttackDelay, so a delay of 0 still
		// lasts one frame.
		_updateStateTime = 0.0f;
		yield break;
	}

    protected virtual void DELAY_ATTACK_Update()
    {
        if (!IsUpdatable()) return;
        CommonState_Update();
		
		_updateStateTime += Time.deltaTime;
		if (_updateStateTime > meleeAttackDelay)
            SetState(STATE.ATTACK);
	}

	//============================================================
	// ATTACK State
	//============================================================
	protected virtual IEnumerator ATTACK_EnterState()
    {
		// The hit is dealt by OnAnimationEvent_GiveAttackDamage during this clip; the state only
		// waits out the clip length before re-checking.
		_animation.Play(aniClips.attack.name);
		_updateStateTime = 0.0f;
		yield break;
    }

    protected virtual void ATTACK_Update()
    {
        if (!IsUpdatable()) return;
        CommonState_Update();

		_updateStateTime += Time.deltaTime;
		if (_updateStateTime > aniClips.attack.length)
            SetState(STATE.CHECK_STATE);
    }

	//============================================================
	// READY_SPIRITS State
	//============================================================
	protected virtual IEnumerator READY_SPIRITS_EnterState()
	{
		// The charge effect plays for the clip's length and is stopped on the frame the timer
		// reaches it.
		if (fxReadySpirits)
			fxReadySpirits.Play();

		_animation.Play(aniClips.readySpirits.name);
		_updateStateTime = 0.0f;
		yield break;
	}

    protected virtual void READY_SPIRITS_Update()
    {
        if (!IsUpdatable()) return;
        CommonState_Update();

		_updateStateTime += Time.deltaTime;
		if (_updateStateTime >= aniClips.readySpirits.length)
		{
			if (fxReadySpirits)
				fxReadySpirits.Stop();

            SetState(STATE.LAUNCH_SPIRITS);
		}
    }

	//============================================================
	// LAUNCH_SPIRITS State
	//============================================================
	protected virtual IEnumerator LAUNCH_SPIRITS_EnterState()
	{
		// The spirits are fired by OnAnimationEvent_LaunchSpirits from this clip; the state itself
		// only times the clip.
		_animation.Play(aniClips.launchSpirits.name);
		_updateStateTime = 0.0f;
		yield break;
	}

    protected virtual void LAUNCH_SPIRITS_Update()
    {
        if (!IsUpdatable()) return;
        CommonState_Update();

		_updateStateTime += Time.deltaTime;
		if (_updateStateTime >= aniClips.launchSpirits.length)
            SetState(STATE.CHECK_STATE);
    }

	//============================================================
	// FLIP_FLOOR State
	//============================================================
	protected virtual IEnumerator FLIP_FLOOR_EnterState()
    {
        _animation.Play(aniClips.flipFloor.name);
        _updateStateTime = 0.0f;
        yield break;
    }

    protected virtual void FLIP_FLOOR_Update()
    {
        if (!IsUpdatable()) return;
        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        if (_updateStateTime >= aniClips.flipFloor.length)
        {
			// Repeats FLIP_FLOOR until the launch event has fired flipFloorCountAtOnce times; with
			// the default 6 and one event per clip, the clip plays six times before CHECK_STATE.
			if (_updateflipFloorCount < flipFloorCountAtOnce)
				SetState(STATE.FLIP_FLOOR);
			else
                SetState(STATE.CHECK_STATE);
        }
    }

	//============================================================
	// TAKE_DAMAGE State
	//============================================================
	protected virtual IEnumerator TAKE_DAMAGE_EnterState()
    {
		// Hit reaction with no movement; it lasts slightly more than the damage clip because of
		// the strict comparison.
		PlaySfx(sfxOnState.damage);
        PlayFx(fxOnState.damage);

		_animation.Play(aniClips.damage.name);

		_updateStateTime = 0.0f;
		yield break;
    }

    protected virtual void TAKE_DAMAGE_Update()
    {
        if (!IsUpdatable()) return;
        CommonState_Update();

		_updateStateTime += Time.deltaTime;
		if (_updateStateTime > aniClips.damage.length)
            SetState(STATE.CHECK_STATE);
    }

	//============================================================
	// KNOCKBACK State
	//============================================================
	protected virtual IEnumerator KNOCKBACK_EnterState()
    {
		// The knockback distance and speed were set by TakeDamage before this state was requested.
		PlaySfx(sfxOnState.damage);
        PlayFx(fxOnState.damage);

        // 넉백하고 나아갈 거리
        _destMovePos = GetKnockbackDestPosition(_transform.position, _knockbackDistance);

		_animation.Play(aniClips.damage.name);
		yield break;
    }

    protected virtual void KNOCKBACK_Update()
    {
        if (!IsUpdatable()) return;
        CommonState_Update();

        // x is pinned so the push-back changes only y and z.
        _destMovePos.x = _transform.position.x;

		// Advances by deltaTime times _knockbackSpeed per frame; a speed of zero leaves the
		// position unchanged.
		_transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * _knockbackSpeed);

		if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
            SetState(STATE.CHECK_STATE);
    }

	//============================================================
	// STUN State
	//============================================================
	protected virtual void STUN_Update()
    {
        // STUN has no enter step; it polls IsStun every frame and returns to CHECK_STATE once it
        // clears.
        if (!IsUpdatable()) return;
        CommonState_Update();

        if (!IsStun)
            SetState(STATE.CHECK_STATE);
	}

	//============================================================
	// DIE State
	//============================================================
	protected virtual IEnumerator DIE_EnterState()
    {
        // Death order: base bookkeeping, sound and effect, then a throw if requested, otherwise
        // the die animation, otherwise a throw anyway, then FinishOperation.
        base.Die();

        PlaySfx(sfxOnState.die);
        PlayFx(fxOnState.die);

		if (_throwDelivery.throwWhenDie)
            yield return StartCoroutine(ThrowBlock(_throwDelivery));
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

	//============================================================
	// SELF_DESTRUCT State
	//============================================================
	protected virtual IEnumerator SELF_DESTRUCT_EnterState()
	{
		base.Die();

        PlaySfx(sfxOnState.selfDestruct);
        PlayFx(fxOnState.selfDestruct);
        
        // Without a self-destruct animation, a throw is built from the current position backward
        // along z by DIE_THROW_DISTANCE over DIE_THROW_TIME, timed from now.
        if (_aniStates.selfDestruct != null)
		{
            yield return StateMachines.PlayAnimation(_aniStates.selfDestruct);
		}
		else
		{
			_throwDelivery.sender = GlobalDefines.OBJECT_TYPE.Self;
			_throwDelivery.startPos = _transform.position;
			_throwDelivery.finishPos = _transform.position - (Vector3.forward * GlobalDefines.DIE_THROW_DISTANCE);
			_throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
			_throwDelivery.startTime = Time.time;

            yield return StartCoroutine(ThrowBlock(_throwDelivery));
		}
        
		FinishOperation();
	}

	//============================================================
    // Utility Methods
	//============================================================
	protected override void CommonState_Update()
	{
        // The skill timer advances only in states whose update calls this and only while
        // updatable, so stuns and pauses count if STUN_Update runs but not when IsUpdatable is
        // false.
        if (!IsUpdatable())
            return;

        base.CommonState_Update();

		_updateSkillTime += Time.deltaTime;
	}

	protected virtual STATE CheckState()
	{
        // Stun wins over every other choice and leaves the skill timers untouched.
        if (IsStun)
            return STATE.STUN;
		
		var nextState = STATE.MOVE;

		// The found target is kept for the attack animation event, which checks it again before
		// dealing damage.
		_trAttackTarget = SearchTargetByBoxCast(_attackTargetTags, meleeAttackRange);
		if (_trAttackTarget != null)
			nextState = STATE.DELAY_ATTACK;
		else if (_updateSkillTime >= skillCycle)
		{
            // Random.Range with integers excludes the upper bound, so the value is 0 or 1 and each
            // skill has an even chance.
            int randValue = Random.Range(0, 2); // 0~1
			if (randValue == 0)
                nextState = STATE.READY_SPIRITS;
			else
				nextState = STATE.FLIP_FLOOR;

			// A skill is considered only when no melee target is in range; picking one restarts
			// the skill cycle and the flip-floor count.
			_updateSkillTime = 0.0f;
			_updateflipFloorCount = 0;
		}
		
		return nextState;
	}

	//============================================================
	// Event Public Methods
	//============================================================
    public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
	{
		// A dead enemy ignores further hits and returns its current hp.
		if (_isDie) return _hp;

		// The base class applies the damage; the result decides which state follows.
		_hp = base.TakeDamage(damageDelivery);

		if (_hp > 0) // 살아 있음
		{
			// 밀어내기 거리가 0보다 크면 밀어낸다.
			if (damageDelivery.knockbackDistance > 0.0f)
			{
				// 밀어내기를 위해 설정한다.
				_knockbackDistance = damageDelivery.knockbackDistance;
				_knockbackSpeed = damageDelivery.knockbackSpeed;
				
				SetState(STATE.KNOCKBACK);
			}
			else
			{
                // A hit counts as frontal when its x lies within the collider's x extent and its z
                // is below the collider's min z; with bounds x from -1 to 1, min z 3 and a hit at
                // x 0.5, z 2, the enemy is knocked back by the front-damage values.
                if (_collider.bounds.min.x <= damageDelivery.hitPos.x 
					&& damageDelivery.hitPos.x <= _collider.bounds.max.x
					&& damageDelivery.hitPos.z < _collider.bounds.min.z)	// Front
				{
					_knockbackDistance = knockbackDistanceByFrontDamage;
					_knockbackSpeed = knockbackSpeedByFrontDamage;
					
					SetState(STATE.KNOCKBACK);
				}
				else
					SetState(STATE.TAKE_DAMAGE);
			}
		}
		else
		{
			// Death is forced so it replaces any state, including one in progress.
			SetState(STATE.DIE, true);
		}
		
		return _hp;
	}

    public override void SelfDestruct()
    {
        // Forced like DIE so it overrides any running state.
        SetState(STATE.SELF_DESTRUCT, true);
    }
		
	public override void Teleport(Vector3 position)
	{
		base.Teleport(position);
		
		// MOVE State 에서 타겟 위치로 움직여햐 하는데,
		// Teleport 각 위치가 다를수 있기 때문에 Teleport 된 타겟 위치를 재설정해준다.
        _destMovePos.x = position.x;
	}

	//============================================================
	// Animation Event Methods
	//============================================================
	private void OnAnimationEvent_GiveAttackDamage()
	{
        // Animation events still fire when the enemy is not updatable, so each handler checks
        // first.
        if (!IsUpdatable()) return;

		// The target is checked against the melee range again at the moment of impact; SendMessage
		// with DontRequireReceiver does nothing if the target has no TakeDamage.
		if (_trAttackTarget != null && IsTargetByBoxCast(_trAttackTarget, meleeAttackRange))
			_trAttackTarget.SendMessage("TakeDamage", _damageDelivery, SendMessageOptions.DontRequireReceiver);
	}

	private void OnAnimationEvent_LaunchSpirits()
	{
        if (!IsUpdatable()) return;
        spiritsShooter.Launch(true);
	}

	private void OnAnimationEvent_LaunchFlipFloor()
	{
        if (!IsUpdatable()) return;

		_updateflipFloorCount++;

		// Each projectile lands at a random field x, y 0 and z -11.
		var targetPos = new Vector3(UtilFunctions.GetRandomFieldXPosition(0.0f), 0.0f, -11.0f);

		// The pooled object is cast to ProjectileTimeBomb, so flipFloorProjectileName must name a
		// pool of that type.
		var projectile = (ProjectileTimeBomb)SingletonGameObject<ProjectileManager>.Instance.GetInactiveProjectile(flipFloorProjectileName);
		projectile.StartOperation(GlobalDefines.OBJECT_TYPE.Enemy, targetPos, Quaternion.identity, _projectileDeliverty);
	}

	private void OnAnimationEffectEvent(string effectName)
	{
		// The two flip-floor names drive particle systems on this object and are matched before
		// the general list.
		if (effectName == "FlipFloorLeft")
		{
			if (fxFlipFloorLeft != null)
				fxFlipFloorLeft.Play();
			return;
		}
		else if (effectName == "FlipFloorRight")
		{
			if (fxFlipFloorRight != null)
				fxFlipFloorRight.Play();
			return;
		}

		// The first entry with the same name wins; it plays at its own transform if set, otherwise
		// at the enemy's position.
		for (int i = 0; i < fxOnAnimation.Length; i++)
		{
			// 같은 이름이 있는지 체크
			if (fxOnAnimation[i].name == effectName)
			{
				var effectPos = fxOnAnimation[i].transform != null 
					? fxOnAnimation[i].transform.position 
						: _transform.position;

				SingletonGameObject<EffectManager>.Instance.Play(fxOnAnimation[i].name, effectPos);
				return;
			}
		}

		// Reached only when no name matched.
		Debug.LogWarning("Can't find effect: " + effectName);
	}

	private void OnAnimationSoundEvent(string soundName)
	{
		// 같은 이름을 가진 사운드를 플레이한다.
		for (int i = 0; i < sfxOnAnimation.Length; i++)
		{
            // 같은 이름이 있는지 체크
            if (sfxOnAnimation[i] == soundName)
			{                
                // The first matching name is played once; duplicates later in the array are never
                // reached.
                SoundManager.Instance.PlayOneShot(sfxOnAnimation[i]);
				return;
			}
		}
        
		Debug.LogWarning("Can't find sound: " + soundName);
	}

	//============================================================
	// Inner Class
	//============================================================
	#region [Inner Class]
	[System.Serializable]
	public class AnimationClips
	{
		public AnimationClip idle;
		public AnimationClip walk;
		public AnimationClip attack;
		public AnimationClip readySpirits;
		public AnimationClip launchSpirits;
		public AnimationClip flipFloor;
		public AnimationClip damage;
		public AnimationClip die;
		public AnimationClip selfDestruct;
	}

	/// <summary>
	/// Filled in OnAwake from the clips above; die and selfDestruct stay null when their clips are
	/// not set, which decides the death paths.
	/// </summary>
	[System.Serializable]
	public class AnimationStates
	{
		public AnimationState idle;
		public AnimationState walk;
		public AnimationState attack;
		public AnimationState readySpirits;
		public AnimationState launchSpirits;
		public AnimationState flipFloor;
		public AnimationState damage;
        public AnimationState die;
		public AnimationState selfDestruct;
	}

	/// <summary>
	/// Effects keyed by lifecycle event; spawn, damage and die are preloaded in LoadEffects.
	/// </summary>
	[System.Serializable]
	public class EffectOnState
	{
		public GlobalDefines.EffectInformation spawn;
		public GlobalDefines.EffectInformation damage;
		public GlobalDefines.EffectInformation die;
		public GlobalDefines.EffectInformation selfDestruct;
	}

	/// <summary>
	/// Sound names keyed by lifecycle event; empty strings are skipped when loading.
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
}
