/*
 * Spawns up to four friends at fixed slot positions from saved friend data and loads each one's
 * assets in turn. It then starts them together and answers nearest-friend queries.
 * StartOperationFriends only reaches friends that were added to _listFriend, so LoadFriends should
 * finish, setting IsLoaded, first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendManager : SingletonGameObject<FriendManager>
{
	private Transform _transform;

	private List<Friend> _listFriend = new List<Friend>();

	/// <summary>
	/// Entry i of the array passed to LoadFriends is placed at slot i, so that array needs at least
	/// as many entries as there are slots.
	/// </summary>
	private Vector3[] _startPositions = new Vector3[4]
	{
		new Vector3(-5.25f, 0f, -14.5f),
		new Vector3(-1.75f, 0f, -14.5f),
		new Vector3(1.75f, 0f, -14.5f),
		new Vector3(5.25f, 0f, -14.5f)
	};

	public bool IsLoaded
	{
		get;
		protected set;
	}

	private void Awake()
	{
		_transform = base.transform;
	}

	public IEnumerator LoadFriends(FriendDataManager.Data[] friends)
	{
		IsLoaded = false;
		for (int i = 0; i < _startPositions.Length; i++)
		{
			// A null entry or id 0 leaves that slot empty.
			if (friends[i] == null || friends[i].id == 0)
			{
				continue;
			}
			TableFriend.Data tbData = TableFriend.Instance.GetDataByID(friends[i].id);
			string path = UtilFunctions.GetResourcesPath("Friends");
			GameObject prefab = Resources.Load(path + tbData.playName) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("load asset fail : " + tbData.playName);
				// A missing prefab, or a missing Friend component below, stops loading early and
				// leaves IsLoaded false with later slots unspawned.
				yield break;
			}
            GameObject go = Instantiate(prefab);
			go.transform.SetParent(_transform);
			go.transform.position = _startPositions[i];
			Friend friend = go.GetComponent<Friend>();
			if (friend == null)
			{
				Debug.LogWarning("Can't find Friend component. Friend ID: " + friends[i].id);
				yield break;
			}
			friend.Init(friends[i].level, tbData);
			yield return StartCoroutine(friend.LoadStuffs());
			// A friend is added only after all its assets finish loading.
			_listFriend.Add(friend);
		}
		IsLoaded = true;
	}

	public void StartOperationFriends()
	{
		for (int i = 0; i < _listFriend.Count; i++)
		{
			_listFriend[i].StartOperation();
		}
	}

	public Friend GetClosestFriend(Vector3 pos)
	{
		Friend result = null;
		float closestDistance = 0f;
		for (int i = 0; i < _listFriend.Count; i++)
		{
			// Skips friends not in an active state, so NONE or DIE friends are never candidates;
			// returns null when there are none.
			if (!_listFriend[i].IsActiveState())
			{
				continue;
			}
			float distance = Vector3.Distance(pos, _listFriend[i].GetTransform().position);
			if (result == null)
			{
				result = _listFriend[i];
				closestDistance = distance;
			}
			else if (closestDistance > distance)
			{
				result = _listFriend[i];
				closestDistance = distance;
			}
		}
		return result;
	}
}
