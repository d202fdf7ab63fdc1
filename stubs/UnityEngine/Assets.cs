// Stand-in for the Unity engine's assets and players: textures (PNG through BigGustave) and audio,
// which keep their state only.
using BigGustave;

namespace UnityEngine.Audio { }

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		[SerializeField] internal int m_Width, m_Height;
		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	/// <summary>Pixels as RGBA bytes, bottom row first as in the engine.</summary>
	public sealed class Texture2D : Texture
	{
		byte[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); }

		void Resize(int w, int h)
		{
			m_Width = w;
			m_Height = h;
			pixels = new byte[w * h * 4];
		}

		/// <summary>The engine draws nothing here, so the pixels read back are blank (white).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = destY; y < destY + (int)source.height && y < m_Height; y++)
				for (int x = destX; x < destX + (int)source.width && x < m_Width; x++)
					for (int k = 0; k < 4; k++) pixels[(y * m_Width + x) * 4 + k] = 255;
		}

		/// <summary>
		/// Does nothing here, unlike Unity, which uploads the pixels to the graphics card.
		/// </summary>
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			PngBuilder builder = PngBuilder.Create(m_Width, m_Height, true);
			for (int y = 0; y < m_Height; y++)
				for (int x = 0; x < m_Width; x++)
				{
					int i = (y * m_Width + x) * 4;
					builder.SetPixel(new Pixel(pixels[i], pixels[i + 1], pixels[i + 2], pixels[i + 3], false), x, m_Height - 1 - y);
				}
			return builder.Save();
		}

		public bool LoadImage(byte[] data)
		{
			Png png;
			try { png = Png.Open(data); }
			catch (System.Exception) { return false; }
			Resize(png.Width, png.Height);
			for (int y = 0; y < m_Height; y++)
				for (int x = 0; x < m_Width; x++)
				{
					Pixel p = png.GetPixel(x, m_Height - 1 - y);
					int i = (y * m_Width + x) * 4;
					pixels[i] = p.R; pixels[i + 1] = p.G; pixels[i + 2] = p.B; pixels[i + 3] = p.A;
				}
			return true;
		}
	}

	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f, m_Pitch = 1f;
		[SerializeField] bool m_Mute;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		/// <summary>
		/// No sound plays and time never moves, so isPlaying stays true until Stop, unlike Unity,
		/// where it turns false when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; time = 0; }
	}
}
