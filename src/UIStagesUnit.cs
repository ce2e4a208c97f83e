/*
 * Fills one stage entry of the lobby's stage list from table data, saved stage progress and
 * localized format strings, and switches its select button between locked and playable. SetStageUI
 * sets up the entry and leaves it locked. ButtonOnOFF then unlocks it when saved data marks the
 * stage unlocked. Clicking select stores the stage ID globally and hands it to the lobby.
 */
using System.Collections;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.UI;

public class UIStagesUnit : MonoBehaviour
{
    [Header("[Debug]")] TableStage.DataStage _tbData;
    StageDataManager.Data _stagedata;

    [Header("[Settings]")] public Text txtStageName;
    public Image imgStage;
    public Image imagebutton;
    public Image[] imgSkillIcons;
    public Image[] imgBlockIcons;
    public Text txtHighestScore;
    public Text txtAdvancementScore;
    public Button SelectButton;
    public Button LeaderBoardButton;

    Texture2D imgSelect;
    Texture2D imgLock;

    string highScoretxt;
    string upScoretext;
    string stageLeveltxt;

    public RectTransform cotentRectTr;
    
    /// <summary>
    /// Until SetStageUI assigns a stage, the unit reports the first Infinity stage ID.
    /// </summary>
    int _currStageID = GlobalDefines.START_INFINITY_STAGE_ID; // 이 유닛이 갖고 있는 스테이지 ID 정보

    public int CurrStageID
    {
        get { return _currStageID; }
        protected set { _currStageID = value; }
    }

    public void SetStageUI(TableStage.DataStage data)
    {
        _tbData = data;
        if (GlobalData.playMode == GlobalDefines.PLAY_MODE.Infinity)
        {
            // Only Infinity mode with episode 0 builds the entry; any other stage returns here
            // with its texts and buttons left unset.
            if (data.episodeID != 0) return;
            {
                CurrStageID = _tbData.id;
                _tbData = TableStage.Instance.GetDataByID(data.id);
                _stagedata = StageDataManager.GetData(_tbData.id);
                stageLeveltxt = Singleton<LobbyUIManager>.Instance.SetLocalizedText((int)GlobalDefines.LANGUAGE_STRING.TITLE_STAGE_LEVEL_FORMAT);

                txtStageName.text = string.Format(stageLeveltxt, _tbData.difficulty);

                // LoadSprite has no yield before its end, so StartCoroutine runs it to completion
                // right here; imgLock is therefore loaded before ButtonInactive uses it below.
                StartCoroutine(LoadSprite(_tbData));

                highScoretxt = Singleton<LobbyUIManager>.Instance.SetLocalizedText((int)GlobalDefines.LANGUAGE_STRING.SCORE_HIGHEST_SCORE);
                upScoretext = Singleton<LobbyUIManager>.Instance.SetLocalizedText((int)GlobalDefines.LANGUAGE_STRING.SCORE_CLEAR_NEED_SCORE);

                // With no saved record, the high score shows 0.
                if (_stagedata == null) txtHighestScore.text = string.Format(highScoretxt, 0);
                else txtHighestScore.text = string.Format(highScoretxt, _stagedata.highScore);


                // The need-score text receives the clear score first and the difficulty second.
                int value = TableStage.Instance.GetDataByID(_currStageID).difficulty;
                txtAdvancementScore.text = string.Format(upScoretext, _tbData.advancementScore, value);

                SelectButton.onClick.AddListener(() => { ClickSelectBtn(); });
                // The lambda reads _currStageID when clicked, so it uses the ID current at that
                // moment.
                LeaderBoardButton.onClick.AddListener(() => { ShowLeaderBoardBtn(_currStageID); });
                // Every entry starts locked; ButtonOnOFF decides later whether it becomes
                // playable.
                ButtonInactive();
            }
        }
    }
    public IEnumerator LoadSprite(TableStage.DataStage tbData)
    {

        string path = "UI/EpisodeSprites/";
        Texture2D spriteTex;
        Rect rect;

        // The stage preview is loaded by the stage's map scene name from UI/EpisodeSprites/.
        spriteTex = Resources.Load(path + tbData.mapSceneName) as Texture2D;
        rect = new Rect(0, 0, spriteTex.width, spriteTex.height);
        imgStage.sprite = Sprite.Create(spriteTex, rect, new Vector2(0.5f, 0.5f));

        path = "UI/OptionSprites/";
        imgSelect = Resources.Load(path + "Icon_Play") as Texture2D;
        imgLock = Resources.Load(path + "Icon_Lock") as Texture2D;

        path = "UI/SkillIcon/";
        int skillamount = tbData.newSkillIDs.Length;
        string name = string.Empty;
        // Slots beyond the stage's new skills are hidden: with 3 slots and 2 new skill IDs, slot 2
        // is deactivated.
        for (int i = 0; i < imgSkillIcons.Length; i++)
        {
            if (i < skillamount)
            {
                name = TableSkill.Instance.GetDataByID(tbData.newSkillIDs[i]).name;
                spriteTex = Resources.Load(path + name) as Texture2D;
                // Each texture becomes a sprite covering its full size, with a centered pivot.
                rect = new Rect(0, 0, spriteTex.width, spriteTex.height);
                imgSkillIcons[i].sprite = Sprite.Create(spriteTex, rect, new Vector2(0.5f, 0.5f));
            }
            else
            {
                imgSkillIcons[i].gameObject.SetActive(false);
            }
        }
        path = "UI/IconZomBox/";
        int blockamount = tbData.newBlockIDs.Length;
        // Block icons follow the same rule, named by their block table entry under UI/IconZomBox/.
        for (int i = 0; i < imgBlockIcons.Length; i++)
        {
            if (i < blockamount)
            {
                name = TableBlock.Instance.GetDataByID(tbData.newBlockIDs[i]).name;
                spriteTex = Resources.Load(path + name) as Texture2D;
                rect = new Rect(0, 0, spriteTex.width, spriteTex.height);
                imgBlockIcons[i].sprite = Sprite.Create(spriteTex, rect, new Vector2(0.5f, 0.5f));
            }
            else
            {
                imgBlockIcons[i].gameObject.SetActive(false);
            }
        }
        yield break;
    }

    public void ScrollPositionToSpecificStage()
    {
        // Only the unit whose stage data matches the stage in GlobalData.stageID snaps the scroll
        // list to itself.
        if (_tbData == TableStage.Instance.GetDataByID(GlobalData.stageID))
        {
            cotentRectTr = GetComponent<RectTransform>();
            UIStageLvScrollList.Instance.SnapTo(cotentRectTr);
        }
    }

    public void ButtonOnOFF()
    {
        // A stage without saved data counts as locked.
        if (_stagedata == null || _stagedata.unlocked == false )
            ButtonInactive();

        else Buttonactive();
    }
    public void ButtonInactive()
    {
        // A new sprite is built from the lock texture on each call; LoadSprite must have run first
        // so that imgLock is set.
        Rect rect = new Rect(0, 0, imgLock.width, imgLock.height);
        imagebutton.sprite = Sprite.Create(imgLock, rect, new Vector2(0.5f, 0.5f));
        txtAdvancementScore.gameObject.SetActive(true);
        SelectButton.interactable = false;
    }
    public void Buttonactive()
    {
        Rect rect = new Rect(0, 0, imgSelect.width, imgSelect.height);
        imagebutton.sprite = Sprite.Create(imgSelect, rect, new Vector2(0.5f, 0.5f));
        // The play icon is moved 5 units up; ButtonInactive does not move it back.
        imagebutton.transform.localPosition = new Vector3(0, 5, 0);
        txtAdvancementScore.gameObject.SetActive(false);
        SelectButton.interactable = true;
    }

    public void ClickSelectBtn()
    {
        LobbyManager.Instance.PlaySfxButtonClick();
        // GlobalData.stageID is set before the lobby is told, so it is already current when
        // SelectedStage runs.
        GlobalData.stageID = CurrStageID;
        LobbyManager.Instance.SelectedStage(CurrStageID);
    }

    public void ShowLeaderBoardBtn(int stageId)
    {
        Singleton<UILobby>.Instance.OnClickShowOneLeaderboard(stageId);
    }
}
