/*
 * Defender stats keyed directly by level, with no separate id: hp, power and name. Awake indexes
 * listData by level, so each level may appear only once or Add throws. GetData reads the index
 * during play and scans the list in the editor. An unknown level returns null with a logged error.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 스텟 관련 공유 테이블.
/// </summary>
public class TableDefender : TableObject
{
	public static string tableName = "TableDefender";
	public static TableDefender tableDefender;
	public List<DataDefender> listData = new List<DataDefender>();
	public Dictionary<int, DataDefender> dicData = new Dictionary<int, DataDefender>();

	public static TableDefender Instance
	{
		get
		{
			if (null == tableDefender)
			{
				tableDefender = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableDefender;
			}

			return tableDefender;
		}
	}

	[System.Serializable]
	public class DataDefender
	{
		public int					level;
		public float				hp;
		public float				power;
		public string				name = string.Empty;
	}

	private void Awake()
	{
		foreach (DataDefender defender in listData)
		{
			dicData.Add(defender.level, defender);
		}
	}

	public DataDefender GetData(int level)
	{
		if (false == Application.isPlaying)
		{
			foreach (var item in listData)
			{
				if (item.level == level)
					return item;
			}
		}
		else
		{
			if (dicData.ContainsKey(level) == true)
				return dicData[level];
		}

		Debug.LogError(string.Format("Can't find table defender data. level:{0}", level));
		return null;
	}
}
