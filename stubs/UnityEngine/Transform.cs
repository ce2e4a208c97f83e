// Stand-in for the engine (UnityEngine): Transform, the hierarchy and its world and local position, rotation, scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only World is defined; Unity also has Self.
	/// </summary>
	public enum Space { World = 0 }

	public class Transform : Component, IEnumerable
	{
		private Transform _parent;
		private readonly List<Transform> _children = new List<Transform>();
		private Vector3 _localPosition = Vector3.zero;
		private Quaternion _localRotation = Quaternion.identity;
		private Vector3 _localScale = Vector3.one;

		internal List<Transform> Children() { return new List<Transform>(_children); }

		internal void CopyLocal(Transform other)
		{
			_localPosition = other._localPosition;
			_localRotation = other._localRotation;
			_localScale = other._localScale;
		}

		// A Transform subtype (RectTransform) added to the object takes this one's place.
		internal void ReplaceBy(Transform t)
		{
			t.Attach(gameObject);
			t.CopyLocal(this);
			t._parent = _parent;
			if (_parent != null)
				_parent._children[_parent._children.IndexOf(this)] = t;
			foreach (Transform child in _children)
			{
				child._parent = t;
				t._children.Add(child);
			}
			_children.Clear();
			_parent = null;
		}

		internal void AttachTo(Transform parent, bool keepWorld = true)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			Vector3 s = lossyScale;
			Detach();
			_parent = parent;
			if (parent != null)
				parent._children.Add(this);
			if (keepWorld)
			{
				rotation = r;
				position = p;
				Vector3 ps = parent != null ? parent.lossyScale : Vector3.one;
				_localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}

		internal void Detach()
		{
			if (_parent != null)
				_parent._children.Remove(this);
			_parent = null;
		}

		private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		private static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		//
		// Hierarchy
		//
		internal Transform parent { get { return _parent; } }
		public void SetParent(Transform parent) { SetParent(parent, true); }
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == (object)_parent)
				return;
			GameObject.ChangeActive(gameObject, () => AttachTo(parent, worldPositionStays));
			if (parent != null && gameObject._registered != parent.gameObject._registered)
				gameObject.Register();
		}
		internal Transform root
		{
			get
			{
				Transform t = this;
				while (t._parent != null)
					t = t._parent;
				return t;
			}
		}
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }
		public IEnumerator GetEnumerator() { return Children().GetEnumerator(); }
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in t._children)
					if (child.gameObject.name == part)
					{
						found = child;
						break;
					}
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}

		//
		// Local and world values
		//
		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 lossyScale { get { return _parent == null ? _localScale : Mul(_parent.lossyScale, _localScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = _localPosition + _localRotation * Mul(_localScale, p);
			return _parent == null ? inParent : _parent.TransformPoint(inParent);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
			return new Vector3(Div(v.x, _localScale.x), Div(v.y, _localScale.y), Div(v.z, _localScale.z));
		}

		//
		// Moves
		//
		public void Translate(Vector3 translation) { position += rotation * translation; }
		/// <summary>
		/// relativeTo is ignored and the move is always in world space; Unity's Space.Self would
		/// move along the transform's own axes, as the one-argument Translate here does.
		/// </summary>
		public void Translate(Vector3 translation, Space relativeTo) { position += translation; }

		public void Rotate(Vector3 eulers) { localRotation = _localRotation * Quaternion.Euler(eulers); }
		public void Rotate(Vector3 axis, float angle) { localRotation = _localRotation * Quaternion.AngleAxis(angle, axis); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}
}
