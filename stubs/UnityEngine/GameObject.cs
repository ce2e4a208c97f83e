// Stand-in for the engine (UnityEngine): GameObject, its components, activation and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		private static readonly List<GameObject> _live = new List<GameObject>();
		internal static bool _creatingAsset;
		internal static List<GameObject> _deferred;

		private readonly List<Component> _components = new List<Component>();
		private Transform _transform;
		private bool _activeSelf = true;
		internal bool _isAsset;
		internal bool _registered;
		internal bool _pendingWake;
		internal bool _keepOnLoad;
		internal string _sceneName;

		/// <summary>
		/// Any string is kept here, unlike Unity, where tag is a property that throws when it is
		/// set to a tag that is not defined.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			_isAsset = _creatingAsset;
			_transform = new Transform();
			_transform.Attach(this);
			_components.Add(_transform);
			if (!_isAsset)
				Register();
		}

		internal static List<GameObject> Live() { return new List<GameObject>(_live); }
		internal static void ClearAll() { _live.Clear(); }
		internal List<Component> ComponentList { get { return _components; } }

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!_activeSelf || _destroyed)
					return false;
				Transform p = _transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (value == _activeSelf)
				return;
			ChangeActive(this, () => _activeSelf = value);
		}

		// Runs a change of the hierarchy and then the activation messages of whatever it switched on or off.
		internal static void ChangeActive(GameObject root, Action change)
		{
			var before = new Dictionary<GameObject, bool>();
			foreach (GameObject go in root.Tree())
				before[go] = go.activeInHierarchy;
			change();
			if (!root._registered)
				return;
			foreach (GameObject go in root.Tree())
			{
				if (go._pendingWake)
					continue;
				bool now = go.activeInHierarchy;
				if (now && !before[go])
					go.Activated();
				else if (!now && before[go])
					go.Deactivated();
			}
		}

		// Objects made inside the action wake together when it ends, as a scene's objects do when it loads.
		internal static void Deferred(Action build)
		{
			List<GameObject> outer = _deferred;
			_deferred = new List<GameObject>();
			List<GameObject> made = _deferred;
			try
			{
				build();
			}
			finally
			{
				_deferred = outer;
				foreach (GameObject go in made)
					go._pendingWake = false;
				if (outer != null)
					outer.AddRange(made);
				else
					foreach (GameObject go in made)
						if (!go._destroyed && go.activeInHierarchy)
							go.Activated();
			}
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return this;
			foreach (Transform child in _transform.Children())
				foreach (GameObject go in child.gameObject.Tree())
					yield return go;
		}

		private void Activated()
		{
			foreach (Component c in new List<Component>(_components))
				if (c is Behaviour b)
					b.OnActivated();
		}

		private void Deactivated()
		{
			foreach (Component c in new List<Component>(_components))
				if (c is Behaviour b)
					b.OnDeactivated();
		}

		// Puts an object made by a copy or in the host's scene build into the scene, then wakes it.
		internal void Register()
		{
			if (_isAsset)
				return;
			foreach (GameObject go in Tree())
			{
				if (go._registered)
					continue;
				go._registered = true;
				go._isAsset = false;
				go._sceneName = go._sceneName ?? SceneManager.BuildingScene ?? SceneManager.GetActiveScene().name;
				_live.Add(go);
				if (_deferred != null)
				{
					go._pendingWake = true;
					_deferred.Add(go);
				}
			}
			if (_deferred != null)
				return;
			foreach (GameObject go in Tree())
				if (go.activeInHierarchy)
					go.Activated();
		}

		//
		// Components
		//
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		/// <summary>
		/// Components named by a RequireComponent attribute are not added here, unlike Unity, whose
		/// AddComponent also adds them.
		/// </summary>
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is Transform t)
			{
				_transform.ReplaceBy(t);
				_components[_components.IndexOf(_transform)] = t;
				_transform = t;
				return t;
			}
			c.Attach(this);
			FillSerialized(c, 0);
			_components.Add(c);
			if (_registered && !_pendingWake && activeInHierarchy && c is Behaviour b)
				b.OnActivated();
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is Behaviour b && activeInHierarchy)
				b.OnDeactivated();
			if (c is MonoBehaviour mb)
				mb.Destroyed();
			_components.Remove(c);
			c._destroyed = true;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		internal Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}
		public T GetComponentInChildren<T>()
		{
			List<T> l = Collect<T>(true, false, false);
			return l.Count > 0 ? l[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive, false).ToArray(); }
		internal T GetComponentInParent<T>()
		{
			List<T> l = Collect<T>(false, false, true);
			return l.Count > 0 ? l[0] : default(T);
		}

		private List<T> Collect<T>(bool children, bool includeInactive, bool parents)
		{
			var list = new List<T>();
			foreach (Component c in Collect(typeof(T), children, includeInactive, parents))
				list.Add((T)(object)c);
			return list;
		}

		private List<Component> Collect(Type type, bool children, bool includeInactive, bool parents)
		{
			var list = new List<Component>();
			var objects = new List<GameObject>();
			if (children)
				objects.AddRange(Tree());
			else if (parents)
				for (Transform t = _transform; t != null; t = t.parent)
					objects.Add(t.gameObject);
			else
				objects.Add(this);
			foreach (GameObject go in objects)
			{
				if (go != this && !includeInactive && !go.activeInHierarchy)
					continue;
				foreach (Component c in go._components)
					if (type.IsInstanceOfType(c))
						list.Add(c);
			}
			return list;
		}

		//
		// Messages
		//
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in new List<Component>(_components))
				if (c is MonoBehaviour mb && !mb._destroyed)
					received |= Messages.Send(mb, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		internal void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in new List<GameObject>(Tree()))
				if (go == this || go.activeInHierarchy)
					foreach (Component c in new List<Component>(go._components))
						if (c is MonoBehaviour mb && !mb._destroyed)
							received |= Messages.Send(mb, methodName, parameter, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		//
		// Find
		//
		public static GameObject Find(string name)
		{
			foreach (GameObject go in _live)
			{
				if (!go.activeInHierarchy)
					continue;
				if (name.Contains("/"))
				{
					string path = name.TrimStart('/');
					if (go.transform.parent == null && path.StartsWith(go.name + "/"))
					{
						Transform t = go.transform.Find(path.Substring(go.name.Length + 1));
						if (t != null && t.gameObject.activeInHierarchy)
							return t.gameObject;
					}
				}
				else if (go.name == name)
					return go;
			}
			return null;
		}

		//
		// Copy and destruction
		//
		internal GameObject CopyTree(Dictionary<object, object> map)
		{
			bool asset = _creatingAsset;
			_creatingAsset = true;
			var copy = new GameObject(name);
			_creatingAsset = asset;
			copy.tag = tag;
			copy._activeSelf = _activeSelf;
			map[this] = copy;
			map[_transform] = copy._transform;
			copy._transform.CopyLocal(_transform);
			foreach (Component c in _components)
			{
				if (c is Transform)
				{
					if (c.GetType() != typeof(Transform))
					{
						var t = (Transform)Activator.CreateInstance(c.GetType(), true);
						copy._transform.ReplaceBy(t);
						copy._components[0] = t;
						copy._transform = t;
						map[_transform] = t;
					}
					continue;
				}
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.Attach(copy);
				copy._components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in _transform.Children())
				child.gameObject.CopyTree(map).transform.AttachTo(copy._transform, false);
			return copy;
		}

		// Copies the serialized fields of each copied component, references inside the tree pointing at the copies.
		internal static void CopyFields(Dictionary<object, object> map)
		{
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (!(pair.Key is Component) || pair.Key is Transform && pair.Key.GetType() == typeof(Transform))
					continue;
				for (Type t = pair.Key.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serialized(f))
							f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map, 0));
			}
		}

		// As the engine's serializer does, a serialized string, array, list or serializable class is never null.
		private static void FillSerialized(object target, int depth)
		{
			if (depth > 7)
				return;
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Serialized(f))
						continue;
					Type ft = f.FieldType;
					object value = f.GetValue(target);
					if (value != null)
					{
						if (ft.IsValueType && !ft.IsPrimitive && !ft.IsEnum && ft.IsSerializable || ft.IsClass && ft.IsSerializable && !(value is string) && !(value is Object) && !ft.IsGenericType && !ft.IsArray)
						{
							FillSerialized(value, depth + 1);
							if (ft.IsValueType)
								f.SetValue(target, value);
						}
						continue;
					}
					if (ft == typeof(string))
						value = "";
					else if (ft.IsArray)
						value = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						value = Activator.CreateInstance(ft);
					else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						value = Activator.CreateInstance(ft);
						FillSerialized(value, depth + 1);
					}
					if (value != null)
						f.SetValue(target, value);
				}
		}

		private static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType))
				return false;
			if (f.DeclaringType.Assembly == typeof(GameObject).Assembly)
				return true;
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType);
		}

		/// <summary>
		/// A list or array whose elements are themselves lists or arrays passes this check, unlike
		/// Unity, whose serializer does not store such nested collections.
		/// </summary>
		private static bool SerializableType(Type t)
		{
			if (t.IsArray)
				return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return SerializableType(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && !t.IsGenericType || t.IsClass && t.IsSerializable && !t.IsGenericType;
		}

		private static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null || depth > 8)
				return value;
			object mapped;
			if (map.TryGetValue(value, out mapped))
				return mapped;
			Type type = value.GetType();
			if (value is Object || type.IsPrimitive || type.IsEnum || value is string)
				return value;
			if (value is Delegate call)
				return call.Target != null && map.TryGetValue(call.Target, out mapped) ? Delegate.CreateDelegate(type, mapped, call.Method) : value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (object o in (IList)value)
					list.Add(CopyValue(o, map, depth + 1));
				return list;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var dict = (IDictionary)Activator.CreateInstance(type);
				map[value] = dict;
				foreach (DictionaryEntry e in (IDictionary)value)
					dict[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
				return dict;
			}
			bool own = type.Assembly == typeof(GameObject).Assembly;
			if (!type.IsValueType && (type.IsSerializable || own) && (own || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				// Recording the copy before its fields keeps a shared or cyclic reference pointing
				// at a single copy, unlike Unity, where a plain serializable class is stored
				// inline and each reference gets its own copy.
				map[value] = copy;
				// Every field of a nested object is copied, including private and NonSerialized
				// ones, unlike Unity's Instantiate, which carries over only serialized fields.
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}

		internal void DestroyTree()
		{
			if (_destroyed)
				return;
			if (_registered && activeInHierarchy)
				foreach (GameObject go in new List<GameObject>(Tree()))
					if (go.activeInHierarchy)
						go.Deactivated();
			foreach (GameObject go in new List<GameObject>(Tree()))
			{
				foreach (Component c in go._components)
					if (c is MonoBehaviour mb)
						mb.Destroyed();
			}
			_transform.Detach();
			foreach (GameObject go in new List<GameObject>(Tree()))
			{
				foreach (Component c in go._components)
					c._destroyed = true;
				go._destroyed = true;
				_live.Remove(go);
			}
		}
	}
}
