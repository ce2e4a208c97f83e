using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// When Play is called, pulses a shader float on each listed renderer's material up to maxValue and
/// back, taking half of duration each way. Awake records every renderer's starting value and Reset
/// restores those values. Play and Stop both cancel the running coroutine and restore the values
/// first, so pulses never overlap. The PlayFlash coroutine steps a shared time rate and writes each
/// renderer's value every frame until both legs finish.
/// </summary>
public class FlashEffect : MonoBehaviour
{
    private enum STATE
    {
        NONE,
        SRC_TO_DEST,
        DEST_TO_SRC,
    }

    /// <summary>
    /// Every material in rederers must expose this shader float, or Awake stops with an error.
    /// </summary>
    private readonly string variableName = "_FlashAmount";

    private float[] _originValues;
    private float[] _currValues;
    private float _halfDuration = 0.1f;
    private float _timeRate;

    [Header("[Settings]")]
    public Renderer[] rederers;
    /// <summary>
    /// The peak value of the pulse, limited to 0 to 1 in the inspector.
    /// </summary>
    [Range(0, 1)]
    public float maxValue = 1;
    public float duration = 0.2f;

    private void Awake()
    {
        if (rederers == null || rederers.Length == 0)
        {
            Debug.LogError("Can't find rederers");
            return;
        }

        _originValues = new float[rederers.Length];
        _currValues = new float[rederers.Length];

        for (int i = 0; i < rederers.Length; ++i)
        {
            if (rederers[i].material.HasProperty(variableName) == false)
            {
                Debug.LogError("Can't find varialble: " + variableName);
                return;
            }

            _originValues[i] = rederers[i].material.GetFloat(variableName);
        }

        // Half the duration per leg, so the default of 0.2 gives 0.1 seconds up and 0.1 seconds
        // down.
        _halfDuration = duration * 0.5f;
    }

    private void Reset()
    {
        _timeRate = 0;

        for (int i = 0; i < rederers.Length; ++i)
        {
            rederers[i].material.SetFloat(variableName, _originValues[i]);
        }
    }

    public void Stop()
    {
        StopAllCoroutines();
        Reset();
    }

    private float GetTimeRate(float currTimeRate)
    {
        currTimeRate += Time.deltaTime / _halfDuration;
        // Clamping at 1 lets the Approximately checks below detect the end of a leg.
        return Mathf.Clamp01(currTimeRate);
    }

    public void Play()
    {
        StopAllCoroutines();
        Reset();
        StartCoroutine(PlayFlash());
    }

    IEnumerator PlayFlash()
    {
        STATE state = STATE.SRC_TO_DEST;
        while (state != STATE.NONE)
        {
            for (int i = 0; i < rederers.Length; ++i)
            {
                // A disabled renderer is held at its recorded starting value while the others
                // pulse.
                if (rederers[i].enabled)
                {
                    if (state == STATE.SRC_TO_DEST)
                    {
                        _timeRate = GetTimeRate(_timeRate);
                        _currValues[i] = Mathf.Lerp(_originValues[i], maxValue, _timeRate);
                        if (Mathf.Approximately(_timeRate, 1.0f))
                        {
                            _timeRate = 0.0f;
                            state = STATE.DEST_TO_SRC;
                        }
                    }
                    else
                    {
                        _timeRate = GetTimeRate(_timeRate);
                        _currValues[i] = Mathf.Lerp(maxValue, _originValues[i], _timeRate);
                        if (Mathf.Approximately(_timeRate, 1.0f))
                        {
                            _timeRate = 0.0f;
                            state = STATE.NONE;
                        }
                    }
                }
                else
                {
                    _currValues[i] = _originValues[i];
                }

                // Written every pass. Lerp at a rate of 1 returns the starting value exactly, so a
                // finished pulse leaves each material as Awake found it.
                rederers[i].material.SetFloat(variableName, _currValues[i]);
            }

            yield return null;
        }
    }
}
