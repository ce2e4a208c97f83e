/*
 * Builds the stage-select list. On Awake it caches its transforms and the StagePanel scroll rect,
 * then starts LoadUIs. LoadUIs loads the stage-card prefab from Resources and, if it is found,
 * creates one card per selected stage in reversed order. It then enables the buttons of unlocked
 * stages and lets each card adjust the scroll position. SnapTo shifts the content relative to a
 * target card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class UIStageLvScrollList : MonoBehaviour
{
    private static UIStageLvScrollList _instance;

    [SerializeField]
    [Header("[Debug]")]
    private Transform contentPanel;
    [SerializeField]
    private GameObject _stagePrefab;

    public ScrollRect scrollRect;
    public RectTransform cotentRectTr;
    private List<TableStage.DataStage> _listStages = new List<TableStage.DataStage>();
    public List<UIStagesUnit> units = new List<UIStagesUnit>();

    public static UIStageLvScrollList Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(UIStageLvScrollList)) as UIStageLvScrollList;
                if (!_instance)
                {
                    var obj = new GameObject();
                    obj.name = typeof(UIStageLvScrollList).Name;
                    _instance = obj.AddComponent(typeof(UIStageLvScrollList)) as UIStageLvScrollList;
                }
            }
            return _instance;
        }
    }

    public void SnapTo(RectTransform target)
    {
        Canvas.ForceUpdateCanvases();
        // Both points are taken into the scroll rect's local space. With the content at (0,0) and
        // the target at (0,-300), the result is (0,300), lifting the content by the target's
        // offset.
        cotentRectTr.anchoredPosition = (scrollRect.transform).InverseTransformPoint(cotentRectTr.position) 
            - (scrollRect.transform).InverseTransformPoint(target.transform.position);
    }

    private void Awake()
    {
        _listStages.Clear();
        contentPanel = GetComponent<Transform>();
        cotentRectTr = GetComponent<RectTransform>();
        // Found by name, so an active StagePanel object must be in the scene when this wakes.
        scrollRect = GameObject.Find("StagePanel").GetComponent<ScrollRect>();
        units.Clear();

        StartCoroutine(LoadUIs());
    }

    public IEnumerator LoadUIs()
    {
        yield return StartCoroutine(LoadStageButtons(GlobalData.abVer.uiStageSelect, "UIStageLvSelect", "UIStageUnitBox"));
    }

    private IEnumerator LoadStageButtons(int bundleVersion, string assetBundleName, string assetName1)
    {
        string path = UtilFunctions.GetResourcesPath(assetBundleName);
        _stagePrefab = Resources.Load(path + assetName1) as GameObject;
        if (_stagePrefab == null)
        {
            Debug.LogError("Can't find asset: " + assetName1);
            yield break;
        }
        LoadStages();
    }


    public void LoadStages()
    {
        foreach (var item in TableStage.Instance.dicData)
        {
            //모드별로 Instance시 데이터가 안 뜨는 현상이 있어서 우선 무한모드에만 에피소드 ID가 0으로 나오도록 보정했음
            if (GlobalData.playMode == GlobalDefines.PLAY_MODE.Infinity && item.Value.episodeID == 0)
            {
                _listStages.Add(item.Value);
            }
        }

        // Reverses the order in which the table yielded the rows, so its last matching stage
        // becomes the first card.
        _listStages.Reverse();

        foreach (TableStage.DataStage item in _listStages)
        {
            GameObject prefab = Instantiate(_stagePrefab);
            prefab.transform.SetParent(contentPanel, false);
            UIStagesUnit stageUnit = prefab.GetComponent<UIStagesUnit>();
            stageUnit.SetStageUI(item);
            units.Add(stageUnit);
        }
        // Unlocking and scrolling need every card in units, so both run only after the loop.
        ToUnlockNextStageButton();
        ScrollPositionToSpecificStage();
    }

    public void ToUnlockNextStageButton()
    {
        foreach (var unit in units)
        {
            // Stages with no saved data return null and keep the state their card set. The null
            // check guards the unlocked read.
            if (StageDataManager.GetData(unit.CurrStageID) != null)
                if (StageDataManager.GetData(unit.CurrStageID).unlocked)
                {
                    unit.ButtonOnOFF();
                }
        }
    }

    public void ScrollPositionToSpecificStage()
    {
        foreach (var unit in units)
        {
            unit.ScrollPositionToSpecificStage();
        }
    }
}
