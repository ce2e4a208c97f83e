using UnityEngine;
using JsonFx.Json;

//***********************************************************
// PlayerPrefs에 JSON으로 저장하는 데이타의 읽기/쓰기
//***********************************************************
public static class SavedData
{
	//
	// 저장된 데이타가 없으면 기본 데이타를 저장하고 그대로 반환
	//
	public static T Load<T>(string key, T defaultData)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			Save(key, defaultData);
			return defaultData;
		}
		return JsonReader.Deserialize<T>(PlayerPrefs.GetString(key));
	}

	public static void Save<T>(string key, T data)
	{
		PlayerPrefs.SetString(key, JsonWriter.Serialize(data));
	}
}
