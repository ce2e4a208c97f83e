/*
 * Drives a ranged box enemy through a state machine in which each STATE value has an X_EnterState
 * coroutine and/or an X_Update method below. OnAwake resolves AnimationState objects from the
 * configured clips, and LoadStuffs preloads effects, sounds and the projectile pool. Play state
 * changes then start the enemy or halt it. IDLE waits, and CHECK_STATE asks CheckState to choose
 * between stun, melee (through DELAY_ATTACK), a timed ranged attack, idling or a random step along
 * -z. Damage leads to knockback, a hit reaction or death, and animation events deal melee damage,
 * launch arc projectiles and play effects and sounds. _updateStateTime is one timer shared by
 * several states, and _destMovePos is shared by the MOVE and KNOCKBACK states.
 */
using System;
using System.Collections;
using UnityEngine;

public class EnemyBoxRanged : Enemy
{
    public enum STATE
    {
        NONE,
        SPAWN,
        IDLE,
        CHECK_STATE,
        MOVE,
        DELAY_ATTACK,
        MELEE_ATTACK,
        RANGED_ATTACK,
        TAKE_DAMAGE,
        KNOCKBACK,
        STUN,
        DIE,
        SELF_DESTRUCT
    }
    
    [Serializable]
    public class AnimationClips
    {
        public AnimationClip[] idles;
        public AnimationClip walk;
        public AnimationClip meleeAttack;
        public AnimationClip rangedAttack;
        public AnimationClip damage;
        public AnimationClip die;
        public AnimationClip selfDestruct;
    }
    
    [Serializable]
    public class AnimationStates
    {
        public AnimationState[] idles;
        public AnimationState walk;
        public AnimationState meleeAttack;
        public AnimationState rangedAttack;
        public AnimationState damage;
        public AnimationState die;
        public AnimationState selfDestruct;
    }
    
    [Serializable]
    public class EffectOnState
    {
        public GlobalDefines.EffectInformation spawn;
        public GlobalDefines.EffectInformation damage;
        public GlobalDefines.EffectInformation die;
        public GlobalDefines.EffectInformation selfDestruct;
    }
    
    [Serializable]
    public class SoundOnState
    {
        public string spawn;
        public string damage;
        public string die;
        public string selfDestruct;
    }
    
    /// <summary>
    /// Seconds of updatable frames spent in IDLE before CHECK_STATE runs.
    /// </summary>
    [Header("[Setting State Action]")]
    public float idleCycle = 3.0f;
    /// <summary>
    /// Seconds after which CheckState may pick a ranged attack. Its timer accumulates in every
    /// state through CommonState_Update, not only in IDLE.
    /// </summary>
    public float rangedAttackCycle = 10.0f;
    /// <summary>
    /// Percent chance, compared with Random.Range(0, 100). With 30, rolls 0 to 29 move and 30 to 99
    /// return to IDLE.
    /// </summary>
    public int ProbabilityMoving = 30;
    /// <summary>
    /// Distance subtracted from z for each MOVE step.
    /// </summary>
    public float moveRange = 0.5f;

    /// <summary>
    /// Fixed aim point for every projectile, set once in StartOperation. It is serialized so the
    /// value can be inspected in the editor.
    /// </summary>
    [Header("[Debug EnemyBoxRanged]")] 
    [SerializeField] private Vector3 _projectileTargetPosition;
    
    [Header("[Setting Projectile]")]
    public Transform trLaunchPosition;
    public int preLoadProjectileCount;
    /// <summary>
    /// An empty name skips the projectile preload in LoadProjectile.
    /// </summary>
    public string projectileName = string.Empty;
    /// <summary>
    /// Used both as the arc duration and as how long the target marker is displayed.
    /// </summary>
    public float projectileFlightTime;

    [Header("[Setting Animation State]")] 
    public AnimationClips aniClips;
    /// <summary>
    /// Built in OnAwake from aniClips. die and selfDestruct stay null when their clips are unset,
    /// and the death handlers then fall back to throwing the block.
    /// </summary>
    protected AnimationStates _aniStates;

    [Header("[Setting Effect]")]
    public EffectOnState fxOnState;
    /// <summary>
    /// Looked up by name when an animation fires OnAnimationEffectEvent. Entries with empty names
    /// are not preloaded.
    /// </summary>
    public GlobalDefines.EffectInformation[] fxOnAnimation;

    [Header("[Setting Sound]")]
    public SoundOnState sfxOnState;
    public string[] sfxOnAnimation;
    
    /// <summary>
    /// PROP appears only in _checkTargetTags, so a prop found by the box cast stops movement (IDLE)
    /// but is never attacked.
    /// </summary>
    protected readonly string[] _attackTargetTags = new string[]{ "PADDLE", "DEFENDER" };
    protected readonly string[] _checkTargetTags = new string[] { "PADDLE", "DEFENDER", "PROP" };
    private GlobalDefines.ProjectileDelivery _projectileDelivery;

    private float _updateIdleTime;
    /// <summary>
    /// Reset only when CheckState chooses RANGED_ATTACK, so time spent moving, stunned or hit still
    /// counts toward the next ranged attack.
    /// </summary>
    private float _updateRangedAttackTime;

    /// <summary>
    /// Maps each configured clip to its AnimationState by clip name. idles keeps the same length
    /// and order as aniClips.idles. Death clips come from dieAnimation when that component exists,
    /// otherwise from defaultAnimation.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        
        _aniStates = new AnimationStates();
        _aniStates.idles = new AnimationState[aniClips.idles.Length];
        for (int i = 0; i < aniClips.idles.Length; i++)
        {
            _aniStates.idles[i] = defaultAnimation[aniClips.idles[i].name];
        }
        _aniStates.walk = defaultAnimation[aniClips.walk.name];
        _aniStates.meleeAttack = defaultAnimation[aniClips.meleeAttack.name];
        _aniStates.rangedAttack = defaultAnimation[aniClips.rangedAttack.name];
        _aniStates.damage = defaultAnimation[aniClips.damage.name];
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
        CurrentState = STATE.NONE;
    }

    /// <summary>
    /// Loads run one after another, each awaited before the next: base content, then effects,
    /// sounds and finally the projectile pool.
    /// </summary>
    public override IEnumerator LoadStuffs()
    {
        yield return StartCoroutine(base.LoadStuffs());

        yield return StartCoroutine(LoadEffects());
        yield return StartCoroutine(LoadSounds());

        yield return StartCoroutine(LoadProjectile());
    }

    public IEnumerator LoadProjectile()
    {
        if (projectileName != string.Empty)
        {
            yield return StartCoroutine(SingletonGameObject<ProjectileManager>.Instance.LoadProjectile(projectileName,
                preLoadProjectileCount));
        }
    }

    /// <summary>
    /// Preloads the spawn, damage and die effects and every per-animation effect, skipping entries
    /// whose name is empty.
    /// </summary>
    protected virtual IEnumerator LoadEffects()
    {
        if (fxOnState.spawn.name != string.Empty)
        {
            yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.spawn.name));
        }
        if (fxOnState.damage.name != string.Empty)
        {
            yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.damage.name));
        }
        if (fxOnState.die.name != string.Empty)
        {
            yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.die.name));
        }
        for (int i = 0; i < fxOnAnimation.Length; i++)
        {
            if (fxOnAnimation[i].name != string.Empty)
            {
                yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnAnimation[i].name));
            }
        }
    }
    
    /// <summary>
    /// Preloads the same set as LoadEffects, but for sounds, skipping empty names.
    /// </summary>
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
        for (int i = 0; i < sfxOnAnimation.Length; i++)
        {
            if (sfxOnAnimation[i] != string.Empty)
            {
                yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[i]));
            }
        }
    }

    /// <summary>
    /// PLAY starts the enemy directly in IDLE without the spawn effects. On stage clear or game
    /// over a living enemy has its coroutines stopped and is forced to NONE. A dead one is left
    /// alone so its death sequence can finish.
    /// </summary>
    protected override void OnChangePlayState(PlayManager.STATE playState)
    {
        if (playState == PlayManager.STATE.PLAY)
        {
            StartOperation(false);
        }
        else if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
        {
            if (!_isDie)
            {
                StopAllCoroutines();
            
                SetState(STATE.NONE, true);
            }
        }
    }

    public override void StartOperation(bool isSpawn)
    {
        base.StartOperation(isSpawn);

        // Ranged power comes from the level table on each start, so a level change takes effect
        // the next time operation starts.
        _projectileDelivery.power = _tbLevel.rangedPower;
        
        _projectileTargetPosition = _transform.position;
        // The target keeps the enemy's x and y, so the projectile lands at z = -11 in the enemy's
        // own lane, whatever the enemy's depth.
        _projectileTargetPosition.z = -11.0f;
        
        // Only a spawn start goes through SPAWN, which plays the spawn sound and effect before
        // handing over to IDLE.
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
        base.FinishOperation();
    }

    /// <summary>
    /// Plays the spawn sound and effect, then requests IDLE within the same entry.
    /// </summary>
    protected virtual IEnumerator SPAWN_EnterState()
    {
        PlaySfx(sfxOnState.spawn);
        PlayFx(fxOnState.spawn);
        
        SetState(STATE.IDLE);
        
        yield break;
    }

    protected virtual void SPAWN_Update()
    {
        if (!IsUpdatable()) return;
        
        CommonState_Update();
    }
    
    protected virtual IEnumerator IDLE_EnterState()
    {
        // Random.Range with int arguments excludes the upper bound, so any idle index can be
        // chosen. aniClips.idles must not be empty.
        int random = UnityEngine.Random.Range(0, aniClips.idles.Length);
        _animation.Play(aniClips.idles[random].name);

        _updateIdleTime = 0.0f;

        yield break;
    }

    protected virtual void IDLE_Update()
    {
        if (!IsUpdatable()) return;
        
        CommonState_Update();
        
        _updateIdleTime += Time.deltaTime;
        // With idleCycle 3, the check happens after about 3 s of updatable frames. Non-updatable
        // frames do not advance the timer.
        if (_updateIdleTime >= idleCycle)
        {
            SetState(STATE.CHECK_STATE);
        }
    }
    
    /// <summary>
    /// A MOVE result is gated by ProbabilityMoving, and a failed roll re-enters IDLE, restarting
    /// its timer. Every other result is applied as it comes, so stun, attacks and blocking are
    /// never subject to the roll.
    /// </summary>
    protected virtual IEnumerator CHECK_STATE_EnterState()
    {
        var state = CheckState();
        if (state == STATE.MOVE)
        {
            int random = UnityEngine.Random.Range(0, 100);
            if (random < ProbabilityMoving)
            {
                SetState(STATE.MOVE);
            }
            else
            {
                SetState(STATE.IDLE);
            }
        }
        else
        {
            SetState(state);
        }
        
        yield break;
    }
    
    protected virtual IEnumerator MOVE_EnterState()
    {
        // The destination is moveRange closer along -z, e.g. z 3.0 becomes 2.5 with the default
        // 0.5.
        _destMovePos = _transform.position;
        _destMovePos.z -= moveRange;
        
        _animation.Play(aniClips.walk.name);
        
        yield break;
    }
    
    protected virtual void MOVE_Update()
    {
        if (!IsUpdatable()) return;

        CommonState_Update();
        
        // The situation is re-checked every frame while walking. If it changes, CurrentState is
        // switched straight to the new result. A RANGED_ATTACK result here has already reset the
        // ranged timer inside CheckState.
        var state = CheckState();
        if (state != STATE.MOVE)
        {
            CurrentState = state;
            return;
        }

        _transform.position =
            Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * MoveSpeed);
        if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
        {
            SetState(STATE.IDLE);
        }

        // Reaching z = -14.5 or less ends the game. This is checked after the arrival test, so it
        // still fires on the frame the enemy arrives.
        if (_transform.position.z <= -14.5f)
        {
            PlayManager.Instance.GameOver();
            return;
        }
    }

    /// <summary>
    /// The wind-up before a melee swing, timed with the shared _updateStateTime.
    /// </summary>
    protected virtual IEnumerator DELAY_ATTACK_EnterState()
    {
        _updateStateTime = 0.0f;
        
        yield break;
    }
    
    protected virtual void DELAY_ATTACK_Update()
    {
        if (!IsUpdatable()) return;

        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        // A strict comparison, so the swing starts on the first frame after meleeAttackDelay has
        // passed.
        if (_updateStateTime > meleeAttackDelay)
        {
            SetState(STATE.MELEE_ATTACK);
        }
    }
    
    /// <summary>
    /// The damage itself is dealt by the animation event OnAnimationEvent_GiveAttackDamage while
    /// this clip plays.
    /// </summary>
    protected virtual IEnumerator MELEE_ATTACK_EnterState()
    {
        _animation.Play(aniClips.meleeAttack.name);
        _updateStateTime = 0.0f;
        
        yield break;
    }
    
    protected virtual void MELEE_ATTACK_Update()
    {
        if (!IsUpdatable()) return;
        
        CommonState_Update();
        
        _updateStateTime += Time.deltaTime;
        // The state ends once the clip's length has elapsed, then the situation is re-evaluated.
        if (_updateStateTime > aniClips.meleeAttack.length)
        {
            SetState(STATE.CHECK_STATE);
        }
    }
    
    /// <summary>
    /// The projectile is fired by the animation event OnAnimationEvent_LaunchProjectile during this
    /// clip, not here.
    /// </summary>
    protected virtual IEnumerator RANGED_ATTACK_EnterState()
    {
        _animation.Play(aniClips.rangedAttack.name);
        _updateStateTime = 0.0f;
        
        yield break;
    }
    
    protected virtual void RANGED_ATTACK_Update()
    {
        if (!IsUpdatable()) return;
        
        CommonState_Update();
        
        _updateStateTime += Time.deltaTime;
        if (_updateStateTime > aniClips.rangedAttack.length)
        {
            SetState(STATE.CHECK_STATE);
        }
    }
    
    /// <summary>
    /// Plays the damage sound, effect and clip, then waits the clip length in TAKE_DAMAGE_Update.
    /// </summary>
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
        if (!IsUpdatable()) return;
        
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
        
        // Distance and speed were stored by TakeDamage just before this state was set.
        _destMovePos = GetKnockbackDestPosition(_transform.position, _knockbackDistance);

        _animation.Play(aniClips.damage.name);
        
        yield break;
    }
    
    protected virtual void KNOCKBACK_Update()
    {
        if (!IsUpdatable()) return;
        
        CommonState_Update();
        
        // Copying the current x each frame means only y and z are driven, so a sideways Teleport
        // during knockback is not pulled back.
        _destMovePos.x = _transform.position.x;
        
        _transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * _knockbackSpeed);
        if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
        {
            SetState(STATE.CHECK_STATE);
        }
    }

    /// <summary>
    /// STUN has no enter handler. It holds until IsStun clears, then re-evaluates.
    /// </summary>
    protected virtual void STUN_Update()
    {
        if (!IsUpdatable()) return;
        
        CommonState_Update();
        
        if (!IsStun)
        {
            SetState(STATE.CHECK_STATE);
        }
    }

    protected virtual IEnumerator DIE_EnterState()
    {
        // Dies through the base first, then plays the die sound and effect. The block is thrown
        // when the delivery asks for it. Otherwise the die animation plays if one was resolved,
        // and the throw is the fallback. FinishOperation runs after whichever path completes.
        base.Die();

        PlaySfx(sfxOnState.die);
        PlayFx(fxOnState.die);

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
    
    protected virtual IEnumerator SELF_DESTRUCT_EnterState()
    {
        base.Die();
        
        PlaySfx(sfxOnState.selfDestruct);
        PlayFx(fxOnState.selfDestruct);

        // Without a self-destruct animation, a throw is built from the current position,
        // DIE_THROW_DISTANCE back along -z over DIE_THROW_TIME, starting now.
        if (_aniStates.selfDestruct != null)
        {
            yield return StateMachines.PlayAnimation(_aniStates.selfDestruct);
        }
        else
        {
            _throwDelivery.sender = GlobalDefines.OBJECT_TYPE.Self;
            _throwDelivery.startPos = _transform.position;
            _throwDelivery.finishPos = _transform.position - Vector3.forward * GlobalDefines.DIE_THROW_DISTANCE;
            _throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
            _throwDelivery.startTime = Time.time;
            
            yield return StartCoroutine(ThrowBlock(_throwDelivery));
        }
        
        FinishOperation();
    }

    /// <summary>
    /// The ranged timer advances only on updatable frames, before the base's shared per-state work.
    /// </summary>
    protected override void CommonState_Update()
    {
        if (!IsUpdatable()) return;
        
        _updateRangedAttackTime += Time.deltaTime;
        
        base.CommonState_Update();
    }

    /// <summary>
    /// Priority is stun, then melee, then ranged, then blocked or move. For example, a PROP within
    /// meleeAttackRange gives IDLE, but if the ranged timer has reached rangedAttackCycle (10 s) it
    /// becomes RANGED_ATTACK and the timer drops to 0. Nothing hit with the timer at 4 s gives
    /// MOVE.
    /// </summary>
    protected virtual STATE CheckState()
    {
        if (IsStun)
        {
            return STATE.STUN;
        }
        
        STATE state = STATE.MOVE;
        Transform targetTransform = SearchTargetByBoxCast(_checkTargetTags, meleeAttackRange);
        if (targetTransform != null)
        {
            for (int i = 0; i < _attackTargetTags.Length; i++)
            {
                if (targetTransform.CompareTag(_attackTargetTags[i]))
                {
                    // The first matching tag records the target for the melee damage event.
                    _trAttackTarget = targetTransform;
                    state = STATE.DELAY_ATTACK;
                    break;
                }
            }
            if (state != STATE.DELAY_ATTACK)
            {
                state = STATE.IDLE;
            }
        }

        if (state != STATE.DELAY_ATTACK && _updateRangedAttackTime >= rangedAttackCycle)
        {
            _updateRangedAttackTime = 0.0f;
            state = STATE.RANGED_ATTACK;
        }
        
        return state;
    }
    
    /// <summary>
    /// Hits on a dead enemy change nothing. The remaining hp chooses the reaction: a positive
    /// knockback distance gives KNOCKBACK, any other surviving hit gives TAKE_DAMAGE, and hp of 0
    /// or below forces DIE.
    /// </summary>
    public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        if (_isDie)
        {
            return _hp;
        }

        _hp = base.TakeDamage(damageDelivery);

        if (_hp > 0.0f)
        {
            if (damageDelivery.knockbackDistance > 0.0f)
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

    /// <summary>
    /// Forced so that it replaces whatever state is running.
    /// </summary>
    public override void SelfDestruct()
    {
        SetState(STATE.SELF_DESTRUCT, true);
    }

    public override void Teleport(Vector3 position)
    {
        base.Teleport(position);
        // Keeps the MOVE destination in the new lane, so walking does not drift back toward the
        // old x.
        _destMovePos.x = position.x;
    }
    
    private void OnAnimationEvent_GiveAttackDamage()
    {
        if (!IsUpdatable()) return;

        // The target must still be within meleeAttackRange when the event fires, so stepping away
        // mid-swing avoids the hit.
        if (_trAttackTarget != null && IsTargetByBoxCast(_trAttackTarget, meleeAttackRange))
        {
            GlobalDefines.DamageDelivery damageDelivery;
            damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Enemy;
            damageDelivery.throwWhenDie = false;
            damageDelivery.instantDeath = false;
            damageDelivery.damage = _tbLevel.meleePower;
            damageDelivery.hpDamageRatio = 0.0f;
            damageDelivery.hitPos = _transform.position;
            damageDelivery.knockbackSpeed = 0.0f;
            damageDelivery.knockbackDistance = 0.0f;
            damageDelivery.ballBounceCount = 0;
            damageDelivery.ballKillCount = 0;
            // The delivery carries no knockback. It is sent with DontRequireReceiver, so a target
            // without a TakeDamage handler is skipped silently.
            _trAttackTarget.SendMessage("TakeDamage", damageDelivery, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    private void OnAnimationEvent_LaunchProjectile()
    {
        if (!IsUpdatable()) return;
        
        // Takes a pooled projectile by projectileName and casts it to ProjectileArc. It then flies
        // from the launch point to the fixed target over projectileFlightTime, with the landing
        // marker shown for the same time.
        ProjectileArc projectile = (ProjectileArc)SingletonGameObject<ProjectileManager>.Instance.GetInactiveProjectile(projectileName);
        projectile.StartOperation(GlobalDefines.OBJECT_TYPE.Enemy, trLaunchPosition.position, Quaternion.identity, _projectileDelivery);
        projectile.SetArcPath(trLaunchPosition.position, _projectileTargetPosition, projectileFlightTime);
        projectile.DisplayTargetPosition(true, projectileFlightTime);
        
        projectile.Launch();
    }
    
    private void OnAnimationEffectEvent(string effectName)
    {
        // The first entry whose name matches plays at its own transform if one is set, else at the
        // enemy's position. A name with no match only logs a warning.
        for (int i = 0; i < fxOnAnimation.Length; i++)
        {
            if (fxOnAnimation[i].name == effectName)
            {
                SingletonGameObject<EffectManager>.Instance.Play(fxOnAnimation[i].name,
                    fxOnAnimation[i].transform != null ? fxOnAnimation[i].transform.position : _transform.position);
                return;
            }
        }

        Debug.LogWarning("Can't find effect: " + effectName);
    }
    
    private void OnAnimationSoundEvent(string soundName)
    {
        // The first matching name is played as a one-shot. A name with no match only logs a
        // warning.
        for (int i = 0; i < sfxOnAnimation.Length; i++)
        {
            if (sfxOnAnimation[i] == soundName)
            {
                SoundManager.Instance.PlayOneShot(sfxOnAnimation[i]);
                return;
            }
        }

        Debug.LogWarning("Can't find sound: " + soundName);
    }
}
