/*
 * Prepares the stage select screen. It makes sure a Fader exists from the assigned prefab, loads
 * the data tables if no TableManager is present, loads global data and the UIs, and then hides the
 * loading UI. Entering a stage records its id in GlobalData and switches to Play; exiting returns
 * to Lobby.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StageSelectScene : Singleton<StageSelectScene>
{
    public Fader faderPrefab;

    private IEnumerator Start()
    {
        UtilDevice.SetTargetFrame(30);
        
        //fader
        if (Fader.Instance == null)
        {
            Instantiate(faderPrefab);
        }

        yield return StartCoroutine(LoadScene());
    }
    
    public void LoadNextScene(GlobalDefines.SCENE nextScene)
    {
        if (Fader.Instance != null)
        {
            Fader.Instance.LoadScene(nextScene.ToString());
        }
        else
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(nextScene.ToString(), UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
    }

    private IEnumerator LoadScene()
    {
        GameObject go = GameObject.Find("TableManager");

        // The tables load first, so GlobalData.LoadAllData runs only after TableManager has
        // finished loading them.
        if (go == null)
        {
            yield return StartCoroutine(LoadTables("TableManager"));
        }

        GlobalData.LoadAllData();
                
        yield return StartCoroutine(Singleton<StageSelectUIManager>.Instance.LoadUIs());
        Singleton<UILoading>.Instance.HideUI();
    }

    private IEnumerator LoadTables(string assetName)
    {
        // A second guard by component type, because the earlier check only looks for an object
        // named TableManager.
        if (FindObjectOfType<TableManager>() != null)
            yield break;

        string resourcesPath = UtilFunctions.GetResourcesPath("Tables");
        GameObject prefab = (Resources.Load(resourcesPath + assetName) as GameObject);
        
        if (prefab == null)
        {
            Debug.LogError("Can't find asset: TableManager");
            yield break;
        }

        // initialize table manager
        Instantiate(prefab);
        // The coroutine ends only after the new TableManager finishes its own table loading.
        yield return StartCoroutine(Singleton<TableManager>.Instance.LoadTables());
    }

    public void OnClickEnterStage(int stageID)
    {
        // The id is stored before the switch so it is already set when the Play scene starts.
        GlobalData.stageID = stageID;
        LoadNextScene(GlobalDefines.SCENE.Play);
    }

    public void ExitStageSelect()
    {
        LoadNextScene(GlobalDefines.SCENE.Lobby);
    }
}
