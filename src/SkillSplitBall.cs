/*
 * Spawns splitCount moving balls of the current player's ball type at the spot recorded when the
 * operation started, then finishes at once. A splitCount of 0 spawns no balls.
 */
using System.Collections;
using UnityEngine;

public class SkillSplitBall : Skill
{
	[Header("Debug SkillSplitBall")]
	[SerializeField]
	Vector3 ballPosition;

	[Header("Settings")]
	public int splitCount;

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);
	}

	public override IEnumerator LoadStuffs()
	{
		yield break;
	}

	public override void StartOperation(GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level)
	{
		base.StartOperation(trOwner);

		// The position is captured here, not in Play, so the balls appear where the owner was at
		// start even if it has moved since.
		ballPosition = trOwner.position;
	}

	public override void FinishOperation()
	{
		base.FinishOperation();
	}

	public override bool IsPlayState()
	{
		return false;
	}

	public override bool Play()
	{
		if(!base.Play())
		{
			return false;
		}

		int ballID = TablePlayer.Instance.GetDataByID(PlayManager.Instance.PlayerID).ballID;

		ballPosition.y = 0.5f;

		for (int i = 0; i < splitCount; ++i)
		{
			// Create ball
			Ball ball = BallManager.Instance.GetInactiveBall(ballID);
			ball.StartOperation(PlayManager.Instance.BallLevel, Ball.STATE.MOVE, ballPosition);
		}
		
		FinishOperation();

		return true;
	}
}
