// Stand-in for the engine (UnityEngine): the base of every engine object, with Instantiate, Destroy and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int _nextId;
		private int _id = ++_nextId;
		private string _name = "";
		internal bool _destroyed;

		public virtual string name { get { return _name; } set { _name = value ?? ""; } }

		public int GetInstanceID() { return _id; }
		/// <summary>
		/// Only the short type name is printed here, while Unity prints the full name, as in "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && _destroyed); }
		public override int GetHashCode() { return _id; }

		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		//
		// Instantiate
		//
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, position, rotation); }

		private static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy._destroyed = false;
				copy._id = ++_nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			GameObject clone = source.CopyTree(map);
			foreach (GameObject go in clone.Tree())
				go._isAsset = GameObject._creatingAsset;
			clone.name = source.name + "(Clone)";
			Transform t = clone.transform;
			if (parent != null)
			{
				Vector3 lp = t.localPosition;
				Quaternion lr = t.localRotation;
				t.AttachTo(parent);
				if (position == null)
				{
					t.localPosition = lp;
					t.localRotation = lr;
				}
			}
			if (position.HasValue)
				t.position = position.Value;
			if (rotation.HasValue)
				t.rotation = rotation.Value;
			GameObject.CopyFields(map);
			clone.Register();
			return original is GameObject ? clone : (Object)map[original];
		}

		//
		// Destroy
		//
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			EngineHost.ScheduleDestroy(obj, Time.time + t);
		}

		internal static void DestroyNow(Object obj)
		{
			if (IsNull(obj))
				return;
			if (obj is GameObject go)
				go.DestroyTree();
			else if (obj is Component c)
				c.gameObject.RemoveComponent(c);
			else
				obj._destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject._keepOnLoad = true;
		}

		//
		// Find
		//
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Find(type))
				return o;
			return null;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			foreach (Object o in Find(typeof(T)))
				list.Add((T)o);
			return list.ToArray();
		}

		private static IEnumerable<Object> Find(Type type)
		{
			foreach (GameObject go in GameObject.Live())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsAssignableFrom(typeof(GameObject)))
					yield return go;
				foreach (Component c in go.ComponentList)
					if (type.IsInstanceOfType(c))
						yield return c;
			}
		}
	}
}
