// Stand-in for the engine (UnityEngine): Color32, an RGBA colour of bytes.
namespace UnityEngine
{
	public struct Color32
	{
		internal byte r;
		internal byte g;
		internal byte b;
		internal byte a;

		/// <summary>
		/// Fields and constructor are internal here; Unity's are public.
		/// </summary>
		internal Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

		private static byte ToByte(float f) => (byte)Mathf.Round(Mathf.Clamp01(f) * 255f);
	}
}
