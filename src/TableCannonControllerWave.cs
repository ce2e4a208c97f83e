/*
 * Wave setting rows keyed by id: cycle length, loop count, launch probability, a cannon count
 * range, a cannonball time range and a nextID field. Awake builds dicData from listData.
 * GetDataByID serves rows from it in play mode and from a linear list scan otherwise. A miss logs
 * an error with the id appended and returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableCannonControllerWave : TableObject
{
	public static string tableName = "TableCannonControllerWave";
	public static TableCannonControllerWave tableCannonControllerWave;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableCannonControllerWave Instance
	{
		get
		{
			if (null == tableCannonControllerWave)
			{
				tableCannonControllerWave = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableCannonControllerWave;
			}

			return tableCannonControllerWave;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public int					nextID;
		public float				cycleSec;
		public int					loopCount;
		public int					launchProbability;
		public int					minCannonCount;
		public int					maxCannonCount;
		public float				cannonballMinTime;
		public float				cannonballMaxTime;
	}

	private void Awake()
	{
		foreach (Data d in listData)
		{
			// A duplicate id makes Dictionary.Add throw, which stops the loop and leaves the later
			// rows unindexed.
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

		Debug.LogError("Can't find table cannon controller wave data. id: " + id);
		return null;
	}
}
