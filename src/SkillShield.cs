/*
 * Gives the paddle a shield once per successful Play. The shield lasts the Inspector-set
 * shieldDurationSec and takes its strength from the level row chosen in StartOperation. The skill
 * then finishes at once, so IsPlayState stays false.
 */
using System.Collections;
using UnityEngine;

public class SkillShield : Skill
{
	[Header("[Debug SkillShield]")]
	[SerializeField]
	private TableSkillShield.Data _tbLevel;

	[Header("Settings")]
	[SerializeField]
	private float shieldDurationSec;

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);

		_tbLevel = TableSkillShield.Instance.GetDataByLevel(1);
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
			// The table is queried only when the level differs from the cached row, which starts
			// as the level-1 row set in Init.
			_tbLevel = TableSkillShield.Instance.GetDataByLevel(level);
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

		PlayManager.Instance.GetPaddle().SetShield(shieldDurationSec, _tbLevel.power);

		FinishOperation();

		return true;
	}
}
