/*
 * Collects episodes by following their nextID links, loads a sprite for each, and then shows one
 * episode at a time in its frame, enabling the previous and next buttons only where a neighbour
 * exists. SetEpisode and the step methods expect IDs that LoadUIs has gathered, or the dictionary
 * lookup throws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIEpisodePannel : MonoBehaviour
{
    #region For UI
    private Transform _transform;
    private UIEpisodeFrame _episodeFrame;
    [Header("Settings")]
    public Button btnPrev = null;
    public Button btnNext = null;
    #endregion

    public class EpisodeInfo
    {
        public TableEpisode.Data tbData;
        public bool unlocked;
        public Sprite sprite;
    }

    private Dictionary<int, EpisodeInfo> _dicEpisodeInfo = new Dictionary<int, EpisodeInfo>();


    private void Awake()
    {
        _transform = transform;
        _episodeFrame = GetComponentInChildren<UIEpisodeFrame>();
    }

    public IEnumerator LoadUIs()
    {
        TableEpisode.Data tbData = TableEpisode.Instance.GetDataByID(1);

        // The walk starts at episode ID 1 and ends when GetDataByID returns null; an ID met twice
        // makes Dictionary.Add throw.
        while(tbData != null)
        {
            EpisodeInfo info = new EpisodeInfo();
            info.tbData = tbData;
            info.unlocked = StageDataManager.HasEpisode(tbData.id);
            _dicEpisodeInfo.Add(tbData.id, info);

            tbData = TableEpisode.Instance.GetDataByID(tbData.nextID);
        }

        foreach(var info in _dicEpisodeInfo)
        {
            yield return StartCoroutine(LoadSprite(GlobalData.abVer.uiStageSelect, "UIStageSelect", info.Value.tbData.name, info.Value.tbData.id));
        }
    }

    public IEnumerator LoadSprite(int bundleVersion, string assetBundleName, string assetName, int episodeID)
    {
        string path = "UI/EpisodeSprites/";

        Texture2D texture = Resources.Load(path + assetName) as Texture2D;
        Rect rect = new Rect(0, 0, texture.width, texture.height);

        // The sprite spans the whole texture with a centred pivot; a 256 by 128 texture gives a
        // rect of (0, 0, 256, 128).
        _dicEpisodeInfo[episodeID].sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));

        yield break;
    }

    public int SetEpisode(int episodeID)
    {
        _episodeFrame.SetInfo(_dicEpisodeInfo[episodeID]);

        int prevEpisodeID = _dicEpisodeInfo[episodeID].tbData.prevID;
        // An ID of zero or less means no neighbour, so the button is disabled at either end of the
        // chain.
        if(prevEpisodeID > 0)
            btnPrev.interactable = true;
        else
            btnPrev.interactable = false;

        int nextEpisodeID = _dicEpisodeInfo[episodeID].tbData.nextID;
        if(nextEpisodeID > 0)
            btnNext.interactable = true;
        else
            btnNext.interactable = false;

        return episodeID;
    }

    public int SetPrevEpisde(int currEpisoeID)
    {
        int prevEpisodeID = _dicEpisodeInfo[currEpisoeID].tbData.prevID;

        // Without a previous episode the current ID comes back and nothing changes; for example,
        // current 3 with prevID 2 shows episode 2 and returns 2.
        if (prevEpisodeID <= 0)
            return currEpisoeID;

        return SetEpisode(prevEpisodeID);
    }

    public int SetNextEpisde(int currEpisoeID)
    {
        int nextEpisodeID = _dicEpisodeInfo[currEpisoeID].tbData.nextID;

        if (nextEpisodeID <= 0)
            return currEpisoeID;

        return SetEpisode(nextEpisodeID);
    }

}
