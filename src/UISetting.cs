/*
 * Drives the settings screen: sound toggles, a three-step speed cycle, language selection, version
 * display and the no-ads purchase flow. Show works out whether the lobby or play scene is loaded
 * and stores it, and most actions route click sounds and saved changes through that scene's
 * manager. Icons are refreshed from saved preferences rather than local state, so LoadSprite must
 * run first to fill the textures. Buying or restoring no-ads hides the banner and raises both
 * panels once.
 */
using UnityEngine;
using UnityEngine.UI;
using Pritavel;
using Pritavel.ADxEvent;
using Pritavel.TapjoyEvent;
using UnityEngine.Purchasing;



public class UISetting: Singleton<UISetting> , IUIConvertible
{
    /// <summary>
    /// Enum order matches speedList and the results of GameSpeed: SLOW 0, NORMAL 1, FAST 2.
    /// </summary>
    public enum SPEEDSELECT
    {
        SLOW,
        NORMAL,
        FAST,
    }
    [Header("[Debugs]")]
    float currgameSpeed;
    /// <summary>
    /// Index into speedList; SetSpeedSprite overwrites it from the saved speed, so it tracks
    /// preferences rather than the enum field.
    /// </summary>
    public int currSpeedTextureindex = 1;

    private Texture2D speedtexture;
    Texture2D BGMOntexture;
    Texture2D BGMOfftexture;
    Texture2D EffectOntexture;
    Texture2D EffectOfftexture;
 
    public Text currentVersion;
    public Text currLanguage;
    public Image imgCurrSpeed;
    public RawImage imgCurrBGM;
    public RawImage imgCurrEffect;
    public GameObject SettingUI;
    public GameObject languageOptions;

    GlobalDefines.SCENE currScene;

	/// <summary>
	/// Used only to seed the speed index in LoadSprite before SetSpeedSprite replaces it.
	/// </summary>
	public SPEEDSELECT gamespeed = SPEEDSELECT.NORMAL;

    private Texture2D[] speedList = new Texture2D[3];

    public UIPlay uiplay;
    public Button btnNoADs;
    public Button btnRestore;
    public const string NOADS_PRODUCT_ID = "com.pritavel.zombiebricks_noads";

    /// <summary>
    /// Set once the panels have been raised, so ChangeUIPosition shifts them at most once.
    /// </summary>
    public bool IsUIPositionChanged { get; set; }

    public bool IsNoADs
    {
        get { return GlobalData.IsNoADs; }
    }

    void Update()
    {
        // Escape closes the warning popup first if it is open; otherwise it closes the whole
        // settings screen.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if (Singleton<UILocalizedPopUp>.Instance.warningPopUp.gameObject.activeSelf)
            {
                Singleton<UILocalizedPopUp>.Instance.Hide(UILocalizedPopUp.PopUpType.Warning);
            }
            else
            {
                Hide();
            }
        }
    }

    /// <summary>
    /// Runs to completion in one step; the yield break only makes it usable as a coroutine. Each
    /// texture group is loaded before the matching Set call that reads it.
    /// </summary>
    public System.Collections.IEnumerator LoadSprite()
    {
        string strFolderPath = "UI/OptionSprites/";

        speedtexture = Resources.Load(strFolderPath + "Icon_Speed_1") as Texture2D;
        speedList[0] = speedtexture;
        speedtexture = Resources.Load(strFolderPath + "Icon_Speed_1Dot5") as Texture2D;
        speedList[1] = speedtexture;
        speedtexture = Resources.Load(strFolderPath + "Icon_Speed_2") as Texture2D;
        speedList[2] = speedtexture;
        currSpeedTextureindex = (int)gamespeed;
        SetSpeedSprite();

        BGMOntexture = Resources.Load(strFolderPath + "Icon_MusicOn") as Texture2D;
        BGMOfftexture = Resources.Load(strFolderPath + "Icon_MusicOff") as Texture2D;
        SetBGMSprite();

        EffectOntexture = Resources.Load(strFolderPath + "Icon_SFXOn") as Texture2D;
        EffectOfftexture = Resources.Load(strFolderPath + "Icon_SFXOff") as Texture2D;
        SetEffectSprite();

        SetLanguage();
        SetLastVersion();

        if (btnNoADs != null)
        {
            // The no-ads button only opens the warning popup here; nothing in this method starts a
            // purchase.
            btnNoADs.onClick.AddListener(delegate { Singleton<UILocalizedPopUp>.Instance.Show(UILocalizedPopUp.PopUpType.Warning); });
        }

        yield break;
    }

    public void SetSpeedSprite()
    {
        // Example: a saved speed of 1.5 gives index 1 and the middle icon; any unlisted value
        // gives 3, which equals the list length, so the icon is left unchanged.
        currSpeedTextureindex = GameSpeed(PreferencesDataManager.GetData().inputSensitivity);

        if (currSpeedTextureindex != speedList.Length)
        {
            for (int i = 0; i < speedList.Length; i++)
            {
                if (i == currSpeedTextureindex)
                {
                    speedtexture = speedList[i];
                }
            }

            Rect rect = new Rect(0, 0, speedtexture.width, speedtexture.height);
            // A new Sprite is built over the whole texture, pivoted at its centre, each time this
            // runs.
            imgCurrSpeed.sprite = Sprite.Create(speedtexture, rect, new Vector2(0.5f, 0.5f));
        }
    }

    /// <summary>
    /// Maps a saved speed to an icon index: 1 to 0, 1.5 to 1, 2 to 2, anything else to 3. Exact
    /// float comparison matches because GameSpeedSelect stores exactly these literals.
    /// </summary>
    public int GameSpeed(float gamespeed)
    {
        if (gamespeed == 1f)
        {
            return 0;
        }
        else if (gamespeed == 1.5f)
        {
            return 1;
        }
        else if (gamespeed == 2f)
        {
            return 2;
        }
        else
        {
            return 3;
        }
    }

    public void SetBGMSprite()
    {
        Texture2D texture;

        // The icon follows the saved flag, so it must be refreshed after anything changes that
        // flag.
        if (PreferencesDataManager.GetData().bgmSoundOn == true)
        {
            texture = BGMOntexture;
        }
        else
        {
            texture = BGMOfftexture;
        }
        imgCurrBGM.texture = texture;
    }

    public void SetEffectSprite()
    {
        Texture2D texture;

        if (PreferencesDataManager.GetData().effectSoundOn == true)
        {
            texture = EffectOntexture;
        }
        else
        {
            texture = EffectOfftexture;
        }
        imgCurrEffect.texture = texture;
    }

    public void SetLastVersion()
    {
        currentVersion.text = GlobalData.GetVersion();
    }

    public void ContinuePlay()
    {
        Singleton<UIPlay>.Instance.OnClickContinue();
        this.gameObject.SetActive(false);
    }
       
    public void LanguageOptionShow()
    {
        PlaySfxButtonClick();
        // The language list and main settings panel are swapped; LanguageOptionHide swaps them
        // back.
        languageOptions.gameObject.SetActive(true);
        SettingUI.gameObject.SetActive(false);
    }

    void LanguageOptionHide()
    {
        languageOptions.gameObject.SetActive(false);
        SettingUI.gameObject.SetActive(true);
        // Refreshes the label so a language picked in the list shows when returning to the main
        // panel.
        SetLanguage();
    }

    public void Hide()
    {
        PlaySfxButtonClick();

		// currScene comes from the last Show; in play the play UI reopens, in the lobby the lobby
		// is told settings closed.
		if (currScene == GlobalDefines.SCENE.Play)
		{
			uiplay.ReOpenAfterCloseOption();
		}
        else if (currScene == GlobalDefines.SCENE.Lobby)
        {
            Singleton<LobbyUIManager>.Instance.SettingUIOff();
        }

        this.gameObject.SetActive(false);
    }

    public void Show()
    {        
        this.gameObject.SetActive(true);
        
        // If neither scene is loaded, currScene keeps the value from the previous Show.
        if (UtilFunctions.IsLoadedScene(GlobalDefines.SCENE.Lobby))
        {
            currScene = GlobalDefines.SCENE.Lobby;
        }
        else if (UtilFunctions.IsLoadedScene(GlobalDefines.SCENE.Play))
        {
            currScene = GlobalDefines.SCENE.Play;
        }

        SetSpeedSprite();
        SetBGMSprite();
        SetEffectSprite();
        SetLanguage();
        SetLastVersion();

        // Always opens on the main panel, even if the language list was showing when last closed.
        LanguageOptionHide();

        // The no-ads button is hidden once no-ads is owned; nothing here shows it again.
        if (GlobalData.IsNoADs)
        {
            btnNoADs.gameObject.SetActive(false);
        }

        ChangeUIPosition();
    }

    public void BgSoundOnOff()
    {
        PlaySfxButtonClick();

        if (currScene == GlobalDefines.SCENE.Play)
        {
            // The scene manager handles the BGM change; the icon below is then read back from
            // preferences.
            PlayManager.Instance.MuteSound(SoundManager.TYPE.BGM);
        }
        else if (currScene == GlobalDefines.SCENE.Lobby)
        {
            LobbyManager.Instance.MuteSound(SoundManager.TYPE.BGM);
            // Only in the lobby is BGM restarted after the change.
            LobbyManager.Instance.PlayBGM();
        }
            
        SetBGMSprite();
    }

    public void EffectSoundOnOff()
    {
        PlaySfxButtonClick();

        if (currScene == GlobalDefines.SCENE.Play)
        {
            PlayManager.Instance.MuteSound(SoundManager.TYPE.EFFECT);
        }
        else if (currScene == GlobalDefines.SCENE.Lobby)
        {
            LobbyManager.Instance.MuteSound(SoundManager.TYPE.EFFECT);
        }

        SetEffectSprite();
    }

    public void GameSpeedSelect(SPEEDSELECT sellectSpeed)
    {
        // Defaults to 1f, matching SLOW, if the value is outside the three cases.
        float inputValue = 1f;
        switch (sellectSpeed)
        {
            case SPEEDSELECT.SLOW:
                inputValue = 1f;
                break;
            case SPEEDSELECT.NORMAL:
                inputValue = 1.5f;
                break;
            case SPEEDSELECT.FAST:
                inputValue = 2f;
                break;
        }
        PlaySfxButtonClick();

        if (currScene == GlobalDefines.SCENE.Play)
        {
            // Saving goes through the active scene's manager; with neither scene recorded nothing
            // is saved.
            PlayManager.Instance.SaveSelectedSensitivity(inputValue);
        }
        else if (currScene == GlobalDefines.SCENE.Lobby)
        {
            LobbyManager.Instance.SaveSelectedSensitivity(inputValue);
        }

        currgameSpeed = PreferencesDataManager.GetData().inputSensitivity;
    }

	/// <summary>
	/// Cycles forward with wrap, FAST (2) becoming SLOW (0). The index starts from the last
	/// SetSpeedSprite, so a saved 1.5 steps to FAST and saves 2f; the sprite is refreshed after
	/// saving.
	/// </summary>
	public void increaseSpeed()
	{
        currSpeedTextureindex++;
		if (currSpeedTextureindex > 2)
			currSpeedTextureindex = 0;
        GameSpeedSelect((SPEEDSELECT)currSpeedTextureindex);
        SetSpeedSprite();
	}

	/// <summary>
	/// Cycles backward with wrap, SLOW (0) becoming FAST (2).
	/// </summary>
	public void decreaseSpeed()
	{
        currSpeedTextureindex--;
		if (currSpeedTextureindex < 0)
            currSpeedTextureindex = 2;
        GameSpeedSelect((SPEEDSELECT)currSpeedTextureindex);
        SetSpeedSprite();
	}

    public void OnClickSetLanguage(GlobalDefines.LANGUAGE lang)
    {
        PlaySfxButtonClick();
        // Only saves the language; the settings label is refreshed when the language list closes.
        PreferencesDataManager.SetLanguage(lang);
    }

    public void SetLanguage()
    {
        string language = string.Empty;
        // A language not listed here leaves the label empty.
        switch (PreferencesDataManager.GetLanguage())
        {
            case GlobalDefines.LANGUAGE.Korean:
                language = "한국어";
                break;
            case GlobalDefines.LANGUAGE.English:
                language = "English";
                break;
            case GlobalDefines.LANGUAGE.ChineseSimplified:
                language = "中文(台灣)";
                break;
            case GlobalDefines.LANGUAGE.ChineseTraditional:
                language = "中文";
                break;
            case GlobalDefines.LANGUAGE.Japanese:
                language = "日本語";
                break;
        }
        currLanguage.text = language;
    }

    private void PlaySfxButtonClick()
    {
        // Click sounds play through the scene manager recorded by Show; with neither scene nothing
        // plays.
        if (currScene == GlobalDefines.SCENE.Play)
        {
            PlayManager.Instance.PlaySfxButtonClick();
        }
        else if (currScene == GlobalDefines.SCENE.Lobby)
        {
            LobbyManager.Instance.PlaySfxButtonClick();
        }
    }

    public void OnClickLanguageOptionHide()
    {
        PlaySfxButtonClick();
        LanguageOptionHide();
    }

    #region Ads
    public void OnClickRestoreIAP(bool success)
    {
    }
    #endregion

    #region Inapp
    public void OnNoAdsBuySuccess(Product p)
    {
        Debug.Log("ADXCtrl::NoAdsBuySuccess() - No ads buy Success !");

        // Only the no-ads product sets the flag and hides the banner, but the success popup shows
        // for any product.
        if (p.definition.id == NOADS_PRODUCT_ID)
        {
            GlobalData.IsNoADs = true;
            Pritavel.ADxEvent.ADxEvent.Instance.ShowBanner(false);
            ChangeUIPosition();
            // The purchase tracker may be absent, so it is checked before reporting the localized
            // price.
            if (Pritavel.TapjoyEvent.TapjoyEvent.Instance != null)
            {
                Pritavel.TapjoyEvent.TapjoyEvent.Instance.TrackPurchase((double)p.metadata.localizedPrice);
            }
        }
        Singleton<UILocalizedPopUp>.Instance.Show(UILocalizedPopUp.PopUpType.PaymentSuccess);
    }

    public void OnNoAdsBuyFailed(Product p, PurchaseFailureReason r)
    {
        Debug.Log("No ads buy failed...");
        Singleton<UILocalizedPopUp>.Instance.Show(UILocalizedPopUp.PopUpType.PaymentFail);
        // A failed purchase can still follow an earlier no-ads purchase, in which case the banner
        // stays hidden.
        if(ADsManager.IsNoadsBoughtBefore())
        {
            Debug.Log("IsNoadsBoughtBefore");
            Pritavel.ADxEvent.ADxEvent.Instance.ShowBanner(false);
        }
        ChangeUIPosition();
    }

    public void OnRestoreFinished(bool success)
    {
        Debug.Log("Restore Finished :" + success);
        // A successful restore hides the banner; ChangeUIPosition still moves panels only if the
        // no-ads flag is already set.
        if (success)
        {
            Pritavel.ADxEvent.ADxEvent.Instance.ShowBanner(false);
            ChangeUIPosition();
        }
    }

    #endregion

    public void ChangeUIPosition()
    {
        if (IsNoADs == true && IsUIPositionChanged == false)
        {
            // Raises the top edge offset of both panels by 100 units, e.g. an offsetMax.y of 0
            // becomes 100; the flag keeps repeated calls from adding another 100.
            SettingUI.GetComponent<RectTransform>().offsetMax += new Vector2(0f, 100f);
            languageOptions.GetComponent<RectTransform>().offsetMax += new Vector2(0f, 100f);
            IsUIPositionChanged = true;
        }
    }
}
