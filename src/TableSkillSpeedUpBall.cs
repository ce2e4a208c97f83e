/*
 * Keeps per-level duration and price rows and returns them by level. Awake copies listData into
 * dicData, and GetDataByLevel chooses the index or a list scan depending on Application.isPlaying.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillSpeedUpBall : TableObject
{
	public static string tableName = "TableSkillSpeedUpBall";
	public static TableSkillSpeedUpBall tableSkillSpeedUpBall;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillSpeedUpBall() : base()
	{
	}

	public static TableSkillSpeedUpBall Instance
	{
		get
		{
			if(null == tableSkillSpeedUpBall)
			{
				tableSkillSpeedUpBall = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillSpeedUpBall;
			}

			return tableSkillSpeedUpBall;
		}
	}
	private void Awake()
	{
		foreach(Data data in listData)
		{
			// Each level becomes a dictionary key here. A level repeated in listData throws and
			// leaves the remaining rows unindexed.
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

		Debug.LogError(string.Format("Can't find table skill speed up ball data. level:{0}", level));
	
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
