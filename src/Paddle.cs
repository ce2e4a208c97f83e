/*
 * Runs a touch-driven paddle that slides sideways, holds HP, a shield and buffs, and carries its
 * own HP, shield and invincibility bars and buff particle effects. OnAwake measures the tagged
 * collider to set the sideways clamp range, hooks the shooters and creates the BuffManager.
 * OnEnable and OnDisable subscribe to and unsubscribe from play-state and input events. The
 * LoadStuffs and LoadSkill coroutines load assets that StartOperation later fetches by name to
 * build bars and effects, and CommonState_Update ticks the sticky timer, the magnet buff and the
 * buffs every frame. Damage drains the shield first and then HP, and subclasses supply ball
 * bounce, bullet launch and skill behaviour.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// State changes go through SetState, which writes the inherited CurrentState only when IsUpdatable
/// allows it or when forced.
/// </summary>
public abstract class Paddle : StateMachines
{
    /// <summary>
    /// Per-buff effect settings from the Inspector; an empty name skips both the effect's loading
    /// in LoadStuffs and its creation in StartOperation.
    /// </summary>
    [System.Serializable]
    public class EffectOnBuff
    {
        public GlobalDefines.EffectInformation shield;
        public GlobalDefines.EffectInformation magnetic;
        public GlobalDefines.EffectInformation grabBall;
        public GlobalDefines.EffectInformation stun;
    }

    /// <summary>
    /// Per-buff sound names; an empty name skips loading, and within this class only the shield
    /// sound is ever played, from SetShield.
    /// </summary>
    [System.Serializable]
    public class SoundOnBuff
    {
        public string shield;
        public string magnetic;
        public string grabBall;
        public string stun;
    }

    /// <summary>
    /// Taken from the sign of a drag's dx; a change from the previous value resets the move limits
    /// in MoveByTouch.
    /// </summary>
    public enum HorizontalDirection
    {
        None = 0,
        Left,
        Right,
    };

    /// <summary>
    /// Every collider under the paddle, gathered in OnAwake and switched together by
    /// SetActiveColliders.
    /// </summary>
    protected Collider[] _colliders = null;
    protected FlashEffect _flashEffect = null;
    protected Skill _skill = null;
    protected BuffManager _buffManager = null;

    /// <summary>
    /// A positive Stun buff value makes IsControllable return false, which blocks ball release on
    /// touch end and in ActionByTouch.
    /// </summary>
    protected bool IsStun { get { return (_buffManager.GetBuffValue(Buff.TYPE.Stun) > 0f) ? true : false; } }

    // Paddle Information
    [Header("[Debug Paddle]")]
    [SerializeField] protected float _maxHP;  //INFO: for debugging
    /// <summary>
    /// Set to the maximum by Init, lowered by TakeDamage with a floor of 0, and raised by Cure up
    /// to _maxHP.
    /// </summary>
    [SerializeField] protected float _hp;  //INFO: for debugging
    /// <summary>
    /// Set by LoadSkill and passed to the skill when StartOperation starts it.
    /// </summary>
    [SerializeField] protected int _skillLevel;  //INFO: for debugging
    /// <summary>
    /// Decided when a touch begins; while true, drags and short taps are dropped until the next
    /// touch begins.
    /// </summary>
    protected bool _ignoreInput = false;
    /// <summary>
    /// The stage limit is symmetric around x = 0, while the left and right limits can be narrowed
    /// by enemies in the path and go back to ±_stageMoveLimit on a change of direction.
    /// </summary>
    protected float _stageMoveLimit = 0f;
    protected float _leftMoveLimit = 0f;
    protected float _rightMoveLimit = 0f;
    /// <summary>
    /// Half extents of the paddle collider, used for the clamp range and as the box-cast size.
    /// </summary>
    protected float _xHalfSize = 0f;
    protected float _zHalfSize = 0f;
    /// <summary>
    /// Starts at None, so the first Left or Right drag also counts as a change of direction.
    /// </summary>
    protected HorizontalDirection _prevHDir = HorizontalDirection.None;
    protected UIHPGuage _hpGuage = null;
    protected UIHPGuage _shieldGuage = null;
    protected UIHPGuage _invincibilityGuage = null;
    protected ParticleSystem _fxShield = null;
    protected ParticleSystem _fxMagnetic = null;
    protected ParticleSystem _fxGrabBall = null;
    protected ParticleSystem _fxStun = null;
    /// <summary>
    /// Set by the PlayManager event or by StopAction; while true, IsUpdatable returns false.
    /// </summary>
    protected bool _stopAction = false;
    protected bool _isDie = false;
    protected bool _isControllable = false;
    /// <summary>
    /// Set by AttachedBall and cleared by ReleaseSticky and StartOperation; ball release on touch
    /// end only happens while it is true.
    /// </summary>
    protected bool _attachedBall = false;
    protected float _updateStateTime = 0f;
    /// <summary>
    /// Countdown in seconds; when CommonState_Update brings it to zero or below, the ball is
    /// released.
    /// </summary>
    protected float _stickyTime = 0f;
    /// <summary>
    /// SetShield sets both values, DamageToShield consumes the current one, and the maximum is kept
    /// as the gauge's scale.
    /// </summary>
    protected float _maxShieldPower = 0f;
    protected float _shieldPower = 0f;

    [Header("[Setting Paddle]")]
    public Shooter[] bulletShooters;
    /// <summary>
    /// GetBallPosition returns this transform's world position.
    /// </summary>
    public Transform trBallPosition;
    public Invincibility invincibility;

    [Header("[Setting HP Bar]")]
    public Vector3 hpBarLocalPosition;
    public Vector3 hpBarLocalScale;

    [Header("[Setting Buff]")]
    public EffectOnBuff fxOnBuff;
    public SoundOnBuff sfxOnBuff;

    /// <summary>
    /// Holds the paddle position from just before the latest MoveByTouch step.
    /// </summary>
    protected Vector3 _lastPos = Vector3.zero;

    public abstract void OnBoundBall(Vector3 ballPos);
    public abstract void OnLaunchBullet();
    public abstract bool PlaySkill();

    #region Initialize Member Methods
    /// <summary>
    /// Places the paddle at its start position and derives its size and move range from whichever
    /// collider is tagged PADDLE; if several are tagged, the last one checked sets the sizes, and
    /// other collider types leave both half sizes at 0.
    /// </summary>
    protected override void OnAwake()
    {
        _transform = transform;
        _transform.position = new Vector3(0f, 0f, -11f);
        _lastPos = _transform.position;

        _colliders = GetComponentsInChildren<Collider>();
        foreach (Collider col in _colliders)
        {
            if (col.CompareTag("PADDLE"))
            {
                // An exact type match is used; a capsule takes its radius for both axes, so its
                // height plays no part.
                if (col.GetType() == typeof(BoxCollider))
                {
                    BoxCollider boxCol = col as BoxCollider;
                    _xHalfSize = boxCol.size.x * 0.5f;
                    _zHalfSize = boxCol.size.z * 0.5f;
                }
                else if (col.GetType() == typeof(CapsuleCollider))
                {
                    CapsuleCollider capsuleCol = col as CapsuleCollider;
                    _xHalfSize = capsuleCol.radius;
                    _zHalfSize = capsuleCol.radius;
                }
            }
        }

        _animation = GetComponentInChildren<Animation>();

        // For example, a box of size.x 2 gives a half size of 1 and a limit of 6, so the centre
        // stays within -6..6 and the edges within -7..7.
        _stageMoveLimit = 7f - _xHalfSize;
        _leftMoveLimit = -_stageMoveLimit;
        _rightMoveLimit = _stageMoveLimit;

        _flashEffect = GetComponent<FlashEffect>();
        // Each shooter's shot event calls the subclass's OnLaunchBullet.
        for (int i = 0; i < bulletShooters.Length; i++)
        {
            bulletShooters[i].OnShotProjectile += OnLaunchBullet;
        }

        // Created here, so Init, StartOperation and TakeBuff rely on OnAwake having run first; the
        // manager reports buff start and finish through OnBuffEvent.
        _buffManager = new BuffManager(OnBuffEvent);

        _stickyTime = 0f;
        _maxShieldPower = 0f;
        _shieldPower = 0f;
        _ignoreInput = false;
    }

    /// <summary>
    /// The events are static, so each subscription here is matched by a removal in OnDisable to
    /// keep a disabled paddle from still receiving input.
    /// </summary>
    protected virtual void OnEnable()
    {
        PlayManager.OnChangePlayState += OnChangePlayState;
        PlayManager.OnChangeStopAction += OnChangeStopAction;

        InputController.begin0 += OnInputBegin;
        InputController.end0 += OnInputEnd;
        InputController.move0 += OnInputMove;
        InputController.shortTab += OnInputShortTab;
    }

    protected virtual void OnDisable()
    {
        PlayManager.OnChangePlayState -= OnChangePlayState;
        PlayManager.OnChangeStopAction -= OnChangeStopAction;

        InputController.begin0 -= OnInputBegin;
        InputController.end0 -= OnInputEnd;
        InputController.move0 -= OnInputMove;
        InputController.shortTab -= OnInputShortTab;
    }

    /// <summary>
    /// Only stage clear and game over stop the shooters; other states are ignored here.
    /// </summary>
    protected virtual void OnChangePlayState(PlayManager.STATE playState)
    {
        if (playState == PlayManager.STATE.CLEAR_STAGE ||
            playState == PlayManager.STATE.GAME_OVER)
        {
            for (int i = 0; i < bulletShooters.Length; i++)
            {
                bulletShooters[i].Stop();
            }
        }
    }

    /// <summary>
    /// Does the same work as StopAction, but driven by the PlayManager event.
    /// </summary>
    protected virtual void OnChangeStopAction(bool stopAction)
    {
        _stopAction = stopAction;

        for (int i = 0; i < bulletShooters.Length; i++)
        {
            bulletShooters[i].StopAction(stopAction);
        }
    }

    /// <summary>
    /// In this class only Stun has a visual, played on START and stopped on FINISH; _fxStun stays
    /// null until StartOperation creates it, so earlier events show nothing.
    /// </summary>
    protected virtual void OnBuffEvent(Buff.TYPE buffType, BuffManager.EVENT_TYPE eventType)
    {
        if (buffType == Buff.TYPE.DecreaseMoveSpeed)
        {
        }
        else if (buffType == Buff.TYPE.Stun) 
        {
            if (_fxStun != null)
            {
                if (eventType == BuffManager.EVENT_TYPE.START)
                {
                    _fxStun.Play();
                }
                else if (eventType == BuffManager.EVENT_TYPE.FINISH)
                {
                    _fxStun.Stop();
                }
            }
        }
    }
    #endregion

    #region Paddle State Methods
    /// <summary>
    /// Sets both HP values to maxHP and clears all buffs; it needs _buffManager, so it must run
    /// after OnAwake.
    /// </summary>
    public void Init(float maxHP)
    {
        _maxHP = maxHP;
        _hp = maxHP;

        _buffManager.Reset();
    }

    /// <summary>
    /// Loads the three bars, the named buff effects and sounds, and the invincibility assets one
    /// after another, waiting on each, and StartOperation later takes the bars and effects by the
    /// same names.
    /// </summary>
    public virtual IEnumerator LoadStuffs()
    {
        yield return StartCoroutine(PlayUIManager.Instance.LoadUIObject(GlobalData.abVer.uiPlay, "UIPlay", "HPBar"));
        yield return StartCoroutine(PlayUIManager.Instance.LoadUIObject(GlobalData.abVer.uiPlay, "UIPlay", "ShieldBar"));
        yield return StartCoroutine(PlayUIManager.Instance.LoadUIObject(GlobalData.abVer.uiPlay, "UIPlay", "InvincibilityBar"));

        if (fxOnBuff.shield.name != string.Empty) { yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnBuff.shield.name)); }
        if (fxOnBuff.magnetic.name != string.Empty) { yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnBuff.magnetic.name)); }
        if (fxOnBuff.grabBall.name != string.Empty) { yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnBuff.grabBall.name)); }
        if (fxOnBuff.stun.name != string.Empty) { yield return StartCoroutine(EffectManager.Instance.LoadEffect(fxOnBuff.stun.name)); }
        
        if (sfxOnBuff.shield != string.Empty) { yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnBuff.shield)); }
        if (sfxOnBuff.magnetic != string.Empty) { yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnBuff.magnetic)); }
        if (sfxOnBuff.grabBall != string.Empty) { yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnBuff.grabBall)); }
        if (sfxOnBuff.stun != string.Empty) { yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnBuff.stun)); }

        yield return StartCoroutine(invincibility.LoadStuffs());
    }

    /// <summary>
    /// A skillID of 0 means no skill, and a failed instantiation also exits early; both leave
    /// _skill as it was, and a null _skill is skipped later.
    /// </summary>
    public IEnumerator LoadSkill(int skillID, int skillLevel)
    {
        if (skillID == 0)
            yield break;

        _skillLevel = skillLevel;

        _skill = SkillManager.Instance.InstantiateSkill(skillID, false);
        if (_skill == null) yield break;
        // Parenting with worldPositionStays false keeps the skill's local transform, and the next
        // line then moves it onto the paddle.
        _skill.transform.SetParent(_transform, false);
        _skill.transform.position = _transform.position;
        yield return StartCoroutine(_skill.LoadStuffs());
    }

    /// <summary>
    /// Loads each shooter in turn, waiting for one before starting the next.
    /// </summary>
    protected IEnumerator LoadBonusProjectile()
    {
        for (int i = 0; i < bulletShooters.Length; i++)
        {
            yield return StartCoroutine(bulletShooters[i].LoadStuffs());
        }
    }

    public virtual Transform GetTransform()
    {
        return _transform;
    }

    public virtual Vector3 GetBallPosition()
    {
        return trBallPosition.position;
    }

    /// <summary>
    /// Returns false once the game has ended, during a stop action, or after Die; movement, buffs,
    /// ball release and state changes all check it.
    /// </summary>
    public virtual bool IsUpdatable()
    {
        if (PlayManager.Instance != null && PlayManager.Instance.IsEndGame) 
            return false;

        if (_stopAction || _isDie) 
            return false;

        return true;
    }

    /// <summary>
    /// Stun takes priority over the _isControllable flag.
    /// </summary>
    protected virtual bool IsControllable()
    {
        if (IsStun)
            return false;

        return _isControllable;
    }

    /// <summary>
    /// force lets a caller change state even while the paddle is stopped or dead; the return value
    /// tells whether the state was applied.
    /// </summary>
    public virtual bool SetState(System.Enum state, bool force = false)
    {
        if (IsUpdatable() || force)
        {
            CurrentState = state;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Resets the per-run flags and buffs and can be called again; bars and effects are created
    /// only while still null, so later calls only refresh the gauges from the current HP and shield
    /// values, and none of this happens outside the Play scene.
    /// </summary>
    public virtual void StartOperation()
    {
        _stopAction = false;
        _isDie = false;
        _isControllable = true;
        _attachedBall = false;

        if (_skill)
            _skill.StartOperation(GlobalDefines.OBJECT_TYPE.Paddle, _transform, _skillLevel);

        _buffManager.Reset();

        if (UtilFunctions.IsLoadedScene(GlobalDefines.SCENE.Play))
        {
            if (_hpGuage == null)
            {
                // Parented to the paddle so the bar follows it, with the configured local offset
                // and scale.
                GameObject uiHpBarInstance = PlayUIManager.Instance.CutInactiveUI("HPBar");
                uiHpBarInstance.transform.SetParent(_transform);
                uiHpBarInstance.transform.localPosition = hpBarLocalPosition;
                uiHpBarInstance.transform.localScale = hpBarLocalScale;
                _hpGuage = uiHpBarInstance.GetComponent<UIHPGuage>();
            }
            _hpGuage.SetGuage(_maxHP, _hp, false);

            if (_shieldGuage == null)
            {
                GameObject uiShiledBarInstance = PlayUIManager.Instance.CutInactiveUI("ShieldBar");
                uiShiledBarInstance.transform.SetParent(_transform);
                uiShiledBarInstance.transform.localPosition = hpBarLocalPosition;
                _shieldGuage = uiShiledBarInstance.GetComponent<UIHPGuage>();
            }
            _shieldGuage.SetGuage(_maxShieldPower, _shieldPower, false);

            if (_invincibilityGuage == null)
            {
                GameObject uiInvincibilityBarInstance = PlayUIManager.Instance.CutInactiveUI("InvincibilityBar");
                uiInvincibilityBarInstance.transform.SetParent(_transform);
                uiInvincibilityBarInstance.transform.localPosition = hpBarLocalPosition;
                _invincibilityGuage = uiInvincibilityBarInstance.GetComponent<UIHPGuage>();
            }
            // The invincibility gauge starts empty and is handed to the invincibility component to
            // drive.
            _invincibilityGuage.SetGuage(0f, 0f, false);
            invincibility.SetGuageBar(_invincibilityGuage);

            if (_fxShield == null && fxOnBuff.shield.name != string.Empty)
            {
                _fxShield = EffectManager.Instance.CutInactiveEffect(fxOnBuff.shield.name);
                _fxShield.transform.SetParent(_transform);
                _fxShield.transform.localPosition = Vector3.zero;
                // Activated and then stopped so the particle system stays in place without showing
                // until PlayFx starts it.
                _fxShield.gameObject.SetActive(true);
                _fxShield.Stop();
            }

            if (_fxMagnetic == null && fxOnBuff.magnetic.name != string.Empty)
            {
                _fxMagnetic = EffectManager.Instance.CutInactiveEffect(fxOnBuff.magnetic.name);
                _fxMagnetic.transform.SetParent(_transform);
                _fxMagnetic.transform.localPosition = Vector3.zero;
                _fxMagnetic.gameObject.SetActive(true);
                _fxMagnetic.Stop();
            }

            if (_fxGrabBall == null && fxOnBuff.grabBall.name != string.Empty)
            {
                _fxGrabBall = EffectManager.Instance.CutInactiveEffect(fxOnBuff.grabBall.name);
                _fxGrabBall.gameObject.transform.SetParent(_transform);
                _fxGrabBall.transform.localPosition = Vector3.zero;
                _fxGrabBall.gameObject.SetActive(true);
                _fxGrabBall.Stop();
            }

            if (_fxStun == null && fxOnBuff.stun.name != string.Empty)
            {
                _fxStun = EffectManager.Instance.CutInactiveEffect(fxOnBuff.stun.name);
                _fxStun.gameObject.transform.SetParent(_transform);
                // Unlike the other effects, stun sits at the HP bar offset rather than at the
                // paddle origin.
                _fxStun.transform.localPosition = hpBarLocalPosition;
                _fxStun.gameObject.SetActive(true);
                _fxStun.Stop();
            }
        }
    }

    /// <summary>
    /// Acts only while the object is active: it stops the shooters, the skill and the buffs, then
    /// hides the object when disappear is true and leaves it active otherwise.
    /// </summary>
    public virtual void FinishOperation(bool disappear)
    {
        if (_transform.gameObject.activeSelf)
        {
            for (int i = 0; i < bulletShooters.Length; i++)
            {
                bulletShooters[i].Stop();
            }

            if (_skill != null)
                _skill.FinishOperation();

            if (_buffManager != null)
                _buffManager.Reset();

            gameObject.SetActive(!disappear);
        }
    }

    /// <summary>
    /// Die calls this with false, turning off all of the paddle's collisions.
    /// </summary>
    protected virtual void SetActiveColliders(bool active)
    {
        for (int i = 0; i < _colliders.Length; i++)
        {
            _colliders[i].enabled = active;
        }
    }

    /// <summary>
    /// Public counterpart of OnChangeStopAction.
    /// </summary>
    public virtual void StopAction(bool stopAction)
    {
        _stopAction = stopAction;
        for (int i = 0; i < bulletShooters.Length; i++)
        {
            bulletShooters[i].StopAction(stopAction);
        }
    }

    /// <summary>
    /// Buffs arriving while the paddle is stopped, dead or the game has ended are dropped.
    /// </summary>
    public void TakeBuff(GlobalDefines.BuffDelivery buffDelivery)
    {
        if (!IsUpdatable()) 
            return;

        _buffManager.SetBuff(buffDelivery.buff);
    }

    #region State Common
    /// <summary>
    /// Runs in a fixed order: sticky countdown, then magnet, then the buff tick. For example, a 0.5
    /// s sticky time with a deltaTime of 0.02 reaches zero after 25 frames, is set to 0, and
    /// ReleaseSticky then acts only if a ball is attached.
    /// </summary>
    protected virtual void CommonState_Update()
    {
        if (!IsUpdatable()) 
            return;

        // update sticky time
        if (_stickyTime > 0f)
        {
            _stickyTime -= Time.deltaTime;

            if (_stickyTime <= 0f)
            {
                _stickyTime = 0f;
                ReleaseSticky();
            }
        }

        // attract
        float attractItemValue = _buffManager.GetBuffValue(Buff.TYPE.AttractItem);
        // The buff value serves as a radius; with a value of 3, ITEM colliders within 3 units of
        // the paddle centre are pulled toward it every frame while the buff lasts.
        if (attractItemValue > 0f)
        {
            Collider[] cols = Physics.OverlapSphere(_transform.position, attractItemValue);
            for (int i = 0; i < cols.Length; i++)
            {
                if (cols[i].CompareTag("ITEM"))
                {
                    DropItem dropItem = cols[i].GetComponent<DropItem>();
                    dropItem.AttractToPaddle(true);
                }
            }

            // PlayFx starts the particle system only when it is not already playing, so calling it
            // each frame starts it once.
            PlayFx(_fxMagnetic);
        }
        else
        {
            StopFx(_fxMagnetic);
        }

        // Buffs tick after the magnet check, so a buff that expires this frame still attracts
        // items during this frame.
        _buffManager.Update(Time.deltaTime);
    }

    /// <summary>
    /// Both Enter and Stay call Pickup, so Pickup is called again on each physics step while an
    /// item keeps overlapping.
    /// </summary>
    protected virtual void CommonState_OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ITEM"))
        {
            DropItem dropItem = other.GetComponent<DropItem>();
            if (dropItem == null)
            {
                Debug.LogError("Can't find DropItem component");
                return;
            }

            // 아이템 먹음
            dropItem.Pickup();
        }
    }

    protected virtual void CommonState_OnTriggerStay(Collider other)
    {
        if (other.CompareTag("ITEM"))
        {
            DropItem dropItem = other.GetComponent<DropItem>();
            if (dropItem == null)
            {
                Debug.LogError("Can't find DropItem component");
                return;
            }

            // 아이템 먹음
            dropItem.Pickup();
        }
    }
    #endregion

    #region State Control
    /// <summary>
    /// Only a touch that begins with y below 16 drives the paddle and ends slow mode; for example,
    /// y = 10 is accepted, while y = 20 sets _ignoreInput for the whole gesture.
    /// </summary>
    protected virtual void OnInputBegin(RaycastHit[] hits, int id, float x, float y, float dx, float dy)
    {
        if (y < 16f)
        {
            _ignoreInput = false;

            if (PlayManager.Instance.IsSlowMode)
                PlayManager.Instance.IsSlowMode = false;
        }
        else
        {
            _ignoreInput = true;
        }
    }

    /// <summary>
    /// Lifting the finger releases an attached ball, but only in PLAY while the paddle is updatable
    /// and not stunned.
    /// </summary>
    protected virtual void OnInputEnd(RaycastHit[] hits, int id, float x, float y, float dx, float dy)
    {
        if (!IsUpdatable()) 
            return;

        if (!IsControllable()) 
            return;

        if (PlayManager.Instance.GetGameState() != PlayManager.STATE.PLAY) 
            return;

        if (_attachedBall)
        {
            ReleaseSticky();
        }
    }

    /// <summary>
    /// Drags do nothing during slow mode, which only a new touch in the lower area ends. For
    /// example, dx = -0.5 with a sensitivity of 2 gives a move of -1, direction Left and a target
    /// one unit to the left.
    /// </summary>
    protected virtual void OnInputMove(RaycastHit[] hits, int id, float x, float y, float dx, float dy)
    {
        if (_ignoreInput)
            return;

        if (PlayManager.Instance.IsSlowMode)
            return;

        HorizontalDirection hDir = HorizontalDirection.None;
        if (dx < 0f)
        {
            hDir = HorizontalDirection.Left;
        }
        else if (dx > 0f)
        {
            hDir = HorizontalDirection.Right;
        }

        float xMoveDistance = dx * PreferencesDataManager.GetData().inputSensitivity;
        Vector3 destPosition = new Vector3(_transform.position.x + xMoveDistance, _transform.position.y, _transform.position.z);
        MoveByTouch(destPosition, xMoveDistance, hDir);
    }

    /// <summary>
    /// Only the ignore check lives here; any tap action belongs in an override.
    /// </summary>
    protected virtual void OnInputShortTab(RaycastHit[] hits, int id, float x, float y, float dx, float dy)
    {
        if (_ignoreInput)
            return;
    }

    /// <summary>
    /// Returns both sides to the full symmetric stage range.
    /// </summary>
    protected virtual void ResetMoveLimit()
    {
        _leftMoveLimit = _stageMoveLimit * -1f;
        _rightMoveLimit = _stageMoveLimit;
    }

    /// <summary>
    /// Moves only in READY or PLAY; a change of direction resets the limits first, so an enemy that
    /// blocked one side does not block moving away from it.
    /// </summary>
    protected virtual void MoveByTouch(Vector3 destPosition, float xMoveDistance, HorizontalDirection hDir)
    {
        if (!IsUpdatable()) 
            return;

        if (PlayManager.Instance.GetGameState() != PlayManager.STATE.READY && 
            PlayManager.Instance.GetGameState() != PlayManager.STATE.PLAY)
            return;

        if (_prevHDir != hDir)
        {
            ResetMoveLimit();
            _prevHDir = hDir;
        }

        if (hDir == HorizontalDirection.Left)
        {
            Vector3 origin = _transform.position;
            // The cast box, centred at y 0.5 with a half height of 0.5, spans y 0 to 1 and reaches
            // as far as this step's move distance.
            origin.y = 0.5f;
            RaycastHit hitInfo;
            bool result = Physics.BoxCast(origin, new Vector3(_xHalfSize, 0.5f, _zHalfSize), Vector3.left, 
                                          out hitInfo, Quaternion.identity, Mathf.Abs(xMoveDistance));
            if (result && hitInfo.collider.CompareTag("ENEMY"))
            {
                Bounds bounds = hitInfo.collider.bounds;
                // For example, an enemy with bounds.max.x -3 and a half size of 1 gives a left
                // limit of -3 + 1 - 0.1 = -2.1.
                _leftMoveLimit = bounds.max.x + _xHalfSize - 0.1f;
            }
        }
        else if (hDir == HorizontalDirection.Right)
        {
            Vector3 origin = _transform.position;
            origin.y = 0.5f;
            RaycastHit hitInfo;
            bool result = Physics.BoxCast(origin, new Vector3(_xHalfSize, 0.5f, _zHalfSize), Vector3.right, 
                                          out hitInfo, Quaternion.identity, Mathf.Abs(xMoveDistance));
            if (result && hitInfo.collider.CompareTag("ENEMY"))
            {
                Bounds bounds = hitInfo.collider.bounds;
                // Mirror of the left case; for example, an enemy with bounds.min.x 4 and a half
                // size of 1 gives 4 - 1 + 0.1 = 3.1.
                _rightMoveLimit = bounds.min.x - _xHalfSize + 0.1f;
            }
        }

        // A narrowed limit persists while the drag keeps the same direction and clears only on the
        // next change of direction.
        destPosition.x = Mathf.Clamp(destPosition.x, _leftMoveLimit, _rightMoveLimit);

        _lastPos = _transform.position;
        _transform.position = destPosition;
    }

    /// <summary>
    /// Uses the same checks as OnInputEnd, for subclasses that release the ball on another input.
    /// </summary>
    protected virtual void ActionByTouch()
    {
        if (!IsUpdatable()) 
            return;

        if (!IsControllable()) 
            return;

        if (PlayManager.Instance.GetGameState() != PlayManager.STATE.PLAY) 
            return;

        if (_attachedBall)
        {
            ReleaseSticky();
        }
    }
    #endregion

    #region Ball Handling
    /// <summary>
    /// ReleaseSticky does nothing until this flag is set.
    /// </summary>
    public virtual void AttachedBall()
    {
        _attachedBall = true;
    }

    public virtual bool IsSticky()
    {
        return (_stickyTime > 0f) ? true : false;
    }

    /// <summary>
    /// Starts the grab effect and the countdown; it does not itself mark a ball as attached.
    /// </summary>
    public virtual void SetSticky(float duration)
    {
        PlayFx(_fxGrabBall);
        _stickyTime = duration;
    }

    /// <summary>
    /// Returns false, changing nothing, when the paddle is not updatable or holds no ball;
    /// otherwise it clears the ball and timer and sends ReleaseSticky to the BallManager object and
    /// its children, where a missing receiver raises no error.
    /// </summary>
    public virtual bool ReleaseSticky()
    {
        if (!IsUpdatable()) 
            return false;

        if (!_attachedBall) 
            return false;

        _attachedBall = false;
        _stickyTime = 0f;

        StopFx(_fxGrabBall);
        BallManager.Instance.BroadcastMessage("ReleaseSticky", SendMessageOptions.DontRequireReceiver);

        return true;
    }
    #endregion

    #region Invincibility and Shield
    /// <summary>
    /// Forwards to the invincibility component.
    /// </summary>
    public virtual bool IsInvincibility()
    {
        return invincibility.IsInvincibility();
    }

    public virtual void SetInvincibility(float duration)
    {
        invincibility.SetInvincibility(duration);
    }

    /// <summary>
    /// A new shield replaces the old value instead of adding to it, and the effect and sound start
    /// only when the effect is absent or not already playing.
    /// </summary>
    public virtual void SetShield(float duration, float power)
    {
        // _fxShield is assigned only in StartOperation when a shield effect name is set, so
        // it may be null here; PlayFx then skips the effect.
        if (_fxShield == null || !_fxShield.isPlaying)
        {
            PlayFx(_fxShield);
            PlaySfx(sfxOnBuff.shield);
        }

        _maxShieldPower = power;
        _shieldPower = power;

        _shieldGuage.SetGuage(_maxShieldPower, _shieldPower, true);
    }

    /// <summary>
    /// Empties the shield but keeps _maxShieldPower as the gauge scale; it returns false, leaving
    /// the shield unchanged, when the paddle is not updatable.
    /// </summary>
    protected virtual bool ReleaseShield()
    {
        if (!IsUpdatable()) 
            return false;

        _shieldPower = 0f;
        _shieldGuage.SetGuage(_maxShieldPower, _shieldPower, false);

        StopFx(_fxShield);
        return true;
    }
    #endregion

    #region DC Methods
    /// <summary>
    /// Only death blocks damage here; invincibility is checked separately in TakeDamage.
    /// </summary>
    public virtual bool IsTakableDamage()
    {
        if (_isDie) 
            return false;

        return true;
    }

    /// <summary>
    /// Returns the damage left over after the shield. With a shield of 10: damage 4 leaves 6 and
    /// returns 0; damage 10 releases the shield and returns 0; damage 15 releases it and returns 5;
    /// with no shield, the full damage is returned.
    /// </summary>
    float DamageToShield(float damage)
    {
        if (_shieldPower <= 0f) 
            return damage;

        float remainedDamage = _shieldPower - damage;
        if (remainedDamage > 0f)
        {
            _shieldPower -= damage;
            _shieldGuage.SetGuage(_maxShieldPower, _shieldPower, true);
            return 0f;
        }

        remainedDamage = damage - _shieldPower;
        ReleaseShield();
        return remainedDamage;
    }

    /// <summary>
    /// Returns the resulting HP, unchanged when dead or invincible. Above zero it flashes, shakes
    /// softly and animates the bar; at zero or below it sets HP to 0, shakes hard and sets the bar
    /// without animation.
    /// </summary>
    public virtual float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        if (!IsTakableDamage())
            return _hp;

        if (IsInvincibility())
            return _hp;

        float remainedDamage = DamageToShield(damageDelivery.damage);
        _hp -= remainedDamage;
        if (_hp > 0f)
        {
            if (_flashEffect)
                _flashEffect.Play();

            PlayManager.Instance.ShakeCamera(CameraShaker.TYPE.SOFT);
            _hpGuage.SetGuage(_maxHP, _hp, true);
        }
        else
        {
            PlayManager.Instance.ShakeCamera(CameraShaker.TYPE.HARD);
            _hp = 0f;
            _hpGuage.SetGuage(_maxHP, _hp, false);
        }

        return _hp;
    }

    /// <summary>
    /// The ball is released before _isDie is set, because ReleaseSticky stops early once
    /// IsUpdatable sees the paddle as dead.
    /// </summary>
    protected virtual void Die()
    {
        ReleaseSticky();
        SetActiveColliders(false);

        _isDie = true;
        _isControllable = false;
    }

    /// <summary>
    /// HP is capped at the maximum; for example, a max of 100, HP of 90 and an amount of 20 gives
    /// 110, which is then capped to 100.
    /// </summary>
    public virtual float Cure(float amount)
    {
        _hp += amount;
        if (_hp > _maxHP)
            _hp = _maxHP;

        _hpGuage.SetGuage(_maxHP, _hp, true);
        return _hp;
    }

    /// <summary>
    /// Forwards the amount to PlayManager's gold total.
    /// </summary>
    public virtual void GetGold(int amount)
    {
        PlayManager.Instance.EarnGold(amount);
    }

    /// <summary>
    /// Only power is set, with ratio and distance at 0; each shooter is stopped before relaunching
    /// so a shot already running restarts with the new delivery.
    /// </summary>
    public virtual void LaunchBullet(float power)
    {
        GlobalDefines.ProjectileDelivery delivery;

        delivery.power = power;
        delivery.hpDamageRatio = 0f;
        delivery.distance = 0f;

        for (int i = 0; i < bulletShooters.Length; i++)
        {
            bulletShooters[i].Stop();
            bulletShooters[i].SetProjectileDelivery(GlobalDefines.OBJECT_TYPE.Paddle, delivery);
            bulletShooters[i].Launch(true);
        }
    }

    /// <summary>
    /// Spins the paddle while moving it along an arc from startPos to finishPos, then hides it.
    /// Progress comes from Time.time minus startTime over moveTime, so it follows elapsed time
    /// rather than frame count, and Slerp clamps it to the end point.
    /// </summary>
    protected IEnumerator ThrowPaddle(GlobalDefines.ThrowDelivery delivery)
    {
        float fracComplete = 0;

        while (fracComplete < 1f)
        {
            _transform.Rotate(new Vector3(1f, 1f, 1f) * Time.deltaTime * 150f);

            // 포물선
            var center = (delivery.startPos + delivery.finishPos) * 0.5f;
            // bring the pivot up a bit
            center -= new Vector3(0f, 0.5f, 0f);
            // define the initial relative position of rise and set
            var riseRelCenter = delivery.startPos - center;
            // Slerping the two offsets from a pivot set 0.5 below the midpoint bends the path into
            // an arc, and adding the centre back turns it into a world position.
            var setRelCenter = delivery.finishPos - center;
            // calculate the fraction complete (formerly t)
            fracComplete = (Time.time - delivery.startTime) / delivery.moveTime;
            // multiply this difference by the fraction complete and apply to the original relative vectors
            _transform.position = Vector3.Slerp(riseRelCenter, setRelCenter, fracComplete);
            // now add to the original absolute position
            _transform.position += center;

            yield return null;
        }

        // Runs after progress reaches 1, so the paddle is hidden at the finish position.
        _transform.gameObject.SetActive(false);
    }
    #endregion

    #region Method for Control Status Effecct
    /// <summary>
    /// Plays at the effect's own transform when one is set, and otherwise at the paddle; an empty
    /// name plays nothing.
    /// </summary>
    protected virtual void PlayFx(GlobalDefines.EffectInformation fxInfo)
    {
        if (fxInfo.name != string.Empty)
            EffectManager.Instance.Play(fxInfo.name, (fxInfo.transform != null) ? fxInfo.transform.position : _transform.position);
    }

    protected virtual void PlayFx(GlobalDefines.EffectInformation fxInfo, Vector3 position)
    {
        if (fxInfo.name != string.Empty)
            EffectManager.Instance.Play(fxInfo.name, position);
    }

    /// <summary>
    /// Returns true only when this call started the particle system; null or already playing gives
    /// false.
    /// </summary>
    protected virtual bool PlayFx(ParticleSystem particle)
    {
        if (particle != null)
        {
            if (!particle.isPlaying)
            {
                particle.Play();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true only when this call stopped a playing particle system.
    /// </summary>
    protected virtual bool StopFx(ParticleSystem particle)
    {
        if (particle != null)
        {
            if (particle.isPlaying)
            {
                particle.Stop();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// An empty name plays nothing.
    /// </summary>
    protected virtual void PlaySfx(string sfxName)
    {
        if (sfxName != string.Empty)
            SoundManager.Instance.PlayOneShot(sfxName);
    }
    #endregion
    #endregion
}
