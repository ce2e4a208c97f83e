/*
 * Grants the paddle timed invincibility as a one-shot skill. Play forwards the level's durationSec
 * to the paddle and finishes at once, so IsPlayState is always false. StartOperation reloads the
 * level row only when the requested level differs from the cached one.
 */
using System.Collections;
using UnityEngine;

public class SkillInvincibility : Skill
{
	[Header("[Debug SkillInvincibility]")]
	[SerializeField]
	private TableSkillInvincibility.Data _tbLevel;

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillInvincibility.Instance.GetDataByLevel(1);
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
			_tbLevel = TableSkillInvincibility.Instance.GetDataByLevel(level);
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

		PlayManager.Instance.GetPaddle().SetInvincibility(_tbLevel.durationSec);

		// 스킬 동작 종료
		FinishOperation();

		return true;
	}
}
