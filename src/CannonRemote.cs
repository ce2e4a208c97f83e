/*
 * Runs one cannon through an aim-and-fire cycle ordered by the controller. Init registers it with
 * CannonController, and Aim moves an IDLE cannon to READY_AIM, which counts down the stagger delay
 * before AIM. Entering AIM takes a pooled ProjectileArc, sets its path to the stored impact point
 * over the stored flight time, and shows the arc and target marker. After aimDuration the cannon
 * enters LAUNCH; the launch animation's event hides the guides and releases the projectile, then
 * the cannon returns to IDLE. LoadStuffs preloads the sounds and the projectile pool beforehand.
 */
using System.Collections.Generic;
using UnityEngine;

public class CannonRemote : Cannon
{
    //----------------------------------------------------//
    public enum STATE
    {
        NONE = 0,
        IDLE,
        READY_AIM,
        AIM,
        LAUNCH,
    }

    [System.Serializable]
    public class AnimationClips
    {
        public AnimationClip idle = null;
        public AnimationClip launch = null;
    }

    [System.Serializable]
    public class AnimationStates
    {
        public AnimationState idle = null;
        public AnimationState launch = null;
    }

    [System.Serializable]
    public class EffectOnState
    {
        public GlobalDefines.EffectInformation launch;
    }

    [System.Serializable]
    public class SoundOnState
    {
        public string aim;
        public string launch;
    }

    //----------------------------------------------------//
    [SerializeField]
    [Header("[Debug CannonRemote]")]
    protected float _delayAiming = 0f;
    [SerializeField] protected float _flightTime = 0f;

    protected ProjectileArc _projectileArc = null;

    public int preLoadProjectileCount = 0;

    //----------------------------------------------------//
    [Header("[Setting Animation State]")]
    public AnimationClips aniClips = null;

    protected AnimationStates _aniStates = null;

    //----------------------------------------------------//
    [Header("[Setting Effect]")]
    public EffectOnState fxOnState = null;
    public GlobalDefines.EffectInformation[] fxOnAnimation;

    [Header("[Setting Sound]")]
    public SoundOnState sfxOnState = null;
    public string[] sfxOnAnimation;

    //----------------------------------------------------//
    [Header("[Setting CannonRemote]")]
    public float aimDuration = 1f;
    public string projectileName = string.Empty;

    [SerializeField] protected Vector3 _impactPositoin = Vector3.zero;

    //----------------------------------------------------//
    protected override void OnAwake()
    {
        base.OnAwake();

        _aniStates = new AnimationStates();

        // Each animation state is looked up by clip name in defaultAnimation and stays null when
        // its clip is unassigned.
        if(aniClips.idle != null)
            _aniStates.idle = defaultAnimation[aniClips.idle.name];

        if(aniClips.launch != null)
            _aniStates.launch = defaultAnimation[aniClips.launch.name];

        SetState(STATE.NONE, true);
    }

    //----------------------------------------------------//
    public override void Init(TableBlock.Data _tbBlock)
    {
        // Registration must come after CannonController.Init for the wave, because that call
        // clears the cannon list.
        base.Init(_tbBlock);

        CannonController.Instance.AddCannon(this);
    }

    public override System.Collections.IEnumerator LoadStuffs()
    {
        // Sounds load first, then the projectile pool, each awaited before the next.
        yield return StartCoroutine(LoadSounds());
        yield return StartCoroutine(LoadProjectile());
    }

    protected virtual System.Collections.IEnumerator LoadSounds()
    {
        // Only names that differ from string.Empty are loaded, one after another.
        if(sfxOnState.aim != string.Empty)
            yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.aim));

        if(sfxOnState.launch != string.Empty)
            yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.launch));

        for(int i = 0; i < sfxOnAnimation.Length; i++)
        {
            if(sfxOnAnimation[i] != string.Empty)
                yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnAnimation[i]));
        }
    }

    protected virtual System.Collections.IEnumerator LoadProjectile()
    {
        if(projectileName != string.Empty)
            yield return StartCoroutine(SingletonGameObject<ProjectileManager>.Instance.LoadProjectile(projectileName, preLoadProjectileCount));
    }

    public override void SelfDestruct()
    {
    }

    //----------------------------------------------------//
    //----------------------------------------------------//
    //----------------------------------------------------//
    protected override void OnChangePlayState(PlayManager.STATE playState)
    {
        // On PLAY the cannon starts as a non-spawn operation that ends in IDLE. On stage clear or
        // game over, a live cannon stops every running coroutine, cutting off any enter-state
        // sequence in progress, and is forced to NONE so later Aim calls are ignored.
        if(playState == PlayManager.STATE.PLAY)
        {
            StartOperation(false);
        }
        else if(playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
        {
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

        // Not forced, so IDLE is set only when the cannon is updatable.
        SetState(STATE.IDLE);
    }

    public override void FinishOperation()
    {
        base.FinishOperation();
    }

    //----------------------------------------------------//
    //----------------------------------------------------//
    //----------------------------------------------------//
    public virtual void Aim(float delayAiming, float flightTime, Vector3 impactPosition)
    {
        // Orders that arrive while the cannon is already aiming or launching are dropped, so one
        // cannon fires at most one shot at a time.
        if((STATE)CurrentState != STATE.IDLE)
            return;

        _delayAiming = delayAiming;
        _flightTime = flightTime;
        _impactPositoin = impactPosition;

        SetState(STATE.READY_AIM);
    }

    //----------------------------------------------------//
    // IDLE
    //----------------------------------------------------//
    protected virtual System.Collections.IEnumerator IDLE_EnterState()
    {
        if(aniClips.idle != null)
            _animation.Play(aniClips.idle.name);

        yield break;
    }

    protected virtual void IDLE_Update()
    {
        if(!IsUpdatable())
            return;

        CommonState_Update();
    }

    //----------------------------------------------------//
    // READY_AIM
    //----------------------------------------------------//
    protected virtual void READY_AIM_Update()
    {
        if(!IsUpdatable())
            return;

        CommonState_Update();

        // A delay of 0.3 reaches AIM after about 0.3 s of updates; a delay of 0 reaches it on the
        // first update.
        _delayAiming -= Time.deltaTime;
        if(_delayAiming <= 0f)
            SetState(STATE.AIM);
    }

    //----------------------------------------------------//
    // AIM
    //----------------------------------------------------//
    protected virtual System.Collections.IEnumerator AIM_EnterState()
    {
        PlaySfx(sfxOnState.aim);

        // Runs before _tbLevel.rangedPower is read below, using the current stage level.
        SetLevel(_tbCannon.levelID, PlayManager.Instance.StageLevel);

        // Only the power comes from tuning data; the damage ratio and distance are zero.
        GlobalDefines.ProjectileDelivery projectileDelivery;
        projectileDelivery.power = _tbLevel.rangedPower;
        projectileDelivery.hpDamageRatio = 0f;
        projectileDelivery.distance = 0f;

        // The cast requires the pooled object under projectileName to be a ProjectileArc. The
        // reference stays in _projectileArc until the launch animation event uses it.
        _projectileArc = (ProjectileArc) SingletonGameObject<ProjectileManager>.Instance.GetInactiveProjectile(projectileName);
        _projectileArc.StartOperation(GlobalDefines.OBJECT_TYPE.Enemy, trLaunchPosition.position, Quaternion.identity, projectileDelivery);

        _projectileArc.SetArcPath(trLaunchPosition.position, _impactPositoin, _flightTime);
        _projectileArc.RenderArc(true);
        _projectileArc.DisplayTargetPosition(true, aimDuration);

        // Resets the timer that AIM_Update compares with aimDuration, the same span the target
        // marker is shown for.
        _updateStateTime = 0f;

        yield break;
    }

    protected virtual void AIM_Update()
    {
        if(!IsUpdatable())
            return;

        CommonState_Update();

        _updateStateTime += Time.deltaTime;

        if(_updateStateTime >= aimDuration)
        {
            SetState(STATE.LAUNCH);
            return;
        }
    }

    //----------------------------------------------------//
    // LAUNCH
    //----------------------------------------------------//
    protected virtual System.Collections.IEnumerator LAUNCH_EnterState()
    {
        // Waits for the launch animation, then returns to IDLE so the cannon can accept the next
        // Aim. The projectile leaves only through the animation event below.
        if(aniClips.launch != null)
            yield return PlayAnimation(_aniStates.launch);

        SetState(STATE.IDLE);
    }

    protected virtual void LAUNCH_Update()
    {
        if(!IsUpdatable())
            return;

        CommonState_Update();
    }

    //----------------------------------------------------//
    private void OnAnimationEvent_Launch()
    {
        // Fired by the launch animation. It hides the arc and marker before releasing the
        // projectile prepared in AIM.
        PlaySfx(sfxOnState.launch);

        _projectileArc.RenderArc(false);
        _projectileArc.DisplayTargetPosition(false, 0f);

        _projectileArc.Launch();
    }

    private void OnAnimationEffectEvent(string effectName)
    {
    }
}
