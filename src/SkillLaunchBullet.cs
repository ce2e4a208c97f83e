/*
 * Fires the paddle's bullets as a one-shot skill. Play passes the level's power to the paddle's
 * LaunchBullet and finishes at once, so IsPlayState is always false. The level row starts at 1 in
 * Init and is reloaded in StartOperation only when the level changes.
 */
using System.Collections;
using UnityEngine;

public class SkillLaunchBullet : Skill
{
	[Header("Debug SkillLaunchBullet")]
	[SerializeField]
	private TableSkillLaunchBullet.Data _tbLevel;

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillLaunchBullet.Instance.GetDataByLevel(1);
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
			_tbLevel = TableSkillLaunchBullet.Instance.GetDataByLevel(level);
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

		PlayManager.Instance.GetPaddle().LaunchBullet(_tbLevel.power);

		FinishOperation();

		return true;
	}
}
