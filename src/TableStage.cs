/*
 * Holds stage rows and returns them by id or by episode. Awake indexes listData by id. GetDataByID
 * reads that index during play and scans the list otherwise, while GetDataByEpisodeID always scans
 * the list. DataStage can be deep-copied and can swap commas for carets and back in four of its
 * strings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TableStage : TableObject
{
	public static string tableName = "TableStage";
	public static TableStage tableStage;

	public List<DataStage> listData = new List<DataStage>();
	/// <summary>
	/// Sorted by id, so enumerating dicData visits stages in ascending id order whatever their
	/// order in listData.
	/// </summary>
	public SortedDictionary<int, DataStage> dicData = new SortedDictionary<int, DataStage>();

	public TableStage() : base()
	{
	}

	public static TableStage Instance
	{
		get
		{
			if(null == tableStage)
			{
				tableStage = Singleton<TableManager>.Instance.GetTableObject(tableName) as TableStage;
			}

			return tableStage;
		}
	}
	private void Awake()
	{
		foreach(DataStage data in listData)
		{
			// SortedDictionary.Add throws on a repeated id, so each stage id must be unique in
			// listData.
			dicData.Add(data.id, data);
		}
	}

	public DataStage GetDataByID(int id)
	{		
		if(Application.isPlaying)
		{
			// A missing id logs an error with that id and returns null. In play mode listData is
			// not searched as a fallback.
			if(dicData.ContainsKey(id))
			{
				return dicData[id];
			}
		}
		else
		{
			foreach(DataStage data in listData)
			{
				if(data.id == id)
				{
					return data;
				}
			}
		}

		Debug.LogError(string.Format("Can't find table stage data. id:{0}", id));
	
		return null;
	}

	/// <summary>
	/// Collects matching rows in listData order without using dicData, so it behaves the same in
	/// and out of play mode. For rows with episodeIDs 1, 2, 1, asking for 1 returns the first and
	/// third. With no match the result is an empty array, not null.
	/// </summary>
	public DataStage[] GetDataByEpisodeID(int episodeID)
	{
		List<DataStage> listResult = new List<DataStage>();

		for(int i = 0; i < listData.Count; i++)
		{
			if(listData[i].episodeID == episodeID)
			{
				listResult.Add(listData[i]);
            }
		}

		return listResult.ToArray();
	}

	/// <summary>
	/// One stage row. It implements ICloneable so the object returned by Clone can be edited
	/// without changing the table's own row.
	/// </summary>
	[System.Serializable]
	public class DataStage : System.ICloneable
	{
		public int id;
		public int episodeID;
		public int nextStageID;
		
		public int advancementScore;
		public int advancementRewardGold;

		public int difficulty;
		public int level;
		
		public int dropID;
		public int startCannonControllerWaveID;

		public Stage.CLEAR_TYPE clearType;
		public string clearCondition = string.Empty;

		public string mapSceneName = string.Empty;
		public string blockPositions = string.Empty;
		public string blockRelations = string.Empty;
		public string ballPositions = string.Empty;

		public int langNameID;
		public string bgmName = string.Empty;

		public int[] newBlockIDs;
		public int[] newSkillIDs;

		/// <summary>
		/// Builds a separate DataStage. Value fields are assigned, and each string goes through
		/// String.Copy, which throws if that field is null. The two id arrays are cloned, so writes
		/// to the copy's arrays leave this row's arrays unchanged. A null array stays null in the
		/// copy.
		/// </summary>
		public object Clone()
		{
			DataStage ret = new DataStage();

			ret.id = id;
			ret.episodeID = episodeID;
			ret.nextStageID = nextStageID;		
			ret.advancementScore = advancementScore;
			ret.advancementRewardGold = advancementRewardGold;
			ret.difficulty = difficulty;
			ret.level = level;			
			ret.dropID = dropID;
			ret.startCannonControllerWaveID = startCannonControllerWaveID;
			ret.clearType = clearType;
			ret.clearCondition = String.Copy(clearCondition);
			ret.mapSceneName = String.Copy(mapSceneName);
			ret.blockPositions = String.Copy(blockPositions);
			ret.blockRelations = String.Copy(blockRelations);
			ret.ballPositions = String.Copy(ballPositions);
			ret.langNameID = langNameID;
			ret.bgmName = String.Copy(bgmName);

			if(null != newBlockIDs)
			{
				ret.newBlockIDs = (int[])newBlockIDs.Clone();
			}
			if(null != newSkillIDs)
			{
				ret.newSkillIDs = (int[])newSkillIDs.Clone();
			}

			return ret;
		}
		/// <summary>
		/// Overwrites this row's fields in place from data. A null array in data leaves this row's
		/// current array as it is rather than clearing it.
		/// </summary>
		public void Copy(DataStage data)
		{
			this.id = data.id;
			this.episodeID = data.episodeID;
			this.nextStageID = data.nextStageID;		
			this.advancementScore = data.advancementScore;
			this.advancementRewardGold = data.advancementRewardGold;
			this.difficulty = data.difficulty;
			this.level = data.level;			
			this.dropID = data.dropID;
			this.startCannonControllerWaveID = data.startCannonControllerWaveID;
			this.clearType = data.clearType;
			this.clearCondition = String.Copy(data.clearCondition);
			this.mapSceneName = String.Copy(data.mapSceneName);
			this.blockPositions = String.Copy(data.blockPositions);
			this.blockRelations = String.Copy(data.blockRelations);
			this.ballPositions = String.Copy(data.ballPositions);
			this.langNameID = data.langNameID;
			this.bgmName = String.Copy(data.bgmName);

			if(null != data.newBlockIDs)
			{
				this.newBlockIDs = (int[])data.newBlockIDs.Clone();
			}
			if(null != data.newSkillIDs)
			{
				this.newSkillIDs = (int[])data.newSkillIDs.Clone();
			}
		}

		/// <summary>
		/// Replaces every comma with a caret in clearCondition, blockPositions, blockRelations and
		/// ballPositions, so those values no longer split a comma-separated row. mapSceneName and
		/// bgmName are not changed. For example, "0,1,2" becomes "0^1^2".
		/// </summary>
		public void ConvertToCSVFormat()
		{
			clearCondition = clearCondition.Replace(",", "^");
			blockPositions = blockPositions.Replace(",", "^");
			blockRelations = blockRelations.Replace(",", "^");
			ballPositions = ballPositions.Replace(",", "^");
		}
		/// <summary>
		/// Turns carets back into commas for the fields converted by ConvertToCSVFormat.
		/// </summary>
		public void ConvertToJSONFormat()
		{
			// The round trip is exact only when the strings held no caret before
			// ConvertToCSVFormat. A text "a^b" would come back as "a,b".
			clearCondition = clearCondition.Replace("^", ",");
			blockPositions = blockPositions.Replace("^", ",");
			blockRelations = blockRelations.Replace("^", ",");
			ballPositions = ballPositions.Replace("^", ",");
		}
	}
}
