// Stand-in for Unity's rendering types: Renderer, Material, Texture, Texture2D (readable pixels, PNG encoding), RenderTexture, Font, Camera. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool ownMaterial;

		// Like the engine: the first use gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
				if (sharedMaterial == null) sharedMaterial = new Material();
				ownMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}

		internal override void AfterClone() { ownMaterial = false; }
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material() { }
		public Material(Material source)
		{
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
		}

		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetTexture(string property, Texture texture) => properties[property] = texture;
		public Texture GetTexture(string property) => properties.TryGetValue(property, out object v) ? v as Texture : null;
		public void SetColor(string property, Color c) => properties[property] = c;
		public Color GetColor(string property) => properties.TryGetValue(property, out object v) && v is Color c ? c : Color.white;
		internal override Object CloneAsset() => new Material(this) { name = name + "(Clone)" };
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		int w, h;

		// A new texture is white; pixel (0, 0) is the lower left corner.
		public Texture2D(int width, int height)
		{
			w = Math.Max(1, width);
			h = Math.Max(1, height);
			pixels = new Color[w * h];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.white;
		}

		public override int width { get => w; set { } }
		public override int height { get => h; set { } }

		public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, h - 1) * w + Math.Clamp(x, 0, w - 1)];

		public void SetPixel(int x, int y, Color c)
		{
			if (x >= 0 && x < w && y >= 0 && y < h) pixels[y * w + x] = c;
		}

		// Row by row from the lower left corner.
		public void SetPixels(Color[] colors)
		{
			if (colors.Length == pixels.Length) pixels = (Color[])colors.Clone();
		}

		/// <summary>
		/// Apply does nothing here, since the pixels are only kept in memory; Unity's Apply uploads
		/// the pixel changes to the GPU.
		/// </summary>
		public void Apply() { }

		internal override Object CloneAsset()
		{
			Texture2D copy = (Texture2D)base.CloneAsset();
			copy.pixels = (Color[])pixels.Clone();
			return copy;
		}

		// Nothing is rendered: the pixels read from the screen are black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
		}

		// Reads an 8-bit RGB or RGBA PNG (as EncodeToPNG writes them); false for any other data.
		public bool LoadImage(byte[] data)
		{
			// Unity's LoadImage also decodes JPG and PNGs of other colour types and bit depths,
			// while this one returns false for them and keeps its old pixels.
			if (data == null || data.Length < 33 || data[0] != 0x89 || data[1] != (byte)'P') return false;
			int nw = 0, nh = 0, channels = 0;
			MemoryStream idat = new MemoryStream();
			for (int pos = 8; pos + 8 <= data.Length;)
			{
				int len = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				int body = pos + 8;
				if (len < 0 || body + len > data.Length) return false;
				if (type == "IHDR")
				{
					nw = (data[body] << 24) | (data[body + 1] << 16) | (data[body + 2] << 8) | data[body + 3];
					nh = (data[body + 4] << 24) | (data[body + 5] << 16) | (data[body + 6] << 8) | data[body + 7];
					channels = data[body + 9] == 6 ? 4 : data[body + 9] == 2 ? 3 : 0;
					if (data[body + 8] != 8 || data[body + 12] != 0) channels = 0;
				}
				else if (type == "IDAT") idat.Write(data, body, len);
				pos = body + len + 4;
			}
			if (channels == 0 || nw <= 0 || nh <= 0 || (long)nw * nh > 16 * 1024 * 1024) return false;
			int stride = nw * channels;
			byte[] raw = new byte[nh * (stride + 1)];
			try
			{
				idat.Position = 0;
				using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) z.ReadExactly(raw);
			}
			catch (Exception) { return false; }
			byte[] prev = new byte[stride], row = new byte[stride];
			Color[] result = new Color[nw * nh];
			for (int y = 0; y < nh; y++)
			{
				int filter = raw[y * (stride + 1)];
				for (int i = 0; i < stride; i++)
				{
					int a = i >= channels ? row[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
					int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
					int pred = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
					row[i] = (byte)(raw[y * (stride + 1) + 1 + i] + pred);
				}
				for (int x = 0; x < nw; x++)
				{
					int k = x * channels;
					result[(nh - 1 - y) * nw + x] = new Color32(row[k], row[k + 1], row[k + 2], channels == 4 ? row[k + 3] : (byte)255);
				}
				byte[] t = prev; prev = row; row = t;
			}
			w = nw;
			h = nh;
			pixels = result;
			return true;
		}

		// An RGBA PNG of the pixels: zlib data in stored (uncompressed) deflate blocks.
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[h * (1 + w * 4)];
			int k = 0;
			for (int y = h - 1; y >= 0; y--)
			{
				raw[k++] = 0;
				for (int x = 0; x < w; x++)
				{
					Color32 c = pixels[y * w + x];
					raw[k++] = c.r; raw[k++] = c.g; raw[k++] = c.b; raw[k++] = c.a;
				}
			}
			MemoryStream z = new MemoryStream();
			z.WriteByte(0x78); z.WriteByte(0x01);
			for (int pos = 0; pos < raw.Length || pos == 0; pos += 65535)
			{
				int len = Math.Min(65535, raw.Length - pos);
				z.WriteByte((byte)(pos + len >= raw.Length ? 1 : 0));
				z.WriteByte((byte)len); z.WriteByte((byte)(len >> 8));
				z.WriteByte((byte)~len); z.WriteByte((byte)(~len >> 8));
				z.Write(raw, pos, len);
				if (len == 0) break;
			}
			uint a = 1, b = 0;
			foreach (byte v in raw) { a = (a + v) % 65521; b = (b + a) % 65521; }
			WriteBE(z, (b << 16) | a);

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			MemoryStream ihdr = new MemoryStream();
			WriteBE(ihdr, (uint)w); WriteBE(ihdr, (uint)h);
			ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteBE(Stream s, uint v)
		{
			s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteBE(s, (uint)data.Length);
			byte[] head = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(head);
			s.Write(data);
			uint crc = 0xFFFFFFFF;
			foreach (byte[] part in new[] { head, data })
				foreach (byte v in part)
				{
					crc ^= v;
					for (int i = 0; i < 8; i++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
			WriteBE(s, ~crc);
		}
	}

	public class Font : Object { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public RenderTexture targetTexture;
		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

		// The first enabled camera tagged MainCamera on an active object.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineRuntime.LiveObjects())
					if (go.tag == "MainCamera" && go.activeInHierarchy)
						foreach (Component c in go.components)
							if (c is Camera cam && cam.enabled) return cam;
				return null;
			}
		}

		/// <summary>
		/// Render does nothing in this stub; Unity's Render draws the camera's view into its
		/// targetTexture or onto the screen.
		/// </summary>
		public void Render() { }

		float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		float Aspect => (float)pixelWidth / pixelHeight;

		// A plain perspective projection: screen x, y in pixels (y upwards), z = depth in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
			float sx = v.x / (z * TanHalf * Aspect), sy = v.y / (z * TanHalf);
			return new Vector3((sx + 1f) * 0.5f * pixelWidth, (sy + 1f) * 0.5f * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float x = (s.x / pixelWidth * 2f - 1f) * s.z * TanHalf * Aspect;
			float y = (s.y / pixelHeight * 2f - 1f) * s.z * TanHalf;
			return transform.position + transform.rotation * new Vector3(x, y, s.z);
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 d = new Vector3((s.x / pixelWidth * 2f - 1f) * TanHalf * Aspect, (s.y / pixelHeight * 2f - 1f) * TanHalf, 1f);
			return new Ray(transform.position, transform.rotation * d);
		}
	}
}
