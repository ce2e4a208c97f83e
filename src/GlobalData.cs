using System.Security.Cryptography;
using UnityEngine;

//***********************************************************
// 프로젝트 상에 존재하는 Global Data 들을 정의한다
// 게임 데이터 뿐만 아니라 함수나 전체 정의까지 포함한다
//***********************************************************
public class GlobalData
{
    //
	// 게임 데이터 일체 로드
	//
	static bool _isLoadedData = false;
	public static bool LoadAllData()
	{
		if (_isLoadedData)
			return true; // already loaded

		// 플레이 타입 초기화
		playMode = GlobalDefines.PLAY_MODE.Infinity;

		// 각 데이터들
		PreferencesDataManager.LoadData();
		// User data must load before the stage ID is read from it below.
		UserDataManager.LoadData();
		PlayerDataManager.LoadData();
		CarDataManager.LoadData();
		FriendDataManager.LoadData();
		StageDataManager.LoadData();
		SkillDataManager.LoadData();
		ShopDataManager.LoadData();
		FunnelDataManager.LoadData();
		
		if (playMode == GlobalDefines.PLAY_MODE.Infinity)
			stageID = UserDataManager.GetData().lastPlayInfiniteStageID;
		else if (playMode == GlobalDefines.PLAY_MODE.Story)
			stageID = UserDataManager.GetData().lastPlayStageID;
		// 언어 데이터
		PreferencesDataManager.SetLanguage(GlobalDefines.LANGUAGE.English);
		
		// Set last so a throwing loader lets the next call retry.
		_isLoadedData = true;
		return _isLoadedData;
	}

	//
	// 어셋번들 버전
	//
	public static AssetBundleVersion abVer = new AssetBundleVersion();
	public class AssetBundleVersion
	{
		public int tables;

		public int sounds;
		public int effects;

		public int maps;
		public int mapScenes;

		public int blocks;
		public int cars;
		public int players;
		public int skills;
		public int defenders;
		public int friends;
		public int balls;
		public int projectiles;

		public int uiTitle;
		public int uiCommon;
		public int uiLobby;
		public int uiStageSelect;
		public int uiPlay;
		public int uiSkillSelect;
		public int uiSetting;
		public int uiMessagebox;
		public int uiShop;
		public int uiReward;
	}

	//
	// 앱 버전을 구분한다
	//
	public enum Version
	{
		Major		= 1,	// 메이저 버전(전체 로직 문제)
		Minor		= 0,	// 마이너 버전(대부분 로직 문제)
		Patch		= 2,	// 플레이 훅 버전(아주 작은 로직 문제)
		Internal	= 1194	// 내부 테스트용(다행히 그렇게 중요한 로직 작업 중은 아님)
	};

	public static string GetVersion()
	{
		// Reports the build's application version, not the Version enum.
		return Application.version;
	}

	//
	// 게임에서 광고를 없애는 아이템을 구매를 하였는지 저장해 볼까함
	// 광고는 없으나 인앱구매, 확률 상품 뽑기는 그대로 두기로 했음
	//
	// 광고 & 프로모션 이미지 노출을 제어하기 위해서 전역 변수 선언
	//

	public static bool IsNoADs
	{
		get;
		set;
	}

	//
	// 스테이지 클리어 횟수
	//
	// AGC 평가를 위해 지속적으로 저장되어야 한다.
	//

	public static int StageClearCount
	{
		get;
		set;
	}

	public static bool isFirstLoading = true;

	public static GlobalDefines.PLAY_MODE playMode = GlobalDefines.PLAY_MODE.None;
	public static int episodeID = 1;
	public static int stageID = 1;

	public static ContinueData continueData = new ContinueData();
}
