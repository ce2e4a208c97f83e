/*
 * Shop window controller. ShowUI turns the window on, builds the item cards through
 * UIShopScrollList and resets the list position. CloseWindow destroys those cards, tells
 * LobbyUIManager the shop is off and hides the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIShop : Singleton<UIShop>
{
    [Header("For Debug")]
    public string currType = null;
    [HideInInspector]
    public Canvas _canvas;
    [Header("Settings")]
    public UIShopScrollList shoplScroll;
    public GameObject ScrollContentPanel;

    public IEnumerator LoadUIs()
    {
        currType = string.Empty;
        yield return StartCoroutine(shoplScroll.LoadUIs());
    }

    public void ShowUI()
    {
        gameObject.SetActive(true);
        ScrollContentPanel.SetActive(true);
        // The load runs up to its first yield at once, so the cards exist before SnapTo runs.
        StartCoroutine(UIShopScrollList.Instance.LoadUIs());
        UIShopScrollList.Instance.SnapTo();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    public void CloseWindow()
    {
        UIShopScrollList.Instance.DeleteAll();
        Singleton<LobbyUIManager>.Instance.ShopUIOFF();
        gameObject.SetActive(false);
    }
}
