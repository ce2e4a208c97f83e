//***********************************************************
// 광고 제거 상품 구매 여부를 확인하는 클래스
//***********************************************************
public static class ADsManager
{
	/// <summary>
	/// Reads the store's receipt state for the no-ads product and stores it in GlobalData.IsNoADs.
	/// </summary>
	public static void CheckNoAds()
	{
		GlobalData.IsNoADs = IsNoadsBoughtBefore();
	}

	public static bool IsNoadsBoughtBefore()
	{
		// A product id the store listener does not know gives null, and == true turns that into
		// false.
		return UnityEngine.Purchasing.CodelessIAPStoreListener.Instance.GetProduct(UISetting.NOADS_PRODUCT_ID)?.hasReceipt == true;
	}
}
