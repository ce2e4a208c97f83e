// Stand-in for the engine (UnityEngine.UI): graphics that hold their colour, sprite, texture and text; nothing is drawn.
namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		/// <summary>
		/// The alpha is dropped, whereas Unity's CanvasRenderer keeps it and returns it from
		/// GetAlpha.
		/// </summary>
		public void SetAlpha(float alpha)
		{
		}
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		private Color _color = Color.white;

		public virtual Color color
		{
			get { return _color; }
			set { _color = value; }
		}

		public RectTransform rectTransform
		{
			get
			{
				RectTransform rt = transform as RectTransform;
				return rt != null ? rt : gameObject.AddComponent<RectTransform>();
			}
		}

		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer cr = GetComponent<CanvasRenderer>();
				return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>();
			}
		}
	}

	public class Image : Graphic
	{
		private float _fillAmount = 1f;

		public Sprite sprite { get; set; }

		public float fillAmount
		{
			get { return _fillAmount; }
			set { _fillAmount = Mathf.Clamp01(value); }
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public class Text : Graphic
	{
		private string _text = string.Empty;

		public virtual string text
		{
			get { return _text; }
			set { _text = value ?? string.Empty; }
		}
	}
}
