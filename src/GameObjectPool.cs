/*
 * Keeps instances of one prefab under this object and hands out inactive ones, creating a new
 * instance when none is free. GetInactiveObject leaves the instance in the pool, while
 * CutInactiveObject removes it so the pool stops tracking it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool : MonoBehaviour
{
	private Transform _transform;

	private GameObject _prefab;

	private string _objectName = string.Empty;

	private List<GameObject> _listObject = new List<GameObject>();

	private void Awake()
	{
		_transform = base.transform;
	}

	public void Init(string objectName, GameObject prefab)
	{
		_objectName = objectName;
		_prefab = prefab;
	}

	public GameObject InstantiateObject()
	{
		if (_prefab == null)
		{
			Debug.LogError("No object prefab. object name: " + _objectName);
			return null;
		}
		GameObject gameObject = Object.Instantiate(_prefab, _transform);
		_listObject.Add(gameObject);
		return gameObject;
	}

	public GameObject GetInactiveObject()
	{
		for (int i = 0; i < _listObject.Count; i++)
		{
			// An object counts as free when it is inactive itself, whatever the state of its
			// parents.
			if (!_listObject[i].activeSelf)
			{
				return _listObject[i];
			}
		}
		return InstantiateObject();
	}

	public GameObject CutInactiveObject()
	{
		GameObject gameObject = null;
		int num = 0;
		for (int i = 0; i < _listObject.Count; i++)
		{
			if (!_listObject[i].activeSelf)
			{
				gameObject = _listObject[i];
				num = i;
				break;
			}
		}
		if (gameObject == null)
		{
			gameObject = InstantiateObject();
			// A fresh instance is appended to the list, so its index is Count - 1.
			num = _listObject.Count - 1;
		}
		_listObject.RemoveAt(num);
		return gameObject;
	}
}
