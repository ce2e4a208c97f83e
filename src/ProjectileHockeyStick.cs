/*
 * Sends a spinning stick straight along its facing until it has gained a set distance in world z,
 * hits a target it cannot pierce, or leaves its range. StartOperation works out the destination
 * from the spawn point and enters MOVE at once; MOVE_Update steps and spins the model each frame,
 * and a trigger hit applies damage through the base class helpers. HIT plays the hit effect and
 * sound, applies any Destroy splash and forces DIE, which deactivates the instance.
 */
using UnityEngine;
using System.Collections;

public class ProjectileHockeyStick : Projectile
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

    [System.Serializable]
    public class SoundOnState
    {
        public string hit;
    }

    /// <summary>
    /// Only the z component is compared in MOVE_Update.
    /// </summary>
    private Vector3 _destPosition = GlobalDefines.HIDE_POSITION;

    [Header("[Setting HotckeyStick]")]
    public float distance;   // 이동 길이
    public GameObject goStick;      // 스틱 모델

    [Header("[Setting Effect]")]
    public EffectOnState fxOnState;

    [Header("[Setting Sound]")]
    public SoundOnState sfxOnState;

    protected override void OnAwake()
    {
        base.OnAwake();

        // Assigned directly rather than through SetState, so no IsUpdatable check applies.
        CurrentState = STATE.NONE;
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

    protected virtual IEnumerator LoadSounds()
    {
        if (sfxOnState.hit != string.Empty)
        {
            yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.hit));
        }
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

    #region Public functions

    public override void StartOperation(GlobalDefines.OBJECT_TYPE sender, Vector3 position, Quaternion rotation, GlobalDefines.ProjectileDelivery delivery)
    {
        base.StartOperation(sender, position, rotation, delivery);

        // The destination is the caller's spawn point shifted by distance along world +z, while
        // movement follows the local forward axis, so HIT is reached only when that path gains
        // enough z; otherwise IsMoveOut ends the flight.
        _destPosition = position;
        _destPosition.z = position.z + distance;

        SetState(STATE.MOVE);
    }

    public override void FinishOperation()
    {
        SetState(STATE.STOP, true);
		
        base.FinishOperation();
    }
    #endregion

    #region MOVE

    void MOVE_Update()
    {
        if (false == IsUpdatable())
        {
            return;
        }

        // 이동범위 확인
        if (IsMoveOut())
        {
            SetState(STATE.DIE, true);
            return;
        }

        // 목표 지점 도착
        if (_transform.position.z >= _destPosition.z)
        {
            SetState(STATE.HIT);
            return;
        }

        if (goStick != null)
        {
            // Spins the stick model 1500 degrees per second about its local up axis.
            goStick.transform.Rotate(Vector3.up * Time.deltaTime * 1500);
        }
        // Translate works in local space by default, so the shot advances along its own forward at
        // speed units per second.
        _transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    /// <summary>
    /// A piercing hit either splashes (EveryHit) or damages this one target and keeps moving; a
    /// blocked hit sends damage, testing the None bit before EveryHit, and then enters HIT.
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
        PlaySfx(sfxOnState.hit);

        if (HasSplashType(SPLASH_TYPE.Destroy))
        {
            SplashDamage();
        }

        // Forced, so DIE is entered even if the projectile cannot update at that moment.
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
