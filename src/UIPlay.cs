/*
 * Coordinates the in-game UI: it hides every submenu on wake, reacts to PlayManager state and
 * slow-mode events, and routes button clicks to PlayManager while switching blur, pause and menus.
 * LoadUIs loads message sounds before the skill menu's assets. Timed play messages are chosen by
 * MESSAGE_TYPE, and the continue and finish menus open only in Infinity mode. The blur component
 * is looked up on the main camera when play reaches READY.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

public class UIPlay : Singleton<UIPlay>, IUIConvertible
{
    [SerializeField]
    [Header("[Debug]")]
    private Blur _blurEffect;

    /// <summary>
    /// Values index playMessageInfos directly, so the array must keep this order: READY is element
    /// 0 and GAME_OVER_IS_CONTINUE is element 5.
    /// </summary>
    public enum MESSAGE_TYPE
    {
        READY,
        GO,
        WARNING,
        CLEAR,
        GAME_OVER_NOT_CONTINUE,
        GAME_OVER_IS_CONTINUE
    }

    /// <summary>
    /// Values index goFinishButtons; RETRY and TITLE use elements 1 and 2, so that array needs at
    /// least three entries.
    /// </summary>
    public enum FINISH_BUTTON
    {
        NEXT_STAGE,
        RETRY,
        TITLE
    }

    [Header("[Settings]")]

    public Image blackCover;

    [Space(10)]
    public UIPlayTopMenu      topMenu;
    public UIPlaySkillMenu    skillMenu;
    public UIPlayPauseMenu    pauseMenu;
    public UIPlayContinueMenu continueMenu;
    public UIPlayFinishMenu   finishMenu;
    public UISetting          settingMenu;
    public UIMessageBox       messagebox;
    public UIPlay.PlayMessageInfo[] playMessageInfos;
    public GameObject[]             goFinishButtons;

    [System.Serializable]
    public class PlayMessageInfo
    {
        public GameObject goPlayMessage;
        public float      displayTime;
        public string sfxName;
    }

    public bool IsUIPositionChanged {set;get;}
    public bool IsNoADs { get { return GlobalData.IsNoADs; } }

    private void Awake()
    {
        blackCover.enabled = false;

        topMenu.gameObject.SetActive     (false);
        skillMenu.gameObject.SetActive   (false);
        pauseMenu.gameObject.SetActive   (false);
        continueMenu.gameObject.SetActive(false);
        finishMenu.gameObject.SetActive  (false);
        // The loading coroutine runs on this object, so it keeps going after the setting menu is
        // deactivated on the next line.
        StartCoroutine(settingMenu.LoadSprite());
        settingMenu.gameObject.SetActive (false);
        
        messagebox.gameObject.SetActive(false);

        for (int i = 0; i < playMessageInfos.Length; i++)
        {
            playMessageInfos[i].goPlayMessage.SetActive(false);
        }
    }

    void Update()
    {
        // Escape first pauses; pressed again while the pause menu is shown, it leaves for the
        // lobby.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (pauseMenu.gameObject.activeSelf == false)
            {
                OnClickPause();
            }
            else
            {
                OnClickGoToLobby();
            }
        }
    }

    private void OnEnable()
    {
        // The static events hold a reference to this object, so the handlers are removed in
        // OnDisable to stop calls after it is disabled or destroyed.
        PlayManager.OnChangePlayState += OnChangePlayState;
        PlayManager.OnChangeSlowMode  += OnChangeSlowMode;
    }

    private void OnDisable()
    {
        PlayManager.OnChangePlayState -= OnChangePlayState;
        PlayManager.OnChangeSlowMode  -= OnChangeSlowMode;
    }

    public IEnumerator LoadUIs()
    {
        yield return StartCoroutine(LoadSounds());
        yield return StartCoroutine(skillMenu.LoadUIs());
    }

    public IEnumerator LoadSounds()
    {
        for (int i = 0; i < playMessageInfos.Length; i++)
        {
            // Entries with an empty sfxName have no sound and are skipped.
            if (playMessageInfos[i].sfxName != string.Empty)
            {
                yield return StartCoroutine(SoundManager.Instance.LoadSFXAudioClip(playMessageInfos[i].sfxName));
            }
        }
    }

    private void OnChangePlayState(PlayManager.STATE playState)
    {
        if (playState == PlayManager.STATE.INITALIZE_DATA)
        {

        }
        else if (playState == PlayManager.STATE.READY)
        {
            // Blur() checks for this component, so blur requests made before READY act only if one
            // was assigned in the inspector.
            _blurEffect = Camera.main.GetComponent<Blur>();

            topMenu.gameObject.SetActive(true);
            // The pause button stays disabled during READY and is enabled only when PLAY begins.
            topMenu.EnablePause(false);
            skillMenu.gameObject.SetActive(true);
            skillMenu.ApplyPreregisterSkills();
        }
        else if (playState == PlayManager.STATE.PLAY)
        {
            topMenu.EnablePause(true);
        }
        else if (playState == PlayManager.STATE.CLEAR_STAGE || playState == PlayManager.STATE.GAME_OVER)
        {
            // The black cover is shared with slow mode: it is switched on at stage end, and
            // OnChangeSlowMode sets it on or off to match slow mode.
            blackCover.enabled = true;
            topMenu.EnablePause(false);
        }
        else
        {
            topMenu.EnablePause(false);
        }
    }

    private void OnChangeSlowMode(bool active)
    {
        blackCover.enabled = active;
    }

    private void Blur(bool active)
    {
        if (_blurEffect)
        {
            _blurEffect.enabled = active;
        }
    }

    public void PlayMessage(UIPlay.MESSAGE_TYPE type, bool loop = false)
    {
        // The enum's integer value picks the entry; for example, WARNING selects
        // playMessageInfos[2].
        StartCoroutine(DisplayMessage(playMessageInfos[(int)type], loop));
    }

    public IEnumerator DisplayMessage(UIPlay.PlayMessageInfo info, bool loop = false)
    {
        info.goPlayMessage.SetActive(true);

        // An empty sfxName means the message shows without sound.
        if (info.sfxName != string.Empty)
        {
            SoundManager.Instance.PlayOneShot(info.sfxName);
        }

        // The message hides after displayTime seconds; if the same message is started again in the
        // meantime, the first timer still hides it at its own time.
        yield return new WaitForSeconds(info.displayTime);
        info.goPlayMessage.SetActive(false);
    }

    public void DisplayContinueMenu(int totalGold, TableStage.DataStage tbStage, TableStage.DataStage tbnextStage)
    {
        int score = ScoreController.Instance.Score;
        int totalCoin = UserDataManager.GetData().gold;

        // Score and gold are read before this check; a null button array stops here with nothing
        // shown.
        if (goFinishButtons == null)
            return;

        // Any play message still shown is hidden so it does not overlap the menu.
        for (int i = 0; i < playMessageInfos.Length; i++)
        {
            playMessageInfos[i].goPlayMessage.SetActive(false);
        }

        goFinishButtons[(int)UIPlay.FINISH_BUTTON.RETRY].SetActive(true);
        goFinishButtons[(int)UIPlay.FINISH_BUTTON.TITLE].SetActive(true);

        // Outside Infinity mode only the retry and title buttons are turned on, and the continue
        // menu is not opened.
        if (GlobalData.playMode == GlobalDefines.PLAY_MODE.Infinity)
        {
            OpenContinueStage(score);
            continueMenu.InitContinueMenu(totalGold, totalCoin, score, tbStage, tbnextStage);
        }
    }

    public void DisplayFinishMenu(int totalGold, int rewardAmount, TableStage.DataStage tbStage, TableStage.DataStage tbnextStage)
    {
        int score = ScoreController.Instance.Score;
        int totalCoin = UserDataManager.GetData().gold;

        if (goFinishButtons == null)
            return;

        for (int i = 0; i < playMessageInfos.Length; i++)
        {
            playMessageInfos[i].goPlayMessage.SetActive(false);
        }

        goFinishButtons[(int)UIPlay.FINISH_BUTTON.RETRY].SetActive(true);
        goFinishButtons[(int)UIPlay.FINISH_BUTTON.TITLE].SetActive(true);

        // Follows the same flow as DisplayContinueMenu, but opens the finish menu with the same
        // score and gold values.
        if (GlobalData.playMode == GlobalDefines.PLAY_MODE.Infinity)
        {
            OpenFinishStage(score);
            finishMenu.InitFinishMenu(totalGold, totalCoin, score, tbStage, tbnextStage);
        }
    }


    public void InitTopMenu(int gold, int totalgold, int score, int advancementScore)
    {
        topMenu.InitTopMenu(gold, totalgold, score, advancementScore);
    }

    public void SetGold(int totalGold)
    {
        topMenu.SetGold(totalGold);
    }

    public void CountGold(int totalGold)
    {
        topMenu.CountGold(totalGold);
    }

    public void SetScore(int totalScore)
    {
        topMenu.SetScore(totalScore);
    }

    public void CountScore(int totalScore)
    {
        topMenu.CountScore(totalScore);
    }

    public void PreregisterSkills(List<ContinueData.SkillSlot> list)
    {
        skillMenu.PreregisterSkills(list);
    }

    public bool RegisterSkill(int skillID, int skillLevel)
    {
        return skillMenu.RegisterSkill(skillID, skillLevel);
    }

    public void OnClickPause()
    {
        PlayManager.Instance.PlaySfxButtonClick();

        // The same pause value from topMenu drives blur and game pause. ActivePause then gets its
        // negation, and the pause menu shows whatever value topMenu holds after that call.
        Blur(topMenu.GetPauseValue());
        PlayManager.Instance.Pause(topMenu.GetPauseValue());
        topMenu.ActivePause(!topMenu.GetPauseValue());

        pauseMenu.gameObject.SetActive(topMenu.GetPauseValue());
        pauseMenu.SetBGMSprite();
        pauseMenu.SetEffectSprite();
    }

    public void OnClickContinue()
    {
        PlayManager.Instance.PlaySfxButtonClick();

        topMenu.EnablePause(false);
        Blur(topMenu.GetPauseValue());
        PlayManager.Instance.Pause(topMenu.GetPauseValue());
        topMenu.ActivePause(true);
    }

    public void OnClickNextStage()
    {
        PlayManager.Instance.PlaySfxButtonClick();

        PlayManager.Instance.NextStage();
    }

    public void OnClickContinueStage()
    {
        PlayManager.Instance.PlaySfxButtonClick();

        PlayManager.Instance.ContinueStage();
    }

    public void OnClickRetryStage()
    {
        PlayManager.Instance.PlaySfxButtonClick();

        StartCoroutine(PlayManager.Instance.RetryStage());
    }

    public void OnClickGoToLobby()
    {
        PlayManager.Instance.PlaySfxButtonClick();

        PlayManager.Instance.GoToLobby();
    }

    public void OnClickSetting()
    {
        PlayManager.Instance.PlaySfxButtonClick();

        // Opening settings pauses the game and hides both result menus; ReOpenAfterCloseOption
        // reopens the matching one when the options close.
        Blur(true);
        PlayManager.Instance.Pause(true);
        continueMenu.Hide();
        finishMenu.Hide();

        settingMenu.Show();
    }

    public void ReOpenAfterCloseOption()
    {
        PlayManager.Instance.Pause(false);

        // Only the result menu matching the current state is shown again; in any other state
        // neither reopens.
        PlayManager.STATE currstate = PlayManager.Instance.GetCurrentState();
        if (currstate == PlayManager.STATE.CONTINUE_MENU)
        {
            continueMenu.Show();


            continueMenu.StageDifficultyDisplay();
        }
        else if (currstate == PlayManager.STATE.FINISH_MENU)
        {
            finishMenu.Show();
            finishMenu.StageDifficultyDisplay();
        }

        settingMenu.gameObject.SetActive(false);
    }

    public void OnClickGoToFinish(int score)
    {
        PlayManager.Instance.PlaySfxButtonClick();
        PlayManager.Instance.FinishMenu();
        continueMenu.Hide();
    }

    public void OnClickGoToLobbyFromFinish()
    {
        PlayManager.Instance.PlaySfxButtonClick();

        StartCoroutine(PlayManager.Instance.GoToLobbyFromFinishUI());
    }

    public void CanOpenPauseMenu()
    {
        topMenu.ToggleInterable();
    }
    /// <summary>
    /// Returns whatever total PlayManager computes for the doubled gold; this class does not change
    /// the gold itself.
    /// </summary>
    public int OnClickDoubleCoin()
    {
        PlayManager.Instance.PlaySfxButtonClick();

        int totalAmount = PlayManager.Instance.GetDoubleGold();

        return totalAmount;
    }
    public void OpenContinueStage(int score)
    {
        continueMenu.Show();
        // The top menu is hidden and the scene blurred behind the result menu; score counting
        // starts after the menu is shown.
        topMenu.Hide();
        Blur(true);
        continueMenu.CountScore(score);
    }

    public void OpenFinishStage(int score)
    {
        finishMenu.Show();
        topMenu.Hide();
        Blur(true);
        finishMenu.CountScore(score);
    }

    public float CalculateFinishCoin(int income)
    {
        return finishMenu.CountGold(income);
    }

    public void ShowMessageBox(int messagelangID, int stageID, int oklangID)
    {
        // The stored language index is cast to the language enum to pick the localized strings.
        GlobalDefines.LANGUAGE lang = (GlobalDefines.LANGUAGE)PreferencesDataManager.GetData().language;
        string message = TableLanguage.Instance.GetLocalizedString(lang, messagelangID);
        // The middle text is the stage's advancementRewardGold as plain digits; for example, 300
        // becomes "300".
        string diamond = TableStage.Instance.GetDataByID(stageID).advancementRewardGold.ToString(); 
        string ok = TableLanguage.Instance.GetLocalizedString(lang, oklangID);
        messagebox.Show();
        messagebox.SettingMessage(message, diamond, ok);
    }

    public List<ContinueData.SkillSlot> GetContinueSkillSlotData()
    {
        return skillMenu.GetContinueSkillSlotData();
    }

    public void OnClickCheatSetClearScore()
    {
        TableStage.DataStage stage = PlayManager          .Instance.GetCurrentStageTableData();
        // Sets the score straight to the stage's clear threshold, advancementScore.
        ScoreController     .Instance.SetScore(stage.advancementScore);
    }

    public void ChangeUIPosition()
    {
        // Runs at most once per instance, and only when ads are off; IsUIPositionChanged prevents
        // shifting the layout twice.
        if (IsNoADs && !IsUIPositionChanged)
        {
            //topmenu가 가운데 정렬되있어서 topmenu는 100위로 올리고, 나머지 메뉴들은 위치 위로 100 올립니다.
            RectTransform topmenutr = topMenu.GetComponent<RectTransform>();
            topmenutr.localPosition += new Vector3(0f, 100f, 0f);

            RectTransform continuetr = continueMenu.GetComponent<RectTransform>();
            // Lowering offsetMax.y by 100 pulls the top edge of each result menu 100 units down
            // and leaves its bottom edge in place.
            continuetr.offsetMax -= new Vector2(0f, 100f);

            RectTransform finishtr = finishMenu.GetComponent<RectTransform>();
            finishtr.offsetMax -= new Vector2(0f, 100f);

            IsUIPositionChanged = true;
        }
    }
}
