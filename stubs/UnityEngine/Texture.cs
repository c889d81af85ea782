// Stand-in for UnityEngine.Texture, Texture2D and WebCamTexture: pixels decoded with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
		PVRTC_RGB2 = 30,
		PVRTC_RGBA2 = 31,
		PVRTC_RGB4 = 32,
		PVRTC_RGBA4 = 33,
		ETC_RGB4 = 34
	}

	public enum TextureWrapMode
	{
		Repeat,
		Clamp
	}

	public enum FilterMode
	{
		Point,
		Bilinear,
		Trilinear
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; }
	}

	public sealed class WebCamTexture : Texture
	{
	}

	public sealed class Texture2D : Texture
	{
		int m_width;
		int m_height;
		Color[] m_pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			name = "";
			filterMode = FilterMode.Bilinear;
			Allocate(width, height);
		}

		public TextureFormat format { get; private set; }
		internal int loadCount { get; private set; }
		public override int width { get { return m_width; } set { } }
		public override int height { get { return m_height; } set { } }

		void Allocate(int width, int height)
		{
			m_width = width;
			m_height = height;
			m_pixels = new Color[width * height];
			for (int i = 0; i < m_pixels.Length; i++)
				m_pixels[i] = Color.white;
		}

		public bool LoadImage(byte[] data)
		{
			try
			{
				using (MemoryStream ms = new MemoryStream(data))
				using (Bitmap src = new Bitmap(ms))
				using (Bitmap bmp = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb))
				{
					using (Graphics g = Graphics.FromImage(bmp))
						g.DrawImage(src, 0, 0, src.Width, src.Height);
					BitmapData bd = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
					byte[] raw = new byte[bd.Stride * bd.Height];
					Marshal.Copy(bd.Scan0, raw, 0, raw.Length);
					bmp.UnlockBits(bd);
					// The format property keeps its constructor value here, whereas Unity may
					// change the texture's format to match the loaded image.
					m_width = bmp.Width;
					m_height = bmp.Height;
					loadCount++;
					m_pixels = new Color[m_width * m_height];
					for (int y = 0; y < m_height; y++)
					{
						int row = y * bd.Stride;
						int dst = (m_height - 1 - y) * m_width;
						for (int x = 0; x < m_width; x++)
						{
							int o = row + x * 4;
							m_pixels[dst + x] = new Color(raw[o + 2] / 255f, raw[o + 1] / 255f, raw[o] / 255f, raw[o + 3] / 255f);
						}
					}
				}
				return true;
			}
			catch (Exception)
			{
				Allocate(8, 8);
				for (int i = 0; i < m_pixels.Length; i++)
					m_pixels[i] = new Color(1f, 0f, 1f, 1f);
				return false;
			}
		}

		public Color GetPixel(int x, int y)
		{
			if (m_width == 0 || m_height == 0)
				return Color.white;
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % m_width) + m_width) % m_width;
				y = ((y % m_height) + m_height) % m_height;
			}
			else
			{
				x = Math.Max(0, Math.Min(m_width - 1, x));
				y = Math.Max(0, Math.Min(m_height - 1, y));
			}
			return m_pixels[y * m_width + x];
		}

		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * m_width - 0.5f;
			float fy = v * m_height - 0.5f;
			int x0 = (int)Math.Floor(fx);
			int y0 = (int)Math.Floor(fy);
			float tx = fx - x0;
			float ty = fy - y0;
			Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.Lerp(a, b, ty);
		}

		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		/// <summary>
		/// Both flags are ignored and the pixels stay readable, whereas Unity's Apply uploads
		/// changes to the GPU and makeNoLongerReadable frees the CPU copy.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}
	}
}
