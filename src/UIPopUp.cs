/*
 * Fills a popup's description, OK and cancel labels from the language table using the saved
 * preference language.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp : MonoBehaviour
{
    public Button button;
    public Button CancelBtn;
    public Text descriptionText;
    public Text okText;
    public Text cancelText;

    private const int OK_LANGUAGE_ID = 87;
    private const int CANCEL_LANGUAGE_ID = 98;

    public void SetLocalizedText(int id)
    {
        GlobalDefines.LANGUAGE language = (GlobalDefines.LANGUAGE)PreferencesDataManager.GetData().language;
        descriptionText.text = TableLanguage.Instance.GetLocalizedString(language, id);
        okText.text = TableLanguage.Instance.GetLocalizedString(language, OK_LANGUAGE_ID);

        // Cancel text is optional; single-button popups leave it unassigned and only get
        // description and OK.
        if (cancelText != null)
        {
            cancelText.text = TableLanguage.Instance.GetLocalizedString(language, CANCEL_LANGUAGE_ID);
        }
    }
}
