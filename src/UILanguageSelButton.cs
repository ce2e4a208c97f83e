/*
 * Button holding one language; Set forwards that language to the settings screen, which saves it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILanguageSelButton : MonoBehaviour
{
    [Header("Settings")]
    public GlobalDefines.LANGUAGE language;

    private Button button;

    void Awake()
    {
        button = GetComponent<Button>();
    }

    public void Set()
    {
        Singleton<UISetting>.Instance.OnClickSetLanguage(language);
    }
}
