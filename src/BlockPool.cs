/*
 * Holds blocks cloned from one prefab under this object, parked at HIDE_POSITION and inactive
 * until taken. Availability is judged by activeSelf alone: GetInactiveBlock returns the first
 * inactive block or instantiates one, and callers activate it, typically through StartOperation.
 * Init must run first, and in Infinity play mode it also pre-creates enemy blocks. The other
 * queries scan the list in creation order.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockPool : MonoBehaviour
{
	private Transform _transform;

	private GameObject _prefab = null;

	private TableBlock.Data _tbBlock = null;

	private List<Block> _listBlock = new List<Block>();

	private void Awake()
	{
		_transform = transform;
	}

	public void Init(TableBlock.Data tbBlock, GameObject prefab)
	{
		_tbBlock = tbBlock;
		_prefab = prefab;

		_listBlock.Clear();

		// preload for enemy in case of infinity mode
		if (GlobalData.playMode == GlobalDefines.PLAY_MODE.Infinity &&
			tbBlock.type == Block.TYPE.ENEMY)
		{
			Block block = InstantiateBlock();
			// The first block is created so its preloadCount can be read, which makes the total
			// reach preloadCount. Example: a count of 4 makes one block here plus three in the
			// loop, and a count of 0 or 1 makes just this one.
			int preloadCount = block.preloadCount - 1;

			if (preloadCount > 0)
			{
				for (int i = 0; i < preloadCount; i++)
				{
					InstantiateBlock();
				}
			}
		}
	}

	public Block InstantiateBlock()
	{
		if (_prefab == null)
		{
			Debug.LogError("No block prefab. block ID: " + _tbBlock.id);

			return null;
		}

		GameObject goBlock = (GameObject)GameObject.Instantiate(_prefab);
		goBlock.transform.SetParent(_transform);
		// Moves the clone to the hide position before it is ever shown.
		goBlock.transform.position = GlobalDefines.HIDE_POSITION;

		Block block = goBlock.GetComponent<Block>();

		if (block == null)
		{
			Debug.LogError("Can't find block component. block ID: " + _tbBlock.id);

			// A clone without a Block component is destroyed and never added to the list.
			Object.Destroy(goBlock);

			return null;
		}

		block.Init(_tbBlock);
		goBlock.SetActive(false);

		_listBlock.Add(block);

		return block;
	}

	public Block GetBlockByMapBlockIndex(int mapBlockIndex)
	{
		for (int i = 0; i < _listBlock.Count; i++)
		{
			if (_listBlock[i].GetMapBlockIndex() == mapBlockIndex)
				return _listBlock[i];
		}

		return null;
	}

	public Block GetInactiveBlock()
	{
		for (int i = 0; i < _listBlock.Count; i++)
		{
			if (_listBlock[i].gameObject.activeSelf == false)
				return _listBlock[i];
		}

		return InstantiateBlock();
	}

	public Block GetActiveBlock(Transform exeptTr)
	{
		for (int i = 0; i < _listBlock.Count; i++)
		{
			if (_listBlock[i].gameObject.activeSelf == true &&
				exeptTr != _listBlock[i].GetTransform())
				return _listBlock[i];
		}

		return null;
	}

	public Block.TYPE GetBlockType()
	{
		return _tbBlock.type;
	}

	public List<Block> GetActiveBlockList()
	{
		// Returns a new list, so callers can iterate it while blocks activate or deactivate.
		List<Block> listActiveBlock = new List<Block>();

		for (int i = 0; i < _listBlock.Count; i++)
		{
			if (_listBlock[i].gameObject.activeSelf)
				listActiveBlock.Add(_listBlock[i]);
		}

		return listActiveBlock;
	}
}
