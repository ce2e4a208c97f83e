/*
 * Launches one extra ball of the level's ball type just ahead of the owner. LoadStuffs preloads
 * that ball type, and StartOperation caches the level row and cooldown and parks the skill in
 * STOP. Play switches to PLAY, whose enter handler places the ball and immediately finishes back
 * to STOP, so PLAY lasts only as long as that handler.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SkillSpike : Skill
{
	public enum STATE
	{
		NONE = 0,
		STOP,
		PLAY
	}

	[Header("Debug SkillSpike")]
	[SerializeField]
	TableSkillSpike.Data _tbLevel;

	protected override void OnAwake()
	{
		base.OnAwake();

		CurrentState = STATE.NONE;
	}

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillSpike.Instance.GetDataByLevel(1);
	}

	public override IEnumerator LoadStuffs()
	{
		TableBall.Data tbBall = TableBall.Instance.GetDataByID(_tbLevel.ballID);
		// A ball id that is absent from the ball table is logged, and nothing is loaded for it.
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

		if(level != _tbLevel.level)
		{
			_tbLevel = TableSkillSpike.Instance.GetDataByLevel(level);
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
		Ball ball = BallManager.Instance.GetInactiveBall(_tbLevel.ballID);
		// The standby spot is the owner's position raised to y 0.5 and moved 1 forward on z, so an
		// owner at (2, 0, -5) gives (2, 0.5, -4).
		Vector3 standbyPosition = _transform.position;
		standbyPosition.y = 0.5f;
		standbyPosition.z += 1.0f;
		ball.StartOperation(PlayManager.Instance.BallLevel, Ball.STATE.MOVE, standbyPosition);

		// Finishing inside the enter handler sends the skill back to STOP, so PLAY_Update has no
		// lasting work.
		FinishOperation();

		yield break;
    }

	void PLAY_Update()
	{
		if(!IsUpdatable())
		{
			return;
		}

	    CommonState_Update();
    }
}
