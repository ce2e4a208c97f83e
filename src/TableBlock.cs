/*
 * Block definitions keyed by id, each giving a Block.TYPE and a name. Awake copies listData into
 * dicData. GetDataByID reads that dictionary in play mode and scans the list otherwise, logging an
 * error and returning null when no row matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableBlock : TableObject
{
	public static string tableName = "TableBlock";
	public static TableBlock tableBlock;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableBlock Instance
	{
		get
		{
			if (null == tableBlock)
			{
				tableBlock = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableBlock;
			}

			return tableBlock;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public Block.TYPE			type = Block.TYPE.NONE;
		public string				name = string.Empty;
	}

	private void Awake()
	{
		for (int i = 0; i < listData.Count; i++)
		{
			// Add throws on a repeated id, so ids in listData must be unique.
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

		Debug.LogError(string.Format("Can't find table block data. id:{0}", id));
		return null;
	}
}
