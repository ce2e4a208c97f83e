/*
 * Holds summoner wave rows as a serialized list and serves lookups by id, with the shared instance
 * fetched once from the table manager by name. Awake copies the list into a dictionary, and
 * GetDataByID uses that dictionary in play mode but scans the list otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class TableSummonerWave : TableObject
{
    [System.Serializable]
    public class Data
    {
        public int id = 0;
        public bool displayWarning = false;
        public float preDelayTime = 0.0f;
        public int spawnProbability = 0;
        public int[] blockIDs = null;
        public float postDelayTime = 0.0f;
        public int loopCount = 0;
        public int finishIncreaseLevel = 0;
    }

    public static TableSummonerWave tableSummonerWave;
    public static string tableName = "TableSummonerWave";

    public List<Data> listData = new List<Data>();
    public Dictionary<int, Data> dicData = new Dictionary<int, Data>();

    public static TableSummonerWave Instance
    {
        get
        {
            if (null == tableSummonerWave)
            {
                tableSummonerWave = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableSummonerWave;
            }
            return tableSummonerWave;
        }
    }

    void Awake()
    {
        foreach (Data tableData in listData)
        {
            // Dictionary.Add throws on a repeated id, so every row's id must be unique.
            dicData.Add(tableData.id, tableData);
        }
    }

    public Data GetDataByID(int id)
    {
        if (Application.isPlaying == true)
        {
            if (dicData.ContainsKey(id) == true)
            {
                return dicData[id];
            }
        }
        else
        {
            // Outside play mode the dictionary may be unfilled, so rows are scanned; with repeated
            // ids the first match wins.
            foreach (Data tableData in listData)
            {
                if (tableData.id == id)
                {
                    return tableData;
                }
            }
        }

        // Reached on a miss in either mode; callers get null and must check it.
        Debug.LogError(string.Format("Can't find table summoner wave data. id:{0}", id));
        return null;
    }
}
