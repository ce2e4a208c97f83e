/*
 * Loads the skill-select prefab from Resources, instantiates an inactive copy of it, and keeps a
 * reference to the loaded prefab in UISkill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillUIManager : Singleton<SkillUIManager> {
    public GameObject UISkill;
    public IEnumerator LoadUIs()
    {
        yield return StartCoroutine(LoadSkillUnit(GlobalData.abVer.uiSkillSelect, "UISkillSelect", "UISkillSelect"));
    }

    private IEnumerator LoadSkillUnit(int bundleVersion, string assetBundleName, string assetName) {
        string resourcePath = UtilFunctions.GetResourcesPath(assetBundleName);
        GameObject gameObject = Resources.Load(resourcePath + assetName) as GameObject;
        // On a missing asset, the error is logged and UISkill keeps its previous value.
        if (gameObject == null)	{
            Debug.LogError("Can't find asset: " + assetName);
            yield break;
        }
        Instantiate(gameObject).SetActive(false);
        UISkill = gameObject;
    }

}
