/*
 * A garbage-can prop that gives its first surviving hit a separate animation and loops an idle
 * clip between hits. StartOperation clears the damaged flag and enters IDLE_NO_DAMAGED. The first
 * hit it survives goes to TAKE_DAMAGE_FIRST, and later hits go to TAKE_DAMAGE; both play their
 * animation and then enter IDLE, which starts the idle clip. A fatal hit goes to DIE. DIE and
 * SELF_DESTRUCT call Die, play their sound and effect, then play a clip or throw the can, and
 * finish. Animation events look up preloaded effects and sounds by name.
 */
using System;
using System.Collections;
using UnityEngine;

public class PropGarbageCan : Prop
{
    public enum STATE
    {
        NONE,
        IDLE_NO_DAMAGED,
        TAKE_DAMAGE_FIRST,
        IDLE,
        TAKE_DAMAGE,
        DIE,
        SELF_DESTRUCT,
    }

    [Serializable]
    public class AnimationClips
    {
        public AnimationClip damageFirst = null;
        public AnimationClip idle = null;
        public AnimationClip damage = null;
        public AnimationClip die = null;
        public AnimationClip selfDestruct = null;
    }

    [Serializable]
    public class AnimationStates
    {
        public AnimationState damageFirst = null;
        public AnimationState idle = null;
        public AnimationState damage = null;
        public AnimationState die = null;
        public AnimationState selfDestruct = null;
    }

    [Serializable]
    public class EffectOnState
    {
        public GlobalDefines.EffectInformation damage;
        public GlobalDefines.EffectInformation die;
        public GlobalDefines.EffectInformation selfDestruct;
    }

	[Serializable]
	public class SoundOnState
	{
		public string damage;
		public string die;
		public string selfDestruct;
	}

    #region variable
    [Header("Settings")]
    protected bool damaged = false;

    [Header("Setting Animation State")]
    public AnimationClips aniClips;
    protected AnimationStates _aniStates = null;

    [Header("Setting Effect")]
    public EffectOnState fxOnState = null;
    public GlobalDefines.EffectInformation[] fxOnAnimation = null;

	[Header("Setting Sound")]
	public SoundOnState sfxOnState = null;
	public string[] sfxOnAnimation = null;
    #endregion
    
    #region functions (protected)
    protected override void OnAwake()
    {
        base.OnAwake();

        // setting states
        _aniStates = new AnimationStates();
        // The first-hit, idle and damage clips are read without a check; die and self-destruct are
        // optional.
        _aniStates.damageFirst = defaultAnimation[aniClips.damageFirst.name];
        _aniStates.idle = defaultAnimation[aniClips.idle.name];
        _aniStates.damage = defaultAnimation[aniClips.damage.name];
        if (aniClips.die != null)
        {
			// Death clips come from dieAnimation when that component exists, and from the default
			// animation otherwise.
			if( dieAnimation != null )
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

        // The state is assigned directly on awake; the can leaves NONE only when StartOperation
        // sets IDLE_NO_DAMAGED.
        CurrentState = STATE.NONE;
    }

	public override IEnumerator LoadStuffs()
	{
		yield return StartCoroutine(LoadEffects());
		yield return StartCoroutine(LoadSounds());
	}
	
	protected virtual IEnumerator LoadEffects()
	{
		// Each empty slot is skipped; the named ones load one after another.
		if( fxOnState.damage.name != string.Empty )
		{
			yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.damage.name));
		}
		if( fxOnState.die.name != string.Empty )
		{
			yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.die.name));
		}
		if( fxOnState.selfDestruct.name != string.Empty )
		{
			yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.selfDestruct.name));
		}
		// Animation-event effects are preloaded as well, so OnAnimationEffectEvent can play them
		// later.
		for(int i=0; i<fxOnAnimation.Length; ++i)
		{
            if (fxOnAnimation[i].name != string.Empty)
            {
                yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnAnimation[i].name));
            }
		}
	}
	
	protected virtual IEnumerator LoadSounds()
	{
		if( sfxOnState.damage != string.Empty )
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.damage));
		}
		if( sfxOnState.die != string.Empty )
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.die));
		}
		if( sfxOnState.selfDestruct != string.Empty )
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.selfDestruct));
		}
	    // Animation-event sounds are preloaded so OnAnimationSoundEvent can play them.
	    for(int i=0; i<sfxOnAnimation.Length; ++i)
		{
            if (sfxOnAnimation[i] != string.Empty)
            {
                yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[i]));
            }
        }
	}
	
	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		// The PLAY state starts the can as a non-spawned prop.
		if( playState == PlayManager.STATE.PLAY )
		{
			StartOperation(false);
		}
		else if( playState == PlayManager.STATE.CLEAR_STAGE ||
                 playState == PlayManager.STATE.GAME_OVER )
		{
			// A can that is already dead keeps its dying coroutine running.
			if(!_isDie)
			{
				StopAllCoroutines();
				SetState(STATE.NONE, true);
			}
		}
	}
	#endregion
	
	#region functions (public)
	public override void StartOperation(bool isSpawn)
    {
        base.StartOperation(isSpawn);

        // The flag is cleared on every start, so a restarted can plays the first-hit animation
        // again.
        damaged = false;
        SetState(STATE.IDLE_NO_DAMAGED);
    }

    #region STATE functions
    private IEnumerator TAKE_DAMAGE_FIRST_EnterState()
    {
		// play sfx, effect
		PlaySfx(sfxOnState.damage);
        PlayFx(fxOnState.damage);

        // The first-hit animation plays once and is then followed by the idle loop.
        yield return StateMachines.PlayAnimation(_aniStates.damageFirst);

        SetState(STATE.IDLE);
    }

    private IEnumerator IDLE_EnterState()
    {
        // The idle clip is played by name, and the coroutine ends at once; the can stays in IDLE
        // until another state is set.
        _animation.Play(aniClips.idle.name);
        yield break;
    }

    private IEnumerator TAKE_DAMAGE_EnterState()
    {
		// play sfx, effect
		PlaySfx(sfxOnState.damage);
        PlayFx(fxOnState.damage);

        // The can waits for the damage animation to finish before it returns to IDLE.
        yield return StateMachines.PlayAnimation(_aniStates.damage);

        SetState(STATE.IDLE);
    }

    private IEnumerator DIE_EnterState()
    {
        // Die runs before the sound, effect and animation, so the pathfinding graphs are updated
        // first.
        Die();

		// play sfx, effect
		PlaySfx(sfxOnState.die);
        PlayFx(fxOnState.die);

        if (_aniStates.die != null)
        {
            yield return StateMachines.PlayAnimation(_aniStates.die);
        }
        else
        {
            // Without a die clip, the can is thrown along the delivery that Prop.TakeDamage filled
            // in on the fatal hit.
            yield return StartCoroutine(ThrowBlock(_throwDelivery));
        }

        FinishOperation();
    }

    private IEnumerator SELF_DESTRUCT_EnterState()
    {
        Die();

		// play sfx, effect
		PlaySfx(sfxOnState.selfDestruct);
        PlayFx(fxOnState.selfDestruct);

        if (_aniStates.selfDestruct != null)
        {
            yield return StateMachines.PlayAnimation(_aniStates.selfDestruct);
        }
        else
        {
            // throw thing
            _throwDelivery.sender = GlobalDefines.OBJECT_TYPE.Self;
            _throwDelivery.startPos = _transform.position;
            // With no hit point to use, the can is pushed along -z by DIE_THROW_DISTANCE, starting
            // from where it stands.
            _throwDelivery.finishPos = _transform.position - Vector3.forward * GlobalDefines.DIE_THROW_DISTANCE;
            _throwDelivery.moveTime = GlobalDefines.DIE_THROW_TIME;
            _throwDelivery.startTime = Time.time;
            yield return StartCoroutine(ThrowBlock(_throwDelivery));
        }

        FinishOperation();
    }
    #endregion

    public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        if(_isDie)
        {
            return _hp;
        }
        
        // The base call applies the damage, clamps HP, prepares the throw and drops items before
        // the state is chosen here.
        _hp = base.TakeDamage(damageDelivery);

        // An unbreakable can (table HP 0) reacts to every hit as the box does and never dies.
        if (_hp > 0.0f || _unbreakable)
        {
            // The flag is set as soon as the first reaction is requested, so a second hit that
            // arrives during the first-hit animation goes to TAKE_DAMAGE.
            if (!damaged)
            {
                SetState(STATE.TAKE_DAMAGE_FIRST);
                damaged = true;
            }
            else
            {
                SetState(STATE.TAKE_DAMAGE);
            }
        }
        else
        {
            // DIE is reached only by a breakable can whose HP has dropped to 0.
            SetState(STATE.DIE);
        }

        return _hp;
    }

    public override void SelfDestruct()
    {
        // Self-destruct is forced from any state, whether or not the can has been damaged.
        SetState(STATE.SELF_DESTRUCT, true);
    }
    #endregion

    #region functions (event)
    private void OnAnimationEffectEvent(string effectName)
    {
        for (int i = 0; i < fxOnAnimation.Length; ++i)
        {
            if (fxOnAnimation[i].name == effectName)
            {
                // The first entry with a matching name plays, at its own transform when one is set
                // and at the can otherwise.
                SingletonGameObject<EffectManager>.Instance.Play(fxOnAnimation[i].name, fxOnAnimation[i].transform != null ? fxOnAnimation[i].transform.position : _transform.position);
                return;
            }
        }
        // A name with no matching entry only logs a warning.
        Debug.LogWarning("Can't find effect: " + effectName);
    }

    private void OnAnimationSoundEvent(string soundName)
    {
        for (int i = 0; i < sfxOnAnimation.Length; ++i)
        {
            if (sfxOnAnimation[i] == soundName)
            {
                // Only the first matching sound name plays, as a one-shot.
                SoundManager.Instance.PlayOneShot(sfxOnAnimation[i]);
                return;
            }
        }
        Debug.LogWarning("Can't find sound: " + soundName);
    }
    #endregion
}
