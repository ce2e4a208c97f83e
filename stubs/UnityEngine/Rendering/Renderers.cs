// Stand-in for the engine (UnityEngine): materials and renderers that hold their values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		internal Material()
		{
			_colors["_Color"] = Color.white;
		}

		internal Material(Material source)
		{
			name = source.name;
			_floats = new Dictionary<string, float>(source._floats);
			_colors = new Dictionary<string, Color>(source._colors);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		/// <summary>
		/// Only "_Color" and names already given a value are found here, while Unity checks the
		/// properties of the material's shader.
		/// </summary>
		public bool HasProperty(string name)
		{
			return _floats.ContainsKey(name) || _colors.ContainsKey(name);
		}

		public float GetFloat(string name)
		{
			float value;
			return _floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetFloat(string name, float value)
		{
			_floats[name] = value;
		}

		private Color GetColor(string name)
		{
			Color value;
			return _colors.TryGetValue(name, out value) ? value : new Color(0f, 0f, 0f, 0f);
		}

		private void SetColor(string name, Color value)
		{
			_colors[name] = value;
		}
	}

	public class Renderer : Component
	{
		private Material _material;
		[System.NonSerialized]
		private Renderer _materialOwner;

		public bool enabled { get; set; } = true;

		// Like the engine, the first read gives this renderer its own copy (a copied renderer does not share it).
		public Material material
		{
			get
			{
				if (_material == null || _materialOwner != this)
				{
					_material = _material == null ? new Material() : new Material(_material);
					_materialOwner = this;
				}
				return _material;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;

		public void Clear()
		{
		}
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] _positions = new Vector3[2];

		public int positionCount
		{
			get { return _positions.Length; }
			set { System.Array.Resize(ref _positions, System.Math.Max(0, value)); }
		}

		public void SetPositions(Vector3[] positions)
		{
			System.Array.Copy(positions, _positions, System.Math.Min(positions.Length, _positions.Length));
		}
	}
}
