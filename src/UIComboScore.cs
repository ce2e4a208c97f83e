/*
 * Places a floating score popup at a world position, shows the score and an optional combo count,
 * and hides the popup after displayDuration seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIComboScore : MonoBehaviour
{
    private Transform _transform;

    [Header("[Settings]")]
    public Text txtCombo;
    public Text txtScore;

    public float displayDuration = 2f;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    public void StartOperation(Vector3 position, int score, int combo)
    {
        txtScore.text = string.Format("+{0}", score);
        // A combo of 0 or less leaves the combo line blank; a combo of 3 shows Combo! x3.
        txtCombo.text = (combo > 0) ? string.Format("Combo! x{0}", combo) : string.Empty;
        _transform.position = position;
        // Activated before StartCoroutine, which cannot run on an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(ProcessScoreCombo(displayDuration));
    }

    public void FinishOperation()
    {
        gameObject.SetActive(false);
    }

    IEnumerator ProcessScoreCombo(float duration)
    {
        yield return new WaitForSeconds(duration);
        FinishOperation();
    }
}
