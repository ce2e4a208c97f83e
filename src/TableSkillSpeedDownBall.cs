/*
 * Holds per-level duration and price rows and returns them by level. A lazily fetched shared
 * instance from TableManager gives access, and Awake builds the level index from listData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillSpeedDownBall : TableObject
{
	public static string tableName = "TableSkillSpeedDownBall";
	public static TableSkillSpeedDownBall tableSkillSpeedDownBall;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillSpeedDownBall() : base()
	{
	}

	public static TableSkillSpeedDownBall Instance
	{
		get
		{
			if(null == tableSkillSpeedDownBall)
			{
				tableSkillSpeedDownBall = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillSpeedDownBall;
			}

			return tableSkillSpeedDownBall;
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

		Debug.LogError(string.Format("Can't find table skill speed down ball data. level:{0}", level));
	
		// Null is the only miss result on both paths. The error log carries the level that was
		// asked for.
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
