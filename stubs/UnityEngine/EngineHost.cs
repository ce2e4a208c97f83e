// Stand-in for the engine (UnityEngine), host side: not an engine name. It plays the part of the engine's player
// loop and asset database for the example and the tests: it advances frames, holds assets by path, builds the
// objects a scene holds when it loads, feeds touches and keys, sets the platform and screen, and resets it all.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		private static readonly List<(Object obj, float at)> _destroy = new List<(Object, float)>();
		private static readonly List<Invocation> _invokes = new List<Invocation>();

		private class Invocation
		{
			public MonoBehaviour Target;
			public string Method;
			public float At;
			public float Repeat;
		}

		/// <summary>What Debug wrote, in order.</summary>
		public static readonly List<(LogType type, string message)> Log = new List<(LogType, string)>();
		/// <summary>Exceptions thrown inside the scripts' messages and coroutines (the engine logs them and goes on).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>Every scene loaded, in order.</summary>
		public static readonly List<string> LoadedScenes = new List<string>();
		public static bool Quiet { get; set; }

		//
		// Frames
		//
		public static void Step(float deltaTime = 1f / 60f)
		{
			Time.frameCount++;
			Time.unscaledTime += deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;

			SceneManager.ProcessPending();
			foreach (MonoBehaviour mb in Active())
				if (!mb._started)
				{
					mb._started = true;
					Messages.Send(mb, "Start", null, false);
				}
			if (Time.deltaTime > 0f)
				Call("FixedUpdate");
			Call("Update");
			RunInvokes();
			Coroutines.Resume();
			Call("LateUpdate");
			foreach (var d in _destroy.ToArray())
				if (d.at <= Time.time)
				{
					_destroy.Remove(d);
					Object.DestroyNow(d.obj);
				}
			Input.Down.Clear();
		}

		/// <summary>Runs frames for the given seconds of unscaled time.</summary>
		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0f; t < seconds; t += deltaTime)
				Step(deltaTime);
		}

		/// <summary>Runs frames until the condition holds or the frame budget is spent; says whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 6000, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Step(deltaTime);
			}
			return condition();
		}

		private static List<MonoBehaviour> Active()
		{
			_behaviours.RemoveAll(mb => mb._destroyed);
			return _behaviours.FindAll(mb => mb.isActiveAndEnabled);
		}

		private static void Call(string message)
		{
			foreach (MonoBehaviour mb in Active())
				if (mb._started && !mb._destroyed && mb.isActiveAndEnabled)
					Messages.Send(mb, message, null, false);
		}

		internal static void Track(MonoBehaviour mb) { _behaviours.Add(mb); }

		//
		// Destroy and Invoke
		//
		internal static void ScheduleDestroy(Object obj, float at) { _destroy.Add((obj, at)); }

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			_invokes.Add(new Invocation { Target = target, Method = method, At = Time.time + time, Repeat = repeat });
		}

		internal static void CancelInvokes(MonoBehaviour target, string method)
		{
			_invokes.RemoveAll(i => i.Target == (object)target && (method == null || i.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return _invokes.Exists(i => i.Target == (object)target && (method == null || i.Method == method));
		}

		private static void RunInvokes()
		{
			foreach (Invocation i in _invokes.ToArray())
			{
				if (i.At > Time.time || !_invokes.Contains(i))
					continue;
				if (i.Repeat >= 0f)
					i.At += Math.Max(i.Repeat, 0.0001f);
				else
					_invokes.Remove(i);
				if (!i.Target._destroyed && i.Target.isActiveAndEnabled)
					Messages.Send(i.Target, i.Method, null, false);
			}
		}

		//
		// Assets and scenes
		//
		/// <summary>Puts an asset into the table that Resources.Load reads.</summary>
		public static void SetAsset(string path, Object asset) { _assets[path] = asset; }

		/// <summary>Builds a prefab: objects made inside build are assets, outside every scene, and wake only as copies.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			bool outer = GameObject._creatingAsset;
			GameObject._creatingAsset = true;
			try
			{
				return build();
			}
			finally
			{
				GameObject._creatingAsset = outer;
			}
		}

		/// <summary>Builds a prefab and puts it into the asset table under path.</summary>
		public static GameObject Prefab(string path, Func<GameObject> build)
		{
			GameObject go = Prefab(build);
			SetAsset(path, go);
			return go;
		}

		internal static Object Asset(string path)
		{
			Object o;
			return _assets.TryGetValue(path, out o) ? o : null;
		}

		internal static IEnumerable<Object> AssetsIn(string folder)
		{
			string prefix = folder.TrimEnd('/') + "/";
			foreach (KeyValuePair<string, Object> pair in _assets)
				if (pair.Key.StartsWith(prefix) || pair.Key == folder)
					yield return pair.Value;
		}

		/// <summary>Says which objects a scene holds: build makes them when the scene loads.</summary>
		public static void SetScene(string name, Action build) { _scenes[name] = build; }

		/// <summary>Loads a scene at once, as the engine does with the first scene of the build.</summary>
		public static void LoadScene(string name) { SceneManager.Load(name, LoadSceneMode.Single); }

		/// <summary>Makes objects in the active scene; they wake together when build ends, as a scene's objects do.</summary>
		public static void Build(Action build) { GameObject.Deferred(build); }

		internal static void BuildScene(string name)
		{
			Action build;
			if (_scenes.TryGetValue(name, out build))
				GameObject.Deferred(build);
		}

		//
		// Input, platform, screen
		//
		public static void SetTouches(params Touch[] touches)
		{
			Input.Touches.Clear();
			Input.Touches.AddRange(touches);
		}

		public static void PressKey(KeyCode key)
		{
			Input.Down.Add(key);
		}

		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		//
		// Log
		//
		internal static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Log.Add((type, text));
			if (!Quiet)
				Console.WriteLine((type == LogType.Error ? "ERROR: " : type == LogType.Warning ? "Warning: " : "") + text);
		}

		internal static void ReportException(Exception e)
		{
			Exceptions.Add(e);
			Write(LogType.Exception, e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		//
		// Reset
		//
		/// <summary>Destroys every object and clears the engine's state (PlayerPrefs too unless kept) and the other
		/// stand-ins' (their static Reset), as a new start of the player. With the game's assembly given, its static
		/// fields start over as in a new process.</summary>
		public static void Reset(Assembly game = null, bool keepPlayerPrefs = false)
		{
			GameObject._deferred = null;
			GameObject._creatingAsset = false;
			foreach (GameObject go in GameObject.Live())
				if (go.transform.parent == null)
					Object.DestroyNow(go);
			GameObject.ClearAll();
			_behaviours.Clear();
			_assets.Clear();
			_scenes.Clear();
			_destroy.Clear();
			_invokes.Clear();
			Log.Clear();
			Exceptions.Clear();
			LoadedScenes.Clear();
			Coroutines.Reset();
			SceneManager.Reset();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.QuitRequested = false;
			Social.Active = null;
			Random.InitState(0);
			if (!keepPlayerPrefs)
				PlayerPrefs.Clear();
			foreach (Type t in typeof(EngineHost).Assembly.GetTypes())
				if (t != typeof(EngineHost))
					t.GetMethod("Reset", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null)?.Invoke(null, null);
			if (game != null)
				RestartStatics(game);
		}

		// Clears each static field and runs the type's static initializer again (the runtime runs it only once itself).
		private static unsafe void RestartStatics(Assembly game)
		{
			foreach (Type t in game.GetTypes())
			{
				if (t.ContainsGenericParameters)
					continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly)
						f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (t.TypeInitializer != null)
					((delegate*<void>)t.TypeInitializer.MethodHandle.GetFunctionPointer())();
			}
		}
	}
}
