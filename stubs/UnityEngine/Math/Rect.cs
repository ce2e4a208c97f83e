// Stand-in for the engine (UnityEngine): Rect, a 2D rectangle from a position and a size.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		private float _xMin;
		private float _yMin;
		private float _width;
		private float _height;

		public Rect(float x, float y, float width, float height)
		{
			_xMin = x;
			_yMin = y;
			_width = width;
			_height = height;
		}

		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
		{
		}

		public static Rect zero => new Rect(0f, 0f, 0f, 0f);

		public float x
		{
			get => _xMin;
			set => _xMin = value;
		}

		public float y
		{
			get => _yMin;
			set => _yMin = value;
		}

		public float width
		{
			get => _width;
			set => _width = value;
		}

		public float height
		{
			get => _height;
			set => _height = value;
		}

		public Vector2 position
		{
			get => new Vector2(_xMin, _yMin);
			set
			{
				_xMin = value.x;
				_yMin = value.y;
			}
		}

		public Vector2 size
		{
			get => new Vector2(_width, _height);
			set
			{
				_width = value.x;
				_height = value.y;
			}
		}

		public Vector2 center
		{
			get => new Vector2(_xMin + _width / 2f, _yMin + _height / 2f);
			set
			{
				_xMin = value.x - _width / 2f;
				_yMin = value.y - _height / 2f;
			}
		}

		public Vector2 min
		{
			get => new Vector2(xMin, yMin);
			set
			{
				xMin = value.x;
				yMin = value.y;
			}
		}

		public Vector2 max
		{
			get => new Vector2(xMax, yMax);
			set
			{
				xMax = value.x;
				yMax = value.y;
			}
		}

		public float xMin
		{
			get => _xMin;
			set
			{
				float oldXMax = xMax;
				_xMin = value;
				_width = oldXMax - _xMin;
			}
		}

		public float yMin
		{
			get => _yMin;
			set
			{
				float oldYMax = yMax;
				_yMin = value;
				_height = oldYMax - _yMin;
			}
		}

		public float xMax
		{
			get => _width + _xMin;
			set => _width = value - _xMin;
		}

		public float yMax
		{
			get => _height + _yMin;
			set => _height = value - _yMin;
		}

		public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		public bool Contains(Vector3 point) => Contains(new Vector2(point.x, point.y));

		public static bool operator ==(Rect a, Rect b) => a.Equals(b);
		public static bool operator !=(Rect a, Rect b) => !a.Equals(b);

		public bool Equals(Rect other) => _xMin == other._xMin && _yMin == other._yMin && _width == other._width && _height == other._height;
		public override bool Equals(object other) => other is Rect r && Equals(r);
		public override int GetHashCode() => HashCode.Combine(_xMin, _yMin, _width, _height);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _xMin, _yMin, _width, _height);
	}
}
