/*
 * Fills the shop scroll list with one card per shop-table row. LoadUIs loads the regular and
 * package prefabs from Resources and stops with a logged error if either is missing. StartLoad
 * then makes a card per row, using the package prefab when the row sells a character, and
 * refreshes every card's button state. UIShop uses DeleteAll and SnapTo to tear the list down and
 * reset its scroll position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class UIShopScrollList : MonoBehaviour
{
    private static UIShopScrollList _instance;

    [Header("[Debug]")]
    [SerializeField]
    private Transform contentPanel;
    [SerializeField]
    private GameObject _shopUnitPrefeab;
    [SerializeField]
    private GameObject _shopUnitSetPrefeab;

    public ScrollRect scrollRect;
    public RectTransform cotentRectTr;
    public Vector3 cotentRectTrposition;

    [SerializeField]
    SortedDictionary<int, TableShop.DataShop> defaultlist = new SortedDictionary<int, TableShop.DataShop>();
    [SerializeField]
    List<UIShopUnit> units = new List<UIShopUnit>();

    public static UIShopScrollList Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(UIShopScrollList)) as UIShopScrollList;
                if (!_instance)
                {
                    var obj = new GameObject();
                    obj.name = typeof(UIShopScrollList).Name;
                    _instance = obj.AddComponent(typeof(UIShopScrollList)) as UIShopScrollList;
                }
            }
            return _instance;
        }
    }


    /// <summary>
    /// The ScrollRect is looked up by object name, so an active ShopPanel object must be in the
    /// scene when this component wakes.
    /// </summary>
    private void Awake()
    {
        cotentRectTr = GetComponent<RectTransform>();
        scrollRect = GameObject.Find("ShopPanel").GetComponent<ScrollRect>();
    }

    public IEnumerator LoadUIs()
    {
        yield return StartCoroutine(LoadShopButton(GlobalData.abVer.uiShop, "UIShop", "UIShopUnitBox", "UIShopUnitBox_Set"));
    }

    private IEnumerator LoadShopButton(int bundleVersion, string assetBundleName, string assetName1, string assetName2)
    {
        string path = UtilFunctions.GetResourcesPath(assetBundleName);
        _shopUnitPrefeab = Resources.Load(path + assetName1) as GameObject;
        if (_shopUnitPrefeab == null)
        {
            Debug.LogError("Can't find asset: " + assetName1);
            yield break;
        }
        _shopUnitSetPrefeab = Resources.Load(path + assetName2) as GameObject;
        if (_shopUnitSetPrefeab == null)
        {
            Debug.LogError("Can't find asset: " + assetName2);
            yield break;
        }
        // StartLoad is started without waiting, but it has no yield before its loop, so all cards
        // are built before this routine ends.
        StartCoroutine(StartLoad());
    }

    public IEnumerator StartLoad()
    {
        // Clearing only drops references. The old card objects are removed by DeleteAll, which
        // UIShop calls when the window closes.
        units.Clear();
        foreach (var list in TableShop.Instance.dicData)
        {
            // A positive saleCharacterID marks a character package, which uses the set prefab.
            // Every other row uses the single-item prefab.
            if(list.Value.saleCharacterID > 0)
            {
                LoadPackageShopItem(list.Value);
            }
            else
            {
                LoadShopItem(list.Value);
            }
        }
        // Runs after all cards exist, because each card's button state reads the saved purchase
        // count seeded in SetShopUI.
        ButtonOnOFF();
        yield return 0;
    }

    public void LoadPackageShopItem(TableShop.DataShop data)
    {

        GameObject prefab = Instantiate(_shopUnitSetPrefeab);
        // Passing false keeps the prefab's local layout values under the new parent.
        prefab.transform.SetParent(contentPanel, false);
        UIShopUnit shopUnit = prefab.GetComponent<UIShopUnit>();
        shopUnit.SetShopUI(data);
        units.Add(shopUnit);
    }
    public void LoadShopItem(TableShop.DataShop data)
    {
        GameObject prefab = Instantiate(_shopUnitPrefeab);
        prefab.transform.SetParent(contentPanel, false);
        UIShopUnit shopUnit = prefab.GetComponent<UIShopUnit>();
        shopUnit.SetShopUI(data);
        units.Add(shopUnit);
    }

    public void SnapTo()
    {
        Canvas.ForceUpdateCanvases();
        cotentRectTrposition = new Vector3(0, 0, 0);
        // Forces a layout pass first, then puts the content's pivot on the scroll rect's own
        // origin, which resets the scroll position.
        cotentRectTr.position = scrollRect.transform.TransformPoint(cotentRectTrposition);
    }

    public void DeleteAll()
    {
        foreach (var unit in units)
        {
            // Cards that are already destroyed compare equal to null in Unity and are skipped.
            if (unit != null)
                Destroy(unit.gameObject);
        }
    }

    public void ButtonOnOFF()
    {
        foreach (var unit in units)
        {
            unit.ButtonOnOFF();
        }
    }
}
