/*
 * Car definitions keyed by id: name, a displayPlayer flag, skill and level ids, text ids for the
 * skill name and description, and a speed multiplier that defaults to 1.0. Awake fills dicData
 * from listData. GetDataByID reads it in play mode or scans the list otherwise, and returns null
 * with a logged error on a miss.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableCar : TableObject
{
	public static string tableName = "TableCar";
	public static TableCar tableCar;
	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableCar Instance
	{
		get
		{
			if (null == tableCar)
			{
				tableCar = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableCar;
			}

			return tableCar;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public string				name = string.Empty;
		public bool 				displayPlayer;
		public int					skillID;
		public int					levelID;
		public int					langSkillNameID;
		public int					langSkillDescID;
		public float 				speedMultiple = 1.0f;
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

		Debug.LogError(string.Format("Can't find table car data. id:{0}", id));
		return null;
	}
}
