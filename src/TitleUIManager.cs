/*
 * Instantiates the title UI prefab from Resources under the path for "UITitle" and then shows it
 * through the UITitle singleton.
 */
using System.Collections;
using UnityEngine;

public class TitleUIManager : Singleton<TitleUIManager> 
{

    public IEnumerator LoadUIs()
    {
        yield return StartCoroutine(LoadUI(GlobalData.abVer.uiTitle, "UITitle", "UITitle"));
        Singleton<UITitle>.Instance.ShowUI();
    }

    IEnumerator LoadUI(int bundleVersion, string assetBundleName, string assetName)
    {
        string path = UtilFunctions.GetResourcesPath(assetBundleName);

        GameObject pfUI = Resources.Load(path + assetName) as GameObject;
        GameObject.Instantiate(pfUI);

        yield break;
    }


}
