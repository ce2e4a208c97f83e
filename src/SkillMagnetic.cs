/*
 * Gives the paddle a timed item-attracting buff as a one-shot skill. Play builds an AttractItem
 * buff from the level's timeSec and radius, hands it straight to the paddle's TakeBuff and
 * finishes, so IsPlayState is always false. The level row is reloaded only when the level changes.
 */
using System.Collections;
using UnityEngine;

public class SkillMagnetic : Skill
{
	[Header("[Debug SkillMagnetic]")]
	[SerializeField]
	private TableSkillMagnetic.Data _tbLevel;

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillMagnetic.Instance.GetDataByLevel(1);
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
			_tbLevel = TableSkillMagnetic.Instance.GetDataByLevel(level);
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

		Buff buff = new Buff(GlobalDefines.OBJECT_TYPE.Paddle, Buff.TYPE.AttractItem, _tbLevel.timeSec, _tbLevel.radius);
		GlobalDefines.BuffDelivery buffDelivery = new GlobalDefines.BuffDelivery(buff);
		PlayManager.Instance.GetPaddle().TakeBuff(buffDelivery);

		FinishOperation();

		return true;
	}
}
