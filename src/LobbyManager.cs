/*
 * Drives the lobby scene as a state machine: LoadLobby brings in the loading screen, tables, UI,
 * the additive LobbyMap scene, sounds and every player and car model, then restores the saved
 * player selection, and StartLobby enters LOBBY. Opening a window switches CurrentState to a
 * window state whose entry routine turns on that UI and hides the car and player models, and
 * CloseWndShowPlayer shows them again and returns to LOBBY. gamePlayerIDs and currPlayerIndex are
 * shared by loading, player cycling and the UI refresh, and the selection is written to
 * UserDataManager before each SetCurrentPlayer because the car is looked up from the stored car
 * ID.
 */
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Lobby 씬 관리
/// -> 로딩 -> 로비
/// -> UI(스테이지 정보, 상점, 옵션)
/// </summary>
public class LobbyManager : StateMachines
{
    static LobbyManager _instance;
    /// <summary>
    /// Looks for an existing LobbyManager in the scene on first use, or creates a new GameObject
    /// named _LobbyManager carrying one, and caches it for later calls.
    /// </summary>
    public static LobbyManager Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(LobbyManager)) as LobbyManager;
                if (!_instance)
                {
                    var obj = new GameObject();
                    obj.name = "_LobbyManager";
                    _instance = obj.AddComponent(typeof(LobbyManager)) as LobbyManager;
                }
            }
            return _instance;
        }
    }

    #region Enums
    public enum STATE
    {
        NONE,
        LOADING,
        LOBBY,
        PLAY,
        CLEAR_STAGE,
        GAME_OVER,
        MENU,

        SKILLSELECT,
        STAGESELECT,
        SETTING,
        RANKING,
        SHOP,

        REWARD
    }

    public enum UISTAGETEXT
    {
        LEVEL = 44,
        HIGHEST_SCORE = 45,
        ADVANCEMENT_SCORE = 46,
    }
    #endregion

    #region Actions
    public delegate void ChangeLobbyStateHandler(LobbyManager.STATE _state);
    /// <summary>
    /// Raised only from LOBBY_EnterState, with the state just entered; LobbyPlayer subscribes while
    /// enabled to switch its movement on or off.
    /// </summary>
    public static event ChangeLobbyStateHandler OnChangeLobbyState;
    #endregion

    #region UnityInspector
    [Header("[Settings]")]
    public Camera testCamera;
    public Transform carLocation;
    public Transform playerLocation;
    public Transform defenderLocations;
    public string bgmName;
    public string sfxUIClickName;

    [SerializeField]
    [Header("[Debug]")]
    private int[] gamePlayerIDs;
    [SerializeField]
    private int currPlayerIndex = 0;
    [SerializeField]
    private LobbyPlayer player;
    [SerializeField]
    private Car car;
    [SerializeField]
    private int currStageID;

    /// <summary>
    /// Holds the state from before the first of the setting and shop windows opened, so moving
    /// between those two windows does not overwrite it.
    /// </summary>
    [HideInInspector]
    public LobbyManager.STATE prevState = STATE.LOBBY;
    #endregion

    #region UnityCycle
    void Awake()
    {
        CurrentState = STATE.NONE;
    }

    void OnApplicationPause(bool pause)
    {
        if (UtilDevice.IsMobileDevice() && pause)
        {
        }
    }

    void OnApplicationQuit()
    {

    }
    #endregion

    /// <summary>
    /// Each step is awaited in order, and the tables are loaded before the player and car loops
    /// below read TablePlayer and TableCar.
    /// </summary>
    public IEnumerator LoadLobby()
    {
        CurrentState = STATE.LOADING;

        yield return StartCoroutine(LobbyUIManager.Instance.LoadLoadingScreen());

        // Skips loading the tables when a TableManager object already exists.
        var go = GameObject.Find("TableManager");
        if (go == null)
        {
            yield return StartCoroutine(LoadTables("TableManager"));
        }

        GlobalData.LoadAllData();

        yield return StartCoroutine(LobbyUIManager.Instance.LoadUIs());

        yield return StartCoroutine(LoadMapScene("LobbyMap"));

        yield return StartCoroutine(LoadSounds());

        // gamePlayerIDs follows the dictionary's enumeration order, which is also the order
        // NextPlayer and PrevPlayer step through.
        int idx = 0;
        gamePlayerIDs = new int[TablePlayer.Instance.dicData.Count];
        foreach (var data in TablePlayer.Instance.dicData)
        {
            gamePlayerIDs[idx] = data.Key;
            yield return StartCoroutine(LobbyPlayerManager.Instance.LoadPlayer(data.Key, data.Value.lobbyName, playerLocation));
            idx++;
        }

        // Restores the saved selection; if no ID matches, currPlayerIndex keeps its field value, 0
        // unless set otherwise.
        for (int i = 0; i < gamePlayerIDs.Length; i++)
        {
            if (UserDataManager.GetData().selectedPlayerID == gamePlayerIDs[i])
            {
                currPlayerIndex = i;
                break;
            }
        }

        idx = 0;
        foreach (KeyValuePair<int, TableCar.Data> data in TableCar.Instance.dicData)
        {
            yield return StartCoroutine(LobbyCarManager.Instance.LoadCar(data.Key, data.Value.name, carLocation));
            idx++;
        }

        // Stores the selected player and that player's table car so SetCurrentPlayer can fetch the
        // car through ReturnCurrCarID.
        UserDataManager.SetPlayerAndCarID(gamePlayerIDs[currPlayerIndex], TablePlayer.Instance.GetDataByID(gamePlayerIDs[currPlayerIndex]).carID);

        SetCurrentPlayer(gamePlayerIDs[currPlayerIndex]);

        UILobby.Instance.SetButtonInfo(gamePlayerIDs[currPlayerIndex]);

        // At index 0 only the previous button is disabled; otherwise the last index disables only
        // next. Example: with three players and index 2, next is disabled.
        if(currPlayerIndex == 0)
        {
            UILobby.Instance.prevBtnCtrl(false);
        }
		else if(currPlayerIndex == gamePlayerIDs.Length - 1)
		{
            UILobby.Instance.nextBtnCtrl(false);
        }

        // Makes the additively loaded LobbyMap the active scene, which Unity uses for lighting
        // settings and as the default scene for new objects; the test camera is switched off once
        // the map is in place.
        Scene scene = SceneManager.GetSceneByName("LobbyMap");
        SceneManager.SetActiveScene(scene);
        if (testCamera != null)
        {
            testCamera.enabled = false;
        }
    }

    #region LoadFuncs
    /// <summary>
    /// Instantiates the TableManager prefab from the Tables resources path and waits for its tables
    /// to load. A missing prefab is logged and the coroutine ends without tables.
    /// </summary>
    IEnumerator LoadTables(string assetName)
    {
        if (FindObjectOfType<TableManager>() != null) yield break;

        string path = UtilFunctions.GetResourcesPath("Tables");
        GameObject prefab = Resources.Load(path + assetName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("Can't find asset: TableManager");
            yield break;
        }
        GameObject go = Instantiate(prefab) as GameObject;

        yield return StartCoroutine(TableManager.Instance.LoadTables());
    }

    public IEnumerator LoadMapScene(string assetName)
    {
        // Loads additively so scenes already loaded, including this manager's, stay loaded; polls
        // once per frame until the load finishes.
        AsyncOperation async = SceneManager.LoadSceneAsync(assetName, LoadSceneMode.Additive);
        while (!async.isDone)
        {
            yield return null;
        }
    }

    IEnumerator LoadSounds()
    {
        // An empty name in the inspector skips loading that clip.
        if (bgmName != string.Empty)
        {
            yield return StartCoroutine(SoundManager.Instance.LoadBGMAudioClip(bgmName));
        }
        if (sfxUIClickName != string.Empty)
        {
            yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(sfxUIClickName));
        }
    }

    #region States
    /// <summary>
    /// Broadcasts the entered state to subscribers such as LobbyPlayer, shows the lobby UI, starts
    /// filling stage info without waiting for it, and refreshes the money text.
    /// </summary>
    IEnumerator LOBBY_EnterState()
    {
        if (OnChangeLobbyState != null)
        {
            OnChangeLobbyState((STATE)CurrentState);
        }

        LobbyUIManager.Instance.StartLobbyUI();

        StartCoroutine(UIStageSelectPanelInLobby.Instance.SettingStageInfo());

        UIMoneytxt.Instance.SetDataMoneyText();

        yield break;
    }


    /// <summary>
    /// The window states below turn on their UI where one exists and hide the car and player
    /// models, which CloseWndShowPlayer shows again. RANKING hides the models without opening a UI
    /// here, and REWARD opens its UI without hiding them.
    /// </summary>
    IEnumerator SKILLSELECT_EnterState()
    {
        LobbyUIManager.Instance.SkillUIOn();
        LobbyCarManager.Instance.Hide();
        LobbyPlayerManager.Instance.Hide();
        
        yield break;
    }

    IEnumerator STAGESELECT_EnterState()
    {
        LobbyUIManager.Instance.StageUIOn();

        LobbyCarManager.Instance.Hide();
        LobbyPlayerManager.Instance.Hide();
       
        yield break;
    }

    IEnumerator SETTING_EnterState()
    {
        LobbyUIManager.Instance.SettingUIOn();
        LobbyCarManager.Instance.Hide();
        LobbyPlayerManager.Instance.Hide();
        
        yield break;
    }

    IEnumerator RANKING_EnterState()
    {
        LobbyCarManager.Instance.Hide();
        LobbyPlayerManager.Instance.Hide();
        yield break;
    }

    IEnumerator SHOP_EnterState()
    {
        LobbyUIManager.Instance.ShopUIOn();
        LobbyCarManager.Instance.Hide();
        LobbyPlayerManager.Instance.Hide();

        yield break;
    }

    IEnumerator REWARD_EnterState()
    {
        LobbyUIManager.Instance.RewardUIOn();
        yield break;
    }

    #endregion
    #endregion

    #region Functions
    /// <summary>
    /// Resets prevState to LOBBY, starts the music, updates the setting window's sprites when music
    /// is off in preferences, and schedules the daily shop reset.
    /// </summary>
    public void StartLobby()
    {
        CurrentState = STATE.LOBBY;

        prevState = STATE.LOBBY;
        PlayBGM();

        if (PreferencesDataManager.GetData().bgmSoundOn == false)
        {
            UISetting.Instance.SetBGMSprite();
            UISetting.Instance.SetEffectSprite();
        }

        UILobby.Instance.stageNskillBtn(true);
        TimeCheck();
    }

     public void PlayBGM()
    {
        SoundManager.Instance.PlayBGM(bgmName, true);
    }

    public void OpenSkillWnd()
    {
        CurrentState = STATE.SKILLSELECT;
    }

    public void OpenStageUI()
    {
        CurrentState = STATE.STAGESELECT;
    }

    /// <summary>
    /// Example: going from LOBBY to SETTING stores LOBBY, and a following switch from SETTING to
    /// SHOP leaves prevState at LOBBY.
    /// </summary>
    public void OpenSettingUI()
    {
        //세팅 이전의 상태를 보관
        if ((STATE)CurrentState != STATE.SETTING && (STATE)CurrentState != STATE.SHOP)
        {
            prevState = (STATE)CurrentState;
        }
        CurrentState = STATE.SETTING;
    }

    public void OpenRankingUI()
    {
        CurrentState = STATE.RANKING;
    }

    public void OpenShopUI()
    {
        // Same rule as OpenSettingUI with the roles swapped.
        if ((STATE)CurrentState != STATE.SHOP && (STATE)CurrentState != STATE.SETTING)
        {
            prevState = (STATE)CurrentState;
        }
        CurrentState = STATE.SHOP;
    }

    public void OpenRewardUI()
    {
        CurrentState = STATE.REWARD;
    }

    /// <summary>
    /// The managers are shown first, because the selected player is a child of LobbyPlayerManager
    /// and would stay hidden under an inactive parent.
    /// </summary>
    public void CloseWndShowPlayer()
    {
        LobbyCarManager.Instance.Show();
        LobbyPlayerManager.Instance.Show();
        SetCurrentPlayer(gamePlayerIDs[currPlayerIndex]);
        UILobby.Instance.SetButtonInfo(gamePlayerIDs[currPlayerIndex]);
        CurrentState = STATE.LOBBY;
    }

    #endregion

    /// <summary>
    /// STAGE_SELECT loads the stage select scene; any other zone fades the screen over 2 seconds
    /// and waits that long before the coroutine ends.
    /// </summary>
    public IEnumerator EnterLobbyZone(LobbyZone.TYPE type, Vector3 destPosition)
    {
        if (type == LobbyZone.TYPE.STAGE_SELECT)
        {
            LobbyScene.Instance.LoadNextScene(GlobalDefines.SCENE.StageSelect);
        }
        else
        {
            Fader.Instance.FadeIn(2f);

            yield return new WaitForSeconds(2f);
        }
    }

    public void GoToInfinityStageSelect()
    {
        SoundManager.Instance.StopBGM();
        GlobalData.playMode = GlobalDefines.PLAY_MODE.Infinity;
        GlobalData.continueData.Reset();
        LobbyScene.Instance.LoadNextScene(GlobalDefines.SCENE.Play);
    }

    #region Functions - Player

    #region Set Func
    /// <summary>
    /// Deactivates the previously shown player and car before activating the ones for playerID. The
    /// car comes from the stored car ID, so UserDataManager.SetPlayerAndCarID must already hold
    /// this player. The name text is read through currPlayerIndex rather than playerID, so both
    /// must refer to the same player.
    /// </summary>
    void SetCurrentPlayer(int playerID)
    {
        if (player != null) player.FinishOperation();
        if (car != null) car.FinishOperation(true);

        player = LobbyPlayerManager.Instance.GetPlayer(playerID);
        player.StartOperation();

        car = LobbyCarManager.Instance.GetCar(UserDataManager.ReturnCurrCarID());
        car.ShowOperation();

        SetPlayerNameText();

        SetPlayerSkillImage(playerID);
    }
    /// <summary>
    /// Steps forward without wrapping and keeps the arrow buttons in sync. Example: with three
    /// players, index 1 moves to 2, enabling previous and disabling next; at index 2 the index
    /// stays and the same player is reapplied.
    /// </summary>
    public void NextPlayer()
    {
        if (currPlayerIndex < gamePlayerIDs.Length - 1)
        {
            currPlayerIndex++;
            UILobby.Instance.prevBtnCtrl(true);
        }
        if (currPlayerIndex >= gamePlayerIDs.Length - 1)
        {
            UILobby.Instance.nextBtnCtrl(false);
        }
       
        UserDataManager.SetPlayerAndCarID(gamePlayerIDs[currPlayerIndex], TablePlayer.Instance.GetDataByID(gamePlayerIDs[currPlayerIndex]).carID);
       
        SetCurrentPlayer(gamePlayerIDs[currPlayerIndex]);
        UILobby.Instance.SetButtonInfo(gamePlayerIDs[currPlayerIndex]);
    }

    /// <summary>
    /// Mirrors NextPlayer: index 1 moves to 0, enabling next and disabling previous; at 0 the index
    /// stays put.
    /// </summary>
    public void PrevPlayer()
    {
        if (currPlayerIndex > 0)
        {
            currPlayerIndex--;
            UILobby.Instance.nextBtnCtrl(true);
        }

        if (currPlayerIndex <= 0)
        {
            UILobby.Instance.prevBtnCtrl(false);
        }

        UserDataManager.SetPlayerAndCarID(gamePlayerIDs[currPlayerIndex], TablePlayer.Instance.GetDataByID(gamePlayerIDs[currPlayerIndex]).carID);

        SetCurrentPlayer(gamePlayerIDs[currPlayerIndex]);
        UILobby.Instance.SetButtonInfo(gamePlayerIDs[currPlayerIndex]);
    }

    /// <summary>
    /// Both gold changes update UserDataManager first so the refreshed money text shows the new
    /// amount.
    /// </summary>
    public void DecreaseGold(int value)
    {
        UserDataManager.DecreaseGold(value);

        UIMoneytxt.Instance.SetDataMoneyText();
    }

    public void IncreaseGold(int value)
    {
        UserDataManager.IncreaseGold(value);

        UIMoneytxt.Instance.SetDataMoneyText();
    }

    /// <summary>
    /// A null result from SkillDataManager means no data matched the ID and level; this is logged
    /// and nothing else changes.
    /// </summary>
    public void IncreaseSkillLevel(int currSkillID, int currSkillLevel)
    {
        var data = SkillDataManager.SetSkillLevel(currSkillID, currSkillLevel);
        if (data == null)
        {
            Debug.LogError(string.Format("Can't find SkillDataManager.Data. id:{0}, level:{1}", currSkillID.ToString(), currSkillLevel.ToString()));
        }
    }

    public void IncreaseBallSkillLevel(int currSkillLevel)
    {
        UserDataManager.SetBallLevel(currSkillLevel);
    }
    public void IncreasePlayerSkillLevel(int currSkillLevel)
    {
        UserDataManager.SetPlayerLevel(currSkillLevel);
    }
    public void IncreaseCarSkillLevel(int currSkillLevel)
    {
        UserDataManager.SetCarLevel(currSkillLevel);
    }
    /// <summary>
    /// Caps the slot count at 5: a request for 7 stores 5, a request for 3 stores 3.
    /// </summary>
    public void IncreaseSkillSlot(int count)
    {
        if (count >= 5)
        {
            UserDataManager.SetSkillSlotCount(5);
            Debug.Log(UserDataManager.GetData().skillSlotCount);
            return;
        }
        UserDataManager.SetSkillSlotCount(count);
        return;
    }

    public void SelectedStage(int _currStageID)
    {
        UIStageLvSelect.Instance.CloseStageUI();
    }

    public void SetPlayerNameText()
    {
        string name = LobbyUIManager.Instance.SetLocalizedText(TablePlayer.Instance.GetDataByID(gamePlayerIDs[currPlayerIndex]).langID);
        UILobby.Instance.SetPlayerNameText(name);
    }

    /// <summary>
    /// Resolves the player's skill ID to a skill name in the tables and loads that icon in a
    /// coroutine that is not awaited.
    /// </summary>
    public void SetPlayerSkillImage(int playerIID)
    {
        string skillIconName = TableSkill.Instance.GetDataByID(TablePlayer.Instance.GetDataByID(playerIID).skillID).name;
        StartCoroutine(UILobby.Instance.SetPlayerSkillImg(skillIconName));
    }
    #endregion
    #endregion

    #region Functions - UI
    /// <summary>
    /// 사운드 음소거
    /// </summary>
    public void MuteSound(SoundManager.TYPE type)
    {
        SoundManager.Instance.MuteSound(type);
    }

    public void SaveSelectedSensitivity(float Sensitivity)
    {
        PreferencesDataManager.SetSensitivity(Sensitivity);
    }
    #endregion

    #region Functions - NoType

    public void BuyPlayerAtShop(int playerID)
    {
        PlayerDataManager.AddPlayer(playerID);
    }

    /// <summary>
    /// Schedules OnTimePass for the next local midnight. Example: at 22:30 the target is 00:00 of
    /// the next day, 1.5 hours away, so Invoke waits 5400 seconds. Invoke fires once, so the next
    /// reset is scheduled only when TimeCheck runs again, as it does in StartLobby.
    /// </summary>
    public void TimeCheck()
    {
        DateTime currentTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        currentTime = currentTime.AddDays(1);

        TimeSpan ts = currentTime - DateTime.Now;

        Invoke("OnTimePass", (float)ts.TotalSeconds);
    }

    /// <summary>
    /// Sets each shop entry's purchase count back to its table value.
    /// </summary>
    void OnTimePass()
    {
        foreach (KeyValuePair<int, TableShop.DataShop> data in TableShop.Instance.dicData)
        {
            ShopDataManager.ResetPurchaseCount(data.Key, data.Value.purchaseCount);
        }
    }

    /// <summary>
    /// Plays the click sound as a one-shot, skipped when no clip name is set.
    /// </summary>
    public void PlaySfxButtonClick()
    {
        if (sfxUIClickName != string.Empty)
        {
            SoundManager.Instance.PlayOneShot(sfxUIClickName);
        }
    }
    #endregion
}
