/*
 * Prop stats per level group and level: hp, melee and ranged power, score, and drop count bounds.
 * Awake builds an index by group id and then by level. GetData uses that index during play and
 * scans the list otherwise, logging and returning null on a miss. Instance fetches the loaded
 * table from TableManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class TablePropLevel : TableObject {

	public static TablePropLevel tablePropLevel;
	public static string tableName = "TablePropLevel";
	[System.Serializable]
	public partial class Data {
		public int id;
		public int level;
		public float hp;
		public float meleePower;
		public float rangedPower;
		public int score;
		public int dropMinCount;
		public int dropMaxCount;
	}

	public List<Data> listData = new List<Data>();
	/// <summary>
	/// Outer key is Data.id and inner key is Data.level; GetData calls the outer key levelID.
	/// </summary>
	public Dictionary<int, Dictionary<int, Data>> dicData = new Dictionary<int, Dictionary<int, Data>>();

	public static TablePropLevel Instance
	{
		get
		{
			if (null == tablePropLevel)
			{
				tablePropLevel = TableManager.Instance.GetTableObject(tableName) as TablePropLevel;
			}

			return tablePropLevel;
		}
	}

	void Awake()
	{
		for (int i = 0; i < listData.Count; ++i)
		{
			// Creates a group's inner dictionary on its first row; a repeated (id, level) pair
			// throws on the Add below.
			if(false == dicData.ContainsKey(listData[i].id))
			{
				Dictionary<int, Data> dicSub = new Dictionary<int, Data>();
				dicData.Add(listData[i].id, dicSub);
			}

			dicData[listData[i].id].Add(listData[i].level, listData[i]);
		}
	}

	public Data GetData(int levelID, int level)
	{
		if (Application.isPlaying)
		{
			// Example: with rows (5,1) and (5,2), GetData(5, 2) returns the second row, while
			// GetData(5, 3) logs and returns null.
			if (dicData.ContainsKey(levelID) && dicData[levelID].ContainsKey(level))
			{
				return dicData[levelID][level];
			}
		}
		else
		{
			for (int i = 0; i < listData.Count; ++i)
			{
				Data data = listData[i];
				if (data.id == levelID && data.level == level)
					return data;
			}
		}

		Debug.LogError(string.Format("Can't find table prop level data. id:{0}, level:{1}", levelID, level));
		return null;
	}
}
