/*
 * Friend definitions keyed by id, each with three name strings: lobbyName, playName and skillName.
 * Awake builds dicData from listData. GetDataByID reads it when Application.isPlaying is true and
 * scans listData otherwise, and returns null with a logged error for an unknown id.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableFriend : TableObject
{
	public static string tableName = "TableFriend";
	public static TableFriend tableFriend;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableFriend Instance
	{
		get
		{
			if (null == tableFriend)
			{
				tableFriend = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableFriend;
			}

			return tableFriend;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public string				lobbyName = string.Empty;
		public string				playName = string.Empty;
		public string				skillName = string.Empty;
	}

	private void Awake()
	{
		foreach (Data d in listData)
		{
			dicData.Add(d.id, d);
		}
	}

	public Data GetDataByID(int id)
	{
		if (false == Application.isPlaying)
		{
			foreach (var item in listData)
			{
				if (item.id == id)
					return item;
			}
		}
		else
		{
			if (dicData.ContainsKey(id) == true)
				return dicData[id];
		}

		Debug.LogError(string.Format("Can't find table friend data. id:{0}", id));
		return null;
	}
}
