/*
 * Drives the continue screen shown mid-run. InitContinueMenu fills the gold, score, best-score and
 * stage texts, may unlock the stage in StageDataManager, sets the score gauge and starts the
 * revive countdown. ReviveGuage fills imgReviveGuage over guageDuration and then calls ToFinish,
 * which hands the displayed score to UIPlay. Pressing revive requests a rewarded video with Revive
 * as its callback: an empty error string resumes the stage through UIPlay, and anything else opens
 * the ad popup. ScoreCountTo and SetScoreGuage share _advancementScore, so InitContinueMenu has to
 * run before CountScore.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

// AD X MOPUB

public class UIPlayContinueMenu : Singleton<UIPlayContinueMenu> {

	/// <summary>
	/// Stage rows kept from InitContinueMenu so that StageDifficultyDisplay and Revive can reuse
	/// them; the next-stage row may be null.
	/// </summary>
	TableStage.DataStage _tbcurrstage;
	TableStage.DataStage _tbnextsatge;

    [Header("[Settings]")]
    public Text     txttotalGold;
    public Text     txtGold;
    public Text     txtcurrStage;
    public Button   BtnPause;
    public Button   BtnContinue;
    public Text     txtcurrScore;
    public Text     txtHighScore;
    public Text     txtAdvancementScore;
    public Text     txtnextStage;
    public Text     txtRevive;
    public Image    imgScoreGuage;
    public Image    imgReviveGuage;
    public Image    reward;
    public GameObject scoreObj;

    [SerializeField]
    private UIAdsPopUp uiAdsPopUp;

    int _advancementScore;
    int totalUserGold;

    [HideInInspector]
    public float countGoldDuration  = 1.0f;
    [HideInInspector]
    public float countScoreDuration = 1.0f;
    [HideInInspector]
    public float guageDuration      = 10.0f;

    /// <summary>
    /// Gauge value that counts as full; SetReviveGuage divides by it, so at 1.0 the fill equals the
    /// elapsed fraction.
    /// </summary>
    const float reviveFullGuage = 1.0f;
    /// <summary>
    /// String id passed to TableLanguage for the revive label text.
    /// </summary>
    const int textRevive    = 88;

    public void Show( )
    {
        gameObject.SetActive( true );
        // Starts the score gauge empty; InitContinueMenu sets its real fill afterwards.
        imgScoreGuage.fillAmount = 0;
    }

    public void Hide( )
    {
        StopCoroutine( "ReviveGuage" );
        gameObject.SetActive( false );
    }

    public void InitContinueMenu( int gold, int totalgold, int score, 
        TableStage.DataStage currstage, TableStage.DataStage nextsatge )
    {
        _tbcurrstage    = currstage;
        _tbnextsatge    = nextsatge;

        txtGold.text = string.Format( "+{0}", gold );
        totalUserGold   = totalgold;
        txttotalGold.text   = totalUserGold.ToString( );
        txtcurrScore.text   = score.ToString( );
        txtRevive.text      = TableLanguage.Instance.GetLocalizedString( 
            PreferencesDataManager.GetLanguage(), textRevive );

        // A stage with no saved record gets one here only when the score reaches advancementScore;
        // GetData below may still return null when the score falls short.
        if( StageDataManager.GetData( currstage.id ) == null && score >= currstage.advancementScore ) //開放下一個關卡
        {
            StageDataManager.UnlockStage( currstage.id, currstage.episodeID );
        }

        // A new best means either no saved record at all or a score above the stored highScore; in
        // that case the best label is cleared and the new-best clip plays.
        if( StageDataManager.GetData( currstage.id ) == null || score > StageDataManager.GetData( currstage.id ).highScore )
        {
            Animation scoreanim = scoreObj.GetComponent<Animation>();

            scoreanim.clip = scoreanim.GetClip("MenuScoreNewBestAnim");
            scoreanim.Play();

            txtHighScore.text = string.Empty;
        }
        else
        {
            Animation scoreanim = scoreObj.GetComponent<Animation>();

            scoreanim.clip = scoreanim.GetClip("MenuScoreAnim");
            scoreanim.Play();

            StageDataManager.SetScore( currstage.id, score );
            txtHighScore.text = string.Format( "BEST:{0}", StageDataManager.GetData( currstage.id ).highScore );
        }

        txtAdvancementScore.text    = currstage.advancementScore.ToString();
        txtcurrStage.text = string.Format( TableLanguage.Instance.GetLocalizedString(
            PreferencesDataManager.GetLanguage(), 44 ), currstage.difficulty );

		// Also stores advancementScore in _advancementScore, which later ScoreCountTo frames use.
		SetScoreGuage( score, currstage.advancementScore );

        // The countdown runs from here regardless of input; unless it is stopped, ToFinish fires
        // after guageDuration seconds.
        StartCoroutine( ReviveGuage( ) );

        // When there is no next stage, the label is hidden instead of formatted.
        if( nextsatge != null )
        {
            txtnextStage.text = string.Format( TableLanguage.Instance.GetLocalizedString(
                PreferencesDataManager.GetLanguage(), 44 ), nextsatge.difficulty );
        }
		else
		{
			txtnextStage.gameObject.SetActive(false);
		}

        // Once the saved best reaches the target score, the reward icon and the next-stage label
        // are hidden.
        if(StageDataManager.GetData(_tbcurrstage.id) != null && StageDataManager.GetData(_tbcurrstage.id).highScore >= _tbcurrstage.advancementScore)
        {
			reward.gameObject.SetActive(false);
			txtnextStage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rewrites the stage labels in the current language from the stored stage rows. It also starts
    /// another ReviveGuage coroutine, which likewise ends in ToFinish.
    /// </summary>
    public void StageDifficultyDisplay()
    {
        Debug.Log(PreferencesDataManager.GetLanguage());
        txtcurrStage.text = string.Format( TableLanguage.Instance.GetLocalizedString(
            PreferencesDataManager.GetLanguage(), 44 ), _tbcurrstage.difficulty );
        
        StartCoroutine( ReviveGuage( ) );

        if( _tbnextsatge != null )
        {
        Debug.Log(_tbnextsatge.difficulty);
            txtnextStage.text = string.Format( TableLanguage.Instance.GetLocalizedString(
                PreferencesDataManager.GetLanguage(), 44 ), _tbnextsatge.difficulty );
        }
		else
		{
			txtnextStage.gameObject.SetActive(false);
		}
				
		}
    private void SetScoreGuage( int score, int advancementScore )
    {
		// The fill is the score's fraction of the target; for example, 150 of 300 gives 0.5. The
		// float casts keep this from being integer division.
		imgScoreGuage.fillAmount = ((float)score/(float)advancementScore);
        _advancementScore        = advancementScore;
    }

    /// <summary>
    /// Starting the coroutine by name is what lets StopCoroutine("ScoreCountTo") cancel a count
    /// that is already running before the new one begins.
    /// </summary>
    public void CountScore( int totalScore )
    {
        StopCoroutine( "ScoreCountTo" );
        StartCoroutine( "ScoreCountTo", totalScore );
    }

    IEnumerator ScoreCountTo( int target )
    {
        // The count starts from whatever the label shows, so txtcurrScore must hold a plain
        // integer, as InitContinueMenu writes it.
        int start = int.Parse( txtcurrScore.text );

        for ( float timer = 0; timer < countScoreDuration; timer += Time.deltaTime )
        {
            float progress  = timer / countScoreDuration;
            // Linear step from start to target; for example, 100 to 300 at half of
            // countScoreDuration gives 200. The int cast truncates.
            int score       = (int)Mathf.Lerp( start, target, progress );

            txtcurrScore.text = score.ToString( );

            SetScoreGuage( score, _advancementScore );

            yield return null;
        }

        // Snaps to the exact target, because the loop exits before progress reaches 1.
        txtcurrScore.text = target.ToString( );
    }

    public void ToFinish()
    {
        // Reports the score currently on the label, which may be mid-count, then disables pause.
        Singleton<UIPlay>.Instance.OnClickGoToFinish( int.Parse(txtcurrScore.text) );
        BtnPause.interactable = false;
    }
       
	public void ClickReviveBtn( )
	{
		// On a false return, the ad popup opens directly and is given BtnContinue's SetActive as
		// its callback.
		if( Pritavel.ADxEvent.ADxEvent.Instance.ShowRewaredVideo( Revive ) == false )
			{				
				UIAdsPopUp.PopUpDelegate pd = new UIAdsPopUp.PopUpDelegate( BtnContinue.gameObject.SetActive );
				uiAdsPopUp.gameObject.SetActive( true );
				uiAdsPopUp.Show( pd );
			}
	}

	/// <summary>
	/// Ad result callback: a null or empty errmsg means the video completed.
	/// </summary>
	void Revive( string errmsg )
    {
        //load ad Result
		if( string.IsNullOrEmpty( errmsg ) )
        {
            if( Pritavel.TapjoyEvent.TapjoyEvent.Instance != null )
            {
                Pritavel.TapjoyEvent.TapjoyEvent.Instance.TrackAdContinue(_tbcurrstage.difficulty);
            }

			// Resumes play through UIPlay, then hides the continue and pause buttons on this
			// screen.
			Singleton<UIPlay>.Instance.OnClickContinueStage( );
			BtnContinue.gameObject.SetActive( false );
			BtnPause.gameObject.SetActive( false );
		}

		//user clicked close button or not showing ad
		else
		{			
			// On failure, the popup gets the error text and the same SetActive callback as in
			// ClickReviveBtn.
			if( BtnContinue != null )
			{
				UIAdsPopUp.PopUpDelegate pd = new UIAdsPopUp.PopUpDelegate( BtnContinue.gameObject.SetActive );
				uiAdsPopUp.gameObject.SetActive( true );
				uiAdsPopUp.Show( pd, errmsg );
			}
		}
    }

    private void SetReviveGuage( float amount )
    {
		// With reviveFullGuage at 1.0, amount passes through unchanged; for example, 2.5 of 10
		// seconds gives 0.25.
		imgReviveGuage.fillAmount = ( amount/reviveFullGuage );
    }

    /* 
        부활게이지 가득차면 ToFinish( ) 호출 한다.
    */
    public IEnumerator ReviveGuage( )
    {        
        // Advances once per frame by the frame time until guageDuration is reached.
        for ( float timeflow = 0; timeflow < guageDuration; timeflow += Time.deltaTime )
        {       
            float amount    = timeflow / guageDuration;

            SetReviveGuage( amount );

            yield return null;
        }
        // Reached only if the coroutine has not been stopped first; a full gauge ends the run.
        ToFinish( );
    }

#region ADBUDDIZ CALLBACK
    void AdBuddizCallback(string msg)
    {
        // Forwards the result string to Revive, so the same empty-means-success rule applies.
        Revive( msg );
    }
#endregion
}
