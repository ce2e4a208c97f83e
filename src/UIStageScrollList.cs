/*
 * Fills a scroll list with one pooled button per stage of the chosen episode. LoadUIs must finish
 * first, since SetStageList instantiates from the loaded button prefab. Buttons are never
 * destroyed: the pool grows to the largest episode shown, and extra buttons stay hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIStageScrollList : MonoBehaviour
{
    #region For UI
    private Transform _transform;
    private GameObject _stageButtonPrefab;
    [Header("Settings")]
    public Transform contentPanel = null;
    #endregion

    private List<UIStageButton> _listButton = new List<UIStageButton>();

    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    public IEnumerator LoadUIs()
    {
        yield return StartCoroutine(LoadStageButton(GlobalData.abVer.uiStageSelect, "UIStageSelect", "StageButton"));
    }

    IEnumerator LoadStageButton(int bundleVersion, string assetBundleName, string assetName)
    {
        string path = UtilFunctions.GetResourcesPath(assetBundleName);

        _stageButtonPrefab = Resources.Load(path + assetName) as GameObject;
        if (_stageButtonPrefab == null)
        {
            Debug.LogError("Can't find asset: " + assetName);
            yield break;
        }
    }

    public void SetStageList(int episodeID)
    {
        // Hiding every pooled button first leaves those beyond this episode's stage count hidden.
        foreach (UIStageButton button in _listButton)
        {
            button.gameObject.SetActive(false);
        }

        List<TableStage.DataStage> listTbData = new List<TableStage.DataStage>();
        TableEpisode.Data tbEpisdoeData = TableEpisode.Instance.GetDataByID(episodeID);
        int stageID = tbEpisdoeData.startStageID;
        // Follows nextStageID from the episode's first stage until a stage is missing or belongs
        // to another episode.
        while (true)
        {
            TableStage.DataStage tbData = TableStage.Instance.GetDataByID(stageID);
            if (tbData == null || tbData.episodeID != episodeID)
                break;

            listTbData.Add(tbData);

            stageID = tbData.nextStageID;
        }

        if (listTbData.Count > _listButton.Count)
        {
            // For example, 8 stages with 5 pooled buttons creates 3 more.
            int countGap = listTbData.Count - _listButton.Count;
            for (int i = 0; i < countGap; i++)
            {
                GameObject goButton = Instantiate(_stageButtonPrefab);
                // Passing false keeps the prefab's local position, rotation and scale under the
                // content panel.
                goButton.transform.SetParent(contentPanel, false);

                UIStageButton button = goButton.GetComponent<UIStageButton>();
                _listButton.Add(button);

                // New buttons start hidden and are shown by the loop below only when used.
                goButton.SetActive(false);
            }
        }

        for (int i = 0; i < listTbData.Count; i++)
        {
            _listButton[i].Setup(listTbData[i]);
            StageDataManager.Data data = StageDataManager.GetData(listTbData[i].id);
            _listButton[i].SetData(data);
            _listButton[i].gameObject.SetActive(true);
        }
    }


}
