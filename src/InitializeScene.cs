/*
 * Runs the first boot step: caps the frame rate at 30, makes sure a Fader exists, waits
 * waitDuration seconds, reports the first app launch to Tapjoy, checks the no-ads state and then
 * moves to nextScene. The scene switch goes through the Fader when one exists and otherwise falls
 * back to a direct single-mode load.
 */
using UnityEngine;
using System.Collections;
using Pritavel.TapjoyEvent;

public class InitializeScene : Singleton<InitializeScene>
{
    public Fader faderPrefab;
    public float waitDuration = 2.0f;
    public GlobalDefines.SCENE nextScene = GlobalDefines.SCENE.Lobby;
    
    private IEnumerator Start()
    {
        UtilDevice.SetTargetFrame(30);

        //fader
        GameObject prefab = (Resources.Load("UI/Fader") as GameObject);

        if (prefab == null)
        {
            Debug.LogError("Can't find asset: Fader");
            // Without the prefab the coroutine ends here, so the boot never moves on to nextScene.
            yield break;
        }

        faderPrefab = prefab.GetComponent<Fader>();

        if (Fader.Instance == null)
        {
            Instantiate(faderPrefab);
        }

        yield return new WaitForSeconds(waitDuration);

        if (TapjoyEvent.Instance != null)
        {
            yield return TapjoyEvent.Instance.IsConnected("TrackFunnel");

            // The flag is written before the AppLaunch funnel event is sent, so the event goes out
            // only while the stored flag reads false.
            if (FunnelDataManager.IsAppFirstLaunch() == false)
            {
                FunnelDataManager.SetAppFirstLaunch( true );
                TapjoyEvent.Instance.TrackFunnel(0, TapjoyEvent.FunnelType.AppLaunch);
            }

        }

        ADsManager.CheckNoAds();

        if (Fader.Instance != null)
        {
            Fader.Instance.LoadScene(nextScene.ToString ());
        }
        else 
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(nextScene.ToString(), UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
    }
}
