/*
 * Keeps per-level shield power and price rows and returns them by level. They are reached through
 * a shared instance fetched lazily from TableManager and indexed into dicData by Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillShield : TableObject
{
	public static string tableName = "TableSkillShield";
	public static TableSkillShield tableSkillShield;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillShield() : base()
	{
	}

	public static TableSkillShield Instance
	{
		get
		{
			if(null == tableSkillShield)
			{
				tableSkillShield = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillShield;
			}

			return tableSkillShield;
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
			// ContainsKey followed by the indexer looks the key up twice. A level absent from the
			// index falls through to the error log below.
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

		Debug.LogError(string.Format("Can't find table skill shield data. level:{0}", level));
	
		return null;
	}

	[System.Serializable]
	public class Data
	{
		public int level;
		public float power;
		public int price;
	}
}
