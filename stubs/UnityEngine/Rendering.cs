// Stand-in placeholders for the engine's art, rendering, animation and audio: nothing is drawn or
// heard, but what the scripts set is kept and readable (materials, sprites, colours, animator
// parameters, audio state), and cameras project with an orthographic view from their transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader here, unlike Unity, which returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		[NonSerialized] internal readonly Color32[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color32[width * height];
		}

		/// <summary>Row by row, the bottom row first.</summary>
		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
	}

	/// <summary>A blank sprite is one unit square.</summary>
	public class Sprite : Object
	{
		internal Vector2 size = Vector2.one;
	}

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			color = source.color;
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public Shader shader { get; private set; }
		public Color color { get; set; } = Color.white;

		public Texture mainTexture
		{
			get { return textures.TryGetValue("_MainTex", out var t) ? t : null; }
			set { textures["_MainTex"] = value; }
		}

		public void SetTexture(string name, Texture value) { textures[name] = value; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public int[] triangles { get; set; }
		public Vector2[] uv { get; set; }
		public Vector2[] uv2 { get; set; }

		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Renderer : Component
	{
		Material shared;
		[NonSerialized] Material instance;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return shared; }
			set
			{
				shared = value;
				instance = null;
			}
		}

		/// <summary>This renderer's own copy of its material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (instance == null)
				{
					instance = shared != null ? new Material(shared) : new Material(Shader.Find("Default"));
					shared = instance;
				}
				return instance;
			}
			set { sharedMaterial = value; }
		}

		/// <summary>
		/// The box is the transform's absolute lossy scale around its position. Unity's
		/// Renderer.bounds is the world-space box of what is actually rendered.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Abs(transform.lossyScale)); } }

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		public override Bounds bounds
		{
			get
			{
				var size = sprite != null ? sprite.size : Vector2.zero;
				return new Bounds(transform.position, Abs(Vector3.Scale(transform.lossyScale, new Vector3(size.x, size.y, 0))));
			}
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public float aspect = 16f / 9f;
		public bool orthographic = true;

		/// <summary>
		/// Fixed at 1080, where Unity reports the camera's real pixel height.
		/// </summary>
		public int pixelHeight { get { return 1080; } }

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return Engine.Find<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}

		/// <summary>
		/// This projects orthographically whatever orthographic holds, unlike Unity, which uses a
		/// perspective projection when it is false.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(local.x / (2 * orthographicSize * aspect) + 0.5f, local.y / (2 * orthographicSize) + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			var local = new Vector3((position.x - 0.5f) * 2 * orthographicSize * aspect, (position.y - 0.5f) * 2 * orthographicSize, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	/// <summary>Keeps bool and trigger parameters; no states or clips.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

		public float speed = 1;

		public void SetBool(string name, bool value) { parameters[name] = value; }

		public bool GetBool(string name) { return parameters.TryGetValue(name, out bool value) && value; }

		public void SetTrigger(string name) { parameters[name] = true; }
	}

	public class AudioClip : Object
	{
		public bool isReadyToPlay { get { return true; } }
	}

	public class AudioSource : Behaviour
	{
		float level = 1;

		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }

		public float volume
		{
			get { return level; }
			set { level = Mathf.Clamp01(value); }
		}

		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1;
		public bool blocksRaycasts { get; set; } = true;
	}
}
