/*
 * Shows a one-button ad notice with localized text for the stored language, each overload choosing
 * a different description entry. Each Show resets the OK button's listeners, then wires the
 * caller's delegate with false, followed by hiding the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAdsPopUp : MonoBehaviour
{
    [SerializeField]
    private Button okButton;
    [SerializeField]
    private Text okButtonText;
    [SerializeField]
    private Text descText;

    /// <summary>
    /// Callback fired on OK; both overloads pass false.
    /// </summary>
    public delegate void PopUpDelegate(bool isTrue);

    private const int OK_LANGUAGE_ID = 87;
    private const int DESC_NO_LOAD_LANGUAGE_ID = 99;
    private const int DESC_ADS_GONE_LANGUAGE_ID = 100;

    public void Show(PopUpDelegate popUpDelegate)
    {
        GlobalDefines.LANGUAGE language = (GlobalDefines.LANGUAGE)PreferencesDataManager.GetData().language;
        descText.text = TableLanguage.Instance.GetLocalizedString(language, DESC_NO_LOAD_LANGUAGE_ID);
        okButtonText.text = TableLanguage.Instance.GetLocalizedString(language, OK_LANGUAGE_ID);
        okButton.onClick.RemoveAllListeners();

        if (popUpDelegate != null)
        {
            // Listeners from earlier Show calls are cleared above, so the delegate fires
            // once per press.
            okButton.onClick.AddListener(delegate { popUpDelegate(false); });
        }

        // Registered after the delegate, so the delegate runs while the popup is still active and
        // the popup hides afterwards.
        okButton.onClick.AddListener(delegate { this.gameObject.SetActive(false); });
    }

    /// <summary>
    /// Same wiring as the other overload, differing only in the description entry.
    /// </summary>
    public void Show(PopUpDelegate popUpDelegate, string errmsg)
    {
        GlobalDefines.LANGUAGE language = (GlobalDefines.LANGUAGE)PreferencesDataManager.GetData().language;
        descText.text = TableLanguage.Instance.GetLocalizedString(language, DESC_ADS_GONE_LANGUAGE_ID);
        okButtonText.text = TableLanguage.Instance.GetLocalizedString(language, OK_LANGUAGE_ID);
        okButton.onClick.RemoveAllListeners();

        if (popUpDelegate != null)
        {
            okButton.onClick.AddListener(delegate { popUpDelegate(false); });
        }

        okButton.onClick.AddListener(delegate { this.gameObject.SetActive(false); });
    }
}
