/*
 * Controls one goal defender: it loads its effects, sounds and HP bar, then stands in IDLE with
 * its colliders on, and each hit lowers HP and sends it to TAKE_DAMAGE or DIE. Per-state behaviour
 * lives in coroutines named after STATE values, which play sound, effect and animation before the
 * next state change. Non-forced state changes go through IsUpdatable, so a defender flagged dead,
 * stopped or in an ended game keeps its state. Init must run before StartOperation, which reads
 * the table HP, and LoadStuffs requests the "HPBar" UI object that StartOperation later cuts from
 * PlayUIManager. A clear or game-over play state stops all coroutines and forces NONE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 골지킴이
/// </summary>
public class Defender : StateMachines
{
#region 변수  
    /// <summary>
    /// 상태
    /// </summary>
    public enum STATE
    {
        /// <summary>
        /// IsActiveState counts NONE and DIE as inactive, so in those states the defender is left
        /// out of DefenderManager's closest-defender search.
        /// </summary>
        NONE,           // 초기화 전, 죽은후
        IDLE,           // 대기
        TAKE_DAMAGE,    // 피격
        DIE             // 죽음
    }
#endregion //변수

#region 스태틱
#endregion //스태틱

#region 맴버  
    /// <summary>
    /// Every collider in the hierarchy, switched on and off together by SetActiveColliders.
    /// </summary>
    private Collider[] _colliders;
    /// <summary>
    /// Holds the table HP used as the gauge maximum, so StartOperation and TakeDamage need Init to
    /// have set it first.
    /// </summary>
    private TableDefender.DataDefender _tbDefender;

    /// <summary>
    /// Created on the first StartOperation and then kept, so later calls only refresh the gauge and
    /// do not reparent it.
    /// </summary>
    private UIHPGuage _hpGuage;
    private FlashEffect flashEffect;

    private bool _stopAction = false;
    /// <summary>
    /// Set at the start of the DIE entry and cleared by StartOperation; while true, TakeDamage
    /// ignores hits and IsUpdatable blocks unforced state changes.
    /// </summary>
    private bool _isDie = false;

    [Header("[Debug]")]
    [SerializeField]
    protected float _hp;

    [Header("[Setting HP Bar]")]
    public Vector3 hpBarLocalPosition;
    public Vector3 hpBarLocalScale;

    // ANIMATION
    [Header("[Setting Animation State]")]
    public AnimationClips aniClips;                   // 설정할 애니메이션 이름
    /// <summary>
    /// Built in OnAwake by looking up the clip names in the child Animation component, so both
    /// clips must be assigned and added to it.
    /// </summary>
    protected AnimationStates _aniStates;             // 캐싱한 애니메이션

    // EFFECT
    [Header("[Setting Effect]")]
    public EffectOnState fxOnState;                   // 이팩트를 설정할 상태
    /// <summary>
    /// Searched by name when an animation event asks for an effect; entries with empty names are
    /// skipped during loading.
    /// </summary>
    public GlobalDefines.EffectInformation[] fxOnAnimation; // 이팩트를 설정할 애니메이션

    // SOUND
    [Header("[Setting Sound]")]
    public SoundOnState sfxOnState;                   // 사운드를 설정할 상태
    /// <summary>
    /// Searched by name when an animation event asks for a sound; empty entries are skipped during
    /// loading.
    /// </summary>
    public string[] sfxOnAnimation;                   // 사운드를 설정할 애니메이션
#endregion //멤버

#region 프로퍼티  
#endregion //프로퍼티

    #region 애니메이션
    [Serializable]
    public class AnimationClips
    {
        public AnimationClip damage;  // 피격
        public AnimationClip die;     // 죽음
    }

    [Serializable]
    public class AnimationStates
    {
        public AnimationState damage;   // 피격
        public AnimationState die;      // 죽음
    }
    #endregion // 애니메이션

    #region 이펙트와 사운드
    [Serializable]
    public class EffectOnState
    {
        public GlobalDefines.EffectInformation damage;  // 피격
        public GlobalDefines.EffectInformation die;     // 죽음
    }

    [Serializable]
    public class SoundOnState
    {
        public string damage;   // 피격
        public string die;      // 죽음
    }
    #endregion //이펙트와 사운드

    protected override void OnAwake()
    {
        base.OnAwake();

        _transform = transform;
        _colliders = GetComponentsInChildren<Collider>();
        _animation = GetComponentInChildren<Animation>();
        flashEffect = GetComponent<FlashEffect>();

        _aniStates = new AnimationStates()
        {
            damage = _animation[aniClips.damage.name],
            die    = _animation[aniClips.die.name]
        };

        // Forced so the defender begins in NONE, and so out of the active set, even if the game
        // has already ended.
        SetState(STATE.NONE, true);
    }

    // 이벤트 등록
    protected virtual void OnEnable()
    {
        // Because the DIE path deactivates the object through FinishOperation(true), a dead
        // defender stops receiving play state changes.
        PlayManager.OnChangePlayState += OnChangePlayState;
    }

    // 이벤트 해제
    protected virtual void OnDisable()
    {
        PlayManager.OnChangePlayState -= OnChangePlayState;
    }

    public void Init(TableDefender.DataDefender tbData)
    {
        // Current HP starts at the table HP; for example table HP 30 gives _hp 30.
        _tbDefender = tbData;
        _hp = tbData.hp;
    }

    /// <summary>
    /// 플레이 상태 변경
    /// </summary>
    /// <param name="playState"></param>
    void OnChangePlayState(PlayManager.STATE playState)
    {
        if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
        {
            // 모든 코루틴 종료
            StopAllCoroutines();
            // Forced, since IsUpdatable can be false here, for example once PlayManager reports
            // IsEndGame; stopping coroutines first keeps a running damage or death routine from
            // changing the state afterwards.
            SetState(STATE.NONE, true);
        }
    }

    /// <summary>
    /// 데이터 로드
    /// </summary>
    /// <returns></returns>
    public IEnumerator LoadStuffs()
    {
        // The loads run one after another; each yield waits for the previous coroutine to finish.
        yield return StartCoroutine(PlayUIManager.Instance.LoadUIObject(GlobalData.abVer.uiPlay, "UIPlay", "HPBar"));
        yield return StartCoroutine(LoadEffects());
        yield return StartCoroutine(LoadSounds());
    }

    /// <summary>
    /// 이펙트 로드
    /// </summary>
    IEnumerator LoadEffects()
    {
        // 이펙트 로드
        if (fxOnState.damage.name != string.Empty)
        {
            // Effects are loaded into EffectManager here so that PlayFxDamage, PlayFxDie and
            // animation events can later play them by the same name.
            yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.damage.name));
        }
        if (fxOnState.die.name != string.Empty)
        {
            yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.die.name));
        }
        for (int i = 0; i < fxOnAnimation.Length; i++)
        {
            if (fxOnAnimation[i].name != string.Empty)
            {
                yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnAnimation[i].name));
            }
        }
    }

    /// <summary>
    /// 사운드 로드
    /// </summary>
    IEnumerator LoadSounds()
    {
        // 사운드 로드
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

    /// <summary>
    /// 업데이트 가능한지 확인
    /// </summary>
    /// <returns></returns>
    private bool IsUpdatable()
    {
        // Checked in order: game ended, action stopped, then death; any one of them makes unforced
        // state changes fail.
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
    bool SetState(STATE state, bool force = false)
    {
        // Returns whether the state was applied, so callers can tell when a change was blocked.
        if (IsUpdatable() || force)
        {
            CurrentState = state;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Transform 반환
    /// </summary>
    /// <returns></returns>
    public Transform GetTransform()
    {
        return _transform;
    }

    /// <summary>
    /// 활성화되여있는 상태인지 확인
    /// </summary>
    /// <returns></returns>
    public bool IsActiveState()
    {
        // Only IDLE and TAKE_DAMAGE count as active.
        if ((STATE)CurrentState == STATE.NONE || (STATE)CurrentState == STATE.DIE)
        {
            return false;
        }

        return true;
    }

    private void SetActiveColliders(bool active)
    {
        for (int i = 0; i < _colliders.Length; i++)
        {
            _colliders[i].enabled = active;
        }
    }

    /// <summary>
    /// 배치하고
    /// </summary>
    public void StartOperation()
    {
        // Clears the stop and death flags first so the IDLE change below passes IsUpdatable unless
        // the game has ended.
        _stopAction = false;
        _isDie = false;

        // HP Bar 초기화
        if (_hpGuage == null)
        {
            // The HP bar object is taken from PlayUIManager and placed under this defender with
            // the configured offset and scale.
            GameObject go = PlayUIManager.Instance.CutInactiveUI("HPBar");
            go.transform.SetParent(_transform);
            go.transform.localPosition = hpBarLocalPosition;
            go.transform.localScale = hpBarLocalScale;
            _hpGuage = go.GetComponent<UIHPGuage>();
        }
        // Redraws the gauge from the table HP and the current _hp.
        _hpGuage.SetGuage(_tbDefender.hp, _hp, false);

        SetActiveColliders(true);
        // Not forced, so after the game ends the defender keeps its earlier state.
        SetState(STATE.IDLE);
    }

    /// <summary>
    /// 배치 제거
    /// </summary>
    public void FinishOperation(bool disappear)
    {
        // Colliders always turn off; the object is deactivated only when disappear is true, and
        // only if it is still active.
        SetActiveColliders(false);
        if (_transform.gameObject.activeSelf)
        {
            this.gameObject.SetActive(!disappear);
        }
    }

    /// <summary>
    /// 피격 상태 입장
    /// </summary>
    private IEnumerator TAKE_DAMAGE_EnterState()
    {
        // Hit feedback starts right away; the flash requires a FlashEffect component on the same
        // object.
        PlaySfxDamage();
        PlayFxDamage();
        flashEffect.Play();

        yield return PlayAnimation(_aniStates.damage);

        // Not forced, so the return to IDLE is skipped once _isDie is set or the game has ended.
        SetState(STATE.IDLE);
    }

    /// <summary>
    /// 죽음 상태 입장
    /// </summary>
    private IEnumerator DIE_EnterState()
    {
        // Colliders and the death flag are set before the animation so that no further hits are
        // handled while the defender is dying.
        SetActiveColliders(false);
        _isDie = true;

        PlaySfxDie();
        PlayFxDie();

        yield return PlayAnimation(_aniStates.die);
        // Forced because _isDie now makes IsUpdatable false; the object is then hidden through
        // FinishOperation(true).
        SetState(STATE.NONE, true);

        FinishOperation(true);
    }

    /// <summary>
    /// 데미지 받기
    /// </summary>
    /// <param name="damageDelivery"></param>
    /// <returns></returns>
    private float TakeDamage(GlobalDefines.DamageDelivery damageDelivery)
    {
        // Returns the remaining HP; a dead defender returns its current HP and takes no damage.
        if (_isDie)
        {
            return _hp;
        }

        // Example: _hp 10 and damage 4 leaves 6, so a soft shake and TAKE_DAMAGE follow; damage 12
        // leaves -2, which the else branch clamps to 0 before DIE.
        _hp -= damageDelivery.damage;
        if (_hp > 0)
        {
            PlayManager.Instance.ShakeCamera(CameraShaker.TYPE.SOFT);
            _hpGuage.SetGuage(_tbDefender.hp, _hp, true);
            SetState(STATE.TAKE_DAMAGE);
        }
        else
        {
            PlayManager.Instance.ShakeCamera(CameraShaker.TYPE.HARD);
            // Clamped so the gauge and the returned value never go below zero.
            _hp = 0;
            _hpGuage.SetGuage(_tbDefender.hp, _hp, true);
            SetState(STATE.DIE);
        }

        return _hp;
    }

    /// <summary>
    /// 애니메이션 이벤트;  이펙트 생성
    /// </summary>
    /// <param name="effectName"></param>
    private void OnAnimationEffectEvent(string effectName)
    {
        // The first entry whose name matches wins; it plays at that entry's transform, or at the
        // defender when the entry has none.
        for (int i = 0; i < fxOnAnimation.Length; i++)
        {
            if (fxOnAnimation[i].name == effectName)
            {
                SingletonGameObject<EffectManager>.Instance.Play(fxOnAnimation[i].name, fxOnAnimation[i].transform != null ? fxOnAnimation[i].transform.position : _transform.position);
                return;
            }
        }

        Debug.LogWarning("Can't find effect: " + effectName);
    }

    /// <summary>
    /// 애니메이션 이벤트;  사운드 재생
    /// </summary>
    /// <param name="soundName"></param>
    private void OnAnimationSoundEvent(string soundName)
    {
        // The first matching name is played as a one-shot; an unknown name only logs a warning.
        for (int i = 0; i < sfxOnAnimation.Length; i++)
        {
            if (sfxOnAnimation[i] == soundName)
            {
                SoundManager.Instance.PlayOneShot(sfxOnAnimation[i]);
                return;
            }
        }

        Debug.LogWarning("Can't find sound: " + soundName);
    }

    /// <summary>
    /// 피격 이펙트 재생
    /// </summary>
    protected virtual void PlayFxDamage()
    {
        // Uses the configured transform's position if set, else the defender's own position; an
        // empty name plays nothing.
        if (fxOnState.damage.name != string.Empty)
        {
            SingletonGameObject<EffectManager>.Instance.Play(fxOnState.damage.name, fxOnState.damage.transform != null ? fxOnState.damage.transform.position : _transform.position);
        }
    }

    /// <summary>
    /// 죽음 이펙트 재생
    /// </summary>
    protected virtual void PlayFxDie()
    {
        if (fxOnState.die.name != string.Empty)
        {
            SingletonGameObject<EffectManager>.Instance.Play(fxOnState.die.name, fxOnState.die.transform != null ? fxOnState.die.transform.position : _transform.position);
        }
    }

    /// <summary>
    /// 피격 사운드 재생
    /// </summary>
    protected virtual void PlaySfxDamage()
    {
        if (sfxOnState.damage != string.Empty)
        {
            SoundManager.Instance.PlayOneShot(sfxOnState.damage);
        }
    }

    /// <summary>
    /// 죽음 사운드 재생
    /// </summary>
    protected virtual void PlaySfxDie()
    {
        if (sfxOnState.die != string.Empty)
        {
            SoundManager.Instance.PlayOneShot(sfxOnState.die);
        }
    }
}
