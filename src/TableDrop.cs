/*
 * Drop rows keyed by id, each holding an array of drop item ids and an array of probabilities.
 * Awake indexes listData into dicData. GetDataByID reads that index in play mode and scans the
 * list otherwise, and returns null with a logged error on a miss.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableDrop : TableObject
{
	public static string tableName = "TableDrop";
	public static TableDrop tableDrop;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableDrop Instance
	{
		get
		{
			if (null == tableDrop)
			{
				tableDrop = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableDrop;
			}

			return tableDrop;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public int[]				dropItemIDs;
		public int[]				probabilities;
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

		Debug.LogError(string.Format("Can't find table drop data. id:{0}", id));
		return null;
	}
}
