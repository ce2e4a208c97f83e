/*
 * Fires pooled projectiles in timed volleys while turning toward an optional target. Launch enters
 * LAUNCH directly or through DELAY_LAUNCH. LAUNCH fires at once and then every shotCycle seconds
 * until shotCount shots, then loops through DELAY_LAUNCH when auto is set, or rests in IDLE. Call
 * SetProjectileDelivery first, since every projectile starts with the stored sender and delivery.
 * Unforced state changes are refused while the game has ended or actions are stopped.
 */
using UnityEngine;
using System.Collections;

public class Shooter : StateMachines
{
    public enum STATE
    {
        NONE,
        IDLE,
        DELAY_LAUNCH,
        LAUNCH,
        STOP,
    }

    #region [ Debug ]
    [Header("[Debug]")]
    private bool _stopAction;
    private bool _stop;
    private float _launchTime;
    private float _shotTime;
    private int _currShotCount;
    private GlobalDefines.ProjectileDelivery _projectileDelivery;
    #endregion

    #region [ Settings ]
    [Header("[Settings]")]
    public GlobalDefines.OBJECT_TYPE sender;
    public bool auto;
    public string projectileName;
    public int preLoadProjectileCount;
    public float delayLaunchTime;
    public float shotCycle;
    private Transform _lookTarget;
    private Vector3 _lookDirection = Vector3.zero;
    private Quaternion _lookRotation = Quaternion.identity;

    //   sounds
    public string sfxShotName = string.Empty;

    //   shot project
    public int shotCount = 1;
    public float[] shotAngles = new float[] { 0f };
    public float rotationSpeed = 1f;
    #endregion

    #region [ Initialization ]
    public delegate void ShotProjectileHandler();
    public event ShotProjectileHandler OnShotProjectile;
    
    public void Awake()
    {
        base.OnAwake();
        _transform = transform;

        SetState(STATE.NONE, true);
    }

    /// <summary>
    /// Subscribes to the static event only while enabled, so a disabled or destroyed shooter is not
    /// called back.
    /// </summary>
    protected virtual void OnEnable()
    {
        PlayManager.OnChangePlayState += OnChangePlayState;
    }

    protected virtual void OnDisable()
    {
        PlayManager.OnChangePlayState -= OnChangePlayState;
    }

    protected virtual void OnChangePlayState(PlayManager.STATE playState)
    {
        if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
            SetState(STATE.NONE, true);
    }

    public IEnumerator LoadStuffs()
    {
        if (projectileName != string.Empty)
            yield return StartCoroutine(ProjectileManager.Instance.LoadProjectile(projectileName, preLoadProjectileCount));
        if (sfxShotName != string.Empty)
            yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxShotName));
    }
    #endregion

    #region [ State ]
    /// <summary>
    /// While a flag is set or the game has ended, updates do nothing and unforced SetState calls
    /// return false; Stop and the play-state handler force their changes.
    /// </summary>
    public bool IsUpdatable()
    {
        if (PlayManager.Instance != null && PlayManager.Instance.IsEndGame)
            return false;

        if (_stopAction || _stop)
            return false;

        return true;
    }

    private bool SetState(STATE state, bool force = false)
    {
        if (IsUpdatable() || force)
        {
            CurrentState = state;
            return true;
        }
        return false;
    }

    public bool IsLaunchingProjectile()
    {
        return ((STATE)CurrentState == STATE.DELAY_LAUNCH) || ((STATE)CurrentState == STATE.LAUNCH);
    }
    #endregion

    #region [ State Methods ]

    #region [ IDLE ]
    private void IDLE_Update()
    {
        if (!IsUpdatable())
            return;
        
        CommonState_Update();
    }
    #endregion

    #region [ DELAY_LAUNCH ]
    private IEnumerator DELAY_LAUNCH_EnterState()
    {
        _launchTime = 0f;
        yield break;
    }

    private void DELAY_LAUNCH_Update()
    {
        if (!IsUpdatable())
            return;

        CommonState_Update();

        _launchTime += Time.deltaTime;
        if (_launchTime >= delayLaunchTime)
            SetState(STATE.LAUNCH);
    }
    #endregion

    #region [ LAUNCH ]
    private IEnumerator LAUNCH_EnterState()
    {
        // Starting at shotCycle makes the first shot fire on the first update after entry.
        _shotTime = shotCycle;
        _currShotCount = 0;
        yield break;
    }

    /// <summary>
    /// Example: shotCount 3 and shotCycle 0.5 fire at about 0, 0.5 and 1.0 s after entry, then
    /// change state in that same update.
    /// </summary>
    private void LAUNCH_Update()
    {
        if (!IsUpdatable())
            return;

        CommonState_Update();

        _shotTime += Time.deltaTime;
        if (_shotTime >= shotCycle)
        {
            Shot();

            _currShotCount++;
            _shotTime = 0f;
            if (_currShotCount >= shotCount)
            {
                if (auto)
                {
                    SetState(STATE.DELAY_LAUNCH);
                    return;
                }
                else
                {
                    SetState(STATE.IDLE);
                    return;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Slerps a Time.deltaTime × rotationSpeed fraction of the remaining angle each frame, so
    /// turning eases in. With no target the rotation is left alone.
    /// </summary>
    private void CommonState_Update()
    {
        if (!IsUpdatable())
            return;

        if (_lookTarget != null)
        {
            _lookDirection = (_lookTarget.position - _transform.position).normalized;
            _lookRotation = Quaternion.LookRotation(_lookDirection);
            _transform.rotation = Quaternion.Slerp(_transform.rotation, _lookRotation, Time.deltaTime * rotationSpeed);
        }
    }
    #endregion

    #region [ Manage Functions ]
    public Transform GetTransform()
    {
        return _transform;
    }

    /// <summary>
    /// With isStart the shooter enters IDLE, where it only turns toward the target.
    /// </summary>
    public void LookTarget(Transform target, bool isStart = false)
    {
        _lookTarget = target;
        if (isStart) SetState(STATE.IDLE);
    }

    public void SetProjectileDelivery(GlobalDefines.OBJECT_TYPE sender, GlobalDefines.ProjectileDelivery delivery)
    {
        this.sender = sender;
        _projectileDelivery = delivery;
    }

    /// <summary>
    /// Passing true skips delayLaunchTime for the first volley only; later auto volleys still wait
    /// in DELAY_LAUNCH.
    /// </summary>
    public void Launch(bool ignoreFirstDelay)
    {
        if (!ignoreFirstDelay)
        {
            if (delayLaunchTime > 0f)
            {
                SetState(STATE.DELAY_LAUNCH);
                return;
            }
        }
        SetState(STATE.LAUNCH);
    }

    public void Stop()
    {
        SetState(STATE.STOP, true);
    }

    public void StopAction(bool stopAction)
    {
        _stopAction = stopAction;
    }
    #endregion
    
    #region [ Support Functions ]
    private void Shot()
    {
        if (OnShotProjectile != null)
            OnShotProjectile();

        ShotProjectile();
    }

    /// <summary>
    /// Spawns one projectile per shotAngles entry, yawed by that angle from the shooter's facing,
    /// and plays the shot sound once per projectile.
    /// </summary>
    private void ShotProjectile()
    {
        for (int index = 0; index < shotAngles.Length; index++)
        {
            Projectile projectile = ProjectileManager.Instance.GetInactiveProjectile(projectileName);
            projectile.StartOperation(sender, _transform.position,
                Quaternion.Euler(_transform.rotation.eulerAngles.x,
                    _transform.rotation.eulerAngles.y + shotAngles[index],
                    _transform.rotation.eulerAngles.z), _projectileDelivery);
            if (sfxShotName != string.Empty)
                SoundManager.Instance.PlayOneShot(sfxShotName);
        }
    }
    #endregion
}
