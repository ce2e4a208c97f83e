/*
 * Sets up the play scene by capping the frame rate, making sure a Fader exists and asking
 * PlayManager to load the game; LoadNextScene leaves through the Fader or by a direct load.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class PlayScene : Singleton<PlayScene> {

	public Fader faderPrefab;

	private IEnumerator Start() {
        UtilDevice.SetTargetFrame(30);

        //fader
        GameObject prefab = (Resources.Load ("UI/Fader") as GameObject);

		if (prefab == null) {
			Debug.LogError ("Can't find asset: Fader");
			yield break;
		}

		faderPrefab = prefab.GetComponent<Fader> ();

		if (Fader.Instance == null) {
			Instantiate (faderPrefab);
		}

        PlayManager.Instance.LoadGame();
    }

	public void LoadNextScene(GlobalDefines.SCENE nextScene) {
        // Time scale persists across scene loads, so it is reset here in case play left it slowed
        // or paused.
        Time.timeScale = 1.0f;

		if (Fader.Instance != null) {
			Fader.Instance.LoadScene (nextScene.ToString ());
		}
		else {
			SceneManager.LoadScene(nextScene.ToString (), LoadSceneMode.Single);
        }
	}
}
