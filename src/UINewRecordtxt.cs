/*
 * Shows or hides the new-record text object through its singleton instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewRecordtxt : Singleton<UINewRecordtxt>
{
    #region Function

    public void ShowUI(bool val)
    {               
        gameObject.SetActive(val);
    }
		
	#endregion
}
