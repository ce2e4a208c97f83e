using System.Collections.Generic;
using UnityEngine;

//***********************************************************
// 보유중인 세력(플레이어) 데이타들을 관리하는 클래스
//***********************************************************
public static class PlayerDataManager
{
	//
	// Data(PlayerPrefs) 파일 관련
	//
	public const string PLAYERPREFS_PLAYER = "Player";

	//
	// 저장 데이타: 처음에는 시작 플레이어만 보유
	//
	private static bool _isLoaded = false;
	private static List<Data> _listData = new List<Data> { new Data { id = GlobalDefines.START_PLAYER_ID } };

	public static void LoadData()
	{
		if (_isLoaded)
			return;

		_listData = SavedData.Load(PLAYERPREFS_PLAYER, _listData);
		_isLoaded = true;
	}

	public static void SaveData()
	{
		SavedData.Save(PLAYERPREFS_PLAYER, _listData);
	}

	//
	// Data 관련
	//
	public class Data
	{
		public int id;
	}

	//
	// 데이타 반환(보유하지 않으면 null)
	//
	public static Data GetData(int id)
	{
		return _listData.Find(data => data.id == id);
	}

	public static bool HasPlayer(int id)
	{
		return GetData(id) != null;
	}

	//
	// 플레이어 추가
	//
	public static void AddPlayer(int id)
	{
		if (HasPlayer(id))
			return;

		_listData.Add(new Data { id = id });
		SaveData();
	}
}
