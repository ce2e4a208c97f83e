/*
 * Drives one upgrade row in the skill list for four kinds of upgrade. Ball, car and player levels
 * are kept in user data and described by DefaultSkillInfo; table skills are kept in
 * SkillDataManager and described by Skillnfo. A SetSkillUI overload records the kind in TableType,
 * loads the icon, builds the current and next level info, fills the texts through Setting and
 * binds the button to Click. Click spends gold, raises the level through LobbyManager, rebuilds
 * the info, redraws and asks UISkillScrollList to refresh; ButtonOnOFF and Buttonactive decide the
 * button state. TableType and maxLevel steer nearly every branch, so a SetSkillUI overload must
 * run before the other methods.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;


public class UISkillsUnit : MonoBehaviour
{

    private static UISkillsUnit _instance;

    [Header("[For Debug]")]
    private TableSkill.Data _tbData;
    private TableBall.Data _tbballData;
    private TableCar.Data _tbcarData;
    private TablePlayer.Data _tbplayerData;
    private TableBallLevel.Data _tbballlevelData;
    private TableCarLevel.Data _tbcarlevelData;
    private TablePlayerLevel.Data _tbplayerlevelData;
    /// <summary>
    /// Set by Buttonactive. It is true while the player who owns a PlayerUnique skill is not owned,
    /// and false once that player is owned.
    /// </summary>
    public bool isLock;

    /// <summary>
    /// Records which table the row was built from. It stays NONE until a SetSkillUI overload runs,
    /// and with NONE, Setting, ButtonOnOFF and Buttonactive change nothing on screen.
    /// </summary>
    public enum TABLETYPE
    {
        NONE,
        TABLEBALL,
        TABLECAR,
        TABLEPLAYER,
        TABLESKILL
    }

    [Header("[Settings]")]
    public Image imgSkill;
    public Text txtSkillName;
    public Text txtSkillLevel;
    public Text txtSkilldesc;
    public Button button;
    public Text txtCost;
    public Text txtBenefit;
    public Text txtLevelUpText;

    public ColorBlock buttonBaseColor;
    Button skillUnitcolor;
    public Image locked;
    public Text playername;

    /// <summary>
    /// Level info for table skills. currInfo is the owned level and nextInfo is the level the
    /// button buys.
    /// </summary>
    public GlobalDefines.Skillnfo currInfo;
    public GlobalDefines.Skillnfo nextInfo;

    /// <summary>
    /// The same pair for ball, car and player upgrades.
    /// </summary>
    public GlobalDefines.DefaultSkillInfo currdefaultInfo;
    public GlobalDefines.DefaultSkillInfo  nextdefaultInfo;

    public SkillDataManager.Data skilldata;

    public UserDataManager.Data  userdata;

    /// <summary>
    /// Localized description shown whenever the level info carries an empty desc.
    /// </summary>
    string descSentence = string.Empty;
    /// <summary>
    /// Highest reachable level. It is passed in for ball, car and player rows and read from the
    /// skill's own info for table skills.
    /// </summary>
    int maxLevel = 1;

    public TABLETYPE TableType = TABLETYPE.NONE;

    /// <summary>
    /// Returns the cached instance if set, otherwise any UISkillsUnit found in the scene, otherwise
    /// one added to a new GameObject named _UISkillsUnit.
    /// </summary>
    public static UISkillsUnit Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(UISkillsUnit)) as UISkillsUnit;

                if (!_instance)
                {
                    GameObject obj = new GameObject();
                    obj.name = "_UISkillsUnit";
                    _instance = obj.AddComponent(typeof(UISkillsUnit)) as UISkillsUnit;
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Builds a ball row from the saved ballLevel. nextdefaultInfo is only built below maxLevel; at
    /// the cap it keeps its previous value and Setting shows MAX.
    /// </summary>
    public void SetSkillUI (TableBall.Data data, int maxLevelCount)
    {
        TableType = TABLETYPE.TABLEBALL;

        _tbballData = data;

        _tbballlevelData = TableBallLevel.Instance.GetData(_tbballData.levelID, UserDataManager.GetData().ballLevel);

        maxLevel = maxLevelCount;

        txtSkillName.text = LobbyUIManager.Instance.SetLocalizedText(_tbballData.langSkillNameID);
        descSentence = LobbyUIManager.Instance.SetLocalizedText(_tbballData.langSkillDescID);

        // LoadSprite finishes within its first step, so the icon is set before the next line runs.
        StartCoroutine(LoadSprite("SkillBallLevel"));

        currdefaultInfo = UtilFunctions.GetDefaultSkillInfo (TableType, data.levelID, _tbballlevelData.level, descSentence);
        if (currdefaultInfo.level < maxLevel)
        {
            nextdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, data.levelID, _tbballlevelData.level + 1, descSentence);
        }

        Setting();

        // The lambda reads the level when tapped, not when registered, so it sees later upgrades.
        // Click adds one to that level.
        button.onClick.AddListener(() =>
            {
                Click(UserDataManager.GetData().ballLevel);
            });
    }

    /// <summary>
    /// Same flow as the ball overload, keyed on carLevel and the SkillCarLevel icon.
    /// </summary>
    public void SetSkillUI(TableCar.Data data, int maxLevelCount)
    {
        TableType = TABLETYPE.TABLECAR;

        _tbcarData = data;

        _tbcarlevelData = TableCarLevel.Instance.GetData(_tbcarData.levelID, UserDataManager.GetData().carLevel);

        maxLevel = maxLevelCount;

        txtSkillName.text = LobbyUIManager.Instance.SetLocalizedText (_tbcarData.langSkillNameID);
        descSentence = LobbyUIManager.Instance.SetLocalizedText (_tbcarData.langSkillDescID);

        StartCoroutine(LoadSprite("SkillCarLevel"));

        currdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, data.levelID, _tbcarlevelData.level, descSentence);
        if (currdefaultInfo.level < maxLevel)
        {
            nextdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, data.levelID, _tbcarlevelData.level+1, descSentence);
        }
        
        Setting();

        button.onClick.AddListener(() =>
            {
                Click(UserDataManager.GetData().carLevel);
            });
    }

    /// <summary>
    /// Same flow again, keyed on playerLevel and the SkillPlayerLevel icon.
    /// </summary>
    public void SetSkillUI(TablePlayer.Data data, int maxLevelCount)
    {
        TableType = TABLETYPE.TABLEPLAYER;

        _tbplayerData = data;

        _tbplayerlevelData = TablePlayerLevel.Instance.GetData(_tbplayerData.levelID, UserDataManager.GetData().playerLevel);

        maxLevel = maxLevelCount;

        txtSkillName.text = LobbyUIManager.Instance.SetLocalizedText (_tbplayerData.langSkillNameID);
        descSentence = LobbyUIManager.Instance.SetLocalizedText (_tbplayerData.langSkillDescID);

        StartCoroutine(LoadSprite("SkillPlayerLevel"));

        currdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, data.levelID, _tbplayerlevelData.level, descSentence);
        if (currdefaultInfo.level < maxLevel)
        {
            nextdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, data.levelID, _tbplayerlevelData.level+1, descSentence);
        }
        
        Setting();

        button.onClick.AddListener(() =>
            {
                Click(UserDataManager.GetData().playerLevel);
            });
    }

    /// <summary>
    /// Table-skill row. currInfo starts at level 1 rather than the saved level;
    /// SetSkillLeveltxtFromUserData later swaps in the saved level.
    /// </summary>
    public void SetSkillUI(TableSkill.Data data)
    {
        TableType = TABLETYPE.TABLESKILL;

        _tbData = data;
        txtSkillName.text = LobbyUIManager.Instance.SetLocalizedText (data.langNameID);
        descSentence = LobbyUIManager.Instance.SetLocalizedText (data.langDescID);

        StartCoroutine(LoadSprite(data.name));

        // For a PlayerUnique skill, shows the name of the player whose skillID matches. With
        // several matches, the last one in listData wins.
        if (data.type == Skill.TYPE.PlayerUnique)
        {
            foreach (TablePlayer.Data pdata in TablePlayer.Instance.listData)
            {
                if (pdata.skillID == data.id)
                {
                    playername.text = LobbyUIManager.Instance.SetLocalizedText (pdata.langID);
                }
            }
        }

        currInfo = UtilFunctions.GetSkillInfo(data.id, 1, descSentence);
        // Unlike the other overloads, the cap comes from the skill's own info.
        maxLevel = currInfo.maxlevel;

        if (currInfo.level < maxLevel)
        {
            nextInfo = UtilFunctions.GetSkillInfo(data.id, currInfo.level + 1, descSentence);
        }
           


        Setting();

        // Click receives this skill's saved level at the moment of the tap.
        button.onClick.AddListener(() =>
            {
                Click(SkillDataManager.GetData(currInfo.id).level);
            });
    }

    /// <summary>
    /// Redraws level, cost, benefit and description from the current info. At or past maxLevel it
    /// shows MAX, clears the cost and disables the button. Otherwise it rebuilds the next-level
    /// info and shows the gain between the two levels.
    /// </summary>
    public void Setting()
    {
        if (TableType == TABLETYPE.TABLESKILL)
        {
            if (currInfo.level >= maxLevel)
            {
                txtSkillLevel.text = currInfo.level.ToString();
                txtCost.text = string.Empty;
                txtBenefit.text = "MAX";
                ButtonInactive();
            }
            else
            {
                // The description is localized again on each redraw, so an info without a desc
                // still has text.
                descSentence = LobbyUIManager.Instance.SetLocalizedText (_tbData.langDescID);
                if (currInfo.desc == string.Empty)
                {
                    txtSkilldesc.text = descSentence;
                }
                else
                {
                    txtSkilldesc.text = currInfo.desc;
                }
                nextInfo = UtilFunctions.GetSkillInfo(_tbData.id, currInfo.level + 1, descSentence);
                txtSkillLevel.text = currInfo.level.ToString();
                // The gain is rounded to two decimals. Example: current value1 1.2 and next 1.35
                // give 0.15 × 100 = 15, which rounds to 15 and divides back to 0.15. The result
                // fills the current level's benefit format.
                txtBenefit.text = string.Format(currInfo.benefit, Mathf.Round((nextInfo.value1 - currInfo.value1) * 100.0f) / 100.0f);
                txtCost.text = nextInfo.cost.ToString();
            }
        }
        else if (TableType == TABLETYPE.TABLEBALL || TableType == TABLETYPE.TABLECAR || TableType == TABLETYPE.TABLEPLAYER )
        {
            if (currdefaultInfo.level >= maxLevel)
            {
                txtCost.text = String.Empty;
                txtBenefit.text = "MAX";
                ButtonInactive();
            }
            else
            {
                // The next level is the saved level plus one, so a saved ballLevel of 3 builds
                // info for level 4.
                if (TableType == TABLETYPE.TABLEBALL)
                {
                    int level = UserDataManager.GetData ().ballLevel;
                    level++;

                    nextdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, _tbballData.levelID, level, descSentence);
                }
                else if (TableType == TABLETYPE.TABLECAR)
                {
                    int level = UserDataManager.GetData ().carLevel;
                    level++;

                    nextdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, _tbcarData.levelID, level, descSentence);
                }
                else if (TableType == TABLETYPE.TABLEPLAYER)
                {
                    int level = UserDataManager.GetData ().playerLevel;
                    level++;

                     nextdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, _tbplayerData.levelID, level, descSentence);
                }

                txtSkillLevel.text = currdefaultInfo.level.ToString();
                txtCost.text = nextdefaultInfo.cost.ToString();

                // Car and player formats take two gains, value1 and value2; the ball format takes
                // one. This branch uses the next level's benefit format, unlike the skill branch.
                if (TableType == TABLETYPE.TABLECAR)
                {
                    txtBenefit.text = string.Format(nextdefaultInfo.benefit, Mathf.Round((nextdefaultInfo.value1 - currdefaultInfo.value1) * 100.0f) / 100.0f,  Mathf.Round((nextdefaultInfo.value2 - currdefaultInfo.value2) * 100.0f) / 100.0f);

                }
                else if (TableType == TABLETYPE.TABLEPLAYER)
                {
                    txtBenefit.text = string.Format(nextdefaultInfo.benefit, Mathf.Round((nextdefaultInfo.value1 - currdefaultInfo.value1) * 100.0f) / 100.0f,  Mathf.Round((nextdefaultInfo.value2 - currdefaultInfo.value2) * 100.0f) / 100.0f);
                     }
                else if (TableType == TABLETYPE.TABLEBALL)
                {
                    txtBenefit.text = string.Format(nextdefaultInfo.benefit, Mathf.Round((nextdefaultInfo.value1 - currdefaultInfo.value1) * 100.0f) / 100.0f);
                 }

                // Falls back to the localized sentence when the level info has no description of
                // its own.
                if (currdefaultInfo.desc == string.Empty)
                {
                    txtSkilldesc.text = descSentence;
                }
                else
                {
                    txtSkilldesc.text = currdefaultInfo.desc;
                }

            }
        }
    }

    /// <summary>
    /// Re-reads the saved level for this row's kind, rebuilds the current info at that level,
    /// writes the level text and redraws. Ball, car and player rows reuse currdefaultInfo.id as the
    /// table key. With TableType NONE the level text shows 0.
    /// </summary>
    public void SetSkillLeveltxtFromUserData ()
    {
        int level = 0;

        switch (TableType)
        {
            case TABLETYPE.TABLEBALL:
            {
                level = UserDataManager.GetData().ballLevel;
                currdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, currdefaultInfo.id, level, descSentence);
            }
            break;

            case TABLETYPE.TABLECAR:
            {
                level = UserDataManager.GetData().carLevel;
                currdefaultInfo = UtilFunctions.GetDefaultSkillInfo (TableType, currdefaultInfo.id, level, descSentence);
            }
            break;

            case TABLETYPE.TABLEPLAYER:
            {
                level = UserDataManager.GetData().playerLevel;
                currdefaultInfo = UtilFunctions.GetDefaultSkillInfo (TableType, currdefaultInfo.id, level, descSentence);
            }
            break;

            case TABLETYPE.TABLESKILL:
            {
                level = SkillDataManager.GetData(currInfo.id).level;
                currInfo = UtilFunctions.GetSkillInfo(currInfo.id, level, descSentence);
            }
            break;
        }

        txtSkillLevel.text = level.ToString();

        Setting();
    }

    /// <summary>
    /// Coroutine that completes at once. It paints all four button states with the colour whose key
    /// equals the skill type's integer value. ColorBlock is a struct, so the copy is edited and
    /// assigned back. When no key matches, the colours stay as they were.
    /// </summary>
    public IEnumerator SettingBaseColor(Skill.TYPE typeName, Dictionary<int, Color> dic)
    {
        skillUnitcolor = GetComponent<Button>();

        buttonBaseColor = skillUnitcolor.colors;
        
        foreach (KeyValuePair<int, Color> pair in dic)
        {
            if (pair.Key == (int)typeName)
            {
                buttonBaseColor.disabledColor = pair.Value;
                buttonBaseColor.highlightedColor = pair.Value;
                buttonBaseColor.pressedColor = pair.Value;
                buttonBaseColor.normalColor = pair.Value;
                
                skillUnitcolor.colors = buttonBaseColor;
            }
        }
        
        yield break;
    }

    public IEnumerator LoadSprite(string name)
    {
        string path = "UI/SkillIcon/";

        // The icon is loaded from Resources at UI/SkillIcon/ plus the name and becomes a
        // full-texture sprite with a centred pivot. A missing texture leaves null, and the width
        // read throws.
        Texture2D texture = Resources.Load(path + name) as Texture2D;
        Rect rect = new Rect(0, 0, texture.width, texture.height);
        imgSkill.sprite = Sprite.Create(texture, rect, new Vector2(0.5f, 0.5f));

        yield break;
    }

    /// <summary>
    /// Hides the lock icon, then disables the button if no saved data exists for the row. Otherwise
    /// Buttonactive decides, and for PlayerUnique skills it can turn the lock back on.
    /// </summary>
    public void ButtonOnOFF()
    {
        if (TableType == TABLETYPE.TABLESKILL)
        {
            locked.enabled = false;

            skilldata = SkillDataManager.GetData(currInfo.id);

            if (skilldata == null)
            {
                ButtonInactive();
            }
            else
            {
                Buttonactive();
            }
        }
        else if (TableType == TABLETYPE.TABLEBALL ||TableType == TABLETYPE.TABLECAR ||TableType == TABLETYPE.TABLEPLAYER)
        {
            locked.enabled = false;

            userdata = UserDataManager.GetData();

            if (userdata == null)
            {
                ButtonInactive();
            }
            else
            {
                Buttonactive();
            }
        }
    }

    /// <summary>
    /// Red cost text marks an unavailable upgrade. Vector4 converts implicitly to Color.
    /// </summary>
    public void ButtonInactive()
    {
        button.interactable = false;

        txtCost.color = new Vector4(1f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Enables the button only when gold is non-zero, covers the next cost, and the next level is
    /// within maxLevel. Example: 500 gold against a 600 cost disables it.
    /// </summary>
    public void Buttonactive()
    {
        int gold = UserDataManager.GetData().gold;

        if (TableType == TABLETYPE.TABLESKILL)
        {
            if (gold == 0 || nextInfo.cost > gold || maxLevel < currInfo.level + 1)
            {
                ButtonInactive();
            }
            else
            {
                button.interactable = true;

                txtCost.color = new Vector4(1f, 1f, 1f, 1f);
            }

            // For PlayerUnique skills these checks run in order, and each may overwrite the
            // previous result. First comes the selected-player comparison, then ownership (which
            // also sets the lock), and last the gold and level test.
            if (_tbData.type == Skill.TYPE.PlayerUnique)
            {
                foreach (TablePlayer.Data pdata in TablePlayer.Instance.listData)
                {
                    if (pdata.skillID == _tbData.id)
                    {
                        if (pdata.id != TablePlayer.Instance.GetDataByID(UserDataManager.GetData().selectedPlayerID).skillID)
                        {
                            ButtonInactive();
                        }

                        #region playeriskill
                        if(!PlayerDataManager.HasPlayer(pdata.id))
                        {
                            ButtonInactive();

                            locked.enabled = true;

                            isLock = true;
                        }
                        else if (PlayerDataManager.HasPlayer(pdata.id))
                        {
                            locked.enabled = false;

                            isLock = false;

                            button.interactable = true;

                            txtCost.color = new Vector4(1f, 1f, 1f, 1f);
                        }
                        #endregion

                        if (gold == 0 || nextInfo.cost > gold || maxLevel < nextInfo.level)
                        {
                            ButtonInactive();
                        }
                    }
                }
            }
        }
        else if (TableType == TABLETYPE.TABLEBALL || TableType == TABLETYPE.TABLECAR || TableType == TABLETYPE.TABLEPLAYER )
        {
            if (gold == 0 || nextdefaultInfo.cost > gold || maxLevel < nextdefaultInfo.level)
            {
                ButtonInactive();
            }
            else
            {
                button.interactable = true;

                txtCost.color = new Vector4(1f, 1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Buys one level and returns 1. It returns 0 with the button disabled when gold or the cap
    /// stops the purchase. The level argument is the saved level before the purchase.
    /// </summary>
    public int Click(int level)
    {
        // Both next costs are compared with gold, whatever kind the row is.
        if (nextInfo.cost > UserDataManager.GetData().gold || nextdefaultInfo.cost > UserDataManager.GetData().gold)
        {
            UISkillScrollList.Instance.ButtonOnOFF();

            ButtonInactive();

            return 0;
        }

        // level becomes the target level. A saved 4 with maxLevel 5 gives 5, which passes the cap
        // check below and takes the at-cap branches.
        level++;

        if (TableType == TABLETYPE.TABLEBALL)
        {
            if (level > maxLevel)
            {
                ButtonInactive();

                return 0;
            }
        }
        else if (TableType == TABLETYPE.TABLECAR)
        {
            if (level > maxLevel)
            {
                ButtonInactive();

                return 0;
            }
        }
        else if (TableType == TABLETYPE.TABLEPLAYER)
        {
            if (level > maxLevel)
            {
                ButtonInactive();

                return 0;
            }
        }
        else if (TableType == TABLETYPE.TABLESKILL)
        {
            if (level > maxLevel)
            {
                ButtonInactive();

                return 0;
            }
        }

        #region click sound
        LobbyManager.Instance.PlaySfxButtonClick ();
        #endregion

        // At the cap, only currInfo is rebuilt, from the saved level read back after
        // IncreaseSkillLevel. Below the cap, nextInfo is rebuilt from that saved level and
        // CopyInfo turns it into currInfo.
        if (TableType == TABLETYPE.TABLESKILL)
        {
            if (level == maxLevel)
            {
                txtSkillLevel.text = maxLevel.ToString();

                LobbyManager.Instance.DecreaseGold(nextInfo.cost);
                LobbyManager.Instance.IncreaseSkillLevel(currInfo.id, level);

                currInfo = UtilFunctions.GetSkillInfo(_tbData.id, SkillDataManager.GetData(_tbData.id).level, descSentence);

            }
            else
            {
            LobbyManager.Instance.DecreaseGold(nextInfo.cost);
                LobbyManager.Instance.IncreaseSkillLevel(currInfo.id, level);

            nextInfo = UtilFunctions.GetSkillInfo(_tbData.id, SkillDataManager.GetData(_tbData.id).level, descSentence);
            CopyInfo(currInfo, nextInfo);
            }


            #region Tapjoy UpGrade Tracking
            string tbName =  TableSkill.Instance.GetDataByID(_tbData.id).name;
            string type = "Skill";

            // Sends the part of the table name after the word Skill. A name of SkillDash splits
            // into an empty string and Dash, and Dash is sent. A name without Skill yields one
            // piece, so index 1 throws.
            string[] skillname = Regex.Split(tbName, type);
            
            if (Pritavel.TapjoyEvent.TapjoyEvent.Instance  != null)
            {
                Pritavel.TapjoyEvent.TapjoyEvent.Instance.TrackGamePlayUpgrade(skillname[1], level, nextInfo.cost);
            }

            #endregion

        }



        // Ball, car and player share one shape. At the cap, the level is raised and gold taken.
        // Below it, gold is taken, the level raised, and nextdefaultInfo rebuilt from the saved
        // level read back afterwards.
        if (level <= maxLevel)
        {
            if (TableType == TABLETYPE.TABLEBALL)
            {
                if (level == maxLevel)
                {
                    txtSkillLevel.text = maxLevel.ToString();
                    LobbyManager.Instance.IncreaseBallSkillLevel (level);
                    LobbyManager.Instance.DecreaseGold (nextdefaultInfo.cost);

                }
                else
                {
                    LobbyManager.Instance.DecreaseGold(nextdefaultInfo.cost);
                    LobbyManager.Instance.IncreaseBallSkillLevel (level);

                    nextdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, _tbballData.levelID, UserDataManager.GetData().ballLevel, descSentence);
                }

                #region Tapjoy UpGrade Tracking

                if (Pritavel.TapjoyEvent.TapjoyEvent.Instance  != null)
                {
                    // The tracked cost is read after that rebuild, so below the cap it comes from
                    // the info at the newly saved level.
                    Pritavel.TapjoyEvent.TapjoyEvent.Instance.TrackGamePlayUpgrade("Ball", level, nextdefaultInfo.cost );
                }

                #endregion

            }
            else if (TableType == TABLETYPE.TABLECAR)
            {
                if (level == maxLevel)
                {
                    txtSkillLevel.text = maxLevel.ToString();
                    LobbyManager.Instance.IncreaseCarSkillLevel(level);
                    LobbyManager.Instance.DecreaseGold(nextdefaultInfo.cost);

                }
                else
                {
                    LobbyManager.Instance.DecreaseGold(nextdefaultInfo.cost);
                    LobbyManager.Instance.IncreaseCarSkillLevel(level);

                    nextdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, _tbcarData.levelID, UserDataManager.GetData().carLevel, descSentence);
                }
                #region Tapjoy UpGrade Tracking

                if (Pritavel.TapjoyEvent.TapjoyEvent.Instance  != null)
                {
                    Pritavel.TapjoyEvent.TapjoyEvent.Instance.TrackGamePlayUpgrade("Car", level, nextdefaultInfo.cost );
                }
                
                #endregion
            }
            else if (TableType == TABLETYPE.TABLEPLAYER)
            {
                if (level == maxLevel)
                {
                    txtSkillLevel.text = maxLevel.ToString();
                    LobbyManager.Instance.IncreasePlayerSkillLevel(level);
                    LobbyManager.Instance.DecreaseGold(nextdefaultInfo.cost);
                }
                else
                {
                    LobbyManager.Instance.DecreaseGold(nextdefaultInfo.cost);
                    LobbyManager.Instance.IncreasePlayerSkillLevel(level);

                    nextdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, _tbplayerData.levelID, UserDataManager.GetData().playerLevel, descSentence);
                }

                #region Tapjoy UpGrade Tracking

                if (Pritavel.TapjoyEvent.TapjoyEvent.Instance  != null)
                {
                    Pritavel.TapjoyEvent.TapjoyEvent.Instance.TrackGamePlayUpgrade("Player", level, nextdefaultInfo.cost );
                }
                
                #endregion
            }

            // Rebuilds currdefaultInfo from nextdefaultInfo's id, level and desc.
            CopyInfo(currdefaultInfo, nextdefaultInfo);
        }


        // Redraw first, then let the scroll list recompute button states, since spent gold changes
        // what can be afforded.
        Setting();

        UISkillScrollList.Instance.ButtonOnOFF();
        
        return 1;
    }

    /// <summary>
    /// Writes id, level, cost and desc onto originalInfo, then rebuilds currInfo from them.
    /// currInfo ends up describing copyInfo's level, with fresh values from UtilFunctions.
    /// </summary>
    private void CopyInfo(GlobalDefines.Skillnfo originalInfo, GlobalDefines.Skillnfo copyInfo)
    {
        originalInfo.id = copyInfo.id;
        originalInfo.level = copyInfo.level;
        originalInfo.cost = copyInfo.cost;
        originalInfo.desc = copyInfo.desc;

        currInfo = UtilFunctions.GetSkillInfo(originalInfo.id, originalInfo.level, originalInfo.desc);
    }

    /// <summary>
    /// Default-info twin: currdefaultInfo is rebuilt for the row's TableType at copyInfo's level.
    /// </summary>
    private void CopyInfo(GlobalDefines.DefaultSkillInfo originalInfo, GlobalDefines.DefaultSkillInfo copyInfo)
    {
        originalInfo.id = copyInfo.id;
        originalInfo.level = copyInfo.level;
        originalInfo.cost = copyInfo.cost;
        originalInfo.desc = copyInfo.desc;

        currdefaultInfo = UtilFunctions.GetDefaultSkillInfo(TableType, originalInfo.id, originalInfo.level, originalInfo.desc);
    }

    /// <summary>
    /// Shows NoData in place of the benefit, clears the cost and disables the button.
    /// </summary>
    private void ERROR()
    {
        txtCost.text = string.Empty;
        txtBenefit.text = "NoData";

        ButtonInactive();
    }
}
