/*
 * Enemy stat rows per (id, level): hp, melee, ranged and collision power, score and a drop count
 * range. Awake nests listData into dicData[id][level]. GetData reads that index in play mode and
 * scans the list in the editor, and returns null and logs both keys when the pair is missing.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스텟 관련 공유 테이블.
/// </summary>
public class TableEnemyLevel : TableObject
{
	public static string tableName = "TableEnemyLevel";
	public static TableEnemyLevel tableEnemyLevel;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Dictionary<int, Data>> dicData = new Dictionary<int, Dictionary<int, Data>>();

	public static TableEnemyLevel Instance
	{
		get
		{
			if (null == tableEnemyLevel)
			{
				tableEnemyLevel = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableEnemyLevel;
			}

			return tableEnemyLevel;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public int					level;
		public float				hp;
		public float				meleePower;
		public float				rangedPower;
		public float				collisionPower;
		public int					score;
		public int					dropMinCount;
		public int					dropMaxCount;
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
			// The outer key is checked first so a missing id is never indexed. For id 4 with only
			// levels 1 and 2 stored, a request for level 3 passes the first check, fails the
			// second and falls through to the error.
			if (dicData.ContainsKey(levelID) == true && dicData[levelID].ContainsKey(level) == true)
				return dicData[levelID][level];
		}

		Debug.LogError(string.Format("Can't find table enemy level data. id:{0}, level:{1}", levelID, level));
		return null;
	}
}
