/*
 * Speeds up every ball under the ball manager for the level's timeSec once per successful Play,
 * then finishes at once. It works like the speed-down skill but sends an increase buff.
 */
using System.Collections;
using UnityEngine;

public class SkillSpeedUpBall : Skill
{
	[SerializeField]
	[Header("Debug SkillSpeedUpBall")]
	TableSkillSpeedUpBall.Data _tbLevel;

	[Header("Settings")]
	public float speedMultiple = 0.5f;

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillSpeedUpBall.Instance.GetDataByLevel(1);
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
			_tbLevel = TableSkillSpeedUpBall.Instance.GetDataByLevel(level);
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

		// The amount is ballNormalSpeed times speedMultiple, so a normal speed of 8 with the
		// default 0.5 sends 4. The owner passed is Paddle, whatever ownerType was given to
		// StartOperation.
		Buff buff = new Buff(GlobalDefines.OBJECT_TYPE.Paddle, Buff.TYPE.IncreaseMoveSpeed, _tbLevel.timeSec, PlayManager.Instance.ballNormalSpeed * speedMultiple);
		GlobalDefines.BuffDelivery buffDelivery = new GlobalDefines.BuffDelivery(buff);
		BallManager.Instance.BroadcastMessage("TakeBuff", buffDelivery, SendMessageOptions.DontRequireReceiver);

		FinishOperation();

		return true;
	}
}
