/*
 * Controls one lobby character: each state plays its animation on entry, and BUY, MOVE and
 * MOVE_TO_POSITION advance in per-frame update routines that fall back to IDLE. While enabled it
 * listens to LobbyManager's state event, which allows movement only in LOBBY. StartOperation
 * activates the object and sets it to IDLE. FinishOperation sets NONE and deactivates it, which
 * also drops the event subscription through OnDisable.
 */
using System.Collections;
using UnityEngine;

public class LobbyPlayer : StateMachines
{
    #region Enums
    public enum STATE
    {
        NONE,
        IDLE,
        BUY,
        MOVE,
        MOVE_TO_POSITION,
    }
    #endregion

    #region Class Animations
    [System.Serializable]
    public class AnimationClips
    {
        public AnimationClip idle;
        public AnimationClip walk;
        public AnimationClip skill;
    }

    [System.Serializable]
    public class AnimationStates
    {
        public AnimationState idle;
        public AnimationState walk;
        public AnimationState skill;
    }
    #endregion

    #region UnityInspector
    [Header("Settings")]
    public float rotationSpeed = 1f;
    public float moveSpeed = 1f;

    [Header("Setting Animation State")]
    public AnimationClips aniClips;
    /// <summary>
    /// Filled in OnAwake from the Animation component by clip name, not through the inspector.
    /// </summary>
    protected AnimationStates aniStates;
    #endregion

    #region Variables
    private bool _pause;
    private bool _movable;
    /// <summary>
    /// Seconds spent in BUY, compared against the skill clip's length.
    /// </summary>
    private float _updateStateTime;
    private Vector3 _destPosition = Vector3.zero;
    #endregion

    #region UnityCycle
    /// <summary>
    /// Each clip in aniClips must be assigned and present on a child Animation component, because
    /// states are looked up by clip name.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
        _transform = transform;
        _animation = GetComponentInChildren<Animation>();

        aniStates = new AnimationStates();
        aniStates.idle = _animation[aniClips.idle.name];
        aniStates.walk = _animation[aniClips.walk.name];
        aniStates.skill = _animation[aniClips.skill.name];

        _movable = false;

        CurrentState = STATE.NONE;
    }

    void OnEnable()
    {
        LobbyManager.OnChangeLobbyState += OnChangeLobbyState;
    }

    void OnDisable()
    {
        LobbyManager.OnChangeLobbyState -= OnChangeLobbyState;
    }
    #endregion

    #region Functions
    public IEnumerator LoadStuffs()
    {
        yield return StartCoroutine(LoadEffects());

        yield return StartCoroutine(LoadSounds());
    }

    protected IEnumerator LoadEffects()
    {
        yield break;
    }

    protected IEnumerator LoadSounds()
    {
        yield break;
    }

    /// <summary>
    /// Both branches go to IDLE; only the movable flag differs.
    /// </summary>
    void OnChangeLobbyState(LobbyManager.STATE lobbyState)
    {
        if (lobbyState == LobbyManager.STATE.LOBBY)
        {
            _movable = true;
            CurrentState = STATE.IDLE;
        }
        else
        {
            _movable = false;
            CurrentState = STATE.IDLE;
        }
    }

    public void StartOperation()
    {
        _pause = false;

        _movable = true;

        if (!_transform.gameObject.activeSelf)
        {
            _transform.gameObject.SetActive(true);
        }

        CurrentState = STATE.IDLE;
    }

    public void FinishOperation()
    {
        CurrentState = STATE.NONE;

        if (_transform.gameObject.activeSelf)
        {
            _transform.gameObject.SetActive(false);
        }
    }
    #endregion

    #region State Funcs
    IEnumerator IDLE_EnterState()
    {
        _animation.Play(aniClips.idle.name);
        yield break;
    }


    IEnumerator BUY_EnterState()
    {
        _animation.Play(aniClips.skill.name);
        _updateStateTime = 0f;

        yield break;
    }

    /// <summary>
    /// Time adds up only while unpaused and movable. Example: with a 1.5 second skill clip at 60
    /// frames per second, about 90 frames pass before the return to IDLE.
    /// </summary>
    void BUY_Update()
    {
        if (_pause) return;
        if (!_movable) return;

        _updateStateTime += Time.deltaTime;
        if (_updateStateTime >= aniClips.skill.length)
        {
            CurrentState = STATE.IDLE;
        }
    }

    IEnumerator MOVE_EnterState()
    {
        _animation.Play(aniClips.walk.name);
        yield break;
    }

    /// <summary>
    /// Returns to IDLE when movement is disallowed or the direction is zero. Otherwise it turns
    /// toward the direction, eased by rotationSpeed, and moves moveSpeed units per second in world
    /// space.
    /// </summary>
    void MOVE_Update()
    {
        if (_pause) return;

        if (!_movable)
        {
            CurrentState = STATE.IDLE;
            return;
        }

        Vector3 joystickDir = GetJoystickDirection();
        if (joystickDir == Vector3.zero)
        {
            CurrentState = STATE.IDLE;
            return;
        }

        Quaternion rotation = Quaternion.LookRotation(joystickDir);
        _transform.rotation = Quaternion.Slerp(_transform.rotation, rotation, Time.deltaTime * rotationSpeed);
        _transform.Translate(joystickDir * Time.deltaTime * moveSpeed, Space.World);
    }

    IEnumerator MOVE_TO_POSITION_EnterState()
    {
        _animation.Play(aniClips.walk.name);
        yield break;
    }

    /// <summary>
    /// The state returns to IDLE once the destination is reached; pausing freezes the movement.
    /// </summary>
    void MOVE_TO_POSITION_Update()
    {
        if (_pause) return;

        // The zero check comes before LookRotation, which needs a non-zero direction. MoveTowards
        // lands exactly on the target once it is within one step, so the equality test is reached.
        // Example: 0.01 units away, with moveSpeed 1 and a 0.016 second frame, the target is
        // reached this frame.
        Vector3 dest = _destPosition - _transform.position;
        if (dest == Vector3.zero)
        {
            CurrentState = STATE.IDLE;
            return;
        }

        Quaternion rotation = Quaternion.LookRotation(dest);
        _transform.rotation = Quaternion.Slerp(_transform.rotation, rotation, Time.deltaTime * rotationSpeed);
        _transform.position = Vector3.MoveTowards(_transform.position, _destPosition, Time.deltaTime * moveSpeed);
    }
    #endregion

    Vector3 GetJoystickDirection()
    {
        Vector3 dir = Vector3.zero;
        return dir;
    }

    public void BuyPlayer()
    {
        CurrentState = STATE.BUY;
    }

    public Vector3 GetPosition()
    {
        return _transform.position;
    }

    /// <summary>
    /// Sets the target before changing state, so the first MOVE_TO_POSITION update already steers
    /// toward it.
    /// </summary>
    public void MoveToDestPosition(Vector3 destPos)
    {
        _destPosition = destPos;
        CurrentState = STATE.MOVE_TO_POSITION;
    }
}
