using System.Collections.Generic;
using UnityEngine;

//***********************************************************
// 보유중인 차량 데이타들을 관리하는 클래스
//***********************************************************
public static class CarDataManager
{
	//
	// Data(PlayerPrefs) 파일 관련
	//
	public const string PLAYERPREFS_CAR = "Car";

	//
	// 저장 데이타: 처음에는 시작 차량만 보유
	//
	private static bool _isLoaded = false;
	private static List<Data> _listData = new List<Data> { new Data { id = GlobalDefines.START_CAR_ID } };

	public static void LoadData()
	{
		if (_isLoaded)
			return;

		_listData = SavedData.Load(PLAYERPREFS_CAR, _listData);
		_isLoaded = true;
	}

	public static void SaveData()
	{
		SavedData.Save(PLAYERPREFS_CAR, _listData);
	}

	//
	// Data 관련
	//
	public class Data
	{
		public int id;
	}
}
