/*
 * Drives a melee enemy through per-state handlers. After its effects and sounds are loaded, it
 * enters SPAWN or IDLE when play starts. It then keeps returning to CHECK_STATE, which picks one
 * of three paths: stun, walking along z toward a fixed line, or a delayed melee attack on a tagged
 * target found by box cast. Damage taken while alive leads to knockback or a short damage
 * reaction, then back to CHECK_STATE; zero hp or a self-destruct request runs a death sequence
 * that ends in FinishOperation. Handlers share _updateStateTime as a per-state timer and
 * _destMovePos as the movement goal, and animation events deliver the attack damage and play named
 * effects and sounds.
 */
using System;
using System.Collections;
using UnityEngine;

public class EnemyMohican : Enemy
{
    /// <summary>
    /// Each value pairs with the handlers below named after it. CHECK_STATE has only an enter
    /// handler, so it decides and switches at once; STUN has only an update handler.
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
        TAKE_DAMAGE,
        KNOCKBACK,
        STUN,
        DIE,
        SELF_DESTRUCT,
    }

    /// <summary>
    /// The idle, walk, attack and damage clips are read in OnAwake without a null check, so they
    /// must be assigned; die and selfDestruct may stay null.
    /// </summary>
    [Serializable]
    public class AnimationClips
    {
        public AnimationClip idle;
        public AnimationClip walk;
        public AnimationClip attack;
        public AnimationClip damage;
        public AnimationClip die;
        public AnimationClip selfDestruct;
    }

    /// <summary>
    /// Filled in OnAwake from the clip names; a null die or selfDestruct entry changes how the
    /// death sequences run.
    /// </summary>
    [Serializable]
    public class AnimationStates
    {
        public AnimationState idle;
        public AnimationState walk;
        public AnimationState attack;
        public AnimationState damage;
        public AnimationState die;
        public AnimationState selfDestruct;
    }

    /// <summary>
    /// An entry whose name is empty is skipped by LoadEffects.
    /// </summary>
    [Serializable]
    public class EffectOnState
    {
        public GlobalDefines.EffectInformation spawn;
        public GlobalDefines.EffectInformation damage;
        public GlobalDefines.EffectInformation die;
        public GlobalDefines.EffectInformation selfDestruct;
    }

    /// <summary>
    /// An empty string is skipped by LoadSounds.
    /// </summary>
    [Serializable]
    public class SoundOnState
    {
        public string spawn;
        public string damage;
        public string die;
        public string selfDestruct;
    }

    /// <summary>
    /// Used only when a hit lands in front of the collider and the damage carries no knockback of
    /// its own.
    /// </summary>
    [Header("[Setting State Action]")]
    public float knockbackDistanceByFrontDamage;
    public float knockbackSpeedByFrontDamage;

    [Header("[Setting Animation State]")]
    public AnimationClips aniClips;
    protected AnimationStates _aniStates;

    [Header("[Setting Effect]")]
    public EffectOnState fxOnState;
    /// <summary>
    /// Matched by name in OnAnimationEffectEvent; an entry with a transform plays there, otherwise
    /// at this enemy's position.
    /// </summary>
    public GlobalDefines.EffectInformation[] fxOnAnimation;

    [Header("[Setting Sound]")]
    public SoundOnState sfxOnState;
    public string[] sfxOnAnimation;

    /// <summary>
    /// Tags searched by the box cast in CheckState; ENEMY is included, so other enemies in range
    /// can also become attack targets.
    /// </summary>
    protected readonly string[] _attackTargetTags = new string[]
    {
        "PADDLE",
        "DEFENDER",
        "PROP",
        "ENEMY",
    };

    protected override void OnAwake()
    {
        base.OnAwake();

        _aniStates = new AnimationStates();
        _aniStates.idle = defaultAnimation[aniClips.idle.name];
        _aniStates.walk = defaultAnimation[aniClips.walk.name];
        _aniStates.attack = defaultAnimation[aniClips.attack.name];
        _aniStates.damage = defaultAnimation[aniClips.damage.name];

        // The die state prefers the dieAnimation component when present, otherwise the default
        // one; if it stays null, DIE_EnterState throws the block instead.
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

        // Resolved the same way as die; if it stays null, SELF_DESTRUCT_EnterState builds its own
        // throw.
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

        // Holds in NONE until StartOperation picks SPAWN or IDLE.
        CurrentState = STATE.NONE;
    }

    /// <summary>
    /// Runs the base loading, then effects, then sounds, each finishing before the next starts.
    /// </summary>
    public override IEnumerator LoadStuffs()
    {
        yield return StartCoroutine(base.LoadStuffs());
        yield return StartCoroutine(LoadEffects());
        yield return StartCoroutine(LoadSounds());
    }

    /// <summary>
    /// Preloads the spawn, damage and die effects plus every named fxOnAnimation entry, one load at
    /// a time.
    /// </summary>
    protected virtual IEnumerator LoadEffects()
    {
        if (fxOnState.spawn.name != String.Empty)
        {
            yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.spawn.name));
        }

        if (fxOnState.damage.name != String.Empty)
        {
            yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.damage.name));
        }

        if (fxOnState.die.name != String.Empty)
        {
            yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.die.name));
        }

        for (int i = 0; i < fxOnAnimation.Length; ++i)
        {
            if (fxOnAnimation[i].name != String.Empty)
            {
                yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnAnimation[i].name));
            }
        }
    }

    /// <summary>
    /// Preloads the spawn, damage and die sounds plus every non-empty sfxOnAnimation entry, one at
    /// a time.
    /// </summary>
    protected virtual IEnumerator LoadSounds()
    {
        if (sfxOnState.spawn != String.Empty)
        {
            yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.spawn));
        }

        if (sfxOnState.damage != String.Empty)
        {
            yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.damage));
        }

        if (sfxOnState.die != String.Empty)
        {
            yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.die));
        }

        for (int i = 0; i < sfxOnAnimation.Length; ++i)
        {
            if (sfxOnAnimation[i] != String.Empty)
            {
                yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[i]));
            }
        }
    }

    protected override void OnChangePlayState(PlayManager.STATE playState)
    {
        // On PLAY the enemy starts without the spawn feedback.
        if (playState == PlayManager.STATE.PLAY)
        {
            StartOperation(false);
        }
        else if (playState == PlayManager.STATE.CLEAR_STAGE ||
                 playState == PlayManager.STATE.GAME_OVER)
        {
            // A dying enemy is left alone so its death sequence can finish; otherwise all its
            // coroutines stop and the state is forced to NONE.
            if (!_isDie)
            {
                base.StopAllCoroutines();
                SetState(STATE.NONE, true);
            }
        }
    }

    public override void StartOperation(bool isSpawn)
    {
        base.StartOperation(isSpawn);

        // isSpawn chooses SPAWN, which plays spawn sound and effect first; both paths end in IDLE.
        if (!isSpawn)
        {
            SetState(STATE.IDLE, false);
        }
        else
        {
            SetState(STATE.SPAWN, false);
        }
    }

    public override void FinishOperation()
    {
        base.FinishOperation();
    }

    #region ##### STATE
    /// <summary>
    /// Plays the spawn feedback and leaves for IDLE in the same step.
    /// </summary>
    protected virtual IEnumerator SPAWN_EnterState()
    {
        PlaySfx(sfxOnState.spawn);
        PlayFx(fxOnState.spawn);

        SetState(STATE.IDLE, false);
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

    /// <summary>
    /// IDLE only forwards to CHECK_STATE, so every new decision goes through CheckState.
    /// </summary>
    protected virtual IEnumerator IDLE_EnterState()
    {
        SetState(STATE.CHECK_STATE, false);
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

    protected virtual IEnumerator CHECK_STATE_EnterState()
    {
        STATE state = CheckState();
        SetState(state, false);
        yield break;
    }

    /// <summary>
    /// The goal keeps the current x and y and moves z to -14.5; for example from (3, 0, 10) the
    /// goal is (3, 0, -14.5).
    /// </summary>
    protected virtual IEnumerator MOVE_EnterState()
    {
        _destMovePos = _transform.position;
        _destMovePos.z = -14.5f;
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

        // 상태전환 체크
        STATE state = CheckState();
        // The check runs before moving, so a stun or a target coming into range stops the walk on
        // that frame.
        if (state != STATE.MOVE)
        {
            SetState(state, false);
            return;
        }

        // Re-copying x keeps the walk on a straight z line even after Teleport or a sideways
        // shift.
        _destMovePos.x = _transform.position.x;
        // With MoveSpeed 2 and a 0.02 s frame the enemy advances 0.04 units, never overshooting
        // the goal.
        _transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * MoveSpeed);

        if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
        {
            SetState(STATE.IDLE, false);
        }

        // 게임오버 체크
        if (_transform.position.z <= -14.5f)
        {
            PlayManager.Instance.GameOver();
            return;
        }
    }

    protected virtual IEnumerator DELAY_ATTACK_EnterState()
    {
        // Restarts the wait; the attack begins once more than meleeAttackDelay seconds have
        // passed, e.g. 0.5 s takes about 31 frames at 60 fps.
        _updateStateTime = 0.0f;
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
        if (_updateStateTime > meleeAttackDelay)
        {
            SetState(STATE.ATTACK, false);
        }
    }

    protected virtual IEnumerator ATTACK_EnterState()
    {
        // Damage is not dealt here but by the OnAnimationEvent_GiveAttackDamage event during this
        // clip, against the target chosen in CheckState.
        _animation.Play(aniClips.attack.name);

        _updateStateTime = 0.0f;
        yield break;
    }
    protected virtual void ATTACK_Update()
    {
        if (!IsUpdatable())
        {
            return;
        }
        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        // After the clip length, CHECK_STATE searches again, so a target still in range repeats
        // the DELAY_ATTACK then ATTACK cycle.
        if (_updateStateTime > aniClips.attack.length)
        {
            SetState(STATE.CHECK_STATE, false);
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
        if (!IsUpdatable())
        {
            return;
        }
        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        // Stays in the reaction for the damage clip's length, then decides again.
        if (_updateStateTime > aniClips.damage.length)
        {
            SetState(STATE.CHECK_STATE, false);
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
        if (!IsUpdatable())
        {
            return;
        }
        CommonState_Update();

        // As in MOVE, x follows the current position so knockback only moves along the other axes
        // of the destination.
        _destMovePos.x = _transform.position.x;
        _transform.position = Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * _knockbackSpeed);

        if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }

    protected virtual void STUN_Update()
    {
        if (!IsUpdatable())
        {
            return;
        }
        CommonState_Update();

        // CheckState returns STUN first while stunned, so this waits for IsStun to clear and then
        // decides again.
        if (!IsStun)
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }

    protected virtual IEnumerator DIE_EnterState()
    {
        base.Die();

        PlaySfx(sfxOnState.die);
        PlayFx(fxOnState.die);

        // Order of checks: a requested throw wins, then the die animation if one was resolved, and
        // otherwise the block is thrown anyway; FinishOperation runs after whichever finishes.
        if (_throwDelivery.throwWhenDie)
        {
            yield return StartCoroutine(ThrowBlock(_throwDelivery));
        }
        else
        if (_aniStates.die != null)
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

        if (_aniStates.selfDestruct != null)
        {
            yield return StateMachines.PlayAnimation(_aniStates.selfDestruct);
        }
        else
        {
            // Without a self-destruct animation a throw is built from scratch instead of using any
            // earlier throw settings.
            _throwDelivery.sender = GlobalDefines.OBJECT_TYPE.Self;

            _throwDelivery.startPos = _transform.position;
            // Vector3.forward is +z, so the finish point lies DIE_THROW_DISTANCE toward -z, e.g.
            // from z 10 to z 10 minus that distance.
            _throwDelivery.finishPos = _transform.position - (Vector3.forward * GlobalDefines.DIE_THROW_DISTANCE);
            _throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
            _throwDelivery.startTime = Time.time;

            yield return StartCoroutine(ThrowBlock(_throwDelivery));
        }

        FinishOperation();
    }
    #endregion ##### STATE

    #region ##### Action
    protected override void CommonState_Update()
    {
        // The handlers already gate on IsUpdatable; repeating it here also gates any other caller
        // of the base update.
        if (!IsUpdatable())
        {
            return;
        }
        base.CommonState_Update();
    }

    /// <summary>
    /// Stun has priority; otherwise the box cast result is kept in _trAttackTarget for the attack
    /// event, and no hit means MOVE.
    /// </summary>
    protected virtual STATE CheckState()
    {
        if (IsStun)
        {
            return STATE.STUN;
        }

        STATE state = STATE.MOVE;

        _trAttackTarget = SearchTargetByBoxCast(_attackTargetTags, meleeAttackRange);
        if (_trAttackTarget != null)
        {
            state = STATE.DELAY_ATTACK;
        }

        return state;
    }

    public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        // Damage on a dead enemy is ignored and the current hp returned.
        if (_isDie)
        {
            return _hp;
        }

        _hp = base.TakeDamage(damageDelivery);
        if (_hp > 0.0f)
        {
            // 넉백이 필요한 경우
            if (damageDelivery.knockbackDistance > 0.0f)
            {
                _knockbackDistance = damageDelivery.knockbackDistance;
                _knockbackSpeed = damageDelivery.knockbackSpeed;
                SetState(STATE.KNOCKBACK, false);
            }
            // 앞에서 맞았을 때 넉백
            else if (_collider.bounds.min.x <= damageDelivery.hitPos.x
                  && damageDelivery.hitPos.x <= _collider.bounds.max.x
                  && damageDelivery.hitPos.z < _collider.bounds.min.z)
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
            // Zero or negative hp forces DIE even if another state is running.
            SetState(STATE.DIE, true);
        }

        return _hp;
    }

    /// <summary>
    /// Forces the self-destruct sequence regardless of the current state.
    /// </summary>
    public override void SelfDestruct()
    {
        SetState(STATE.SELF_DESTRUCT, true);
    }

    public override void Teleport(Vector3 position)
    {
        base.Teleport(position);
        // Keeps the movement goal's x in line with the new position.
        _destMovePos.x = position.x;
    }
    #endregion ##### Action

    #region ##### Animation Event
    void OnAnimationEvent_GiveAttackDamage()
    {
        if (!IsUpdatable())
        {
            return;
        }

        if (_trAttackTarget != null)
        {
            // Rechecks that the stored target is still within range when the hit frame plays,
            // since it may have moved since CheckState.
            if (IsTargetByBoxCast(_trAttackTarget, meleeAttackRange))
            {
                GlobalDefines.DamageDelivery damageDelivery;
                damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Enemy;
                damageDelivery.throwWhenDie = false;
                // The hit is flagged as instant death and uses the level's melee power, with no
                // knockback.
                damageDelivery.instantDeath = true;
                damageDelivery.damage = _tbLevel.meleePower;
                damageDelivery.hpDamageRatio = 0.0f;
                // The hit position is this enemy's own position.
                damageDelivery.hitPos = _transform.position;
                damageDelivery.knockbackSpeed = 0.0f;
                damageDelivery.knockbackDistance = 0.0f;
                damageDelivery.ballBounceCount = 0;
                damageDelivery.ballKillCount = 0;

                // DontRequireReceiver lets a target without a TakeDamage method ignore the hit.
                _trAttackTarget.SendMessage("TakeDamage", damageDelivery, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void OnAnimationEffectEvent(string effectName)
    {
        // Only the first entry with a matching name is played; no match logs a warning.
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

    void OnAnimationSoundEvent(string soundName)
    {
        // Only the first matching name is played once; no match logs a warning.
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
    #endregion ##### Animation Event
}
