/*
 * Holds per-level rows with use count, cool time and power, and returns them by level. The static
 * Instance caches the table from TableManager, and Awake fills dicData from listData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillTankLaunch : TableObject
{
	public static string tableName = "TableSkillTankLaunch";
	public static TableSkillTankLaunch tableTankLaunch;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillTankLaunch() : base()
	{
	}

	public static TableSkillTankLaunch Instance
	{
		get
		{
			if(null == tableTankLaunch)
			{
				tableTankLaunch = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillTankLaunch;
			}

			return tableTankLaunch;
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

		// Reached when the level is in neither source that was checked. The error is logged and
		// null goes back to the caller.
		Debug.LogError(string.Format("Can't find table skill tank launch data. level:{0}", level));
	
		return null;
	}

	[System.Serializable]
	public class Data
	{
		public int level;
		public int useCount;
		public float coolTime;
		public float power;
	}
}
