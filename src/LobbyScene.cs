/*
 * Boots the lobby. It makes sure a Fader exists, waits for LobbyManager to load, and keeps the
 * first load on screen for at least firstLoadingDuration. It then starts the lobby and may open
 * the reward window. LoadNextScene switches scenes through the Fader, or loads directly when there
 * is none.
 */
using UnityEngine;
using System.Collections;

public class LobbyScene : Singleton<LobbyScene>
{
    [Header("[Settings]")]
    public Fader faderPrefab;
    public float firstLoadingDuration;

    private float _startLoadingTime;

    private IEnumerator Start()
    {
        UtilDevice.SetTargetFrame(30);

        //fader
        GameObject prefab = (Resources.Load("UI/Fader") as GameObject);

        if (prefab == null)
        {
            Debug.LogError("Can't find asset: Fader");
            yield break;
        }

        faderPrefab = prefab.GetComponent<Fader>();

        if (Fader.Instance == null)
        {
            Instantiate(faderPrefab);
        }

        _startLoadingTime = Time.time;
        yield return StartCoroutine(LobbyManager.Instance.LoadLobby());

        if(GlobalData.isFirstLoading)
        {
            // Only the first load is padded. With firstLoadingDuration 3 and a load that took 1.2
            // seconds, it waits 1.8 more; a slower load adds no wait.
            float spendTime = Time.time - _startLoadingTime;

            if(spendTime < firstLoadingDuration)
            {
                yield return new WaitForSeconds(firstLoadingDuration - spendTime);
            }

            GlobalData.isFirstLoading = false;
        }

        LobbyManager.Instance.StartLobby();

        // The reward window opens only when the day type is not Day7 and at most one second of the
        // reward countdown remains.
        if (UserDataManager.GetData().dayType != UserDataManager.Reward_Day_Type.Day7)
        {
            if (UserDataManager.CalculateTimeRemaining().TotalSeconds <= 1.0)
            {
                Singleton<UILobby>.Instance.ShowRewardWnd();
            }
        }
    }

    public void LoadNextScene(GlobalDefines.SCENE nextScene)
    {
        if (Fader.Instance != null)
        {
            Fader.Instance.LoadScene(nextScene.ToString());
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(nextScene.ToString (), UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
    }
}
