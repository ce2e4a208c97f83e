/*
 * Drives the "next gift" countdown label. RenewRewardTime redraws the remaining time about once a
 * second until it drops below one second. It then claims the current day's reward through
 * UIDailyReward and restarts itself while days remain. The handle is kept so StopRewardTimer stops
 * the latest run.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIRewardTime : Singleton<UIRewardTime>
{
    public Text timeText;
    public Coroutine timerCoroutine;

    private string timeFormat = "NEXT GIFT IN {0:D2}:{1:D2}:{2:D2}";

    public void StartRewardTimer()
    {
        timerCoroutine = StartCoroutine(RenewRewardTime());
    }

    public void StopRewardTimer()
    {
        StopCoroutine(timerCoroutine);
    }

    public IEnumerator RenewRewardTime()
    {
        float tick = 0f;
        UpdateTimeText(UserDataManager.CalculateTimeRemaining());
        // The text refreshes only once at least one second of frame time has built up, not on
        // every frame.
        while (!CheckRewardTime())
        {
            tick += Time.deltaTime;
            if (tick >= 1f)
            {
                UpdateTimeText(UserDataManager.CalculateTimeRemaining());
                tick = 0f;
            }
            yield return null;
        }

        Singleton<UIDailyReward>.Instance.GainReward(UIRewardScrollList.Instance.GetRewardData());

        // Restarting stops after day seven. Otherwise a new run begins and its handle replaces the
        // old one.
        if ((int)UserDataManager.GetData().dayType >= 7)
            yield return null;
        else
            timerCoroutine = StartCoroutine(RenewRewardTime());

        yield return null;
    }

    public void UpdateTimeText(System.TimeSpan time)
    {
        // Uses only the Hours component, so whole days are dropped: 1 day 2 h 5 m 9 s shows
        // 02:05:09.
        timeText.text = string.Format(timeFormat, time.Hours, time.Minutes, time.Seconds);
    }

    public bool CheckRewardTime()
    {
        if (UserDataManager.CalculateTimeRemaining().TotalSeconds < 1)
            return true;
        return false;
    }
}
