/*
 * Holds ball stat rows, one per (id, level) pair, and serves them by id and level. Awake groups
 * listData into dicData, an outer dictionary keyed by id whose inner dictionaries are keyed by
 * level. GetData uses that index in play mode and a linear scan of listData otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스텟 관련 공유 테이블.
/// </summary>
public class TableBallLevel : TableObject
{
	public static string tableName = "TableBallLevel";
	public static TableBallLevel tableBallLevel;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Dictionary<int, Data>> dicData = new Dictionary<int, Dictionary<int, Data>>();

	public static TableBallLevel Instance
	{
		get
		{
			// If the lookup or the cast with as yields null, nothing sticks, so the next access
			// asks TableManager again.
			if (null == tableBallLevel)
			{
				tableBallLevel = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableBallLevel;
			}

			return tableBallLevel;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public int					level;
		public float				power;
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

			// Rows (id 2, level 1) and (id 2, level 2) land in dicData[2] under keys 1 and 2. A
			// repeated (id, level) pair makes Add throw.
			dicData[d.id].Add(d.level, d);
		}
	}

	public Data GetData(int levelID, int level)
	{
		// Outside play mode Awake may not have filled dicData, so the serialized list is scanned
		// and the first match is returned.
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

		Debug.LogError(string.Format("Can't find table ball level data. id:{0}, level:{1}", levelID, level));
		return null;
	}
}
