/*
 * Holds the owned friend list in memory, filled once from the "Friend" PlayerPrefs key through
 * SavedData. SaveData writes the whole list back, and GetData finds an entry by id.
 */
using System.Collections.Generic;
using UnityEngine;

//***********************************************************
// 보유중인 연맹원(친구) 데이타들을 관리하는 클래스
//***********************************************************
public static class FriendDataManager
{
	//
	// Data(PlayerPrefs) 파일 관련
	//
	public const string PLAYERPREFS_FRIEND = "Friend";

	//
	// 저장 데이타
	//
	private static bool _isLoaded = false;
	private static List<Data> _listData = new List<Data>();

	public static void LoadData()
	{
		if (_isLoaded)
			return;

		// If the key is missing, SavedData.Load saves the empty list and returns it. Because of
		// _isLoaded, later calls keep the in-memory list and do not read it again.
		_listData = SavedData.Load(PLAYERPREFS_FRIEND, _listData);
		_isLoaded = true;
	}

	public static void SaveData()
	{
		SavedData.Save(PLAYERPREFS_FRIEND, _listData);
	}

	//
	// Data 관련
	//
	public class Data
	{
		public int id;
		public int level = 1;
	}

	//
	// 데이타 반환(보유하지 않으면 null)
	//
	public static Data GetData(int id)
	{
		return _listData.Find(data => data.id == id);
	}
}
