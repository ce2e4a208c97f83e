/*
 * Drop item definitions keyed by id, each with a DropItem.TYPE defaulting to None, a skill id and
 * a name. Awake copies listData into dicData. Only Awake fills dicData, so GetDataByID uses the
 * dictionary in play mode and a linear scan of listData otherwise. A miss logs an error and
 * returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableDropItem : TableObject
{
	public static string tableName = "TableDropItem";
	public static TableDropItem tableDropItem;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableDropItem Instance
	{
		get
		{
			if (null == tableDropItem)
			{
				tableDropItem = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableDropItem;
			}

			return tableDropItem;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public DropItem.TYPE		type = DropItem.TYPE.None;
		public int					skillID;
		public string				name = string.Empty;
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

		Debug.LogError(string.Format("Can't find table drop item data. id:{0}", id));
		return null;
	}
}
