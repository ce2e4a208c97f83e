/*
 * Holds the price for each skill slot count and returns a row by count. Awake keys dicData by
 * count rather than level, and the shared instance is fetched from TableManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableSkillSlot : TableObject
{
	public static string tableName = "TableSkillSlot";
	public static TableSkillSlot tableSkillSlot;

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public TableSkillSlot() : base()
	{
	}

	public static TableSkillSlot Instance
	{
		get
		{
			if(null == tableSkillSlot)
			{
				tableSkillSlot = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSkillSlot;
			}

			return tableSkillSlot;
		}
	}
	private void Awake()
	{
		foreach(Data data in listData)
		{
			dicData.Add(data.count, data);
		}
	}

	/// <summary>
	/// The parameter is a slot count, not a level. For example, passing 3 returns the row whose
	/// count field is 3, or null after logging "count:3".
	/// </summary>
	public Data GetDataByLevel(int count)
	{		
		if(Application.isPlaying)
		{
			if(dicData.ContainsKey(count))
			{
				return dicData[count];
			}
		}
		else
		{
			foreach(Data data in listData)
			{
				if(data.count == count)
				{
					return data;
				}
			}
		}

		Debug.LogError(string.Format("Can't find table skill slot data. count:{0}", count));
	
		return null;
	}

	[System.Serializable]
	public class Data
	{
		public int count;
		public int price;
	}
}
