using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Pritavel.ADxEvent;

/// <summary>
/// Keeps one screen fader alive across scenes. It fades a full-screen image out before a scene load
/// and back in afterward. Awake keeps the first instance across loads, destroys later copies, and
/// starts the image fully opaque so the fade-in on enable reveals the first scene. LoadScene runs
/// EndScene, which fades out, may show an interstitial ad when prevScene is Play and the next scene
/// is Lobby, loads the scene, and fades in. FadeIn and FadeOut stop every running coroutine before
/// starting, so a new fade cancels one already in progress.
/// </summary>
public class Fader : MonoBehaviour
{
    public static Fader Instance = null;

    public string prevScene;

    public Image fadeImg;

    public float transitionTime = 1f;

    private float time;

    void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(transform.gameObject);
            Instance = this;
            fadeImg.color = new Color(fadeImg.color.r, fadeImg.color.g, fadeImg.color.b, 1);
        }
        else
        {
            Destroy(transform.gameObject);
        }
    }

    void OnEnable()
    {
        StartScene();
    }

    public void LoadScene(string level)
    {
        StartCoroutine(EndScene(level));
    }

    void StartScene()
    {
        FadeIn(transitionTime);
    }

    IEnumerator EndScene(string nextScene)
    {
        // The scene load waits until the fade-out has fully covered the screen.
        yield return StartCoroutine(FadeOutCoroutine(transitionTime));

        if (prevScene == GlobalDefines.SCENE.Play.ToString())
        {
            if (nextScene == GlobalDefines.SCENE.Lobby.ToString())
            {
                // Waits one frame at a time until the ad event instance exists, because it is used
                // just below.
                while (ADxEvent.Instance == null)
                {
                    yield return null;
                }

                if (!GlobalData.IsNoADs)
                {
                    // When the count is below ADS_MAX_CLEAR_COUNT, it goes up by one. At or above
                    // the limit, an interstitial is tried, and the count resets only when
                    // ShowInterstitial returns true, so a refused ad is tried again on the next
                    // qualifying transition. Example: with a limit of 3 and a count of 0, three
                    // transitions raise the count to 3 and the fourth tries the ad.
                    if (GlobalData.StageClearCount >= GlobalDefines.ADS_MAX_CLEAR_COUNT)
                    {
                        if (ADxEvent.Instance.ShowInterstitial((string message) =>
                        {
                            Debug.LogError(message);
                        }))
                        {
                            GlobalData.StageClearCount = 0;
                        }
                    }
                    else
                    {
                        GlobalData.StageClearCount++;
                    }
                }
            }
        }

        SceneManager.LoadScene(nextScene, LoadSceneMode.Single);
        StartScene();
    }

    public void FadeIn(float duration)
    {
        StopAllCoroutines();
        StartCoroutine(FadeInCoroutine(duration));
    }

    public void FadeOut(float duration)
    {
        StopAllCoroutines();
        StartCoroutine(FadeOutCoroutine(duration));
    }

    IEnumerator FadeInCoroutine(float duration)
    {
        if (!fadeImg.gameObject.activeSelf)
        {
            fadeImg.gameObject.SetActive(true);
        }

        // Alpha falls from 1 by deltaTime/duration each frame, so a 1-second fade at 60 fps takes
        // about 60 frames. A duration of 0 makes the step infinite and ends the loop after one
        // frame.
        time = 1f;

        yield return null;

        while (time >= 0f)
        {
            fadeImg.color = new Color(fadeImg.color.r, fadeImg.color.g, fadeImg.color.b, time);
            time -= Time.deltaTime * (1.0f / duration);
            yield return null;
        }

        // The image is hidden once it is transparent.
        fadeImg.gameObject.SetActive(false);
    }

    IEnumerator FadeOutCoroutine(float duration)
    {
        if (!fadeImg.gameObject.activeSelf)
        {
            fadeImg.gameObject.SetActive(true);
        }

        time = 0f;

        yield return null;

        // Alpha rises from 0 at the same rate. The image stays active afterward, so the screen
        // stays covered while the scene loads.
        while (time <= 1f)
        {
            fadeImg.color = new Color(fadeImg.color.r, fadeImg.color.g, fadeImg.color.b, time);
            time += Time.deltaTime * (1.0f / duration);
            yield return null;
        }
    }
}
