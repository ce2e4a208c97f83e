/*
 * Shows the price of a character the player does not own yet, and enables the buy button only when
 * stored gold covers that price. SetPlayerPrice must run first because it caches the table row
 * that OnClickBuyBtn later charges, grants, reports to the lobby and tracks.
 */
using UnityEngine;
using UnityEngine.UI;
using Pritavel.TapjoyEvent;

public class UIBuyCharacterBtn : Singleton<UIBuyCharacterBtn>
{
	[Header("[Settings]")]
	public Text price;
	public Button buyBtn;

	TablePlayer.Data tbdata;

	/// <summary>
	/// Returns true for an unowned character once its price is shown, even when the button ends up
	/// disabled. Returns false for an owned one and leaves the UI untouched.
	/// </summary>
	public bool SetPlayerPrice(int id)
	{
		PlayerDataManager.Data pdata = PlayerDataManager.GetData(id);
		
		if (pdata == null)
		{
			tbdata = TablePlayer.Instance.GetDataByID(id);
			price.text = tbdata.price.ToString();

			if (UserDataManager.GetData().gold >= tbdata.price)
			{
				buyBtn.interactable = true;

				return true;
			}

			buyBtn.interactable = false;

			return true;
		}

		return false;
	}

	public void OnClickBuyBtn()
	{
		if (buyBtn.interactable)
		{
            #region Tapjoy BuyCharacter Tracking
            if (Pritavel.TapjoyEvent.TapjoyEvent.Instance != null)
            {
                Pritavel.TapjoyEvent.TapjoyEvent.Instance.TrackBuyCharacter(tbdata.langID, tbdata.price);  
            }

            #endregion

            LobbyManager.Instance.DecreaseGold(tbdata.price);
			SingletonGameObject<LobbyPlayerManager>.Instance.BuyPlyer(tbdata.id);
			UILobby.Instance.OnClickBuyBtn(tbdata.id);

			// Disabled after the purchase so another tap cannot charge again before SetPlayerPrice
			// runs.
			buyBtn.interactable = false;
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}
}
