/*
 * Heals the paddle once per successful Play, using the heal amount from the per-level table row
 * picked in StartOperation. It preloads and plays an optional sound, then finishes right away, so
 * IsPlayState never reports a play state.
 */
using System.Collections;
using UnityEngine;

public class SkillRepair : Skill
{
	[Header("Debug SkillRepair")]
	[SerializeField]
	TableSkillRepair.Data _tbLevel;

	[Header("Settings")]
	public SoundOnState sfxOnState;

	[System.Serializable]
	public class SoundOnState
	{
		public string play;
	}

	public override void Init(TableSkill.Data tbData)
	{
		base.Init(tbData);
		// The level-1 row is a default, so _tbLevel.level can be compared in StartOperation before
		// any level has been given.
		_tbLevel = TableSkillRepair.Instance.GetDataByLevel(1);
	}

	public override IEnumerator LoadStuffs()
	{
		yield return StartCoroutine(LoadSounds());
	}

	protected virtual IEnumerator LoadSounds()
	{
		if(sfxOnState.play != string.Empty)
		{
			yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxOnState.play));
		}
	}

	public override void StartOperation(GlobalDefines.OBJECT_TYPE ownerType, Transform trOwner, int level)
	{
		base.StartOperation(trOwner);

		if(level != _tbLevel.level)
		{
			_tbLevel = TableSkillRepair.Instance.GetDataByLevel(level);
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

		PlaySfx(sfxOnState.play);

		PlayManager.Instance.GetPaddle().Cure(_tbLevel.amount);

		FinishOperation();

		return true;
	}
}
