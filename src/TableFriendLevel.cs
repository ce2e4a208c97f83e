/*
 * Friend stat rows per (id, level): hp and two generic values. Awake groups listData into dicData
 * by id and level and rejects a repeated pair. GetData matches against listData directly in every
 * mode.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스텟 관련 공유 테이블.
/// </summary>
public class TableFriendLevel : TableObject
{
	public static string tableName = "TableFriendLevel";
	public static TableFriendLevel tableFriendLevel;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Dictionary<int, Data>> dicData = new Dictionary<int, Dictionary<int, Data>>();

	public static TableFriendLevel Instance
	{
		get
		{
			if (null == tableFriendLevel)
			{
				tableFriendLevel = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableFriendLevel;
			}

			return tableFriendLevel;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public int					level;
		public float				hp;
		public float				value1;
		public float				value2;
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
		// The lookup is a linear scan that returns the first row matching both id and level. Its
		// cost grows with listData, and it does not depend on Awake having run.
		int cnt = listData.Count;

		for (int i = 0; i < cnt; i++)
		{
			if (listData[i].id == levelID && listData[i].level == level)
				return listData[i];
		}

		Debug.LogError(string.Format("Can't find table friend level data. id:{0}, level:{1}", levelID, level));
		return null;
	}
}
