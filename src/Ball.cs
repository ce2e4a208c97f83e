/*
 * Drives one breakout-style ball as a state machine. Init stores its table data, and
 * StartOperation places, activates and starts it. It then moves, can be held on the paddle, stops
 * when the stage is cleared or the game is over, and dies after leaving the play area.
 * BallSpeedConstraint owns speed and velocity. BuffManager values feed speed, scale and power mode
 * every frame through CommonState_Update. IsUpdatable gates nearly every action, and only a forced
 * SetState bypasses it. Collisions either catch or re-aim the ball at the paddle, or nudge
 * near-axis velocities, play a sound and send damage.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using static GlobalDefines;
using Pritavel.TapjoyEvent;

public class Ball : StateMachines
{
	public enum TYPE
	{
		NONE,
		NORMAL,
	}

	public enum STATE
	{
		NONE,
		STOP,
		STICKY_HOLD,
		MOVE,
		DIE,
	}

	public enum MODE
	{
		None,
		PowerUp,
	}

	public int ID
	{
		get { return _tbBall.id; }
	}

	/// <summary>
	/// Last applied ChangeSize buff value. It starts at 0, so scale, effect and sound change only
	/// when the buff value differs from it.
	/// </summary>
	private float						_scaleMultiple;
	private Vector3						_startScale;

	/// <summary>
	/// Set by Init. StartOperation reads its levelID, so Init must run first.
	/// </summary>
	[SerializeField]
	[Header("[Debug]")]
	private TableBall.Data				_tbBall;
	[SerializeField]
	private TableBallLevel.Data			_tbLevel;
	[SerializeField]
	private MODE 						_mode;
	[SerializeField]
	private int							_bounceCount;
	[SerializeField]
	private int							_killCount;

	/// <summary>
	/// Collider radius, read once in OnAwake, used by BoundPaddle's edge tests against the paddle
	/// bounds.
	/// </summary>
	private float						_radius;

	/// <summary>
	/// Receives all speed, velocity, stop and move requests; this class never writes a Rigidbody
	/// itself.
	/// </summary>
	private BallSpeedConstraint			_speedConstraint;

	// Renderers
	private MeshRenderer				_mesh;
	private TrailRenderer				_trail;

	[Header("[Settings]")]
	public GameObject					goBallMesh;
	public float						rotationSpeed;
	public BallMode[]					modes;

    [Header("[Setting Effect]")]
    public ParticleSystem fxChange; // FX
	public EffectOnState				fxOnState;

    [Header("[Setting Sound]")]
    public SoundOnState                 sfxOnState;

	/// <summary>
	/// Paddle transform followed during STICKY_HOLD, together with the fixed offset below.
	/// </summary>
	protected Transform				_stickyTr;
	protected Vector3					_stickyRelativePos = Vector3.zero;

	/// <summary>
	/// _stopAction mirrors PlayManager's stop flag and _isDie is set on death; either one makes
	/// IsUpdatable return false.
	/// </summary>
	protected bool						_stopAction;
	protected bool						_isDie;
	protected int						_mapObjectIndex;

	protected BuffManager				_buffManager;
	/// <summary>
	/// Damage multiplier: 1 in None mode, or the ChangePower buff value in PowerUp mode.
	/// </summary>
	[SerializeField]
	private float						_powerMultiple = 1f;

	/// <summary>
	/// Thresholds on raw velocity components, not degrees. With tolerance 3 and bound 3.5, a
	/// velocity of (-1.2, 0, 8) becomes (-3.5, 0, 8) after a wall hit.
	/// </summary>
	[Header("[Setting Angle Constraints]")]
	public float						toleranceAngle = 3f;
	public float						boundAngle = 3.5f;

#region Interface
	/// <summary>
	/// Caches components and forces the NONE state. SetMode requires the modes array to hold an
	/// entry at each MODE index.
	/// </summary>
	protected override void OnAwake()
	{
		_transform			= transform;

		_speedConstraint	= GetComponent<BallSpeedConstraint>();

		_mesh				= GetComponentInChildren<MeshRenderer>();
		_trail				= GetComponentInChildren<TrailRenderer>();

		SphereCollider sphere = GetComponent<SphereCollider>();
		_radius = sphere.radius;

		_startScale			= _transform.localScale;

		_buffManager	= new BuffManager();

		// 초기화
		SetMode(MODE.None, 1f);
		SetState(STATE.NONE, true);
	}

	/// <summary>
	/// Looks up the level 1 entry for this ball's level table and clears buffs; StartOperation
	/// later replaces the level entry.
	/// </summary>
	public void Init(TableBall.Data tbData)
	{
		_tbBall = tbData;
		_tbLevel = TableBallLevel.Instance.GetData(_tbBall.levelID, 1);

		_buffManager.Reset();
    }

    public void SetPosition( Vector3 position )
    {
        _transform.position = position;
    }

    public void SetMapObjectIndex(int mapObjectIndex)
	{
		_mapObjectIndex = mapObjectIndex;
	}

	/// <summary>
	/// Waits for the grab effect to load, and only if it has a name.
	/// </summary>
	public IEnumerator LoadEffects()
	{
		if (fxOnState.grab.name != string.Empty)
			yield return (StartCoroutine(EffectManager.Instance.LoadEffect(fxOnState.grab.name)));
    }

    /// <summary>
    /// Loads each non-empty clip name in turn, waiting for each load before starting the next.
    /// </summary>
    public IEnumerator LoadSounds()
    {
        if( sfxOnState.hitWall != string.Empty )
        {
            yield return( StartCoroutine( SoundManager.Instance.LoadSFXAudioClip(sfxOnState.hitWall)));
        }

        if (sfxOnState.hitBlocks != string.Empty)
        {
            yield return (StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.hitBlocks)));
        }

        if (sfxOnState.paddled != string.Empty)
        {
            yield return (StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.paddled)));
        }

        if (sfxOnState.stickOn != string.Empty)
        {
            yield return (StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.stickOn)));
        }

        if (sfxOnState.stickOff != string.Empty)
        {
            yield return (StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.stickOff)));
        }

        if (sfxOnState.sizeUp != string.Empty)
        {
            yield return (StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.sizeUp)));
        }

        if (sfxOnState.sizeDown != string.Empty)
        {
            yield return (StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.sizeDown)));
        }

        if (sfxOnState.loseBall != string.Empty)
        {
            yield return (StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.loseBall)));
        }
    }

	/// <summary>
	/// Listens only while enabled. FinishOperation deactivates the object, so a dead ball stops
	/// receiving play-state changes.
	/// </summary>
	void OnEnable()
	{
		PlayManager.OnChangePlayState	+= OnChangePlayState;
		PlayManager.OnChangeStopAction	+= OnChangeStopAction;
	}

	void OnDisable()
	{
		PlayManager.OnChangePlayState	-= OnChangePlayState;
		PlayManager.OnChangeStopAction	-= OnChangeStopAction;
	}

	/// <summary>
	/// On PLAY the ball restarts at its current level and position unless it is held on the paddle.
	/// Clear and game over force STOP even after the game has ended.
	/// </summary>
	void OnChangePlayState(PlayManager.STATE playState)
	{
		if (playState == PlayManager.STATE.PLAY)
		{
			// Sticky 상태가 아니라면.
			if ((STATE)CurrentState != STATE.STICKY_HOLD)
			{
				StartOperation(_tbLevel.level, STATE.MOVE, _transform.position);
			}
		}
		// 클리어, 게임오버
		else if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
		{
			SetState(STATE.STOP, true);
		}
	}

	/// <summary>
	/// Passes the stop flag on so the speed constraint pauses or resumes with this ball.
	/// </summary>
	void OnChangeStopAction(bool stopAction)
	{
		_stopAction = stopAction;

		_speedConstraint.StopAction(stopAction);
	}

	/// <summary>
	/// Returns false once the game has ended, while stopped, or after death. With no PlayManager
	/// instance, only the local flags are checked.
	/// </summary>
	private bool IsUpdatable()
	{
        if (PlayManager.Instance != null)
        {
            if (PlayManager.Instance.IsEndGame)
            {
                return false;
            }
        }

        if (_stopAction || _isDie)
		{
			return	false;
		}

		return	true;
	}

	/// <summary>
	/// Returns false and leaves the state unchanged when not updatable, unless force is set.
	/// </summary>
	private bool SetState(STATE state, bool force = false)
	{
		if (IsUpdatable() || force)
		{
			CurrentState = state;
			
			return	true;
		}

		return	false;
	}

	/// <summary>
	/// Pins y to 0.5, activates the object, and clears flags and buffs before the forced state
	/// change, so the entered state begins clean.
	/// </summary>
	public void StartOperation( int level, STATE state, Vector3 pos )
	{
		_tbLevel = TableBallLevel.Instance.GetData(_tbBall.levelID, level);
		// 초기 생성 값에 따라 위치 수정
		pos.y = 0.5f;
		_transform.position = pos;
		gameObject.SetActive(true);

		_speedConstraint.StartOperation();

		_stopAction = false;
		_isDie = false;

		_buffManager.Reset();

		SetState(state, true);
	}

	/// <summary>
	/// Deactivating the object also unsubscribes its events through OnDisable, and PlayManager is
	/// then told the ball is gone.
	/// </summary>
	public void FinishOperation()
	{
		gameObject.SetActive(false);
		PlayManager.Instance.BallDestoryed();
	}

	private IEnumerator NONE_EnterState()
	{
		Stop();
		yield	break;
	}

	#region NORMAL

	#region STOP
	private IEnumerator STOP_EnterState()
	{
		Stop();
		yield	break;
	}
	#endregion

	#region STICKY_HOLD
	/// <summary>
	/// Stops movement and the collider. The stick sound plays only during play, but the paddle is
	/// always told a ball is attached.
	/// </summary>
	private IEnumerator STICKY_HOLD_EnterState()
	{
		Stop();
        // 플레이 중일 때만.
        if ( PlayManager.Instance.IsPlayState == true )
        {
            PlaySfx(sfxOnState.stickOn); // Sound
        }
        PlayManager.Instance.GetPaddle().AttachedBall();
		yield break;
	}

	/// <summary>
	/// The position is copied from the paddle before the shared update, so the held ball moves with
	/// the paddle each frame.
	/// </summary>
	private void STICKY_HOLD_Update()
	{
		if ( IsUpdatable() == false )
		{
			return;
		}

		_transform.position = _stickyTr.position + _stickyRelativePos;
		CommonState_Update();
	}
	#endregion

	#region MOVE
	private IEnumerator MOVE_EnterState()
	{
		StartMove();
		yield break;
	}

	/// <summary>
	/// Outside |z| &gt; 15.5 or |x| &gt; 8 the ball requests DIE. The method does not return there,
	/// so the rest of this frame's update still runs.
	/// </summary>
	private void MOVE_Update()
	{
		// 움직일 수 있는 상태가 아니라면.
		if (IsUpdatable() == false)
		{
			return;
		}

		// x, z 쪽의 범위 이상으로 벗어났으면 죽는다.
		if (_transform.position.z > 15.5f || _transform.position.z < -15.5f ||
			_transform.position.x < -8f || _transform.position.x > 8f)
		{
			SetState(Ball.STATE.DIE);
		}

		// If your ball mesh is not available, it doesn't work anything.
		if (goBallMesh)
		{
			goBallMesh.transform.Rotate(Vector3.back * Time.deltaTime * rotationSpeed);
		}

		float increaseSpeed = _buffManager.GetBuffValue(Buff.TYPE.IncreaseMoveSpeed);
		float decreaseSpeed = _buffManager.GetBuffValue(Buff.TYPE.DecreaseMoveSpeed);

		// Speed is reset every frame from the buffs, e.g. normal 10 + increase 2 - decrease 3 = 9.
		_speedConstraint.SetSpeed(PlayManager.Instance.ballNormalSpeed + increaseSpeed - decreaseSpeed);

		CommonState_Update();
	}

	private void MOVE_OnCollisionEnter(Collision other)
	{
		MoveState_OnCollision(other);
	}

	/// <summary>
	/// Continued contact is handled only for the paddle, so a ball resting against it keeps being
	/// processed; other surfaces react only on entry.
	/// </summary>
	private void MOVE_OnCollisionStay(Collision other)
	{
		if (other.collider.CompareTag("PADDLE_PHYSICS"))
		{
			MoveState_OnCollision(other);
		}
	}

	#endregion

	#region DIE
	/// <summary>
	/// _isDie is set first, so IsUpdatable blocks further updates, buffs and collisions before the
	/// object is deactivated.
	/// </summary>
	private IEnumerator DIE_EnterState()
	{
		// 공이 사망할 때 정지
		_isDie = true;
		// 버프 초기화
		_buffManager.Reset();
        // Sound
        PlaySfx(sfxOnState.loseBall);

		FinishOperation();
		
		yield	break;
	}
	#endregion

	#endregion

	/// <summary>
	/// Applies scale, then power mode, then advances buff timers, so this frame uses the values
	/// from before the tick. Example: ChangeSize 1.5 against a stored 0 plays the effect and sizeUp
	/// and scales to 1.5 × start; a later value of 0 plays sizeDown and restores the start scale.
	/// </summary>
	private void CommonState_Update()
	{
		// Availability
		if (!IsUpdatable())
		{
			return;
		}

		// Real-Time Scale update
		float changeSize = _buffManager.GetBuffValue(Buff.TYPE.ChangeSize);

		if (Mathf.Approximately(changeSize, _scaleMultiple) == false)
		{
			fxChange.Play(); // FX

			// Scale이 변경될 때 적용
			if (changeSize <= 0)
			{
                // Sound
                if ( sfxOnState.sizeDown != string.Empty )
                {
                    PlaySfx(sfxOnState.sizeDown);
                }
				_transform.localScale = _startScale;
			}
			else
			{
                // Sound
                if ( sfxOnState.sizeUp != string.Empty )
                {
                    PlaySfx(sfxOnState.sizeUp);
                }
				_transform.localScale = _startScale * changeSize;
			}

			_scaleMultiple = changeSize;
		}

		// Real-Time Mode update
		float changePower = _buffManager.GetBuffValue(Buff.TYPE.ChangePower);

		// Mode에 따라 모델 변경
		if (changePower <= 0)
		{
			// A non-positive ChangePower value means the normal model and a multiplier of 1.
			UpdateMode(MODE.None, 1f);
		}
		else
		{
			UpdateMode(MODE.PowerUp, changePower);
		}

		_buffManager.Update(Time.deltaTime);
	}

    /// <summary>
    /// Turns off the collider and trail, and halts the speed constraint.
    /// </summary>
    public void Stop()
	{
		_collider.enabled	= false;
		_trail.enabled		= false;
		_speedConstraint.Stop();
	}

	/// <summary>
	/// Clears the trail so no streak is drawn from where the ball sat, and resets the bounce and
	/// kill counters.
	/// </summary>
	public void StartMove()
	{
		// 콜라이더 허용
		_collider.enabled = true;

		_trail.Clear();
		_trail.enabled = true;

		_speedConstraint.Move();

		_bounceCount = 0;
		_killCount = 0;
	}

	// 버프 장착
	public void TakeBuff(GlobalDefines.BuffDelivery buffDelivery)
	{
		// Buffs are ignored while stopped, dead or after the game has ended.
		if (!IsUpdatable())
		{
			return;
		}

		_buffManager.SetBuff(buffDelivery.buff);
	}

	/// <summary>
	/// The offset is stored relative to the paddle. For example, a paddle at (1, 0.5, -10) and a
	/// sticky position of (1.4, 0.5, -9.3) give an offset of (0.4, 0, 0.7), which is kept as the
	/// paddle moves.
	/// </summary>
	public void SetStickyHold(Transform tr, Vector3 stickyPos)
	{
		if (IsUpdatable() == false)
		{
			return;
		}

		_stickyTr			= tr;
		_stickyRelativePos	= stickyPos - tr.position;
		_transform.position	= stickyPos;

        SetState(STATE.STICKY_HOLD);
	}

	/// <summary>
	/// Acts only from STICKY_HOLD; it plays the release sound, then requests MOVE.
	/// </summary>
	public void ReleaseSticky()
	{
		if ((STATE)CurrentState != STATE.STICKY_HOLD)
		{
			return;
		}

		PlaySfx(sfxOnState.stickOff);

		SetState(STATE.MOVE);
	}

	/// <summary>
	/// Clears the trail so no line spans the jump, and pins y to 0.5 as StartOperation does. State
	/// and velocity are unchanged.
	/// </summary>
	public void Teleport( Vector3 position )
	{
		// 궤적 잔상 지우기
		_trail.Clear();

		position.y			= 0.5f;
		_transform.position	= position;
	}

	/// <summary>
	/// A paddle hit re-aims the ball and resets its counters. A hit on a fence, enemy, prop, gate
	/// or defender adjusts the velocity, plays a sound and delivers damage. Other tags are ignored.
	/// </summary>
	private void MoveState_OnCollision(Collision other)
	{
		// 움직일 수 있는 상태가 아니라면.
		if (IsUpdatable() == false)
		{
			return;
		}

		// 충돌한 놈이 패들일 경우
		if (other.collider.CompareTag("PADDLE_PHYSICS"))
		{
			// 패들을 곧이곧대로 사이게 보냄.
			BoundPaddle(other);
			_bounceCount = 0;
			_killCount = 0;
			return;
		}

		// 충돌한 놈이 이 놈들이라면.
        // Ball Bounce Ratio Set
        if (other.collider.CompareTag("FENCE_PHYSICS") ||
			other.collider.CompareTag("ENEMY_PHYSICS") ||
			other.collider.CompareTag("PROP_PHYSICS") ||
			other.collider.CompareTag("GATE_PHYSICS") ||
			other.collider.CompareTag("DEFENDER_PHYSICS"))
		{
			// Both components are read once. A component of exactly zero matches neither branch
			// and is left as it is.
			float fValX = _speedConstraint.GetVelocity().x;
			float fValZ = _speedConstraint.GetVelocity().z;
			
			Vector3 v = Vector3.zero;

			// X축이 정해진 각도 사이라면 조정해준다.
			if (-1f * toleranceAngle <= fValX &&  fValX <= toleranceAngle)
			{
				if (fValX > 0)
				{
					v.x = boundAngle;
					v.z = fValZ;
					_speedConstraint.SetVelocity(v);
				}
				else if (fValX < 0)
				{
					v.x = -1f * boundAngle;
					v.z = fValZ;
					_speedConstraint.SetVelocity(v);
				}
			}

			// Z축이 정해진 각도 사이라면 조정해준다.
			// X축에 보정을 준 다음 진행될 수 있도록 함.
			if (-1f * toleranceAngle <= fValZ && fValZ <= toleranceAngle)
			{
				if (fValZ > 0)
				{
					v.x = fValX;
					v.z = boundAngle;
					_speedConstraint.SetVelocity(v);
				}
				else if (fValZ < 0)
				{
					v.x = fValX;
					v.z = -1f * boundAngle;
					_speedConstraint.SetVelocity(v);
				}
			}

            // Sound
            if (other.collider.CompareTag("FENCE_PHYSICS"))
            {
                PlaySfx(sfxOnState.hitWall);
            }
            else
            {
                PlaySfx(sfxOnState.hitBlocks);
            }

            // Damage is table power × _powerMultiple, e.g. 10 × 2 = 20. The counts cover hits
            // since the last paddle contact or StartMove.
            DamageDelivery sendData;
			sendData.sender				= OBJECT_TYPE.Ball;
			sendData.throwWhenDie		= false;
			sendData.instantDeath		= false;
			sendData.damage				= _tbLevel.power * _powerMultiple;
			sendData.hpDamageRatio		= 0f;
			sendData.hitPos				= _transform.position;
			sendData.knockbackSpeed		= 0f;
			sendData.knockbackDistance	= 0f;
			sendData.ballBounceCount	= _bounceCount;
			sendData.ballKillCount		= _killCount;

			// 적에게 튕겼을 때
			if (other.collider.CompareTag("ENEMY_PHYSICS"))
			{
				// Enemies take damage directly, and a non-positive return counts as a kill. Other
				// targets get TakeDamage by message, and a missing receiver is allowed.
				DamageCommunicator dc = other.collider.GetComponent<DamageCommunicator>();
				if (dc.TakeDamageToBlock(sendData) <= 0)
					_killCount++;
			}
			else
			{
				// 적이 아닐 때
				other.gameObject.SendMessage(
					"TakeDamage",
					sendData,
					SendMessageOptions.DontRequireReceiver);
			}

			// Counts every listed non-paddle hit; it resets on a paddle hit or StartMove.
			_bounceCount++;
		}
	}

	/// <summary>
	/// Sticky paddle: a ball fully inside the paddle's x span and past its z center sticks at the
	/// contact z plus the radius; otherwise it is grabbed to the paddle's ball position. Normal
	/// paddle: a ball overlapping the x span but below the paddle's min z is also grabbed; any
	/// other hit bounces.
	/// </summary>
	private void BoundPaddle(Collision coll)
	{
		Paddle paddle = PlayManager.Instance.GetPaddle();

		// 점착모드일 경우
		if (paddle.IsSticky())
		{
			Bounds hitbox = coll.collider.bounds;

			if (_transform.position.x - _radius > hitbox.min.x &&
				_transform.position.x + _radius < hitbox.max.x &&
				_transform.position.z > hitbox.center.z)
			{
				Vector3 pos = _transform.position;
				pos.z = coll.contacts[0].point.z + _radius;
				SetStickyHold(
					PlayManager.Instance.GetPaddle().GetTransform(),
					pos);
			}
			else
			{
				PlayFxGrab();
				SetStickyHold(
					PlayManager.Instance.GetPaddle().GetTransform(),
					PlayManager.Instance.GetPaddle().GetBallPosition());
			}
		}
		else // 일반 모드일 경우
		{
			Bounds hitbox = coll.collider.bounds;

			if (_transform.position.x + _radius >= hitbox.min.x &&
				_transform.position.x - _radius <= hitbox.max.x &&
				_transform.position.z < hitbox.min.z)
			{
				PlayFxGrab();
				SetStickyHold(
					PlayManager.Instance.GetPaddle().GetTransform(),
					PlayManager.Instance.GetPaddle().GetBallPosition());
			}
			else
			{
				paddle.OnBoundBall(_transform.position);

				BoundPaddleMath();
			}
		}
	}

	/// <summary>
	/// vectorX is the offset from the paddle center in half-widths. For example, a paddle scale of
	/// 2 and a ball 0.8 to the right give 0.8 / 1 = 0.8, which falls in [0.3, 0.9) and picks an x
	/// between 0.5 and 1.3. Anything at 2.7 or more picks 3.4 to 4.2, and anything below -2.7 picks
	/// -4.2 to -3.4.
	/// </summary>
	private void BoundPaddleMath()
	{
		Transform paddleTr = PlayManager.Instance.GetPaddle().GetTransform();

		// 패들 중심으로부터 공까지의 거리를 계산한다.
		float distance = _transform.position.x - paddleTr.position.x;
		// 스케일의 1/2 값
		float scaleHalf = paddleTr.localScale.x * 0.5f;
		// 벡터 X를 구한다.
		float vectorX = distance / scaleHalf;

		float nextX = 0f;

		if (vectorX < -2.7f)
		{
			nextX = Random.Range(-4.2f, -3.4f);
		}
		else if (-2.7f <= vectorX && vectorX < -2.1f)
		{
			nextX = Random.Range(-3.4f, -2.8f);
		}
		else if (-2.1f <= vectorX && vectorX < -1.5f)
		{
			nextX = Random.Range(-2.8f, -2f);
		}
		else if (-1.5f <= vectorX && vectorX < -0.9f)
		{
			nextX = Random.Range(-2f, -1.3f);
		}
		else if (-0.9f <= vectorX && vectorX < -0.3f)
		{
			nextX = Random.Range(-1.3f, -0.5f);
		}
		else if (-0.3f <= vectorX && vectorX < 0.3f)
		{
			nextX = Random.Range(-0.5f, 0.5f);
		}
		else if (0.3f <= vectorX && vectorX < 0.9f)
		{
			nextX = Random.Range(0.5f, 1.3f);
		}
		else if (0.9f <= vectorX && vectorX < 1.5f)
		{
			nextX = Random.Range(1.3f, 2f);
		}
		else if (1.5f <= vectorX && vectorX < 2.1f)
		{
			nextX = Random.Range(2f, 2.8f);
		}
		else if (2.1f <= vectorX && vectorX < 2.7f)
		{
			nextX = Random.Range(2.8f, 3.4f);
		}
		else if (2.7f <= vectorX && vectorX < 3.0f)
		{
			nextX = Random.Range(3.4f, 4.2f);
		}
		else if (3.0f <= vectorX && vectorX < 5.0f)
		{
			nextX = Random.Range(3.4f, 4.2f);
		}
		else
		{
			nextX = Random.Range(3.4f, 4.2f);
		}

		// z takes the target speed, negated when the ball is below the paddle's z, so the ball
		// heads away from the paddle's side it hit.
		Vector3 v = new Vector3(nextX, 0f, 0f);
		float fSpeed = _speedConstraint.TargetSpeed;
		v.z = fSpeed;

		// z 축 방향 전환
		if (_transform.position.z < paddleTr.position.z)
		{
			v.z = fSpeed * -1f;
			_speedConstraint.SetVelocity(v);
		}
		else
		{
			_speedConstraint.SetVelocity(v);
		}

        PlaySfx(sfxOnState.paddled); // Sound
    }

	/// <summary>
	/// Shows only the model at index (int)mode, so the modes array order must match the MODE enum.
	/// </summary>
	private void SetMode(MODE mode, float powerMultiple)
	{
		for (int i = 0; i < modes.Length; i++)
		{
			modes[i].go.SetActive(false);
		}
		modes[(int)mode].go.SetActive(true);

		_mode = mode;
		_powerMultiple = powerMultiple;
	}

	/// <summary>
	/// Only updates the multiplier when the mode is unchanged; it returns true only when the
	/// visible model was switched.
	/// </summary>
	private bool UpdateMode(MODE mode, float powerMultiple)
	{
		if (_mode == mode)
		{
			_powerMultiple = powerMultiple;
			return false;
		}

		SetMode(mode, powerMultiple);

		return true;
	}

	/// <summary>
	/// Entries are found by array index, not by their mode field.
	/// </summary>
	[System.Serializable]
	public class BallMode
	{
		public MODE mode;
		public GameObject go;
	}

	[System.Serializable]
	public class EffectOnState
	{
		public EffectInformation		grab;
	}

	[System.Serializable]
	public class SoundOnState
	{
		public string					hitWall;
		public string					hitBlocks;
		public string					paddled;
		public string					stickOn;
		public string					stickOff;
		public string					sizeUp;
		public string					sizeDown;
		public string					loseBall;
	}

	/// <summary>
	/// Plays at the grab's transform when one is set, otherwise at the ball.
	/// </summary>
	protected virtual void PlayFxGrab()
	{
		if (fxOnState.grab.name != string.Empty)
			EffectManager.Instance.Play(
				fxOnState.grab.name,
				fxOnState.grab.transform != null ? fxOnState.grab.transform.position : _transform.position);
    }

    // Common Effect
    private void PlaySfx( string sfxName )
    {
        // Empty names are skipped, so unassigned sound slots stay silent.
        if( sfxName != string.Empty )
        {
            SoundManager.Instance.PlayOneShot( sfxName );
        }
    }
#endregion
}
