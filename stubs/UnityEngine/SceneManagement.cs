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

		public string name { get { return _name; } }
		public bool isLoaded { get { return _name != null && SceneManager.Loaded.Contains(_name); } }
		public GameObject[] GetRootGameObjects()
		{
			string n = _name;
			return GameObject.Live().FindAll(go => go.transform.parent == null && go._sceneName == n).ToArray();
		}
		public override bool Equals(object other) { return other is Scene s && s._name == _name; }
		public override int GetHashCode() { return _name == null ? 0 : _name.GetHashCode(); }
		public static bool operator ==(Scene a, Scene b) { return a._name == b._name; }
		public static bool operator !=(Scene a, Scene b) { return a._name != b._name; }
	}

	public static class SceneManager
	{
		internal static readonly List<string> Loaded = new List<string>();
		private static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> _pending = new List<(string, LoadSceneMode, AsyncOperation)>();
		private static string _active;
		internal static string BuildingScene;

		public static Scene GetActiveScene() { return new Scene(_active); }
		public static Scene GetSceneByName(string name) { return new Scene(Loaded.Contains(name) ? name : null); }
		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded)
				return false;
			_active = scene.name;
			return true;
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { _pending.Add((sceneName, mode, new AsyncOperation())); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			_pending.Add((sceneName, mode, op));
			return op;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation();
			Unload(sceneName);
			op.Complete();
			return op;
		}
		public static AsyncOperation UnloadSceneAsync(Scene scene) { return UnloadSceneAsync(scene.name); }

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
				if (!load.op.allowSceneActivation)
				{
					load.op.progress = 0.9f;
					continue;
				}
				_pending.Remove(load);
				Load(load.name, load.mode);
				load.op.Complete();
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
				Time.timeSinceLevelLoad = 0f;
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
