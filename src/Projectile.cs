/*
 * Shared base for pooled projectiles: it holds the per-shot delivery data and tuning fields, gates
 * state changes on play state, and turns hits into damage and buff messages. A subclass calls
 * StartOperation to place, reset and activate an instance, then moves it each frame and calls
 * IsMoveOut to decide when it has left its range. On a hit, IsPiercing decides whether the shot
 * goes on, and SendDamage or SplashDamage deliver the effects chosen by damageType. Activation
 * subscribes to PlayManager events and deactivation unsubscribes, so only live instances react to
 * play-state and stop-action changes.
 */
using UnityEngine;
using System.Collections;

public abstract class Projectile : StateMachines
{
    public enum DAMAGE_RANGE
    {
        None = 0,
        OneTarget,
        Splash,
    }

    /// <summary>
    /// Bit flags in which even None has its own bit (1), so a None value is not zero and can be
    /// combined with other flags; SendDamage handles Damage, SlowMoving and Stun independently of
    /// one another.
    /// </summary>
    [System.Flags]
    public enum DAMAGE_TYPE
    {
        None = 1 << 0,
        Damage = 1 << 1,       // 히트
        SlowMoving = 1 << 2,   // 이동속도 감소
        Stun = 1 << 3,         // 스턴
    }

    /// <summary>
    /// None is a nonzero bit here as well; the trigger handlers test None and EveryHit on each hit,
    /// while Destroy is checked only when the HIT state is entered.
    /// </summary>
    [System.Flags]
    public enum SPLASH_TYPE
    {
        None = 1 << 0,
        EveryHit = 1 << 1,     // 맞출 때 마다
        Destroy = 1 << 2,      // 탄이 사라질 때
    }

    protected bool          _isDie;
    protected bool          _stopAction;
    protected float         _updateStateTime;
    protected float         _outFieldMinX;
    protected float         _outFieldMaxX;
    protected float         _outFieldMinY;
    protected float         _outFieldMaxY;
    protected float         _outFieldMinZ;
    protected float         _outFieldMaxZ;

    [Header("[Debug Projectile]")]
    [SerializeField]
    protected GlobalDefines.OBJECT_TYPE       _owner;        // 발사체 소유자
    [SerializeField]
    protected GlobalDefines.ProjectileDelivery        _projectileParam;

    [Header("[Settings Projectile]")]
    public bool         detectFenceCollision;       // 펜스 충돌 감지
    public float        piercingRate;               // 관통률
    public float        rotationSpeed;              // 도착지로 날라갈 때 회전속도
    public float        splashRadius;               // 광역 대미지 반경
    public float        knockbackSpeed;             // 넉백 속도 (0.5초)
    public float        knockbackDistance;          // 넉백 거리
    [EnumFlags]
    public SPLASH_TYPE  splashType = SPLASH_TYPE.None;      // 광역 대미지 타입
    [EnumFlags]
    public DAMAGE_TYPE  damageType = DAMAGE_TYPE.None;      // 대미지 전달 방식
    public float        slowMovingDuration;         // 이동 속도 감소 지속시간
    public float        slowMovingMultiple;         // 이동 속도 감소율 (%, 100%(1.0)일 때는 이동 속도 변화 없음)
    public float        stunDuration;               // 스턴 지속시간

	public abstract IEnumerator LoadStuffs();

    #region Monobehaviour base

    protected Vector3 _startPosition = Vector3.zero;
    public float speed = 1;                          // 이동 속도
    public Vector3 rotationAxisOnMoving = Vector3.zero;     // 날라갈 때 회전축

    /// <summary>
    /// Caches the transform and clears the flags before any state is set by a subclass's OnAwake.
    /// </summary>
    protected override void OnAwake()
    {
        _transform = transform;
        _isDie = false;
        _stopAction = false;

        // Fixed play-field box used by IsOutField; a position exactly on a bound still counts as
        // inside because every comparison there is strict.
        _outFieldMinX = -17f;
        _outFieldMaxX = 17f;
        _outFieldMinY = -10f;
        _outFieldMaxY = 50f;
        _outFieldMinZ = -24.5f;
        _outFieldMaxZ = 24.5f;
    }

    /// <summary>
    /// StartOperation's SetActive(true) runs this and FinishOperation's SetActive(false) runs
    /// OnDisable, so each subscription is paired with one removal and inactive pooled instances
    /// receive no events.
    /// </summary>
    protected virtual void OnEnable()
    {
        PlayManager.OnChangePlayState += OnChangePlayState;
        PlayManager.OnChangeStopAction += OnChangeStopAction;
    }

    protected virtual void OnDisable()
    {
        PlayManager.OnChangePlayState -= OnChangePlayState;
        PlayManager.OnChangeStopAction -= OnChangeStopAction;
    }
    #endregion

    #region EventHandler & Event actions

    /// <summary>
    /// The base reaction only stops coroutines on stage clear or game over; the subclasses override
    /// it to also force STOP.
    /// </summary>
    protected virtual void OnChangePlayState(PlayManager.STATE playState)
    {
        if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
        {
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// While set, IsUpdatable returns false, which blocks non-forced SetState calls and the
    /// per-frame MOVE updates; Pause and StartOperation also write this flag.
    /// </summary>
    protected void OnChangeStopAction(bool stopAction)
    {
        _stopAction = stopAction;
    }
    #endregion

    /// <summary>
    /// A delivery distance of zero or less means no range limit, leaving only the field check.
    /// Example: distance 10, start (0, 0.5, 0) and position (0, 0.5, 10) give 10 &lt;= 10, so the
    /// shot counts as out.
    /// </summary>
    protected bool IsMoveOut()
    {
        // 이동 거리 내에 있는 지 검사
        if (0 < _projectileParam.distance && _projectileParam.distance <= Vector3.Distance(_startPosition, _transform.position))
        {
            return true;
        }

        // 필드 밖에 있는 지 검사
        return IsOutField();
    }

    private bool IsOutField()
    {
        if (_transform.position.x < _outFieldMinX || _outFieldMaxX < _transform.position.x
            || _transform.position.y < _outFieldMinY || _outFieldMaxY < _transform.position.y
            || _transform.position.z < _outFieldMinZ || _outFieldMaxZ < _transform.position.z)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false once PlayManager reports the end of the game (that check is skipped when no
    /// PlayManager instance exists), and while actions are stopped or the projectile is dead.
    /// </summary>
    public virtual bool IsUpdatable()
    {
        if (PlayManager.Instance != null && PlayManager.Instance.IsEndGame)
        {
            return false;
        }

        if (_stopAction || _isDie)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Without force, the change is refused and false is returned whenever IsUpdatable is false;
    /// force = true always assigns CurrentState, which is how the NONE, STOP and DIE transitions
    /// get through while stopped.
    /// </summary>
    public virtual bool SetState(System.Enum state, bool force = false)
    {
        if (false == IsUpdatable() && false == force)
        {
            return false;
        }

        CurrentState = state;
        return true;
    }

    public virtual void StartOperation(GlobalDefines.OBJECT_TYPE owner, Vector3 position, Quaternion rotation, GlobalDefines.ProjectileDelivery delivery)
    {
        _owner = owner;

		// The spawn height is pinned to 0.5 whatever the caller passed, and this point is also the
		// origin of IsMoveOut's travelled distance.
		position.y = 0.5f;
        _startPosition = position;
        _transform.position = position;
        _transform.rotation = rotation;
        _projectileParam = delivery;

        // Cleared because pooled instances are reused, so a stop or death left over from an
        // earlier shot does not block the new one.
        _isDie = false;
        _stopAction = false;

        gameObject.SetActive(true);
    }

    public virtual void FinishOperation()
    {
        gameObject.SetActive(false);
    }

    public virtual void Pause(bool pause)
    {
        _stopAction = pause;
    }

    /// <summary>
    /// Fence colliders never let the shot through. A rate of 100 or more always pierces, 0 or less
    /// never does, and values between are a chance: with 30, a draw of 25 pierces and a draw of 40
    /// does not.
    /// </summary>
    protected bool IsPiercing(Collider coll)
    {
        if (coll.CompareTag("FENCE") || coll.CompareTag("FENCE_PHYSICS"))
        {
            return false;
        }

        // 무조건 통과
        if (piercingRate >= 100)
        {
            return true;
        }
        // 특정 % 만큼만 통과
        else if (piercingRate > 0 && piercingRate < 100)
        {
            float percent = Random.Range(0f, 100f);
            if (piercingRate > percent)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// For None it tests the None bit itself, since None is 1 rather than 0; any other type passes
    /// when one of its bits is set in splashType.
    /// </summary>
    protected bool HasSplashType(SPLASH_TYPE type)
    {
        if (type == SPLASH_TYPE.None)
        {
            return (splashType & SPLASH_TYPE.None) == SPLASH_TYPE.None;
        }
        else
        {
            return (splashType & type) != 0;
        }
    }

    /// <summary>
    /// For flags other than None the result is whether that bit is set in damageType, so the
    /// default damageType of None makes SendDamage send nothing.
    /// </summary>
    protected bool HasDamageType(DAMAGE_TYPE type)
    {
        if (type == DAMAGE_TYPE.None)
        {
            return (type & DAMAGE_TYPE.None) == DAMAGE_TYPE.None;
        }
        else
        {
            return (damageType & type) != 0;
        }
    }

    /// <summary>
    /// Turns by rotationSpeed degrees per second about rotationAxisOnMoving, in the transform's
    /// local space.
    /// </summary>
    protected void RotateOnMoving()
    {
        _transform.Rotate(rotationAxisOnMoving, rotationSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Every collider within splashRadius of the current position that UtilFunctions reports as the
    /// other side gets the full stored delivery; the amount does not fall off with distance.
    /// </summary>
    protected void SplashDamage()
    {
        Collider[] hitColls = Physics.OverlapSphere(_transform.position, splashRadius);
        for (int i = 0; i < hitColls.Length; i++)
        {
            if (UtilFunctions.IsOtherSideCollider(_owner, hitColls[i], detectFenceCollision))
            {
                SendDamage(hitColls[i].gameObject, _projectileParam);
            }
        }
    }

    /// <summary>
    /// Each selected flag sends its own message, so one hit can carry damage, slow and stun
    /// together, and DontRequireReceiver lets objects without TakeDamage or TakeBuff be skipped.
    /// Power and HP ratio come from the delivery argument, while knockback, slow and stun values
    /// come from this projectile's fields.
    /// </summary>
    protected void SendDamage(GameObject goReceiver, GlobalDefines.ProjectileDelivery delivery)
    {
        if (HasDamageType(DAMAGE_TYPE.Damage))
        {
            GlobalDefines.DamageDelivery _delivery;
            _delivery.sender = _owner;
            _delivery.throwWhenDie = false;
            _delivery.instantDeath = false;
            _delivery.damage = delivery.power;
			_delivery.hpDamageRatio = delivery.hpDamageRatio;
			// The hit position is the projectile's current position, for direct and splash hits
			// alike.
			_delivery.hitPos = _transform.position;
			_delivery.knockbackSpeed = knockbackSpeed;
            _delivery.knockbackDistance = knockbackDistance;
			_delivery.ballBounceCount = 0;
			_delivery.ballKillCount = 0;
            goReceiver.SendMessage("TakeDamage", _delivery, SendMessageOptions.DontRequireReceiver);
		}

        if (HasDamageType(DAMAGE_TYPE.SlowMoving))
        {
            Buff _buff = new Buff(_owner, Buff.TYPE.DecreaseMoveSpeed, slowMovingDuration, slowMovingMultiple);
            GlobalDefines.BuffDelivery _delivery = new GlobalDefines.BuffDelivery(_buff);
            goReceiver.SendMessage("TakeBuff", _delivery, SendMessageOptions.DontRequireReceiver);
        }

        if (HasDamageType(DAMAGE_TYPE.Stun))
        {
            Buff _buff = new Buff(_owner, Buff.TYPE.Stun, stunDuration, 1f);
            GlobalDefines.BuffDelivery _delivery = new GlobalDefines.BuffDelivery(_buff);
            goReceiver.SendMessage("TakeBuff", _delivery, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// An empty name plays nothing; otherwise the effect appears at the given transform when one is
    /// set, else at the projectile.
    /// </summary>
    protected virtual void PlayFx(GlobalDefines.EffectInformation fxInfo)
    {
        if (fxInfo.name != string.Empty)
        {
            SingletonGameObject<EffectManager>.Instance.Play(fxInfo.name, fxInfo.transform != null ? fxInfo.transform.position : _transform.position);
        }
    }

    protected virtual void PlaySfx(string name)
    {
        if (name != string.Empty)
        {
            SoundManager.Instance.PlayOneShot(name);
        }
    }
}
