/*
 * A play-screen skill button run as a state machine over NONE, LOCK, IDLE and COOLTIME.
 * PlayManager's play state events drive it: play start picks LOCK or IDLE by the unlock flag, and
 * stage clear or game over return it to NONE. SetSkill places a skill, PlaySkill fires it from
 * IDLE and empties the slot, and PlayCoolTime starts a countdown that ends in IDLE.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIPlaySkillSlot : StateMachines
{
    public enum STATE
    {
        NONE,
        LOCK,
        IDLE,
        COOLTIME
    }

    #region For Debug
    [SerializeField, Header("[Debug]")]
    private bool _stopAction;
    [SerializeField]
    private bool _unlock;
    [SerializeField]
    private TableSkill.Data _tbData;
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _level;
    [SerializeField]
    private float _coolTime;
    [SerializeField]
    private float _updateCoolTime;
    #endregion

    #region Setting
    /// <summary>
    /// The icon set on imgSkill in the scene, captured in OnAwake and restored whenever the slot
    /// resets.
    /// </summary>
    private Sprite sprEmpty;

    [SerializeField, Header("[Settings]")]
    public GameObject goReady = null;
    public GameObject goLock = null;
    public Button btnSkill = null;
    public Image imgSkill = null;
    public Image imgCoolTime = null;
    #endregion

    public int SkillID { get { return _id; } }
    public int SkillLevel { get { return _level; } }
    protected override void OnAwake()
    {
        base.OnAwake();

        sprEmpty = imgSkill.sprite;
        btnSkill.enabled = false;

        ResetSlot();
        SetState(STATE.NONE, force: true);
    }

    private void ResetSlot()
    {
        _id = 0;
        _level = 0;
        imgSkill.sprite = sprEmpty;

        StopReady();
    }

    /// <summary>
    /// Only an unlocked, empty slot takes a skill; one holding a skill refuses until PlaySkill
    /// resets it. Outside IDLE the ready marker waits for IDLE_EnterState.
    /// </summary>
    public bool SetSkill(TableSkill.Data tbData, int level, Sprite sprite)
    {
        if (_unlock == false) return false;

        if (_id > 0) return false;

        _tbData = tbData;
        _id = tbData.id;
        _level = level;
        imgSkill.sprite = sprite;

        if ((STATE)CurrentState == STATE.IDLE)
            PlayReady();

        return true;
    }


    private void OnEnable()
    {
        // Removed again in OnDisable, so a disabled slot gets no PlayManager events.
        PlayManager.OnChangePlayState += OnChangePlayState;
        PlayManager.OnChangeStopAction += OnChangeStopAction;
    }

    private void OnDisable()
    {
        PlayManager.OnChangePlayState -= OnChangePlayState;
        PlayManager.OnChangeStopAction -= OnChangeStopAction;
    }

    private void OnChangePlayState(PlayManager.STATE playState)
    {
        if (playState == PlayManager.STATE.PLAY)
        {
            // Forced changes skip IsUpdatable, so the slot switches even during a stop action or
            // after the game ends.
            if (_unlock == false)
                SetState(STATE.LOCK, force: true);
            else
                SetState(STATE.IDLE, force: true);
        }
        else if (playState == PlayManager.STATE.CLEAR_STAGE ||
                 playState == PlayManager.STATE.GAME_OVER)
        {
            SetState(STATE.NONE, force: true);
        }
    }

    private void OnChangeStopAction(bool stopAction)
    {
        _stopAction = stopAction;
    }

    public void Pause(bool pause)
    {
        if (pause == false)
        {
            // Only IDLE re-enables the button on resume; locked or cooling slots stay disabled.
            if ((STATE)CurrentState == STATE.IDLE)
                btnSkill.enabled = true;
        }
        else
        {
            btnSkill.enabled = false;
        }
    }

    private bool IsUpdatable()
    {
        // A missing PlayManager counts as updatable; an ended game or a stop action freezes
        // unforced state changes and the cooldown.
        if(PlayManager.Instance != null && PlayManager.Instance.IsEndGame)
            return false;

        if (_stopAction)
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


    public void Unlock(bool unlock)
    {
        _unlock = unlock;
        goLock.SetActive(unlock == false);
    }

    private void PlayReady()
    {
        goReady.SetActive(true);
    }

    private void StopReady()
    {
        goReady.SetActive(false);
    }

    public void PlayCoolTime(float coolTime)
    {
        if (_unlock == false) return;

        _coolTime = coolTime;
        _updateCoolTime = coolTime;

        // Not forced, so a cooldown requested while not updatable is dropped and the slot keeps
        // its state.
        SetState(STATE.COOLTIME);
    }

    public bool PlaySkill()
    {
        if ((STATE)CurrentState != STATE.IDLE) return false;
        if (IsUpdatable() == false) return false;

        if (_id <= 0) return false;

        // Normal skills go to SkillManager at the paddle's transform; for PlayerUnique the paddle
        // casts, and if it refuses, the slot keeps its skill and returns false.
        if (_tbData.type == Skill.TYPE.Normal)
        {
            SingletonGameObject<SkillManager>.Instance.PlaySkill(GlobalDefines.OBJECT_TYPE.Paddle, PlayManager.Instance.GetPaddle().GetTransform(), _id, _level);
        }
        else if (_tbData.type == Skill.TYPE.PlayerUnique)
        {
            if (PlayManager.Instance.GetPaddle().PlaySkill() == false)
                return false;
        }

        // Clearing ID, level and icon lets SetSkill fill the slot again.
        ResetSlot();

        return true;
    }

    #region STATE Methods
    private IEnumerator NONE_EnterState()
    {
        btnSkill.enabled = false;
        imgCoolTime.fillAmount = 1f;
        imgCoolTime.gameObject.SetActive(true);
        yield break;
    }

    private IEnumerator LOCK_EnterState()
    {
        btnSkill.enabled = false;
        imgCoolTime.fillAmount = 1f;
        imgCoolTime.gameObject.SetActive(true);
        yield break;
    }

    private IEnumerator IDLE_EnterState()
    {
        btnSkill.enabled = true;
        imgCoolTime.gameObject.SetActive(false);

        if (_id > 0)
            PlayReady();

        yield break;
    }

    private IEnumerator COOLTIME_EnterState()
    {
        btnSkill.enabled = false;
        imgCoolTime.fillAmount = 1f;
        imgCoolTime.gameObject.SetActive(true);
        yield break;
    }

    private void COOLTIME_Update()
    {
        if (IsUpdatable() == false) return;

        // For example, with coolTime 4, after 1 second 3 remains and the fill is 0.75. A cooltime
        // of zero or less reaches IDLE on the first frame, before the division runs.
        _updateCoolTime -= Time.deltaTime;

        if (_updateCoolTime <= 0f)
        {
            SetState(STATE.IDLE);
            return;
        }

        imgCoolTime.fillAmount = _updateCoolTime / _coolTime;
    }
    #endregion
}
