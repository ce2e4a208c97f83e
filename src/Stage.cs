/*
 * Builds a stage from a stage table row and answers queries about it. LoadStage runs its steps in
 * order: additive map scene, pathfinding rescan, optional cannon controller, blocks, balls, then
 * block relations, with each list parsed from JSON text in the row. IsLoaded is false throughout
 * and becomes true only after every step finishes. Helpers parse clear conditions and positions,
 * and GetTilePositions builds a fixed grid of world points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using JsonFx.Json;

public class Stage : SingletonGameObject<Stage>
{
	public enum CLEAR_TYPE
	{
		None = 0,
		DestroyBlock,
		TimeOut
	}

	[Header("Debug")]
	[SerializeField]
	private TableStage.DataStage _tbStage;

	[Header("Stage Editor Only")]
	public string loadedMapSceneName = string.Empty;

	[Serializable]
	public class DestroyTargetBlock
	{
		public int id;
		public int count;
	}

	[Serializable]
	public class DestroyTargetBlocks
	{
		public List<DestroyTargetBlock> listBlock = new List<DestroyTargetBlock>();
	}

	[Serializable]
    public class ClearCondition
    {
        public CLEAR_TYPE type;
		public DestroyTargetBlocks destroyTargets;
        public float timeLimit;
    }
    
    public bool IsLoaded { get; protected set;	}
    /// <summary>
    /// Both properties return 0 while no stage row is set.
    /// </summary>
    public int StageLevel { get { return _tbStage == null ? 0 : _tbStage.level; } }
    public int NextStageID { get { return _tbStage == null ? 0 : _tbStage.nextStageID; } }

    public IEnumerator LoadStage(TableStage.DataStage tbData)
    {
		IsLoaded = false;

		_tbStage = tbData;			// Setting Stage.DataStage of TableStage

		// Map
		yield return StartCoroutine(LoadMapScene(tbData.mapSceneName));
		// The rescan runs only after the map scene has finished loading, so the pathfinding graph
		// includes its geometry.
		AstarPath.active.Scan();

		// Cannon Controller?
		if(_tbStage.startCannonControllerWaveID > 0 )
		{
			CannonController.Instance.Init(_tbStage.startCannonControllerWaveID);
		}

		// Blocks
		yield return StartCoroutine(LoadBlock(_tbStage.blockPositions));
		// Balls
		yield return StartCoroutine(LoadBall(_tbStage.ballPositions));

		// Relations
		SetBlockRelations(_tbStage.blockRelations);

		// This line is reached only when every step above has completed without throwing.
		IsLoaded = true;
    }

	public ClearCondition GetClearCondition(CLEAR_TYPE type, string strClearCondition)
	{
		var clearCondition = new ClearCondition();
		clearCondition.type = type;
		// Types other than DestroyBlock and TimeOut, such as None, return with destroyTargets null
		// and timeLimit 0.
		if(type == CLEAR_TYPE.DestroyBlock )
		{
			clearCondition.destroyTargets = JsonReader.Deserialize<Stage.DestroyTargetBlocks>(strClearCondition);
		}
		else if(type == CLEAR_TYPE.TimeOut )
		{
			// int.Parse uses the current culture and accepts only whole numbers, so "90" gives 90
			// and "90.5" throws FormatException.
			clearCondition.timeLimit = int.Parse(strClearCondition);
		}

		return clearCondition;
	}

	[Serializable]
    public class BlockRelation
    {
        public int mapBlockIndex;
        public int relationMapBlockIndex;
    }
    [Serializable]
    public class BlockRelations
    {
        public List<BlockRelation> listRelation = new List<BlockRelation>();
    }

	public BlockRelations GetBlockRelations(string strBlockRelations)
	{
		return JsonReader.Deserialize<Stage.BlockRelations>(strBlockRelations);
	}

    /// <summary>
    /// This must run after the blocks are loaded, because each index is resolved against blocks
    /// already placed through BlockManager.
    /// </summary>
    public void SetBlockRelations(string strBlockRelations)
    {
        Stage.BlockRelations blockRelations = GetBlockRelations(strBlockRelations);
        // A null parse result means there are no relations, and the method returns without
        // changes.
        if (blockRelations == null)
        {
            return;
        }

        for (int i = 0; i < blockRelations.listRelation.Count; ++i)
        {
            Block block = BlockManager.Instance.GetBlockByMapBlockIndex(blockRelations.listRelation[i].mapBlockIndex);
            Block relationBlock = BlockManager.Instance.GetBlockByMapBlockIndex(blockRelations.listRelation[i].relationMapBlockIndex);

            // The loop stops at the first unresolved pair, so relations added before it stay
            // applied and later ones are skipped.
            if (block == null || relationBlock == null)
            {
                Debug.LogError("Can't find relation blocks. index: " + blockRelations.listRelation[i].mapBlockIndex + " or " + blockRelations.listRelation[i].relationMapBlockIndex);
                return;
            }
            block.AddRelationBlock(relationBlock);
        }
    }

    #region LOADER
    public IEnumerator LoadMapScene(string assetName)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(assetName, LoadSceneMode.Additive);
        // Polls once per frame until the additive load completes, so a caller that yields on this
        // coroutine resumes with the scene in place.
        while (!async.isDone)
        {
            yield return null;
        }

		// Stage Editor Only
		loadedMapSceneName = assetName;
	}

    public void UnloadMapScene(string mapSeneName)
    {
		// Starts the unload and returns without waiting for it to finish.
		SceneManager.UnloadSceneAsync(mapSeneName);
    }

	[Serializable]
	public class ObjectPosition
	{
		public int mapIndex;
		public int id;
		public string strPosition;

		public ObjectPosition() {}
		public ObjectPosition(int mapBlockIndex, int blockID, string position)
		{
			mapIndex = mapBlockIndex;
			id = blockID;
			strPosition = position;
		}

		public Vector3 GetPosition()
		{
			// Strips one pair of surrounding brackets and writes the result back to strPosition,
			// so "(1.5, 0, -2)" becomes "1.5, 0, -2" and parses to (1.5, 0, -2). Repeat calls
			// still work because the brackets are already gone.
			if(strPosition.StartsWith("(") && strPosition.EndsWith(")")) 
			{
				 strPosition = strPosition.Substring(1, strPosition.Length - 2);
			}

			string[] axis = strPosition.Split(',');
			// Needs at least three comma parts; float.Parse uses the invariant culture.
			Vector3 pos = new Vector3(float.Parse(axis[0], CultureInfo.InvariantCulture), float.Parse(axis[1], CultureInfo.InvariantCulture), float.Parse(axis[2], CultureInfo.InvariantCulture));

			return pos;
		}
	}
	[Serializable]
	public class ObjectPositions
	{
		public List<ObjectPosition> listPos = new List<ObjectPosition>();
	}
	IEnumerator LoadBlock(string strPositions)
	{
		ObjectPositions positions = JsonReader.Deserialize<Stage.ObjectPositions>(strPositions);
        if (positions == null)
        {
            yield break;
        }

		for(int i = 0; i < positions.listPos.Count; ++i)
		{
            int[] ids = { positions.listPos[i].id };
            // Each entry loads its block id on its own and waits for it, then takes an inactive
            // instance, positions it and activates it.
            yield return StartCoroutine(BlockManager.Instance.LoadBlocks(ids, positions.listPos[i].mapIndex));

            Block block = BlockManager.Instance.GetInactiveBlock(positions.listPos[i].id);
            block.SetPosition(positions.listPos[i].GetPosition());
            block.gameObject.SetActive(true);
		}
	}

	IEnumerator LoadBall(string strPositions)
	{
		ObjectPositions positions = JsonReader.Deserialize<Stage.ObjectPositions>(strPositions);
		if(positions == null)
        {
            yield break;
        }

		for(int i = 0; i < positions.listPos.Count; ++i)
		{
            int[] ids = { positions.listPos[i].id };
            yield return StartCoroutine(BallManager.Instance.LoadBalls(ids, positions.listPos[i].mapIndex));
            
            Ball ball = BallManager.Instance.GetInactiveBall(positions.listPos[i].id);
            ball.SetPosition(positions.listPos[i].GetPosition());
            ball.gameObject.SetActive(true);
		}
	}
	#endregion // LOADER

	public Vector3[,] GetTilePositions()
	{
		// This is considered a 27x59 grid.
		float startX = -6.5f;
		float startZ = 14.5f;
		int wide = 27;
		int high = 59;

		Vector3[,] tilePositions = new Vector3[wide, high];

		// Columns run along x in 0.5 steps and rows run down z in 0.5 steps, so [0,0] is (-6.5, 0,
		// 14.5) and [26,58] is (6.5, 0, -14.5).
		for (int x = 0; x < wide; x++)
		{
			for (int z = 0; z < high; z++)
			{
				tilePositions[x, z] = new Vector3(startX, 0.0f, startZ);
				startZ -= 0.5f;
			}
			startX += 0.5f;
			// startZ is reset for each column, so every column starts at the top row.
			startZ = 14.5f;
		}

		return tilePositions;
	}

	public TableStage.DataStage GetStageTableData()
	{
		return _tbStage;
	}
}
