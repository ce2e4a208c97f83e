/*
 * Enemy definitions keyed by id, each with an Enemy.ENEMY_TYPE and a levelID. Awake fills dicData
 * from listData and throws on a repeated id. GetDataByID reads dicData while playing and scans
 * listData in edit mode. When nothing matches it logs an error and returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableEnemy : TableObject
{
	public static string tableName = "TableEnemy";
	public static TableEnemy tableEnemy;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableEnemy Instance
	{
		get
		{
			if (null == tableEnemy)
			{
				tableEnemy = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableEnemy;
			}

			return tableEnemy;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int						id;
		public Enemy.ENEMY_TYPE			type = Enemy.ENEMY_TYPE.NONE;
		public int						levelID;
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

		Debug.LogError(string.Format("Can't find table enemy data. id:{0}", id));
		return null;
	}
}
