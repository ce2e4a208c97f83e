// Stand-in for the engine (UnityEngine): Debug, PlayerPrefs, Resources, Application, Screen, Input and the inspector attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { EngineHost.Write(LogType.Warning, message); }
		public static void LogError(object message) { EngineHost.Write(LogType.Error, message); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live in memory only and are lost with the process, while Unity writes them to
		/// persistent storage.
		/// </summary>
		private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		internal static void Clear() { _values.Clear(); }
		public static bool HasKey(string key) { return _values.ContainsKey(key); }
		public static void SetString(string key, string value) { _values[key] = value; }
		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return _values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
		}
	}

	public static class Resources
	{
		public static Object Load(string path) { return EngineHost.Asset(path); }
		public static T Load<T>(string path) where T : Object { return (T)Cast(EngineHost.Asset(path), typeof(T)); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		private static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var list = new List<Object>();
			foreach (Object o in EngineHost.AssetsIn(path))
			{
				Object c = Cast(o, systemTypeInstance);
				if (c != null)
					list.Add(c);
			}
			return list.ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }

		private static Object Cast(Object asset, Type type)
		{
			if (asset == null || type.IsInstanceOfType(asset))
				return asset;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return null;
		}
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
		public static bool isPlaying { get { return true; } }
		public static string version { get; internal set; } = "1.0";
		public static int targetFrameRate { get; set; } = -1;
		public static bool QuitRequested { get; internal set; }
		/// <summary>
		/// Only QuitRequested is set here, while a Unity player closes the application.
		/// </summary>
		public static void Quit() { QuitRequested = true; }
	}

	public enum ScreenOrientation { }

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
		public static ScreenOrientation orientation { get; set; }
		public static int sleepTimeout { get; set; }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static Rect safeArea { get { return _safeArea ?? new Rect(0f, 0f, width, height); } internal set { _safeArea = value; } }
		private static Rect? _safeArea;
		internal static void Reset()
		{
			width = 1080;
			height = 1920;
			_safeArea = null;
		}
	}

	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal static readonly List<Touch> Touches = new List<Touch>();
		internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();

		public static int touchCount { get { return Touches.Count; } }
		public static Touch GetTouch(int index) { return Touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return Down.Contains(key); }

		internal static void Reset()
		{
			Touches.Clear();
			Down.Clear();
		}
	}

	//
	// Inspector attributes: they mark fields for the engine's editor and change nothing at run time.
	//
	public abstract class PropertyAttribute : Attribute { }

	/// <summary>
	/// The arguments of Header, Space and Range are dropped here, while Unity keeps them in public
	/// readonly fields (header, height, min and max).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute
	{
		public SpaceAttribute(float height) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : PropertyAttribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
