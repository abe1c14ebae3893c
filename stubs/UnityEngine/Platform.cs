// Stand-in for the Unity engine (not rebuilt): input from a script that the host fills, the
// screen, resources from a folder, downloads over HTTP, and the phone's platform calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		PageUp = 280, PageDown = 281,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, Menu = 319,
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	/// <summary>
	/// Input as the host scripts it: what is held now, and what was held the frame before, so that
	/// the Down and Up calls tell the edges.
	/// </summary>
	public static class Input
	{
		static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<Touch> touches = new List<Touch>();
		public static Vector3 mousePosition;

		/// <summary>Holds or lets go a key, a mouse button ("mouse0") or a named button.</summary>
		public static void Set(string name, bool down) { if (down) held.Add(name); else held.Remove(name); }
		public static void SetKey(KeyCode k, bool down) => Set(k.ToString(), down);
		public static void SetAxis(string name, float value) => axes[name] = value;
		/// <summary>A finger at a screen point (y up, as the engine gives it); Began the first frame, then Stationary.</summary>
		public static void SetTouch(int finger, Vector2 pos, TouchPhase phase)
		{
			touches.RemoveAll(t => t.fingerId == finger);
			touches.Add(new Touch { fingerId = finger, position = pos, phase = phase, tapCount = 1 });
		}
		internal static void NextFrame()
		{
			before = new HashSet<string>(held);
			touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touches.Count; i++)
				if (touches[i].phase == TouchPhase.Began || touches[i].phase == TouchPhase.Moved)
					touches[i] = new Touch { fingerId = touches[i].fingerId, position = touches[i].position, phase = TouchPhase.Stationary, tapCount = 1 };
		}
		internal static void Reset() { held.Clear(); before.Clear(); axes.Clear(); touches.Clear(); mousePosition = Vector3.zero; }

		public static bool GetKey(KeyCode k) => held.Contains(k.ToString());
		public static bool GetKeyDown(KeyCode k) => held.Contains(k.ToString()) && !before.Contains(k.ToString());
		public static bool GetKeyUp(KeyCode k) => !held.Contains(k.ToString()) && before.Contains(k.ToString());
		public static bool GetKey(string k) => held.Contains(k);
		public static bool GetButton(string b) => held.Contains(b);
		public static bool GetButtonDown(string b) => held.Contains(b) && !before.Contains(b);
		public static bool GetButtonUp(string b) => !held.Contains(b) && before.Contains(b);
		public static bool GetMouseButton(int b) => held.Contains("mouse" + b);
		public static bool GetMouseButtonDown(int b) => GetButtonDown("mouse" + b);
		public static bool GetMouseButtonUp(int b) => GetButtonUp("mouse" + b);
		public static float GetAxisRaw(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int i) => touches[i];
	}

	public static class Screen
	{
		public static int width = 960, height = 640;
		internal static void Reset() { }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
	}

	public static class Application
	{
		/// <summary>The stand-in runs as a desktop player.</summary>
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isQuit { get; private set; }
		public static readonly List<string> openedURLs = new List<string>();
		public static void OpenURL(string url) => openedURLs.Add(url);
		public static void Quit() => isQuit = true;
		internal static void Reset() { isQuit = false; openedURLs.Clear(); }
	}

	public static class SystemInfo
	{
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static string graphicsDeviceName => "Stand-in renderer";
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		public static int vibrations { get; private set; }
		public static readonly List<string> moviesPlayed = new List<string>();
		public static void Vibrate() => vibrations++;
		/// <summary>A movie plays to its end at once: there is no screen to show it on.</summary>
		public static bool PlayFullScreenMovie(string path, Color bg, FullScreenMovieControlMode control, FullScreenMovieScalingMode scaling)
		{
			moviesPlayed.Add(path);
			return true;
		}
		public static bool PlayFullScreenMovie(string path, Color bg, FullScreenMovieControlMode control) => PlayFullScreenMovie(path, bg, control, FullScreenMovieScalingMode.AspectFit);
	}

	/// <summary>
	/// Resources from a folder that the host names, where a PNG becomes a texture of its size and a
	/// font file a font. A name that the folder lacks gets a blank placeholder of the kind that its
	/// folder holds: a font under font/, an empty object (a model or an effect) under cha/ and
	/// efe/, and a blank texture otherwise.
	/// </summary>
	public static class Resources
	{
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		public const int PlaceholderSize = 64;

		public static Object Load(string path)
		{
			var name = Path.GetFileName(path);
			var dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			var file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
			var ext = file != null ? Path.GetExtension(file).ToLowerInvariant() : null;
			if (ext == ".png")
			{
				var tex = new Texture2D(0, 0) { name = name };
				tex.LoadImage(File.ReadAllBytes(file));
				return tex;
			}
			if (ext == ".ttf" || ext == ".otf" || path.StartsWith("font/")) return new Font { name = name };
			if (file != null || path.StartsWith("cha/") || path.StartsWith("efe/")) return new GameObject(name);
			return new Texture2D(PlaceholderSize, PlaceholderSize) { name = name };
		}
		public static T Load<T>(string path) where T : Object => Load(path) as T;
		public static void UnloadAsset(Object o) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public class AsyncOperation { public bool isDone = true; public float progress = 1f; }

	/// <summary>A bundle file read as a folder of resources: the same rules as Resources.</summary>
	public class AssetBundle : Object
	{
		string dir;
		public static AssetBundle CreateFromFile(string path) => File.Exists(path) || Directory.Exists(path) ? new AssetBundle { dir = path, name = Path.GetFileName(path) } : null;
		public Object Load(string name)
		{
			var saved = Resources.root;
			try { Resources.root = Directory.Exists(dir) ? dir : Path.GetDirectoryName(dir); return Resources.Load(name); }
			finally { Resources.root = saved; }
		}
		public void Unload(bool all) { }
	}

	/// <summary>A download over HTTP, run in the background; isDone when it has ended.</summary>
	public class WWW : IDisposable
	{
		static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly System.Threading.Tasks.Task task;
		byte[] data;
		public string url { get; }
		public string error { get; private set; }
		/// <summary>
		/// Addresses to reach elsewhere, as a hosts file would: a URL that starts with a key is sent
		/// to its value instead. WWW_REDIRECT ("from=to") adds one at start.
		/// </summary>
		public static readonly Dictionary<string, string> redirect = new Dictionary<string, string>();
		static WWW()
		{
			var env = Environment.GetEnvironmentVariable("WWW_REDIRECT");
			if (env != null && env.Contains('=')) redirect[env.Substring(0, env.IndexOf('='))] = env.Substring(env.IndexOf('=') + 1);
		}
		public WWW(string url)
		{
			this.url = url;
			foreach (var r in redirect)
				if (url.StartsWith(r.Key)) { url = r.Value + url.Substring(r.Key.Length); break; }
			task = System.Threading.Tasks.Task.Run(async () =>
			{
				try
				{
					var resp = await client.GetAsync(url);
					if (!resp.IsSuccessStatusCode) error = ((int)resp.StatusCode) + " " + resp.ReasonPhrase;
					else data = await resp.Content.ReadAsByteArrayAsync();
				}
				catch (Exception e) { error = e.Message; }
			});
		}
		/// <summary>Frames run faster than a network answers: a download ends within the frame that first asks about it.</summary>
		public bool isDone { get { Settle(); return task.IsCompleted; } }
		internal void Settle() { try { task.Wait(TimeSpan.FromSeconds(30)); } catch (AggregateException) { } }
		public float progress => isDone ? 1f : 0f;
		public byte[] bytes { get { task.Wait(); return data ?? new byte[0]; } }
		public void Dispose() { }
		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
	}
}

namespace UnityEngine.UI { internal class Namespace { } }
namespace UnityEngine.SceneManagement { internal class Namespace { } }
namespace UnityEngine.EventSystems { internal class Namespace { } }
namespace UnityEngine.Audio { internal class Namespace { } }
namespace UnityEngine.Serialization { internal class Namespace { } }
namespace UnityEngine.SocialPlatforms { internal class Namespace { } }
namespace UnityEngine.Networking { internal class Namespace { } }
