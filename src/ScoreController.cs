/*
 * Keeps the running score and detects kill streaks. CalcScoreKillByBall turns a ball kill into
 * points for CalcScoreKilled, which adds them to the total. In READY_CONTINUOUS_KILL it watches a
 * sliding window of recent kill intervals and may enter CONTINUOUS_KILL, where each kill raises a
 * counter and the combo UI refreshes once per continuousKillCycle. When kills stop or the table
 * has no tier, the last shown tier's bonus is added and the window restarts. Kills score nothing
 * before StartOperation or after FinishOperation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pritavel.TapjoyEvent;

public class ScoreController : StateMachines
{
	private static ScoreController _instance;

	public enum STATE
	{
		NONE,
		READY_CONTINUOUS_KILL,
		CONTINUOUS_KILL,
	}

	#region [ Setting Score ]
	[Header("[Setting Score]")]
	public int maxBallBounceCount = 10;
	public float startBallKillMultiple = 1.2f;
	public float increaseBallKillMultiple = 0.2f;

	[System.Serializable]
	public struct DistanceMultiple
	{
		public float distance;
		public float multiple;
	}
	public DistanceMultiple[] distanceMultiples;
	#endregion

	#region [ Setting Continuous Kill ]
	[Header("[Setting Continuous Kill]")]
	public float startContinuousKillTime = 2f;
	public int startContinuousKillCount = 5;
	public float continuousKillCycle = 1f;
	#endregion

	[SerializeField]
	[Header("[Debug]")]
	private int _totalScore;

	#region [ Continuous Kill ]
	[SerializeField]
	private int _continuousKillCount;
	[SerializeField]
	private int _displayedContinuousKillCount;
	[SerializeField]
	private int _displayedContinuousKillScore;
	private Queue<float> _queuekillDuration;
	private float _lastKillTime;
	private float _updateTime;
	#endregion

	#region [ Initialization ]

	/// <summary>
	/// Finds the scene instance on first use and caches it; returns null when there is none.
	/// </summary>
	public static ScoreController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType(typeof(ScoreController)) as ScoreController;

				if (!_instance)
					return null;
			}
			return _instance;
		}
	}

	public int Score
	{
		get { return _totalScore; }
	}

	void Awake()
	{
		_totalScore = 0;
		CurrentState = STATE.NONE;
        _queuekillDuration = new Queue<float>();
		_queuekillDuration.Clear();

		// Sorted by ascending distance so CalcScoreKillByBall can take the first band whose
		// distance exceeds the kill's.
		System.Array.Sort(distanceMultiples, delegate (DistanceMultiple multiple1, DistanceMultiple multiple2)
		{
			return multiple1.distance.CompareTo(multiple2.distance);
		});
	}

    public IEnumerator LoadScoreUIs()
    {
        yield return StartCoroutine(PlayUIManager.Instance.LoadUIObject(GlobalData.abVer.uiPlay, "UIPlay", "Combo"));
		yield return StartCoroutine(PlayUIManager.Instance.LoadUIObject(GlobalData.abVer.uiPlay, "UIPlay", "ComboKill"));
	}
	#endregion

	public void StartOperation()
	{
		CurrentState = STATE.READY_CONTINUOUS_KILL;
	}

	public void FinishOperation()
	{
		CurrentState = STATE.NONE;
	}

	#region [ Spawn and Support Functions ]
	/// <summary>
	/// Example: bounceCount 3, killCount 2, basicScore 100, killZPos -5, bands {5,2} and {10,1.5}.
	/// The kill multiple is 1.2+0.2 = 1.4, and distance 6 picks 1.5, giving about 630 after int
	/// truncation. A kill past every band uses 1, and zero bounces score 0.
	/// </summary>
	public int CalcScoreKillByBall(int bounceCount, int killCount, int basicScore, float killZPos)
	{
		if (bounceCount > maxBallBounceCount)
			bounceCount = maxBallBounceCount;

		float killCountMultiple = startBallKillMultiple + ((killCount - 1) * increaseBallKillMultiple);
        
        float distance = Mathf.Abs(-11f - killZPos);
        float distanceMultiple = 1f;
        for (int index=0; index<distanceMultiples.Length; ++index)
        {
            if (distance < distanceMultiples[index].distance)
            {
                distanceMultiple = distanceMultiples[index].multiple;
                break;
            }
        }
        
        int score = (int)(bounceCount * killCountMultiple * basicScore * distanceMultiple);

		return CalcScoreKilled(score);
	}

	//
	// Parameters:
	//   score: killed enemy's score
	public int CalcScoreKilled(int score)
	{
		if ((STATE)CurrentState == STATE.NONE)
			return 0;

		IncreaseScore(score);
		if ((STATE)CurrentState == STATE.READY_CONTINUOUS_KILL)
		{
			// Records the gap since the previous kill. The first gap is measured from 0, which
			// READY_CONTINUOUS_KILL sets on entry.
			_queuekillDuration.Enqueue(PlayManager.Instance.PlayDeltaTime - _lastKillTime);
            _lastKillTime = PlayManager.Instance.PlayDeltaTime;

			// Once the window holds startContinuousKillCount gaps, their sum decides the streak
			// and the oldest gap is dropped. Example: with count 5 and 2 s, kills every 0.3 s sum
			// to 1.5 on the fifth kill and start a streak.
			if (_queuekillDuration.Count >= startContinuousKillCount)
			{
				float totalDuration = 0f;
				foreach (var item in _queuekillDuration)
                    totalDuration += item;

				if (totalDuration <= startContinuousKillTime)
					CurrentState = STATE.CONTINUOUS_KILL;

                _queuekillDuration.Dequeue();
			}
		}
		else if ((STATE)CurrentState == STATE.CONTINUOUS_KILL)
			_continuousKillCount++;

		return score;
	}
	#endregion

	public void SetScore(int score)
	{
		_totalScore = score;
        Singleton<UIPlay>.Instance.SetScore(score);
    }

    /// <summary>
    /// Also checks the difficulty's funnel score. When it reports a milestone, it records it and
    /// sends it to TapjoyEvent in thousands, using integer division.
    /// </summary>
    private void IncreaseScore(int amount)
	{
		_totalScore += amount;
        Singleton<UIPlay>.Instance.CountScore(_totalScore);

        int stageDiff = TableStage.Instance.GetDataByID(PlayManager.Instance.StageID).difficulty;
        int achievedScore = 0;
        if (FunnelDataManager.CheckFunnelScore(stageDiff, _totalScore, out achievedScore))
        {
            FunnelDataManager.SetWorldScoreFunnel(stageDiff);
            if(TapjoyEvent.Instance != null)
            {
                TapjoyEvent.Instance.TrackAchieveWorldScore(stageDiff
                    , achievedScore / 1000);
            }
        }
    }

	/// <summary>
	/// Returns false and leaves the displayed values unchanged when the table has no tier for this
	/// count. Otherwise it shows the localized text and tier score and remembers both.
	/// </summary>
	private bool DisplayContinuousKill(int killCount)
	{
		TableContinuousKill.Data tableData = TableContinuousKill.Instance.GetDataByKillCount(killCount);
		if (tableData == null)
			return false;

		string toShowString = TableLanguage.Instance.GetLocalizedString(PreferencesDataManager.GetLanguage(), tableData.langTextID);
		GameObject killUI = Singleton<PlayUIManager>.Instance.GetInactiveUI("ComboKill");
		UIComboKill killUIController = killUI.GetComponent<UIComboKill>();
		killUIController.StartOperation(toShowString, tableData.score);

		_displayedContinuousKillScore = tableData.score;
		_displayedContinuousKillCount = killCount;

		return true;
	}

	#region [ READY_CONTINUOUS_KILL ]
	private IEnumerator READY_CONTINUOUS_KILL_EnterState()
	{
		_lastKillTime = 0f;
		_queuekillDuration.Clear();
		yield break;
	}
	#endregion

	#region [ CONTINUOUS_KILL ]
	private IEnumerator CONTINUOUS_KILL_EnterState()
	{
		// Counting starts at startContinuousKillCount because the kills that triggered the streak
		// are included.
		_continuousKillCount = startContinuousKillCount;

		_displayedContinuousKillScore = 0;
		_displayedContinuousKillCount = 0;

		_updateTime = 0f;
		DisplayContinuousKill(_continuousKillCount);
		yield break;
	}

	/// <summary>
	/// Every continuousKillCycle seconds, if no kill came since the last display or the count has
	/// no tier, it adds the last shown tier's score once. It then returns to READY_CONTINUOUS_KILL,
	/// which clears the window. Otherwise it shows the new tier and restarts the timer.
	/// </summary>
	void CONTINUOUS_KILL_Update()
	{
		_updateTime += Time.deltaTime;
		if (_updateTime >= continuousKillCycle)
		{
			bool changeState = false;
			if (_continuousKillCount == _displayedContinuousKillCount)
				changeState = true;
			else
			{
				if (!DisplayContinuousKill(_continuousKillCount))
					changeState = true;
			}

			if (changeState)
			{
				IncreaseScore(_displayedContinuousKillScore);
				CurrentState = STATE.READY_CONTINUOUS_KILL;
			}
			else
				_updateTime = 0f;
		}
	}
	#endregion
}
