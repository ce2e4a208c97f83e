/*
 * Stores the magnetic skill's per-level rows, each with a duration, a radius and a price, and
 * returns them by level. Awake fills dicData from listData, and GetDataByLevel uses that index
 * while the application is playing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillMagnetic : TableObject
{
	public static string tableName = "TableSkillMagnetic";
	public static TableSkillMagnetic tableSkillMagnetic;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillMagnetic() : base()
	{
	}

	public static TableSkillMagnetic Instance
	{
		get
		{
			if(null == tableSkillMagnetic)
			{
				tableSkillMagnetic = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillMagnetic;
			}

			return tableSkillMagnetic;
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
			// Outside play mode the lookup does not touch dicData and scans listData instead. It
			// returns the first row whose level matches.
			foreach(Data data in listData)
			{
				if(data.level == level)
				{
					return data;
				}
			}
		}

		Debug.LogError(string.Format("Can't find table skill magnetic data. level:{0}", level));
	
		return null;
	}

	[System.Serializable]
	public class Data
	{
		public int level;
		public float timeSec;
		public float radius;
		public int price;
	}
}
