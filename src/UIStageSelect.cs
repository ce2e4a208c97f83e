/*
 * Coordinates the episode panel and stage list on the stage select screen. LoadUIs starts from
 * GlobalData.episodeID, waits for both children to load, then shows that episode and its stages;
 * the previous and next handlers move the episode through the panel and rebuild the stage list for
 * the returned ID.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIStageSelect : Singleton<UIStageSelect>
{
    #region For Debug
    [SerializeField, Header("For Debug")]
    public int _currEpisodeID;
    #endregion

    #region Setting
    [SerializeField, Header("Settings")]
    public UIEpisodePannel episodePannel;
    public UIStageScrollList stageScroll;
    #endregion

    public IEnumerator LoadUIs()
    {
        _currEpisodeID = GlobalData.episodeID;

        yield return StartCoroutine(episodePannel.LoadUIs());

        yield return StartCoroutine(stageScroll.LoadUIs());

        episodePannel.SetEpisode(_currEpisodeID);

        stageScroll.SetStageList(_currEpisodeID);
    }

    public void OnClickPreviousEpisode()
    {
        // At the first episode the panel returns the same ID, and the list is rebuilt unchanged.
        _currEpisodeID = episodePannel.SetPrevEpisde(_currEpisodeID);
        stageScroll.SetStageList(_currEpisodeID);
    }

    public void OnClickNextEpisode()
    {
        _currEpisodeID = episodePannel.SetNextEpisde(_currEpisodeID);
        stageScroll.SetStageList(_currEpisodeID);
    }

    public void OnClickExitStageSelect()
    {
        Singleton<StageSelectScene>.Instance.ExitStageSelect();
    }
}
