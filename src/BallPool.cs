/*
 * Holds balls cloned from one prefab under this object and hands out inactive ones for reuse,
 * creating a new ball when none is free. A ball counts as free purely by its GameObject's
 * activeSelf flag, so callers activate a ball to take it and deactivate it to return it. Init must
 * run before InstantiateBall, since it supplies the prefab and table data.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallPool : MonoBehaviour
{
	private Transform _transform;

	private GameObject _prefab = null;

	private TableBall.Data _tbBall = null;

	private List<Ball> _listBall = new List<Ball>();

	private void Awake()
	{
		_transform = transform;
	}

	public void Init(TableBall.Data tbBall, GameObject prefab)
	{
		_tbBall = tbBall;
		_prefab = prefab;

		_listBall.Clear();
	}

	public Ball InstantiateBall()
	{
		if (_prefab == null)
		{
			Debug.LogError("No ball prefab. ball ID: " + _tbBall.id);

			return null;
		}

		GameObject goBall = (GameObject)GameObject.Instantiate(_prefab);
		goBall.transform.SetParent(_transform);

		Ball ball = goBall.GetComponent<Ball>();

		if (ball == null)
		{
			Debug.LogError("Can't find ball component. ball ID: " + _tbBall.id);

			return null;
		}

		ball.Init(_tbBall);
		// New balls start inactive, so GetInactiveBall treats them as free.
		goBall.SetActive(false);

		_listBall.Add(ball);

		return ball;
	}

	public bool IsRemainActiveBall()
	{
		for (int i = 0; i < _listBall.Count; i++)
		{
			if (_listBall[i].gameObject.activeSelf)
				return true;
		}

		return false;
	}

	public Ball GetInactiveBall()
	{
		for (int i = 0; i < _listBall.Count; i++)
		{
			if (_listBall[i].gameObject.activeSelf == false)
				return _listBall[i];
		}

		return InstantiateBall();
	}
}
