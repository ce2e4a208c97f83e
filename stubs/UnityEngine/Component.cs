// Stand-in for the engine (UnityEngine): Component, Behaviour and MonoBehaviour with the engine's lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		private GameObject _gameObject;

		internal void Attach(GameObject go) { _gameObject = go; }

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
		/// <summary>
		/// Compares the strings only, without the check Unity makes that the tag is defined.
		/// </summary>
		public bool CompareTag(string t) { return _gameObject.tag == t; }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(false); }

		public void SendMessage(string methodName) { _gameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { _gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { _gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { _gameObject.BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { _gameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (gameObject != null && gameObject._registered && gameObject.activeInHierarchy)
					EnabledChanged(value);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }

		internal virtual void OnActivated() { }
		internal virtual void OnDeactivated() { }
		internal virtual void EnabledChanged(bool value) { }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;

		internal override void OnActivated()
		{
			if (!_awoken)
			{
				_awoken = true;
				EngineHost.Track(this);
				Messages.Send(this, "Awake", null, false);
				if (_destroyed || !gameObject.activeInHierarchy)
					return;
			}
			if (enabled)
				Messages.Send(this, "OnEnable", null, false);
		}

		internal override void OnDeactivated()
		{
			if (enabled && _awoken)
				Messages.Send(this, "OnDisable", null, false);
			Coroutines.StopAll(this);
		}

		internal override void EnabledChanged(bool value)
		{
			if (_awoken)
				Messages.Send(this, value ? "OnEnable" : "OnDisable", null, false);
		}

		internal void Destroyed()
		{
			Coroutines.StopAll(this);
			EngineHost.CancelInvokes(this, null);
			if (_awoken && !_destroyed)
				Messages.Send(this, "OnDestroy", null, false);
		}

		//
		// Coroutines
		//
		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName, value != null ? 1 : 0);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 1 ? new object[] { value } : null;
			return StartCoroutine((IEnumerator)m.Invoke(this, args), methodName);
		}

		private Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.Routine == routine); }
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.MethodName == methodName); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }

		//
		// Invoke
		//
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
	}

	// Finds and calls the engine's message methods by name at any access level; the most derived one wins.
	internal static class Messages
	{
		private static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int args)
		{
			var key = (type, name, args);
			MethodInfo found;
			if (_cache.TryGetValue(key, out found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				MethodInfo fallback = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					int n = m.GetParameters().Length;
					if (n == args)
						found = m;
					else if (n <= 1 && fallback == null)
						fallback = m;
				}
				found = found ?? fallback;
			}
			_cache[key] = found;
			return found;
		}

		internal static bool Send(MonoBehaviour target, string name, object arg, bool withArg)
		{
			MethodInfo m = Find(target.GetType(), name, withArg && arg != null ? 1 : 0);
			if (m == null)
				return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			Call(target, m, args);
			return true;
		}

		internal static object Call(MonoBehaviour target, MethodInfo m, object[] args)
		{
			object result = null;
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				EngineHost.ReportException(e.InnerException);
				return null;
			}
			// Any message that returns an IEnumerator runs as a coroutine here, Update included.
			// Unity runs only some messages that way, Start among them, and reports a script error
			// for an Update written as a coroutine.
			if (result is IEnumerator routine && !target._destroyed && target.gameObject.activeInHierarchy)
				Coroutines.Start(target, routine, null);
			return result;
		}
	}
}
