/*
 * Runs one play session of a ball-and-paddle stage as a chain of states. LOADING gathers tables,
 * user data, the stage, car, player, balls and sounds. INITALIZE_DATA places them in the scene,
 * READY counts in, and PLAY runs until ClearStage or GameOver is called. The session then moves to
 * a continue or finish menu, which saves progress. Each state's work lives in methods named after
 * its STATE value, which nothing in this class calls directly; the flow is driven by assigning
 * CurrentState. Shared fields such as _totalGold, _stageLevel, _clearCondition and _currPaddle
 * carry data between states, and Pause and SetSlowMode together own Time.timeScale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Pritavel.TapjoyEvent;
using Pritavel.SocialUtility;


/// <summary>
/// Scene-level controller that other play objects reach through Instance to report events (ball,
/// car, player or block destroyed) and to query state, gold and paddle.
/// </summary>
public class PlayManager : StateMachines
{
	/// <summary>
	/// End states are CLEAR_STAGE, GAME_OVER, CONTINUE_MENU and FINISH_MENU, as tested by
	/// IsEndGame; CurrentState is cast to this enum wherever it is read.
	/// </summary>
	public enum STATE
	{
		NONE,
		LOADING,
		INITALIZE_DATA,
		READY,
		PLAY,
		CLEAR_STAGE,
		GAME_OVER,
		CONTINUE_MENU,
		FINISH_MENU,
	}

	#region EVENT
	public delegate void ChangePlayStateHandler(STATE _state);
	/// <summary>
	/// Raised at the start of every EnterState method except LOADING's; it is static, so handlers
	/// can subscribe without a PlayManager reference.
	/// </summary>
	public static event ChangePlayStateHandler OnChangePlayState;

	public delegate void ChangeSlowModeHandler(bool active);
	/// <summary>
	/// Raised by SetSlowMode only when a change is applied; leaving slow mode while paused returns
	/// early without raising it.
	/// </summary>
	public static event ChangeSlowModeHandler OnChangeSlowMode;

	public delegate void ChangeStopActionHandler(bool stopAction);
	/// <summary>
	/// SetStopAction only forwards the flag to this event; this class keeps no copy of it.
	/// </summary>
	public static event ChangeStopActionHandler OnChangeStopAction;
	#endregion

	private static PlayManager		_instance = null;

	/// <summary>
	/// Found lazily with FindObjectOfType and cached; if none exists in the scene it returns null
	/// and searches again on the next access.
	/// </summary>
	public static PlayManager Instance
	{
		get
		{
			if( null == _instance )
			{
				_instance = FindObjectOfType( typeof(PlayManager) ) as PlayManager;

				if( null == _instance )
				{
					return null;
				}
			}

			return _instance;
		}
	}

	/// <summary>
	/// Object that balls stick to and follow. It starts as _car in INITALIZE_DATA and switches to
	/// _player in CarDestoryed.
	/// </summary>
	private Paddle _currPaddle;
	/// <summary>
	/// Written only by Pause; CheckTimeLimit reads it to hold the countdown.
	/// </summary>
	private bool _pause;
	private bool _isSlowMode;


	[Header("[Debug]")]
	[SerializeField] int _totalGold;
	/// <summary>
	/// Reset to 0 when PLAY is entered and grown by CommonState_Update with scaled delta time, so
	/// it stays still while timeScale is 0.
	/// </summary>
	[SerializeField] float _playDeltaTime;

	[SerializeField] int _carSkillID;
	[SerializeField] int _playerSkillID;

	private CameraShaker _camShaker;
	/// <summary>
	/// Obtained from Stage during loading; BlockDestroyed decrements its target counts in place, so
	/// it holds this session's remaining goals.
	/// </summary>
	private Stage.ClearCondition _clearCondition;
	/// <summary>
	/// Handle to the running countdown, kept so PLAY re-entry and GAME_OVER can stop it.
	/// </summary>
	private IEnumerator _checkTimeLimitInst;
	private Car _car;
	private Player _player;
	[SerializeField] string _bgmName = string.Empty;


	#region Properties
	public bool IsSlowMode
	{
		// The setter goes through SetSlowMode, so assigning it also changes timeScale and UI touch
		// handling and raises OnChangeSlowMode.
		set { SetSlowMode( value ); }
		get { return _isSlowMode; }
	}

	public bool IsPlayState
	{
		get { return ( STATE.PLAY == (STATE)CurrentState );  }
	}

	public bool IsEndGame
	{
		get
		{
			if( STATE.CLEAR_STAGE == (STATE)CurrentState ||
				STATE.GAME_OVER == (STATE)CurrentState ||
				STATE.CONTINUE_MENU == (STATE)CurrentState ||
				STATE.FINISH_MENU == (STATE)CurrentState )
				return true;

			return false;
		}
	}

	public float PlayDeltaTime { get { return _playDeltaTime; } }
	public int StageLevel { get { return _stageLevel; } }
	public int BallLevel { get { return _ballLevel; } }
	public int PlayerID { get { return _playerID; } }
	public int PlayerSkillID { get { return _playerSkillID; } }
	public int SkillSlotCount { get { return _skillSlotCount; } }
	public int StageID { get { return _stageID; } }
	/// <summary>
	/// Remaining seconds of a TimeOut stage, written only by CheckTimeLimit.
	/// </summary>
	public float TimeLimit { get; protected set; }

	#endregion

	[Header("[Settings]")]
	public float			readyDuration = 1.0f;
	/// <summary>
	/// Applied both when slow mode turns on and when unpausing while slow mode is still active.
	/// </summary>
	public float			selectSkillModeTimeScale = 0.1f;
	public float			ballNormalSpeed = 10.0f;
	public Camera			testCamera;
	public SoundOnPlay		sfxOnPlay;
    /// <summary>
    /// Language ids passed to ShowMessageBox by SaveData for the advancement and final-stage
    /// messages.
    /// </summary>
    public int ADVANCEMENT_MESSAGEBOX_LANGUAGEID = 80;
    public int FINAL_STAGE_CLEAR_MESSAGEBOX_LANGUAGEID = 92;

	[Header("[Test Play]")]
	[SerializeField] int _stageID = 1;
	[SerializeField] int _stageLevel = 1;
	[SerializeField] int _ballLevel = 1;
	[SerializeField] int _carID = 1;
	[SerializeField] int _carLevel = 1;
	[SerializeField] int _playerID = 1;
	[SerializeField] int _playerLevel = 1;
	[SerializeField] int _playerSkillLevel = 1;
	[SerializeField] int _startBallCount = 1;
	[SerializeField] int _skillSlotCount = 1;
	private int _defenderLevel = 1;
	/// <summary>
	/// Four slots. LOADING fills one slot per selected friend id by index, so the selection must
	/// hold at most four ids.
	/// </summary>
	private FriendDataManager.Data[] _friends = new FriendDataManager.Data[4];
    

	[Serializable]
	public class SoundOnPlay
	{
		public string clickUI;
	}

    /// <summary>
    /// Set by SaveData only when Infinity mode grants an advancement reward, otherwise left at 0;
    /// FINISH_MENU calls SaveData before DisplayFinishMenu so the value is current when shown.
    /// </summary>
    int rewardAmount = 0;

	#region FUNCTIONS
	/// <summary>
	/// _pause is cleared before IsSlowMode is set, because SetSlowMode(false) returns early while
	/// paused and would then leave timeScale and input untouched.
	/// </summary>
	protected override void OnAwake()
	{
		// Call parent.
		base.OnAwake();

		_pause				= false;
		_totalGold			= 0;
		_currPaddle			= null;
		IsSlowMode			= false;
		CurrentState		= STATE.NONE;
	}

	/// <summary>
	/// On mobile, going to the background during play triggers the UI pause button so the pause
	/// menu opens; this is skipped when the game is already paused.
	/// </summary>
	void OnApplicationPause( bool pause )
	{
		if( true == UtilDevice.IsMobileDevice() )
		{
			if( true == pause )
			{
				if( true == IsPlayState
					&& false == IsPause() )
				{
					Singleton<UIPlay>.Instance.OnClickPause();
				}
			}
		}
	}

	void OnApplicationQuit()
	{
	}

	/// <summary>
	/// An empty BGM name skips loading and leaves _bgmName as it was; READY later plays whatever
	/// _bgmName holds.
	/// </summary>
	IEnumerator LoadSounds( string bgmName )
	{
		// BGM
		if( bgmName != string.Empty )
		{
			_bgmName = bgmName;
			yield return StartCoroutine( SoundManager.Instance.LoadBGMAudioClip( _bgmName ) );
		}

		if( sfxOnPlay.clickUI != string.Empty )
			yield return StartCoroutine( SoundManager.Instance.LoadSFXAudioClip( sfxOnPlay.clickUI ) );
	}

	/// <summary>
	/// Returns at once if any TableManager already exists. Otherwise it instantiates the named
	/// prefab from the Tables resources folder and waits for its tables to load.
	/// </summary>
	IEnumerator LoadTables( string assetName )
	{
		TableManager tableManager = FindObjectOfType<TableManager>();

		if( null != tableManager )
		{
			yield break;
		}

		string path = UtilFunctions.GetResourcesPath("Tables");

		var prefab = Resources.Load( path + assetName ) as GameObject;

		if( null == prefab )
		{
			Debug.LogError("Can't find asset: TableManager");

			yield break;
		}

		Instantiate( prefab );

		yield return StartCoroutine( Singleton<TableManager>.Instance.LoadTables() );
	}

	/// <summary>
	/// Resources path is the Cars folder plus assetName. A missing prefab or Car component logs an
	/// error and ends the coroutine early.
	/// </summary>
	IEnumerator LoadCar( string assetName )
	{
		string path = UtilFunctions.GetResourcesPath("Cars");

		var prefab = Resources.Load( path + assetName ) as GameObject;

		if( null == prefab )
		{
			Debug.LogError("Can't find asset: " + assetName);

			yield break;
		}

		var go = Instantiate( prefab ) as GameObject;
		_car = go.GetComponent< Car >();

		if( null == _car )
		{
			Debug.LogError("Can't find Car component: " + assetName);

			yield break;
		}

		yield return StartCoroutine( _car.LoadStuffs() );
	}

	/// <summary>
	/// Same pattern as LoadCar, using the Players folder and the Player component.
	/// </summary>
	IEnumerator LoadPlayer( string assetName )
	{
		string path = UtilFunctions.GetResourcesPath("Players");

		var prefab = Resources.Load( path + assetName ) as GameObject;

		if( null == prefab )
		{
			Debug.LogError("Can't find asset: " + assetName);

			yield break;
		}

		var go = Instantiate( prefab ) as GameObject;
		_player = go.GetComponent< Player >();

		if( null == _player )
		{
			Debug.LogError("Can't find Player component: " + assetName);

			yield break;
		}

		yield return StartCoroutine( _player.LoadStuffs() );
	}

	/// <summary>
	/// The order matters. Tables load before any table lookup. The car loads before the player
	/// because Player.Init takes the car's transform. The player loads before the ball because the
	/// ball id comes from the player row. A missing stage, car, player or ball row logs an error
	/// and ends the coroutine, so the state never advances to INITALIZE_DATA.
	/// </summary>
	IEnumerator LOADING_EnterState()
	{
		yield return StartCoroutine( Singleton<PlayUIManager>.Instance.LoadLoadingScreen() );

		// table
		GameObject go = GameObject.Find("TableManager");
		// Looks up the object by name here, while LoadTables itself also checks by type.
		if( null == go )
			yield return StartCoroutine( LoadTables("TableManager") );

		GlobalData.LoadAllData();

		_stageID = GlobalData.stageID;



		UserDataManager.Data userData = UserDataManager.GetData();
		_ballLevel = userData.ballLevel;
		_playerLevel = userData.playerLevel;
		_carID = userData.selectedCarID;
		_carLevel = userData.carLevel;
		_playerID = userData.selectedPlayerID;
		_defenderLevel = userData.defenderLevel;
		_skillSlotCount = userData.skillSlotCount;
		for( int i = 0; i < userData.selectedFriendIDs.Length; ++i )
		{
			_friends[i] = FriendDataManager.GetData( userData.selectedFriendIDs[i] );
		}

		yield return StartCoroutine( Singleton<PlayUIManager>.Instance.LoadUIs() );

		yield return StartCoroutine( ScoreController.Instance.LoadScoreUIs() );


		// load stage
		TableStage.DataStage tbStage = TableStage.Instance.GetDataByID( _stageID );
		if( null == tbStage )
		{
			Debug.LogError("Can't find stage table id: " + _stageID );

			yield break;
		}

		yield return StartCoroutine( SingletonGameObject<Stage>.Instance.LoadStage( tbStage ) );

		// This condition object is the one later mutated by BlockDestroyed and read by
		// PLAY_EnterState.
		_clearCondition = SingletonGameObject<Stage>.Instance.GetClearCondition( tbStage.clearType, tbStage.clearCondition );

		yield return StartCoroutine( SingletonGameObject<BlockManager>.Instance.PreloadBlocks() );
		yield return StartCoroutine( SingletonGameObject<BlockManager>.Instance.PreloadBlocks() );

		// Taken from the loaded stage; a continued play replaces it in INITALIZE_DATA.
		_stageLevel = SingletonGameObject<Stage>.Instance.StageLevel;

		// load car
		TableCar.Data tbCar = TableCar.Instance.GetDataByID( _carID );
		if( null == tbCar )
		{
			Debug.LogError("Can't find car table id: " + _carID );

			yield break;
		}

		yield return StartCoroutine( LoadCar( tbCar.name ) );

		_car.Init( _carLevel, tbCar );
		_carSkillID = tbCar.skillID;

		yield return StartCoroutine( _car.LoadSkill( _carSkillID, _carLevel ) );

		// load player
		TablePlayer.Data tbPlayer = TablePlayer.Instance.GetDataByID( _playerID );
		if( null == tbPlayer )
		{
			Debug.LogError("Can't find player table id: " + _playerID );

			yield break;
		}

		yield return StartCoroutine( LoadPlayer( tbPlayer.playName ) );

		_player.Init( _playerLevel, tbPlayer, _car.GetTransform() );
		_playerSkillID = tbPlayer.skillID;
		// The skill level comes from saved skill data, not from _playerLevel.
		_playerSkillLevel = SkillDataManager.GetData( _playerSkillID ).level;

		yield return StartCoroutine( _player.LoadSkill( _playerSkillID, _playerSkillLevel ) );

		if( GlobalDefines.PLAY_MODE.Story == GlobalData.playMode )
		{
			yield return StartCoroutine( SingletonGameObject<FriendManager>.Instance.LoadFriends( _friends ) );

			yield return StartCoroutine( SingletonGameObject<DefenderManager>.Instance.LoadDefenders( _defenderLevel ) );
		}

		// load ball
		TableBall.Data tbBall = TableBall.Instance.GetDataByID( tbPlayer.ballID );
		if( null == tbBall )
		{
			Debug.LogError("Can't find ball table id: " + tbPlayer.ballID );

			yield break;
		}

        // Infinity mode starts with three balls and every other mode with one. LoadBalls runs once
        // per starting ball with the same single id, and INITALIZE_DATA then takes that many
        // inactive balls; in Infinity that means three calls and three balls on the paddle.
        int[] ballIDs = new int[] { tbPlayer.ballID };
		_startBallCount = 1;
		if( GlobalData.playMode != GlobalDefines.PLAY_MODE.Infinity )
		{
			_startBallCount = 1;
		}
		else
		{
			_startBallCount = 3;
		}

		for( int i = 0; i < _startBallCount; ++i )
		{
			yield return StartCoroutine( SingletonGameObject<BallManager>.Instance.LoadBalls( ballIDs, 0 ) );
		}

		yield return StartCoroutine( SingletonGameObject<DropItemManager>.Instance.LoadItems() );

		yield return StartCoroutine( SingletonGameObject<SkillManager>.Instance.LoadSkills() );

		yield return StartCoroutine( LoadSounds( tbStage.bgmName ) );

		CurrentState = STATE.INITALIZE_DATA;
	}

	/// <summary>
	/// The map scene named in the stage row is made the active scene. A CameraShaker is added to
	/// the main camera for ShakeCamera. The state then moves to READY before ChangeUIPosition runs.
	/// </summary>
	private IEnumerator INITALIZE_DATA_EnterState()
	{
		if( null != OnChangePlayState )
			OnChangePlayState( (STATE)CurrentState );

		TableStage.DataStage currentStageTableData = GetCurrentStageTableData();

        var scene           = UnityEngine.SceneManagement.SceneManager.GetSceneByName( currentStageTableData.mapSceneName );
        UnityEngine.SceneManagement.SceneManager.SetActiveScene( scene );

        if ( null != testCamera )
            testCamera.enabled = false;

        AstarPath.active.logPathResults = Pathfinding.PathLog.None;

		SoundManager.Instance.SetCameraTrasnform( Camera.main.transform );

		var shaker = Camera.main.gameObject.AddComponent<CameraShaker>();
		_camShaker = Camera.main.GetComponent<CameraShaker>();


		// Starts the top menu with zero session gold, the saved user gold, zero, and the stage's
		// advancement score.
		Singleton<UIPlay>.Instance.InitTopMenu( 0, UserDataManager.GetData().gold, 0, currentStageTableData.advancementScore );

		// Runs after InitTopMenu so the restored gold and score from a continued play replace the
		// fresh values; the saved skill slots are registered again as well.
		if( true == GlobalData.continueData.IsContinuePlay() )
		{
			ContinueData.Play playData = GlobalData.continueData.GetPlayData();
			SetGold( playData.gold );
			ScoreController.Instance.SetScore( playData.score );
			_stageLevel = playData.stageLevel;

			Singleton<UIPlay>.Instance.PreregisterSkills( GlobalData.continueData.GetSkillSlotDataList() );
		}

		_currPaddle = _car;

		_car.StartOperation();

		// A car that displays its player shows it driving; otherwise the player is hidden until
		// the car is destroyed.
		if( true == _car.IsDisplayPlayer() )
		{
			_player.StartOperation( Player.STATE.DRIVE );
		}
		else
		{
			_player.StartOperation( Player.STATE.HIDE );
		}


		for( int i = 0; i < _startBallCount; ++i )
		{
			// Each starting ball is held in STICKY_HOLD at the paddle's ball position and attached
			// to the paddle transform.
			Ball ball = SingletonGameObject<BallManager>.Instance.GetInactiveBall( _player.GetBallID() );
			ball.StartOperation( _ballLevel, Ball.STATE.STICKY_HOLD, _currPaddle.GetBallPosition() );
			ball.SetStickyHold( _currPaddle.GetTransform(), _currPaddle.GetBallPosition() );
		}


		if( GlobalDefines.PLAY_MODE.Story == GlobalData.playMode )
		{
			SingletonGameObject<FriendManager>.Instance.StartOperationFriends();
			SingletonGameObject<DefenderManager>.Instance.StartOperationDefenders();
		}

		Singleton<UILoading>.Instance.HideUI();


		if( null != TapjoyEvent.Instance )
		{
			TapjoyEvent.Instance.TrackGamePlayAnyStart( currentStageTableData.difficulty );

			// The WorldStart funnel is sent only when CheckFunnelEventValid is false, and it is
			// then marked, so later sessions at the same difficulty skip it.
			if( false == FunnelDataManager.CheckFunnelEventValid( currentStageTableData.difficulty, TapjoyEvent.FunnelType.WorldStart ) )
			{
				TapjoyEvent.Instance.TrackFunnel( currentStageTableData.difficulty, TapjoyEvent.FunnelType.WorldStart );
				FunnelDataManager.SetWorldFunnelData( true, currentStageTableData.difficulty, TapjoyEvent.FunnelType.WorldStart );
			}
		}

		CurrentState = STATE.READY;

		Singleton<UIPlay>.Instance.ChangeUIPosition();

		yield break;
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so a pause during the ready message stretches this wait.
	/// ReadyGame can also enter this state directly.
	/// </summary>
	private IEnumerator READY_EnterState()
	{
		if( null != OnChangePlayState )
			OnChangePlayState( (STATE)CurrentState );

		// play bgm
		SoundManager.Instance.PlayBGM( _bgmName, true );

		Singleton<UIPlay>.Instance.PlayMessage( UIPlay.MESSAGE_TYPE.READY, false );

		yield return new WaitForSeconds( readyDuration );

		CurrentState = STATE.PLAY;
	}

	private void READY_Update()
	{
		CommonState_Update();
	}


	/// <summary>
	/// Resets the play timer, enables the pause menu and starts scoring. For TimeOut stages any
	/// earlier countdown is stopped first, so re-entering PLAY never runs two countdowns.
	/// </summary>
	private IEnumerator PLAY_EnterState()
	{
		if( null != OnChangePlayState )
			OnChangePlayState( (STATE)CurrentState );


		_playDeltaTime = 0.0f;


		Singleton<UIPlay>.Instance.PlayMessage( UIPlay.MESSAGE_TYPE.GO, false );

		Singleton<UIPlay>.Instance.CanOpenPauseMenu();


		ScoreController.Instance.StartOperation();

		if( _clearCondition.type == Stage.CLEAR_TYPE.TimeOut )
		{
			if( null != _checkTimeLimitInst )
			{
				StopCoroutine( _checkTimeLimitInst );
				_checkTimeLimitInst = null;
			}

			_checkTimeLimitInst = CheckTimeLimit( _clearCondition.timeLimit );
			StartCoroutine( _checkTimeLimitInst );
		}

		yield break;
	}

	private void PLAY_Update()
	{
		CommonState_Update();
	}


	/// <summary>
	/// Slow mode is turned off and scoring stops before listeners are told. Remaining enemy blocks
	/// self-destruct before the clear message, and the finish menu follows. The countdown is not
	/// stopped here, since its own expiry is one of the paths that calls ClearStage.
	/// </summary>
	private IEnumerator CLEAR_STAGE_EnterState()
	{
		IsSlowMode = false;
		ScoreController.Instance.FinishOperation();

		if( null != OnChangePlayState )
			OnChangePlayState( (STATE)CurrentState );

		yield return StartCoroutine( SingletonGameObject<BlockManager>.Instance.SelfDestructEnemyBlocks() );

		Singleton<UIPlay>.Instance.PlayMessage( UIPlay.MESSAGE_TYPE.CLEAR, false );

		CurrentState = STATE.FINISH_MENU;
	}

	private void CLEAR_STAGE_Update()
	{
		CommonState_Update();
	}

	/// <summary>
	/// The countdown is stopped first so it cannot call ClearStage after the game is over. The
	/// message depends on whether this run is already a continuation. After three scaled seconds
	/// the state is CONTINUE_MENU if a revive is available, otherwise FINISH_MENU.
	/// </summary>
	private IEnumerator GAME_OVER_EnterState()
	{
		if( null != _checkTimeLimitInst )
		{
			StopCoroutine( _checkTimeLimitInst );
			_checkTimeLimitInst = null;
		}

		IsSlowMode = false;
		ScoreController.Instance.FinishOperation();
		SoundManager.Instance.StopBGM();

		if( null != OnChangePlayState )
			OnChangePlayState( (STATE)CurrentState );

		if( true == GlobalData.continueData.IsContinuePlay() )
		{
			Singleton<UIPlay>.Instance.PlayMessage( UIPlay.MESSAGE_TYPE.GAME_OVER_IS_CONTINUE, false );
		}
		else
		{
			Singleton<UIPlay>.Instance.PlayMessage( UIPlay.MESSAGE_TYPE.GAME_OVER_NOT_CONTINUE, false );
		}

		yield return new WaitForSeconds(3.0f);

		if( true == GlobalData.continueData.IsRevivable() )
		{
			CurrentState = STATE.CONTINUE_MENU;
		}
		else
		{
			CurrentState = STATE.FINISH_MENU;
		}
	}

	private void GAME_OVER_Update()
	{
		CommonState_Update();
	}


	/// <summary>
	/// A nextStageID of 0 means there is no next stage, so null is passed to the continue menu.
	/// </summary>
	private IEnumerator CONTINUE_MENU_EnterState()
	{
		if( null != OnChangePlayState )
			OnChangePlayState( (STATE)CurrentState );

		TableStage.DataStage tbStage = GetCurrentStageTableData();

		if( null != TapjoyEvent.Instance )
		{
			TapjoyEvent.Instance.TrackGamePlayAnyFinish( tbStage.difficulty );

			if( false == FunnelDataManager.CheckFunnelEventValid( tbStage.difficulty, TapjoyEvent.FunnelType.WorldFinish ) )
			{
				TapjoyEvent.Instance.TrackFunnel( tbStage.difficulty, TapjoyEvent.FunnelType.WorldFinish );
				FunnelDataManager.SetWorldFunnelData( true, tbStage.difficulty, TapjoyEvent.FunnelType.WorldFinish );
			}
		}

		TableStage.DataStage nextTableStage = null;
		if( tbStage.nextStageID > 0 )
		{
			nextTableStage = TableStage.Instance.GetDataByID( tbStage.nextStageID );
		}

		Singleton<UIPlay>.Instance.DisplayContinueMenu( _totalGold, tbStage, nextTableStage );

		yield break;
	}

	private void CONTINUE_MENU_Update()
	{
		CommonState_Update();
	}


	/// <summary>
	/// Reached from CLEAR_STAGE, GAME_OVER or FinishMenu, and SaveData runs each time it is
	/// entered. Placements are shown only for difficulties 1 and 2.
	/// </summary>
	private IEnumerator FINISH_MENU_EnterState()
	{
		if( null != OnChangePlayState )
			OnChangePlayState( (STATE)CurrentState );

		TableStage.DataStage tbStage = GetCurrentStageTableData();

		if( null != TapjoyEvent.Instance )
		{
			TapjoyEvent.Instance.TrackGamePlayAnyComplete( tbStage.difficulty, _totalGold, ScoreController.Instance.Score );

			if( false == FunnelDataManager.CheckFunnelEventValid( tbStage.difficulty, TapjoyEvent.FunnelType.WorldComplete ) )
			{
				TapjoyEvent.Instance.TrackFunnel( tbStage.difficulty, TapjoyEvent.FunnelType.WorldComplete );
				FunnelDataManager.SetWorldFunnelData( true, tbStage.difficulty, TapjoyEvent.FunnelType.WorldComplete );
			}

			if( 1 == tbStage.difficulty )
			{
				TapjoyEvent.Instance.ShowPlacement( TapjoyEvent.PlacementName.CompleteW01 );
			}
			else if( 2 == tbStage.difficulty )
			{
				TapjoyEvent.Instance.ShowPlacement( TapjoyEvent.PlacementName.CompleteW02 );
			}
		}
        TableStage.DataStage nextTableStage = null;
        if ( tbStage.nextStageID > 0 )
        {
            nextTableStage = TableStage.Instance.GetDataByID( tbStage.nextStageID );
        }

        SaveData( GlobalData.playMode );
		Singleton<UIPlay>.Instance.DisplayFinishMenu( _totalGold, rewardAmount, tbStage, nextTableStage );


		yield break;
	}

	private void FINISH_MENU_Update()
	{
		CommonState_Update();
	}

	/// <summary>
	/// Shared per-frame step for every state that has an Update method.
	/// </summary>
	private void CommonState_Update()
	{
		_playDeltaTime += Time.deltaTime;
	}

	#region UTILITY
	/// <summary>
	/// Entry point that starts the session by entering LOADING.
	/// </summary>
	public void LoadGame()
	{
		CurrentState = STATE.LOADING;
	}

	public void ReadyGame()
	{
		CurrentState = STATE.READY;
	}

	public STATE GetGameState()
	{
		return (STATE)CurrentState;
	}

	public bool IsPause()
	{
		return _pause;
	}

	/// <summary>
	/// Pausing sets timeScale to 0. Unpausing restores the slow-mode scale if slow mode is still
	/// on, otherwise 1. For example, with slow mode on at 0.1, pause gives 0 and unpause gives 0.1.
	/// </summary>
	public void Pause( bool pause )
	{
		_pause = pause;

		if( true == _pause )
		{
			Time.timeScale = 0.0f;
		}
		else if( true == IsSlowMode )
		{
			Time.timeScale = selectSkillModeTimeScale;
		}
		else
		{
			Time.timeScale = 1.0f;
		}
	}

	/// <summary>
	/// Turning slow mode on always applies and lets touches on UI through. Turning it off while
	/// paused returns before anything changes, so _isSlowMode stays true and Pause(false) later
	/// restores the slow scale.
	/// </summary>
	private void SetSlowMode( bool active )
	{
		if( true == active )
		{
			Singleton<InputController>.Instance.SetIgnoreTouchOnUI( false );

			Time.timeScale = selectSkillModeTimeScale;
		}
		else
		{
			if( true == IsPause() )
			{
				return;
			}

			Singleton<InputController>.Instance.SetIgnoreTouchOnUI( true );

			Time.timeScale = 1.0f;
		}

		_isSlowMode = active;

		if( null != OnChangeSlowMode )
			OnChangeSlowMode( active );
	}

	public void SetStopAction( bool stopAction )
	{
		if( null != OnChangeStopAction )
			OnChangeStopAction( stopAction );
	}

	public void ClearStage()
	{
		CurrentState = STATE.CLEAR_STAGE;
	}

	public void GameOver()
	{
		CurrentState = STATE.GAME_OVER;
	}

	/// <summary>
	/// Always stores the score and calls UnlockNextStage. Only Infinity mode reports to two
	/// leaderboards (the stage difficulty's and the one for difficulty 0) and grants rewards. The
	/// last played stage is saved as the unlocked stage when one was returned in Infinity mode,
	/// otherwise as the current stage.
	/// </summary>
	public void SaveData( GlobalDefines.PLAY_MODE playMode )
	{
		TableStage.DataStage tableStage = TableStage.Instance.GetDataByID( StageID );

		StageDataManager.SetScore( StageID, ScoreController.Instance.Score );

		if( playMode == GlobalDefines.PLAY_MODE.Infinity )
		{
			if( null != MultiPlatformSocial.Instance )
			{
				string leaderboardID = UtilFunctions.GetLeaderboardID( tableStage.difficulty );
				Debug.Log("PlayManager::SaveData() - set leaderboard: " + leaderboardID );
				MultiPlatformSocial.Instance.ReportLeaderboardScore(
					leaderboardID, ScoreController.Instance.Score, null );

				leaderboardID = UtilFunctions.GetLeaderboardID( 0 );
				Debug.Log("PlayManager::SaveData() - set leaderboard: " + leaderboardID );
				MultiPlatformSocial.Instance.ReportLeaderboardScore(
					leaderboardID, ScoreController.Instance.Score, null );
			}
		}

        int nextStageID = StageID;

		int unlockStageID = UnlockNextStage( ScoreController.Instance.Score );
        
		if (playMode == GlobalDefines.PLAY_MODE.Infinity)
        {
            
            if ( unlockStageID > 0 )
			{
				var unlockStage = TableStage.Instance.GetDataByID( unlockStageID );

				UserDataManager.SetHighInfiniteDifficulty( unlockStage.difficulty, false );
                TableStage.DataStage tbStage = TableStage.Instance.GetDataByID(StageID);
                // nextStageID still equals StageID here, so this tests whether the current stage
                // is the last one. The final-stage reward is granted only once, guarded by
                // clearLastStage; other stages grant the advancement reward whenever an unlock is
                // returned.
                if (TableStage.Instance.GetDataByID(nextStageID).nextStageID==0)
                {
                    if (UserDataManager.GetData().clearLastStage==false)
                    {
                        Singleton<UIPlay>.Instance.ShowMessageBox(FINAL_STAGE_CLEAR_MESSAGEBOX_LANGUAGEID, StageID, GlobalDefines.TEXT_OK);
                        SaveIncreaseGold(tbStage.advancementRewardGold);
                        rewardAmount = tbStage.advancementRewardGold;
                        UserDataManager.ClearLastStage();
                    }
                }
                else
                {
                    Singleton<UIPlay>.Instance.ShowMessageBox(ADVANCEMENT_MESSAGEBOX_LANGUAGEID, StageID, GlobalDefines.TEXT_OK);
                    SaveIncreaseGold(tbStage.advancementRewardGold);
					rewardAmount = tbStage.advancementRewardGold;
                }

				GlobalData.stageID = unlockStageID;
                nextStageID = unlockStageID;

                // Unlocks every skill whose unlockDifficulty matches the difficulty of the stage
                // just unlocked.
                foreach ( var data in TableSkill.Instance.dicData )
				{
					var tbSkill = data.Value;

					if( tbSkill.unlockDifficulty != TableStage.Instance.GetDataByID( unlockStageID ).difficulty )
						continue;

					SkillDataManager.AddSkill( tbSkill.id, true);
				}

				if( null != MultiPlatformSocial.Instance )
				{
					string achievementID = UtilFunctions.GetAchievementID( tableStage.difficulty );
					Debug.Log("PlayManager::SaveData() - set achievement: " + achievementID );
					MultiPlatformSocial.Instance.ReportAchievementProgress( achievementID, 1.0f * 100.0f, null );
				}
			}
        }

        UserDataManager.SetLastPlayStage( GlobalData.playMode, nextStageID );
	}

	public void SaveIncreaseGold( int incAmount )
	{
		UserDataManager.IncreaseGold( incAmount );
	}

	/// <summary>
	/// Returns 0 when the stage has no advancement score, when the score is below it, or when
	/// UnlockStage returns false. On the last stage it returns the current id. For example, with
	/// advancementScore 1000, score 1200 and nextStageID 7, it returns 7 if UnlockStage(7, episode)
	/// succeeds.
	/// </summary>
	public int UnlockNextStage( int score )
	{
		TableStage.DataStage tableStage = GetCurrentStageTableData();

		if( tableStage.advancementScore > 0 )
		{
			if( score < tableStage.advancementScore )
			{
				return 0;
			}

			if( tableStage.nextStageID == 0 )
				return tableStage.id;

			if( true == StageDataManager.UnlockStage( tableStage.nextStageID, tableStage.episodeID ) )
			{
				return tableStage.nextStageID;
			}
		}

		return 0;
	}

	/// <summary>
	/// Clears continue data so the next stage starts fresh, then reloads the Play scene, whose
	/// LOADING reads GlobalData.stageID.
	/// </summary>
	public void NextStage()
	{
		int nextStageID = SingletonGameObject<Stage>.Instance.NextStageID;
		GlobalData.stageID = nextStageID;
		GlobalData.continueData.Reset();

		Singleton<PlayScene>.Instance.LoadNextScene( GlobalDefines.SCENE.Play ); 
	}

	/// <summary>
	/// In Infinity mode this waits for the coin-count animation plus one second before reloading
	/// the same stage with cleared continue data.
	/// </summary>
	public IEnumerator RetryStage()
	{
		if( GlobalDefines.PLAY_MODE.Infinity == GlobalData.playMode )
		{
			float calcDuration = Singleton<UIPlay>.Instance.CalculateFinishCoin( _totalGold );
			yield return new WaitForSeconds( calcDuration + 1.0f );
		}

		GlobalData.stageID = StageID;
		GlobalData.continueData.Reset();

		Singleton<PlayScene>.Instance.LoadNextScene( GlobalDefines.SCENE.Play );
	}

	/// <summary>
	/// Saves session gold, score, stage level and skill slots into continueData. After the reload,
	/// INITALIZE_DATA restores them.
	/// </summary>
	public void ContinueStage()
	{
		GlobalData.stageID = StageID;
		GlobalData.continueData.Continue( new ContinueData.Play( _totalGold, ScoreController.Instance.Score, _stageLevel ), Singleton<UIPlay>.Instance.GetContinueSkillSlotData() );

		Singleton<PlayScene>.Instance.LoadNextScene( GlobalDefines.SCENE.Play );
	}

	public void FinishMenu()
	{
		CurrentState = STATE.FINISH_MENU;
	}

	/// <summary>
	/// Waits out the coin-count animation plus one second, then starts the lobby load and records
	/// Play as the previous scene.
	/// </summary>
	public IEnumerator GoToLobbyFromFinishUI()
	{
		float calcDuration = Singleton<UIPlay>.Instance.CalculateFinishCoin( _totalGold );
		yield return new WaitForSeconds( calcDuration + 1.0f );

		GoToLobby();
		Fader.Instance.prevScene = GlobalDefines.SCENE.Play.ToString();
	}

	public void GoToLobby()
	{
		SoundManager.Instance.StopBGM();

		Singleton<PlayScene>.Instance.LoadNextScene( GlobalDefines.SCENE.Lobby );
	}

	/// <summary>
	/// The bool test uses Unity's object conversion, so it is false before INITALIZE_DATA adds the
	/// shaker or after the shaker is destroyed.
	/// </summary>
	public void ShakeCamera( CameraShaker.TYPE type )
	{
		if( true == _camShaker )
			_camShaker.Shake( type );
	}

	/// <summary>
	/// Game over happens only once no active ball remains.
	/// </summary>
	public void BallDestoryed()
	{
		ShakeCamera( CameraShaker.TYPE.SOFT );

		if( false == SingletonGameObject<BallManager>.Instance.IsRemainActiveBall() )
		{
			GameOver();
		}
	}

	/// <summary>
	/// Sticky balls are released so they do not stay attached to the destroyed car. The player then
	/// becomes the paddle and plays its appear state.
	/// </summary>
	public void CarDestoryed()
	{
		SingletonGameObject<BallManager>.Instance.BroadcastMessage("ReleaseSticky", SendMessageOptions.DontRequireReceiver );

		_currPaddle = _player;

		_player.StartOperation( Player.STATE.START_APPEAR );
	}

	public void PlayerDestroyed()
	{
		ShakeCamera( CameraShaker.TYPE.HARD );

		GameOver();
	}

	/// <summary>
	/// Ignored outside PLAY or for other clear types. Only the first matching entry is decremented,
	/// and never below zero. The full scan runs only when a count reaches zero. For example, with
	/// targets A:2 and B:1, destroying B leaves A pending, and the second A then clears the stage.
	/// </summary>
	public void BlockDestroyed( int id )
	{
		if( false == IsPlayState )
			return;

		if( Stage.CLEAR_TYPE.DestroyBlock != _clearCondition.type )
			return;

		bool checkClear = false;
		for( int i = 0; i < _clearCondition.destroyTargets.listBlock.Count; ++i )
		{
			if( _clearCondition.destroyTargets.listBlock[i].id == id )
			{
				if( _clearCondition.destroyTargets.listBlock[i].count > 0 )
				{
					_clearCondition.destroyTargets.listBlock[i].count -= 1;

					if( 0 == _clearCondition.destroyTargets.listBlock[i].count )
					{
						checkClear = true;
					}
				}
				break;
			}
		}

		// 클리어 체크하지 않아도 되는 경우
		if( false == checkClear )
			return;

		// -clearCheck
		for( int i = 0; i < _clearCondition.destroyTargets.listBlock.Count; ++i )
		{
			if( 0 < _clearCondition.destroyTargets.listBlock[i].count )
				return;
		}

		ClearStage();
	}

	/// <summary>
	/// Counts down scaled delta time each frame and skips the decrement while paused, so slow mode
	/// also slows it. Expiry clamps to 0 and clears the stage, then drops the stored handle.
	/// </summary>
	IEnumerator CheckTimeLimit( float timeLimt )
	{
		TimeLimit = timeLimt;

		while( TimeLimit > 0.0f )
		{
			if( false == this._pause )
				TimeLimit -= Time.deltaTime;

			yield return null;
		}

		TimeLimit = 0.0f;

		ClearStage();

		_checkTimeLimitInst = null;
	}
	#endregion

	#region Interface -> Car
	public Paddle GetPaddle()
	{
		return _currPaddle;
	}

	/// <summary>
	/// Forwards to the player only while it is active and enabled.
	/// </summary>
	public void CarShotProjectile()
	{
		if( true == _player.isActiveAndEnabled )
		{
			_player.OnLaunchBullet();
		}
	}

	/// <summary>
	/// Returns false when the player is inactive; otherwise returns the result of Player.PlaySkill.
	/// </summary>
	public bool CarPlayPlayerSkill()
	{
		if( true == _player.isActiveAndEnabled )
		{
			return _player.PlaySkill();
		}

		return false;
	}

	public bool IsPlayerPlaySkillState()
	{
		if( true == _player.isActiveAndEnabled )
		{
			return _player.IsPlaySkillState();
		}

		return false;
	}
	#endregion

	/// <summary>
	/// Capped at 100 with no lower bound; for example, 98 plus 5 gives 100.
	/// </summary>
	public int IncreaseStageLevel( int amount )
	{
		_stageLevel += amount;

		if( 100 <= _stageLevel )
			_stageLevel = 100;

		return _stageLevel;
	}

	/// <summary>
	/// Replaces the session total and sets the UI value at once, unlike EarnGold, which adds to it
	/// and uses the counting display.
	/// </summary>
	public void SetGold( int gold )
	{
		_totalGold = gold;
		Singleton<UIPlay>.Instance.SetGold( _totalGold );
	}

	#region DEMO PLAY
	public void EarnGold( int amount )
	{
		_totalGold += amount;

		Singleton<UIPlay>.Instance.CountGold( _totalGold );
	}

	/// <summary>
	/// Adds the session gold to the saved user gold and returns twice the session amount;
	/// _totalGold itself is unchanged.
	/// </summary>
	public int GetDoubleGold()
	{
		SaveIncreaseGold( _totalGold );

		return _totalGold * 2;
	}

	public void SaveSelectedSensitivity( float Sensitivity )
	{
		PreferencesDataManager.SetSensitivity( Sensitivity );
	}

	public void MuteSound( SoundManager.TYPE type )
	{
		SoundManager.Instance.MuteSound( type );
	}

	public STATE GetCurrentState()
	{
		return (STATE)CurrentState;
	}

	/// <summary>
	/// An empty click-sound name means no sound is played.
	/// </summary>
	public void PlaySfxButtonClick()
	{
		if( sfxOnPlay.clickUI == string.Empty )
			return;

		SoundManager.Instance.PlayOneShot( sfxOnPlay.clickUI );
	}

	/// <summary>
	/// Reads the row from the loaded Stage, so it is valid only after LOADING has loaded the stage.
	/// </summary>
	public TableStage.DataStage GetCurrentStageTableData()
	{
		return SingletonGameObject<Stage>.Instance.GetStageTableData();
	}
	#endregion
}
#endregion
