/*
 * Shows gold, score and a score gauge on the play screen, and can count gold or score up to a new
 * value over a set time. InitTopMenu writes the start values and stores the score that fills the
 * gauge, which every later SetScore reuses.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIPlayTopMenu : MonoBehaviour
{
    #region Setting
    [SerializeField, Header("[Settings]")]
    public Text txtGold         = null;
    public Text txttotalGold    = null;
    public Text txtScore        = null;
    public Image imgScoreGuage  = null;
    public Image imgScoreGaugeFG= null;
    public Image imgLock = null;
    public Image imgComplete = null;
    public Sprite spriteScoreGaugeFG = null;
    public Sprite spriteLockOpen = null;
    public Button BtnPause = null;
    #endregion

    private int _advancementScore;
    public float countGoldDuration = 1f;
    public float countScoreDuration = 1f;

    public void InitTopMenu(int gold, int totalgold, int score, int advancementScore)
    {
        txtGold.text = string.Format("+{0}", gold);
        txttotalGold.text = totalgold.ToString();

        txtScore.text = score.ToString();
        SetScoreGuage(score, advancementScore);
    }

    private void SetScoreGuage(int score, int advancementScore)
    {
        // For example, 150 of 200 fills 0.75. Image keeps the fill within 0 to 1, so reaching the
        // goal reads as full and switches to the complete sprites, which nothing here reverts.
        imgScoreGuage.fillAmount = (float)score / (float)advancementScore;
        _advancementScore = advancementScore;
        if(imgScoreGuage.fillAmount >= 1.0f)
        {
            imgScoreGaugeFG.sprite = spriteScoreGaugeFG;
            imgLock.sprite = spriteLockOpen;
            imgComplete.gameObject.SetActive(true);
        }

    }

    public bool GetPauseValue()
    {
        return BtnPause.interactable;
    }

    public void ToggleInterable()
    {
        BtnPause.interactable = true;
    }

    public void EnablePause(bool state)
    {
        BtnPause.interactable = state;
    }


    public void ActivePause(bool state)
    {
        BtnPause.gameObject.SetActive(state);
        if (state)
            BtnPause.interactable = true;
    }

    #region Gold
    public void SetGold(int target)
    {
        txtGold.text = string.Format("+{0}", target);
    }

    public void CountGold(int target)
    {
        // Started by name because StopCoroutine with a name only stops coroutines started that
        // way, so a new count replaces a running one.
        StopCoroutine("GoldCountTo");
        StartCoroutine("GoldCountTo", target);
    }

    private IEnumerator GoldCountTo(int target)
    {
        // Parsing reads the shown text, whose "+" prefix int.Parse accepts as a sign.
        int start = int.Parse(txtGold.text);
        for (float timer = 0; timer < countGoldDuration; timer += Time.deltaTime)
        {
            // For example, from 100 to 200 over 1 second, a timer of 0.25 shows 125; the loop
            // stops short of progress 1, so the final SetGold lands exactly on the target.
            float progress = timer / countGoldDuration;
            SetGold((int)Mathf.Lerp(start, target, progress));
            yield return null;
        }
        SetGold(target);
    }
    #endregion

    #region Score
    public void SetScore(int target)
    {
        txtScore.text = target.ToString();
        SetScoreGuage(target, _advancementScore);
    }

    public void CountScore(int target)
    {
        StopCoroutine("ScoreCountTo");
        StartCoroutine("ScoreCountTo", target);
    }

    private IEnumerator ScoreCountTo(int target)
    {
        int start = int.Parse(txtScore.text);
        for (float timer = 0; timer < countScoreDuration; timer += Time.deltaTime)
        {
            float progress = timer / countScoreDuration;
            int score = (int)Mathf.Lerp(start, target, progress);
            // SetScore also refreshes the gauge at each step.
            SetScore(score);
            yield return null;
        }
        SetScore(target);
    }
    #endregion

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
