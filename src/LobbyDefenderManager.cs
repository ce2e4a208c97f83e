/*
 * Switches the lobby defender. SetCurrentDefender looks up the id in TableDefender, destroys every
 * child of this object, records the id, and then runs LoadDefender with the table entry's name.
 */
using UnityEngine;

public class LobbyDefenderManager : SingletonGameObject<LobbyDefenderManager>
{
	Transform _transform;

	int _currID;

	//
	// Properties
	//
	public bool IsLoading
	{
		get;
		protected set;
	}

	//
	// Functions
	//
	void Awake()
	{
		_transform = transform;
		IsLoading = false;
	}

	//
	// Deatil Functions
	//
	System.Collections.IEnumerator LoadDefender(int id, string assetName, Transform locationParent)
	{
		yield break;
	}

	public System.Collections.IEnumerator SetCurrentDefender(int id, Transform locationParent)
	{
		// _currID starts at 0, so a request for id 0, or for the current id, returns without
		// reloading.
		if (id == _currID)
			yield break;

		var tbData = TableDefender.Instance.GetData(id);
		if (tbData == null)
		{
			Debug.LogError("Can't find defender id: " + id);
			yield break;
		}

		foreach (Transform iter in _transform)
			Destroy(iter.gameObject);

		_currID = id;

		yield return StartCoroutine(LoadDefender(id, tbData.name, locationParent));
	}
}
