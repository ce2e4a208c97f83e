/*
 * Instantiates the stage select screen's UI prefabs from Resources in a fixed order: the common
 * loading UI first, which is shown at once, then the stage select UI, whose own LoadUIs then runs
 * to completion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageSelectUIManager : Singleton<StageSelectUIManager>
{
    public IEnumerator LoadUIs()
    {
        yield return StartCoroutine(LoadUI(GlobalData.abVer.uiCommon, "UICommon", "UILoading"));
        Singleton<UILoading>.Instance.ShowUI();

        yield return StartCoroutine(LoadUI(GlobalData.abVer.uiStageSelect, "UIStageSelect", "UIStageSelect"));
        yield return StartCoroutine(Singleton<UIStageSelect>.Instance.LoadUIs());
    }

    IEnumerator LoadUI(int bundleVersion, string assetBundleName, string assetName)
    {
        string path = UtilFunctions.GetResourcesPath(assetBundleName);

        // The prefab is looked up under the Resources path returned for the bundle name; a missing
        // prefab is logged and nothing is created.
        GameObject pfUI = Resources.Load(path + assetName) as GameObject;
        if (pfUI == null)
        {
            Debug.LogError("Can't find asset: " + assetName);
            yield break;
        }

        GameObject.Instantiate(pfUI);
    }
}
