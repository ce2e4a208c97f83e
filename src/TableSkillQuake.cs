/*
 * Holds per-level rows with use count, cool time, power, stun duration and price, and looks them
 * up by level. The shared instance comes from TableManager, and Awake copies listData into the
 * dicData index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillQuake : TableObject
{
	public static string tableName = "TableSkillQuake";
	public static TableSkillQuake tableSkillQuake;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillQuake() : base()
	{
	}

	public static TableSkillQuake Instance
	{
		get
		{
			if(null == tableSkillQuake)
			{
				// The instance is looked up by the string in tableName, so that value must match
				// the name the table is registered under in TableManager.
				tableSkillQuake = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillQuake;
			}

			return tableSkillQuake;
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

		Debug.LogError(string.Format("Can't find table skill quake data. level:{0}", level));
	
		return null;
	}

	[System.Serializable]
	public class Data
	{
		public int level;
		public int useCount;
		public float coolTime;
		public float power;
		public float stunDuration;
		public int price;
	}
}
