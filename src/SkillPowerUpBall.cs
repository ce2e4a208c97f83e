/*
 * Powers up balls for a time as a one-shot skill. Play builds a ChangePower buff lasting the
 * level's timeSec with powerMultiple as its value. It broadcasts TakeBuff to BallManager's object
 * and all its children, then finishes.
 */
using System.Collections;
using UnityEngine;

public class SkillPowerUpBall : Skill
{
	[Header("[Debug SkillPowerUpBall]")]
	[SerializeField]
	private TableSkillPowerUpBall.Data _tbLevel;

	[Header("[Settings]")]
	[SerializeField]
	private float powerMultiple = 1f;

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillPowerUpBall.Instance.GetDataByLevel(1);
	}

	public override IEnumerator LoadStuffs()
	{
		yield break;
	}

	public override void StartOperation(GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level)
	{
		base.StartOperation(trOwner);

		if (level != _tbLevel.level)
		{
			_tbLevel = TableSkillPowerUpBall.Instance.GetDataByLevel(level);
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
		if (!base.Play())
			return false;

		Buff buff = new Buff(GlobalDefines.OBJECT_TYPE.Paddle, Buff.TYPE.ChangePower, _tbLevel.timeSec, powerMultiple);
		GlobalDefines.BuffDelivery buffDelivery = new GlobalDefines.BuffDelivery(buff);
		BallManager.Instance.BroadcastMessage("TakeBuff", buffDelivery, SendMessageOptions.DontRequireReceiver);

		FinishOperation();
		return true;
	}
}
