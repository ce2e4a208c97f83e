/*
 * Player rows keyed by id, each pointing to car, ball, skill, level and localization ids and
 * carrying a price. Awake copies listData into dicData; GetDataByID reads the dictionary during
 * play and scans the list otherwise. Instance fetches the loaded table from TableManager.
 */
using UnityEngine;
using System.Collections.Generic;


public class TablePlayer : TableObject {

	public static TablePlayer tablePlayer;
	public static string tableName = "TablePlayer";
	[System.Serializable]
	public partial class Data {
		public int id;
		public int carID;
		public int ballID;
		public int skillID;
		public int levelID;
		public int langID;
		public int langSkillNameID;
		public int langSkillDescID;
		public int price;

		public string lobbyName = string.Empty;
		public string playName = string.Empty;
	}

	public List<Data> listData = new List<Data>();
	/// <summary>
	/// SortedDictionary, so enumeration runs in ascending id order whatever the list order is.
	/// </summary>
	public SortedDictionary<int, Data> dicData = new SortedDictionary<int, Data>();

	public static TablePlayer Instance
	{
		get {
			if (null == tablePlayer) {
				tablePlayer = TableManager.Instance.GetTableObject(tableName) as TablePlayer;
			}

			return tablePlayer;
		}
	}

	void Awake()
	{
		for (int i = 0; i < listData.Count; ++i) {
			// A repeated id throws here.
			dicData.Add(listData[i].id, listData[i]);	
		}
	}

	public Data GetDataByID(int id)
	{
		// In edit mode dicData may still be empty, so the list is scanned and the first matching
		// row wins.
		if (Application.isPlaying) {
			if (dicData.ContainsKey(id))
				return dicData[id];
		} else {
			for (int i = 0; i < listData.Count; ++i) {
				Data data = listData[i];
				if (data.id == id)
					return data;
			}
		}

		// Both paths reach this line on a miss, so it is always logged before null is returned.
		Debug.LogError(string.Format("Can't find table player data. id:{0}", id));
		return null;
	}
}
