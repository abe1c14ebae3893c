// Stand-in for the Unity engine (not rebuilt): objects, components and the frame loop. It keeps
// the state that the game gives it and runs the lifecycle of the active behaviours once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";
		internal bool destroyed;
		/// <summary>
		/// Destruction takes effect at once in this stub, whereas Unity defers it to the end of the
		/// current frame.
		/// </summary>
		public static void Destroy(Object obj) { if (obj != null) obj.OnDestroyed(); }
		internal virtual void OnDestroyed() { destroyed = true; }
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public override string ToString() => name;
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public new string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => gameObject.GetComponentsInChildren<T>(includeInactive);
		public Camera camera => GetComponent<Camera>();
		public Animation animation => GetComponent<Animation>();
		internal override void OnDestroyed() { base.OnDestroyed(); gameObject?.components.Remove(this); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// In this stub this is a plain field, so changing it calls no OnEnable or OnDisable as
		/// Unity's property does.
		/// </summary>
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waiting;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine();
			co.stack.Push(routine);
			coroutines.Add(co);
			Engine.Step(co);
			return co;
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; }
		public int layer;
		public string tag = "Untagged";
		bool isActive = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			all.Add(this);
		}

		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public bool activeInHierarchy => isActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes in this stub; Unity also runs OnEnable or OnDisable on the
		/// behaviours affected.
		/// </summary>
		public void SetActive(bool value) => isActive = value;
		public void SetActiveRecursively(bool value)
		{
			isActive = value;
			foreach (Transform c in transform) c.gameObject.SetActiveRecursively(value);
		}

		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t);
			c.gameObject = this;
			components.Add(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			var list = new List<T>();
			void walk(GameObject g)
			{
				if (!includeInactive && !g.isActive) return;
				list.AddRange(g.components.OfType<T>());
				foreach (Transform c in g.transform) walk(c.gameObject);
			}
			walk(this);
			return list.ToArray();
		}
		public Camera camera => GetComponent<Camera>();
		public Animation animation => GetComponent<Animation>();

		public static GameObject Find(string name)
		{
			return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		internal override void OnDestroyed()
		{
			base.OnDestroyed();
			all.Remove(this);
			foreach (var c in components) c.destroyed = true;
			foreach (Transform c in transform.children.ToArray()) c.gameObject.OnDestroyed();
			transform.parent = null;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get => parentT;
			set
			{
				parentT?.children.Remove(this);
				parentT = value;
				value?.children.Add(this);
			}
		}
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		// Positions and rotations add up along the parents; scale multiplies.
		public Vector3 position
		{
			// In this stub the parent's rotation and scale do not touch the local position, unlike
			// Unity, which applies both.
			get => parentT == null ? localPosition : parentT.position + localPosition;
			set => localPosition = parentT == null ? value : value - parentT.position;
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = value;
		}
		public void LookAt(Vector3 target)
		{
			var d = target - position;
			float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
			float pitch = -Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
			rotation = Quaternion.Euler(pitch, yaw, 0);
		}
		public void LookAt(Transform target) => LookAt(target.position);
		public Vector3 up
		{
			get => Camera.Rotate(rotation, new Vector3(0, 1, 0));
			set => rotation = FromTo(new Vector3(0, 1, 0), value);
		}
		public Vector3 forward => Camera.Rotate(rotation, new Vector3(0, 0, 1));
		static Quaternion FromTo(Vector3 a, Vector3 b)
		{
			var c = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
			float w = (float)Math.Sqrt(a.magnitude * a.magnitude * b.magnitude * b.magnitude) + (a.x * b.x + a.y * b.y + a.z * b.z);
			float n = (float)Math.Sqrt(c.x * c.x + c.y * c.y + c.z * c.z + w * w);
			return n < 1e-6f ? new Quaternion(1, 0, 0, 0) : new Quaternion(c.x / n, c.y / n, c.z / n, w / n);
		}
		static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float n = axis.magnitude;
			if (n == 0) return Quaternion.identity;
			float h = angle * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h) / n;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}
		public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * AngleAxis(angle, axis);
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = AngleAxis(angle, axis);
			position = point + Camera.Rotate(q, position - point);
			rotation = q * rotation;
		}
		public void Rotate(Vector3 e) => localRotation = localRotation * Quaternion.Euler(e);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
	}

	/// <summary>The frame loop that the host calls, and the scripted time.</summary>
	public static class Engine
	{
		static void Call(object o, string method)
		{
			var m = o.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m == null) return;
			var r = m.Invoke(o, null);
			if (r is IEnumerator e) ((MonoBehaviour)o).StartCoroutine(e);
		}

		static IEnumerable<MonoBehaviour> Behaviours() =>
			GameObject.all.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());

		/// <summary>Runs one frame: Awake and Start of new behaviours, Update, the animations, the coroutines, OnPreRender.</summary>
		public static void Frame()
		{
			// In this stub Awake waits for the next Frame call, whereas Unity calls it as soon as
			// a behaviour is created on an active object.
			foreach (var b in Behaviours().Where(b => !b.awoken && !b.destroyed).ToList()) { b.awoken = true; Call(b, "Awake"); }
			foreach (var b in Behaviours().Where(b => b.enabled && !b.started && !b.destroyed).ToList()) { b.started = true; Call(b, "Start"); }
			foreach (var b in Behaviours().Where(b => b.enabled && b.started && !b.destroyed).ToList()) Call(b, "Update");
			foreach (var a in GameObject.all.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Animation>().ToList()))
				if (a.enabled) a.Tick();
			foreach (var b in Behaviours().Where(b => !b.destroyed).ToList())
			{
				foreach (var co in b.coroutines.ToList())
					if (!co.done && Ready(co.waiting)) Step(co);
				b.coroutines.RemoveAll(c => c.done);
			}
			GL.clears.Clear();
			foreach (var b in Behaviours().Where(b => b.enabled && b.started && !b.destroyed && b.GetComponent<Camera>() != null).ToList())
			{
				Camera.current = b.GetComponent<Camera>();
				Call(b, "OnPreRender");
				Camera.current = null;
			}
			Time.Advance();
			Input.NextFrame();
		}

		static bool Ready(object w)
		{
			if (w is WWW www) { www.Settle(); return www.isDone; }
			if (w is Coroutine c) return c.done;
			// In this stub any other yielded value, such as null or WaitForSeconds, resumes on the
			// next frame; Unity waits as the instruction says.
			return true;
		}

		internal static void Step(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				var top = co.stack.Peek();
				if (!top.MoveNext()) { co.stack.Pop(); continue; }
				if (top.Current is IEnumerator inner) { co.stack.Push(inner); continue; }
				co.waiting = top.Current;
				return;
			}
			co.done = true;
		}

		/// <summary>Forgets every object: a new scene.</summary>
		public static void Reset()
		{
			GameObject.all.Clear();
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
		}
	}

	public static class Time
	{
		public const float FrameTime = 1f / 30f;
		public static float time { get; private set; }
		public static float deltaTime => FrameTime;
		/// <summary>
		/// In this stub this is the scripted frame time, not the wall clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup => time;
		public static int frameCount { get; private set; }
		internal static void Advance() { frameCount++; time = frameCount * FrameTime; }
		internal static void Reset() { frameCount = 0; time = 0; }
	}
}
