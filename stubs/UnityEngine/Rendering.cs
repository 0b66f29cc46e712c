// Stand-in for UnityEngine's drawing surface: Camera, renderers, Material, Shader, Mesh, GL, CanvasGroup, ParticleSystem. State only: nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float aspect = Screen.width / (float)Screen.height;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		// The first enabled camera in the scene, in creation order.
		public static Camera main { get { foreach (Camera c in FindObjectsOfType(typeof(Camera))) if (c.enabled && c.gameObject.activeInHierarchy) return c; return null; } }
		public static Camera mainCamera => main;
		// Screen and world differ only by the camera's position here.
		public Vector3 ScreenToWorldPoint(Vector3 p) => p + transform.position;
		public Vector3 WorldToScreenPoint(Vector3 p) => p - transform.position;
		/// <summary>
		/// Every ray here points along +z from the shifted point, unlike Unity, which casts it
		/// through the camera's projection from that screen position.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(p), new Vector3(0, 0, 1));
		public void Render() { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		Material[] mats;
		protected virtual string defaultMaterial => "Default-Material";
		public Material material
		{
			get { if (mats == null || mats.Length == 0) mats = new[] { new Material(defaultMaterial) }; return mats[0]; }
			set { if (mats == null || mats.Length == 0) mats = new[] { value }; else mats[0] = value; }
		}
		public Material[] materials { get { if (mats == null || mats.Length == 0) _ = material; return mats; } set => mats = value; }
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		protected override string defaultMaterial => "Sprites-Default";
		// The sprite's size in world units (pixels / pixels per unit), centred on the object; scale is not applied.
		public override Bounds bounds => sprite == null ? base.bounds : new Bounds(transform.position, new Vector3(sprite.rect.width / sprite.pixelsPerUnit, sprite.rect.height / sprite.pixelsPerUnit, 0));
	}

	// Properties are kept by name; a property exists once it has been set.
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(string contents) { name = contents; }
		public Color color { get => props.TryGetValue("_Color", out object c) ? (Color)c : Color.white; set => props["_Color"] = value; }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public bool HasProperty(string n) => props.ContainsKey(n);
		public void SetColor(string n, Color c) => props[n] = c;
		public void SetFloat(string n, float f) => props[n] = f;
		public void SetTexture(string n, Texture t) => props[n] = t;
		public Texture GetTexture(string n) => props.TryGetValue(n, out object t) ? t as Texture : null;
		public void SetTextureOffset(string n, Vector2 v) => props[n + "_Offset"] = v;
		public void SetTextureScale(string n, Vector2 v) => props[n + "_Scale"] = v;
		/// <summary>
		/// Nothing is set up and true always comes back, unlike Unity, where this activates the
		/// given shader pass for the drawing that follows.
		/// </summary>
		public bool SetPass(int pass) => true;
	}

	public class MaterialPropertyBlock { }

	public class Shader : Object
	{
		internal Shader() { }
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null when no shader of
		/// that name is found.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; }
		public Bounds bounds
		{
			get
			{
				if (vertices.Length == 0) return new Bounds();
				Vector3 lo = vertices[0], hi = vertices[0];
				foreach (Vector3 v in vertices)
				{
					lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
					hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}
	}

	public class MeshFilter : Component
	{
		Mesh m;
		// Mesh filters here sit on sprites, whose mesh is a quad: one that has none gets a unit quad.
		public Mesh mesh
		{
			get => m ?? (m = new Mesh { name = "Quad", vertices = new[] { new Vector3(-0.5f, -0.5f), new Vector3(0.5f, -0.5f), new Vector3(-0.5f, 0.5f), new Vector3(0.5f, 0.5f) },
				uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) }, triangles = new[] { 0, 2, 1, 2, 3, 1 } });
			set => m = value;
		}
	}

	// Immediate-mode drawing: only the number of vertices sent is counted.
	public static class GL
	{
		public static int VertexCount;
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(UnityEngine.Color c) { }
		public static void MultMatrix(Matrix4x4 m) { }
		public static void Vertex(Vector3 v) => VertexCount++;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true, interactable = true;
	}

	// Emitted particles live 5 seconds of game time (Unity's default lifetime); nothing moves.
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying { get; private set; }
		int emitted; float emittedAt;
		public int particleCount => Time.time - emittedAt < 5f ? emitted : 0;
		public void Emit(int count) { emitted = particleCount + count; emittedAt = Time.time; }
		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (ParticleSystem p in withChildren ? GetComponentsInChildren(typeof(ParticleSystem)) : new Component[] { this }) p.isPlaying = true; }
		public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren(typeof(ParticleSystem))) p.isPlaying = false; }
	}
}
