/*
 * Stores per-level repair amounts and prices and returns them by level. Awake indexes listData
 * into dicData, and GetDataByLevel uses that index in play mode and a linear scan of the list
 * otherwise.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillRepair : TableObject
{
	public static string tableName = "TableSkillRepair";
	public static TableSkillRepair tableSkillRepair;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillRepair() : base()
	{
	}

	public static TableSkillRepair Instance
	{
		get
		{
			if(null == tableSkillRepair)
			{
				tableSkillRepair = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillRepair;
			}

			return tableSkillRepair;
		}
	}
	private void Awake()
	{
		foreach(Data data in listData)
		{
			// A level repeated in listData makes Add throw here. Outside play mode the same
			// duplicate goes unnoticed, and the first matching row wins.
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

		Debug.LogError(string.Format("Can't find table skill repair data. level:{0}", level));
	
		return null;
	}

	[System.Serializable]
	public class Data
	{
		public int level;
		public float amount;
		public int price;
	}
}
