/*
 * Shows a combo-kill label and its score bonus on a canvas rendered by the camera named UICam,
 * then hides itself after displayDuration seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIComboKill : MonoBehaviour
{
    private Transform _transform;

    [Header("[Settings]")]
    public Text txtComboKill;
    public Text txtComboKillScore;

    public Camera cam;

    public float displayDuration = 1f;

    private Canvas UICanvas;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        // Requires an object named UICam with a Camera in the scene when this wakes; that camera
        // renders this canvas.
        cam = GameObject.Find("UICam").GetComponent<Camera>();
        UICanvas = GetComponent<Canvas>();
        UICanvas.worldCamera = cam;
    }

    public void StartOperation(string kill, int score)
    {
        txtComboKill.text = kill;
        // For example, a score of 50 shows as (+50).
        txtComboKillScore.text = string.Format("(+{0})", score);
        gameObject.SetActive(true);
        // The object is activated first because a coroutine cannot be started on an inactive
        // object.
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
