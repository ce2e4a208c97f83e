/*
 * Controls one pooled drop item through a state machine: STOP after Init, APPEAR when dropped,
 * then MOVE or ATTRACT_PADDLE, then PICKUP or DIE. Entry coroutines and per-frame Update methods
 * named after STATE values do the work: APPEAR scatters the item to a random nearby point, MOVE
 * slides it along its local back direction, ATTRACT_PADDLE pulls it toward the paddle, and PICKUP
 * applies the skill. DIE calls FinishOperation, which deactivates the object so DropItemManager
 * can reuse it. Play state and stop-action events from PlayManager update the shared flags that
 * IsUpdatable checks each frame.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 드랍 아이템
///  
/// Start() -> Update() -> Die ... -> Start() -> Update()
/// </summary>
public class DropItem : StateMachines
{
#region 변수  
    /// <summary>
    /// 상태
    /// </summary>
    public enum STATE
    {
        /// <summary>
        /// Init leaves an item in STOP; FinishOperation also returns it to STOP before the object
        /// is deactivated.
        /// </summary>
        NONE,               // 초기화 전, 죽은후
        STOP,               // 행동 정지
        APPEAR,             // 등장
        MOVE,               // 이동
        ATTRACT_PADDLE,     // 패들에 끌림
        PICKUP,             // 아이템 획득
        DIE,                // 죽음
    }
    /// <summary>
    /// Init reads the table type: ConvertPlayerSkill picks the player's skill, and GetGold goes to
    /// ATTRACT_PADDLE after appearing instead of MOVE.
    /// </summary>
    public enum TYPE
    {
        None,
        Skill,
        ConvertPlayerSkill,
        GetGold
    }
#endregion //변수

#region 스태틱
#endregion //스태틱

#region 맴버
    // STATE
    private bool _stopAction = false;

    private bool _isDie = false;            // 메모리 풀링 상태: true=비활성화;Die상태, false=활성화

    // INFORMATION
    [SerializeField]
    [Header("[Debug]")]
    private TableDropItem.Data _tbDropItem;  // 드랍 아이템 데이터
    [SerializeField]
    private TableSkill.Data _tbSkill;         // 패시브 스킬 데이터
    [SerializeField]
    private int _skillLevel = 0;              // 패시브 스킬 레벨
    [SerializeField]
    private int _dropOwnerlevel = 0;          // 드랍 소유자 레벨

    [Header("[Settings]")]
    public GameObject goItem;

    // SETTINGS
    public float dropRadius;
    public float dropSpeed;                      // 드랍 속력
    public float moveSpeed;                      // 이동 속력
    public float attractSpeed;                   // 끌림 속력
    /// <summary>
    /// Target chosen on APPEAR entry; APPEAR_Update moves toward it.
    /// </summary>
    private Vector3 dropPosition;

    // EFFECT
    [Header("[Setting Effect]")]
    public EffectOnState fxOnState;                   // 이팩트를 설정할 상태

    // SOUND
    public SoundOnState sfxOnState;                   // 사운드를 설정할 상태
#endregion //멤버

#region 프로퍼티
    public int ID { get; protected set; }
#endregion //프로퍼티

    #region 이펙트와 사운드
    [Serializable]
    public class EffectOnState
    {
        public ParticleSystem appear;  // 등장
        public ParticleSystem move;    // 이동
        public ParticleSystem pickUp;  // 획득
    }

    [Serializable]
    public class SoundOnState
    {
        public string pickUp;   // 획득
    }
    #endregion //이펙트와 사운드

    protected override void OnAwake()
    {
        _transform = transform;
        _collider = GetComponent<Collider>();

        // Forced so the item starts in NONE whatever the play state.
        SetState(STATE.NONE, true);
    }

    // 이벤트 등록
    private void OnEnable()
    {
        // Subscribed only while enabled, so pooled inactive items ignore these events.
        PlayManager.OnChangePlayState += OnChangePlayState;
        PlayManager.OnChangeStopAction += OnChangeStopAction;
    }

    // 이벤트 해제
    private void OnDisable()
    {
        PlayManager.OnChangePlayState -= OnChangePlayState;
        PlayManager.OnChangeStopAction -= OnChangeStopAction;
    }

    /// <summary>
    /// 플레이 상태 변경
    /// </summary>
    void OnChangePlayState(PlayManager.STATE playState)
    {
        if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
        {
            // 모든 코루틴 종료
            StopAllCoroutines();
            SetState(STATE.NONE, true);
        }
    }

    /// <summary>
    /// 행동 정지 상태 변경
    /// </summary>
    /// <param name="stopAction"></param>
    void OnChangeStopAction(bool stopAction)
    {
        // While true, IsUpdatable fails, so every Update method returns early and the item freezes
        // in place.
        _stopAction = stopAction;
    }

    /// <summary>
    /// 초기화
    /// </summary>
    /// <param name="tbData"></param>
    public void Init(TableDropItem.Data tbData)
    {
        _tbDropItem = tbData;

        // ConvertPlayerSkill items take the player's current skill ID from PlayManager; other
        // types use the table's skillID.
        if (_tbDropItem.type == TYPE.ConvertPlayerSkill)
        {
            _tbSkill = TableSkill.Instance.GetDataByID(PlayManager.Instance.PlayerSkillID);
        }
        else
        {
            _tbSkill = TableSkill.Instance.GetDataByID(tbData.skillID);
        }

        if (_tbSkill.growth == Skill.GROWTH_METHOD.None)
        {
            _skillLevel = 0;
        }
        else if (SkillDataManager.GetData(_tbSkill.id) != null)
        {
            // When growth applies but SkillDataManager has no entry for the skill, _skillLevel
            // keeps its earlier value.
            _skillLevel = SkillDataManager.GetData(_tbSkill.id).level;
        }

        this.ID = tbData.id;

        // Forced into STOP so a freshly built item stays idle until StartOperation.
        SetState(STATE.STOP, true);
    }

    /// <summary>
    /// 데이터 로드
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadStuffs()
    {
        // An empty pick-up sound name skips loading.
        if (sfxOnState.pickUp != string.Empty)
        {
            yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.pickUp));
        }
    }

    void ClearEffects()
    {
        // Every configured particle system is stopped and cleared, so a reused item starts without
        // leftover particles.
        if (fxOnState.appear != null)
        {
            fxOnState.appear.Stop();
            fxOnState.appear.Clear();
        }
        if (fxOnState.move != null)
        {
            fxOnState.move.Stop();
            fxOnState.move.Clear();
        }
        if (fxOnState.pickUp != null)
        {
            fxOnState.pickUp.Stop();
            fxOnState.pickUp.Clear();
        }
    }

    /// <summary>
    /// 업데이트 가능한지 확인
    /// </summary>
    /// <returns></returns>
    public virtual bool IsUpdatable()
    {
        // Same three checks as the Update guards: game ended, stop action, then pooled death flag.
        if (PlayManager.Instance != null && PlayManager.Instance.IsEndGame)
        {
            return false;
        }
        if (_stopAction)
        {
            return false;
        }
        if (_isDie)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 상태 변경
    /// </summary>
    public virtual bool SetState(STATE state, bool force = false)
    {
        if (IsUpdatable() || force)
        {
            CurrentState = state;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 운동 시작돤다
    /// </summary>
    public void StartOperation(int dropOwnerLevel, Vector3 pos)
    {
        // Called on a pooled item; it resets flags and the collider, then activates it and forces
        // APPEAR.
        ClearEffects();

        _stopAction = false;
        _isDie = false;
        _collider.enabled = true;

        // Only x and z are taken from the drop position; the item keeps its own height.
        _transform.position = new Vector3(pos.x, _transform.position.y, pos.z);
        _dropOwnerlevel = dropOwnerLevel;

        gameObject.SetActive(true);
        // Forced so the drop starts even if a stop action is currently in effect.
        SetState(STATE.APPEAR, true);
    }

    /// <summary>
    /// 운동을 종료한다
    /// </summary>
    public void FinishOperation()
    {
        // Hides the item graphic by zero scale; APPEAR's ScaleTo grows it back on the next drop.
        ClearEffects();

        _collider.enabled = false;
        goItem.transform.localScale = Vector3.zero;

        SetState(STATE.STOP, true);
        gameObject.SetActive(false);
    }



    /// <summary>
    /// 획득하기
    /// </summary>
    public void Pickup()
    {
        // Repeated calls while already in PICKUP do nothing, so the skill is applied once per
        // pickup.
        if ((STATE)CurrentState == STATE.PICKUP)
        {
            return;
        }
        SetState(STATE.PICKUP);
    }



    /// <summary>
    /// 골드가 끌림?
    /// </summary>
    /// <param name="attract"></param>
    public void AttractToPaddle(bool attract)
    {
        // Switches only between MOVE and ATTRACT_PADDLE; items in APPEAR, PICKUP or other states
        // are left alone.
        if (attract == false)
        {
            if ((STATE)CurrentState == STATE.ATTRACT_PADDLE)
            {
                SetState(STATE.MOVE);
            }
        }
        else
        {
            if ((STATE)CurrentState == STATE.MOVE)
            {
                SetState(STATE.ATTRACT_PADDLE);
            }
        }
    }

    /* 업데이트메소드 */

    /** 상태메소드 **/

    /// <summary>
    /// 등장 입장
    /// </summary>
    private IEnumerator APPEAR_EnterState()
    {
        // 크게
        iTween.ScaleTo(goItem, new Vector3(1.5f, 1.5f, 1.5f), 0.25f);
        // Scale tween and appear effect start together while the target position is picked.
        PlayFx(fxOnState.appear);

        // 위치 보정
        float x = UnityEngine.Random.Range(_transform.position.x - dropRadius, _transform.position.x + dropRadius);
        // x is clamped to the -6.5 to 6.5 range; for example a roll of 7.2 becomes 6.5. z is not
        // clamped.
        if(x < -6.5f)
        {
            x = -6.5f;
        }
        else if(x > 6.5f)
        {
            x = 6.5f;
        }
        float z = UnityEngine.Random.Range(_transform.position.z - dropRadius, _transform.position.z + dropRadius);
        dropPosition.x = x;
        dropPosition.y = _transform.position.y;
        dropPosition.z = z;

        yield break;
    }

    /// <summary>
    /// 등장 상태 업데이트
    /// </summary>
    void APPEAR_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        // Moves a fraction dropSpeed * deltaTime of the remaining distance each frame; with
        // dropSpeed 5 and deltaTime 0.02 it covers 10% of the gap per frame.
        _transform.position = Vector3.Lerp(_transform.position, dropPosition, dropSpeed * Time.deltaTime);

        // The state changes only once UtilFunctions.Vector3Equal reports the target reached.
        if (UtilFunctions.Vector3Equal(_transform.position, dropPosition))
        {
            if(_tbDropItem.type == TYPE.GetGold)
            {
                SetState(STATE.ATTRACT_PADDLE);
            }
            else
            {
                SetState(STATE.MOVE);
            }
        }
    }

    /// <summary>
    /// 이동 입장
    /// </summary>
    private IEnumerator MOVE_EnterState()
    {
        PlayFx(fxOnState.move);

        yield break;
    }

    /// <summary>
    /// 이동 상태 업데이트
    /// </summary>
    void MOVE_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        // Translate works in the item's local space, so "back" follows the item's rotation.
        _transform.Translate(Vector3.back * moveSpeed * Time.deltaTime);

        if (_transform.position.z < -15.5)  // Die position
        {
            // Forced so the item goes through FinishOperation even though no pickup happened.
            SetState(STATE.DIE, true);
        }
    }

    /// <summary>
    /// 패들에 끌리는 상태 업데이트
    /// </summary>
    void ATTRACT_PADDLE_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        // Without a paddle the item falls back to plain MOVE.
        Paddle paddle = PlayManager.Instance.GetPaddle();
        if (paddle == null)
        {
            SetState(STATE.MOVE);
            return;
        }

        Vector3 paddlePos = paddle.GetTransform().position;
        // The target keeps the item's own height so the pull happens only on the x-z plane.
        paddlePos.y = _transform.position.y;

        // Moves at most attractSpeed * deltaTime per frame, so unlike the APPEAR lerp it moves at
        // a steady speed.
        _transform.position = Vector3.MoveTowards(_transform.position, paddlePos, Time.deltaTime * attractSpeed);

        if(_transform.position.z < -15.5)  // Die position
        {
            SetState(STATE.DIE, true);
        }
    }

    /// <summary>
    /// 획득 입장
    /// </summary>
    private IEnumerator PICKUP_EnterState()
    {
        // Disabling the collider and zeroing the scale hides the item before its reward is
        // applied.
        ClearEffects();

        _collider.enabled = false;
        goItem.transform.localScale = Vector3.zero;

        PlayFx(fxOnState.pickUp);
        PlaySfx(sfxOnState.pickUp);

        // 스킬 or 골드획득
        int skillLv = _skillLevel;
        // Skills without growth scale with the level of whatever dropped them.
        if (_tbSkill.growth == Skill.GROWTH_METHOD.None)
        {
            skillLv = _dropOwnerlevel;
        }

        // Instant and PlayerUnique skills are played right away on the paddle; every other type is
        // handed to UIPlay to register.
        if (_tbSkill.type == Skill.TYPE.Instant || _tbSkill.type == Skill.TYPE.PlayerUnique)
        {
            SingletonGameObject<SkillManager>.Instance.PlaySkill(GlobalDefines.OBJECT_TYPE.Paddle,
                                                                 PlayManager.Instance.GetPaddle().GetTransform(),
                                                                 _tbSkill.id, skillLv);
        }
        else
        {
            Singleton<UIPlay>.Instance.RegisterSkill(_tbSkill.id, skillLv);
        }

        yield break;
    }

    /// <summary>
    /// 획득 상태 업데이트
    /// </summary>
    void PICKUP_Update()
    {
        if (IsUpdatable() == false)
        {
            return;
        }

        // 이펙트가 더 이상 살아 있지 않은 경우 다음 상태로 변경한다
        if (fxOnState.pickUp == null || fxOnState.pickUp.isPlaying == false)
        {
            // Waits until the pick-up effect has finished, or moves on immediately if there is
            // none; not forced, so a stop action delays it.
            SetState(STATE.DIE);
        }
    }

    /// <summary>
    /// 죽음 입장
    /// </summary>
    private IEnumerator DIE_EnterState()
    {
        // Ends at FinishOperation, which leaves the object inactive in STOP so GetInactiveItem can
        // reuse it.
        FinishOperation();
        yield break;
    }

    /// <summary>
    /// 이펙트 재생
    /// </summary>
    /// <param name="fx"></param>
    protected virtual void PlayFx(ParticleSystem fx)
    {
        // 특정 이펙트 재생 코드
        if (fx != null)
        {
            // A null particle system is skipped.
            fx.Play();
        }
    }

    /// <summary>
    /// 사운드 재생
    /// </summary>
    /// <param name="name"></param>
    protected virtual void PlaySfx(string name)
    {
        // 특정 사운드 재생 코드
        if (name != string.Empty)
        {
            SoundManager.Instance.PlayOneShot(name);
        }
    }
}
