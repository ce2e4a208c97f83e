using UnityEngine;

//***********************************************************
// 프로젝트 상에 존재하는 Define 들은 다 여기에 저장한다
//***********************************************************
public class GlobalDefines
{
    //
    // Asset Bundle 들
    //
    public const string ASSETBUNDLE_EXT = "unity3d";
    public const string ASSETBUNDLE_TABLES = "Tables";
    public const string ASSET_TABLE_MANAGER = "TableManager";
    
    public const string ASSETBUNDLE_SOUNDS = "Sounds";
    public const string ASSETBUNDLE_EFFECTS = "Effects";
    
    public const string ASSETBUNDLE_MAPSCENES = "MapScenes";
    public const string ASSET_LOBBY_MAP = "LobbyMap";
    
    public const string ASSETBUNDLE_DROPITEMS = "DropItems";
    
    public const string ASSETBUNDLE_BLOCKS = "Blocks";
    public const string ASSETBUNDLE_CARS = "Cars";
    public const string ASSETBUNDLE_PLAYERS = "Players";
    public const string ASSETBUNDLE_DEFENDERS = "Defenders";
    public const string ASSETBUNDLE_FRIENDS = "Friends";
    public const string ASSETBUNDLE_BALLS = "Balls";
    public const string ASSETBUNDLE_PROJECTILES = "Projectiles";	
    
    public const string ASSETBUNDLE_SKILLS = "Skills";

    public const string ASSETBUNDLE_UI_TITLE	= "UITitle";
    public const string ASSET_UI_TITLE			= "UITitle";
    public const string ASSETBUNDLE_UI_COMMON	= "UICommon";

    public const string ASSET_UI_LOADING		= "UILoading";

    public const string ASSETBUNDLE_UI_LOBBY	= "UILobby";
    public const string ASSET_UI_LOBBY			= "UILobby";

    public const string ASSETBUNDLE_UI_STAGE_SELECT		= "UIStageSelect";
    public const string ASSET_UI_STAGE_SELECT			= "UIStageSelect";
    public const string ASSET_UI_STAGE_LIST_ITEM		= "StageListItem";
    public const string ASSET_UI_STAGE_SCROLL_BUTTON	= "StageButton";

    public const string ASSETBUNDLE_UI_PLAY		= "UIPlay";
    public const string ASSET_UI_PLAY			= "UIPlay";
    public const string ASSET_UI_PLAY_HPBAR		= "HPBar";
	public const int PRELOAD_UI_HPBAR_COUNT		= 100;
	public const string ASSET_UI_PLAY_SHIELDBAR = "ShieldBar";
	public const string ASSET_UI_PLAY_INVINCIBILITYBAR = "InvincibilityBar";
    public const string ASSET_UI_PLAY_CANNON_TARGET		= "CannonExpUI";
    public const string ASSET_UI_PLAY_RANGED_TARGET		= "RangedTarget";
    public const string ASSET_UI_PLAY_COMBO_SCORE		= "Combo";
    public const string ASSET_UI_PLAY_COMBO_KILL		= "ComboKill";

    public const string ASSETBUNDLE_UI_SKILL_SELECT	= "UISkillSelect";
    public const string ASSET_UI_SKILL_SELECT		= "UISkillSelect";
    public const string ASSET_UI_SKILL_UNITBOX		= "UISkillUnitBox";
    public const string ASSET_UI_SKILL_TITLE		= "UISkillTitleUnitBox";

    public const string ASSETBUNDLE_UI_STAGE_LEVEL_SELECT = "UIStageLvSelect";
    public const string ASSET_UI_STAGE_LEVEL_SELECT = "UIStageLvSelect";
    public const string ASSET_UI_STAGE_UNIT = "UIStageUnitBox";

    public const string ASSETBUNDLE_UI_SETTING	= "UISetting";
    public const string ASSET_UI_SETTING		= "UISetting";

    public const string ASSETBUNDLE_UI_MESSAGEBOX	= "UIMessage";
    public const string ASSET_UI_MESSAGEBOX			= "UIMessage";

    public const string ASSETBUNDLE_UI_SHOP		= "UIShop";
    public const string ASSET_UI_SHOP			= "UIShop";
    public const string ASSET_UI_SHOPUNIT		= "UIShopUnitBox";
    public const string ASSET_UI_SHOPUNIT_SET	= "UIShopUnitBox_Set";

    public const string ASSETBUNDLE_UI_REWARDS	= "Rewards";
    public const string ASSET_UI_REWARD			= "UIDailyReward";
    public const string ASSET_UI_REWARD_UNITBOX			= "UIRewardUnitBox";
    public const string ASSET_UI_REWARD_UNITBOX_DAY7	= "UIRewardUnitBoxDay7";
    public const string ASSET_UI_REWARD_TITLE			= "UIRewardTitleUnitBox";
    
    //
    // Table 관련 데이터
    //
    public const string TABLE_SKILL_ROCK_SMASHING = "TableSkillRockSmashing";

    //
    // Audio Source 개수는 가상 초기화할 수준에 맞춰 미리 40개 정도 가지고 있기로 한다
    //
    public const int DEFAULT_AUDIO_SOURCE_COUNT = 48;

    //
    // 전체 게임 필드 면적
    //
    public const float FIELD_WIDTH = 14f;
    /// <summary>
    /// Field is 14 wide by 29 tall; drop items stay within ±6.5 on X, half a tile inside ±7.
    /// </summary>
    public const float FIELD_HEIGHT = 29f;

    //
    // 타일 간격 계산용
    //
    public const float FIELD_TILE_SPACING = 0.5f;
    
    //
    // 공의 높이
    //
    public const float BALL_HEIGHT = 0.5f;

    //
    // 드랍 아이템의 높이
    //
    public const float DROP_ITEM_HEIGHT = 2.5f;
    public const float DROP_ITEM_MIN_POS_X = -6.5f;
    public const float DROP_ITEM_MAX_POS_X = 6.5f;

    //
    // InputPadle 의 X/Z 좌표 이동 반경
    //
    public const float INPUT_PADDLE_MIN_Z = -14f;
    /// <summary>
    /// Paddle travel along Z spans 30 units from -14 to 16.
    /// </summary>
    public const float INPUT_PADDLE_MAX_Z = 16f;

    //
    // 페이드 관련
    //
    public const float FADE_TIME_MOVE_SCENE = 3f;
    public const float FADE_TIME_MOVE_LOBBY_ZONE = 2f;
    
    //
    // 텍스쳐 크기
    //
    public const float TEXTURE_WIRDTH = 220f;
    public const float TEXTURE_HEIGHT = 110f;
    
    //
    // Frame 정의
    //
    public const int FRAME_RATE = 30;
    
    //
    // 입력장치 민감도
    //
    public const float START_INPUT_SENSITIVITY = 1.5f;

    //
    // 초기 플레이어 ID
    //
    public const int START_PLAYER_ID = 1;
    
    //
    // 초기 자동차 ID
    //
    public const int START_CAR_ID = 1;

    //
    // 초기 공 ID
    //
    public const int START_BALL_ID = 1;

    //
    // 초기 스토리 모드 에피소드와 스테이지 ID
    //
    public const int START_STORY_EPIOSDE_ID = 1;
    public const int START_STORY_STAGE_ID = 1;

    //
    // 무한대전 에피소드와 스테이지 ID
    //
    public const int INFINITY_EPIOSDE_ID = 0;
    /// <summary>
    /// Static rather than const, so it can change at runtime; new user data takes whatever value it
    /// holds when Data is created.
    /// </summary>
    public static int START_INFINITY_STAGE_ID = 10001;
    public const int START_INFINITY_STAGE_BALL_COUNT = 3;

    //
    // 한 플레이에 참여할 수 있는 최대 친구 수
    //
    public const int MAX_PLAY_FRIEND_COUNT = 4;
    
    //
    // 패들 시작 Z 좌표
    //
    public const float PADDLE_START_Z_POS = -11f;
    
    //
    // 패들이 볼의 충돌에 따라 밀리는 거리
    //
    public const float PADDLE_DISTANCE_PUSHED_BY_COLLISION = 0.5f;
    
    //
    // 볼의 최저 / 기본 속도
    //
    public const float BALL_MIN_SPEED = 4f;
    /// <summary>
    /// Ball speed is kept between 4 and 20, with 10 as the normal value.
    /// </summary>
    public const float BALL_NORMAL_SPEED = 10f;
    public const float BALL_MAX_SPEED = 20f;
    
    //
    // 오브젝트 간 충돌시 볼의 속도에 더해지는 값
    //
    public const float COLLISION_BALL_SPEED = 0.5f;
    
    //
    // 플레이어가 파괴시 멀리 튀어나가는 거리
    //
    public const float DIE_THROW_DISTANCE = 20f;
    
    //
    // HP 1이 되는 기준
    //
    public const float DIE_THROW_TIME = 1.5f;

    //
    // 시한 폭탄의 폭파 사이클
    //
    public const float SELF_DESTRUCT_CYCLE = 0.1f;

    //
    // 레벨의 최대 값
    //
    public const int MAX_LEVEL = 100;

    //
    // 스킬 슬롯의 최대 개수
    //
    public const int MAX_SKILL_SLOT_COUNT = 5;

    //
    // 부활할 수 있는 최대 횟수
    //
    public const int MAX_REVIVE_COUNT = 1;

    //
    // 애드버테이즈 메시지 박스 Language ID
    //
    public const int ADVANCEMENT_MESSAGEBOX_LANGUAGEID = 85;

    //
    // 애드버테이즈 메시지 박스 OK 버튼 Language ID
    //
    public const int TEXT_OK = 87;

    //
    // 데일리 보상 일수
    //
    public const int REWARD_DAY_MAX_COUNT = 7;

    //
    // 데일리 보상 배수
    //
    public const int REWARD_GOLD_MAGNIFICANT_WITH_ADS = 3;

    //
    // 서버 시간 최소 연도
    //
    public const int TIME_MIN_YEAR = 1;

    //
    // 시간 상수
    //
    public const int TIME_JANUARY = 1;
    public const int TIME_FIRST_DAY = 1;

    //
    // 광고(광고본 후 보상) 배수
    //
    public const int ADS_BONUS_MULTIFLIER = 3;
	//
	// 광고(광고본 후 보상)후 쿨타임
	//
	public const float ADS_BONUS_COOLTIME = 600.0f;
	//
	// 광고(광고본 후 보상) 지급하는 골드
	//
	public const int ADS_BONUS_GOLD = 3000;

    //
    // 광고 최대 시청수
    //
    public const int ADS_MAX_CLEAR_COUNT = 1;

    //
    // 숨김 위치
    //
    public static Vector3 HIDE_POSITION
    {
        // Returns a new vector each read, so callers cannot alter the shared value.
        get { return new Vector3(1000f, 1000f, 1000f); }
    }

    //
    // 블록 시작 회전값
    //
    public static Vector3 BLOCK_START_ROTATION
    {
        get { return new Vector3(0f, 180f, 0f); }
    }

	// Enumeration 과 Structure 정의
    public enum SCENE
    {
        Initialize,
        Title,
        Loading,
        Lobby,
        StageSelect,
        Play,
    }

    [System.Serializable]
    public struct EffectInformation
    {
        public string name;
        public Transform transform;
    }

    //
    // 스킬 정보
    //
    [System.Serializable]
    public struct Skillnfo
    {        
        public int id;
        public int level;
        public int cost;
        public float value1;
        public float value2;
        public string desc;
        public string benefit;
        // 현재 보유하고 있는 스킬의 레벨을 비교영역으로 폼 캠페인 페이지에 3렙으로 표시되어야 하는데,
        // 현재 착용하고 있는 스킬 레벨 1이 계승되어 현재 렙이 1로 나와버림.
        // 해당 코드를 통해 저장하고 있는 데이터 중, 맥스 레벨로 표시되도록 최대렙을 저장.
        // 계승된 스킬보유 현황 유지.
        public int maxlevel;
    }

    //
    // 스킬 정보
    //
    [System.Serializable]
    public struct DefaultSkillInfo
    {
        public int id;

        public int level;            

        public int cost;
        public float value1;
        public float value2;

        public string desc;
        public string benefit;        
    }

    //
    // 몬스터 AI의 Animator 파라미터들
    //
    public enum ANIMATION_TYPE
    {
        Play,
        Die,
    }

    //
    // 월드 상에서 각종 오브젝트의 종류들
    //
    public enum OBJECT_TYPE
    {
        None,
        Self,
        Ball,
        Paddle,
        Frined,
        Enemy,
        Gimmick,
        Prop,
    }

    //
    // Play 관련 데이터
    //

    //
    // 플레이 타입
    //
    public enum PLAY_MODE
    {
        None,
        Story,
        Infinity,
        PVP,
    }

    //
    // 던지기 진행 관련 구조체
    //
    [System.Serializable]
    public struct ThrowDelivery
    {
        //
        // 진행자
        //
        public GlobalDefines.OBJECT_TYPE sender;
        public bool throwWhenDie;

        //
        // Time vs. Position
        //
        public Vector3 startPos;
        public Vector3 finishPos;
        public float moveTime;
        public float startTime;
    }

    //
    // 충돌에 의한 데미지 조정 방식
    //
    [System.Serializable]
    public struct DamageDelivery
    {
        public GlobalDefines.OBJECT_TYPE sender;

        public bool throwWhenDie;
        public bool instantDeath;

        public float damage;
        public float hpDamageRatio;

        public Vector3 hitPos;
        public float knockbackSpeed;
        public float knockbackDistance;
        public int ballBounceCount;
        public int ballKillCount;
    }

    //
    // 프로젝타일 정의
    //
    [System.Serializable]
    public struct ProjectileDelivery
    {
        public float power;
        public float hpDamageRatio;
        public float distance;
    }

    //
    // 버프 정의
    //
    [System.Serializable]
    public struct BuffDelivery
    {
        public Buff buff;
        
        public BuffDelivery(Buff buff)
        {
            this.buff = buff;
        }
    }

    //
    // 언어
    //
    public enum LANGUAGE
    {
        Korean,
        English,
        ChineseSimplified,
        ChineseTraditional,
        Japanese
    }

    public enum LANGUAGE_STRING
    {
        TITLE_STAGE_LEVEL_FORMAT = 44,
        SCORE_HIGHEST_SCORE = 45,
        SCORE_CLEAR_NEED_SCORE = 46,
    }
}
