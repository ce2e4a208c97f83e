/*
 * Episode rows keyed by id, each with prevID and nextID links, a startStageID and a name. Awake
 * indexes listData by id. GetDataByID uses that index during play and a list scan in the editor.
 * The prev and next ids are plain ints and are not checked against the table here.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableEpisode : TableObject
{
	public static string tableName = "TableEpisode";
	public static TableEpisode tableEpisode;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableEpisode Instance
	{
		get
		{
			if (null == tableEpisode)
			{
				tableEpisode = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableEpisode;
			}

			return tableEpisode;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public int					prevID;
		public int					nextID;
		public int					startStageID;
		public string				name= string.Empty;
	}

	private void Awake()
	{
		foreach (Data stage in listData)
		{
			dicData.Add(stage.id, stage);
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

		Debug.LogError(string.Format("Can't find table episode data. id:{0}", id));
		return null;
	}
}
