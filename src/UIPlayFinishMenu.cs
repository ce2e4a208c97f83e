/*
 * Drives the end-of-run screen. InitFinishMenu saves the score and earned gold, fills the labels,
 * plays a best-score or normal clip and sets the score gauge. CountGold and CountScore animate the
 * gold and score labels through coroutines that are restarted by name. The double-coin button
 * requests a rewarded video; on success, ClickDoubleCoinBtn sets isADsWatched, which GoldCountTo
 * uses to double its target and ToLobby uses to send an extra gold event. The remaining buttons
 * hand navigation to UIPlay and disable themselves after one press.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

// ADX MOPUB

public class UIPlayFinishMenu : Singleton<UIPlayFinishMenu>
{
	TableStage.DataStage _tbcurrstage;
	TableStage.DataStage _tbnextsatge;

    [Header("[Settings]")]
    public Text     txttotalGold;
    public Text     txtGold;
    public Text     txtcurrStage;
    public Button   BtnPause;
    public Button   BtnRetry;
    public Button   BtnNextStage;
    public Button   BtnLobby;
    public Button   BtnRewardDouble;
    public GameObject scoreObj;
    public Text     txtcurrScore;
    public Text     txtHighScore;
    public Text     txtAdvancementScore;
    public Text     txtnextStage;
    public Text     txtLabel;
    public Image    imgScoreGuage;
    public Image    reward;

    [SerializeField]
    private UIAdsPopUp uiAdsPopUp;

    int _advancementScore;
    int totalUserGold;
    const int FINISH_LABEL_LANG_ID = 97;

    /// <summary>
    /// Set when the double-coin video succeeds; GoldCountTo clears it again once its count ends.
    /// </summary>
    bool isADsWatched = false;

    /// <summary>
    /// Gold passed to InitFinishMenu, kept for the gold events sent from ToLobby.
    /// </summary>
    int gainedGold = 0;

    [HideInInspector]
    public float countGoldDuration  = 1.0f;
    [HideInInspector]
    public float countScoreDuration = 1.0f;
    [HideInInspector]
    public float guageDuration      = 10.0f;

    public void Show( )
    {
        gameObject.SetActive( true );
        imgScoreGuage.fillAmount = 0;
        // Next and Retry start hidden each time the menu opens; nothing in this class shows them
        // again.
        BtnNextStage.gameObject.SetActive( false );
        BtnRetry.gameObject.SetActive( false );
    }

    public void Hide( )
    {
        gameObject.SetActive( false );
    }

    public void InitFinishMenu(int gold, int totalgold, int score,
        TableStage.DataStage currstage, TableStage.DataStage nextsatge)
    {
        _tbcurrstage = currstage;
        _tbnextsatge = nextsatge;

        gainedGold = gold;

        txtGold.text = gold.ToString();
        totalUserGold = totalgold;
        txttotalGold.text = totalUserGold.ToString();


        // GetData is dereferenced with no null check, so the stage must already have a saved
        // record when this runs.
        if (score > StageDataManager.GetData(currstage.id).highScore)
        {
            Animation scoreanim = scoreObj.GetComponent<Animation>();

            scoreanim.clip = scoreanim.GetClip("MenuScoreNewBestAnim");
            scoreanim.Play();

            txtHighScore.text = string.Empty;

            // Both branches save the score and the gold; only the animation and the best label
            // differ.
            StageDataManager.SetScore(currstage.id, score);

            PlayManager.Instance.SaveIncreaseGold(gold);
        }
        else
        {
            Animation scoreanim = scoreObj.GetComponent<Animation>();

            scoreanim.clip = scoreanim.GetClip("MenuScoreAnim");
            scoreanim.Play();

            StageDataManager.SetScore(currstage.id, score);
            // Reads the best back after SetScore, so the label shows the stored value.
            txtHighScore.text = string.Format("BEST:{0}", StageDataManager.GetData(currstage.id).highScore);

            PlayManager.Instance.SaveIncreaseGold(gold);
        }

        txtcurrScore.text = score.ToString();

        txtcurrStage.text = string.Format(TableLanguage.Instance.GetLocalizedString(
            PreferencesDataManager.GetLanguage(), 44), currstage.difficulty);

        txtAdvancementScore.text    = currstage.advancementScore.ToString();

        // Also stores the target in _advancementScore for ScoreCountTo.
        SetScoreGuage(score, currstage.advancementScore);

        if( nextsatge != null )
        {
            txtnextStage.text = string.Format( TableLanguage.Instance.GetLocalizedString(
                PreferencesDataManager.GetLanguage(), 44 ), nextsatge.difficulty );
        }

		else if(_tbnextsatge == null && _tbcurrstage.nextStageID == 0)
		{
			txtnextStage.gameObject.SetActive(false);
		}

        // A saved best at or above the target hides the reward icon and the next-stage label.
        if(StageDataManager.GetData(_tbcurrstage.id).highScore >= _tbcurrstage.advancementScore)
		{
			reward.gameObject.SetActive( false );
			txtnextStage.gameObject.SetActive( false );
		}

        // The label language comes from the stored preference integer cast to the enum, not from
        // GetLanguage.
        GlobalDefines.LANGUAGE lang = (GlobalDefines.LANGUAGE)PreferencesDataManager.GetData().language;
        txtLabel.text   = TableLanguage.Instance.GetLocalizedString(lang, FINISH_LABEL_LANG_ID);
    }

    public void StageDifficultyDisplay()
    {
        txtcurrStage.text = string.Format( TableLanguage.Instance.GetLocalizedString(
            PreferencesDataManager.GetLanguage(), 44 ), _tbcurrstage.difficulty );

        if( _tbnextsatge != null )
        {
            txtnextStage.text =  string.Format( TableLanguage.Instance.GetLocalizedString(
                PreferencesDataManager.GetLanguage(), 44 ), _tbnextsatge.difficulty );
        }

		else if(_tbnextsatge == null && _tbcurrstage.nextStageID == 0)
		{
			txtnextStage.gameObject.SetActive(false);
		}
    }

    /// <summary>
    /// Returns the animation length so that a caller can wait for the gold count to finish.
    /// </summary>
    public float CountGold( int income )
    {
        StopCoroutine( "GoldCountTo" );
        StartCoroutine( "GoldCountTo", income );

        return countGoldDuration;
    }

    IEnumerator GoldCountTo( int target )
    {
        // A watched video doubles the amount shown; for example, 50 becomes 100.
        if(isADsWatched)
            target *= 2;

        int zero = 0;

        for ( float timer = 0; timer < countGoldDuration; timer += Time.deltaTime )
        {
            float progress  = timer / countGoldDuration;

            // Earned gold counts down to zero while the total counts up by the same amount. With a
            // target of 100 and a total of 1000, the halfway point shows 50 and 1050.
            txtGold.text        = ( (int)Mathf.Lerp( target, zero, progress ) ).ToString( );
            txttotalGold.text   = ( (int)Mathf.Lerp( totalUserGold, totalUserGold + target, progress ) ).ToString( );

            yield return null;
        }

        // Final values are written after the loop, because progress never reaches 1 inside it.
        txttotalGold.text   = ( target + totalUserGold ).ToString( );
        txtGold.text        = zero.ToString();
        isADsWatched = false;
    }

    public void DisplayGoldAfterGettingReward()
    {
        // Shows the saved gold from UserDataManager, replacing any animated total.
        txttotalGold.text = UserDataManager.GetData().gold.ToString();
    }

    public void CountScore( int totalScore )
    {
        StopCoroutine( "ScoreCountTo" );
        StartCoroutine( "ScoreCountTo", totalScore );
    }

    private void SetScoreGuage( int score, int advancementScore )
    {
		// Float division gives the fraction; for example, 240 of 300 fills 0.8.
		imgScoreGuage.fillAmount = ((float)score/(float)advancementScore);
        _advancementScore        = advancementScore;
    }

    IEnumerator ScoreCountTo(int target)
    {
        // Starts from the current label, which InitFinishMenu fills with the run's score.
        int start = int.Parse(txtcurrScore.text);

        for (float timer = 0; timer < countScoreDuration; timer += Time.deltaTime)
        {
            float progress  = timer / countScoreDuration;
            int score       = (int)Mathf.Lerp(start, target, progress);

            txtcurrScore.text = score.ToString();

            SetScoreGuage(score, _advancementScore);

            yield return null;
        }

        txtcurrScore.text = target.ToString();

    }

    public void ToLobby( )
    {
        // Gold events are sent after the lobby request. The ad event is added only while
        // isADsWatched is still true, which it no longer is once GoldCountTo has finished.
        Singleton<UIPlay>.Instance.OnClickGoToLobbyFromFinish( );

        if( Pritavel.TapjoyEvent.TapjoyEvent.Instance != null )
        {
            Pritavel.TapjoyEvent.TapjoyEvent.Instance.TrackGoldGet(gainedGold, Pritavel.TapjoyEvent.TapjoyEvent.GamePlayType.GoldGetPlayNormal);            

            if(isADsWatched == true )
            {
                Pritavel.TapjoyEvent.TapjoyEvent.Instance.TrackGoldGet(gainedGold, Pritavel.TapjoyEvent.TapjoyEvent.GamePlayType.GoldGetPlayAd);
            }
        }
        BtnLobby.interactable = false;
    }

    public void OnClickGetDoubleBtn()
    {
		// On a false return, the popup opens with no callback.
		if( Pritavel.ADxEvent.ADxEvent.Instance.ShowRewaredVideo( ClickDoubleCoinBtn ) == false )
			{				
				uiAdsPopUp.gameObject.SetActive( true );
				uiAdsPopUp.Show( null );
			}
    }

    
    /// <summary>
    /// Video result callback: a null or empty errmsg means the reward was earned.
    /// </summary>
    public void ClickDoubleCoinBtn( string errmsg )
    {
        //load ad Result
        if( string.IsNullOrEmpty( errmsg ) )
        {
            // UIPlay returns the income to display; hiding the button afterwards leaves no way to
            // request the video again from this screen.
            int income          = Singleton<UIPlay>.Instance.OnClickDoubleCoin( );
            isADsWatched        = true;
            txtGold.text        = income.ToString( );
            Debug.Log(income);
            BtnRewardDouble.gameObject.SetActive( false );
        }
        //user clicked close button or not showing ad
        else
        {           
            uiAdsPopUp.gameObject.SetActive( true );
			uiAdsPopUp.Show( null, errmsg );
        }
    }
    

    public void ClickRetryBtn()
    {
        Singleton<UIPlay>.Instance.OnClickRetryStage();
        // Disabling the button after the call keeps further presses from reaching UIPlay.
        BtnRetry.interactable = false;
    }

	public void ChangeRetryButton()
	{
		if(_tbcurrstage.nextStageID > 0)
		{
		}
	}

    public void ClickNextBtn()
    {
        Singleton<UIPlay>.Instance.OnClickNextStage();
        BtnNextStage.interactable = false;
    }
}
