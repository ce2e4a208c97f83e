/*
 * Cannon stat rows per (id, level): hp, ranged power, score and a drop count range. Awake nests
 * them as dicData[id][level]. GetData answers from that two-level index during play and by
 * scanning listData in the editor, and logs an error and returns null when the pair is absent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스텟 관련 공유 테이블.
/// </summary>
public class TableCannonLevel : TableObject
{
	public static string tableName = "TableCannonLevel";
	public static TableCannonLevel tableCannonLevel;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Dictionary<int, Data>> dicData = new Dictionary<int, Dictionary<int, Data>>();

	public static TableCannonLevel Instance
	{
		get
		{
			if (null == tableCannonLevel)
			{
				tableCannonLevel = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableCannonLevel;
			}

			return tableCannonLevel;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public int					level;
		public float				hp;
		public float				rangedPower;
		public int					score;
		public int					dropMinCount;
		public int					dropMaxCount;
	}

	private void Awake()
	{
		foreach (Data defender in listData)
		{
			// The inner dictionary for an id is created on that id's first row, so later rows with
			// the same id only add a level entry.
			if (false == dicData.ContainsKey(defender.id))
			{
				var dic = new Dictionary<int, Data>();
				dicData.Add(defender.id, dic);
			}

			dicData[defender.id].Add(defender.level, defender);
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

		Debug.LogError(string.Format("Can't find table cannon level data. id:{0}, level:{1}", levelID, level));
		return null;
	}
}
