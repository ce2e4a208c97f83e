/*
 * Shows the title screen. It makes sure a Fader exists from the assigned prefab, loads the title
 * UIs and then global data, and moves to nextScene when a touch begins. The switch uses the Fader
 * when one is present, and otherwise a direct single-mode load.
 */
using UnityEngine;
using System.Collections;

public class TitleScene : MonoBehaviour
{
    public Fader faderPrefab;
    public GlobalDefines.SCENE nextScene = GlobalDefines.SCENE.Lobby;
      
    private IEnumerator Start()
    {
        UtilDevice.SetTargetFrame(30);

        if (Fader.Instance == null)
        {
            Instantiate(faderPrefab);
        }

        yield return StartCoroutine (Singleton<TitleUIManager>.Instance.LoadUIs ());
        
        GlobalData.LoadAllData();
    }

    void Update()
    {
        // Reacts only to the first touch, and only in the frame that touch begins.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                LoadNextScene ();
            }
        }        
    }

    public void LoadNextScene() {
        if (Fader.Instance != null) {
            Fader.Instance.LoadScene(nextScene.ToString ());
        }
        else {
            UnityEngine.SceneManagement.SceneManager.LoadScene(nextScene.ToString (), UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
    }
}
