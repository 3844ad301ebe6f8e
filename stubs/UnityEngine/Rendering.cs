// Stand-in for UnityEngine's rendering classes (Unity is not on this machine): Renderer, MeshRenderer, SkinnedMeshRenderer,
// LineRenderer, Material, Texture, Texture2D, RenderTexture, Mesh, MeshFilter, Font, TextMesh, GUIText, Light, Camera,
// GeometryUtility, Graphics, Screen, Resolution, QualitySettings, TextAsset, ScriptableObject. They hold state only and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool m_enabled = true;
		Material m_sharedMaterial;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool castShadows = true;

		public Material sharedMaterial
		{
			get { return m_sharedMaterial; }
			set { m_sharedMaterial = value; }
		}
		// First access clones the shared material into this renderer's own instance, as Unity
		// (a copy of the renderer made by Instantiate makes its own on first access too).
		public Material material
		{
			get
			{
				if (m_sharedMaterial != null && m_sharedMaterial.m_owner == this) return m_sharedMaterial;
				Material source = m_sharedMaterial;
				Material instance = source != null ? new Material(source) : new Material();
				instance.name = (source != null ? source.name : "Default-Material") + " (Instance)";
				instance.m_owner = this;
				m_sharedMaterial = instance;
				return instance;
			}
			set { m_sharedMaterial = value; }
		}

		internal virtual Mesh BoundsMesh
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				return filter != null ? filter.sharedMesh : null;
			}
		}
		// World AABB of the mesh bounds (a unit cube without a mesh) through the transform.
		public Bounds bounds
		{
			get
			{
				Mesh mesh = BoundsMesh;
				Bounds local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Vector3 lo = local.min, hi = local.max;
				Bounds world = new Bounds(transform.TransformPoint(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
					world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		internal override Mesh BoundsMesh { get { return sharedMesh; } }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] m_positions = new Vector3[2];
		public float startWidth = 1f;
		public float endWidth = 1f;

		public void SetVertexCount(int count) { Array.Resize(ref m_positions, Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_floats = new Dictionary<string, float>();
		Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
		internal Renderer m_owner;	// the renderer whose .material made this instance

		// A blank material has the default shader's _Color (white) and _MainTex (none).
		public Material()
		{
			m_colors["_Color"] = Color.white;
			m_textures["_MainTex"] = null;
		}
		public Material(Material source)
		{
			name = source.name;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
			m_scales = new Dictionary<string, Vector2>(source.m_scales);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.clear; }
		public void SetColor(string propertyName, Color color) { m_colors[propertyName] = color; }
		public float GetFloat(string propertyName) { float f; return m_floats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return m_textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return m_scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
		public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_pixels = new Color[width * height];
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(m_pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
			return block;
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(colors, j * blockWidth, m_pixels, (y + j) * width + x, blockWidth);
		}
		void CheckBlock(int x, int y, int w, int h)
		{
			if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > width || y + h > height)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + w + " > " + width + " or " + y + " + " + h + " > " + height + ")");
		}
		// Uploads to the GPU in Unity; nothing to do here.
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector3[] m_normals = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		int[] m_triangles = new int[0];

		public Bounds bounds;

		// Assigning vertices recalculates the bounds, as Unity.
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])m_triangles.Clone(); } set { m_triangles = (int[])value.Clone(); } }

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			for (int i = 1; i < m_vertices.Length; i++) b.Encapsulate(m_vertices[i]);
			bounds = b;
		}
		// Area-weighted face normals summed per vertex (clockwise front faces, as Unity).
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_vertices.Length];
			for (int i = 0; i + 2 < m_triangles.Length; i += 3)
			{
				int a = m_triangles[i], b = m_triangles[i + 1], c = m_triangles[i + 2];
				Vector3 face = Vector3.Cross(m_vertices[b] - m_vertices[a], m_vertices[c] - m_vertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			m_normals = n;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null) sharedMesh = new Mesh();
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}

	public class Font : Object
	{
		public Material material;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public Font font;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public enum LightType { Spot = 0, Point = 2 }
	public enum LightShadows { None = 0, Hard = 1 }

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public float range = 10f;
		public float spotAngle = 30f;
		public LightShadows shadows = LightShadows.None;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float aspect = 16f / 9f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int eventMask = -1;

		public float pixelWidth { get { return Screen.width; } }
		public float pixelHeight { get { return Screen.height; } }

		bool IsLive { get { return this != null && enabled && gameObject.activeInHierarchy; } }

		// The first enabled, active camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Host.All<Camera>())
					if (c.IsLive && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		// Enabled, active cameras by depth.
		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (Camera c in Host.All<Camera>())
					if (c.IsLive) list.Add(c);
				return list.OrderBy(c => c.depth).ToArray();
			}
		}
	}

	public static class GeometryUtility
	{
		// Unity's order: left, right, bottom, top, near, far; normals point into the frustum.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Vector3 p = t.position;
			Quaternion q = t.rotation;
			Vector3 f = q * Vector3.forward, u = q * Vector3.up, r = q * Vector3.right;
			float hh = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), hw = hh * camera.aspect;
			return new Plane[] {
				new Plane(r + f * hw, p),
				new Plane(-r + f * hw, p),
				new Plane(u + f * hh, p),
				new Plane(-u + f * hh, p),
				new Plane(f, p + f * camera.nearClipPlane),
				new Plane(-f, p + f * camera.farClipPlane)
			};
		}
		// False when the box lies wholly behind any plane.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				float radius = e.x * Mathf.Abs(n.x) + e.y * Mathf.Abs(n.y) + e.z * Mathf.Abs(n.z);
				if (plane.GetDistanceToPoint(c) + radius < 0f) return false;
			}
			return true;
		}
	}

	public class Graphics
	{
		// Draws in Unity; nothing to draw here.
		public static void Blit(Texture source, RenderTexture dest) { }
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	public static class Screen
	{
		static readonly int[,] s_modes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 800 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
		public static int width = 1366;
		public static int height = 768;
		public static bool fullScreen = true;
		public static bool showCursor = true;

		// The monitor's modes, smallest first, as Unity.
		public static Resolution[] resolutions
		{
			get
			{
				Resolution[] list = new Resolution[s_modes.GetLength(0)];
				for (int i = 0; i < list.Length; i++) list[i] = new Resolution { width = s_modes[i, 0], height = s_modes[i, 1], refreshRate = 60 };
				return list;
			}
		}
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}

		internal static void ResetState()
		{
			width = 1366;
			height = 768;
			fullScreen = true;
			showCursor = true;
		}
	}

	public static class QualitySettings
	{
		static readonly string[] s_names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		const int DefaultLevel = 5;
		static int s_level = DefaultLevel;

		public static string[] names { get { return (string[])s_names.Clone(); } }
		public static int GetQualityLevel() { return s_level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { s_level = Mathf.Clamp(index, 0, s_names.Length - 1); }

		internal static void ResetState() { s_level = DefaultLevel; }
	}

	public class TextAsset : Object
	{
		public string text = "";
	}

	public class ScriptableObject : Object
	{
	}

	// Puts the statics of the render, audio and value stand-ins back to their start values (for Host.Reset).
	internal static class StateOnlyStandIns
	{
		internal static void Reset()
		{
			Screen.ResetState();
			QualitySettings.ResetState();
			AudioListener.ResetState();
			Random.ResetState();
		}
	}
}
