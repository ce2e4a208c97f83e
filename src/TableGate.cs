/*
 * Gate rows keyed by id: gate type, hp, two arrays of block ids to spawn (one named for when the
 * gate dies) and a spawn cycle defaulting to 1.0. Awake indexes listData by id. GetDataByID serves
 * from that index in play mode and from a list scan otherwise, and logs an error and returns null
 * on a miss.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableGate : TableObject
{
	public static string tableName = "TableGate";
	public static TableGate tableGate;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableGate Instance
	{
		get
		{
			if (null == tableGate)
			{
				tableGate = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableGate;
			}

			return tableGate;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public Gate.GATE_TYPE		type = Gate.GATE_TYPE.NONE;
		public float				hp;
		public int[]				spawnBlockIDs;
		public int[]				spawnBlockIDsWhenDie;
		public float				spawnCycle = 1.0f;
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

		Debug.LogError(string.Format("Can't find table gate data. id:{0}", id));
		return null;
	}
}
