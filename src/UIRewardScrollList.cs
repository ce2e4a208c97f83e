/*
 * Builds the seven daily-reward cards and fills them from the reward table. LoadUIs instantiates
 * the cards once, rebinds their data on every call, and then starts the countdown on UIRewardTime,
 * so the cards exist before the timer asks GetRewardData for today's reward. The saved dayType
 * decides which cards show as claimed and which reward comes next. SetCompleted plays the claim
 * animation on one card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIRewardScrollList : MonoBehaviour
{
    /// <summary>
    /// Cached instance. The getter searches the scene first and adds a new object only when none is
    /// found.
    /// </summary>
    private static UIRewardScrollList _instance;

    [Header("[Debug]")]
    public List<UIRewardUnit> rewardList = new List<UIRewardUnit>(7);
    public List<TableDailyReward.Data> rewardData = new List<TableDailyReward.Data>();

    public static UIRewardScrollList Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(UIRewardScrollList)) as UIRewardScrollList;
                if (!_instance)
                {
                    var obj = new GameObject();
                    obj.name = "UIStageLvScrollList";
                    _instance = obj.AddComponent(typeof(UIRewardScrollList)) as UIRewardScrollList;
                }
            }
            return _instance;
        }
    }

    public IEnumerator LoadUIs()
    {
        // Cards are instantiated only on the first call. Later calls reuse them and just rebind
        // their data.
        if (rewardList.Count == 0)
            yield return StartCoroutine(LoadRewards("Rewards", "UIRewardUnitBox", "UIRewardUnitBoxDay7"));
        yield return StartCoroutine(LoadData());
        Singleton<UIRewardTime>.Instance.StartRewardTimer();
    }

    IEnumerator LoadRewards(string assetBundleName, string assetName1, string assetName2)
    {
        var path = UtilFunctions.GetResourcesPath(assetBundleName);
        GameObject prefab = Resources.Load(path + assetName1) as GameObject;
        // Six regular cards for days one to six, then one separate day-seven card. All are
        // parented under this object so they sit in its layout.
        for (int i = 0; i < 6; i++)
        {
            rewardList.Add(Instantiate(prefab, transform).GetComponent<UIRewardUnit>());
        }

        prefab = Resources.Load(path + assetName2) as GameObject;
        rewardList.Add(Instantiate(prefab, transform).GetComponent<UIRewardUnit>());
        yield return null;
    }

    IEnumerator LoadADsBtn()
    {
        yield return null;
    }

    IEnumerator LoadData()
    {
        rewardData.Clear();
        // Copies the table rows in the order the dictionary enumerates them. Card i gets
        // rewardData[i], so the table needs at least seven rows.
        foreach (var item in TableDailyReward.Instance.dicData)
        {
            rewardData.Add(item.Value);
        }

        for (int i = 0; i < 7; i++)
        {
            UIRewardUnit infomation = rewardList[i].GetComponent<UIRewardUnit>();
            infomation._tbRewardData = rewardData[i];
            infomation.Initialize();
            // Days before the saved dayType are already claimed. With dayType 3, cards 0, 1 and 2
            // get the complete image and half alpha.
            if (i < (int)UserDataManager.GetData().dayType)
            {
                rewardList[i].imgComplete.SetActive(true);
                rewardList[i].SetTransparent();
            }
        }
        yield return null;
    }

    public TableDailyReward.Data GetRewardData()
    {
        UserDataManager.Reward_Day_Type enumDayIndex = UserDataManager.GetData().dayType;
        // A dayType of 7 or more means all seven rewards are claimed, so the caller gets null
        // instead of reward data.
        if ((int)enumDayIndex >= 7)
            return null;
        return rewardList[(int)enumDayIndex]._tbRewardData;
    }

    public void SetCompleted(int index)
    {
        rewardList[index].imgComplete.SetActive(true);
        // Fires the Animator's OnRewarded trigger on the complete image so the claim plays its
        // animation.
        rewardList[index].imgComplete.GetComponent<Animator>().SetTrigger("OnRewarded");
    }
}
