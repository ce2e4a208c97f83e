/*
 * Plays a pop-in message on an image: a quick shrink from an enlarged size to normal, a hold, then
 * an alpha fade, after which the image is hidden. Each phase has its own timer, where -1 means not
 * running, and Update starts the next phase when one ends. PlayScaleFadeOut restarts the sequence
 * from the first phase.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayMessage : MonoBehaviour
{
    public Image image;

    private Vector3 originalScale;

    public float deltaScaleConst = 2.0f;
    public float scaleTimeConst = 0.1f;
    public float normalTimeConst = 1.25f;
    public float fadeOutTimeConst = 1.0f;

    /// <summary>
    /// -1 marks an idle phase; the exact comparisons in Update hold because -1 is only ever
    /// assigned, never computed.
    /// </summary>
    private float scaleTime = -1;
    private float normalTime = -1;
    private float fadeOutTime = -1;

    private void Awake()
    {
        // Captured before any animation so that every play scales back to the same base.
        originalScale = transform.localScale;
    }

    void Start() // Use this for initialization
    {
        scaleTime = -1;
        normalTime = -1;
        fadeOutTime = -1;
    }

    // Update is called once per frame
    void Update()
    {
        if (scaleTime != -1)
        {
            scaleTime += Time.deltaTime;
            if (scaleTime >= scaleTimeConst)
            {
                scaleTime = -1;
                // Starting the hold at 0 lets the hold block below begin counting in this same
                // frame.
                normalTime = 0.0f;
                transform.localScale = originalScale;
            }
            else
            {
                var localScale = transform.localScale;
                // The extra scale falls linearly to zero; for example, 0.05 s into 0.1 s with
                // deltaScaleConst 2 adds 1.0.
                float deltaScale = (scaleTimeConst - scaleTime) / scaleTimeConst * deltaScaleConst;
                localScale.x = originalScale.x + deltaScale;
                localScale.y = originalScale.y + deltaScale;

                transform.localScale = localScale;
            }
        }

        if (normalTime != -1)
        {
            normalTime += Time.deltaTime;
            if (normalTime >= normalTimeConst)
            {
                normalTime = -1;
                fadeOutTime = 0.0f;
            }
        }

        if (fadeOutTime != -1)
        {
            fadeOutTime += Time.deltaTime;
            if (fadeOutTime >= fadeOutTimeConst)
            {
                fadeOutTime = -1;
                image.enabled = false;
                var color = image.color;
                // Alpha is set back to 1 once the image is hidden, so the next play starts opaque.
                color.a = 1.0f;
                image.color = color;
            }
            else
            {
                // Alpha goes from 1 down to 0 over fadeOutTimeConst.
                float alpha = (fadeOutTimeConst - fadeOutTime) / fadeOutTimeConst;
                var color = image.color;
                color.a = alpha;
                image.color = color;
            }
        }
    }

    public void PlayScaleFadeOut()
    {
        image.enabled = true;
        scaleTime = 0.0f;
        normalTime = -1;
        fadeOutTime = -1;
        transform.localScale = originalScale;
    }
}
