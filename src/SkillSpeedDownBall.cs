/*
 * Slows every ball under the ball manager for the level's timeSec once per successful Play, then
 * finishes immediately, so IsPlayState is always false.
 */
using System.Collections;
using UnityEngine;

public class SkillSpeedDownBall : Skill
{
	[SerializeField]
	[Header("Debug SkillSpeedDownBall")]
	TableSkillSpeedDownBall.Data _tbLevel;

	[Header("Settings")]
	public float speedMultiple = 0.5f;

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillSpeedDownBall.Instance.GetDataByLevel(1);
	}

	public override IEnumerator LoadStuffs()
	{
		yield break;
	}

	public override void StartOperation(GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level)
	{
		base.StartOperation(trOwner);

		if(level != _tbLevel.level)
		{
			_tbLevel = TableSkillSpeedDownBall.Instance.GetDataByLevel(level);
		}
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

		// The buff value is ballNormalSpeed times speedMultiple, so 10 times 0.5 gives 5.
		// BroadcastMessage reaches the manager and all its children, and any without TakeBuff are
		// skipped without error.
		Buff buff = new Buff(GlobalDefines.OBJECT_TYPE.Paddle, Buff.TYPE.DecreaseMoveSpeed, _tbLevel.timeSec, PlayManager.Instance.ballNormalSpeed * speedMultiple);
		GlobalDefines.BuffDelivery buffDelivery = new GlobalDefines.BuffDelivery(buff);
		BallManager.Instance.BroadcastMessage("TakeBuff", buffDelivery, SendMessageOptions.DontRequireReceiver);

		FinishOperation();

		return true;
	}
}
