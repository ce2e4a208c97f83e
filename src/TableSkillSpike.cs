/*
 * Stores per-level rows with use count, cool time, a ball id, power and duration, and returns them
 * by level. The table is fetched once from TableManager and indexed by level in Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillSpike : TableObject
{
	public static string tableName = "TableSkillSpike";
	public static TableSkillSpike tableSpike;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillSpike() : base()
	{
	}

	public static TableSkillSpike Instance
	{
		get
		{
			if(null == tableSpike)
			{
				tableSpike = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillSpike;
			}

			return tableSpike;
		}
	}
	private void Awake()
	{
		foreach(Data data in listData)
		{
			dicData.Add(data.level, data);
		}
	}

	public Data GetDataByLevel(int level)
	{		
		// In play mode the result comes only from dicData, which holds what listData contained
		// when Awake ran. Edit mode reads listData directly.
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

		Debug.LogError(string.Format("Can't find table skill spike data. level:{0}", level));
	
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
		public float durationTime;
	}
}
