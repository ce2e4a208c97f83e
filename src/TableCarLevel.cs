/*
 * Car stat rows per (id, level): hp, power, collision power and price. Awake groups listData into
 * dicData, first by id and then by level. GetData uses that index during play and falls back to a
 * list scan in the editor. An unknown pair logs an error and yields null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스텟 관련 공유 테이블.
/// </summary>
public class TableCarLevel : TableObject
{
	public static string tableName = "TableCarLevel";
	public static TableCarLevel tableCarLevel;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Dictionary<int, Data>> dicData = new Dictionary<int, Dictionary<int, Data>>();

	public static TableCarLevel Instance
	{
		get
		{
			if (null == tableCarLevel)
			{
				tableCarLevel = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableCarLevel;
			}

			return tableCarLevel;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public int					level;
		public float				hp;
		public float				power;
		public float				collisionPower;
		public int					price;
	}

	private void Awake()
	{
		foreach (Data d in listData)
		{
			if (false == dicData.ContainsKey(d.id))
			{
				var dic = new Dictionary<int, Data>();
				dicData.Add(d.id, dic);
			}

			// Rows (5,1), (5,2) and (6,1) produce dicData[5] with levels 1 and 2 and dicData[6]
			// with level 1. Repeating a pair throws.
			dicData[d.id].Add(d.level, d);
		}
	}

	public Data GetData(int levelID, int level)
	{
		if (false == Application.isPlaying)
		{
			foreach (var item in listData)
			{
				if (item.id == levelID && item.level == level)
					return item;
			}
		}
		else
		{
			if (dicData.ContainsKey(levelID) == true && dicData[levelID].ContainsKey(level) == true)
				return dicData[levelID][level];
		}

		Debug.LogError(string.Format("Can't find table car level data. id:{0}, level:{1}", levelID, level));
		return null;
	}
}
