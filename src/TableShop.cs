/*
 * Shop rows keyed by id, each with a sale code, character id, coin amount, type and purchase
 * count. Awake indexes them by id in a SortedDictionary, so enumeration follows ascending id.
 * GetDataByID reads the index during play and scans the list in edit mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableShop : TableObject {

	public static TableShop tableShop;
	public static string tableName = "TableShop";
	[System.Serializable]
	public partial class DataShop {
		public int id;
		public string saleCode = string.Empty;
		public int saleCharacterID;
		public int saleCoin;
		public int Type;
		public int purchaseCount;
	}

	public List<DataShop> listData = new List<DataShop>();
	public SortedDictionary<int, DataShop> dicData = new SortedDictionary<int, DataShop>();

	public static TableShop Instance
	{
		get {
			if (null == tableShop) {
				tableShop = TableManager.Instance.GetTableObject(tableName) as TableShop;
			}

			return tableShop;
		}
	}

	void Awake()
	{
		// Clearing first leaves only entries from listData in dicData.
		dicData.Clear();
		for(int i = 0; i < listData.Count; ++i){
			// A repeated id throws here.
			dicData.Add(listData[i].id, listData[i]);	
        }
    }

	public DataShop GetDataByID(int id)
	{
		// Edit mode falls back to a list scan, where the first matching row wins.
		if (Application.isPlaying) {
			if (dicData.ContainsKey(id))
				return dicData[id];
		} else {
			for (int i = 0; i < listData.Count; ++i) {
				DataShop data = listData[i];
				if (data.id == id)
					return data;
			}
		}

		// The message does not name this table, only the id.
		Debug.LogError(System.String.Format("Can't find table data. id:{0}", id));
		return null;
	}
}
