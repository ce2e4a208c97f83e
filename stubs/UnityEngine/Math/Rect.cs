// Stand-in for the engine (UnityEngine): Rect, a 2D rectangle from a position and a size.
namespace UnityEngine
{
	public struct Rect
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

		/// <summary>
		/// Read-only and internal here; Unity's Rect.center is public and can also be set, which
		/// moves the rectangle.
		/// </summary>
		internal Vector2 center => new Vector2(_xMin + _width / 2f, _yMin + _height / 2f);

		internal bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
	}
}
