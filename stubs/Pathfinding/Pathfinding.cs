// Stand-in for the A* pathfinding package (Pathfinding): every path runs straight from start to end.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	public enum PathLog
	{
		None
	}

	public class Path
	{
		public List<Vector3> vectorPath = new List<Vector3>();
		public bool error;

		/// <summary>
		/// Ends at once here; in the package it waits until the path has been calculated.
		/// </summary>
		public IEnumerator WaitForPath()
		{
			yield break;
		}
	}

	public class Seeker : MonoBehaviour
	{
		public Path StartPath(Vector3 start, Vector3 end)
		{
			Path path = new Path();
			path.vectorPath.Add(start);
			path.vectorPath.Add(end);
			return path;
		}
	}
}

public class AstarPath : MonoBehaviour
{
	public static AstarPath active;

	public Pathfinding.PathLog logPathResults;
	public readonly List<Bounds> graphUpdates = new List<Bounds>();

	private void Awake()
	{
		active = this;
	}

	private void OnDestroy()
	{
		if (active == this)
			active = null;
	}

	public void Scan()
	{
		graphUpdates.Clear();
	}

	public void UpdateGraphs(Bounds bounds)
	{
		graphUpdates.Add(bounds);
	}
}
