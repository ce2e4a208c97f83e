/*
 * Holds per-level rows with use count, cool time, power and price, and serves them by level. The
 * table is reached through a lazily cached instance from TableManager, and its rows are indexed by
 * level in Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillPowerServe : TableObject
{
	public static string tableName = "TableSkillPowerServe";
	public static TableSkillPowerServe tablePowerServe;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillPowerServe() : base()
	{
	}

	public static TableSkillPowerServe Instance
	{
		get
		{
			if(null == tablePowerServe)
			{
				tablePowerServe = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillPowerServe;
			}

			return tablePowerServe;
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

		// A miss on either path logs an error and returns null. Asking for level 9 when no row has
		// it logs "level:9", so the result must be checked for null before reading its fields.
		Debug.LogError(string.Format("Can't find table skill power serve data. level:{0}", level));
	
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
