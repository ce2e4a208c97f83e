using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Prop rows keyed by id, each giving a prop a type and a levelID. Awake copies them into dicData;
/// GetDataByID reads it during play, scans the list otherwise, and logs a miss. Instance fetches
/// the table from TableManager.
/// </summary>
public class TableProp : TableObject {

	public static TableProp tableProp;
	public static string tableName = "TableProp";
	[Serializable]
	public class Data {
		public int id;
		public Prop.PROP_TYPE type;
		public int levelID;
	}

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableProp Instance
	{
		get
		{
			if (null == tableProp)
			{
				tableProp = TableManager.Instance.GetTableObject(tableName) as TableProp;
			}

			return tableProp;
		}
	}

	void Awake()
	{
		for (int i = 0; i < listData.Count; ++i)
		{
			// Each id must be unique or Add throws.
			dicData.Add(listData[i].id, listData[i]);
		}
	}

	public Data GetDataByID(int id)
	{
		// Edit mode scans listData because Awake may not have filled dicData.
		if (Application.isPlaying)
		{
			if (dicData.ContainsKey(id))
				return dicData[id];
		}
		else
		{
			for (int i = 0; i < listData.Count; ++i)
			{
				Data data = listData[i];
				if (data.id == id)
					return data;
			}
		}

		Debug.LogError(string.Format("Can't find table prop data. id:{0}", id));
		return null;
	}
}
