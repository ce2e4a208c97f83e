/*
 * Cannon rows keyed by id, each holding a Cannon.CANNON_TYPE and a levelID. Awake indexes listData
 * into dicData. GetDataByID uses that index during play and a list scan in the editor, and returns
 * null with a logged error on a miss.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableCannon : TableObject
{
	public static string tableName = "TableCannon";
	public static TableCannon tableCannon;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableCannon Instance
	{
		get
		{
			if (null == tableCannon)
			{
				tableCannon = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableCannon;
			}

			return tableCannon;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public Cannon.CANNON_TYPE	type = Cannon.CANNON_TYPE.NONE;
		public int					levelID;
	}

	private void Awake()
	{
		foreach (Data d in listData)
		{
			dicData.Add(d.id, d);
		}
	}

	public Data GetDataByID(int id)
	{
		// Application.isPlaying is false in edit mode, where dicData may be empty, so the first
		// list row with the id wins.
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

		Debug.LogError(string.Format("Can't find table cannon data. id:{0}", id));
		return null;
	}
}
