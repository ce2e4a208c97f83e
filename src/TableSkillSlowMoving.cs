/*
 * Stores per-level rows with use count, cool time, radius and speed multiple, and serves them by
 * level. Awake indexes the rows, and the static Instance caches the table fetched from
 * TableManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillSlowMoving : TableObject
{
	public static string tableName = "TableSkillSlowMoving";
	public static TableSkillSlowMoving tableSlowMoving;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillSlowMoving() : base()
	{
	}

	public static TableSkillSlowMoving Instance
	{
		get
		{
			if(null == tableSlowMoving)
			{
				tableSlowMoving = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillSlowMoving;
			}

			return tableSlowMoving;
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
			// Outside play mode dicData is ignored and listData is scanned from the start. When
			// levels repeat, the earliest matching row is returned.
			foreach(Data data in listData)
			{
				if(data.level == level)
				{
					return data;
				}
			}
		}

		Debug.LogError(string.Format("Can't find table skill slow moving data. level:{0}", level));
	
		return null;
	}

	[System.Serializable]
	public class Data
	{
		public int level;
		public int useCount;
		public float coolTime;
		public float radius;
		public float speedMultiple;
	}
}
