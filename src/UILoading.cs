/*
 * Loading screen that shows and hides its object; the version text is written only during the
 * first load.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoading : Singleton<UILoading>
{
    [Header("[Settings]")]
    public GameObject[] goTitleSets;
    public Text txtVersion;

    public void ShowUI()
    {
        gameObject.SetActive(true);

        if (GlobalData.isFirstLoading)
        {
            txtVersion.text = GlobalData.GetVersion();
        }
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }
}
