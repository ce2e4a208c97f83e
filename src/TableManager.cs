/*
 * Loads table prefabs from Resources, keeps them as children of a persistent manager object and
 * hands them out by name. DoBuild fills listTable with the names and versions of TableObjects
 * found in the open scene. LoadTables then instantiates each named prefab in list order and stores
 * its TableObject in the entry. After that, GetTableObject, which every table's Instance uses, can
 * find it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
 using UnityEngine;

public class TableManager : Singleton<TableManager> {
	[System.Serializable]
	public class TableData {
		public string assetBundleName = string.Empty;
		public int bundleVersion;
		public TableObject table;
	}

	private Transform _transform;
	public bool IsLoaded
	{
		get;
		protected set;
	}
	public string lastUpdateTime = string.Empty;
	public int bundleVersion = 0;
	public List<TableData> listTable = new List<TableData>();

	void Awake()
	{
		// Kept as the parent for every loaded table, so the tables share the manager object marked
		// DontDestroyOnLoad below.
		_transform = transform;

		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Loads tables one after another in list order; IsLoaded is cleared here and set true once all
	/// tables have been processed.
	/// </summary>
	public IEnumerator LoadTables()
	{
		IsLoaded = false;

		foreach (var td in listTable) {
			yield return StartCoroutine(LoadTable(td));
		}

		IsLoaded = true;
	}

	public IEnumerator LoadTable(TableData td)
	{
		string resourcesPath = UtilFunctions.GetResourcesPath("Tables");
		// The name is appended directly to the path returned for "Tables", so any separator must
		// come from that helper.
		var obj = Resources.Load(resourcesPath + td.assetBundleName) as GameObject;
		if (null == obj) {
			Debug.LogError("Can't find asset: " + td.assetBundleName);
			// A missing prefab leaves td.table null, and LoadTables carries on with the next
			// entry.
			yield break;
		}
		// Instantiate runs the table's Awake at once, so its dictionaries are built before the
		// reference is stored.
		var go = Instantiate(obj);
		go.transform.SetParent(_transform);
		td.table = go.GetComponent<TableObject>();
	}

	public TableObject GetTableObject(string assetBundleName)
	{
		foreach (var td in listTable) {
			// Returns null both for an unknown name and for a known name whose table is not loaded
			// yet.
			if (td.assetBundleName == assetBundleName) {
                if (null == td.table)
                    return null;

                return td.table;
            }
        }

        return null;
    }

    public void DoBuild() {
        listTable.Clear();
        var tables = FindObjectsOfType<TableObject>();
        foreach(var t in tables) {
            var td = new TableData();
            td.bundleVersion = t.version;
            // The GameObject name becomes the key; table stays null until LoadTable fills it.
            td.assetBundleName = t.name;
            listTable.Add(td);
        }
    }
}
