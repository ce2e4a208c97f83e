/*
 * Holds per-level rows for one skill and serves them by level through one shared instance. The
 * instance is fetched from TableManager under tableName. Awake indexes listData into dicData, and
 * GetDataByLevel reads that index during play and scans the list otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillLaunchElectric : TableObject
{
	public static string tableName = "TableSkillLaunchElectric";
	public static TableSkillLaunchElectric tableSkillLaunchElectric;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillLaunchElectric() : base()
	{
	}

	public static TableSkillLaunchElectric Instance
	{
		get
		{
			if(null == tableSkillLaunchElectric)
			{
				// The as-cast yields null when the object stored under tableName is not this type.
				// A null result is not kept, so the next access asks TableManager again.
				tableSkillLaunchElectric = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillLaunchElectric;
			}

			return tableSkillLaunchElectric;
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

		Debug.LogError(string.Format("Can't find table skill launch electric data. level:{0}", level));
	
		return null;
	}

	[System.Serializable]
	public class Data
	{
		public int level;
		public int useCount;
		public float coolTime;
		public float hpDamageRatio;
		public int price;
	}
}
