/*
 * Controls the skill-select screen. ShowUI activates the panel and rebuilds the scroll list
 * through UISkillScrollList.Instance, while Show only reactivates it. Escape or CloseWindow
 * destroys the list entries and hands back to LobbyUIManager to restore the lobby. Auto-upgrade
 * clicks every entry in repeated passes, then plays an animation. The auto-upgrade button looks
 * enabled only while the user's gold covers every entry's cost. When ads are removed, one panel is
 * shifted up once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UISkillSelect : Singleton<UISkillSelect>, IUIConvertible
{
    [Header("For Debug")]
    public string currType;
    [Header("Settings")]
    public UISkillScrollList skillScroll;
    public GameObject ScrollContentPanel;
    public GameObject movedByAds;
    [SerializeField] Button buttonAutoUp;
    [SerializeField] Image imageAutoUp;
    [SerializeField] Image imageClick;
    [SerializeField] Sprite spriteEnabled;
    [SerializeField] Sprite spriteUnabled;
    [SerializeField] GameObject upgradeAnimObject;

    /// <summary>
    /// Guards ChangeUIPosition so the shift is applied only once per instance.
    /// </summary>
    public bool IsUIPositionChanged { get; set; }

    public bool IsNoADs
    {
        get
        {
            return GlobalData.IsNoADs;
        }
    }

    void Update()
    {
        // Update only runs while this object is active, so Escape closes the window only when it
        // is visible.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseWindow();
        }
    }
    public IEnumerator LoadUIs()
    {
        currType = string.Empty;
        yield return StartCoroutine(skillScroll.LoadUIs());
    }
    public void ShowUI()
    {
        this.gameObject.SetActive(true);
        ScrollContentPanel.SetActive(true);
        // The list builds synchronously inside this call, so SnapTo and SetButtonAutoUp on the
        // following lines already see the new entries.
        StartCoroutine(UISkillScrollList.Instance.LoadUIs());
        UISkillScrollList.Instance.SnapTo();
        ChangeUIPosition();
        SetButtonAutoUp();
    }
    public void Show()
    {
        ChangeUIPosition();
        SetButtonAutoUp();
        gameObject.SetActive(true);
    }
    public void HideUI()
    {
        this.gameObject.SetActive(false);
    }
    public void OnClickPlayInfinityMode()
    {
        LobbyManager.Instance.PlaySfxButtonClick();

        // Deactivating the panel first stops its Escape handling before the scene change starts.
        this.gameObject.SetActive(false);
        LoadNextScene(GlobalDefines.SCENE.Play);
        LobbyManager.Instance.GoToInfinityStageSelect();
    }
    /// <summary>
    /// Load Scene by SceneType
    /// </summary>
    public void LoadNextScene(GlobalDefines.SCENE nextScene)
    {
        // When a Fader exists, it performs the load with its transition; otherwise the scene is
        // loaded immediately in Single mode, replacing all loaded scenes. The enum member name is
        // used as the scene name, so the two must match.
        if (Fader.Instance != null)
        {
            Fader.Instance.LoadScene(nextScene.ToString());
        }
        else
        {
            SceneManager.LoadScene(nextScene.ToString(), LoadSceneMode.Single);
        }
    }

    public void CloseWindow()
    {
        LobbyManager.Instance.PlaySfxButtonClick();
        // Entries are destroyed before the panel is hidden. SkillUIOFF then restores the lobby.
        UISkillScrollList.Instance.DeleteAll();
        this.gameObject.SetActive(false);
        Singleton<LobbyUIManager>.Instance.SkillUIOFF();
    }

    public void ChangeUIPosition()
    {
        if (IsNoADs && !IsUIPositionChanged)
        {
            // 위치 변경
            movedByAds.GetComponent<RectTransform>().offsetMax += new Vector2(0f, 100f);
            movedByAds.GetComponent<RectTransform>().offsetMin += new Vector2(0f, 100f);
            
            IsUIPositionChanged = true;
        }
    }

    /// <summary>
    /// Repeats passes over every entry until a pass where some Click returns 0 or no entry is
    /// clicked; one entry returning 0 ends the loop after that pass.
    /// </summary>
    public void OnClickAutoUpgrade()
    {
        // Locked skill entries are skipped and do not count as clicked. With an empty list or only
        // locked skills, the first pass ends the loop. Ball, car and player entries pass the
        // user's levels to Click, and skill entries pass their SkillDataManager level. Otherwise
        // the loop ends only when some Click returns 0.
        bool repeat = false;
        while (!repeat)
        {
            bool clicked = false;
            foreach (UISkillsUnit item in skillScroll.unis)
            {
                switch (item.TableType)
                {
                    case UISkillsUnit.TABLETYPE.TABLEBALL:
                        var tmp = item.Click(UserDataManager.GetData().ballLevel);
                        clicked = true;
                        if (tmp == 0)
                        {
                            repeat = true;
                        }
                        break;
                    case UISkillsUnit.TABLETYPE.TABLECAR:
                        var tmp2 = item.Click(UserDataManager.GetData().carLevel);
                        clicked = true;
                        if (tmp2 == 0)
                        {
                            repeat = true;
                        }
                        break;
                    case UISkillsUnit.TABLETYPE.TABLEPLAYER:
                        var tmp3 = item.Click(UserDataManager.GetData().playerLevel);
                        clicked = true;
                        if (tmp3 == 0)
                        {
                            repeat = true;
                        }
                        break;
                    case UISkillsUnit.TABLETYPE.TABLESKILL:
                        if (item.isLock)
                            break;

                        var tmp4 = item.Click(SkillDataManager.GetData(item.currInfo.id).level);
                        clicked = true;
                        if (tmp4 == 0)
                        {
                            repeat = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            if (!clicked)
            {
                repeat = true;
            }
        }
        SetButtonAutoUp();
        StartCoroutine(AnimateUpgrade());
    }

    /// <summary>
    /// Returns true only if the user's gold is at least every entry's cost, including locked
    /// skills. With 500 gold and costs of 300 and 600, the result is false. An empty list returns
    /// true. The three fixed types are costed from currdefaultInfo and all others from currInfo.
    /// </summary>
    public bool CheckButtonEnable()
    {
        foreach (UISkillsUnit item in skillScroll.unis)
        {
            if (item.TableType == UISkillsUnit.TABLETYPE.TABLEBALL ||
                item.TableType == UISkillsUnit.TABLETYPE.TABLECAR ||
                item.TableType == UISkillsUnit.TABLETYPE.TABLEPLAYER)
            {
                if (item.currdefaultInfo.cost > UserDataManager.GetData().gold)
                {
                    return false;
                }
            }
            else
            {
                if (item.currInfo.cost > UserDataManager.GetData().gold)
                {
                    return false;
                }
            }
        }
        return true;
    }
    public void SetButtonAutoUp()
    {
        if (CheckButtonEnable())
        {
            imageAutoUp.sprite = spriteEnabled;
            imageClick.enabled = true;
            buttonAutoUp.interactable = true;
            Color col = buttonAutoUp.image.color;
            // Only the alpha changes: 1 when enabled and 0.25 when disabled, keeping the button's
            // RGB.
            buttonAutoUp.image.color = new Color(col.r, col.g, col.b, 1f);
        }
        else
        {
            imageAutoUp.sprite = spriteUnabled;
            imageClick.enabled = false;
            buttonAutoUp.interactable = false;
            Color col = buttonAutoUp.image.color;
            buttonAutoUp.image.color = new Color(col.r, col.g, col.b, 0.25f);
        }
    }

    public IEnumerator AnimateUpgrade()
    {
        upgradeAnimObject.SetActive(true);
        // The animation object stays on for two seconds of scaled game time.
        yield return new WaitForSeconds(2f);
        upgradeAnimObject.SetActive(false);
        yield return null;
    }
}
