/*
 * Maps a kill count to its text id and score. Awake indexes listData by killCount into a
 * SortedDictionary, so enumerating dicData visits the counts in ascending order.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableContinuousKill : TableObject
{
	public static string tableName = "TableContinuousKill";
	public static TableContinuousKill tableContinuousKill;
	public List<Data> listData = new List<Data>();
	public SortedDictionary<int, Data> dicData = new SortedDictionary<int, Data>();

	public static TableContinuousKill Instance
	{
		get
		{
			if (null == tableContinuousKill)
			{
				tableContinuousKill = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableContinuousKill;
			}

			return tableContinuousKill;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int			killCount;
		public int			langTextID;
		public int			score;
	}

	private void Awake()
	{
		foreach (Data d in listData)
		{
			dicData.Add(d.killCount, d);
		}
	}

	public Data GetDataByKillCount(int killCount)
	{
		if (false == Application.isPlaying)
		{
			foreach (var item in listData)
			{
				if (item.killCount == killCount)
					return item;
			}
		}
		else
		{
			if (dicData.ContainsKey(killCount) == true)
				return dicData[killCount];
		}

		// A miss returns null without logging an error, so looking up a count that has no row
		// stays quiet and callers must handle null.
		return null;
	}
}
