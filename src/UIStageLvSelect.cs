/*
 * Stage-select window controller. ShowUI opens the window and its content, and LoadUIs resets
 * currMap and waits for the stage list to build. Escape or CloseStageUI hides the window, tells
 * LobbyUIManager and refreshes the lobby stage panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIStageLvSelect : Singleton<UIStageLvSelect>, IUIConvertible
{
    [Header("For Debug")]
    public string currMap = null;

    [HideInInspector]
    public Canvas _canvas;

    [Header("Settings")]
    public UIStageLvScrollList stageScroll;

    public GameObject ScrollContentPanel;

    public bool IsUIPositionChanged { get; set; }
    public bool IsNoADs => GlobalData.IsNoADs;
    public GameObject movedByAds;

    void Update()
    {
        // Update runs only while the window is active, so Escape closes only an open window.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseStageUI();
        }
    }

    public IEnumerator LoadUIs()
    {
        currMap = string.Empty;
        yield return StartCoroutine(stageScroll.LoadUIs());
    }

    /// <summary>
    /// Stage Select UI SHOW
    /// </summary>
    public void ShowUI()
    {
        gameObject.SetActive(true);
        ScrollContentPanel.SetActive(true);
        ChangeUIPosition();
    }

    /// <summary>
    /// Stage Select UI Hide
    /// </summary>
    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    public void CloseStageUI()
    {
        LobbyManager.Instance.PlaySfxButtonClick();
        gameObject.SetActive(false);
        Singleton<LobbyUIManager>.Instance.StageUIOFF();
        UIStageSelectPanelInLobby.Instance.ResetStageInfo();
    }

    public void ChangeUIPosition()
    {
        // Raises both offsets to move the panel up by 100 units while keeping its size. The flag
        // stops repeated ShowUI calls from stacking the shift.
        if (IsNoADs && !IsUIPositionChanged)
        {
            movedByAds.GetComponent<RectTransform>().offsetMax += new Vector2(0, 100);
            movedByAds.GetComponent<RectTransform>().offsetMin += new Vector2(0, 100);
            IsUIPositionChanged = true;
        }
    }
}
