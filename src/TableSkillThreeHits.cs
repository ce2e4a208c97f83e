/*
 * Keeps per-level rows with use count, cool time, a ball id and power, and returns them by level.
 * The shared instance comes from TableManager, and Awake builds the level index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillThreeHits : TableObject
{
	public static string tableName = "TableSkillThreeHits";
	public static TableSkillThreeHits tableThreeHits;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillThreeHits() : base()
	{
	}

	public static TableSkillThreeHits Instance
	{
		get
		{
			if(null == tableThreeHits)
			{
				tableThreeHits = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillThreeHits;
			}

			return tableThreeHits;
		}
	}
	private void Awake()
	{
		foreach(Data data in listData)
		{
			// A level repeated in listData makes Add throw here. Outside play mode the same
			// duplicate goes unnoticed, and the first matching row is returned.
			dicData.Add(data.level, data);
		}
	}

	public Data GetDataByLevel(int level)
	{		
		if(Application.isPlaying)
		{
			if(dicData.ContainsKey(level))
			{
				return dicData[level];
			}
		}
		else
		{
			foreach(Data data in listData)
			{
				if(data.level == level)
				{
					return data;
				}
			}
		}

		Debug.LogError(string.Format("Can't find table skill three hits data. level:{0}", level));
	
		return null;
	}

	[System.Serializable]
	public class Data
	{
		public int level;
		public int useCount;
		public float coolTime;
		public int ballID;
		public float power;
	}
}
