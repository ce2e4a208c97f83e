/*
 * Loads the lobby's UI prefabs from Resources, places each under one of two canvases, and records
 * it in a dictionary keyed by asset name so later calls can switch panels. LoadLoadingScreen and
 * LoadUIs run LoadUI one asset at a time, each waiting for the previous one to finish. The On
 * methods look up a panel by key, activate and show it, and usually hide the lobby except its
 * common parts. The Off methods restore the lobby, or for shop and settings restore whichever
 * panel LobbyManager.prevState names. Start binds the static CloseWind and OpenWind events to
 * deactivate and reactivate this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LobbyUIManager : Singleton<LobbyUIManager> {

	[HideInInspector]
	public Transform _transform;
    public Transform canvastransform;
    public Transform canvasLoadingtransform;
    /// <summary>
    /// Keyed by asset name, not bundle name. Dictionary.Add throws ArgumentException on a duplicate
    /// key, so loading the same asset twice fails at the Add.
    /// </summary>
    Dictionary<string, GameObject> _dicUIs = new Dictionary<string, GameObject>();
	public delegate void ClosingCurrentWindow();
    /// <summary>
    /// These events are static, but Start assigns them with "=" rather than "+=". Any earlier
    /// handlers are replaced, and the events end up pointing at the instance whose Start ran last.
    /// </summary>
    public static event ClosingCurrentWindow CloseWind;
	public delegate void OpenCurrentWindow();
	public static event OpenCurrentWindow OpenWind;
	

	void Start() {
		CloseWind = delegate {
			this.gameObject.SetActive(false);
		};
		OpenWind = delegate {
			this.gameObject.SetActive(true);
		};
	}

    private void Awake() {
        _transform = transform;
    }


    public IEnumerator LoadLoadingScreen()
    {
        // Waiting on LoadUI means the loading prefab is already instantiated under the loading
        // canvas before ShowUI is called.
        yield return StartCoroutine(LoadUI(GlobalData.abVer.uiCommon, "UICommon", "UILoading"));
        Singleton<UILoading>.Instance.ShowUI();
    }

    public IEnumerator LoadUIs()
    {
        // If one asset is missing, LoadUI logs it and ends, and the next asset still loads. The
        // reward panel is stored under "UIDailyReward", the third argument, and that key is what
        // RewardUIOn looks up.
        yield return StartCoroutine(LoadUI(GlobalData.abVer.uiLobby, "UILobby", "UILobby"));
        yield return StartCoroutine(LoadUI(GlobalData.abVer.uiSkillSelect, "UISkillSelect", "UISkillSelect"));
        yield return StartCoroutine(LoadUI(GlobalData.abVer.uiStageSelect, "UIStageLvSelect", "UIStageLvSelect"));
        yield return StartCoroutine(LoadUI(GlobalData.abVer.uiSetting, "UISetting", "UISetting"));
        yield return StartCoroutine(LoadUI(GlobalData.abVer.uiShop, "UIShop", "UIShop"));
        yield return StartCoroutine(LoadUI(GlobalData.abVer.uiReward, "Rewards", "UIDailyReward"));
    }

	IEnumerator LoadUI(int bundleVersion, string assetBundleName, string assetName) {
        // The load path is the bundle's resources path joined directly to the asset name. For
        // example, "UISetting" loads GetResourcesPath("UISetting") + "UISetting". When the load
        // fails, nothing is added to _dicUIs, so the matching On method finds no key and does
        // nothing.
        string resourcePath = UtilFunctions.GetResourcesPath(assetBundleName);
        GameObject gameObject = Resources.Load(resourcePath + assetName) as GameObject;
		if (gameObject == null) {
			Debug.LogError("Can't find asset: " + assetName);
			yield break;
		}

		GameObject ui_go = Object.Instantiate(gameObject) as GameObject;
		// Loading and title panels go under the loading canvas and stay active. The lobby goes
		// under the main canvas and stays active. Every other panel goes under the main canvas and
		// starts inactive until its On method runs. Passing false to SetParent keeps the prefab's
		// local layout relative to the new parent.
		if (assetName == "UILoading" || assetName == "UITitle") {
			ui_go.transform.SetParent(canvasLoadingtransform, false);
			_dicUIs.Add(assetName, ui_go);
            yield break;
		} else if (assetName == "UILobby") {
			ui_go.transform.SetParent(canvastransform, false);
			_dicUIs.Add(assetName, ui_go);
            yield break;
        }
        else {
			ui_go.transform.SetParent(canvastransform, false);
            if (assetName == "UISetting")
            {
                // The coroutine is hosted on this manager rather than on the new panel, so
                // deactivating the panel on the next line does not stop the sprite loading.
                StartCoroutine(Singleton<UISetting>.Instance.LoadSprite());
            }
            ui_go.SetActive(false);
			_dicUIs.Add(assetName, ui_go);
		}
		
	}

	/// <summary>
	/// Deactivates the UILoading object and activates the UILobby object. HideUI and ShowUI sit
	/// inside the loop, so an empty dictionary means neither is called.
	/// </summary>
	public void StartLobbyUI() {
		foreach (KeyValuePair<string, GameObject> ui in _dicUIs) {
			if (ui.Key == "UILoading") {
				ui.Value.SetActive(false);
            }
			else if (ui.Key == "UILobby") {
				ui.Value.SetActive(true);
			}
			Singleton<UILoading>.Instance.HideUI();
			Singleton<UILobby>.Instance.ShowUI();
		}
	}

	public void SkillUIOn() {
		// This is a linear scan by key that stops at the first match. If the panel was never
		// loaded, nothing happens and the lobby stays visible.
		foreach (KeyValuePair<string, GameObject> ui in _dicUIs) {
			if (ui.Key == "UISkillSelect") {
                ui.Value.SetActive(true);
				Singleton<UISkillSelect>.Instance.ShowUI();
				Singleton<UILobby>.Instance.HideExceptCommon();
                break;
			}
		}
	}

    /// <summary>
    /// The skill panel is not deactivated here. UISkillSelect.CloseWindow deactivates itself before
    /// calling this.
    /// </summary>
    public void SkillUIOFF()
    {
        Singleton<UILobby>.Instance.UILobbyOnOff();
        LobbyManager.Instance.CloseWndShowPlayer();

    }

	public void StageUIOn() {
		foreach (KeyValuePair<string, GameObject> ui in _dicUIs) {
			if (ui.Key == "UIStageLvSelect") {
                ui.Value.SetActive(true);
				Singleton<UIStageLvSelect>.Instance.ShowUI();
				Singleton<UILobby>.Instance.HideExceptCommon();
                break;
			}
		}
	}

	public void StageUIOFF() {
		Singleton<UILobby>.Instance.UILobbyOnOff();
		LobbyManager.Instance.CloseWndShowPlayer();
		
    }

    public void SettingUIOn() {
		// Unlike the skill and stage panels, opening settings does not hide the lobby. It only
		// hides the skill or stage panel recorded as the previous state.
		foreach (KeyValuePair<string, GameObject> ui in _dicUIs) {
			if (ui.Key == "UISetting") {
                ui.Value.SetActive(true);
				Singleton<UISetting>.Instance.Show();
                break;
			}
		}

		if (LobbyManager.Instance.prevState == LobbyManager.STATE.SKILLSELECT) {
			Singleton<UISkillSelect>.Instance.HideUI();
		}
		if (LobbyManager.Instance.prevState == LobbyManager.STATE.STAGESELECT) {
			Singleton<UIStageLvSelect>.Instance.HideUI();
		}

    }

	/// <summary>
	/// Restores the panel the player came from. For any prevState other than the three checked,
	/// nothing is restored, but the shop and setting buttons are still made available again.
	/// </summary>
	public void SettingUIOff() {
		if (LobbyManager.Instance.prevState == LobbyManager.STATE.SKILLSELECT) {
			// Show is used here rather than ShowUI. ShowUI would rebuild the skill list, while
			// Show only reactivates the panel and refreshes its position and auto-upgrade button.
			Singleton<UISkillSelect>.Instance.Show();
			Singleton<UILobby>.Instance.HideExceptCommon();
		}
		else if (LobbyManager.Instance.prevState == LobbyManager.STATE.STAGESELECT) {
			Singleton<UIStageLvSelect>.Instance.ShowUI();
			Singleton<UILobby>.Instance.HideExceptCommon();
		}
		else if (LobbyManager.Instance.prevState == LobbyManager.STATE.LOBBY) {
			Singleton<UILobby>.Instance.UILobbyOnOff();
			LobbyManager.Instance.CloseWndShowPlayer();
		}
        Singleton<UILobby>.Instance.SetShopAndSettingBtnAvailable();
    }

    public void MessageBoxUIOn() {
        foreach (KeyValuePair<string, GameObject> ui in _dicUIs)
        {
            if (ui.Key == "UIMessage")
            {
                ui.Value.SetActive(true);
                Singleton<UISetting>.Instance.Show();
				Singleton<UILobby>.Instance.HideExceptCommon();
                break;
            }
        }
    }
    public void MessageBoxUIOff() {
        Singleton<UILobby>.Instance.UILobbyOnOff();
        LobbyManager.Instance.CloseWndShowPlayer();
    }
    /// <summary>
    /// Unlike SettingUIOn, this also hides the lobby except its common parts.
    /// </summary>
    public void ShopUIOn()
    {
        foreach (KeyValuePair<string, GameObject> ui in _dicUIs)
        {
            if (ui.Key == "UIShop")
            {
                ui.Value.SetActive(true);
                Singleton<UIShop>.Instance.ShowUI();
                Singleton<UILobby>.Instance.HideExceptCommon();
                break;
            }
        }

        if (LobbyManager.Instance.prevState == LobbyManager.STATE.SKILLSELECT)
        {
            Singleton<UISkillSelect>.Instance.HideUI();
        }
        if (LobbyManager.Instance.prevState == LobbyManager.STATE.STAGESELECT)
        {
            Singleton<UIStageLvSelect>.Instance.HideUI();
        }


    }

	/// <summary>
	/// Close shop ui and return to LobbyUI accordingly with prev / current state
	/// </summary>
	public void ShopUIOFF() {
		
		Debug.Log(LobbyManager.Instance.prevState);
		// The same three-way restore as SettingUIOff, chosen by the state before the shop opened.
		if (LobbyManager.Instance.prevState == LobbyManager.STATE.SKILLSELECT) {
			Singleton<UISkillSelect>.Instance.Show();
			Singleton<UILobby>.Instance.HideExceptCommon();
		}
		else if (LobbyManager.Instance.prevState == LobbyManager.STATE.STAGESELECT) {
			Singleton<UIStageLvSelect>.Instance.ShowUI();
			Singleton<UILobby>.Instance.HideExceptCommon();
		}
		else if (LobbyManager.Instance.prevState == LobbyManager.STATE.LOBBY) {
			Singleton<UILobby>.Instance.UILobbyOnOff();
			LobbyManager.Instance.CloseWndShowPlayer();
		}

        Singleton<UILobby>.Instance.SetShopAndSettingBtnAvailable();
    }

    public void RewardUIOn()
    {
        foreach (KeyValuePair<string, GameObject> ui in _dicUIs)
        {
            if (ui.Key == "UIDailyReward")
            {
                ui.Value.SetActive(true);
                Singleton<UIDailyReward>.Instance.ShowDailyReward();
                Singleton<UILobby>.Instance.HideExceptCommon();
                break;
            }
        }
    }

    public void RewardUIOff()
    {
        Singleton<UILobby>.Instance.UILobbyOnOff();
        LobbyManager.Instance.CloseWndShowPlayer();
    }

	/// <summary>
	/// Reads the language from preferences on every call, so a language change takes effect on the
	/// next lookup.
	/// </summary>
	public string SetLocalizedText(int langID)
	{
		GlobalDefines.LANGUAGE curLang = PreferencesDataManager.GetLanguage();
		return TableLanguage.Instance.GetLocalizedString(curLang, langID);
	}

}
