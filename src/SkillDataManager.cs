using System.Collections.Generic;
using UnityEngine;

//***********************************************************
// 보유중인 스킬과 스킬 레벨 데이타들을 관리하는 클래스
//***********************************************************
public static class SkillDataManager
{
	//
	// Data(PlayerPrefs) 파일 관련
	//
	public const string PLAYERPREFS_SKILL = "Skill";

	//
	// 저장 데이타: 스킬은 난이도를 올리며 얻는다. 처음에는 시작 난이도까지 열린 플레이어 고유 스킬을
	// 보유하며, 테이블을 읽어야 하므로 처음 찾을 때 채운다(null: 아직 채우지 않음)
	//
	private static bool _isLoaded = false;
	private static List<Data> _listData = null;

	public static void LoadData()
	{
		if (_isLoaded)
			return;

		_listData = SavedData.Load(PLAYERPREFS_SKILL, _listData);
		_isLoaded = true;
	}

	public static void SaveData()
	{
		SavedData.Save(PLAYERPREFS_SKILL, _listData);
	}

	//
	// Data 관련
	//
	public class Data
	{
		public int id;
		public int level = 1;
	}

	//
	// 데이타 반환(보유하지 않으면 null)
	//
	public static Data GetData(int skillID)
	{
		if (_listData == null)
			_listData = TableSkill.Instance.listData.FindAll(tbSkill => tbSkill.type == Skill.TYPE.PlayerUnique && tbSkill.unlockDifficulty <= UserDataManager.GetData().highInfiniteDiffiulty).ConvertAll(tbSkill => new Data { id = tbSkill.id });
		return _listData.Find(data => data.id == skillID);
	}

	//
	// 스킬 추가: 이미 보유한 스킬은 레벨을 유지한다
	//
	public static void AddSkill(int skillID, bool save)
	{
		if (GetData(skillID) != null)
			return;

		_listData.Add(new Data { id = skillID });
		if (save)
			SaveData();
	}

	public static Data SetSkillLevel(int skillID, int level)
	{
		Data data = GetData(skillID);
		if (data == null)
			return null;

		data.level = level;
		SaveData();
		return data;
	}
}
