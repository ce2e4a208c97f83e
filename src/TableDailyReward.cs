/*
 * Daily reward rows keyed by id, each giving a day number and a gold amount. Awake copies listData
 * into dicData by id. GetDataByID reads that dictionary in play mode and scans the list in the
 * editor. Lookups go by id, not by day, and a miss logs an error and returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableDailyReward : TableObject
{
	public static string tableName = "TableDailyReward";
	public static TableDailyReward tableDailyReward;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableDailyReward Instance
	{
		get
		{
			if (null == tableDailyReward)
			{
				tableDailyReward = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableDailyReward;
			}

			return tableDailyReward;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public int					day;
		public int					gold;
	}

	private void Awake()
	{
		for (int i = 0; i < listData.Count; i++)
		{
			dicData.Add(listData[i].id, listData[i]);
		}
	}

	public Data GetDataByID(int id)
	{
		if (false == Application.isPlaying)
		{
			foreach (var item in listData)
			{
				if (item.id == id)
					return item;
			}
		}
		else
		{
			if (dicData.ContainsKey(id) == true)
				return dicData[id];
		}

		Debug.LogError("Can't find table daily reward data. id: " + id);
		return null;
	}
}
