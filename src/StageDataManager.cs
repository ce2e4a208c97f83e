using System.Collections.Generic;
using UnityEngine;

//***********************************************************
// 스테이지 기록(최고 점수, 잠금 해제) 데이타들을 관리하는 클래스
//***********************************************************
public static class StageDataManager
{
	//
	// Data(PlayerPrefs) 파일 관련
	//
	public const string PLAYERPREFS_STAGE = "Stage";

	//
	// 저장 데이타: 처음에는 스토리와 무한대전의 시작 스테이지만 열려 있다
	//
	private static bool _isLoaded = false;
	private static List<Data> _listData = new List<Data>
	{
		new Data { id = GlobalDefines.START_STORY_STAGE_ID, episodeID = GlobalDefines.START_STORY_EPIOSDE_ID, unlocked = true },
		new Data { id = GlobalDefines.START_INFINITY_STAGE_ID, episodeID = GlobalDefines.INFINITY_EPIOSDE_ID, unlocked = true },
	};

	public static void LoadData()
	{
		if (_isLoaded)
			return;

		_listData = SavedData.Load(PLAYERPREFS_STAGE, _listData);
		_isLoaded = true;
	}

	public static void SaveData()
	{
		SavedData.Save(PLAYERPREFS_STAGE, _listData);
	}

	//
	// Data 관련
	//
	public class Data
	{
		public int id;
		public int episodeID;
		public int highScore;
		public bool unlocked;
	}

	//
	// 데이타 반환(기록이 없으면 null)
	//
	public static Data GetData(int stageID)
	{
		return _listData.Find(data => data.id == stageID);
	}

	public static bool HasEpisode(int episodeID)
	{
		return _listData.Exists(data => data.episodeID == episodeID && data.unlocked);
	}

	//
	// 최고 점수만 남긴다(기록이 없는 스테이지는 무시)
	//
	public static void SetScore(int stageID, int score)
	{
		Data data = GetData(stageID);
		if (data == null || score <= data.highScore)
			return;

		data.highScore = score;
		SaveData();
	}

	//
	// 새로 열렸을 때만 true
	//
	public static bool UnlockStage(int stageID, int episodeID)
	{
		Data data = GetData(stageID);
		if (data != null && data.unlocked)
			return false;

		if (data == null)
			_listData.Add(new Data { id = stageID, episodeID = episodeID, unlocked = true });
		else
			data.unlocked = true;
		SaveData();
		return true;
	}
}
