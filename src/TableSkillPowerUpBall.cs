/*
 * Keeps per-level rows of a duration and a price and returns them by level. Awake builds the level
 * index, and the lazily fetched shared instance from TableManager is the usual entry point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillPowerUpBall : TableObject
{
	public static string tableName = "TableSkillPowerUpBall";
	public static TableSkillPowerUpBall tableSkillPowerUpBall;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillPowerUpBall() : base()
	{
	}

	public static TableSkillPowerUpBall Instance
	{
		get
		{
			if(null == tableSkillPowerUpBall)
			{
				tableSkillPowerUpBall = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillPowerUpBall;
			}

			return tableSkillPowerUpBall;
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
			// In play mode a level missing from dicData goes straight to the error log and
			// listData is not searched. Rows added to the list after Awake are therefore not found
			// during play.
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

		Debug.LogError(string.Format("Can't find table skill power up ball data. level:{0}", level));
	
		return null;
	}

	[System.Serializable]
	public class Data
	{
		public int level;
		public float timeSec;
		public int price;
	}
}
