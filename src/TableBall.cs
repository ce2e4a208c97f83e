/*
 * Holds ball table rows that are edited as a list and looked up by id. The single instance is
 * fetched lazily from TableManager by table name. Awake indexes the list into a dictionary, and
 * lookups use that dictionary in play mode and scan the list otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class TableBall : TableObject {
    [System.Serializable]
    public class Data {
        public int id;
        public string name = string.Empty;

        public Ball.TYPE type;
        public int levelID;

        public int langSkillNameID;
        public int langSkillDescID;
    }

    public static TableBall tableBall = null;
    public static string tableName = "TableBall";

    public List<Data> listData = new List<Data>();
    public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

    public static TableBall Instance {
        get {
            if (null == tableBall) {
                tableBall = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableBall;
            }
            return tableBall;
        }
    }

    void Awake() {
        foreach (var iter in listData) {
            // A duplicate id makes Dictionary.Add throw, so ids in listData must be unique.
            dicData.Add(iter.id, iter);
        }
    }

    public Data GetDataByID(int id) {
        // Outside play mode Awake may not have filled the dictionary, so the list is scanned
        // instead.
        if (Application.isPlaying) {
            if (dicData.ContainsKey(id)) {
                return dicData[id];
            }
        }
        else {
            foreach (var iter in listData) {
                if (iter.id == id) {
                    return iter;
                }
            }
        }

        // An unknown id logs an error and returns null, so callers must check the result.
        Debug.LogError("Can't find table ball data. id: " + id);
        return null;
    }
}
