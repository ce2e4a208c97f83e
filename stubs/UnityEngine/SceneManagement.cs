// Stand-in for the engine (UnityEngine.SceneManagement): scenes are built by the host when they load.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		private readonly string _name;
		internal Scene(string name) { _name = name; }

		internal string name { get { return _name; } }
		public bool isLoaded { get { return _name != null && SceneManager.Loaded.Contains(_name); } }
		internal GameObject[] GetRootGameObjects()
		{
			string n = _name;
			return GameObject.Live().FindAll(go => go.transform.parent == null && go._sceneName == n).ToArray();
		}
	}

	public static class SceneManager
	{
		internal static readonly List<string> Loaded = new List<string>();
		private static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> _pending = new List<(string, LoadSceneMode, AsyncOperation)>();
		private static string _active;
		internal static string BuildingScene;

		internal static Scene GetActiveScene() { return new Scene(_active); }
		public static Scene GetSceneByName(string name) { return new Scene(Loaded.Contains(name) ? name : null); }
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
				return false;
			_active = scene.name;
			return true;
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode) { _pending.Add((sceneName, mode, new AsyncOperation())); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			_pending.Add((sceneName, mode, op));
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			// Here the scene is unloaded at once and the operation is done on return, whereas
			// Unity unloads over later frames and the operation finishes then.
			Unload(sceneName);
			op.isDone = true;
			return op;
		}

		private static void Unload(string sceneName)
		{
			if (!Loaded.Remove(sceneName))
				return;
			foreach (GameObject go in new Scene(sceneName).GetRootGameObjects())
				Object.DestroyNow(go);
			if (_active == sceneName)
				_active = Loaded.Count > 0 ? Loaded[0] : null;
		}

		// Runs the loads asked for since the last frame; called by the host at the start of each frame.
		internal static void ProcessPending()
		{
			foreach (var load in _pending.ToArray())
			{
				_pending.Remove(load);
				Load(load.name, load.mode);
				load.op.isDone = true;
			}
		}

		internal static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in GameObject.Live())
					if (go.transform.parent == null && !go._keepOnLoad)
						Object.DestroyNow(go);
				Loaded.Clear();
			}
			Loaded.Remove(name);
			Loaded.Add(name);
			if (mode == LoadSceneMode.Single || _active == null)
				_active = name;
			EngineHost.LoadedScenes.Add(name);
			string outer = BuildingScene;
			BuildingScene = name;
			try
			{
				EngineHost.BuildScene(name);
			}
			finally
			{
				BuildingScene = outer;
			}
		}

		internal static void Reset()
		{
			Loaded.Clear();
			_pending.Clear();
			_active = null;
			BuildingScene = null;
		}
	}
}
