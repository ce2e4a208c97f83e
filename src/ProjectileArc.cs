/*
 * Lobs a projectile along a ballistic arc fitted to a start point, a finish point, an apex height
 * and a flight time. SetArcPath solves the gravity and launch velocity, GetPositionByTime
 * evaluates the curve, and that same curve drives both the MOVE state and the optional
 * LineRenderer preview. StartOperation leaves the shot in READY, and it flies only after Launch
 * moves it to MOVE. It enters HIT on reaching ground height or, with HIT_TYPE.Collider, on
 * striking a target it cannot pierce; HIT then forces DIE, which deactivates the instance for
 * reuse.
 */
using UnityEngine;
using System.Collections;

public class ProjectileArc : Projectile
{
    public enum STATE
    {
        NONE = 0,
        STOP,
        READY,      // 발사 대기
        MOVE,       // 이동중
        HIT,        // 타겟에 도착
        DIE,        // 탄 소멸
    }

    public enum HIT_TYPE
    {
        None = 0,
        Collider,   // 콜라이더에 부딪혔을 때 히트판정
        Ground,     // 목표지점에 도착했을 때 히트판정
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

    [Header("[Debug ProjectileArc]")]
    [SerializeField]
	private Vector3 _finishPosition;
    [SerializeField]
    private Vector3 _velopcity;
    [SerializeField]
    private float _gravity;
    [SerializeField]
    private float _maxHeightTime = 1.6f;
	[SerializeField]
	private float _finishTime;
    [SerializeField]
    private float _startHeight;
    [SerializeField]
    private float _finishHeight;

    [SerializeField]
    private float _updateMoveTime;

    private LineRenderer _lineRenderer;

    private UIFillAmountTime _targetFillAmount;

    [Header("[Setting ProjectileArc]")]
    public float maxHeight = 10;            // 정점 높이
    public int lineRenderCount = 10;
    public HIT_TYPE hitType;
    public string targetPosUIName = string.Empty;

    [Header("[Setting Effect]")]
    public EffectOnState fxOnState;

    [Header("[Setting Sound]")]
    public SoundOnState sfxOnState;
    
    protected override void OnAwake()
    {
        base.OnAwake();

        // The LineRenderer is optional and stays hidden until RenderArc(true) is called.
        _lineRenderer = GetComponent<LineRenderer>();
        if (_lineRenderer)
        {
            _lineRenderer.enabled = false;
        }

		SetState(STATE.NONE, true);
    }

    #region IProjectile

	/// <summary>
	/// Loads the hit effect, the hit sound and, when targetPosUIName is set, the target marker UI
	/// one after another, so DisplayTargetPosition can later fetch that marker.
	/// </summary>
	public override IEnumerator LoadStuffs()
    {
        yield return StartCoroutine(LoadEffects());
        yield return StartCoroutine(LoadSounds());

        if (targetPosUIName != string.Empty)
        {
            yield return StartCoroutine(Singleton<PlayUIManager>.Instance.LoadUIObject(GlobalData.abVer.uiPlay, "UIPlay", targetPosUIName));
        }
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

    /// <summary>
    /// Unlike the base, it also forces STOP after stopping coroutines, so MOVE updates end on stage
    /// clear or game over.
    /// </summary>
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
        // Not forced: when play has ended or actions are stopped, the shot keeps its previous
        // state.
        SetState(STATE.READY);
    }

    public override void FinishOperation()
    {
        RenderArc(false);
        DisplayTargetPosition(false);
        SetState(STATE.STOP, true);
		
        base.FinishOperation();
    }

    /// <summary>
    /// Non-forced, so it is ignored while IsUpdatable is false; the MOVE state reads the arc fields
    /// that SetArcPath fills.
    /// </summary>
    public void Launch()
    {
        SetState(STATE.MOVE);
    }
    #endregion

    #region MOVE

    /// <summary>
    /// Rotation is reset and the flight clock restarts at zero, so GetPositionByTime begins from
    /// _startPosition.
    /// </summary>
    IEnumerator MOVE_EnterState()
    {
        _transform.rotation = Quaternion.identity;
        _updateMoveTime = 0;
        yield break;
    }

    /// <summary>
    /// The checks run before the step, so the ground test sees the position set on the previous
    /// frame, and HIT is reached at y &lt;= 0 whatever hitType is.
    /// </summary>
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

        if (_transform.position.y <= 0)
        {
            SetState(STATE.HIT);
            return;
        }

        RotateOnMoving();

        _updateMoveTime += Time.deltaTime;
        // The position is taken from the closed-form curve instead of being accumulated, so uneven
        // frame times do not drift the path.
        _transform.position = GetPositionByTime(_updateMoveTime);
    }

    /// <summary>
    /// Only HIT_TYPE.Collider shots react to triggers. A piercing hit deals its damage and keeps
    /// flying; a blocked hit deals the same damage and then enters HIT. The None bit is tested
    /// before EveryHit, so when both are set only the direct damage is sent.
    /// </summary>
    void MOVE_OnTriggerEnter(Collider other)
	{
        if (hitType != HIT_TYPE.Collider)
        {
            return;
        }

		if (UtilFunctions.IsOtherSideCollider(_owner, other, detectFenceCollision))
		{
			// 공격이 가능하면
			if (IsPiercing(other))
			{
                if (HasSplashType(SPLASH_TYPE.None))
                {
                    SendDamage(other.gameObject, _projectileParam);
                }
                else if (HasSplashType(SPLASH_TYPE.EveryHit))
                {
                    SplashDamage();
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

    /// <summary>
    /// Destroy-type splash happens here, where the shot ends, on top of any EveryHit splash already
    /// sent.
    /// </summary>
    IEnumerator HIT_EnterState()
    {
        PlayFx(fxOnState.hit);
        PlaySfx(sfxOnState.hit);

        if (HasSplashType(SPLASH_TYPE.Destroy))
        {
            SplashDamage();
        }

        SetState(STATE.DIE, true);
        yield break;
    }

    IEnumerator DIE_EnterState()
    {
        FinishOperation();
        yield break;
    }

    #endregion

    /// <summary>
    /// With apex rise h = maxHeight - start.y reached at half of moveTime T, gravity is 2h / T² and
    /// the vertical launch speed sqrt(2gh). The finish time is the larger root of y(t) = finish.y,
    /// the crossing on the way down. Example: start.y 0.5, maxHeight 10, moveTime 2 and finish.y 0
    /// give h 9.5, g 19, vy 19 and a finish time of about 2.03.
    /// </summary>
    public void SetArcPath(Vector3 startPosition, Vector3 finishPosition, float moveTime)
    {
        // If StartOperation runs after this, it overwrites _startPosition with its own spawn point
        // at height 0.5 while the velocities stay fitted to this one.
        _startPosition = startPosition;


		_finishPosition = finishPosition;
        _maxHeightTime = moveTime * 0.5f;
        _finishHeight = _finishPosition.y - _startPosition.y;
        _startHeight = maxHeight - _startPosition.y;

        _gravity = (2 * _startHeight) / (_maxHeightTime * _maxHeightTime);
        _velopcity.y = Mathf.Sqrt(2 * _gravity * _startHeight);

		float A = _gravity;
		float B = -2 * _velopcity.y;
		float C = 2 * _finishHeight;

		// The discriminant works out to 8g times (maxHeight - finish.y), so a finish point above
		// maxHeight makes Mathf.Sqrt return NaN.
		_finishTime = (-B + Mathf.Sqrt((B * B) - 4 * A * C)) / (2 * A);

		// Horizontal speeds cover the start-to-finish offset in exactly _finishTime.
		_velopcity.x = -(_startPosition.x - _finishPosition.x) / _finishTime;
		_velopcity.z = -(_startPosition.z - _finishPosition.z) / _finishTime;
    }

    /// <summary>
    /// Linear in x and z, with y falling by half g t²; t = 0 returns the start and t = _finishTime
    /// returns the finish point.
    /// </summary>
    public Vector3 GetPositionByTime(float time)
    {
        return new Vector3(_startPosition.x + _velopcity.x * time,
                        _startPosition.y + _velopcity.y * time - 0.5f * _gravity * time * time,
                        _startPosition.z + _velopcity.z * time);
    }

    /// <summary>
    /// Uses lineRenderCount + 1 points so both ends of the flight are drawn.
    /// </summary>
    public void RenderArc(bool active)
    {
        if (_lineRenderer == null)
        {
            return;
        }

        if (active)
        {
            _lineRenderer.enabled = true;
            _lineRenderer.positionCount = lineRenderCount + 1;
            _lineRenderer.SetPositions(CalculateArcArray());
        }
        else
        {
            _lineRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Does nothing when no marker name is configured. Each display call takes a fresh inactive
    /// marker from PlayUIManager, moves it to _finishPosition and sets its time limit; hiding acts
    /// on the last marker taken.
    /// </summary>
    public void DisplayTargetPosition(bool display, float duration = 0)
    {
        if (targetPosUIName == string.Empty)
        {
            return;
        }

        // Calling with display false before any display true does nothing, because
        // _targetFillAmount is still unset.
        if (display)
        {
            GameObject goUI = Singleton<PlayUIManager>.Instance.GetInactiveUI(targetPosUIName);
            _targetFillAmount = goUI.GetComponent<UIFillAmountTime>();
            _targetFillAmount.GetTransform().position = _finishPosition;
            _targetFillAmount.SetLimitTime(duration);
        }

        if (_targetFillAmount == null)
        {
            return;
        }

        _targetFillAmount.gameObject.SetActive(display);
    }
    /// <summary>
    /// Samples evenly in time from 0 to _finishTime: with lineRenderCount 10 and a finish time of
    /// 2.03, points fall at 0, 0.203, 0.406 and so on up to about 2.03.
    /// </summary>
    private Vector3[] CalculateArcArray()
    {
        Vector3[] positionArray = new Vector3[lineRenderCount + 1];

		float time = _finishTime / (float)lineRenderCount;
		float prevTime = 0;
		for (int i = 0; i < lineRenderCount + 1; i++)
		{
            positionArray[i] = GetPositionByTime(prevTime);
            prevTime += time;
		}

		return positionArray;
    }
}
