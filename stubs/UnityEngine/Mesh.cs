// Stand-in for Unity's UnityEngine.Mesh, MeshFilter, Renderer, MeshRenderer, SkinnedMeshRenderer, Material, Shader, Texture, Texture2D, TextureFormat and RenderTexture: meshes hold and compute their data for real; renderers, materials and textures keep what is set on them and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Vertex data and per-submesh triangle lists. Array getters hand out copies and setters take
	/// copies, as Unity's do, so a caller changes the mesh only by assigning.
	/// </summary>
	public sealed class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];
		Vector3[] m_Normals = new Vector3[0];
		Vector2[] m_UV = new Vector2[0];
		Color[] m_Colors = new Color[0];
		int[][] m_SubMeshes = { new int[0] };
		Bounds m_Bounds;

		public Mesh() { }

		public int vertexCount { get { return m_Vertices.Length; } }

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector3[] normals
		{
			get { return (Vector3[])m_Normals.Clone(); }
			set { m_Normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])m_Colors.Clone(); }
			set { m_Colors = value == null ? new Color[0] : (Color[])value.Clone(); }
		}

		/// <summary>All submeshes' triangles one after another; assigning makes one submesh and recalculates the bounds.</summary>
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] sub in m_SubMeshes) all.AddRange(sub);
				return all.ToArray();
			}
			set
			{
				m_SubMeshes = new int[][] { value == null ? new int[0] : (int[])value.Clone() };
				RecalculateBounds();
			}
		}

		public int subMeshCount
		{
			get { return m_SubMeshes.Length; }
			set
			{
				int[][] subs = new int[Math.Max(value, 0)][];
				for (int i = 0; i < subs.Length; i++) subs[i] = i < m_SubMeshes.Length ? m_SubMeshes[i] : new int[0];
				m_SubMeshes = subs;
			}
		}

		public int[] GetTriangles(int submesh)
		{
			return (int[])m_SubMeshes[submesh].Clone();
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			int[][] subs = (int[][])m_SubMeshes.Clone();
			subs[submesh] = (int[])triangles.Clone();
			m_SubMeshes = subs;
			RecalculateBounds();
		}

		public Bounds bounds
		{
			get { return m_Bounds; }
			set { m_Bounds = value; }
		}

		/// <summary>The box around all vertices (a zero box at the origin when there are none).</summary>
		public void RecalculateBounds()
		{
			if (m_Vertices.Length == 0)
			{
				m_Bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			Bounds b = new Bounds();
			b.SetMinMax(min, max);
			m_Bounds = b;
		}

		/// <summary>
		/// The nearest front-face hit of a ray given in world space against this mesh placed by
		/// localToWorld, within maxDistance.
		/// </summary>
		internal bool Raycast(Matrix4x4 localToWorld, Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3[] world = new Vector3[m_Vertices.Length];
			for (int i = 0; i < world.Length; i++) world[i] = localToWorld.MultiplyPoint3x4(m_Vertices[i]);
			Vector3 o = ray.origin, d = ray.direction;
			bool found = false;
			float best = maxDistance;
			foreach (int[] tris in m_SubMeshes)
			{
				for (int t = 0; t + 2 < tris.Length; t += 3)
				{
					Vector3 a = world[tris[t]], b = world[tris[t + 1]], c = world[tris[t + 2]];
					Vector3 e1 = b - a, e2 = c - a;
					Vector3 normal = Vector3.Cross(e1, e2);
					// Only faces turned towards the ray count.
					if (Vector3.Dot(normal, d) >= 0f) continue;
					Vector3 p = Vector3.Cross(d, e2);
					float det = Vector3.Dot(e1, p);
					if (Math.Abs(det) < 1E-12f) continue;
					float inv = 1f / det;
					Vector3 s = o - a;
					float u = Vector3.Dot(s, p) * inv;
					if (u < 0f || u > 1f) continue;
					Vector3 q = Vector3.Cross(s, e1);
					float v = Vector3.Dot(d, q) * inv;
					if (v < 0f || u + v > 1f) continue;
					float dist = Vector3.Dot(e2, q) * inv;
					if (dist < 0f || dist > best) continue;
					best = dist;
					found = true;
					hitInfo.distance = dist;
					hitInfo.point = o + d * dist;
					hitInfo.normal = normal.normalized;
				}
			}
			return found;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	/// <summary>Draws nothing; keeps its materials and on/off state.</summary>
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];
		bool m_Instanced;

		public bool enabled { get; set; } = true;

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
				m_Instanced = false;
			}
		}

		/// <summary>
		/// This renderer's own copies of its materials, named "... (Instance)"; made on the first
		/// read and kept afterwards, so changes to them touch no other renderer.
		/// </summary>
		public Material[] materials
		{
			get
			{
				if (!m_Instanced)
				{
					for (int i = 0; i < m_Materials.Length; i++)
					{
						if (m_Materials[i] == null) continue;
						Material copy = new Material(m_Materials[i]);
						copy.name = m_Materials[i].name + " (Instance)";
						m_Materials[i] = copy;
					}
					m_Instanced = true;
				}
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; m_Instanced = true; }
		}

		public Material material
		{
			get
			{
				Material[] mats = materials;
				return mats.Length > 0 ? mats[0] : null;
			}
			set { materials = new Material[] { value }; }
		}

		/// <summary>The world-space box around the renderer's mesh; a zero box at its position without one.</summary>
		public Bounds bounds
		{
			get
			{
				Mesh mesh = DrawnMesh();
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds local = mesh.bounds;
				Vector3 lo = local.min, hi = local.max;
				Bounds world = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					world.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
				}
				return world;
			}
		}

		internal virtual Mesh DrawnMesh() { return null; }
	}

	public class MeshRenderer : Renderer
	{
		internal override Mesh DrawnMesh()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			return filter != null ? filter.sharedMesh : null;
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }

		internal override Mesh DrawnMesh() { return sharedMesh; }
	}

	public sealed class Shader : Object
	{
		/// <summary>No shader is built into this stand-in, so none is found: null.</summary>
		public static Shader Find(string name)
		{
			return null;
		}
	}

	/// <summary>Keeps its shader and the values set on its properties.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
		}

		public Shader shader { get; set; }

		/// <summary>The "_Color" property.</summary>
		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public void SetColor(string name, Color value) { m_Colors[name] = value; }

		/// <summary>The colour set under name; clear black if none was set.</summary>
		public Color GetColor(string name)
		{
			Color c;
			return m_Colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f);
		}

		public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
	}

	public enum TextureFormat
	{
		ARGB32 = 5,
	}

	/// <summary>A texture with a size and no pixels drawn anywhere.</summary>
	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			m_Width = width;
			m_Height = height;
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
		{
			format = textureFormat;
		}

		public TextureFormat format { get; private set; } = TextureFormat.ARGB32;

		/// <summary>
		/// Takes a PNG or JPEG file's bytes: the texture gets the image's size (no pixels are kept).
		/// False, and no change, for other data.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h)) return false;
			m_Width = w;
			m_Height = h;
			return true;
		}

		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			// PNG: the IHDR chunk follows the 8-byte signature; width and height are big-endian.
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			// JPEG: walk the segments to the first start-of-frame marker.
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) return false;
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}

	public class RenderTexture : Texture
	{
	}
}
