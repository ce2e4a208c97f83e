/*
 * Shows one of two shared popups by type, filling localized text from a language table id and
 * wiring a button to hide it again. Both payment types share one popup, so Hide clears that
 * popup's OK listeners to keep them from stacking across shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocalizedPopUp : Singleton<UILocalizedPopUp>
{
     public enum PopUpType
     {
        Warning = 0,
        PaymentSuccess,
        PaymentFail
     }

    public UIPopUp warningPopUp;
    public UIPopUp paymentPopUp;

    private const int WARNING_POPUP_LANGUAGE_ID = 94;
    private const int PAYMENT_SUCCESS_LANGUAGE_ID = 95;
    private const int PAYMENT_FAIL_LANGUAGE_ID = 96;

    public void Show(PopUpType popUpType)
    {
        switch (popUpType)
        {
            case PopUpType.Warning:
                {
                    warningPopUp.gameObject.SetActive(true);
                    warningPopUp.SetLocalizedText(WARNING_POPUP_LANGUAGE_ID);
                    // For warnings the hide listener goes on the cancel button, not the OK button.
                    warningPopUp.CancelBtn.onClick.AddListener(delegate { Hide(popUpType); });
                    break;
                }
            case PopUpType.PaymentSuccess:
                {
                    paymentPopUp.gameObject.SetActive(true);
                    paymentPopUp.SetLocalizedText(PAYMENT_SUCCESS_LANGUAGE_ID);
                    // The captured popUpType picks the Hide branch; both payment types land in the
                    // same one.
                    paymentPopUp.button.onClick.AddListener(delegate { Hide(popUpType); });
                    break;
                }
            case PopUpType.PaymentFail:
                {
                    paymentPopUp.gameObject.SetActive(true);
                    paymentPopUp.SetLocalizedText(PAYMENT_FAIL_LANGUAGE_ID);
                    paymentPopUp.button.onClick.AddListener(delegate { Hide(popUpType); });
                    break;
                }
        }
    }

    public void Hide(PopUpType currPopUpType)
    {
        switch (currPopUpType)
        {
            case PopUpType.Warning:
                warningPopUp.gameObject.SetActive(false);
                break;
            case PopUpType.PaymentSuccess:
            case PopUpType.PaymentFail:
                // Closing a payment result also deactivates the warning popup, so neither is left
                // open.
                warningPopUp.gameObject.SetActive(false);
                paymentPopUp.gameObject.SetActive(false);
                paymentPopUp.button.onClick.RemoveAllListeners();
                break;
        }
    }
}
