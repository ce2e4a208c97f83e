using UnityEngine;

/// <summary>
/// Draws a full-screen texture through IMGUI, and its alpha ramps in the direction set by
/// BeginFade. Each TYPE value is also the sign of the alpha change: IN lowers alpha and OUT raises
/// it. Drawing stops once alpha reaches 0 or 1, but an OUT fade keeps drawing every GUI call.
/// </summary>
public class Fading : MonoBehaviour
{
    public enum TYPE
    {
        IN = -1,
        OUT = +1,
    }

    public Texture2D fadingTexture;

    private bool _onFading;
    private float _fadeSpeed = 1.0f;
    private int _drawDepth = -1000;
    private float _alpha = 1.0f;
    /// <summary>
    /// Starting at IN with no fade running, so nothing is drawn until BeginFade is called.
    /// </summary>
    private int _fadeDir = -1;

    private void OnGUI()
    {
        if (!_onFading && _fadeDir != (int)TYPE.OUT)
        {
            return;
        }

        // The step is applied on every OnGUI call, and OnGUI can run more than once per frame.
        // With speed 2 at 60 fps, each call moves alpha by about 0.033.
        _alpha += _fadeDir * _fadeSpeed * Time.deltaTime; // Fade
        _alpha = Mathf.Clamp01(_alpha);
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, _alpha); // set alpha
        GUI.depth = _drawDepth; // black on top

        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadingTexture);
        if (Mathf.Approximately(_alpha, 0.0f) || Mathf.Approximately(_alpha, 1.0f))
        {
            _onFading = false;
        }

        Debug.Log("alpha: " + _alpha);
    }

    public void BeginFade(TYPE fadeType, float startAlpha, float speed)
    {
        _fadeDir = (int)fadeType;
        _alpha = startAlpha;
        _fadeSpeed = speed;
        _onFading = true;
    }
}
