/*
 * Message popup that fills its message, reward and OK-button texts through SettingMessage and
 * shows itself. Hiding it also makes UIPlayFinishMenu change its retry button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessageBox : Singleton<UIMessageBox>
{
    [HideInInspector, Header("[Debug]")]
    public Canvas _canvas = null;

    [Header("[Settings]")]
    public Text containMessage;
    public Text reward;
    public Text okBtn;
    public Button okButton;

    public void SettingMessage(string messagetext, string rewardtext,string oktext)
    {
        containMessage.text = messagetext;
        reward.text = rewardtext;
        okBtn.text = oktext;
    }

    public void Hide()
    {
        // The retry button is updated before the box is deactivated.
        Singleton<UIPlayFinishMenu>.Instance.ChangeRetryButton();
        this.gameObject.SetActive(false);
    }
    public void Show()
    {
        this.gameObject.SetActive(true);
    }
}
