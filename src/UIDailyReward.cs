/*
 * Runs the daily-reward panel. Opening it loads the reward list, hides the lobby top menu, shows
 * current gold and applies the no-ads layout shift; closing it reverses the menu change and stops
 * the reward timer. GainReward pays a day's gold, advances the stored reward day, stamps the claim
 * time, marks the slot claimed and offers an ad bonus of three times that gold. The ad path reads
 * the row kept in tempData, so GainReward must run before OnClickShowAds can pay out.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Pritavel.ADxEvent;
using Pritavel.TapjoyEvent;

public class UIDailyReward : Singleton <UIDailyReward>, IUIConvertible
{
    /// <summary>
    /// Container raised by 100 units once when ads are turned off; see ChangeUIPosition.
    /// </summary>
    [SerializeField] private GameObject movedByNoAds;

    [SerializeField] private Text goldAmount;
    [SerializeField] private Text adsBtnText;

    [SerializeField] private Button exitBtn;
    [SerializeField] private Button adsBtn;
    [SerializeField] private GameObject slidingGold;

    [SerializeField] private UIAdsPopUp uiAdsPopUp;

    private TableDailyReward.Data tempData;

    /// <summary>
    /// Set once the no-ads shift is applied, so reopening the panel does not move it a second time.
    /// </summary>
    public bool IsUIPositionChanged { get; set; }

    public bool IsNoADs
    {
        get { return GlobalData.IsNoADs; }
    }

    public void ShowDailyReward()
    {
        gameObject.SetActive(true);
        
        StartCoroutine (UIRewardScrollList.Instance.LoadUIs());
        UILobby.Instance.HideTopMenu ();
        GetCoinData();
        ChangeUIPosition();
    }

    public void CloseDailyReward()
    {
        // The timer only needs stopping while its coroutine is running.
        if (UIRewardTime.Instance.timerCoroutine != null)
        {
            UIRewardTime.Instance.StopRewardTimer();
        }

        LobbyUIManager.Instance.RewardUIOff();

        UILobby.Instance.ShowTopMenu();

        gameObject.SetActive(false);
    }

    public void GetCoinData()
    {
        goldAmount.text = UserDataManager.GetData().gold.ToString();
    }


    public void GainReward(TableDailyReward.Data data)
    {

        if (data == null)
        {
            return;
        }
        
        // Claim time is taken field by field from the local clock.
        UserDataManager.Time lastRewardTime = new UserDataManager.Time() { 
            year = DateTime.Now.Year, 
            month = DateTime.Now.Month,
            day = DateTime.Now.Day, 
            hour = DateTime.Now.Hour, 
            minute = DateTime.Now.Minute, 
            second = DateTime.Now.Second
        };


        UserDataManager.IncreaseGold(data.gold);
        // The next reward day is stored by casting the incremented integer back to the enum.
        UserDataManager.SetRewardDay((UserDataManager.Reward_Day_Type)((int)UserDataManager.GetData().dayType + 1));
        UserDataManager.SetRewardedTime(lastRewardTime);

        // Table days start at 1 while list slots start at 0, so day 3 marks slot 2.
        int index = data.day - 1;
        UIRewardScrollList.Instance.SetCompleted(index);

        // Kept for GetRewardByAds, which pays three times this row's gold.
        tempData = data;
        StartCoroutine(SlideGold());
        SetAdsBonus(data.gold);

        if (TapjoyEvent.Instance != null)
        {
            TapjoyEvent.Instance.TrackGoldGet(data.gold, TapjoyEvent.GamePlayType.GoldGetLoginNormal);
        }

        GetCoinData();
    }

    private void SetAdsBonus(int gold)
    {
        adsBtn.gameObject.SetActive(true);
        // Example: a 50-gold day shows 150 on the ad button.
        adsBtnText.text = (gold * 3).ToString();
    }

    public void OnClickShowAds()
    {
        // A false return means no video started, so the ad popup opens at once. Otherwise the
        // callback later gets an error message, or an empty one on success.
        if (!ADxEvent.Instance.ShowRewaredVideo((string msg) =>
            {
                GetRewardByAds(msg);
            }))
        {
            uiAdsPopUp.gameObject.SetActive(true);
            uiAdsPopUp.Show(null);
        }
    }

    private void GetRewardByAds(string errmsg)
    {
        // An empty message means the video finished. The button is then hidden, so the bonus is
        // paid once for each time it is shown.
        if (string.IsNullOrEmpty(errmsg))
        {
            UserDataManager.IncreaseGold(tempData.gold * 3);

            GetCoinData();
            adsBtn.gameObject.SetActive(false);

            if (TapjoyEvent.Instance != null)
            {
                TapjoyEvent.Instance.TrackGoldGet(tempData.gold * 3, TapjoyEvent.GamePlayType.GoldGetLoginAd);
            }
        }
        else
        {
            uiAdsPopUp.gameObject.SetActive(true);
            uiAdsPopUp.Show(null, errmsg);
        }
    }

    IEnumerator SlideGold()
    {
        slidingGold.SetActive(true);
        // Keeps the sliding-gold effect visible for 1.1 seconds, then hides it.
        yield return new WaitForSeconds(1.1f);
        slidingGold.SetActive(false);
        yield return null;
    }

    public void ChangeUIPosition()
    {
        if (IsNoADs && !IsUIPositionChanged)
        {
            movedByNoAds.transform.localPosition += new Vector3(0, 100, 0);
            IsUIPositionChanged = true;
        }
    }
}
