/*
 * Per-level rows with use count, cool time, power and distance; unlike the neighbouring skill
 * tables, there is no price column. Awake indexes rows by level, and GetDataByLevel uses that
 * index during play or scans listData otherwise. Instance comes from TableManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableSkillDash : TableObject
{
    /// <summary>
    /// Stays null until TableManager returns the loaded table, so Instance retries until then.
    /// </summary>
    public static TableSkillDash tableSkillDash;
    public static string tableName = "TableSkillDash";
    [System.Serializable]
    public partial class Data {
        public int level;
        public int useCount;
        public float coolTime;
        public float power;
        public float distance;
    }

    public List<Data> listData = new List<Data>();
    public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

    public static TableSkillDash Instance
    {
        get
        {
            if (null == tableSkillDash)
            {
                tableSkillDash = TableManager.Instance.GetTableObject(tableName) as TableSkillDash;
            }

            return tableSkillDash;
        }
    }

    void Awake()
    {
        for (int i = 0; i < listData.Count; ++i)
        {
            // A duplicate level throws here.
            dicData.Add(listData[i].level, listData[i]);
        }
    }

    public Data GetDataByLevel(int level)
    {
        // Edit mode cannot rely on Awake having run, so the list is searched.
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

        // A miss logs the level and returns null.
        Debug.LogError(string.Format("Can't find table skill dash data. level:{0}", level));
        return null;
    }
}
