/*
 * Flies a projectile straight along its facing at a constant speed until it leaves its range or
 * strikes a target it cannot pierce. StartOperation enters MOVE at once, MOVE_Update spins and
 * advances it each frame, and MOVE_OnTriggerEnter passes hits to the base class damage helpers.
 * HIT plays only the hit effect, applies any Destroy splash and then forces DIE, which deactivates
 * the instance.
 */
using UnityEngine;
using System.Collections;

public class ProjectileNormal : Projectile
{
    public enum STATE
    {
        NONE = 0,
        STOP,
        MOVE,       // 이동중
        HIT,        // 타겟에 도착
        DIE,        // 탄 소멸
    }

    [System.Serializable]
    public class EffectOnState
    {
        public GlobalDefines.EffectInformation hit;
    }

    [Header("[Setting Effect]")]
    public EffectOnState fxOnState;

    protected override void OnAwake()
    {
        base.OnAwake();

        // 탄발사 준비상태로 세팅
        SetState(STATE.NONE, true);
    }

    #region IProjectile

    public override IEnumerator LoadStuffs()
    {
        yield return StartCoroutine(LoadEffects());
        yield return StartCoroutine(LoadSounds());
    }

    protected virtual IEnumerator LoadEffects()
    {
        if (fxOnState.hit.name != string.Empty)
        {
            yield return StartCoroutine(SingletonGameObject<EffectManager>.Instance.LoadEffect(fxOnState.hit.name));
        }
    }

    /// <summary>
    /// No sounds are loaded for this type, and its HIT state plays none.
    /// </summary>
    protected virtual IEnumerator LoadSounds()
    {
        yield break;
    }

    protected override void OnChangePlayState(PlayManager.STATE playState)
    {
        if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
        {
            StopAllCoroutines();
            SetState(STATE.STOP, true);
        }
    }
    #endregion

    public override void StartOperation(GlobalDefines.OBJECT_TYPE sender, Vector3 position, Quaternion rotation, GlobalDefines.ProjectileDelivery delivery)
    {
        base.StartOperation(sender, position, rotation, delivery);

        SetState(STATE.MOVE);
    }

    #region Public functions

    public override void FinishOperation()
    {
 		SetState(STATE.STOP, true);
       
        base.FinishOperation();
    }
    #endregion

    #region MOVE

    /// <summary>
    /// There is no destination or ground check, so only IsMoveOut or a trigger hit ends the flight.
    /// </summary>
    void MOVE_Update()
    {
        if (!IsUpdatable())
            return;

        // 이동범위 확인
        if (IsMoveOut())
        {
            SetState(STATE.DIE, true);
            return;
        }

        // 회전
        RotateOnMoving();

        // 앞으로 이동
        _transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    /// <summary>
    /// Piercing hits splash when EveryHit is set and otherwise damage only this target, and the
    /// shot keeps flying. A blocked hit damages, testing the None bit before EveryHit, then
    /// requests HIT without force, so that request is refused while IsUpdatable is false.
    /// </summary>
    void MOVE_OnTriggerEnter(Collider other)
    {
        if (UtilFunctions.IsOtherSideCollider(_owner, other, detectFenceCollision))
        {
            // 공격이 가능하면
            if (IsPiercing(other))
            {
                if (HasSplashType(SPLASH_TYPE.EveryHit))
                {
                    SplashDamage();
                }
                else
                {
                    SendDamage(other.gameObject, _projectileParam);
                }
            }
            else
            {
                if (HasSplashType(SPLASH_TYPE.None))
                {
                    SendDamage(other.gameObject, _projectileParam);
                }
                else if (HasSplashType(SPLASH_TYPE.EveryHit))
                {
                    SplashDamage();
                }
                SetState(STATE.HIT);
            }
        }
    }

    IEnumerator HIT_EnterState()
    {
        PlayFx(fxOnState.hit);

        if (HasSplashType(SPLASH_TYPE.Destroy))
        {
            SplashDamage();
        }

        // Forced, so DIE follows even when the shot cannot update at that moment.
        SetState(STATE.DIE, true);
        yield break;
    }

    IEnumerator DIE_EnterState()
    {
        FinishOperation();
        yield break;
    }
    #endregion
}
