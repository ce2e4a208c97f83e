/*
 * Lobby panel that shows the current stage's picture, difficulty and best score. SettingStageInfo
 * and ResetStageInfo both read the stage row from TableStage and the saved record from
 * StageDataManager for GlobalData.stageID. They then load the matching sprite and format the
 * labels from localized strings. CloseStageUI in UIStageLvSelect calls ResetStageInfo so the panel
 * follows the chosen stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStageSelectPanelInLobby : MonoBehaviour
{
    private static UIStageSelectPanelInLobby _instance;

    [Header("[Settings]")]
    public Image imgStage;
    public Button openStageUIBtn;
    public Button openRankignUIBtn;
    public Text txtStageDifficulty;
    public Text txtHighestScore;

    [Header("[Debug]")]
    public TableStage.DataStage _tbData;
    public StageDataManager.Data data;
    private string stageLeveltxt;
    private string highScoretxt;
    private string upScoretext;

    public static UIStageSelectPanelInLobby Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(UIStageSelectPanelInLobby)) as UIStageSelectPanelInLobby;
                if (!_instance)
                {
                    var obj = new GameObject();
                    obj.name = typeof(UIStageSelectPanelInLobby).Name;
                    _instance = obj.AddComponent(typeof(UIStageSelectPanelInLobby)) as UIStageSelectPanelInLobby;
                }
            }
            return _instance;
        }
    }


    public IEnumerator SettingStageInfo()
    {
        // Story and Infinity modes read the same GlobalData.stageID and differ only in the order
        // of the two lookups. Any other mode leaves _tbData and data as they were.
        if (GlobalData.playMode == GlobalDefines.PLAY_MODE.Story)
        {
            _tbData = TableStage.Instance.GetDataByID(GlobalData.stageID);
            data = StageDataManager.GetData(_tbData.id);
        }
        else if(GlobalData.playMode == GlobalDefines.PLAY_MODE.Infinity)
        {
            data = StageDataManager.GetData(GlobalData.stageID);
            _tbData = TableStage.Instance.GetDataByID(GlobalData.stageID);
        }

        StartCoroutine(InsertStageImage(_tbData.mapSceneName));
        stageLeveltxt = Singleton<LobbyUIManager>.Instance.SetLocalizedText(44);
        highScoretxt = Singleton<LobbyUIManager>.Instance.SetLocalizedText(45);
        upScoretext = Singleton<LobbyUIManager>.Instance.SetLocalizedText(46);
        txtStageDifficulty.text = string.Format(stageLeveltxt, _tbData.difficulty);
        // A stage with no saved record shows a high score of 0.
        if (data == null)
        {
            txtHighestScore.text = string.Format(highScoretxt, 0);
        }
        else
        {
            txtHighestScore.text = string.Format(highScoretxt, data.highScore);
        }
        // Repeats the same lookups and label updates from GlobalData.stageID, so the panel ends in
        // the same state whatever the play mode.
        ResetStageInfo();
        yield break;
    }

    public void ResetStageInfo()
    {
        data = StageDataManager.GetData(GlobalData.stageID);
        _tbData = TableStage.Instance.GetDataByID(GlobalData.stageID);
        StartCoroutine(InsertStageImage(_tbData.mapSceneName));
        stageLeveltxt = Singleton<LobbyUIManager>.Instance.SetLocalizedText(44);
        highScoretxt = Singleton<LobbyUIManager>.Instance.SetLocalizedText(45);
        upScoretext = Singleton<LobbyUIManager>.Instance.SetLocalizedText(46);

        txtStageDifficulty.text = string.Format(stageLeveltxt, _tbData.difficulty);
        if (data == null)
        {
            txtHighestScore.text = string.Format(highScoretxt, 0);
        }
        else
        {
            txtHighestScore.text = string.Format(highScoretxt, data.highScore);
        }
    }

    IEnumerator InsertStageImage(string name)
    {
        string path = "UI/EpisodeSprites/";
        // The texture is looked up by the stage row's mapSceneName under UI/EpisodeSprites. The
        // sprite covers the whole texture with a centered pivot.
        Texture2D tex = Resources.Load(path + name) as Texture2D;
        Rect rect = new Rect(0, 0, tex.width, tex.height);
        imgStage.sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));
        // No yield comes before this, so the sprite is set as soon as the coroutine starts.
        yield break;
    }
}
