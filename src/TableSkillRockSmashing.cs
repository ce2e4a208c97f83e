/*
 * Holds per-level rows of type DataRockSmashing, each with use count, cool time and power, and
 * returns them by level. Awake fills the level index, and the static Instance fetches and caches
 * the table from TableManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillRockSmashing : TableObject
{
	public static string tableName = "TableSkillRockSmashing";
	public static TableSkillRockSmashing tableRockSmashing;

	public List<DataRockSmashing> listData = new List<DataRockSmashing>();
	public Dictionary<int, DataRockSmashing> dicData = new Dictionary<int, DataRockSmashing>();

	public TableSkillRockSmashing() : base()
	{
	}

	public static TableSkillRockSmashing Instance
	{
		get
		{
			if(null == tableRockSmashing)
			{
				tableRockSmashing = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillRockSmashing;
			}

			return tableRockSmashing;
		}
	}
	private void Awake()
	{
		foreach(DataRockSmashing data in listData)
		{
			dicData.Add(data.level, data);
		}
	}

	public DataRockSmashing GetDataByLevel(int level)
	{		
		// During play only dicData is consulted. In edit mode listData is walked in order. Either
		// way, a missing level logs an error naming it and returns null.
		if(Application.isPlaying)
		{
			if(dicData.ContainsKey(level))
			{
				return dicData[level];
			}
		}
		else
		{
			foreach(DataRockSmashing data in listData)
			{
				if(data.level == level)
				{
					return data;
				}
			}
		}

		Debug.LogError(string.Format("Can't find table skill rock smashing data. level:{0}", level));
	
		return null;
	}

	[System.Serializable]
	public class DataRockSmashing
	{
		public int level;
		public int useCount;
		public float coolTime;
		public float power;
	}
}
