using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Maps each level to a gold amount. Awake indexes rows by level, and GetDataByLevel reads the
/// index during play or scans listData otherwise, logging and returning null on a miss.
/// </summary>
public class TableSkillGetGold : TableObject {

	public static TableSkillGetGold tableSkillGetGold;
	public static string tableName = "TableSkillGetGold";
	[System.Serializable]
	public partial class Data {
		public int level;
		public int gold;
	}

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableSkillGetGold Instance
	{
		get
		{
			if (null == tableSkillGetGold)
			{
				tableSkillGetGold = TableManager.Instance.GetTableObject(tableName) as TableSkillGetGold;
			}

			return tableSkillGetGold;
		}
	}

	void Awake()
	{
		for (int i = 0; i < listData.Count; ++i)
		{
			// Each level may appear only once, or Add throws.
			dicData.Add(listData[i].level, listData[i]);
		}
	}

	public Data GetDataByLevel(int level)
	{
		// Outside play mode dicData may be empty, so the list is scanned.
		if (Application.isPlaying)
		{
			if (dicData.ContainsKey(level))
				return dicData[level];
		}
		else
		{
			for (int i = 0; i < listData.Count; ++i)
			{
				Data data = listData[i];
				if (data.level == level)
					return data;
			}
		}

		Debug.LogError(string.Format("Can't find table skill get gold data. level:{0}", level));
		return null;
	}
}
