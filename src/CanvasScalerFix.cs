/*
 * Captures the device safe area and this object's CanvasScaler reference resolution on Awake, so a
 * CanvasScaler must sit on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScalerFix : MonoBehaviour
{
    private static CanvasScalerFix _instance;
    /// <summary>
    /// Reuses an instance found in the scene; only when none exists is a new GameObject made
    /// carrying this component.
    /// </summary>
    public static CanvasScalerFix Instance { get { if (!_instance) { _instance = FindObjectOfType(typeof(CanvasScalerFix)) as CanvasScalerFix; if (!_instance) { GameObject go = new GameObject(); go.name = "CanvasScalerFix"; _instance = go.AddComponent(typeof(CanvasScalerFix)) as CanvasScalerFix; } } return _instance; } }

    private CanvasScaler canvasScaler;
    public float originalReferenceResolutionX, originalReferenceResolutionY;

    public Rect safearea;

    void Awake()
    {
        canvasScaler = GetComponent<CanvasScaler>();

        safearea = Screen.safeArea;
        originalReferenceResolutionX = canvasScaler.referenceResolution.x;
        originalReferenceResolutionY = canvasScaler.referenceResolution.y;
    }
}
