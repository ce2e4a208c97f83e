using System.Collections.Generic;
using UnityEngine;
using Pritavel.TapjoyEvent;

//***********************************************************
// 한 번만 보내는 Tapjoy 퍼널 이벤트의 전송 기록을 관리하는 클래스
//***********************************************************
public static class FunnelDataManager
{
	//
	// Data(PlayerPrefs) 파일 관련
	//
	public const string PLAYERPREFS_FUNNEL = "Funnel";

	//
	// 점수 퍼널은 이 점수 단위(예: 5000, 10000, 15000점)를 넘을 때마다 한 번씩
	//
	public const int SCORE_FUNNEL_UNIT = 5000;

	//
	// 저장 데이타
	//
	private static bool _isLoaded = false;
	private static Data _data = new Data();

	public static void LoadData()
	{
		if (_isLoaded)
			return;

		_data = SavedData.Load(PLAYERPREFS_FUNNEL, _data);
		_isLoaded = true;
	}

	public static void SaveData()
	{
		SavedData.Save(PLAYERPREFS_FUNNEL, _data);
	}

	//
	// Data 관련
	//
	public class Data
	{
		// 앱 첫 실행 이벤트를 보냈는지
		public bool appFirstLaunch;
		public List<World> worlds = new List<World>();
	}

	// 난이도(월드)별 전송 기록
	public class World
	{
		public int difficulty;
		// TapjoyEvent.FunnelType 순서
		public bool[] sent = new bool[4];
		// 보낸 점수 퍼널 개수
		public int scoreCount;
	}

	private static World GetWorld(int difficulty)
	{
		World world = _data.worlds.Find(w => w.difficulty == difficulty);
		if (world == null)
		{
			world = new World { difficulty = difficulty };
			_data.worlds.Add(world);
		}
		return world;
	}

	//
	// 앱 첫 실행 관련
	//
	// InitializeScene asks before GlobalData.LoadAllData runs, so the saved flag is loaded here.
	public static bool IsAppFirstLaunch()
	{
		LoadData();
		return _data.appFirstLaunch;
	}

	public static void SetAppFirstLaunch(bool sent)
	{
		_data.appFirstLaunch = sent;
		SaveData();
	}

	//
	// 월드 퍼널 관련: 이미 보낸 이벤트면 true
	//
	public static bool CheckFunnelEventValid(int difficulty, TapjoyEvent.FunnelType funnelType)
	{
		return GetWorld(difficulty).sent[(int)funnelType];
	}

	public static void SetWorldFunnelData(bool sent, int difficulty, TapjoyEvent.FunnelType funnelType)
	{
		GetWorld(difficulty).sent[(int)funnelType] = sent;
		SaveData();
	}

	//
	// 점수 퍼널 관련: 다음 단위 점수를 넘었으면 true와 그 점수
	//
	public static bool CheckFunnelScore(int difficulty, int score, out int achievedScore)
	{
		achievedScore = (GetWorld(difficulty).scoreCount + 1) * SCORE_FUNNEL_UNIT;
		return score >= achievedScore;
	}

	public static void SetWorldScoreFunnel(int difficulty)
	{
		GetWorld(difficulty).scoreCount++;
		SaveData();
	}
}
