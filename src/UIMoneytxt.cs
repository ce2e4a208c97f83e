/*
 * Shows the saved user gold amount as text.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIMoneytxt : Singleton<UIMoneytxt>
{
    public Text _text;

    public void SetDataMoneyText()
    {
        _text.text = UserDataManager.GetData().gold.ToString();
    }
}
