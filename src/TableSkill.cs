/*
 * Skill definitions keyed by id: type, growth method, unlock difficulty, localization ids and an
 * order value. Awake builds the id index, and GetDataByID uses it during play and scans listData
 * in edit mode. Instance resolves through TableManager.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TableSkill : TableObject {

	public static TableSkill tableSkill;
	public static string tableName = "TableSkill";
	[System.Serializable]
	public partial class Data {
		public int id;
		public string name = string.Empty;
		public Skill.TYPE type;
		public Skill.GROWTH_METHOD growth;
		public int unlockDifficulty;
		public int langNameID;
		public int langDescID;
		public int order;
	}

	public List<Data> listData = new List<Data>();
	public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

	public static TableSkill Instance
	{
		get {
			if (null == tableSkill) {
				tableSkill = TableManager.Instance.GetTableObject(tableName) as TableSkill;
			}

			return tableSkill;
		}
	}

	void Awake()
	{
		for (int i = 0; i < listData.Count; ++i) {
			// A repeated id throws here.
			dicData.Add(listData[i].id, listData[i]);	
		}
	}

	public Data GetDataByID(int id)
	{
		// Outside play mode dicData may be empty, so the list is searched instead.
		if (Application.isPlaying) {
			if (dicData.ContainsKey(id))
				return dicData[id];
		} else {
			for (int i = 0; i < listData.Count; ++i) {
				Data data = listData[i];
				if (data.id == id)
					return data;
			}
		}

		// A miss on either path logs the id and returns null.
		Debug.LogError("Can't find table skill data. id: " + id);
		return null;
	}
}
