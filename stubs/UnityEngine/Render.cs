// Stand-in for the Unity engine (not rebuilt): cameras, lights, meshes, materials, textures, fonts
// and animations keep what they are given and draw nothing. Fonts have fixed glyph metrics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum LightShadows { None, Hard, Soft }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	public class Camera : Behaviour
	{
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float depth;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public float near { get => nearClipPlane; set => nearClipPlane = value; }
		public float far { get => farClipPlane; set => farClipPlane = value; }
		public bool useOcclusionCulling = true;
		public Matrix4x4 worldToCameraMatrix;
		/// <summary>The camera that is rendering: set around its OnPreRender.</summary>
		public static Camera current { get; internal set; }
		float aspect => (float)pixelWidth / Math.Max(1, pixelHeight);
		float tanHalf => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		/// <summary>Viewport x and y from 0 to 1, and z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var q = transform.rotation;
			var local = Rotate(new Quaternion(-q.x, -q.y, -q.z, q.w), p - transform.position);
			if (orthographic)
				return new Vector3(local.x / (2 * orthographicSize * aspect) + 0.5f, local.y / (2 * orthographicSize) + 0.5f, local.z);
			float z = local.z == 0 ? 1e-6f : local.z;
			return new Vector3(local.x / (z * tanHalf * aspect) / 2 + 0.5f, local.y / (z * tanHalf) / 2 + 0.5f, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 local = orthographic
				? new Vector3((v.x - 0.5f) * 2 * orthographicSize * aspect, (v.y - 0.5f) * 2 * orthographicSize, v.z)
				: new Vector3((v.x - 0.5f) * 2 * v.z * tanHalf * aspect, (v.y - 0.5f) * 2 * v.z * tanHalf, v.z);
			return transform.position + Rotate(transform.rotation, local);
		}
		// The ray through a viewport point, from the camera along its facing.
		public Ray ViewportPointToRay(Vector3 p)
		{
			float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float w = h * pixelWidth / Math.Max(1, pixelHeight);
			var local = new Vector3((p.x * 2 - 1) * w, (p.y * 2 - 1) * h, 1);
			var q = transform.rotation;
			return new Ray(transform.position, Rotate(q, local));
		}
		internal static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public LightShadows shadows;
		public Color color = Color.white;
	}


	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
		public int renderQueue = 2000;
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(string source) { shader = new Shader { name = source }; }
		public Material(Material src) { shader = src.shader; mainTexture = src.mainTexture; color = src.color; name = src.name; }
		public void SetColor(string prop, Color c) { props[prop] = c; if (prop == "_Color") color = c; }
		public Color GetColor(string prop) => props.TryGetValue(prop, out var c) ? (Color)c : color;
		public bool HasProperty(string prop) => props.ContainsKey(prop) || prop == "_Color" || prop == "_MainTex";
		public void SetTexture(string prop, Texture t) { props[prop] = t; if (prop == "_MainTex") mainTexture = t; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public Material[] materials = new Material[0];
		public Material material
		{
			get => materials.Length > 0 ? materials[0] : null;
			set => materials = new[] { value };
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		readonly Dictionary<int, int[]> subMeshes = new Dictionary<int, int[]>();
		public int subMeshCount = 1;
		public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; triangles = new int[0]; subMeshes.Clear(); }
		public void SetTriangles(int[] tris, int submesh) { subMeshes[submesh] = tris; if (submesh == 0) triangles = tris; }
		public int[] GetTriangles(int submesh) => subMeshes.TryGetValue(submesh, out var t) ? t : new int[0];
	}

	public class MeshFilter : Component
	{
		Mesh m;
		public Mesh mesh { get => m ??= new Mesh(); set => m = value; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		public TextureFormat format;
		/// <summary>Set on the atlas of a font, whose uv cells name characters.</summary>
		public bool isFontAtlas;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
		}
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		// Reads the size from a PNG header; the pixels of the placeholder stay blank.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
		public void ReadPixels(Rect source, int destX, int destY) { }
	}

	public struct CharacterInfo
	{
		public int index;
		public Rect uv;
		public Rect vert;
		public float width;
		public bool flipped;
	}

	/// <summary>
	/// A font with fixed glyph metrics: every character is 31 units high and wide (half width for
	/// one-byte characters), and its uv rectangle encodes the character code, so that the screen
	/// can tell which glyph a drawn quad shows. The atlas has 32 texels a cell, so a glyph cut at a
	/// clip edge still shows its own cell.
	/// </summary>
	public class Font : Object
	{
		public Material material;
		public const float GlyphSize = 31f;
		public Font() { material = new Material((Shader)null) { name = "Font Material" }; material.mainTexture = new Texture2D(256 * 32, 256 * 32) { isFontAtlas = true }; }
		/// <summary>The atlas holds every character already.</summary>
		public void RequestCharactersInTexture(string chars) { }
		public bool GetCharacterInfo(char c, out CharacterInfo info)
		{
			info = default;
			if (c < ' ') return false;
			float w = c < 256 || (c >= 0xff61 && c <= 0xff9f) ? GlyphSize / 2 : GlyphSize;
			info.index = c;
			info.width = w;
			info.vert = new Rect(0, 0, w, -GlyphSize);
			info.uv = GlyphUv(c);
			return true;
		}
		/// <summary>The uv cell of a character: 256 columns of 256 rows, by its code.</summary>
		public static Rect GlyphUv(char c) => new Rect((c % 256) / 256f, (c / 256) / 256f, 1 / 256f, 1 / 256f);
		/// <summary>The character whose uv cell holds this point.</summary>
		public static char GlyphAt(float u, float v) => (char)((int)Math.Floor(v * 256 + 1e-3) * 256 + (int)Math.Floor(u * 256 + 1e-3));
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public float time;
		public float length = 1f;
		public float speed = 1f;
		public float weight;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationClip clip;
		// A fade under way: the weight that it moves to, by how much a second, and whether the clip
		// stops when it gets there (a cross-fade's clips fading out).
		internal float fadeTo, fadeRate;
		internal bool fadeStops;
		internal void Fade(float to, float length, bool stops)
		{
			fadeTo = to; fadeStops = stops;
			fadeRate = length > 0 ? Math.Abs(to - weight) / length : float.MaxValue;
		}
	}

	/// <summary>Keeps named clips and which of them play; time runs with the frames.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationCullingType cullingType;
		public WrapMode wrapMode;
		public AnimationClip clip;
		public bool playAutomatically = true;
		public AnimationState this[string name]
		{
			get
			{
				if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
				return s;
			}
		}
		public IEnumerator GetEnumerator() => states.Values.ToList().GetEnumerator();
		public bool isPlaying => states.Values.Any(s => s.enabled);
		public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.enabled;
		public bool Play() => clip != null && Play(clip.name);
		public bool Play(string name) { Stop(); var s = this[name]; s.enabled = true; s.time = 0; s.weight = 1; return true; }
		public void CrossFade(string name) => Play(name);
		// The clip fades in to full weight over the fade time, the others playing fade out and stop.
		public void CrossFade(string name, float fade)
		{
			foreach (var o in states.Values.Where(o => o.enabled && o.name != name)) o.Fade(0, fade, true);
			var s = this[name];
			s.enabled = true;
			s.Fade(1, fade, false);
		}
		public void Blend(string name) => Blend(name, 1f, 0.3f);
		public void Blend(string name, float target) => Blend(name, target, 0.3f);
		// The clip's weight moves to the target over the fade time; the others are left alone.
		public void Blend(string name, float target, float fade) { var s = this[name]; s.enabled = true; s.Fade(target, fade, false); }
		public AnimationState PlayQueued(string name) => PlayQueued(name, QueueMode.CompleteOthers);
		public AnimationState PlayQueued(string name, QueueMode mode)
		{
			if (mode == QueueMode.PlayNow || !isPlaying) Play(name); else queued.Enqueue(name);
			return this[name];
		}
		readonly Queue<string> queued = new Queue<string>();
		public void Stop() { foreach (var s in states.Values) { s.enabled = false; s.time = 0; s.weight = 0; s.fadeRate = 0; } }
		public void Stop(string name) { if (states.TryGetValue(name, out var s)) { s.enabled = false; s.time = 0; s.weight = 0; s.fadeRate = 0; } }
		public void Rewind(string name) { if (states.TryGetValue(name, out var s)) s.time = 0; }
		public void Rewind() { foreach (var s in states.Values) s.time = 0; }
		/// <summary>Runs the playing clips one frame on.</summary>
		internal void Tick()
		{
			foreach (var s in states.Values.Where(s => s.enabled).ToList())
			{
				s.time += Time.deltaTime * s.speed;
				if (s.fadeRate > 0)
				{
					float step = s.fadeRate * Time.deltaTime;
					s.weight = Math.Abs(s.fadeTo - s.weight) <= step ? s.fadeTo : s.weight + Math.Sign(s.fadeTo - s.weight) * step;
					if (s.weight == s.fadeTo) { s.fadeRate = 0; if (s.fadeStops) { Stop(s.name); continue; } }
				}
				var mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (s.time >= s.length && mode != WrapMode.Loop && mode != WrapMode.ClampForever && mode != WrapMode.PingPong)
				{
					s.enabled = false;
					if (queued.Count > 0) Play(queued.Dequeue());
				}
			}
		}
	}

	/// <summary>Keeps the clears of this frame: the camera about to render, the colour and the depth it was cleared to.</summary>
	public static class GL
	{
		public static readonly List<(Camera camera, Color? color, float? depth)> clears = new List<(Camera, Color?, float?)>();
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) => Clear(clearDepth, clearColor, backgroundColor, 1f);
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth)
		{
			clears.Add((Camera.current, clearColor ? backgroundColor : (Color?)null, clearDepth ? depth : (float?)null));
		}
	}
}
