/*
 * Localized strings keyed by id, one field per supported language. The rows sit in a serializable
 * DataList wrapper. Awake indexes dataList.list into dicData. GetDataByID returns a row from that
 * index during play or by scanning the list in the editor, and GetLocalizedString picks the column
 * for the requested language. Instance caches the table in the field named tableLocalization.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Table class for localization.
/// </summary>
public class TableLanguage : TableObject
{
	public static string tableName = "TableLanguage";
	public static TableLanguage tableLocalization;
	public DataList dataList = new DataList();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableLanguage Instance
	{
		get
		{
			if (null == tableLocalization)
			{
				tableLocalization = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableLanguage;
			}

			return tableLocalization;
		}
	}

	[System.Serializable]
	public class Data
	{
		public int					id;
		public string				korean = string.Empty;
		public string				english = string.Empty;
		public string				chineseSimplified = string.Empty;
		public string				chineseTraditional = string.Empty;
		public string				japanese = string.Empty;
	}

	[System.Serializable]
	public class DataList
	{
		public List<Data> list;
	}

	private void Awake()
	{
		foreach (Data item in dataList.list)
		{
			dicData.Add(item.id, item);
		}
	}

	public Data GetDataByID(int id)
	{
		if (false == Application.isPlaying)
		{
			foreach (var item in dataList.list)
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

		// A missing id returns null without logging, and GetLocalizedString passes that null
		// straight on.
		return null;
	}

	public string GetLocalizedString(GlobalDefines.LANGUAGE language, int id)
	{
		Data d = GetDataByID(id);

		if (null == d)
			return null;

		switch (language)
		{
		case GlobalDefines.LANGUAGE.Korean:					return d.korean;
		case GlobalDefines.LANGUAGE.English:				return d.english;
		case GlobalDefines.LANGUAGE.ChineseSimplified:		return d.chineseSimplified;
		case GlobalDefines.LANGUAGE.ChineseTraditional:		return d.chineseTraditional;
		case GlobalDefines.LANGUAGE.Japanese:				return d.japanese;

		// Only a language outside the five handled cases logs an error. A known language returns
		// its string even when that field is empty.
		default:
			Debug.LogError(string.Format("Can't find table localization data. language:{0}, id:{1}", language.ToString(), id));
			return null;
		}
	}
}
