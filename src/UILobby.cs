/*
 * Drives the lobby screen: it wires button clicks to LobbyManager, switches a camera blur and
 * black cover on while sub-windows are open, and enables or dims the character navigation and
 * start/buy buttons. On Android, Start caches the current activity and application context so that
 * Update can show a native toast and quit only when Escape is pressed twice within three seconds
 * in the lobby state. A rewarded-video flow grants gold and stores the ad time. A single coroutine
 * held in timerCoroutine keeps the ad button disabled until a 600-second cooldown from that time
 * has passed. The social handlers forward to a shared social singleton and only log the results.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILobby : Singleton<UILobby>, IUIConvertible
{
    /// <summary>
    /// Holds the text for ShowToast, because the AndroidJavaRunnable it is wrapped in takes no
    /// arguments; a second call before the runnable executes replaces the text.
    /// </summary>
    private string toastString;
    /// <summary>
    /// These three Android handles are assigned only in Start and only on Android, so the toast
    /// methods depend on Start having run on that platform.
    /// </summary>
    AndroidJavaObject currentActivity;
    AndroidJavaClass UnityPlayer;
    AndroidJavaObject context;
    
    /// <summary>
    /// Key passed to TableLanguage, together with the saved language, to fetch the
    /// exit-confirmation toast text.
    /// </summary>
    const int EXIT_LANGUAGE_ID = 101;
    public Button prevBtn;
    public RawImage prevBtnArrow;
    public Button nextBtn;
    public RawImage nextBtnArrow;
    public Text textNameOfPlayer;
    public Button stageSelectBtn;
    public Button skillSelectBtn;
    public Image blackCover;
    public Image playerskillimg;

    /// <summary>
    /// The one running cooldown coroutine; ShowUI and GetRewardByAds stop it before starting a new
    /// one, so two loops never fight over adBtn.
    /// </summary>
    private Coroutine timerCoroutine;
    /// <summary>
    /// True for three seconds after the first Escape press; a second press in that window quits the
    /// application.
    /// </summary>
    private bool isQuitGame;

    [SerializeField] private GameObject movedByNoAds;
    [SerializeField] UnityEngine.UI.Button settingBtn;
    [SerializeField] UnityEngine.UI.Button shopBtn;
    [SerializeField] UnityEngine.UI.Button adBtn;
    [SerializeField] GameObject topMenu;
    [SerializeField] UIAdsPopUp uiAdsPopUp;
    RectTransform rectBeforeWatchADs;
    RectTransform rectAfterWatchADs;
    
    /// <summary>
    /// Guards ChangeUIPosition so the 100-unit offset is applied once, however often ShowUI runs.
    /// </summary>
    public bool IsUIPositionChanged { get; set; }

    public bool IsNoADs => GlobalData.IsNoADs;

    [Header("[Debug]")]
    [SerializeField] UnityStandardAssets.ImageEffects.Blur _blurEffect = null;

    private void Start()
    {
        // Builds the Java bridge objects through UnityPlayer's static currentActivity; the
        // application context is what ShowToast passes to makeText.
        if(Application.platform == RuntimePlatform.Android)
        {
            UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        }
    }

    private void Update()
    {
        // Escape is only honoured while LobbyManager is in the LOBBY state, so presses inside
        // other states do not start the quit sequence.
        if (Input.GetKeyDown(KeyCode.Escape) &&
            LobbyManager.Instance.CurrentState.Equals(LobbyManager.STATE.LOBBY))
        {
            if (isQuitGame == false)
            {
                GlobalDefines.LANGUAGE language = PreferencesDataManager.GetLanguage();

                ShowToastOnUiThread(TableLanguage.Instance.GetLocalizedString(language, EXIT_LANGUAGE_ID));

                // The coroutine is not stored; each first press starts its own three-second window
                // that ends by clearing isQuitGame.
                StartCoroutine(RunEscapeTimer());
            }
            else
            {
                Application.Quit();
            }
        }
    }

    public void ShowToastOnUiThread(string toastString)
    {
        this.toastString = toastString;
        // The toast is posted to the activity's UI thread with runOnUiThread instead of being
        // created directly from Unity's thread.
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(ShowToast));
    }

    void ShowToast()
    {
        Debug.Log(this + ": Running on UI thread");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        AndroidJavaObject javaString = new AndroidJavaObject("java.lang.String", toastString);
        // Creates a short-duration toast from the application context and the Java string copy of
        // toastString.
        AndroidJavaObject toast = Toast.CallStatic<AndroidJavaObject>("makeText", context, javaString, Toast.GetStatic<int>("LENGTH_SHORT"));
        toast.Call("show");
    }

    private IEnumerator RunEscapeTimer()
    {
        isQuitGame = true;
        yield return new WaitForSeconds(3.0f);

        isQuitGame = false;
    }

    /// <summary>
    /// Does nothing when no Blur component was found, so blackCover stays as it is whenever the
    /// camera has no blur.
    /// </summary>
    void Blur(bool active)
    {
        if (_blurEffect)
        {
            _blurEffect.enabled = active;
            blackCover.enabled = active;
        }
    }

    public void ShowUI()
    {
        // Looks up the blur on the current main camera each time the lobby is shown, so Blur acts
        // on that camera even if the scene has changed.
        _blurEffect = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Blur>();
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        // Runs before the cooldown restarts; the position change itself happens only once because
        // of IsUIPositionChanged.
        ChangeUIPosition();

        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
        }
        // Restarting here re-reads the saved ad time, so the button state is correct as soon as
        // the lobby reappears.
        timerCoroutine = StartCoroutine(ShowRewardCoolTimeRemaining());

        Blur(false);
    }
    /// <summary>
    /// Enabled gives full opacity and disabled gives 0.5 alpha; the arrow takes the button image's
    /// RGB with the same alpha, so its own tint is replaced.
    /// </summary>
    public void prevBtnCtrl(bool state)
    {
        if(state)
        {
            prevBtn.interactable = true;
            Color color = prevBtn.image.color;
            prevBtn.image.color = new Color(color.r,color.g,color.b,1f);
            prevBtnArrow.color = new Color(color.r,color.g,color.b,1f);
        }
        else
        {
            prevBtn.interactable = false;
            Color color = prevBtn.image.color;
            prevBtn.image.color = new Color(color.r,color.g,color.b,0.5f);
            prevBtnArrow.color = new Color(color.r,color.g,color.b,0.5f);
        }
    }
    /// <summary>
    /// Same scheme as prevBtnCtrl: alpha 1 when interactable, 0.5 when not, and the arrow copies
    /// the button image's RGB.
    /// </summary>
    public void nextBtnCtrl(bool state)
    {
        if(state)
        {
            nextBtn.interactable = true;
            Color color = nextBtn.image.color;
            nextBtn.image.color = new Color(color.r,color.g,color.b,1f);
            nextBtnArrow.color = new Color(color.r,color.g,color.b,1f);
        }
        else
        {
            nextBtn.interactable = false;
            Color color = nextBtn.image.color;
            nextBtn.image.color = new Color(color.r,color.g,color.b,0.5f);
            nextBtnArrow.color = new Color(color.r,color.g,color.b,0.5f);
        }
    }
    public void stageNskillBtn(bool on)
    {
        stageSelectBtn.interactable = on;
        skillSelectBtn.interactable = on;
    }

    /// <summary>
    /// Re-activates only the entries in forOnOff that are currently inactive, then removes the
    /// blur; this reverses HideExceptCommon.
    /// </summary>
    public void UILobbyOnOff()
    {
        foreach (var i in forOnOff)
        {
            if (i.activeSelf == false)
            {
                i.SetActive(true);
            }
        }
        Blur(false);
    }

    public void HideUI()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivates every entry in forOnOff; the lobby object itself and topMenu stay active.
    /// </summary>
    public void HideExceptCommon()
    {
        foreach(var i in forOnOff)
        {
            i.SetActive(false);
        }
    }

    public void OnClickPlayInfinityMode()
    {
        LobbyManager.Instance.PlaySfxButtonClick();

        LobbyManager.Instance.GoToInfinityStageSelect();
    }

    public void ClickNextButton()
    {
        LobbyManager.Instance.PlaySfxButtonClick();
        LobbyManager.Instance.NextPlayer();
    }
    public void ClickPrevButton()
    {
        LobbyManager.Instance.PlaySfxButtonClick();
        LobbyManager.Instance.PrevPlayer();
    }
    public void OnClickOpenSkillSelectWnd()
    {
        LobbyManager.Instance.PlaySfxButtonClick();
        LobbyManager.Instance.OpenSkillWnd();
        Blur(true);
    }

    public void OnClickOpenStageSelectWnd()
    {
        LobbyManager.Instance.PlaySfxButtonClick();
        LobbyManager.Instance.OpenStageUI();
        Blur(true);
    }

    public void OnClickOpenSettingWnd()
    {
        LobbyManager.Instance.PlaySfxButtonClick();
        LobbyManager.Instance.OpenSettingUI();
        // Setting and shop buttons stay disabled until SetShopAndSettingBtnAvailable runs, which
        // stops a second window from opening over this one.
        HideExceptCommon();
        Blur(true);
        settingBtn.interactable = false;
        shopBtn.interactable = false;
    }

    public void OnClickOpenRankingWnd()
    {
        LobbyManager.Instance.PlaySfxButtonClick();
        LobbyManager.Instance.OpenRankingUI();
    }

    public void OnClickOpenShopWnd()
    {
        LobbyManager.Instance.PlaySfxButtonClick();
        LobbyManager.Instance.OpenShopUI();
        HideExceptCommon();
        settingBtn.interactable = false;
        shopBtn.interactable = false;
        Blur(true);
    }

    public void ShowRewardWnd()
    {
        LobbyManager.Instance.PlaySfxButtonClick();
        LobbyManager.Instance.OpenRewardUI();
        Blur(true);
    }
    /// <summary>
    /// Counterpart of OnClickOpenSettingWnd and OnClickOpenShopWnd, re-enabling the two buttons
    /// they disabled.
    /// </summary>
    public void SetShopAndSettingBtnAvailable()
    {
        settingBtn.interactable = true;
        shopBtn.interactable = true;
    }

    public void SetPlayerNameText(string textName)
    {
        // A null name leaves the previous text in place and logs an error instead.
        if (textName != null)
        {
            textNameOfPlayer.text = textName;
        }
        else
        {
            Debug.LogError("플레이어 이름 부재");
        }
    }
    
    /// <summary>
    ///   <para>현재 플레이어의 스킬 Image를 불러오는 함수입니다.</para>
    /// </summary>
    public IEnumerator SetPlayerSkillImg(string name)
    {
        //부를 리소스
        string path = "UI/SkillIcon/";            
        // Loads the icon from Resources at "UI/SkillIcon/" plus name. Because this is an iterator,
        // nothing is loaded until the enumerator is advanced, for example by StartCoroutine.
        Texture2D img = Resources.Load<Texture2D>(path+name);
        Rect rect = new Rect(0, 0, img.width, img.height);
        // The sprite covers the whole texture with a centred pivot (0.5, 0.5).
        playerskillimg.sprite = Sprite.Create(img, rect, new Vector2(0.5f, 0.5f));
        yield break;
    }

    public void SetButtonInfo(int id)
    {
        bool b;
        // b ends up as the inverse of SetPlayerPrice: when that returns true, StartBTN is hidden
        // and BuyBTNB shown; when false, the reverse.
        if (Singleton<UIBuyCharacterBtn>.Instance.SetPlayerPrice(id))
        {
            b = false;
        }
        else
        {
            b = true;
        }
        // Buttons are matched by GameObject name within forOnOff, so renaming either object in the
        // scene breaks the toggle.
        foreach (var i in forOnOff)
        {
            if(i.name == "StartBTN")
            {
                i.SetActive(b);
            }
            if(i.name == "BuyBTNB")
            {
                i.SetActive(!b);
            }
        }
    }
    public void OnClickBuyBtn(int id)
    {
        LobbyManager.Instance.PlaySfxButtonClick();

        // Adds the character first so that SetButtonInfo, run afterwards with the same id,
        // reflects the purchase.
        PlayerDataManager.AddPlayer(id);
        SetButtonInfo(id);
    }

    public void ShowTopMenu()
    {
        topMenu.SetActive(true);
    }

    public void HideTopMenu()
    {
        topMenu.SetActive(false);
    }

    /// <summary>
    ///   <para>Button "Social/SignIn" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickSocialSignIn()
    {
        Debug.Log("UILobby::OnClickSocialSignIn()");
        // Each social handler checks the singleton first; if it is null the click only logs and
        // does nothing else.
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.SignIn((bool isSuccess) =>
            {
                Debug.Log("UILobby::OnClickSocialSignIn() - isSuccess: " + isSuccess);
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/SignOut" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickSocialSignOut()
    {
        Debug.Log("UILobby::OnClickSocialSignOut()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.SignOut();
        }
    }

    /// <summary>
    ///   <para>Button "Social/LoadAchivements" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickLoadAchivements()
    {
        Debug.Log("UILobby::OnClickLoadAchivements()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.LoadAchievements((string err, UnityEngine.SocialPlatforms.IAchievement[] achievements) =>
            {
                // Any non-empty err is treated as failure; on success each achievement becomes one
                // tab-indented line of id, percent, completed flag and last report date.
                if (err != string.Empty)
                {
                    Debug.Log("UILobby::OnClickLoadAchivements() - err: " + err);
                }
                else
                {
                    string achString = "My achievements:\n";
                    foreach (UnityEngine.SocialPlatforms.IAchievement ach in achievements)
                    {
                        achString += "\t" + ach.id + " " + ach.percentCompleted + " " + ach.completed + " " + ach.lastReportedDate + "\n";
                    }
                    Debug.Log("UILobby::OnClickLoadAchivements() - Achievements: " + achString);
                }
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/ShowAchivements" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickShowAchivements()
    {
        Debug.Log("UILobby::OnClickShowAchivements()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.ShowAchievementUI((string err) =>
            {
                if (err != string.Empty)
                {
                    Debug.Log("UILobby::OnClickShowAchivements() - err: " + err);
                }
                else
                {
                    Debug.Log("UILobby::OnClickShowAchivements() - success");
                }
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/Report (1, 0)" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickReport1_0()
    {
        Debug.Log("UILobby::OnClickReport1_0()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.ReportAchievementProgress("ACHIEVEMENT_ID_1", 0.0f, (bool isSuccess) =>
            {
                Debug.Log("UILobby::OnClickReport1_0() - isSuccess: " + isSuccess);
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/Report (1, 50)" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickReport1_50()
    {
        Debug.Log("UILobby::OnClickReport1_50()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.ReportAchievementProgress("ACHIEVEMENT_ID_1", 50.0f, (bool isSuccess) =>
            {
                Debug.Log("UILobby::OnClickReport1_50() - isSuccess: " + isSuccess);
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/Report (1, 100)" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickReport1_100()
    {
        Debug.Log("UILobby::OnClickReport1_100()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.ReportAchievementProgress("ACHIEVEMENT_ID_1", 100.0f, (bool isSuccess) =>
            {
                Debug.Log("UILobby::OnClickReport1_100() - isSuccess: " + isSuccess);
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/Report (2, 0)" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickReport2_0()
    {
        Debug.Log("UILobby::OnClickReport2_0()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.ReportAchievementProgress("ACHIEVEMENT_ID_2", 100.0f, (bool isSuccess) =>
            {
                Debug.Log("UILobby::OnClickReport2_0() - isSuccess: " + isSuccess);
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/Report (2, 50)" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickReport2_50()
    {
        Debug.Log("UILobby::OnClickReport2_50()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.ReportAchievementProgress("ACHIEVEMENT_ID_3", 100.0f, (bool isSuccess) =>
            {
                Debug.Log("UILobby::OnClickReport2_50() - isSuccess: " + isSuccess);
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/Report (2, 100)" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickReport2_100()
    {
        Debug.Log("UILobby::OnClickReport2_100()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.ReportAchievementProgress("ACHIEVEMENT_ID_4", 100.0f, (bool isSuccess) =>
            {
                Debug.Log("UILobby::OnClickReport2_100() - isSuccess: " + isSuccess);
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/ShowAllLeaderboard" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickShowAllLeaderboard()
    {
        // Signs in first and opens the leaderboard UI from inside the sign-in callback, whatever
        // isSuccess is. The instance is checked again there because the callback runs later.
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.SignIn((bool isSuccess) =>
            {
                Debug.Log("SocialSignIn() - isSuccess: " + isSuccess);

                Debug.Log("UILobby::OnClickShowAllLeaderboard()");
                if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
                {
                    Pritavel.SocialUtility.MultiPlatformSocial.Instance.ShowLeaderboardUI((string err) =>
                    {
                        if (err != string.Empty)
                        {
                            Debug.Log("UILobby::OnClickShowAllLeaderboard() - err: " + err);
                        }
                        else
                        {
                            Debug.Log("UILobby::OnClickShowAllLeaderboard() - success");
                        }
                    });
                }

            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/ShowOneLeaderboard" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickShowOneLeaderboard(int stageId)
    {
        Debug.Log("UILobby::OnClickShowOneLeaderboard() - " + stageId);
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            // The leaderboard id comes from GetGPGSId and is an empty string when no field matches
            // the stage's difficulty.
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.ShowLeaderboardUI(GetGPGSId(stageId), (string err) =>
            {
                if (err != string.Empty)
                {
                    Debug.Log("UILobby::OnClickShowOneLeaderboard() - err: " + err);
                }
                else
                {
                    Debug.Log("UILobby::OnClickShowOneLeaderboard() - success");
                }
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/Score (1)" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickScore_1()
    {
        Debug.Log("UILobby::OnClickScore_1()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.ReportLeaderboardScore("LEADERBOARD_ID_1", 1, (bool isSuccess) =>
            {
                Debug.Log("UILobby::OnClickScore_1() - isSuccess: " + isSuccess);
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/Score (2)" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickScore_2()
    {
        Debug.Log("UILobby::OnClickScore_2()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.ReportLeaderboardScore("LEADERBOARD_ID_1", 2, (bool isSuccess) =>
            {
                Debug.Log("UILobby::OnClickScore_2() - isSuccess: " + isSuccess);
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/Score (3)" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickScore_3()
    {
        Debug.Log("UILobby::OnClickScore_3()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.ReportLeaderboardScore("LEADERBOARD_ID_1", 3, (bool isSuccess) =>
            {
                Debug.Log("UILobby::OnClickScore_3() - isSuccess: " + isSuccess);
            });
        }
    }

    /// <summary>
    ///   <para>Button "Social/Score (4)" 에 설정된 OnClick() 메서드. </para>
    /// </summary>
    public void OnClickScore_4()
    {
        Debug.Log("UILobby::OnClickScore_4()");
        if (Pritavel.SocialUtility.MultiPlatformSocial.Instance != null)
        {
            Pritavel.SocialUtility.MultiPlatformSocial.Instance.ReportLeaderboardScore("LEADERBOARD_ID_1", 4, (bool isSuccess) =>
            {
                Debug.Log("UILobby::OnClickScore_4() - isSuccess: " + isSuccess);
            });
        }
    }

    /// <summary>
    ///   <para>GPGSId 반환</para>
    /// </summary>
    /// <returns>
    ///   <para>stageId에 해당하는 GPGSIds의 leaderboard값</para>
    /// </returns>
    public string GetGPGSId(int stageId)
    {
        // Stays empty when no field matches, and that empty value is what the caller receives.
        string str = string.Empty;
        int difficulty = 0;
        //stage difficulty를 받아옴
        difficulty = TableStage.Instance.GetDataByID(stageId).difficulty;



        // Scans the public fields of GPGSIds by reflection and takes the constant value of each
        // whose name contains both "leaderboard" and the difficulty digits; when several match,
        // the last one in the returned order wins.
        FieldInfo[] fieldInfos = typeof(GPGSIds).GetFields();
        //Reflection을 이용하여 GPGSIds에 있는 난이도에 해당 되는 leaderboard id를 받아옴
        foreach (var field in fieldInfos)
        {
            var name = field.Name;
            if (name.Contains("leaderboard") && name.Contains(difficulty.ToString()))
            {
                str = field.GetRawConstantValue().ToString();
            }
        }

        return str;
    }
    public void OnClickShowRewardVideo()
    {
        // If the ad singleton is missing, nothing happens. If it exists but ShowRewaredVideo
        // returns false, the ads popup is shown with no message, and the reward callback is not
        // expected.
        if( Pritavel.ADxEvent.ADxEvent.Instance != null
            && Pritavel.ADxEvent.ADxEvent.Instance.ShowRewaredVideo(
                (message) => 
                { GetRewardByAds(message); }) == false )
        {
            uiAdsPopUp.gameObject.SetActive(true);
            uiAdsPopUp.Show(null);
        };
    }

    private void GetRewardByAds(string errmsg)
    {
        // A non-null, non-empty message means the ad failed: the popup shows it and no gold or
        // timestamp is recorded.
        if(!string.IsNullOrEmpty(errmsg))
        {
            uiAdsPopUp.gameObject.SetActive(true);
            uiAdsPopUp.Show(null, errmsg);
            return;
        }

        // On success the flow grants 3000 gold, refreshes the money label, saves the current local
        // time as the last ad time, reports the grant if the tracker singleton exists, and
        // restarts the cooldown.
        UserDataManager.IncreaseGold(3000);
        Singleton<UIMoneytxt>.Instance.SetDataMoneyText();
        UserDataManager.Time now = new UserDataManager.Time()
        {
            year = System.DateTime.Now.Year,
            month = System.DateTime.Now.Month,
            day = System.DateTime.Now.Day,
            hour = System.DateTime.Now.Hour,
            minute = System.DateTime.Now.Minute,
            second = System.DateTime.Now.Second
        };
        UserDataManager.SetLastADsTime(now);
        if (Pritavel.TapjoyEvent.TapjoyEvent.Instance != null)
        {
            Pritavel.TapjoyEvent.TapjoyEvent.Instance.TrackGoldGet(3000, Pritavel.TapjoyEvent.TapjoyEvent.GamePlayType.GoldGetFreeAd);
        }

        if (timerCoroutine != null)
        {
            StopCoroutine(timerCoroutine);
        }
        // Starting the loop again right after the new time is saved disables adBtn for the next
        // 600 seconds.
        timerCoroutine = StartCoroutine(ShowRewardCoolTimeRemaining());
    }

    IEnumerator ShowRewardCoolTimeRemaining()
    {
        adBtn.interactable = false;
        // Checks the remaining cooldown every frame and keeps the button disabled while at least
        // one second is left.
        while (CalculateCoolTime().TotalSeconds >= 1)
        {
            yield return null;
        }
        adBtn.interactable = true;
        yield return null;
    }

    private System.TimeSpan CalculateCoolTime()
    {
        UserDataManager.Time lastTime = UserDataManager.GetData().lastADsTime;
        // For an empty saved time, year, month and day become 1 so DateTime can be built. The
        // elapsed time then far exceeds 600 seconds, the result is negative, and the ad button is
        // enabled at once.
        if (lastTime.IsEmpty())
        {
            lastTime.year = 1;
            lastTime.month = 1;
            lastTime.day = 1;
        }
        System.DateTime beforeTime = new System.DateTime(lastTime.year, lastTime.month, lastTime.day, lastTime.hour, lastTime.minute, lastTime.second);
        // Remaining = 600 s minus time since the last ad; for example, an ad at 12:00:00 checked
        // at 12:04:30 gives 600 − 270 = 330 seconds left.
        System.TimeSpan coolTime = System.TimeSpan.FromSeconds(600) - (System.DateTime.Now - beforeTime);

        return coolTime;
    }


    public void ChangeUIPosition()
    {
        if (IsNoADs && !IsUIPositionChanged)
        {
            // When ads are removed, the object is moved up 100 local units; the flag below stops
            // repeated calls from stacking the offset.
            movedByNoAds.transform.localPosition += new Vector3(0, 100, 0);
            IsUIPositionChanged = true;
        }
    }

    /// <summary>
    /// Objects toggled by UILobbyOnOff and HideExceptCommon and searched by name in SetButtonInfo;
    /// it is hidden from the Inspector and starts empty.
    /// </summary>
    [HideInInspector]
    public List<GameObject> forOnOff = new List<GameObject>();
}
