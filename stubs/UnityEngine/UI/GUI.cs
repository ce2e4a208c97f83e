// Stand-in for the engine (UnityEngine): the immediate-mode GUI; it keeps its state and draws nothing.
using System;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = new Color(0f, 0f, 0f, 1f);
	}

	public class GUIStyle
	{
		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			fontSize = other.fontSize;
			alignment = other.alignment;
			normal.textColor = other.normal.textColor;
		}

		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public GUIStyleState normal { get; } = new GUIStyleState();
	}

	public class GUISkin : Object
	{
		public GUIStyle box { get; } = new GUIStyle();
		public GUIStyle button { get; } = new GUIStyle();
	}

	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
	}

	public class GUI
	{
		public abstract class Scope : IDisposable
		{
			private bool _disposed;

			protected abstract void CloseScope();

			public void Dispose()
			{
				if (_disposed)
				{
					return;
				}
				_disposed = true;
				CloseScope();
			}
		}

		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static int depth { get; set; }
		/// <summary>
		/// skin cannot be assigned from outside here, while Unity's GUI.skin has a public setter.
		/// </summary>
		public static GUISkin skin { get; private set; } = new GUISkin();

		public static void Reset()
		{
			color = Color.white;
			backgroundColor = Color.white;
			depth = 0;
			skin = new GUISkin();
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		// No pointer event reaches the immediate-mode GUI, so no button is ever clicked.
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return false;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}
	}
}
