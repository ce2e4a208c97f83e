/*
 * Drives a breakable prop that fires its attached shooters in bursts after it is hit. A hit enters
 * TAKE_DAMAGE, which waits out the damage clip (or ends at once without one) and then moves to
 * SHOOTING. SHOOTING turns on every shooter and the shooting effect, and after shootingDuration
 * seconds it returns to IDLE, whose entry turns them off. LoadStuffs must run before play so the
 * named effects, sounds and projectiles are loaded. _shootingMode keeps SetShooting from starting
 * or stopping the shooters twice.
 */
using UnityEngine;
using System.Collections;

public class PropGun : Prop 
{
	public enum STATE
	{
		NONE,
		IDLE,
		SHOOTING,
		TAKE_DAMAGE,
		DIE,
		SELF_DESTRUCT,
	}

    #region [ Setting PropGun ]
    [Header("[Setting PropGun]")]
    public Shooter[] shooters;
    public float projectileDistance;
    public float shootingDuration;
    protected float _updateShootingTime;
    #endregion

    #region [ Setting Animation State ]
    [Header("[Setting Animation State]")]
    public AnimationClips aniClips;
    protected AnimationStates _aniStates;

    [System.Serializable]
    public class AnimationClips
    {
        public AnimationClip damage;
        public AnimationClip die;
        public AnimationClip selfDestruct;
    }

    [System.Serializable]
    public class AnimationStates
    {
        public AnimationState damage;
        public AnimationState die;
        public AnimationState selfDestruct;
    }
    #endregion

    #region [ Setting Effect ]
    [Header("[Setting Effect]")]
	public ParticleSystem fxShootingMode;
	public EffectOnState fxOnState;
	public GlobalDefines.EffectInformation[] fxOnAnimation;

	[System.Serializable]
	public class EffectOnState
	{
		public GlobalDefines.EffectInformation damage;
		public GlobalDefines.EffectInformation die;
		public GlobalDefines.EffectInformation selfDestruct;
	}
    #endregion

    #region [ Setting Sound ]
    [Header("[Setting Sound]")]
	public SoundOnState sfxOnState;
	public string[] sfxOnAnimation;

	[System.Serializable]
	public class SoundOnState
	{
		public string damage;
		public string die;
		public string selfDestruct;
	}
    #endregion

    protected bool _shootingMode;
	#region [ Initialization ]

    /// <summary>
    /// Resolves clip names into AnimationState objects once, so the state routines only test for
    /// null. The die and self-destruct states come from dieAnimation when it is set, else from
    /// defaultAnimation. All stay null when defaultAnimation is null, and each stays null when no
    /// clip is assigned.
    /// </summary>
    protected override void OnAwake()
    {
        // 기본 StateMachines
        base.OnAwake();

        // 애니메이션 상태 설정
        _aniStates = new AnimationStates();
        if (defaultAnimation != null)
        {
            _aniStates.damage = defaultAnimation[aniClips.damage.name];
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
        }

        _shootingMode = false;

        SetState(STATE.NONE, true);
    }

    /// <summary>
    /// Loads in sequence, awaiting each step: effects, then sounds, then each shooter's projectile
    /// pool and shot sound.
    /// </summary>
    public override IEnumerator LoadStuffs()
    {
        yield return StartCoroutine(LoadEffects());
        yield return StartCoroutine(LoadSounds());
        for (int index = 0; index < shooters.Length; index++)
            yield return StartCoroutine(shooters[index].LoadStuffs());
    }

	protected virtual IEnumerator LoadEffects()
	{
		if (fxOnState.damage.name != string.Empty)
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.damage.name));

		if (fxOnState.die.name != string.Empty)
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.die.name));

		if (fxOnState.selfDestruct.name != string.Empty)
			yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.selfDestruct.name));

		for (int index = 0; index < fxOnAnimation.Length; index++)
		{
			if (fxOnAnimation[index].name != string.Empty)
				yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnAnimation[index].name));
		}
	}

	protected virtual IEnumerator LoadSounds()
	{
		if (sfxOnState.damage != string.Empty)
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.damage));

		if (sfxOnState.die != string.Empty)
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.die));

		if (sfxOnState.selfDestruct != string.Empty)
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.selfDestruct));

		for (int index = 0; index < sfxOnAnimation.Length; index++)
		{
			if (sfxOnAnimation[index] != string.Empty)
				yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[index]));
		}
	}

    /// <summary>
    /// PLAY starts the prop in IDLE. On stage clear or game over it halts every coroutine and moves
    /// to NONE, unless the prop is already dying, so a running death sequence is not cut short. The
    /// shooters reset themselves on the same events.
    /// </summary>
    protected override void OnChangePlayState(PlayManager.STATE playState)
    {
        if (playState == PlayManager.STATE.PLAY)
            StartOperation(false);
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

		SetState(STATE.IDLE, true);
	}
	#endregion

	#region Spawn and Support Functions
	/// <summary>
	/// Acts only on a change of mode. Turning on plays the effect and launches every shooter at
	/// once, skipping its first delay. Each shot carries the level's ranged power, zero HP ratio
	/// and projectileDistance as range. Turning off stops the effect and all shooters.
	/// </summary>
	private void SetShooting(bool play)
	{
		if (!play)
		{
			if (_shootingMode)
			{
				if (fxShootingMode) fxShootingMode.Stop();

                for (int index = 0; index < shooters.Length; index++)
                    shooters[index].Stop();
            }
		}
		else
		{
			if (!_shootingMode)
			{
				if (fxShootingMode) fxShootingMode.Play();

                for (int index = 0; index < shooters.Length; index++)
                {
                    GlobalDefines.ProjectileDelivery projectileDelivery;
                    projectileDelivery.power = _tbLevel.rangedPower;
                    projectileDelivery.hpDamageRatio = 0f;
                    projectileDelivery.distance = projectileDistance;
                    shooters[index].SetProjectileDelivery(GlobalDefines.OBJECT_TYPE.Paddle, projectileDelivery);
                    shooters[index].Launch(true);
                }
			}
		}
		_shootingMode = play;
	}
	#endregion

	#region [ IDLE ]
	private IEnumerator IDLE_EnterState()
	{
		SetShooting(false);

        yield break;
	}
	#endregion

	#region [ SHOOTING ]
    /// <summary>
    /// Resets the burst timer on every entry. SetShooting ignores a repeated true, so a hit during
    /// a burst extends it without relaunching the shooters.
    /// </summary>
    private IEnumerator SHOOTING_EnterState()
    {
        SetShooting(true);
        _updateShootingTime = 0f;
        yield break;
    }

    protected virtual void SHOOTING_Update()
    {
        if (!IsUpdatable()) return;
        _updateShootingTime += Time.deltaTime;
        if (_updateShootingTime >= shootingDuration)
        {
            SetState(STATE.IDLE);
            return;
        }
    }
	#endregion

	#region [ TAKE_DAMAGE ]
	private IEnumerator TAKE_DAMAGE_EnterState()
	{
        PlaySfx(sfxOnState.damage);
        PlayFx(fxOnState.damage);
		if (_aniStates.damage != null)
			_animation.Play(aniClips.damage.name);
		_updateStateTime = 0f;
		yield break;
	}

	/// <summary>
	/// Without a damage clip this passes to SHOOTING on its first update; with one it waits out the
	/// clip length. Example: a 0.5 s clip and shootingDuration 3 stop shooting about 3.5 s after
	/// the hit.
	/// </summary>
	protected virtual void TAKE_DAMAGE_Update()
	{
        if (!IsUpdatable()) return;
		bool takeDamageCompletely = true;
		if (_aniStates.damage != null)
		{
			takeDamageCompletely = false;
			_updateStateTime += Time.deltaTime;
			if (_updateStateTime > aniClips.damage.length)
				takeDamageCompletely = true;
		}

		if (takeDamageCompletely)
		{
			SetState(STATE.SHOOTING);
			return;
		}

        // A burst already running keeps counting while the clip plays, so it can end in IDLE
        // before the clip finishes.
        if (_shootingMode)
        {
            _updateShootingTime += Time.deltaTime;
            if (_updateShootingTime >= shootingDuration)
            {
                SetState(STATE.IDLE);
                return;
            }
        }
	}
	#endregion

	#region [ DIE ]
	/// <summary>
	/// Plays the death clip or, with none, throws the block using _throwDelivery as already set.
	/// Shooting stops only after that finishes.
	/// </summary>
	private IEnumerator DIE_EnterState()
    {
        Die();
        PlaySfx(sfxOnState.die);
        PlayFx(fxOnState.die);
        if (_aniStates.die != null)
			yield return PlayAnimation(_aniStates.die);
		else
			yield return StartCoroutine(ThrowBlock(_throwDelivery));

		SetShooting(false);
		FinishOperation();
	}
	#endregion

	#region [ SELF DESTRUCT ]
	/// <summary>
	/// Unlike DIE, this stops shooting before the animation. With no clip it builds its own throw,
	/// sliding from the current position DIE_THROW_DISTANCE along -Z over DIE_THROW_TIME seconds.
	/// </summary>
	private IEnumerator SELF_DESTRUCT_EnterState()
    {
        Die();
        PlaySfx(sfxOnState.selfDestruct);
        PlayFx(fxOnState.selfDestruct);
        SetShooting(false);
        if (_aniStates.selfDestruct != null)
			yield return PlayAnimation(_aniStates.selfDestruct);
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
	#endregion

	#region [ STATE HANDLING FUNCTIONS ]
	/// <summary>
	/// Once dead, hits are ignored and the current HP is returned. An unbreakable prop always goes
	/// to TAKE_DAMAGE, even at zero HP. A breakable one dies, with the change forced, when HP falls
	/// to zero or below.
	/// </summary>
	public override float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
	{
		if (_isDie)
			return _hp;

		_hp = base.TakeDamage(damageDelivery);
		if (!_unbreakable)
		{
			if (_hp > 0f)
				SetState(STATE.TAKE_DAMAGE);
			else
				SetState(STATE.DIE, true);
		}
		else
			SetState(STATE.TAKE_DAMAGE);
		
		return _hp;
	}

	public override void SelfDestruct()
	{
		SetState(STATE.SELF_DESTRUCT, true);
	}
	#endregion
    
	#region [ Animation Event ]
	/// <summary>
	/// Called from animation events. Plays the first matching fxOnAnimation entry at its own
	/// transform, or at the prop's position when that is null, and warns when no entry matches.
	/// </summary>
	private void OnAnimationEffectEvent(string effectName)
	{
		for (int index = 0; index < fxOnAnimation.Length; index++)
		{
			if (fxOnAnimation[index].name == effectName)
			{
				EffectManager.Instance.Play(fxOnAnimation[index].name, fxOnAnimation[index].transform != null ?
					fxOnAnimation[index].transform.position : _transform.position);
				return;
			}
		}
		Debug.LogWarning("Can't find effect: " + effectName);
	}

	/// <summary>
	/// Plays the first matching sfxOnAnimation name as a one-shot, or warns when none matches.
	/// </summary>
	private void OnAnimationSoundEvent(string soundName)
	{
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
	#endregion
}
