/*
 * Drives a melee enemy through a state machine in which each STATE value can have a
 * NAME_EnterState coroutine and a NAME_Update method. StartOperation fills the melee and
 * projectile deliveries and enters SPAWN or IDLE. Both of those pass to CHECK_STATE, which picks
 * STUN, DELAY_ATTACK, DEFENSE, HIT_GROUND or MOVE. Timed states return to CHECK_STATE once their
 * clip length has passed, and TakeDamage diverts to KNOCKBACK, TAKE_DAMAGE or DIE.
 * _updateStateTime is one timer shared by every timed state, while the skill and defense timers
 * advance in CommonState_Update; melee hits and ground-strike launches fire from animation events.
 */
using UnityEngine;
using System.Collections;

public class EnemyWrestler : Enemy
{
    public enum STATE
    {
        NONE = 0,

        SPAWN,
        IDLE,
        CHECK_STATE,
        MOVE,
        DELAY_ATTACK,
        ATTACK,
        DEFENSE,
        HIT_GROUND,
        TAKE_DAMAGE,
        KNOCKBACK,
        STUN,
        DIE,
        SELF_DESTRUCT,
    }

    /// <summary>
    /// Clips set in the inspector; OnAwake resolves their AnimationStates by clip name, so idle,
    /// walk, attack, defense, hitGround and damage must be assigned, while die and selfDestruct may
    /// be left empty.
    /// </summary>
    [System.Serializable]
    public class AnimationClips
    {
        public AnimationClip idle;                   // 기본
        public AnimationClip walk;                   // 걷기
        public AnimationClip attack;                 // 근접공격
        public AnimationClip defense;                // 방어
        public AnimationClip hitGround;              // 불돌 생성
        public AnimationClip damage;                 // 피격
        public AnimationClip die;
        public AnimationClip selfDestruct;
    }

    /// <summary>
    /// Runtime handles resolved in OnAwake; die and selfDestruct stay null when their clips are
    /// unset, which makes the death states fall back to ThrowBlock.
    /// </summary>
    [System.Serializable]
    public class AnimationStates
    {
        public AnimationState idle;                   // 기본
        public AnimationState walk;                   // 걷기
        public AnimationState attack;                 // 근접공격
        public AnimationState defense;                // 방어
        public AnimationState hitGround;              // 불돌 생성
        public AnimationState damage;                 // 피격
        public AnimationState die;
        public AnimationState selfDestruct;
    }

    [System.Serializable]
    public class EffectOnState
    {
        public GlobalDefines.EffectInformation spawn;
        public GlobalDefines.EffectInformation damage;
        public GlobalDefines.EffectInformation die;
        public GlobalDefines.EffectInformation selfDestruct;
    }

    /// <summary>
    /// Sound names per state; an empty string skips preloading in LoadSounds.
    /// </summary>
    [System.Serializable]
    public class SoundOnState
    {
        public string spawn;
        public string damage;
        public string die;
        public string selfDestruct;
    }

    [Header("[Setting EnemyWrestler]")]
    public Shooter hitGroundShooter;
    /// <summary>
    /// Melee payload built in StartOperation and sent by OnAnimationEvent_GiveAttackDamage.
    /// </summary>
    protected GlobalDefines.DamageDelivery _damageDelivery;
    /// <summary>
    /// Ranged payload handed to hitGroundShooter at start and again before every launch.
    /// </summary>
    protected GlobalDefines.ProjectileDelivery _projectileDeliverty;

    [Header("[Setting State Action]")]
    public float skillCycle;
    protected float _updateSkillTime;
    /// <summary>
    /// Knockback used when a hit lands in front of the collider and the delivery carries no
    /// knockback distance of its own.
    /// </summary>
    public float knockbackDistanceByFrontDamage;
    public float knockbackSpeedByFrontDamage;
    /// <summary>
    /// Multiplies MoveSpeed on every MOVE frame, whether or not defense mode is active.
    /// </summary>
    public float defenseMoveMultiple;
    /// <summary>
    /// Seconds that IsDefenseMode stays true after entering DEFENSE; CommonState_Update counts it
    /// down.
    /// </summary>
    public float defenseDuration;
    protected float _updateDefenseTime;

    [Header("[Setting Animation State]")]
    public AnimationClips aniClips;
    protected AnimationStates _aniStates;

    [Header("[Setting Effect]")]
    public ParticleSystem fxDefense;
    /// <summary>
    /// Null entries are skipped when the ground strike fires.
    /// </summary>
    public ParticleSystem[] fxHitGrounds;
    public EffectOnState fxOnState;
    /// <summary>
    /// Looked up by name when an animation raises OnAnimationEffectEvent; a null transform means
    /// the effect plays at the enemy's position.
    /// </summary>
    public GlobalDefines.EffectInformation[] fxOnAnimation;

    [Header("[Setting Sound]")]
    public SoundOnState sfxOnState;
    public string[] sfxOnAnimation;

    /// <summary>
    /// Tags accepted by the box-cast search in CheckState.
    /// </summary>
    protected readonly string[] _attackTargetTags = new string[] { "PADDLE", "DEFENDER", "PROP", "ENEMY" };

    /// <summary>
    /// True while the defense countdown is positive; CommonState_Update clamps it to 0 when it
    /// expires.
    /// </summary>
    protected bool IsDefenseMode { get { return (_updateDefenseTime > 0); } }

    protected override void OnAwake()
    {
        base.OnAwake();

        _aniStates = new AnimationStates();
        _aniStates.idle = defaultAnimation[aniClips.idle.name];
        _aniStates.walk = defaultAnimation[aniClips.walk.name];
        _aniStates.attack = defaultAnimation[aniClips.attack.name];
        _aniStates.defense = defaultAnimation[aniClips.defense.name];
        _aniStates.hitGround = defaultAnimation[aniClips.hitGround.name];
        _aniStates.damage = defaultAnimation[aniClips.damage.name];
        // The die and selfDestruct states are looked up in dieAnimation when it exists, otherwise
        // in defaultAnimation.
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

        // Stays NONE until StartOperation moves the enemy to SPAWN or IDLE.
        CurrentState = STATE.NONE;
    }

    //=======================================================================================
    // 훅들 미리 로딩해 놓기
    //=======================================================================================
    public override IEnumerator LoadStuffs()
    {
        // Loads run one after another, so each coroutine finishes before the next begins.
        yield return this.StartCoroutine(base.LoadStuffs());
        yield return this.StartCoroutine(hitGroundShooter.LoadStuffs());
        yield return this.StartCoroutine(LoadEffects());
        yield return this.StartCoroutine(LoadSounds());
    }
    //=======================================================================================
    // 상태(애니메이션)에 따른 이펙트 로딩
    //=======================================================================================
    protected virtual IEnumerator LoadEffects()
    {
        // Entries with an empty name are skipped rather than requested from EffectManager.
        if (fxOnState.spawn.name != string.Empty)
            yield return this.StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.spawn.name));
        if (fxOnState.damage.name != string.Empty)
            yield return this.StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.damage.name));
        if (fxOnState.die.name != string.Empty)
            yield return this.StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.die.name));

        for (int index = 0; index < fxOnAnimation.Length; index++)
        {
            if (fxOnAnimation[index].name != string.Empty)
                yield return this.StartCoroutine(EffectManager.Instance.LoadEffect(fxOnAnimation[index].name));
        }
    }
    //=======================================================================================
    // 상태(애니메이션)에 따른 사운드 로딩
    //=======================================================================================
    protected virtual IEnumerator LoadSounds()
    {
        if (sfxOnState.spawn != string.Empty)
            yield return this.StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.spawn));
        if (sfxOnState.damage != string.Empty)
            yield return this.StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.damage));
        if (sfxOnState.die != string.Empty)
            yield return this.StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.die));

        for (int index = 0; index < sfxOnAnimation.Length; index++)
        {
            if (sfxOnAnimation[index] != string.Empty)
                yield return this.StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[index]));
        }
    }
    //=======================================================================================
    // PlayManager의 상태가 바뀌면
    //=======================================================================================
    protected override void OnChangePlayState(PlayManager.STATE playState)
    {
        // Entering play starts the enemy straight in IDLE, without the spawn effects.
        if (playState == PlayManager.STATE.PLAY)
        {
            StartOperation(false);
        }
        else if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
        {
            // Only a living enemy is halted; stopping the shooter and all coroutines first keeps
            // pending enter-state coroutines or launches from running after the stage ends.
            if (!_isDie)
            {
                hitGroundShooter.Stop();
                this.StopAllCoroutines();
                SetState(STATE.NONE, true);
            }
        }
    }

    public override void StartOperation(bool isSpawn)
    {
        base.StartOperation(isSpawn);

        // The melee hit carries no knockback, ball counts or HP ratio, but it is flagged as
        // instant death; hitPos is the position at the moment the operation starts.
        _damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Enemy;
        _damageDelivery.throwWhenDie = false;
        _damageDelivery.instantDeath = true;
        _damageDelivery.damage = _tbLevel.meleePower;
        _damageDelivery.hpDamageRatio = 0;
        _damageDelivery.hitPos = _transform.position;
        _damageDelivery.knockbackSpeed = 0;
        _damageDelivery.knockbackDistance = 0;
        _damageDelivery.ballBounceCount = 0;
        _damageDelivery.ballKillCount = 0;

        // Ranged power comes from the level table, and the shooter is aimed at the paddle as soon
        // as the enemy starts.
        _projectileDeliverty.power = _tbLevel.rangedPower;
        _projectileDeliverty.hpDamageRatio = 0;
        _projectileDeliverty.distance = 0;
        hitGroundShooter.SetProjectileDelivery(GlobalDefines.OBJECT_TYPE.Enemy, _projectileDeliverty);
        hitGroundShooter.LookTarget(PlayManager.Instance.GetPaddle().GetTransform(), true);

        if (fxDefense)
            fxDefense.Stop();

        if (isSpawn == false)
            SetState(STATE.IDLE, false);
        else
            SetState(STATE.SPAWN, false);
    }

    public override void FinishOperation()
    {
        hitGroundShooter.Stop();
        base.FinishOperation();
    }
    //=======================================================================================
    // 상태별로 호출되는 함수들
    //=======================================================================================
    protected virtual IEnumerator SPAWN_EnterState()
    {
        // SPAWN only plays its sound and effect, then passes straight to IDLE.
        PlaySfx(sfxOnState.spawn);
        PlayFx(fxOnState.spawn);
        SetState(STATE.IDLE, false);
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
        // IDLE is a pass-through; the real decision is made on entering CHECK_STATE.
        SetState(STATE.CHECK_STATE, false);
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
        STATE st = CheckState();
        SetState(st, false);
        yield break;
    }
    protected virtual IEnumerator MOVE_EnterState()
    {
        // The destination keeps the current x and y and uses the fixed line z = -14.5, which is
        // also the game-over line tested in MOVE_Update.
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

        // The choice is re-evaluated every frame, so a target in range, a ready skill or a stun
        // interrupts walking at once.
        STATE st = CheckState();
        if (st != STATE.MOVE)
        {
            SetState(st, false);
            return;
        }

        // Copying the current x means only z changes, so the walk is always straight along z.
        _destMovePos.x = _transform.position.x;
        // With MoveSpeed 2, defenseMoveMultiple 1.5 and a 0.02 s frame, the step is 0.06 units,
        // and MoveTowards never overshoots the destination.
        _transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, (Time.deltaTime * MoveSpeed * defenseMoveMultiple));

        // Arrival switches to IDLE, but the z test below still runs in the same frame, and since
        // the destination lies on the line, reaching it calls GameOver.
        if (UtilFunctions.Vector3Equal(_transform.position,_destMovePos))
        {
            SetState(STATE.IDLE, false);
        }

        if (_transform.position.z <= -14.5f)
        {
            PlayManager.Instance.GameOver();
            return;
        }
    }
    protected virtual IEnumerator DELAY_ATTACK_EnterState()
    {
        // Resets the shared timer that DELAY_ATTACK_Update compares against meleeAttackDelay.
        _updateStateTime = 0;
        yield break;
    }
    protected virtual void DELAY_ATTACK_Update()
    {
        if (IsUpdatable() == false)
            return;
        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        // The comparison is strict: with meleeAttackDelay 0.5 and 0.1 s frames, ATTACK starts on
        // the sixth frame, at 0.6 s.
        if (_updateStateTime > meleeAttackDelay)
        {
            SetState(STATE.ATTACK, false);
        }
    }
    protected virtual IEnumerator ATTACK_EnterState()
    {
        // The hit itself is dealt by the GiveAttackDamage animation event; this state only waits
        // out the clip length before choosing again.
        _animation.Play(aniClips.attack.name);
        _updateStateTime = 0;
        yield break;
    }
    protected virtual void ATTACK_Update()
    {
        if (IsUpdatable() == false)
            return;
        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        if (_updateStateTime > aniClips.attack.length)
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }
    /// <summary>
    /// DEFENSE has no update and leaves immediately, so the shield runs in the background while
    /// later states move or attack, until the countdown expires.
    /// </summary>
    protected virtual IEnumerator DEFENSE_EnterState()
    {
        if (fxDefense)
            fxDefense.Play();

        _animation.Play(aniClips.defense.name);
        _updateDefenseTime = defenseDuration;
        SetState(STATE.CHECK_STATE, false);
        yield break;
    }
    protected virtual IEnumerator HIT_GROUND_EnterState()
    {
        _animation.Play(aniClips.hitGround.name);
        _updateStateTime = 0;

        // The shooter is re-aimed at the paddle's current transform on entry; the projectile is
        // fired later by the LaunchFireStone animation event.
        hitGroundShooter.LookTarget(PlayManager.Instance.GetPaddle().GetTransform(), false);
        yield break;
    }
    protected virtual void HIT_GROUND_Update()
    {
        if (IsUpdatable() == false)
            return;
        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        if (_updateStateTime >= aniClips.hitGround.length)
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }
    protected virtual IEnumerator TAKE_DAMAGE_EnterState()
    {
        // A plain hit with no knockback plays the damage clip in place and waits out its length.
        PlaySfx(sfxOnState.damage);
        PlayFx(fxOnState.damage);
        _animation.Play(aniClips.damage.name);
        _updateStateTime = 0;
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
            SetState(STATE.CHECK_STATE, false);
        }
    }
    protected virtual IEnumerator KNOCKBACK_EnterState()
    {
        PlaySfx(sfxOnState.damage);
        PlayFx(fxOnState.damage);
        // The target comes from the base helper using the _knockbackDistance stored by TakeDamage
        // just before this state was set.
        _destMovePos = GetKnockbackDestPosition(_transform.position,_knockbackDistance);
        _animation.Play(aniClips.damage.name);
        yield break;
    }
    protected virtual void KNOCKBACK_Update()
    {
        if (IsUpdatable() == false)
            return;
        CommonState_Update();

        // As in MOVE, x is held at the current value so the push only travels along the
        // destination's other axes.
        _destMovePos.x = _transform.position.x;
        _transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, (Time.deltaTime * _knockbackSpeed));

        if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }
    /// <summary>
    /// STUN has no enter step; it waits until IsStun clears and then chooses again.
    /// </summary>
    protected virtual void STUN_Update()
    {
        if (IsUpdatable() == false)
            return;
        CommonState_Update();
        if (IsStun == false)
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }
    protected virtual IEnumerator DIE_EnterState()
    {
        // A throw requested by the killing blow takes priority; otherwise the die animation plays,
        // and with no die clip the enemy is thrown anyway.
        base.Die();
        PlaySfx(sfxOnState.die);
        PlayFx(fxOnState.die);
        if (_throwDelivery.throwWhenDie == true)
        {
            yield return this.StartCoroutine(ThrowBlock(_throwDelivery));
        }
        else if (_aniStates.die != null)
        {
            yield return StateMachines.PlayAnimation(_aniStates.die);
        }
        else
        {
            yield return this.StartCoroutine(ThrowBlock(_throwDelivery));
        }
        // FinishOperation runs only after the throw or animation coroutine has completed, which
        // also stops the shooter.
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
            // The fallback throw starts at the current position and ends DIE_THROW_DISTANCE units
            // toward -z, taking DIE_THROW_TIME seconds from now.
            _throwDelivery.sender = GlobalDefines.OBJECT_TYPE.Self;
            _throwDelivery.startPos = _transform.position;
            _throwDelivery.finishPos = _transform.position - Vector3.forward * GlobalDefines.DIE_THROW_DISTANCE;
            _throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
            _throwDelivery.startTime = Time.time;
            yield return this.StartCoroutine(ThrowBlock(_throwDelivery));
        }
        FinishOperation();
    }
    //=======================================================================================
    // 조건에 따라 행동 상태 변경
    //=======================================================================================
    protected override void CommonState_Update()
    {
        if (IsUpdatable() == false)
            return;

        // The skill timer grows in every state whose update calls this, including MOVE and ATTACK,
        // so a skill can be ready the moment CheckState next runs.
        base.CommonState_Update();
        _updateSkillTime += Time.deltaTime;

        if (IsDefenseMode == true)
        {
            // With defenseDuration 3, the countdown reaches zero after 3 s of updates; the effect
            // stops and the value is clamped so IsDefenseMode turns false.
            _updateDefenseTime -= Time.deltaTime;
            if (_updateDefenseTime <= 0)
            {
                if (fxDefense)
                    fxDefense.Stop();
                _updateDefenseTime = 0;
            }
        }
    }
    /// <summary>
    /// Priority is stun, then a melee target, then a ready skill, then walking; the skill timer is
    /// reset only when a skill is chosen.
    /// </summary>
    protected virtual STATE CheckState()
    {
        if (IsStun == true)
        {
            return STATE.STUN;
        }

        STATE st = STATE.MOVE;
        // The found transform is kept for the GiveAttackDamage event; null means nothing with the
        // listed tags is within meleeAttackRange.
        _trAttackTarget = SearchTargetByBoxCast(_attackTargetTags, meleeAttackRange);
        if (_trAttackTarget != null)
        {
            st = STATE.DELAY_ATTACK;
        }
        else if (_updateSkillTime >= skillCycle)
        {
            // The integer Range excludes its maximum, so rnd is 0 or 1, giving DEFENSE or
            // HIT_GROUND with equal chance.
            int rnd = Random.Range(0, 2);

            if (rnd == 0)
            {
                st = STATE.DEFENSE;
            }
            else
            {
                st = STATE.HIT_GROUND;
            }
            _updateSkillTime = 0;
        }
        return st;
    }

    public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        // A dead enemy ignores further damage and reports its current HP.
        if (_isDie == true)
            return _hp;

        if (IsDefenseMode == true)
        {
            // While defending, a hit whose x lies inside the collider's width and whose z is below
            // the collider's front edge is blocked completely, with no damage and no state change.
            if (_collider.bounds.min.x <= damageDelivery.hitPos.x && damageDelivery.hitPos.x <= _collider.bounds.max.x)
            {
                if (damageDelivery.hitPos.z < _collider.bounds.min.z)
                    return _hp;
            }
        }

        // The base class applies the damage and returns the remaining HP, which decides the
        // reaction below.
        _hp = base.TakeDamage(damageDelivery);
        if (_hp > 0)
        {
            // A delivery with its own knockback wins; otherwise a frontal hit uses the configured
            // front knockback, and any other hit only plays the damage reaction.
            if (damageDelivery.knockbackDistance > 0)
            {
                _knockbackDistance = damageDelivery.knockbackDistance;
                _knockbackSpeed = damageDelivery.knockbackSpeed;
                SetState(STATE.KNOCKBACK, false);
            }
            else if (_collider.bounds.min.x <= damageDelivery.hitPos.x && damageDelivery.hitPos.x <= _collider.bounds.max.x)
            {
                if (damageDelivery.hitPos.z < _collider.bounds.min.z)
                {
                    _knockbackDistance = knockbackDistanceByFrontDamage;
                    _knockbackSpeed = knockbackSpeedByFrontDamage;
                    SetState(STATE.KNOCKBACK, false);
                }
                else
                {
                    SetState(STATE.TAKE_DAMAGE, false);
                }
            }
            else
            {
                SetState(STATE.TAKE_DAMAGE, false);
            }
        }
        else
        {
            // Zero or negative HP always ends in DIE, whatever knockback the hit carried.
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
        // Keeps the stored destination x in line with the new position so a move or knockback does
        // not pull sideways.
        _destMovePos.x = position.x;
    }
    //=======================================================================================
    // Animation event functions
    //=======================================================================================   
    private void OnAnimationEvent_GiveAttackDamage()
    {
        if (IsUpdatable() == false)
            return;

        // The target chosen by CheckState must still be inside the box cast at the hit frame;
        // SendMessage with DontRequireReceiver lets targets without TakeDamage ignore the hit.
        if (_trAttackTarget != null && IsTargetByBoxCast(_trAttackTarget, meleeAttackRange) == true)
        {
            _trAttackTarget.SendMessage("TakeDamage", _damageDelivery,SendMessageOptions.DontRequireReceiver);
        }
    }
    private void OnAnimationEvent_LaunchFireStone()
    {
        if (IsUpdatable() == false)
            return;
        // The ground effects and the launch both come from this event, and the delivery is
        // reapplied so the launch uses the current power.
        for (int index = 0; index < fxHitGrounds.Length; index++)
        {
            if (fxHitGrounds[index] != null)
            {
                fxHitGrounds[index].Play();
            }
        }
        hitGroundShooter.SetProjectileDelivery(GlobalDefines.OBJECT_TYPE.Enemy, _projectileDeliverty);
        hitGroundShooter.Launch(true);
    }
    private void OnAnimationEffectEvent(string effectName)
    {
        // Only the first entry with a matching name plays; if none matches, a warning is logged
        // and nothing plays.
        for (int index = 0; index < fxOnAnimation.Length; index++)
        {
            if (fxOnAnimation[index].name == effectName)
            {
                EffectManager.Instance.Play(fxOnAnimation[index].name,
                    (fxOnAnimation[index].transform != null) ? fxOnAnimation[index].transform.position : _transform.position
                    );
                return;
            }
        }
        Debug.LogWarning("Can't find effect: " + effectName);
    }
    private void OnAnimationSoundEvent(string soundName)
    {
        // Only the first matching name is played as a one-shot; if none matches, a warning is
        // logged.
        for (int index = 0; index < sfxOnAnimation.Length; index++)
        {
            if (sfxOnAnimation[index] == soundName)
            {
                SoundManager.Instance.PlayOneShot(sfxOnAnimation[index]);

                return;
            }
        }
        Debug.LogWarning("Can't find sound: " + soundName);
    }
}
