using System;
using UnityEngine;

//***********************************************************
// User 관련된 데이타들을 관리하는 클래스
//***********************************************************
public static class UserDataManager
{
	//
	// Data(PlayerPrefs) 파일 관련
	//
	public const string PLAYERPREFS_USER = "User";

	//
	// 저장 데이타
	//
	private static bool _isLoaded = false;
	/// <summary>
	/// Replaced wholesale by the deserialized object in LoadData, so callers must not cache the
	/// reference from GetData across a load.
	/// </summary>
	private static Data _data = new Data();
		
	public static void LoadData()
	{
		// Guard makes loading happen once per run; later calls keep the in-memory data even if
		// PlayerPrefs changes.
		if (_isLoaded)
			return;

		_data = SavedData.Load(PLAYERPREFS_USER, _data);
		_isLoaded = true;
	}

	public static void SaveData()
	{
		SavedData.Save(PLAYERPREFS_USER, _data);
	}
		
	//
	// Data 관련
	//
	public class Data
	{
		//
		// 저장 데이타
		//

		//
		// - 기본 재화
		//
		public int gold;

		/// <summary>
		/// Set only by ClearLastStage; nothing shown resets it to false.
		/// </summary>
		public bool clearLastStage = false;

		//
		// 보유중인 재화 정보
		//
		// 공격력(단위: 공격 단위)
		public int ballLevel = 1;
		// 체력(단위: HP)
		public int playerLevel = 1;
		// 속도(단위: 이속)
		public int carLevel = 1;
		// 방어력(단위: 방어 단위)
		public int defenderLevel = 1;

		// 스킬 슬롯 개수
		public int skillSlotCount = 1;

		// 보유중인 세력 ID
		public int selectedPlayerID = 1;
		// 보유중인 차량 ID
		public int selectedCarID = 1;
		// 보유중인 연맹원 ID
		public int[] selectedFriendIDs = new int[4];

		//
		// 레벨 디자인 저장 정보(다음 플레이셋 시작 위치) - 액션게임이 아니라서 버튼 누르고 스테이지 시작하면 됨
		//

		// 플레이모드가 무한대전일 때 ID
		public int lastPlayInfiniteStageID = GlobalDefines.START_INFINITY_STAGE_ID;
		// 무한대전에서 가장 높은 난이도(초기 가장 낮은 난이도에서 조절되므로 1)
		public int highInfiniteDiffiulty = 1;

		// 플레이모드가 스토리일 때 ID
		public int lastPlayStageID = GlobalDefines.START_STORY_STAGE_ID;

		// 데일리 보상 시간
		public Time lastRewardedTime = new Time();
        // 데일리 보상 일수
        public Reward_Day_Type dayType;
        //마지막으로 광고 본 시간
        public Time lastADsTime = new Time();
        
    }

	// 시간 데이터
	public class Time
	{
		public int year;
		// 1-Januarry
		public int month;
		// 1
		public int day;
		// 0~23
		public int hour;
		// 0~59
		public int minute;
		// 0~59
		public int second;

		public bool IsEmpty()
		{
			// An all-zero time means "never set"; ClearRewardedTime produces exactly this state.
			if (year == 0 && month == 0 && day == 0 && hour == 0 && minute == 0 && second == 0)
				return true;
			return false;
		}
		
		public bool IsTodayFirstViewed()
		{
			if (IsEmpty())
				return true;
			// Compares the date part only against the device's local date, so a new calendar day
			// counts as a first view regardless of hour.
			if (year != DateTime.Today.Year || month != DateTime.Today.Month || day != DateTime.Today.Day)
				return true;
			return false;
		}
	}

	public enum Reward_Day_Type
	{
		None,
		Day1,
		Day2,
		Day3,
		Day4,
		Day5,
		Day6,
		Day7
	}

	//
	// 데이타 반환
	//
	public static Data GetData()
	{ return _data; }
		
	//
	// 스킬 슬롯 개수 관련
	//
	public static bool SetSkillSlotCount(int count)
	{
		// Accepts 1 to MAX_SKILL_SLOT_COUNT inclusive; out-of-range counts leave the saved value
		// unchanged and return false.
		if (count <= 0 || GlobalDefines.MAX_SKILL_SLOT_COUNT < count)
			return false;
			
		_data.skillSlotCount = count;
		SaveData();
		return true;
	}
		
	//
	// 플레이 스테이지 관련
	//
	public static void SetLastPlayStage(GlobalDefines.PLAY_MODE playMode, int stageID)
	{
		if (playMode == GlobalDefines.PLAY_MODE.Infinity)
			_data.lastPlayInfiniteStageID = stageID;
		else if (playMode == GlobalDefines.PLAY_MODE.Story)
			_data.lastPlayStageID = stageID;
		SaveData();
	}
		
	//
	// 무한대전에서 높은 난이도 관련
	//
	public static void SetHighInfiniteDifficulty(int difficulty, bool force = false)
	{
		// Keeps only the highest difficulty reached unless force is set, which allows lowering it.
		if (force == false && difficulty <= _data.highInfiniteDiffiulty)
			return;
		_data.highInfiniteDiffiulty = difficulty;
		SaveData();
	}

	//
	// 재화 관련
	//
	public static void SetGold(int gold)
	{
		// Negative totals are ignored rather than clamped.
		if (gold < 0)
			return;
		_data.gold = gold;
		SaveData();
	}

	public static void IncreaseGold(int amount)
	{
		_data.gold += amount;
		SaveData();
	}

	public static bool DecreaseGold(int amount)
	{
		// Takes a positive price; the callers' buttons check that gold covers it.
		_data.gold -= amount;
		SaveData();
		return true;
	}

	//
	// 세력과 차량 ID 관련
	//
	public static void SetPlayerAndCarID(int selectedplayerID, int selectedCarID)
	{
		_data.selectedPlayerID = selectedplayerID;
		_data.selectedCarID = selectedCarID;
		SaveData();
	}

	public static void SetBallLevel(int ballLevel)
	{
		_data.ballLevel = ballLevel;
		SaveData();
	}

	public static void SetCarLevel(int carLevel)
	{
		_data.carLevel = carLevel;
		SaveData();
	}

	public static void SetPlayerLevel(int playerLevel)
	{
		_data.playerLevel = playerLevel;
		SaveData();
	}

	public static int ReturnCurrCarID()
	{
		return _data.selectedCarID;
	}

	public static bool SetFriend(int position, int friendID)
	{
		// Position must index the four-slot array; other values are rejected without saving.
		if (position < 0 || position >= _data.selectedFriendIDs.Length)
			return false;
			
		_data.selectedFriendIDs[position] = friendID;
		SaveData();
		return true;
	}

	public static void ClearLastStage()
	{
		_data.clearLastStage = true;
		SaveData();
	}

	//
	// 데일리 보상 보상 관련
	//
	public static void SetRewardedTime(Time time)
	{
		_data.lastRewardedTime = time;
		
		SaveData();
	}
	
	public static void ClearRewardedTime()
	{
		_data.lastRewardedTime = new Time();
		SaveData();
	}

	public static void SetRewardDay(Reward_Day_Type rewardDay)
	{
		_data.dayType = rewardDay;
		SaveData();
	}

	// 시간 계산 공식
	public static TimeSpan CalculateTimeRemaining()
	{
		Time time = UserDataManager.GetData().lastRewardedTime;
		if (time.IsEmpty())
		{
			return TimeSpan.Zero;
		}
		else
		{
			// Throws if the stored fields do not form a valid date, such as month 0 with a nonzero
			// year.
			DateTime _serialized = new DateTime(time.year, time.month, time.day, time.hour, time.minute, time.second);

			// 864000000000 ticks is 24 hours. Example: rewarded 20 hours ago leaves 4 hours; the
			// result turns negative once a full day has passed.
			TimeSpan tempTs = TimeSpan.FromTicks(864000000000) - (DateTime.Now - _serialized);
			return tempTs;
		}
	}

	public static void SetLastADsTime(Time time)
	{
		_data.lastADsTime = time;

		SaveData();
	}
}
