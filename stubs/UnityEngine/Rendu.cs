// Stand-in du moteur Unity (ce n'est pas Unity) : maillages, matériaux, textures, caméras
// et lumières gardent ce qu'on leur donne ; rien n'est dessiné, les appels de dessin sont comptés.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public IndexFormat indexFormat;
		/// <summary>
		/// These public fields hold whatever array the caller assigns, so later edits to that array
		/// show through; Unity's Mesh.vertices and similar properties copy on get and set.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public bool dynamique;
		public void MarkDynamic() { dynamique = true; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 a = vertices[0], b = vertices[0];
			foreach (Vector3 v in vertices) { a = Vector3.Min(a, v); b = Vector3.Max(b, v); }
			bounds.SetMinMax(a, b);
		}
		public void SetVertices(Vector3[] v, int debut, int n)
		{
			if (vertices.Length != n) vertices = new Vector3[n];
			Array.Copy(v, debut, vertices, 0, n);
		}
		public void SetNormals(Vector3[] v, int debut, int n)
		{
			if (normals.Length != n) normals = new Vector3[n];
			Array.Copy(v, debut, normals, 0, n);
		}
	}

	public class Shader : Object
	{
		// Les valeurs globales posées par le jeu.
		internal static readonly Dictionary<string, object> globaux = new Dictionary<string, object>();
		/// <summary>
		/// A new Shader is returned for any name, never null, while Unity returns null when no
		/// shader of that name exists.
		/// </summary>
		public static Shader Find(string nom) => new Shader { name = nom };
		public static void SetGlobalTexture(string n, Texture t) { globaux[n] = t; }
		public static void SetGlobalVector(string n, Vector4 v) { globaux[n] = v; }
		public static void SetGlobalFloat(string n, float v) { globaux[n] = v; }
		public static void SetGlobalFloatArray(string n, float[] v) { globaux[n] = v.Clone(); }
		public static void SetGlobalVectorArray(string n, Vector4[] v) { globaux[n] = v.Clone(); }
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = 2000;
		public bool enableInstancing;
		public Texture mainTexture;
		readonly Dictionary<string, object> valeurs = new Dictionary<string, object>();
		readonly HashSet<string> mots = new HashSet<string>();
		public Material(Shader s) { shader = s; name = s != null ? s.name : ""; }
		public void SetFloat(string n, float v) { valeurs[n] = v; }
		public void SetVector(string n, Vector4 v) { valeurs[n] = v; }
		public void SetTexture(string n, Texture t) { valeurs[n] = t; }
		public void EnableKeyword(string k) { mots.Add(k); }
		public void DisableKeyword(string k) { mots.Remove(k); }
		// Le tracé immédiat (GL) prend ce matériau ; rien n'est dessiné.
		public bool SetPass(int passe) { GL.materiau = this; return true; }
	}

	public class MaterialPropertyBlock
	{
		readonly Dictionary<string, object> valeurs = new Dictionary<string, object>();
		public void SetFloat(string n, float v) { valeurs[n] = v; }
		public void SetVector(string n, Vector4 v) { valeurs[n] = v; }
		public void SetVectorArray(string n, Vector4[] v) { valeurs[n] = v.Clone(); }
		public void Clear() { valeurs.Clear(); }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, R8 = 63, DXT1 = 10, DXT5 = 12, BC4 = 26, BC5 = 27, BC7 = 25, RGBAHalf = 17, RGBAFloat = 20 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, RGB565 = 4, R8 = 16 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
	}

	// Texture en mémoire, RGBA 8 bits ; les formats compressés gardent leurs octets tels quels.
	public class Texture2D : Texture
	{
		public TextureFormat format;
		public int mipmapCount;
		internal Color32[] pixels;
		internal readonly Dictionary<int, byte[]> donnees = new Dictionary<int, byte[]>();
		public Texture2D(int l, int h, TextureFormat f, bool mip) : this(l, h, f, mip, false) { }
		public Texture2D(int l, int h, TextureFormat f, bool mip, bool lineaire)
		{
			width = l; height = h; format = f; mipmapCount = mip ? 1 + (int)Math.Log2(Math.Max(1, Math.Max(l, h))) : 1;
			pixels = new Color32[l * h];
		}
		public void SetPixels32(Color32[] c) { Array.Copy(c, pixels, Math.Min(c.Length, pixels.Length)); }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public void SetPixelData(byte[] d, int mip, int debut = 0)
		{
			int n = (format == TextureFormat.RGBA32 || format == TextureFormat.ARGB32) ? width * height * 4
				: format == TextureFormat.RGB24 ? width * height * 3 : Math.Max(0, d.Length - debut);
			n = Math.Min(n, d.Length - debut);
			var copie = new byte[n];
			Buffer.BlockCopy(d, debut, copie, 0, n);
			donnees[mip] = copie;
			if (mip != 0) return;
			if (format == TextureFormat.RGBA32)
				for (int i = 0; i < pixels.Length && i * 4 + 3 < n; i++) pixels[i] = new Color32(copie[i * 4], copie[i * 4 + 1], copie[i * 4 + 2], copie[i * 4 + 3]);
			else if (format == TextureFormat.RGB24)
				for (int i = 0; i < pixels.Length && i * 3 + 2 < n; i++) pixels[i] = new Color32(copie[i * 3], copie[i * 3 + 1], copie[i * 3 + 2], 255);
		}
		/// <summary>
		/// Both Apply overloads do nothing, since pixels set on the CPU side are already the only
		/// copy; in Unity, Apply uploads them to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool mips) { }
		// Rien n'est rendu : les pixels lus sont noirs.
		public void ReadPixels(Rect r, int x, int y)
		{
			for (int j = 0; j < (int)r.height; j++)
				for (int i = 0; i < (int)r.width; i++) SetPixel(x + i, y + j, Color.black);
		}
		public byte[] EncodeToPNG() => Images.png(width, height, pixels);
		/// <summary>
		/// The quality argument is ignored, unlike Unity, which uses it for JPG compression.
		/// </summary>
		public byte[] EncodeToJPG(int qualite = 75) => Images.jpg(width, height, pixels);
	}

	public class Texture2DArray : Texture
	{
		public int depth;
		public TextureFormat format;
		internal readonly Dictionary<(int, int), byte[]> donnees = new Dictionary<(int, int), byte[]>();
		public Texture2DArray(int l, int h, int n, TextureFormat f, int mips, bool lineaire) { width = l; height = h; depth = n; format = f; }
		public void SetPixelData(byte[] d, int mip, int couche, int debut = 0)
		{
			// Each mip is sized as 16 bytes per 4×4 block of a square side taken from the width,
			// whatever the format; for example, width 256 at mip 2 gives side 64, 16×16 blocks,
			// 4096 bytes, capped by what the array holds after debut. Unity sizes the data from
			// the texture's format and height too.
			int cote = Math.Max(1, width >> mip);
			int n = Math.Min(((cote + 3) / 4) * ((cote + 3) / 4) * 16, d.Length - debut);
			var copie = new byte[Math.Max(0, n)];
			Buffer.BlockCopy(d, debut, copie, 0, copie.Length);
			donnees[(mip, couche)] = copie;
		}
		public void Apply(bool mips, bool figer) { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;
		public RenderTextureFormat format;
		public int antiAliasing = 1;
		public RenderTexture(int l, int h, int profondeur, RenderTextureFormat f) { width = l; height = h; depth = profondeur; format = f; }
		/// <summary>
		/// Release does nothing, while in Unity it frees the GPU memory of the render texture.
		/// </summary>
		public void Release() { }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public int cullingMask = -1;
		public float depth;
		public RenderTexture targetTexture;
		internal readonly Rendering.Universal.UniversalAdditionalCameraData donnees_urp = new Rendering.Universal.UniversalAdditionalCameraData();

		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsByType<Camera>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public float aspect => (float)pixelWidth / Math.Max(1, pixelHeight);
		public Matrix4x4 projectionMatrix => Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
		// La vue regarde vers -z, comme dans OpenGL.
		public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = worldToCameraMatrix.MultiplyPoint3x4(p);
			Vector4 c = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			float w = Math.Abs(c.w) < 1e-12f ? 1e-12f : c.w;
			return new Vector3((c.x / w * 0.5f + 0.5f) * pixelWidth, (c.y / w * 0.5f + 0.5f) * pixelHeight, -v.z);
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
			float nx = s.x / pixelWidth * 2f - 1f, ny = s.y / pixelHeight * 2f - 1f;
			Vector3 a = inv.MultiplyPoint(new Vector3(nx, ny, -1f)), b = inv.MultiplyPoint(new Vector3(nx, ny, 1f));
			return new Ray(a, b - a);
		}
	}

	public enum LightType { Spot, Directional, Point, Area }
	public enum LightShadows { None, Hard, Soft }
	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public LightShadows shadows;
		public float shadowStrength = 1f, shadowBias = 0.05f, shadowNormalBias = 0.4f;
		public Color color = Color.white;
		public float intensity = 1f, range = 10f, spotAngle = 30f;
	}

	public class ReflectionProbe : Behaviour
	{
		public ReflectionProbeMode mode;
		public ReflectionProbeRefreshMode refreshMode;
		public ReflectionProbeTimeSlicingMode timeSlicingMode;
		public ReflectionProbeClearFlags clearFlags;
		public int cullingMask = -1, resolution = 128, importance = 1;
		public Vector3 size;
		public bool hdr, boxProjection;
		public float intensity = 1f;
		public int rendus;
		/// <summary>
		/// Nothing is rendered; the returned value only counts the calls, while Unity returns an ID
		/// for the render it schedules.
		/// </summary>
		public int RenderProbe() { return ++rendus; }
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
	public static class RenderSettings
	{
		public static Material skybox;
		public static AmbientMode ambientMode;
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor, ambientLight;
		public static float fogDensity;
		public static SphericalHarmonicsL2 ambientProbe;
	}

	public struct RenderParams
	{
		public Material material;
		public ShadowCastingMode shadowCastingMode;
		public bool receiveShadows;
		public MaterialPropertyBlock matProps;
		public int layer;
		public Camera camera;
		public RenderParams(Material m) { material = m; shadowCastingMode = ShadowCastingMode.On; receiveShadows = true; matProps = null; layer = 0; camera = null; }
	}

	// Rien n'est dessiné : on compte les appels et les instances.
	public static class Graphics
	{
		public static int appels, instances;
		public static void RenderMesh(in RenderParams rp, Mesh m, int sous, Matrix4x4 t) { appels++; instances++; }
		public static void RenderMeshInstanced(in RenderParams rp, Mesh m, int sous, Matrix4x4[] t, int n) { appels++; instances += n; }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		static byte o(float v) => (byte)Math.Clamp((int)MathF.Round(v * 255f), 0, 255);
		public static implicit operator Color32(Color c) => new Color32(o(c.r), o(c.g), o(c.b), o(c.a));
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}
}
