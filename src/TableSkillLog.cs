/*
 * Keeps per-level skill rows in listData and returns them by level. The shared instance comes from
 * TableManager under tableName and stays cached in the static field after the first non-null
 * fetch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillLog : TableObject
{
	public static string tableName = "TableSkillLog";
	public static TableSkillLog tableSkillLog;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillLog() : base()
	{
	}

	public static TableSkillLog Instance
	{
		get
		{
			if(null == tableSkillLog)
			{
				tableSkillLog = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillLog;
			}

			return tableSkillLog;
		}
	}
	private void Awake()
	{
		foreach(Data data in listData)
		{
			// Dictionary.Add throws on a repeated level, so each level must appear only once in
			// listData. Rows after a duplicate are left out of dicData.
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

		Debug.LogError(string.Format("Can't find table skill log data. level:{0}", level));
	
		return null;
	}

	[System.Serializable]
	public class Data
	{
		public int level;
		public int useCount;
		public float coolTime;
		public float power;
		public int price;
	}
}
