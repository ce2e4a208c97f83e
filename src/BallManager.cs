/*
 * Keeps one BallPool per ball ID as a child object. The LoadBalls coroutine builds these pools,
 * and the other methods query them afterward. For each new ID, LoadBalls looks up TableBall, loads
 * the prefab from Resources and creates a pool. It then briefly activates the pool's first ball so
 * that ball's effect and sound coroutines can run before the ball is deactivated again. IsLoaded
 * turns true only after every ID is processed, and an early yield break leaves it false.
 * GetInactiveBall and IsRemainActiveBall read the dictionary, so an ID must be loaded first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BallManager : SingletonGameObject<BallManager>
{
	public bool IsLoaded{ get; protected set; }

	private Transform _transform;

	private Dictionary<int, BallPool> _dicPool = new Dictionary<int, BallPool>();

	private void Awake()
	{
		_transform = transform;

		_dicPool.Clear();
	}

	public void Clear()
	{
		BallPool[] arrBallPool = GetComponentsInChildren<BallPool>();

		foreach (BallPool ballPool in arrBallPool)
		{
			Destroy(ballPool.gameObject);
		}

		_dicPool.Clear();
	}

	public IEnumerator LoadBalls(int[] IDs, int mapObjectIndex = 0)
	{
		IsLoaded = false;

		for (int i = 0; i < IDs.Length; i++)
		{
			BallPool pool = null;

			// A repeated ID skips loading. If mapObjectIndex is above zero, it adds one more ball
			// to the existing pool instead.
			if (!_dicPool.ContainsKey(IDs[i]))
			{
				TableBall.Data tbData = TableBall.Instance.GetDataByID(IDs[i]);
				string path = UtilFunctions.GetResourcesPath("Balls");

				GameObject prefab = Resources.Load(path + tbData.name) as GameObject;

				if (prefab == null)
				{
					Debug.LogError("load asset fail : " + tbData.name);

					// Stops processing the remaining IDs with IsLoaded still false; pools added
					// earlier in this call stay in the dictionary.
					yield break;
				}

				GameObject goPool = new GameObject(tbData.name + "_Pool");
				goPool.transform.SetParent(_transform);

				pool = goPool.AddComponent<BallPool>();
				pool.Init(tbData, prefab);

				// The pool is empty right after Init, so this call instantiates its first ball.
				Ball ball = pool.GetInactiveBall();
				ball.SetMapObjectIndex(mapObjectIndex);

				ball.gameObject.SetActive(true);

				yield return StartCoroutine(ball.LoadEffects());
				yield return StartCoroutine(ball.LoadSounds());

				ball.gameObject.SetActive(false);

				_dicPool.Add(IDs[i], pool);
			}
			else
			{
				pool = _dicPool[IDs[i]];

				if (mapObjectIndex > 0)
				{
					Ball ball = pool.InstantiateBall();
					ball.SetMapObjectIndex(mapObjectIndex);
				}
			}

			if (pool == null)
			{
				Debug.LogError("Can't find ball pool");

				yield break;
			}
		}

		IsLoaded = true;
	}

	public Ball GetInactiveBall(int id)
	{
		if (!_dicPool.ContainsKey(id))
		{
			Debug.LogError("Not loaded ball. ball ID: " + id);

			return null;
		}

		return _dicPool[id].GetInactiveBall();
	}

	public bool IsRemainActiveBall()
	{
		foreach (KeyValuePair<int, BallPool> pair in _dicPool)
		{
			if (pair.Value.IsRemainActiveBall())
				return true;
		}

		return false;
	}
}
