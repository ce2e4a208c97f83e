/*
 * A sleeping enemy that wakes when hit, then cycles between idling, checking its surroundings,
 * walking toward negative z and attacking paddles or defenders. Each STATE value has an EnterState
 * coroutine and/or an Update method named after it, and states change through SetState. Timed
 * states count _updateStateTime against clip lengths or idleCycle. OnAwake resolves animation
 * states once, and LoadStuffs preloads effects and sounds before play. TakeDamage chooses the
 * reaction state, and animation events deliver melee damage and play named effects and sounds.
 */
using System;
using System.Collections;
using UnityEngine;


/**
 * @ingroup Monster
 * @{
 */
public class EnemyGarbageCan : Enemy
{
    /// <summary>
    /// Clips assigned in the editor; OnAwake looks up the matching AnimationState for each by the
    /// clip's name.
    /// </summary>
    [Header("[Setting Animation State]")]
    public AnimationClips aniClips;
    /// <summary>
    /// Filled once in OnAwake. The die and selfDestruct entries stay null when their clips are
    /// unassigned, and the DIE and SELF_DESTRUCT enter states test for that to choose between an
    /// animation and a throw.
    /// </summary>
    protected AnimationStates _aniStates;
    /// <summary>
    /// False until AWAKE_EnterState runs and reset by StartOperation; TakeDamage reads it to send
    /// hits on a sleeping enemy to TAKE_DAMAGE_ON_SLEEP.
    /// </summary>
    protected bool _isAwake = false;

    [Header("[Setting Effect]")]
    public EffectOnState fxOnState;
    /// <summary>
    /// Effects played by name from animation events through OnAnimationEffectEvent; LoadEffects
    /// preloads every entry with a non-empty name.
    /// </summary>
    public GlobalDefines.EffectInformation[] fxOnAnimation;

    [Header("[Setting Sound]")]
    public SoundOnState sfxOnState;
    /// <summary>
    /// Sound names played from animation events through OnAnimationSoundEvent; LoadSounds preloads
    /// every non-empty entry.
    /// </summary>
    public string[] sfxOnAnimation;

    [Header("[Setting State Action]")]
    public float idleCycle = 3.0f;                                  ///< Idle 상태가 유지되는 주기
    /// <summary>
    /// Compared with Random.Range(0, 100) in CHECK_STATE: with 30, rolls 0 to 29 move and 30 to 99
    /// return to IDLE, so moving has a 30 percent chance.
    /// </summary>
    public int ProbabilityMoving = 30;                              ///< 이동 확률
    /// <summary>
    /// Subtracted from z when a MOVE begins, so each move step covers this distance toward negative
    /// z.
    /// </summary>
    public float moveRange = 0.5f;                                  ///< 이동 범위
    protected readonly string[] _attackTargetTags = new string[] { "PADDLE", "DEFENDER" };  ///< 공격 대상
    /// <summary>
    /// A PROP hit by the box cast is found but not attacked, so CheckState returns IDLE and the
    /// enemy waits instead of walking on.
    /// </summary>
    protected readonly string[] _checkTargetTags = new string[] { "PADDLE", "DEFENDER", "PROP" };  ///< 공격 대상을 찾음

    [System.Serializable]
    public class AnimationClips
    {
        public AnimationClip sleep;
        public AnimationClip damageOnSleep;
        public AnimationClip awake;
        public AnimationClip idle;
        public AnimationClip walk;
        public AnimationClip attack;
        public AnimationClip damage;
        public AnimationClip die;
        public AnimationClip selfDestruct;
    }

    [System.Serializable]
    public class AnimationStates
    {
        public AnimationState sleep;
        public AnimationState damageOnSleep;
        public AnimationState awake;
        public AnimationState idle;
        public AnimationState walk;
        public AnimationState attack;
        public AnimationState damage;
        public AnimationState die;
        public AnimationState selfDestruct;
    }

    [System.Serializable]
    public class EffectOnState
    {
        public GlobalDefines.EffectInformation damage;
        public GlobalDefines.EffectInformation die;
        public GlobalDefines.EffectInformation selfDestruct;
    }

    [System.Serializable]
    public class SoundOnState
    {
        public string damage;
        public string die;
        public string selfDestruct;
    }

    /// <summary>
    /// NONE is the resting state set in OnAwake and when the stage clears or the game ends.
    /// </summary>
    public enum STATE
    {
        NONE = 0,
        SLEEP,
        TAKE_DAMAGE_ON_SLEEP,
        AWAKE,
        IDLE,
        CHECK_STATE,
        MOVE,
        ATTACK,
        TAKE_DAMAGE,
        KNOCKBACK,
        STUN,
        DIE,
        SELF_DESTRUCT,
    }
    
    protected override void OnAwake()
    {
        base.OnAwake();
        // The clips sleep through damage must be assigned, because their names are read without a
        // null check.
        _aniStates = new AnimationStates();

        _aniStates.sleep = defaultAnimation[aniClips.sleep.name];
        _aniStates.damageOnSleep = defaultAnimation[aniClips.damageOnSleep.name];
        _aniStates.awake = defaultAnimation[aniClips.awake.name];
        _aniStates.idle = defaultAnimation[aniClips.idle.name];
        _aniStates.walk = defaultAnimation[aniClips.walk.name];
        _aniStates.attack = defaultAnimation[aniClips.attack.name];
        _aniStates.damage = defaultAnimation[aniClips.damage.name];

        // die and selfDestruct are optional; when present they are taken from dieAnimation if that
        // exists, otherwise from defaultAnimation.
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

        CurrentState = STATE.NONE;
    }

    /// <summary>
    /// Each step is awaited in turn, so effects load only after base loading completes and sounds
    /// only after effects.
    /// </summary>
    public override IEnumerator LoadStuffs()
    {
        yield return StartCoroutine(base.LoadStuffs());
        yield return StartCoroutine(LoadEffects());
        yield return StartCoroutine(LoadSounds());
    }
    protected virtual IEnumerator LoadEffects()
    {
        // Empty names skip loading, which matches the check the PlayFx methods make at play time.
        if (fxOnState.damage.name != string.Empty)
        {
            yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.damage.name));
        }

        if (fxOnState.die.name != string.Empty)
        {
            yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.die.name));
        }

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

    /// <summary>
    /// PLAY starts the enemy asleep. On stage clear or game over, a living enemy stops its
    /// coroutines and drops to NONE, while a dead one is left alone so its death sequence can
    /// finish.
    /// </summary>
    protected override void OnChangePlayState(PlayManager.STATE playState)
    {
        if (playState == PlayManager.STATE.PLAY)
        {
            StartOperation(false);
        }
        else if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
        {
            if (_isDie == false)
            {
                StopAllCoroutines();
                SetState(STATE.NONE, true);
            }
        }
    }
    
    /// <summary>
    /// Every start, whether spawned or not, clears the awake flag and begins in SLEEP.
    /// </summary>
    public override void StartOperation(bool isSpawn)
    {
        base.StartOperation(isSpawn);

        _isAwake = false;

        SetState(STATE.SLEEP, false);
    }

    public override void FinishOperation()
    {
        base.FinishOperation();
    }

    /// <summary>
    /// SLEEP has no timer; it only ends when TakeDamage changes the state.
    /// </summary>
    protected virtual IEnumerator SLEEP_EnterState()
    {
        yield return StateMachines.PlayAnimation(_aniStates.sleep);
    }

    protected virtual void SLEEP_Update()
    {
        if (IsUpdatable() == false)
            return;

        CommonState_Update();
    }

    /// <summary>
    /// Uses the same damage sound and effect as TAKE_DAMAGE but plays the sleep-specific clip. The
    /// timer is reset so the Update can wait out the clip's length.
    /// </summary>
    protected virtual IEnumerator TAKE_DAMAGE_ON_SLEEP_EnterState()
    {
        PlaySfxDamage();
        PlayFxDamage();

        _animation.Play(aniClips.damageOnSleep.name);

        _updateStateTime = 0.0f;
        yield break;
    }

    protected virtual void TAKE_DAMAGE_ON_SLEEP_Update()
    {
        if (IsUpdatable() == false)
            return;

        CommonState_Update();

        // Time accumulates only on updatable frames because of the early return above. For
        // example, a 0.8 s clip moves to AWAKE after just over 0.8 s of such frames.
        _updateStateTime += Time.deltaTime;
        if(_updateStateTime > aniClips.damageOnSleep.length)
        {
            SetState(STATE.AWAKE, false);
        }
    }

    protected virtual IEnumerator AWAKE_EnterState()
    {
        // Set on entry, before the wake animation ends, so hits during waking already take the
        // awake branches in TakeDamage.
        _isAwake = true;

        _animation.Play(aniClips.awake.name);

        _updateStateTime = 0.0f;
        yield break;
    }

    protected virtual void AWAKE_Update()
    {
        if (IsUpdatable() == false)
            return;

        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        if (_updateStateTime > aniClips.awake.length)
        {
            SetState(STATE.IDLE, false);
        }
    }

    protected virtual IEnumerator IDLE_EnterState()
    {
        _animation.Play(aniClips.idle.name);

        _updateStateTime = 0.0f;
        yield break;

    }

    protected virtual void IDLE_Update()
    {
        if (IsUpdatable() == false)
            return;

        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        // With idleCycle 3.0, the enemy re-checks its surroundings after 3 s of updatable idle
        // frames.
        if (_updateStateTime >= idleCycle)
        {
            SetState(STATE.CHECK_STATE, false);
            return;
        }
    }

    /// <summary>
    /// Resolves entirely on entry by setting the next state at once. A MOVE result is further gated
    /// by ProbabilityMoving, and a failed roll returns to IDLE for another idleCycle.
    /// </summary>
    protected virtual IEnumerator CHECK_STATE_EnterState()
    {
        STATE nextState = CheckState();
        if (nextState == STATE.MOVE)
        {
            int rand = UnityEngine.Random.Range(0, 100);
            if( rand < ProbabilityMoving)
            {
                SetState(STATE.MOVE, false);
            }
            else
            {
                SetState(STATE.IDLE, false);
            }
        }
        else
        {
            SetState(nextState, false);
        }


        yield break;

    }

    protected virtual void CHECK_STATE_Update()
    {
        if (IsUpdatable() == false)
            return;

        CommonState_Update();
    }
    
    protected virtual IEnumerator MOVE_EnterState()
    {
        // The destination is fixed at entry. For example, z 10 with moveRange 0.5 gives a target z
        // of 9.5.
        _destMovePos = _transform.position;
        _destMovePos.z -= moveRange;

        _animation.Play(aniClips.walk.name);

        yield break;
    }

    protected virtual void MOVE_Update()
    {
        if (IsUpdatable() == false)
            return;

        CommonState_Update();

        // Re-checked every frame so that stun or a target coming into range interrupts walking;
        // here the state is changed by assigning CurrentState directly.
        STATE nextState = CheckState();
        if (nextState != STATE.MOVE)
        {
            CurrentState = nextState;
            return;
        }

        // Copying the current x keeps MoveTowards from steering sideways. Each frame steps
        // Time.deltaTime * MoveSpeed; for example, speed 1 at 0.02 s per frame moves 0.02 units.
        _destMovePos.x = _transform.position.x;
        _transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * MoveSpeed);
        if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
        {
            SetState(STATE.IDLE, false);
        }

        // Tested after the step on every frame, including the frame that reaches the destination;
        // once z is -14.5 or lower, GameOver is called.
        if (_transform.position.z <= -14.5f)
        {
            PlayManager.Instance.GameOver();

            return;
        }
    }

    protected virtual IEnumerator ATTACK_EnterState()
    {
        // float.MinValue keeps the Update timer far below the clip length while meleeAttackDelay
        // elapses, since adding deltaTime to it stays hugely negative. The timer is reset to zero
        // when the attack clip actually starts.
        _updateStateTime = float.MinValue;
        yield return new WaitForSeconds(meleeAttackDelay);
        
        _animation.Play(aniClips.attack.name);
        
        _updateStateTime = 0.0f;
    }

    protected virtual void ATTACK_Update()
    {
        if (IsUpdatable() == false)
            return;

        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        // After the attack clip ends, CHECK_STATE decides again whether to keep attacking, move or
        // idle.
        if (_updateStateTime > aniClips.attack.length)
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }
    
    protected virtual IEnumerator TAKE_DAMAGE_EnterState()
    {
        PlaySfxDamage();
        PlayFxDamage();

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
            SetState(STATE.CHECK_STATE, false);
        }
    }

    protected virtual IEnumerator KNOCKBACK_EnterState()
    {
        PlaySfx(sfxOnState.damage);
        PlayFx(fxOnState.damage);

        // The knockback destination is computed once from the distance stored by TakeDamage.
        _destMovePos = GetKnockbackDestPosition(_transform.position, _knockbackDistance);
        _animation.Play(aniClips.damage.name);

        yield break;
    }
    
    protected virtual void KNOCKBACK_Update()
    {
        if (IsUpdatable() == false)
            return;

        CommonState_Update();

        // As in MOVE, x follows the current position; the speed comes from the damage delivery
        // rather than MoveSpeed.
        _destMovePos.x = _transform.position.x;
        _transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * _knockbackSpeed);
        if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }

    /// <summary>
    /// STUN has no enter coroutine here; it polls IsStun and goes back to CHECK_STATE once the stun
    /// clears.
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

    /// <summary>
    /// When throwWhenDie is set, the enemy is thrown. Otherwise the die animation plays if it was
    /// resolved, and if not, the throw is used as a fallback. FinishOperation runs after whichever
    /// of these completes.
    /// </summary>
    protected virtual IEnumerator DIE_EnterState()
    {
        base.Die();
        PlaySfxDie();
        PlayFxDie();

        if (_throwDelivery.throwWhenDie == true)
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
        PlaySFxSelfDestruct();
        PlayFxSelfDestruct();

        if (_aniStates.selfDestruct != null)
        {
            yield return StateMachines.PlayAnimation(_aniStates.selfDestruct);
        }
        else
        {
            // Without a self-destruct animation, a throw is built from the current position,
            // moving backward along -z by DIE_THROW_DISTANCE over DIE_THROW_TIME, starting now.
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
    /// Repeats the IsUpdatable guard, so direct calls from overriding states also respect it.
    /// </summary>
    protected override void CommonState_Update()
    {
        if (IsUpdatable() == false)
            return;

        base.CommonState_Update();
    }

    /// <summary>
    /// Stun takes priority. If the box cast finds nothing, the result is MOVE. A hit with an attack
    /// tag gives ATTACK and records _trAttackTarget, and any other found tag gives IDLE.
    /// </summary>
    protected virtual STATE CheckState()
    {
        if (IsStun == true)
        {
            return STATE.STUN;
        }

        STATE nextState = STATE.MOVE;
        Transform targetTr = SearchTargetByBoxCast(_checkTargetTags, meleeAttackRange);
        if (targetTr != null)
        {
            for (int i = 0; i < _attackTargetTags.Length; ++i)
            {
                if (targetTr.CompareTag(_attackTargetTags[i]) == true)
                {
                    _trAttackTarget = targetTr;

                    nextState = STATE.ATTACK;
                    break;
                }
            }

            if (nextState != STATE.ATTACK)
            {
                nextState = STATE.IDLE;
            }
        }

        return nextState;
    }
    
    /// <summary>
    /// Dead enemies ignore damage. A surviving hit leads to TAKE_DAMAGE_ON_SLEEP while asleep,
    /// KNOCKBACK when awake with a positive knockbackDistance (storing that distance and speed),
    /// and TAKE_DAMAGE otherwise. When the hp returned by base is zero or less, the enemy enters
    /// DIE.
    /// </summary>
    public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        if (_isDie == true)
            return _hp;

        _hp = base.TakeDamage(damageDelivery);
        if (_hp > 0)
        {
            if (_isAwake == false)
            {
                SetState(STATE.TAKE_DAMAGE_ON_SLEEP, false);
            }
            else if (damageDelivery.knockbackDistance > 0)
            {
                _knockbackDistance = damageDelivery.knockbackDistance;
                _knockbackSpeed = damageDelivery.knockbackSpeed;
                SetState(STATE.KNOCKBACK, false);
            }
            else
            {
                SetState(STATE.TAKE_DAMAGE, false);
            }
        }
        else
        {
            SetState(STATE.DIE, true);
        }

        return _hp;
    }

    /// <summary>
    /// Enters SELF_DESTRUCT immediately, whatever the current state.
    /// </summary>
    public override void SelfDestruct()
    {
        SetState(STATE.SELF_DESTRUCT, true);
    }

    public override void Teleport(Vector3 position)
    {
        base.Teleport(position);

        // Keeps the walk or knockback destination's x in line with the new position.
        _destMovePos.x = position.x;
    }

    /// <summary>
    /// Runs from an animation event during the attack clip. It re-tests that the recorded target is
    /// still within melee range, so a target that has moved away takes no hit. It sends a plain
    /// melee hit with no knockback; DontRequireReceiver lets targets without TakeDamage ignore it.
    /// </summary>
    void OnAnimationEvent_GiveAttackDamage()
    {
        if (IsUpdatable() == false)
            return;

        if (_trAttackTarget != null && IsTargetByBoxCast(_trAttackTarget, meleeAttackRange) == true)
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

            _trAttackTarget.SendMessage("TakeDamage", damageDelivery, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Plays the first entry whose name matches, at that entry's transform if one is set or else at
    /// the enemy's position; names with no match only log a warning.
    /// </summary>
    private void OnAnimationEffectEvent(string effectName)
    {
        for (int i = 0; i < fxOnAnimation.Length; ++i)
        {
            if (fxOnAnimation[i].name == effectName)
            {
                EffectManager.Instance.Play(fxOnAnimation[i].name, fxOnAnimation[i].transform != null ? fxOnAnimation[i].transform.position : _transform.position);
                return;
            }
        }

        Debug.LogWarning("Can't find effect: " + effectName);
    }

    /// <summary>
    /// Plays the first matching sound name as a one-shot; names with no match only log a warning.
    /// </summary>
    private void OnAnimationSoundEvent(string soundName)
    {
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

    /// <summary>
    /// Skipped when no damage effect name is set. It plays at the effect's transform if one is set,
    /// otherwise at the enemy's position, the same rule the other PlayFx methods follow.
    /// </summary>
    protected virtual void PlayFxDamage()
    {
        if (fxOnState.damage.name != string.Empty)
        {
            EffectManager.Instance.Play(fxOnState.damage.name, fxOnState.damage.transform != null ? fxOnState.damage.transform.position : _transform.position);
        }
    }

    protected virtual void PlayFxDie()
    {
        if (fxOnState.die.name != string.Empty)
        {
            EffectManager.Instance.Play(fxOnState.die.name, fxOnState.die.transform != null ? fxOnState.die.transform.position : _transform.position);
        }
    }

    protected virtual void PlayFxSelfDestruct()
    {
        if (fxOnState.selfDestruct.name != string.Empty)
        {
            EffectManager.Instance.Play(fxOnState.selfDestruct.name, fxOnState.selfDestruct.transform != null ? fxOnState.selfDestruct.transform.position : _transform.position);
        }
    }

    protected virtual void PlaySfxDamage()
    {
        if (sfxOnState.damage != string.Empty)
        {
            SoundManager.Instance.PlayOneShot(sfxOnState.damage);
        }
    }

    protected virtual void PlaySfxDie()
    {
        if (sfxOnState.die != string.Empty)
        {
            SoundManager.Instance.PlayOneShot(sfxOnState.die);
        }
    }

    protected virtual void PlaySFxSelfDestruct()
    {
        if (sfxOnState.selfDestruct != string.Empty)
        {
            SoundManager.Instance.PlayOneShot(sfxOnState.selfDestruct);
        }
    }
}
/**
 * @}
 */
