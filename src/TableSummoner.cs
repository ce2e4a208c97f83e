/*
 * Holds summoner rows, each with a type, hit points and a list of wave ids, and returns them by
 * id. The shared instance is fetched from TableManager and cached, and Awake indexes listData into
 * dicData by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSummoner : TableObject
{
	public static string tableName = "TableSummoner";
	public static TableSummoner tableSummoner;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSummoner() : base()
	{
	}

	public static TableSummoner Instance
	{
		get
		{
			if(null == tableSummoner)
			{
				tableSummoner = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSummoner;
			}

			return tableSummoner;
		}
	}
	private void Awake()
	{
		foreach(Data data in listData)
		{
			dicData.Add(data.id, data);
		}
	}

	public Data GetDataByID(int id)
	{		
		if(Application.isPlaying)
		{
			if(dicData.ContainsKey(id))
			{
				return dicData[id];
			}
		}
		else
		{
			foreach(Data data in listData)
			{
				if(data.id == id)
				{
					return data;
				}
			}
		}

		// Reached on a miss in either mode. The id is logged and null is returned, so callers must
		// check before reading type, hp or waveIDs.
		Debug.LogError(string.Format("Can't find table summoner data. id:{0}", id));
	
		return null;
	}

	[System.Serializable]
	public class Data
	{
		public int id;
		public Summoner.SUMMONER_TYPE type;
		public float hp;
		public int[] waveIDs;
	}
}
