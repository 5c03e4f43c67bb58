// Stand-in for the Unity engine's rendering objects (UnityEngine): renderers, meshes, materials, shaders and textures keep their values and draw nothing.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;

		private Material mvMaterial;
		private bool mvOwnMaterial;

		// A renderer without art gets a blank material.
		public Material sharedMaterial
		{
			get
			{
				if (mvMaterial == null)
					mvMaterial = new Material((Shader)null);
				return mvMaterial;
			}
			set { mvMaterial = value; mvOwnMaterial = false; }
		}

		// Like Unity: the first use makes this renderer's own copy of the shared material.
		public Material material
		{
			get
			{
				if (!mvOwnMaterial)
				{
					mvMaterial = new Material(sharedMaterial);
					mvOwnMaterial = true;
				}
				return mvMaterial;
			}
			set { mvMaterial = value; mvOwnMaterial = true; }
		}

		// The mesh's bounds placed by the transform's position and scale.
		public Bounds bounds
		{
			get
			{
				Vector3 p = transform.position;
				MeshFilter f = GetComponent<MeshFilter>();
				if (f == null || f.sharedMesh == null)
					return new Bounds(p, Vector3.zero);
				Bounds b = f.sharedMesh.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(new Vector3(p.x + b.center.x * s.x, p.y + b.center.y * s.y, p.z + b.center.z * s.z),
					new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), Mathf.Abs(b.size.z * s.z)));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
					sharedMesh = new Mesh();
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Mesh : Object
	{
		private Vector3[] mvVertices = new Vector3[0];

		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public Bounds bounds;

		// Setting the vertices recalculates the bounds, as in Unity.
		public Vector3[] vertices
		{
			get { return mvVertices; }
			set { mvVertices = value; RecalculateBounds(); }
		}

		public void RecalculateBounds()
		{
			bounds = new Bounds(mvVertices.Length > 0 ? mvVertices[0] : Vector3.zero, Vector3.zero);
			foreach (Vector3 v in mvVertices)
				bounds.Encapsulate(v);
		}

		// Each vertex gets the normalized sum of the normals of the triangles it belongs to.
		public void RecalculateNormals()
		{
			normals = new Vector3[mvVertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				Vector3 a = mvVertices[triangles[i + 1]] - mvVertices[triangles[i]];
				Vector3 b = mvVertices[triangles[i + 2]] - mvVertices[triangles[i]];
				Vector3 n = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
				for (int k = 0; k < 3; k++)
					normals[triangles[i + k]] += n;
			}
			for (int i = 0; i < normals.Length; i++)
				normals[i].Normalize();
		}
	}

	public class Shader : Object
	{
		// Every shader is found: nothing is drawn with it.
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = new Vector2(1f, 1f);

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
		}
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Texture : Object
	{
		protected int mvWidth;
		protected int mvHeight;

		public FilterMode filterMode = FilterMode.Bilinear;

		public int width { get { return mvWidth; } }
		public int height { get { return mvHeight; } }
	}

	// Pixels are kept (blank at first); row 0 is the bottom row, as in Unity.
	public class Texture2D : Texture
	{
		private Color[] mvPixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			mvWidth = width;
			mvHeight = height;
			mvPixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y)
		{
			x = Math.Max(0, Math.Min(mvWidth - 1, x));
			y = Math.Max(0, Math.Min(mvHeight - 1, y));
			return mvPixels[y * mvWidth + x];
		}

		public Color[] GetPixels(int miplevel = 0) { return (Color[])mvPixels.Clone(); }

		public void SetPixels(Color[] colors, int miplevel = 0) { Array.Copy(colors, mvPixels, Math.Min(colors.Length, mvPixels.Length)); }

		// Bilinear sample at normalized coordinates, edges clamped.
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * mvWidth - 0.5f, y = v * mvHeight - 0.5f;
			int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			return Mix(Mix(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx), Mix(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx), fy);
		}

		private static Color Mix(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		// Nothing is drawn, so the screen read is blank: the pixels stay as they are.
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		// A real PNG (8-bit RGBA) of the texture's size and pixels.
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[mvHeight * (mvWidth * 4 + 1)];
			int i = 0;
			for (int y = mvHeight - 1; y >= 0; y--)
			{
				raw[i++] = 0;
				for (int x = 0; x < mvWidth; x++)
				{
					Color c = mvPixels[y * mvWidth + x];
					raw[i++] = ToByte(c.r);
					raw[i++] = ToByte(c.g);
					raw[i++] = ToByte(c.b);
					raw[i++] = ToByte(c.a);
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
				zs.Write(raw, 0, raw.Length);

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			PutInt(header, 0, mvWidth);
			PutInt(header, 4, mvHeight);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Takes the size of a PNG; its pixels are not decoded and stay blank.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 137 || data[1] != 80)
				return false;
			mvWidth = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			mvHeight = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			mvPixels = new Color[mvWidth * mvHeight];
			return true;
		}

		private static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		private static void PutInt(byte[] b, int offset, int v)
		{
			b[offset] = (byte)(v >> 24);
			b[offset + 1] = (byte)(v >> 16);
			b[offset + 2] = (byte)(v >> 8);
			b[offset + 3] = (byte)v;
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] b = new byte[data.Length + 12];
			PutInt(b, 0, data.Length);
			for (int i = 0; i < 4; i++)
				b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			PutInt(b, data.Length + 8, (int)~crc);
			s.Write(b, 0, b.Length);
		}
	}

	// A video without data lasts 1 second of game time; "video: <name>" is reported when it starts.
	public class MovieTexture : Texture
	{
		private bool mvPlaying;
		private float mvStart;

		public float duration { get { return 1f; } }

		public bool isPlaying
		{
			get
			{
				if (mvPlaying && Time.time - mvStart >= duration)
					mvPlaying = false;
				return mvPlaying;
			}
		}

		public void Play()
		{
			if (isPlaying)
				return;
			Engine.Report("video: " + name);
			mvStart = Time.time;
			mvPlaying = true;
		}

		public void Stop()
		{
			mvPlaying = false;
		}
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}
}
