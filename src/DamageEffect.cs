/*
 * When Play is called, tints the first child renderer's material toward destColor and back,
 * spending half of duration on each leg. Update runs a three-state machine. NONE does nothing,
 * SRC_TO_DEST lerps from the color captured in Awake to destColor, and DEST_TO_SRC lerps back.
 * timeRate returns to 0 between legs.
 */
using UnityEngine;

public class DamageEffect : MonoBehaviour
{
    private enum STATE
    {
        NONE,
        SRC_TO_DEST,
        DEST_TO_SRC,
    }

    private STATE state;
    private Material material;
    private Color normalColor;
    private float halfDuration = 0.1f;
    private float timeRate;

    public Color destColor;
    public float duration = 0.2f;

    private void Awake()
    {
        material = GetComponentInChildren<Renderer>().material;
        if (material == null)
        {
            Debug.LogError("Can't find material");
            return;
        }

        normalColor = material.color;
        // Each leg takes half the total, so a duration of 0.2 gives 0.1 seconds per leg.
        halfDuration = duration * 0.5f;
    }

    private void Update()
    {
        if (state == STATE.NONE)
        {
            return;
        }

        if (state == STATE.SRC_TO_DEST)
        {
            timeRate = GetTimeRate(timeRate);
            material.color = Color.Lerp(normalColor, destColor, timeRate);
            if (Mathf.Approximately(timeRate, 1.0f))
            {
                timeRate = 0.0f;
                state = STATE.DEST_TO_SRC;
            }
        }
        else
        {
            timeRate = GetTimeRate(timeRate);
            material.color = Color.Lerp(destColor, normalColor, timeRate);
            if (Mathf.Approximately(timeRate, 1.0f))
            {
                timeRate = 0.0f;
                state = STATE.NONE;
            }
        }
    }

    private float GetTimeRate(float currTimeRate)
    {
        // Adds this frame's share of one leg and clamps at 1, which the Approximately checks in
        // Update need to end a leg. At 60 fps with 0.1-second legs, a leg takes about six frames.
        currTimeRate += Time.deltaTime / halfDuration;
        return Mathf.Clamp01(currTimeRate);
    }

    public void Play()
    {
        timeRate = 0.0f;
        state = STATE.SRC_TO_DEST;
    }
}
