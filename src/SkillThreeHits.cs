/*
 * While in PLAY, launches three balls of the level's ball type from in front of the owner, spaced
 * HIT_DURATION apart. Entering PLAY moves the skill to the owner and clears the count and the
 * timer. PLAY_Update counts the timer down and calls HitBall, which spawns a ball and finishes the
 * operation after the third one.
 */
using System.Collections;
using UnityEngine;

public class SkillThreeHits : Skill
{
	public enum STATE
	{
		NONE = 0,
		STOP,
		PLAY
	}

	const int MAX_HIT_COUNT = 3;
	const float HIT_DURATION = 0.3f;

	[SerializeField]
	[Header("Debug Table")]
	TableSkillThreeHits.Data _tbLevel;

	[SerializeField]
	[Header("Debug SkillThreeHits")]
	int _hitCount = 0;

	[SerializeField]
	float _hitTime = 0.0f;

	protected override void OnAwake()
	{
		base.OnAwake();

		CurrentState = STATE.NONE;
	}

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillThreeHits.Instance.GetDataByLevel(1);
	}

	public override IEnumerator LoadStuffs()
	{
		TableBall.Data tbBall = TableBall.Instance.GetDataByID(_tbLevel.ballID);
		if(tbBall == null)
		{
			Debug.LogError("Can't find ball table id: " + _tbLevel.ballID);
			yield break;
		}
		int[] ballIDs = { _tbLevel.ballID };
		yield return StartCoroutine(BallManager.Instance.LoadBalls(ballIDs, 0));
	}

	protected override void OnChangePlayState(PlayManager.STATE playState)
	{
		base.OnChangePlayState(playState);

		if(playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
		{
			SetState(STATE.STOP, true);
        }
    }

    public override void StartOperation(GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level)
	{
		base.StartOperation(trOwner);
		
		// Setting skill table data
		if(level != _tbLevel.level)
		{
			_tbLevel = TableSkillThreeHits.Instance.GetDataByLevel(level);
		}

		if(_availableStart)
		{
			_coolTime = _tbLevel.coolTime;
		}
		SetState(STATE.STOP, false);
	}

	public override void FinishOperation()
	{
		SetState(STATE.STOP, false);

		base.FinishOperation();
	}

	public override bool IsPlayState()
	{
		return (STATE)CurrentState == STATE.PLAY;
	}

	public override bool Play()
	{
		if(!base.Play())
		{
			return false;
		}

		SetState(STATE.PLAY, false);

		return true;
    }

	void STOP_Update()
	{
		if(!IsUpdatable())
		{
			return;
		}

	    CommonState_Update();
    }

    IEnumerator PLAY_EnterState()
	{
		_transform.position = _trOwner.position;
		_hitCount = 0;
		// With the timer at zero, the first updatable PLAY frame drops it to zero or below and
		// fires at once. The later hits follow every 0.3 s, so balls come out at about 0, 0.3 and
		// 0.6 s.
		_hitTime = 0.0f;
		yield break;
    }

	void PLAY_Update()
	{
		if(!IsUpdatable())
		{
			return;
		}

		if(_hitTime >= 0.0f)
		{
			_hitTime -= Time.deltaTime;
			if(_hitTime <= 0.0f)
			{
				HitBall();

				_hitTime = HIT_DURATION;
			}
		}

	    CommonState_Update();
    }

	void HitBall()
	{
	    Ball ball = BallManager.Instance.GetInactiveBall(_tbLevel.ballID);
		Vector3 standbyPosition = _transform.position;
		// y is fixed at 0.5, and the ball starts one unit further along z than the skill's
		// position.
		standbyPosition.y = 0.5f;
		standbyPosition.z += 1.0f;
		ball.StartOperation(PlayManager.Instance.BallLevel, Ball.STATE.MOVE, standbyPosition);

		_hitCount++;
		// FinishOperation switches to STOP, so PLAY_Update stops calling HitBall, and
		// PLAY_EnterState resets the count for the next run.
		if(_hitCount >= MAX_HIT_COUNT)
		{
			FinishOperation();
		}
	}
}
