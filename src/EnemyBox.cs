/*
 * Drives a box-shaped enemy through a state machine keyed by the STATE enum, where each state
 * value has methods named after it for entering and for per-frame updating, switched through
 * SetState. OnAwake resolves the configured clips into animation states and parks the box in NONE.
 * LoadStuffs preloads the named effects and sounds, and the play manager's PLAY notice starts the
 * loop at IDLE. From IDLE the box periodically runs CheckState, which box-casts ahead and picks
 * stun, a delayed melee attack, a short random step toward negative z, or another idle. Damage,
 * knockback, death and self-destruct are entered from TakeDamage and SelfDestruct, while animation
 * events deliver attack damage and play the effects and sounds listed per animation.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 상자형 몬스터 클래스
/// </summary>
public class EnemyBox : Enemy
{
    #region Class
    /// <summary>
    /// Clips set in the inspector; OnAwake looks each one up by name, so every clip name must exist
    /// in the matching animation component, and only die and selfDestruct may be left null.
    /// </summary>
    [System.Serializable]
    public class AnimationClips
    {
        //하위 기본 애니메이션 (무작위)
        public AnimationClip[] idles;
        //이동
        public AnimationClip walk;
        //공격
        public AnimationClip attack;
        //피격
        public AnimationClip damage;
        //사망
        public AnimationClip die;
        //자폭
        public AnimationClip selfDestruct;
    }

    /// <summary>
    /// Filled in OnAwake; die and selfDestruct stay null when their clips are unset, which makes
    /// the die and self-destruct states throw the block instead of animating.
    /// </summary>
    [System.Serializable]
    public class AnimationStates
    {
        public AnimationState[] idles;
        public AnimationState walk;
        public AnimationState attack;
        public AnimationState damage;
        public AnimationState die;
        public AnimationState selfDestruct;
    }

    /// <summary>
    /// Effects played on entering spawn, damage or knockback, die and self-destruct; LoadEffects
    /// preloads the spawn, damage and die entries whose name is non-empty.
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
    /// Sound names played together with the matching state effects; LoadSounds preloads the spawn,
    /// damage and die names when they are non-empty.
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

    #region Variables
    [Header("[Setting Animation State]")]
    public AnimationClips aniClips;
    /// <summary>
    /// Stays null until OnAwake builds it.
    /// </summary>
    protected AnimationStates _aniStates = null;

    [Header("[Setting Effect]")]
    public EffectOnState fxOnState;
    /// <summary>
    /// Searched by name whenever an animation fires OnAnimationEffectEvent; an entry's transform,
    /// if set, supplies the play position.
    /// </summary>
    public GlobalDefines.EffectInformation[] fxOnAnimation;

    [Header("[Setting Sound]")]
    public SoundOnState sfxOnState;
    /// <summary>
    /// Only names listed here can be played by OnAnimationSoundEvent.
    /// </summary>
    public string[] sfxOnAnimation;

    [Header("[Setting State Action]")]
    public float idleCycle = 3.0f;
    /// <summary>
    /// Compared against Random.Range(1, 100), an int from 1 to 99, so a value of 30 moves on rolls
    /// 1 to 29, that is 29 of 99 checks.
    /// </summary>
    public int ProbabilityMoving = 30;
    /// <summary>
    /// Distance of one MOVE step along negative z.
    /// </summary>
    public float moveRange = 0.5f;
    #endregion

    #region MonoBehaviour Functions
    /// <summary>
    /// A subset of the checked tags, so a PROP hit stops the box without being attacked.
    /// </summary>
    protected readonly string[] _attackTargetTags = new string[] { "PADDLE", "DEFENDER" };
    protected readonly string[] _checkTargetTags = new string[] { "PADDLE", "DEFENDER", "PROP" };

    /// <summary>
    /// Every idle, walk, attack and damage clip must be assigned; a null one throws here when its
    /// name is read.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        _aniStates = new AnimationStates();
        _aniStates.idles = new AnimationState[aniClips.idles.Length];
        for (int i = 0; i < aniClips.idles.Length; ++i)
        {
            _aniStates.idles[i] = defaultAnimation[aniClips.idles[i].name];
        }
        _aniStates.walk = defaultAnimation[aniClips.walk.name];
        _aniStates.attack = defaultAnimation[aniClips.attack.name];
        _aniStates.damage = defaultAnimation[aniClips.damage.name];

		// die and selfDestruct come from dieAnimation when that component exists, otherwise from
		// defaultAnimation.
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

        // The box stays inert in NONE until StartOperation picks IDLE or SPAWN.
        SetState(STATE.NONE, true);
    }
    #endregion

    #region Load
    /// <summary>
    /// Each step is yielded, so base loading finishes before effects load, and effects before
    /// sounds.
    /// </summary>
    public override IEnumerator LoadStuffs()
    {
        yield return StartCoroutine(base.LoadStuffs());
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

        // Every named animation effect is preloaded so OnAnimationEffectEvent can play it later.
        for (int i = 0; i < fxOnAnimation.Length; i++)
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

        for (int i = 0; i < sfxOnAnimation.Length; i++)
        {
            if (sfxOnAnimation[i] != string.Empty)
            {
                yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[i]));
            }
        }
    }
    #endregion

    #region State Functions
    /// <summary>
    /// PLAY starts without spawn feedback; on stage clear or game over a living box stops its
    /// coroutines and drops to NONE, while a dying box keeps its die coroutine running.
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

    public override void StartOperation(bool isSpawn)
    {
        base.StartOperation(isSpawn);

        // false skips SPAWN and its feedback, going straight to IDLE.
        if (isSpawn == false)
        {
            SetState(STATE.IDLE, false);
        }
        else
        {
            SetState(STATE.SPAWN, false);
        }
    }
    #endregion

    #region State - Spawn Functions
    /// <summary>
    /// Plays spawn sound and effect, then hands over to IDLE at once.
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
        if (IsUpdatable() == false)
        {
            return;
        }

        CommonState_Update();
    }
    #endregion
    
    #region State - Idle Functions
    public enum STATE
    {
        NONE,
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
        SELF_DESTRUCT
    }

    protected virtual IEnumerator IDLE_EnterState()
    {
        // The int overload excludes the max, so any idle clip can be chosen; idles must not be
        // empty or indexing throws.
        int index = UnityEngine.Random.Range(0, aniClips.idles.Length);
        _animation.Play(aniClips.idles[index].name);

        // Restarting the timer makes each IDLE visit last idleCycle seconds.
        _updateStateTime = 0.0f;
        yield break;
    }

    protected virtual void IDLE_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        if (_updateStateTime >= idleCycle)
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }

    protected virtual IEnumerator CHECK_STATE_EnterState()
    {
        // CheckState yields MOVE only when nothing is in range, and the roll turns most of those
        // into another idle; every branch leaves this state, so CHECK_STATE is never held.
        STATE nextState = CheckState();
        if (nextState == STATE.MOVE)
        {
            int random = UnityEngine.Random.Range(1, 100);
            if (random < ProbabilityMoving)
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
    #endregion

    #region State - Move Functions
    protected virtual IEnumerator MOVE_EnterState()
    {
        // The target is fixed on entry: from z 2 with moveRange 0.5 the box walks to z 1.5 and
        // then idles.
        _destMovePos = _transform.position;
        _destMovePos.z -= moveRange;

        _animation.Play(aniClips.walk.name);
        
        yield break;
    }

    protected virtual void MOVE_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        CommonState_Update();

        // Rechecked every frame so a stun or a target entering range interrupts the walk.
        STATE nextState = CheckState();
        if (nextState != STATE.MOVE)
        {
            SetState(nextState, false);
            return;
        }

        // MoveTowards never overshoots, so MoveSpeed units per second bring the box exactly onto
        // the target.
        _transform.position = (Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * MoveSpeed));
        if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
        {
            SetState(STATE.IDLE, false);
        }

        // Tested after the step, so crossing the threshold ends the game even on the frame that
        // also reached the target and set IDLE.
        if (_transform.position.z <= -14.5f)
        {
            PlayManager.Instance.GameOver();
            return;
        }
    }
    #endregion

    #region State - Attack Functions
    protected virtual IEnumerator DELAY_ATTACK_EnterState()
    {
        // Timer restarts so the wind-up lasts meleeAttackDelay seconds.
        _updateStateTime = 0.0f;
        yield break;
    }

    protected virtual void DELAY_ATTACK_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        // Strict comparison, so at least meleeAttackDelay seconds must pass before ATTACK.
        if (_updateStateTime > meleeAttackDelay)
        {
            SetState(STATE.ATTACK, false);
        }
    }

    /// <summary>
    /// Damage comes from OnAnimationEvent_GiveAttackDamage fired by the clip; this state only waits
    /// out the clip length before rechecking.
    /// </summary>
    protected virtual IEnumerator ATTACK_EnterState()
    {
        _animation.Play(aniClips.attack.name);

        _updateStateTime = 0.0f;
        yield break;
    }

    protected virtual void ATTACK_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        if (_updateStateTime > aniClips.attack.length)
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }
    #endregion

    #region State - Damage Functions
    /// <summary>
    /// Waits the damage clip's length, then rechecks what to do.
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
        if (IsUpdatable() == false)
        {
            return;
        }

        CommonState_Update();

        _updateStateTime += Time.deltaTime;
        if (_updateStateTime > aniClips.damage.length)
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }
    #endregion

    #region State - Knockback Functions
    protected virtual IEnumerator KNOCKBACK_EnterState()
    {
        PlaySfx(sfxOnState.damage);
        PlayFx(fxOnState.damage);

        // Uses the distance that TakeDamage stored just before switching here.
        _destMovePos = GetKnockbackDestPosition(_transform.position, _knockbackDistance);
        _animation.Play(aniClips.damage.name);
        yield break;
    }

    protected virtual void KNOCKBACK_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        CommonState_Update();

        // Pinning the target's x to the current x limits the slide to y and z.
        _destMovePos.x = _transform.position.x;
        _transform.position = (Vector3.MoveTowards(_transform.position, _destMovePos, Time.deltaTime * _knockbackSpeed));
        if (UtilFunctions.Vector3Equal(_transform.position, _destMovePos))
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }
    #endregion

    #region State - Stun Functions
    protected virtual void STUN_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        CommonState_Update();

        // STUN has no enter step; it holds until IsStun clears.
        if (IsStun == false)
        {
            SetState(STATE.CHECK_STATE, false);
        }
    }
    #endregion

    #region State - Die Functions
    protected virtual IEnumerator DIE_EnterState()
    {
        // Die runs before any feedback or animation, and FinishOperation only after the throw or
        // animation coroutine completes.
        Die();

        PlaySfx(sfxOnState.die);
        PlayFx(fxOnState.die);

        // A fatal hit asking for a throw wins over the die animation; with neither flag nor
        // animation the block is thrown anyway.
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
    #endregion

    #region State - Self Destruct Functions
    protected virtual IEnumerator SELF_DESTRUCT_EnterState()
    {
        Die();

        PlaySfx(sfxOnState.selfDestruct);
        PlayFx(fxOnState.selfDestruct);

        if (_aniStates.selfDestruct != null)
        {
            yield return StateMachines.PlayAnimation(_aniStates.selfDestruct);
        }
        else
        {
            // Without a self-destruct animation the throw is built here: from the current
            // position, DIE_THROW_DISTANCE toward negative z, over DIE_THROW_TIME starting now.
            _throwDelivery.sender = GlobalDefines.OBJECT_TYPE.Self;
            _throwDelivery.startPos = _transform.position;
            _throwDelivery.finishPos = _transform.position - Vector3.forward * GlobalDefines.DIE_THROW_DISTANCE;
            _throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
            _throwDelivery.startTime = Time.time;
            yield return StartCoroutine(ThrowBlock(_throwDelivery));
        }

        FinishOperation();
    }
    #endregion
    
    #region Common State Functions
    /// <summary>
    /// Repeats the IsUpdatable guard so the base update is skipped even for callers that do not
    /// check first.
    /// </summary>
    protected override void CommonState_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        base.CommonState_Update();
    }
    #endregion

    #region Public Functions
    public override void FinishOperation()
    {
        base.FinishOperation();
    }

    /// <summary>
    /// Stun wins first; otherwise a box-cast of meleeAttackRange finds the nearest checked target,
    /// a paddle or defender becomes the attack target with DELAY_ATTACK, a prop gives IDLE, and no
    /// hit gives MOVE.
    /// </summary>
    protected virtual STATE CheckState()
    {
        if (IsStun == true)
        {
            return STATE.STUN;
        }

        STATE nextState = STATE.MOVE;
        Transform result = null;

        result = SearchTargetByBoxCast(_checkTargetTags, meleeAttackRange);
        if (result != null)
        {
            for (int i = 0; i < _attackTargetTags.Length; ++i)
            {
                if (result.CompareTag(_attackTargetTags[i]))
                {
                    _trAttackTarget = result;
                    nextState = STATE.DELAY_ATTACK;
                    break;
                }
            }

            if (nextState != STATE.DELAY_ATTACK)
            {
                nextState = STATE.IDLE;
            }
        }

        return nextState;
    }
    
    public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        // A dead box ignores further hits and reports its current hp.
        if (_isDie == true)
        {
            return _hp;
        }

        _hp = base.TakeDamage(damageDelivery);
        if (_hp > 0.0f)
        {
            // Surviving hits with a knockback distance save distance and speed for the knockback
            // state; otherwise the short damage reaction plays, and hp at or below zero forces
            // DIE.
            if (damageDelivery.knockbackDistance > 0.0f)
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

    public override void SelfDestruct()
    {
        // Forced like DIE, so self-destruct takes over from any current state.
        SetState(STATE.SELF_DESTRUCT, true);
    }

    public override void Teleport(Vector3 position)
    {
        base.Teleport(position);

        // Resetting the move target to the new spot keeps MOVE or KNOCKBACK from pulling the box
        // back toward its old destination.
        _destMovePos = position;
    }
    #endregion

    #region Animation Event Functions
    private void OnAnimationEvent_GiveAttackDamage()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        // Rechecks range at the hit frame, so a target that left during the wind-up takes no
        // damage.
        if (_trAttackTarget != null && IsTargetByBoxCast(_trAttackTarget, meleeAttackRange) == true)
        {
            GlobalDefines.DamageDelivery damageDelivery;
            damageDelivery.sender = GlobalDefines.OBJECT_TYPE.Enemy;
            damageDelivery.throwWhenDie = false;
            damageDelivery.instantDeath = false;
            // Only melee power is sent, with no knockback, hp ratio or ball counts.
            damageDelivery.damage = _tbLevel.meleePower;
            damageDelivery.hpDamageRatio = 0.0f;
            damageDelivery.hitPos = _transform.position;
            damageDelivery.knockbackSpeed = 0.0f;
            damageDelivery.knockbackDistance = 0.0f;
            damageDelivery.ballBounceCount = 0;
            damageDelivery.ballKillCount = 0;
            // A target without a TakeDamage receiver is ignored rather than raising an error.
            _trAttackTarget.SendMessage("TakeDamage", damageDelivery, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnAnimationEffectEvent(string effectName)
    {
        // The first entry whose name matches wins; the play position is the entry's transform if
        // set, else the box itself.
        for (int i = 0; i < fxOnAnimation.Length; i++)
        {
            if (fxOnAnimation[i].name == effectName)
            {
				EffectManager.Instance.Play(fxOnAnimation[i].name, fxOnAnimation[i].transform != null ? fxOnAnimation[i].transform.position : _transform.position);
                return;
            }
        }
        Debug.LogWarning("Can't find effect: "+ effectName);
    }

    private void OnAnimationSoundEvent(string soundName)
    {
        for (int i = 0; i < sfxOnAnimation.Length; i++)
        {
            // The first matching listed name plays as a one-shot; an unlisted name only logs a
            // warning.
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
