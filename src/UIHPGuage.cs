/*
 * Drives an HP bar's fill either at once or by an animation. It also hides or shows the bar when
 * it is empty or full, according to displayAtMinValue and displayAtMaxValue.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIHPGuage : MonoBehaviour
{
    public Image imgHP;

    public bool displayAtMinValue;
    public bool displayAtMaxValue;

    /// <summary>
    /// Set the UIHPGuage
    /// </summary>
    /// <param name="maxValue">max value</param>
    /// <param name="value">real value to use</param>
    public void SetGuage(float maxValue, float value, bool animationGuage)
    {
        float fillAmount = 0f;

        if (value > 0f)
        {
            // For example, maxValue 200 and value 50 give 0.25; values at or below zero give 0
            // without dividing.
            fillAmount = Mathf.Clamp01(value / maxValue);
        }

        if (SetDisplayGuageInst != null)
        {
            // Any running animation is stopped first so that two coroutines never write fillAmount
            // at once.
            StopCoroutine(SetDisplayGuageInst);
            SetDisplayGuageInst = null;
        }

        if (animationGuage == false)
        {
            // no animation
            imgHP.fillAmount = fillAmount;
            SetDisplayGuage(fillAmount);
        }
        else
        {
            // The animation starts only if the bar ends up visible, since a coroutine cannot run
            // on an inactive object.
            if (SetDisplayGuage(fillAmount) == true)
            {
                SetDisplayGuageInst = AnimationGuage(fillAmount);
                StartCoroutine(SetDisplayGuageInst);
            }
        }
    }

    IEnumerator SetDisplayGuageInst;

    IEnumerator AnimationGuage(float value)
    {
        float t = 0f;
        while (true)
        {
            t += Time.deltaTime;
            // t grows each frame, so once it reaches 1 Lerp returns the target exactly and the
            // equality check ends the loop.
            imgHP.fillAmount = Mathf.Lerp(imgHP.fillAmount, value, t);
            if (imgHP.fillAmount == value)
                break;
            yield return null;
        }
        //display on/off
        SetDisplayGuage(value);
        SetDisplayGuageInst = null;
    }

    private bool SetDisplayGuage(float value)
    {
        bool setActive = gameObject.activeSelf;

        if (Mathf.Approximately(value, 0f))
        {
            setActive = displayAtMinValue;
        }
        else if (Mathf.Approximately(value, 1f))
        {
            setActive = displayAtMaxValue;
        }
        else
        {
            setActive = true;
        }

        if (setActive != gameObject.activeSelf)
        {
            gameObject.SetActive(setActive);
        }

        return setActive;
    }

}
