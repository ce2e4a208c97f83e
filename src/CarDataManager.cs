using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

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

		if (PlayerPrefs.HasKey(PLAYERPREFS_CAR))
		{
			string text = PlayerPrefs.GetString(PLAYERPREFS_CAR);
			_listData = JsonReader.Deserialize<List<Data>>(text);
		}
		else
			SaveData();
		_isLoaded = true;
	}

	public static void SaveData()
	{
		string text = JsonWriter.Serialize(_listData);
		PlayerPrefs.SetString(PLAYERPREFS_CAR, text);
	}

	//
	// Data 관련
	//
	public class Data
	{
		public int id;
	}
}
