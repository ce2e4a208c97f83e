/*
 * Builds the scrolling list of upgrade entries on the skill-select screen. LoadUIs loads the title
 * and unit-box prefabs, then StartLoad clears all state and LoadSkills rebuilds everything.
 * LoadSkills sorts gold-growth skills from TableSkill into per-type dictionaries ordered by their
 * order field. It then adds three fixed entries for the selected player's ball, car and player,
 * followed by one entry per skill unlocked at or below the user's highest infinite difficulty.
 * Every entry is kept in unis, which UISkillSelect reads for auto-upgrade and cost checks, and
 * DeleteAll destroys the entry objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISkillScrollList : MonoBehaviour
{
    private static UISkillScrollList _instance;
    [Header("[Debug]")]
    [SerializeField] private Transform contentPanel;
    [SerializeField] private GameObject _skillTitlePrefab;
    [SerializeField] private GameObject _skillUnitBoxPrefab;
    /// <summary>
    /// Holds the entries built by LoadSkills. StartLoad clears this list, but only DeleteAll
    /// destroys the objects.
    /// </summary>
    [HideInInspector] public List<UISkillsUnit> unis = new List<UISkillsUnit>();
    /// <summary>
    /// DeleteAll destroys these objects, but StartLoad does not clear this list.
    /// </summary>
    [HideInInspector] public List<UISkillTitle> units = new List<UISkillTitle>();
    public  ScrollRect scrollRect;
    public RectTransform cotentRectTr;
    public Vector3 cotentRectTrposition;
    Skill.TYPE skilltype;
    Color baseColor;
    /// <summary>
    /// The index matches the type mapping in LoadSkills: 0 None, 1 Normal, 2 Instant, 3
    /// PlayerUnique, 4 CarUnique. The array therefore needs at least five entries.
    /// </summary>
    [SerializeField] Color[] color = new Color[5];
    /// <summary>
    /// Passed to every entry's SettingBaseColor. It only contains colors for index 0 and the types
    /// that actually appear among gold-growth skills.
    /// </summary>
    Dictionary<int, Color> dicColor = new Dictionary<int, Color>();
    /// <summary>
    /// Keyed by each skill's order field, so iteration runs in ascending order. Two skills of one
    /// type sharing an order value make Add throw.
    /// </summary>
    [SerializeField] SortedDictionary<int, TableSkill.Data> defaultlist = new SortedDictionary<int, TableSkill.Data>();
    [SerializeField] SortedDictionary<int, TableSkill.Data> instantlist = new SortedDictionary<int, TableSkill.Data>();
    [SerializeField] SortedDictionary<int, TableSkill.Data> normallist = new SortedDictionary<int, TableSkill.Data>();
    [SerializeField] SortedDictionary<int, TableSkill.Data> playerUniquelist = new SortedDictionary<int, TableSkill.Data>();
    [SerializeField] SortedDictionary<int, TableSkill.Data> carUniquelist = new SortedDictionary<int, TableSkill.Data>();

    /// <summary>
    /// This is a lazy lookup: use the cached instance, else any UISkillScrollList in the scene,
    /// else a new GameObject with the component added. Unity's bool check on Object treats a
    /// destroyed instance as missing and triggers a new search.
    /// </summary>
    public static UISkillScrollList Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(UISkillScrollList)) as UISkillScrollList;

                if (!_instance)
                {
                    var obj = new GameObject();
                    obj.name = "UISkillScrollList";
                    _instance = obj.AddComponent(typeof(UISkillScrollList)) as UISkillScrollList;
                }
            }
            return _instance;
        }
    }
    
    void Awake()
    {
        cotentRectTr = GetComponent<RectTransform>();
        // GameObject.Find only finds active objects. If no active "SkillPanel" exists, the
        // GetComponent call throws NullReferenceException.
        scrollRect = GameObject.Find("SkillPanel").GetComponent<ScrollRect>();
    }
    public IEnumerator LoadUIs()
    {
        yield return StartCoroutine(LoadSkillButton(GlobalData.abVer.uiSkillSelect, "UISkillSelect", "UISkillTitleUnitBox", "UISkillUnitBox"));
    }

    IEnumerator LoadSkillButton(int bundleVersion, string assetBundleName, string assetName1, string assetName2)
    {
        // Both prefabs must load; if either is missing, the method stops before StartLoad and the
        // list stays empty. Neither this method nor LoadSkills yields before finishing, so the
        // whole list is built during the StartCoroutine call that starts it.
        string resourcePath = UtilFunctions.GetResourcesPath(assetBundleName);
        _skillTitlePrefab = Resources.Load(resourcePath + assetName1) as GameObject;
        if (_skillTitlePrefab == null)
        {
            Debug.LogError("Can't find asset: " + assetName1);
            yield break;
        }
        _skillUnitBoxPrefab = Resources.Load(resourcePath + assetName2) as GameObject;
        if (_skillUnitBoxPrefab == null)
        {
            Debug.LogError("Can't find asset: " + assetName2);
            yield break;
        }

        StartCoroutine(StartLoad());
    }


    public IEnumerator StartLoad()
    {
        // Everything is cleared so a rebuild starts empty. Index 0 is seeded again because the
        // three fixed entries always use the None color, even when no None skill exists.
        dicColor.Clear();
        defaultlist.Clear();
        instantlist.Clear();
        normallist.Clear();
        playerUniquelist.Clear();
        carUniquelist.Clear();
        unis.Clear();
        if (!dicColor.ContainsKey(0))
        {
            dicColor.Add(0, color[0]);
        }
        StartCoroutine(LoadSkills());
        yield return 0;
    }

    public IEnumerator LoadSkills()
    {

        foreach (KeyValuePair<int, TableSkill.Data> item in TableSkill.Instance.dicData)
        {
            // Only skills whose growth method is Gold are listed; all others are skipped.
            if (item.Value.growth == Skill.GROWTH_METHOD.Gold)
            {
                skilltype = item.Value.type;
                switch (skilltype)
                {
                    case Skill.TYPE.Instant:
                        SeparateSkillsByType(instantlist, item.Value);
                        baseColor = color[2];
                        if (!dicColor.ContainsKey(2))
                        {
                            dicColor.Add(2, baseColor);
                        }
                        break;
                    case Skill.TYPE.Normal:
                        SeparateSkillsByType(normallist, item.Value);
                        baseColor = color[1];
                        if (!dicColor.ContainsKey(1))
                        {
                            dicColor.Add(1, baseColor);
                        }
                        break;
                    case Skill.TYPE.PlayerUnique:
                        SeparateSkillsByType(playerUniquelist, item.Value);
                        baseColor = color[3];
                        if (!dicColor.ContainsKey(3))
                        {
                            dicColor.Add(3, baseColor);
                        }
                        break;
                    case Skill.TYPE.CarUnique:
                        SeparateSkillsByType(carUniquelist, item.Value);
                        baseColor = color[4];
                        if (!dicColor.ContainsKey(4))
                        {
                            dicColor.Add(4, baseColor);
                        }
                        break;
                    case Skill.TYPE.None:
                        SeparateSkillsByType(defaultlist, item.Value);
                        baseColor = color[0];
                        if (!dicColor.ContainsKey(0))
                        {
                            dicColor.Add(0, baseColor);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // The ball and car IDs come from the selected player's row. Id is read back from that same
        // row, so playerData below is that row as well.
        int selectedID = UserDataManager.GetData().selectedPlayerID;
        int currBallID = TablePlayer.Instance.GetDataByID(selectedID).ballID;
        int currCarID = TablePlayer.Instance.GetDataByID(selectedID).carID;
        // 캐릭터 정보 불러오기
        int Id = TablePlayer.Instance.GetDataByID(selectedID).id;
        int playerSerialNum = UserDataManager.GetData().skillSlotCount;
        TableBall.Data playerBall = TableBall.Instance.GetDataByID(currBallID);
        // The three fixed entries, ball, car and player in that order, are created before any
        // skill entry. They always occupy the first three slots of unis and the top of
        // contentPanel. Each one receives the row count of its own level table.
        GameObject playerObjBox = Instantiate(_skillUnitBoxPrefab) as GameObject;
        playerObjBox.transform.SetParent(contentPanel, false);
        UISkillsUnit tmp = playerObjBox.GetComponent<UISkillsUnit>();
        tmp.SetSkillUI(playerBall, TableBallLevel.Instance.listData.Count);
        tmp.ButtonOnOFF();
        StartCoroutine(tmp.SettingBaseColor(Skill.TYPE.None, dicColor));
        unis.Add(tmp);

        TableCar.Data playerCar = TableCar.Instance.GetDataByID(currCarID);
        GameObject carObjBox = Instantiate(_skillUnitBoxPrefab) as GameObject;
        carObjBox.transform.SetParent(contentPanel, false);
        UISkillsUnit car = carObjBox.GetComponent<UISkillsUnit>();
        car.SetSkillUI(playerCar, TableCarLevel.Instance.listData.Count);
        car.ButtonOnOFF();
        StartCoroutine(car.SettingBaseColor(Skill.TYPE.None, dicColor));
        unis.Add(car);

        TablePlayer.Data playerData = TablePlayer.Instance.GetDataByID(Id);
        GameObject playerObjBox2 = Instantiate(_skillUnitBoxPrefab) as GameObject;
        playerObjBox2.transform.SetParent(contentPanel, false);
        UISkillsUnit tmp2 = playerObjBox2.GetComponent<UISkillsUnit>();
        tmp2.SetSkillUI(playerData, TablePlayerLevel.Instance.listData.Count);
        tmp2.ButtonOnOFF();
        StartCoroutine(tmp2.SettingBaseColor(Skill.TYPE.None, dicColor));
        unis.Add(tmp2);

        // For each type, unlockDifficulty equal to the highest infinite difficulty registers the
        // skill in SkillDataManager and shows it, lower only shows it, and higher hides it. With a
        // highest difficulty of 3, a skill unlocking at 3 is added and shown, one at 2 is shown,
        // and one at 4 is skipped. The loop order (default, player-unique, normal, instant,
        // car-unique) sets the panel order.
        foreach (KeyValuePair<int, TableSkill.Data> item in defaultlist)
        {
            if (item.Value.unlockDifficulty == UserDataManager.GetData().highInfiniteDiffiulty)
            {
                SkillDataManager.AddSkill(item.Value.id, true);
                LoadSkillsByType(item.Value, item.Value.type);
            }
            else if (item.Value.unlockDifficulty < UserDataManager.GetData().highInfiniteDiffiulty)
            {
                // default 스킬은 높은 무한스테이지 난이도에서 획득못한 경우있음.
                LoadSkillsByType(item.Value, item.Value.type);
            }
        }

        foreach (KeyValuePair<int, TableSkill.Data> item in playerUniquelist)
        {
            if (item.Value.unlockDifficulty == UserDataManager.GetData().highInfiniteDiffiulty)
            {
                SkillDataManager.AddSkill(item.Value.id, true);
                LoadSkillsByType(item.Value, item.Value.type);
            }
            else if (item.Value.unlockDifficulty < UserDataManager.GetData().highInfiniteDiffiulty)
            {
                // Player-unique skills below the highest difficulty are registered only if
                // SkillDataManager has no data for them yet. Afterwards every shown player-unique
                // skill has data.
                if (SkillDataManager.GetData(item.Value.id) == null)
                {
                    SkillDataManager.AddSkill(item.Value.id, true);
                }
                LoadSkillsByType(item.Value, item.Value.type);
            }
        }
        foreach (KeyValuePair<int, TableSkill.Data> item in normallist)
        {
            if (item.Value.unlockDifficulty < UserDataManager.GetData().highInfiniteDiffiulty)
            {
                LoadSkillsByType(item.Value, item.Value.type);
            }
            else if (item.Value.unlockDifficulty == UserDataManager.GetData().highInfiniteDiffiulty)
            {
                SkillDataManager.AddSkill(item.Value.id, true);
                LoadSkillsByType(item.Value, item.Value.type);
            }

        }
        foreach (KeyValuePair<int, TableSkill.Data> item in instantlist)
        {
            if (item.Value.unlockDifficulty == UserDataManager.GetData().highInfiniteDiffiulty)
            {
                SkillDataManager.AddSkill(item.Value.id, true);
                LoadSkillsByType(item.Value, item.Value.type);
            }
            else if (item.Value.unlockDifficulty < UserDataManager.GetData().highInfiniteDiffiulty)
            {
                LoadSkillsByType(item.Value, item.Value.type);
            }
        }
        foreach (KeyValuePair<int, TableSkill.Data> item in carUniquelist)
        {
            // Only the car-unique skill whose id matches the skillID of the user's selected car is
            // considered. The selected car here comes from selectedCarID, not from the player row
            // used above.
            if (item.Value.id == TableCar.Instance.GetDataByID(UserDataManager.GetData().selectedCarID).skillID)
            {
                if (item.Value.unlockDifficulty == UserDataManager.GetData().highInfiniteDiffiulty)
                {
                    SkillDataManager.AddSkill(item.Value.id, true);
                    LoadSkillsByType(item.Value, item.Value.type);
                }
                else if (item.Value.unlockDifficulty < UserDataManager.GetData().highInfiniteDiffiulty)
                {
                    LoadSkillsByType(item.Value, item.Value.type);
                }
            }
        }

        // Runs after every entry exists, so each entry reads its level from user data once the
        // list is complete.
        foreach (UISkillsUnit item in unis)
        {
            item.SetSkillLeveltxtFromUserData();
        }

        // The scroll position is reset after all entries are added, and then every entry's buttons
        // are refreshed again.
        SnapTo();
        ButtonOnOFF();

        yield break;
    }

    /// <summary>
    /// Seeds the None color the same way StartLoad does, and only if it is not already present.
    /// </summary>
    public void DefaultSkillColorSetting()
    {
        if (!dicColor.ContainsKey(0))
        {
            baseColor = color[0];
            dicColor.Add(0, baseColor);
        }
    }
    public void SeparateSkillsByType(SortedDictionary<int, TableSkill.Data> dic, TableSkill.Data _data)
    {
        // Keyed by order, so a duplicate order within one type throws ArgumentException.
        dic.Add(_data.order, _data);
    }
    /// <summary>
    /// typeName selects the entry's base color from dicColor. Skill entries use the one-argument
    /// SetSkillUI, while the fixed entries pass a level count.
    /// </summary>
    public void LoadSkillsByType(TableSkill.Data data, Skill.TYPE typeName)
    {
        GameObject currObjBox = Instantiate(_skillUnitBoxPrefab) as GameObject;
        currObjBox.transform.SetParent(contentPanel, false);
        UISkillsUnit tmp = currObjBox.GetComponent<UISkillsUnit>();
        tmp.SetSkillUI(data);
        tmp.ButtonOnOFF();
        StartCoroutine(tmp.SettingBaseColor(typeName, dicColor));
        unis.Add(tmp);
    }

    public void SnapTo()
    {
        // Forcing a canvas update makes the layout reflect the newly added entries before moving.
        // The content's pivot is then placed at the world position of the scroll rect's local
        // origin, which returns the list to its start.
        Canvas.ForceUpdateCanvases();
        cotentRectTrposition = new Vector3(0f, 0f, 0f);
        cotentRectTr.position = scrollRect.transform.TransformPoint(cotentRectTrposition);
    }

    public void DeleteAll()
    {
        // The null check skips entries Unity has already destroyed. Destroy is deferred to the end
        // of the frame, and neither list is cleared here.
        foreach (UISkillsUnit item in unis)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
        foreach (UISkillTitle item in units)
        {
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }
    }

    public void ButtonOnOFF()
    {
        foreach (UISkillsUnit item in unis)
        {
            item.ButtonOnOFF();
        }
    }
}
