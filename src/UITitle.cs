/*
 * Shows or hides the title UI by activating its GameObject.
 */
using UnityEngine;

public class UITitle : Singleton<UITitle>
{

    public void ShowUI()
    {
        gameObject.SetActive(true);
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }
}
