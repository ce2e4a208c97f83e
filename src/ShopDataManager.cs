/*
 * Tracks how many purchases remain for each shop product id, saved as a JSON list under the Shop
 * key. ResetPurchaseCount, and AddshopID through it, creates the entry or overwrites its count.
 * DecreasePurchaseCount counts down by one. Every change saves the whole list.
 */
using System.Collections.Generic;
using UnityEngine;

//***********************************************************
// 상점 상품별 남은 구매 횟수 데이타들을 관리하는 클래스
//***********************************************************
public static class ShopDataManager
{
	//
	// Data(PlayerPrefs) 파일 관련
	//
	public const string PLAYERPREFS_SHOP = "Shop";

	//
	// 저장 데이타
	//
	private static bool _isLoaded = false;
	private static List<Data> _listData = new List<Data>();

	public static void LoadData()
	{
		if (_isLoaded)
			return;

		_listData = SavedData.Load(PLAYERPREFS_SHOP, _listData);
		_isLoaded = true;
	}

	public static void SaveData()
	{
		SavedData.Save(PLAYERPREFS_SHOP, _listData);
	}

	//
	// Data 관련
	//
	public class Data
	{
		public int shopID;
		public int purchaseCount;
	}

	//
	// 데이타 반환(상품 기록이 없으면 null)
	//
	public static Data GetData(int shopID)
	{
		return _listData.Find(data => data.shopID == shopID);
	}

	//
	// 구매 횟수 관련
	//
	public static void AddshopID(int shopID, int purchaseCount)
	{
		ResetPurchaseCount(shopID, purchaseCount);
	}

	public static void DecreasePurchaseCount(int shopID)
	{
		Data data = GetData(shopID);
		// Products with no entry, or a count already at zero, are left as they are, so the count
		// never goes below zero. For example, 1 becomes 0, and a further call does nothing.
		if (data == null || data.purchaseCount <= 0)
			return;

		data.purchaseCount--;
		SaveData();
	}

	public static void ResetPurchaseCount(int shopID, int purchaseCount)
	{
		Data data = GetData(shopID);
		if (data == null)
			_listData.Add(new Data { shopID = shopID, purchaseCount = purchaseCount });
		else
			data.purchaseCount = purchaseCount;
		SaveData();
	}
}
