/*
 * Keeps one BlockPool per block ID under this object and coordinates loading, lookup and mass
 * destruction of blocks. For each new ID, LoadBlocks loads the prefab named in TableBlock and
 * creates a pool. It keeps one block active while that block's LoadStuffs coroutine runs. IDs can
 * be queued with AddPreloadBlocks and loaded later by PreloadBlocks. IsLoaded is true only after a
 * LoadBlocks call finishes every ID. Lookups by ID log an error and return null for IDs not yet
 * loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlockManager : SingletonGameObject<BlockManager>
{
	public bool IsLoaded{ get; protected set; }

	private Transform _transform;

	private Dictionary<int, BlockPool> _dicPool = new Dictionary<int, BlockPool>();

	private List<int> _listPreloadID = new List<int>();

	private void Awake()
	{
		_transform = transform;

		_dicPool.Clear();
	}

	public void Clear()
	{
		_dicPool.Clear();
		// The dictionary and preload queue are emptied at once, while Unity destroys the pool
		// objects at the end of the frame.
		_listPreloadID.Clear();

		BlockPool[] arrBlockPool = GetComponentsInChildren<BlockPool>();

		foreach (BlockPool blockPool in arrBlockPool)
		{
			Destroy(blockPool.gameObject);
		}
	}

	public IEnumerator LoadBlocks(int[] IDs, int mapObjectIndex = 0)
	{
		IsLoaded = false;

		for (int i = 0; i < IDs.Length; i++)
		{
			BlockPool pool = null;

			if (!_dicPool.ContainsKey(IDs[i]))
			{
				TableBlock.Data tbData = TableBlock.Instance.GetDataByID(IDs[i]);
				string path = UtilFunctions.GetResourcesPath("Blocks");

				GameObject prefab = Resources.Load(path + tbData.name) as GameObject;

				if (prefab == null)
				{
					Debug.LogError("load asset fail : " + tbData.name);

					yield break;
				}

				GameObject goPool = new GameObject(tbData.name + "_Pool");
				goPool.transform.SetParent(_transform);

				pool = goPool.AddComponent<BlockPool>();
				pool.Init(tbData, prefab);

				// In Infinity mode, BlockPool.Init may already have created enemy blocks, and this
				// returns the first inactive one.
				Block block = pool.GetInactiveBlock();
				block.SetMapObjectIndex(mapObjectIndex);

				block.gameObject.SetActive(true);

				yield return StartCoroutine(block.LoadStuffs());

				block.gameObject.SetActive(false);

				_dicPool.Add(IDs[i], pool);
			}
			else
			{
				pool = _dicPool[IDs[i]];

				// A repeated ID with a positive mapObjectIndex adds one extra block to the
				// existing pool for that map position.
				if (mapObjectIndex > 0)
				{
					Block block = pool.InstantiateBlock();
					block.SetMapObjectIndex(mapObjectIndex);
				}
			}

			if (pool == null)
			{
				Debug.LogError("Can't find block pool");

				yield break;
			}
		}

		IsLoaded = true;
	}

	public IEnumerator PreloadBlocks()
	{
		// The queue is not cleared here; on a later call, IDs whose pools already exist are
		// skipped by the dictionary check.
		yield return StartCoroutine(LoadBlocks(_listPreloadID.ToArray()));
	}

	public bool AddPreloadBlocks(int[] IDs)
	{
		for (int i = 0; i < IDs.Length; i++)
		{
			// A non-positive ID stops processing and returns false, but IDs queued before it stay
			// queued. Example: {5, 0, 7} queues 5 and returns false.
			if (IDs[i] <= 0)
				return false;

			// Only loaded pools are checked, so an ID queued twice is loaded once; the second copy
			// finds the pool and adds nothing, because PreloadBlocks passes mapObjectIndex 0.
			if (_dicPool.ContainsKey(IDs[i]))
				continue;
			
			_listPreloadID.Add(IDs[i]);
		}

		return true;
	}

	public Block GetBlockByMapBlockIndex(int mapBlockIndex)
	{
		// Returns the first match across pools in dictionary order. Blocks keep their map index
		// while inactive, so a pooled block can match.
		foreach (KeyValuePair<int, BlockPool> pair in _dicPool)
		{
			Block block = pair.Value.GetBlockByMapBlockIndex(mapBlockIndex);

			if (block != null)
				return block;
		}

		return null;
	}

	public Block GetInactiveBlock(int id)
	{
		if (!_dicPool.ContainsKey(id))
		{
			Debug.LogError("Not loaded block. block ID: " + id);

			return null;
		}

		return _dicPool[id].GetInactiveBlock();
	}

	public Block GetActiveBlock(int id, Transform exeptTr)
	{
		if (!_dicPool.ContainsKey(id))
		{
			Debug.LogError("Not loaded block. block ID: " + id);

			return null;
		}

		return _dicPool[id].GetActiveBlock(exeptTr);
	}

	public IEnumerator SelfDestructAllBlocks()
	{
		// Active blocks are collected before the first wait, so blocks activated later are not
		// included. Each collected block self-destructs 0.1 s after the previous one, so five
		// blocks take 0.5 s.
		List<Block> listBlock = new List<Block>();

		foreach (KeyValuePair<int, BlockPool> pair in _dicPool)
		{
			listBlock.AddRange(pair.Value.GetActiveBlockList());
		}

		for (int i = 0; i < listBlock.Count; i++)
		{
			yield return new WaitForSeconds(0.1f);

			listBlock[i].SelfDestruct();
		}
	}

	public IEnumerator SelfDestructEnemyBlocks()
	{
		List<Block> listBlock = new List<Block>();

		foreach (KeyValuePair<int, BlockPool> pair in _dicPool)
		{
			// Pools are filtered by their table type, so only ENEMY pools contribute.
			if (pair.Value.GetBlockType() == Block.TYPE.ENEMY)
				listBlock.AddRange(pair.Value.GetActiveBlockList());
		}
		
		for (int i = 0; i < listBlock.Count; i++)
		{
			yield return new WaitForSeconds(0.1f);

			listBlock[i].SelfDestruct();
		}
	}
}
