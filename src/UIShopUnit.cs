/*
 * One shop card. SetShopUI binds a shop-table row, fills the coin and price labels, picks the buy
 * or watch-ad button from the sale type and seeds the saved purchase counter. ButtonOnOFF sets the
 * chosen button's interactability from adOn and the remaining count. ClickBuyBtn applies a
 * purchase: a character for packages, a counter decrement for limited items, and gold for every
 * item.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIShopUnit : MonoBehaviour
{
    /// <summary>
    /// A table purchaseCount of 999 marks unlimited purchases. Every other value is treated as
    /// limited.
    /// </summary>
    public enum PurchaseCountType
    {
        OTHER                   = 1,
        INFINITY                = 999
    }

    public enum SaleType
    {
        PAY                     = 1,
        FREE                    = 2
    }

    [Header("[Debug]")]
    [HideInInspector]
    public TableShop.DataShop _tbData;
    [Header("[Settings]")]
    public Text txtSaleCoin;
    public Text txtcost;
    public Image imgItem;
    public Image imgmoney;
    //pay  button
    public GameObject buyButton;
    //ad button
    public GameObject watchAdButton;
    public Button unitBtn;

    public bool adOn;
    public int coolTime;
    PurchaseCountType purchaseCount;
    SaleType saletype;

    public void SetShopUI(TableShop.DataShop data)
    {
        _tbData = data;
        txtSaleCoin.text = _tbData.saleCoin.ToString();
        // The price is saleCoin divided by 1000, less one cent: 5000 coins shows "＄ 4.99".
        txtcost.text = string.Format("＄ {0}", (data.saleCoin / 1000) - 0.01);
        StartCoroutine(LoadSprite());
        SetPurchaseCountType(data.purchaseCount);
        SetSaleType(data.Type);
        // Must come after SetSaleType, because ButtonInactive acts on the unitBtn it picks. A paid
        // item whose character the player already owns has both buttons hidden.
        if(saletype == SaleType.PAY)
        if (PlayerDataManager.HasPlayer(_tbData.saleCharacterID))
            {
                buyButton.gameObject.SetActive(false);
                watchAdButton.gameObject.SetActive(false);
                ButtonInactive();
            }
        SetCountFromShopData();
    }

    public void SetCountFromShopData()
    {
        // Only the first sighting of an id creates its counter from the table value. Later loads
        // keep the saved remaining count.
        if (ShopDataManager.GetData(_tbData.id) == null)
        {
            ShopDataManager.AddshopID(_tbData.id, _tbData.purchaseCount);
        }
    }

    public IEnumerator LoadSprite()
    {
        string path = "UI/Icon/";
        Texture2D tex = Resources.Load(path + "Icon_Coin") as Texture2D;
        Rect rect = new Rect(0, 0, tex.width, tex.height);
        imgmoney.sprite = Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f));
        yield break;
    }

    public void SetPurchaseCountType(int type)
    {
        purchaseCount = PurchaseCountType.OTHER;
        if(type == 999)
        {
            purchaseCount = PurchaseCountType.INFINITY;
        }
    }

    public void SetSaleType(int type)
    {
        switch (type)
        {
            //구매
            case 1:
                saletype = SaleType.PAY;
                // The active button is found by child name, so the card prefab needs children
                // named BuyButton and WatchAdButton. Type values other than 1 or 2 leave unitBtn
                // and both buttons unchanged.
                unitBtn = transform.Find("BuyButton").GetComponent<Button>();
                watchAdButton.SetActive(false);
                buyButton.SetActive(true);
                unitBtn.gameObject.SetActive(true);
                break;
            //무료 광고 시청
            case 2:
                saletype = SaleType.FREE;
                unitBtn = transform.Find("WatchAdButton").GetComponent<Button>();
                buyButton.SetActive(false);
                watchAdButton.SetActive(true);
                unitBtn.gameObject.SetActive(true);
                break;
        }
    }

    public void ButtonOnOFF()
    {
        if (adOn)
        {
            ButtonInactive();
        }
        else
        {
            Buttonactive();
        }
        // The limited check runs last, so a sold-out item stays disabled even when adOn is false.
        if (purchaseCount == PurchaseCountType.OTHER)
            if (ShopDataManager.GetData(_tbData.id).purchaseCount <= 0)
            {
                ButtonInactive();
            }
    }
    public void ButtonInactive()
    {
        unitBtn.interactable = false;
    }

    public void Buttonactive()
    {
        unitBtn.interactable = true;
    }
    public void ClickBuyBtn()
    {
        // Limited items with no purchases left are refused, and their button is disabled.
        if(purchaseCount != PurchaseCountType.INFINITY)
        if(ShopDataManager.GetData(_tbData.id).purchaseCount <= 0)
            {
                ButtonInactive();
                return;
            }

        if (_tbData.saleCharacterID > 0)
        {//for  purchase gacacha char
            LobbyManager.Instance.BuyPlayerAtShop(_tbData.saleCharacterID);
        }
        // For example, a row with purchaseCount 1 drops to 0 here, and the ButtonOnOFF below then
        // disables the button.
        if (purchaseCount != PurchaseCountType.INFINITY)
            ShopDataManager.DecreasePurchaseCount(_tbData.id);
        LobbyManager.Instance.IncreaseGold(_tbData.saleCoin);
        ButtonOnOFF();
    }
}
