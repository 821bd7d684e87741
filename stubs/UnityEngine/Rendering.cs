// Stand-in for the Unity engine (UnityEngine): textures, sprites, cameras, lights, renderers, meshes, canvases, particles. Values only, nothing is drawn. Not Unity's code; written from this project's calls.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5,
	}

	public enum FilterMode
	{
		Bilinear = 1,
		Trilinear = 2,
	}

	public class Texture : Object
	{
		internal int m_width;
		internal int m_height;

		internal Texture()
		{
		}

		public virtual int width { get { return m_width; } }
		public virtual int height { get { return m_height; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public sealed class Texture2D : Texture
	{
		Color[] m_pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = Math.Max(0, width);
			m_height = Math.Max(0, height);
			m_pixels = new Color[m_width * m_height];
		}

		internal static Texture2D Blank(string name)
		{
			Texture2D t = new Texture2D(4, 4);
			t.name = name;
			return t;
		}

		public Color[] GetPixels()
		{
			return (Color[])m_pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			if (colors == null) throw new ArgumentNullException("colors");
			Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length));
		}

		/// <summary>
		/// Unity uploads the pixels to the GPU here. In this stub nothing is drawn, so the call
		/// does nothing.
		/// </summary>
		public void Apply()
		{
		}

		public bool Resize(int width, int height)
		{
			m_width = Math.Max(0, width);
			m_height = Math.Max(0, height);
			m_pixels = new Color[m_width * m_height];
			return true;
		}

		// a screenshot: the screen is blank, so the pixels are cleared
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			ReadPixels(source, destX, destY);
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int px = destX + x, py = destY + y;
					if (px >= 0 && py >= 0 && px < m_width && py < m_height) m_pixels[py * m_width + px] = new Color(0f, 0f, 0f, 1f);
				}
		}

		// not a real JPEG: start and end markers around the size
		public byte[] EncodeToJPG()
		{
			byte[] b = new byte[12];
			b[0] = 0xFF; b[1] = 0xD8;
			BitConverter.GetBytes(m_width).CopyTo(b, 2);
			BitConverter.GetBytes(m_height).CopyTo(b, 6);
			b[10] = 0xFF; b[11] = 0xD9;
			return b;
		}

		// images are not decoded: the texture keeps its size
		public bool LoadImage(byte[] data)
		{
			// This stub gives true for any data, even empty or unreadable data. Unity returns
			// false when it cannot decode the image.
			return true;
		}
	}

	public sealed class Sprite : Object
	{
		Texture2D m_texture;
		Rect m_rect;

		Sprite()
		{
		}

		public Texture2D texture { get { return m_texture; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			// The pivot argument is dropped here, while Unity's sprite keeps it and reports it
			// through Sprite.pivot.
			Sprite s = new Sprite();
			s.m_texture = texture;
			s.m_rect = rect;
			return s;
		}

		internal static Sprite Blank(string name)
		{
			Texture2D t = Texture2D.Blank(name);
			Sprite s = Create(t, new Rect(0f, 0f, t.width, t.height), new Vector2(0.5f, 0.5f));
			s.name = name;
			return s;
		}
	}

	public sealed class Camera : Behaviour
	{
		// the first enabled camera on an active scene object
		public static Camera main
		{
			get
			{
				// Unity also requires the camera to be tagged MainCamera. This stub ignores tags
				// and takes any enabled camera.
				foreach (Object o in Engine.SceneObjects(typeof(Camera)))
					if (((Camera)o).m_enabled) return (Camera)o;
				return null;
			}
		}
	}

	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
	}

	public sealed class GUITexture : Behaviour
	{
	}

	public class Renderer : Component
	{
		Material m_material;

		public bool enabled { get; set; } = true;

		public Material material
		{
			get
			{
				if (m_material == null) m_material = new Material();
				return m_material;
			}
			set { m_material = value; }
		}

		public int sortingOrder { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Material : Object
	{
		internal Material()
		{
		}

		public Color color { get; set; } = Color.white;
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_mesh;

		public Mesh mesh
		{
			get
			{
				if (m_mesh == null) m_mesh = new Mesh();
				return m_mesh;
			}
			set { m_mesh = value; }
		}
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		int[] m_triangles = new int[0];

		internal Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_vertices.Clone(); }
			set { m_vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_uv.Clone(); }
			set { m_uv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])m_triangles.Clone(); }
			set { m_triangles = value == null ? new int[0] : (int[])value.Clone(); }
		}
	}

	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
	}

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public bool pixelPerfect { get; set; }
	}

	public sealed class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
		public bool blocksRaycasts { get; set; } = true;
		public bool interactable { get; set; } = true;
	}

	public sealed class ParticleSystem : Component
	{
		// nothing plays, so a particle system is always stopped
		public bool isStopped { get { return true; } }
	}
}
