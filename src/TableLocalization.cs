/*
 * Holds one row of text per id, with a column for each supported language, and returns the string
 * for a chosen language. Rows are edited as listData, and Awake copies them into dicData for
 * play-mode lookups. The static Instance fetches the loaded table from TableManager by tableName,
 * so it is null until TableManager has loaded that table.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableLocalization : TableObject {
	/// <summary>
	/// Cache behind Instance. A failed lookup leaves it null, so access before loading simply
	/// retries on the next call.
	/// </summary>
	static public TableLocalization tableLocalization;
	public static string tableName = "TableLocalization";
	[System.Serializable]
	public partial class DataLocalization {
		public int id;
		public string korean = string.Empty;
		public string english = string.Empty;
		public string chineseSimplified = string.Empty;
		public string chineseTraditional = string.Empty;
		public string japanese = string.Empty;
	}
	public List<DataLocalization> listData = new List<DataLocalization>();

	public Dictionary<int, DataLocalization> dicData = new Dictionary<int, DataLocalization>();

	public static TableLocalization Instance
	{
		get {
			if (null == tableLocalization) {
				tableLocalization = TableManager.Instance.GetTableObject(tableName) as TableLocalization;
			}

			return tableLocalization;
		}
	}

	void Awake()
	{
		for (int i = 0; i < listData.Count; ++i) {
			// Dictionary.Add throws on a repeated id, so every row needs a distinct id.
			dicData.Add(listData[i].id, listData[i]);	
		}
	}

	public DataLocalization GetDataByID(int id)
	{
		// Outside play mode Awake may not have run and dicData can be empty, so the list is
		// scanned instead; unlike the other tables, a miss is not logged here.
		if (Application.isPlaying) {
			if (dicData.ContainsKey(id))
				return dicData[id];
		} else {
			for (int i = 0; i < listData.Count; ++i) {
				DataLocalization data = listData[i];
				if (data.id == id)
					return data;
			}
		}

		return null;
	}

	public string GetLocalizedString(GlobalDefines.LANGUAGE language, int id)
	{
		var data = GetDataByID(id);
		if (null == data)
			return null;

		// Text fields start as string.Empty, so an untranslated entry yields "" while an unknown
		// id yields null; only a language value with no case is logged.
		switch (language) {
		case GlobalDefines.LANGUAGE.Korean:
			return data.korean;
		case GlobalDefines.LANGUAGE.English:
			return data.english;
		case GlobalDefines.LANGUAGE.ChineseSimplified:
			return data.chineseSimplified;
		case GlobalDefines.LANGUAGE.ChineseTraditional:
			return data.chineseTraditional;
		case GlobalDefines.LANGUAGE.Japanese:
			return data.japanese;
		default:
			Debug.LogError(System.String.Format("Can't find table localization data. language:{0}, id:{1}", language.ToString(), id));
			break;
		}

		return null;
	}
}
