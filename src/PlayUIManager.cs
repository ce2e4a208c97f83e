/*
 * Loads UI prefabs from Resources and parents them under trCanvas, and keeps one GameObjectPool
 * per pooled UI asset name. LoadLoadingScreen and LoadUIs are coroutines that callers yield on.
 * LoadUIs instantiates the play UI first and only then waits on UIPlay's own loading. LoadUIObject
 * must have created a pool for a name before GetInactiveUI or CutInactiveUI can hand out objects
 * for it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayUIManager : Singleton<PlayUIManager>
{
    public Transform trCanvas;

    private Transform _transform;
    private Dictionary<string, GameObject> _dicUIPrefab = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObjectPool> _dicPool = new Dictionary<string, GameObjectPool>();

    private void Awake()
    {
        // Cached in Awake; LoadUIObject parents each pool holder under it.
        _transform = transform;
    }

    public IEnumerator LoadLoadingScreen()
    {
        yield return StartCoroutine(LoadUI(GlobalData.abVer.uiCommon
            , "UICommon"
            , "UILoading"));
        // Reached through its singleton only after LoadUI has finished instantiating the prefab;
        // if the load failed, nothing was instantiated.
        Singleton<UILoading>.Instance.ShowUI();
    }

    public IEnumerator LoadUIs()
    {
        _dicUIPrefab.Clear();

        yield return StartCoroutine(LoadUI(GlobalData.abVer.uiPlay
            , "UIPlay"
            , "UIPlay"));

        yield return StartCoroutine(Singleton<UIPlay>.Instance.LoadUIs());
    }

    private IEnumerator LoadUI(int bundleVersion, string assetBundleName, string assetName)
    {
        // The resource path is the folder for assetBundleName followed directly by assetName, with
        // no separator added here.
        string path = UtilFunctions.GetResourcesPath(assetBundleName);
        GameObject prefab = Resources.Load(path + assetName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("load asset fail: " + assetName);
            yield break;
        }

        GameObject ui = Instantiate(prefab) as GameObject;
        // Passing false keeps the prefab's own local layout relative to the canvas instead of
        // preserving its world position.
        ui.transform.SetParent(trCanvas, false);
    }

    public IEnumerator LoadUIObject(int bundleVersion, string assetBundleName, string assetName)
    {
        // Pools are keyed by asset name, so a second call for the same name loads nothing and
        // creates no second pool.
        if(_dicPool.ContainsKey(assetName) == false)
        {
            string path = UtilFunctions.GetResourcesPath(assetBundleName);
            GameObject prefab = Resources.Load(path + assetName) as GameObject;
            if (prefab == null)
            {
                Debug.LogError("load asset fail : " + assetName);
                yield break;
            }

            // Each pool lives on its own holder object under this manager, named with a _Pool
            // suffix.
            GameObject go = new GameObject(assetName + "_Pool");
            go.transform.SetParent(_transform);

            GameObjectPool pool = go.AddComponent<GameObjectPool>();
            pool.Init(assetName, prefab);
            _dicPool.Add(assetName, pool);

            // Only HP bars are pre-created: 100 instances are made and deactivated at load so
            // later requests can reuse them.
            if (assetName == "HPBar")
            {
                for(int j=0;j<100;j++)
                {
                    GameObject hpBar = pool.InstantiateObject();
                    hpBar.SetActive(false);
                }
            }
        }
    }

    public GameObject GetInactiveUI(string name)
    {
        // A name with no pool is logged and null is returned, so callers must check for null.
        if(_dicPool.ContainsKey(name) == false)
        {
            Debug.LogError("Not loaded ui. ui name: " + name);
            return null;
        }
        return _dicPool[name].GetInactiveObject();
    }

    public GameObject CutInactiveUI(string name)
    {
        if (_dicPool.ContainsKey(name) == false)
        {
            Debug.LogError("Not loaded ui. ui name: " + name);
            return null;
        }
        return _dicPool[name].CutInactiveObject();
    }
}
