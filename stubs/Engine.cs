// Stand-in for the Unity engine: objects, components, their lifecycle, coroutines, messages and the frame
// loop that the host drives with Engine.Step, plus Time, Input, Application and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj, float t = 0) { Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, t => { t.position = position; t.rotation = rotation; });
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool active)
		{
			this.name = name;
			this.active = active;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy) Engine.Activate(this, value);
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(c => r.m_Type0.IsInstanceOfType(c))) AddComponent(r.m_Type0);
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			Engine.FillSerialized(component);
			components.Add(component);
			if (activeInHierarchy) Engine.Wake(component);
			return component;
		}

		public static GameObject Find(string name) { return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy); }

		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			foreach (var c in components.ToArray())
			{
				var method = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.Name == methodName && (m.GetParameters().Length == 0 ||
						m.GetParameters().Length == 1 && value != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
					.OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
				// A message that no component takes is dropped silently here, whereas Unity by
				// default logs an error saying it has no receiver.
				if (method != null) Engine.Call(c, method, method.GetParameters().Length == 0 ? null : new[] { value });
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal bool awoken;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool isEnabled = true, started;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (gameObject.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var c = new Coroutine { owner = this, routine = routine };
			Engine.coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}

		public void StopAllCoroutines() { Engine.coroutines.RemoveAll(c => c.owner == this); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
		internal float until;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		public Vector3 localPosition, localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Transform parent { get { return parentTransform; } }
		Vector3 lossyScale { get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
			set
			{
				if (parent == null) { localPosition = value; return; }
				Vector3 s = parent.lossyScale, p = Quaternion.Inverse(parent.rotation) * (value - parent.position);
				localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public void SetParent(Transform p)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null) p.children.Add(this);
			position = pos;
			rotation = rot;
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Only a direct child with exactly this name is found; Unity's Find also accepts a path
		/// such as a/b.
		/// </summary>
		public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name); }
	}

	// The host's side of the engine: the scene's objects and the frame loop.
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal static void Call(Component c, string name)
		{
			MethodInfo method;
			string key = c.GetType().FullName + "." + name;
			if (!methods.TryGetValue(key, out method))
				methods[key] = method = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (method != null) Call(c, method, null);
		}

		// As in the engine, an exception in a script is logged and the frame goes on.
		internal static void Call(Component c, MethodInfo method, object[] args)
		{
			try { method.Invoke(c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void Wake(Component c)
		{
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			var b = c as Behaviour;
			if (b != null && b.isEnabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
		}

		static IEnumerable<Transform> GetChildren(this Transform t)
		{
			for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
		}

		// A change of activeInHierarchy: Awake and OnEnable, or OnDisable and the coroutines stopped.
		internal static void Activate(GameObject go, bool on)
		{
			foreach (var c in go.components.ToArray())
			{
				if (on) Wake(c);
				else
				{
					if (c is Behaviour && ((Behaviour)c).isEnabled && c.awoken) Call(c, "OnDisable");
					coroutines.RemoveAll(r => r.owner == c);
				}
			}
			foreach (var child in go.transform.GetChildren().ToArray())
				if (child.gameObject.activeSelf) Activate(child.gameObject, on);
		}

		static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (var child in go.transform.GetChildren().ToArray()) DestroyNow(child.gameObject);
				if (go.activeInHierarchy) go.SetActive(false);
				foreach (var c in go.components.ToArray()) DestroyNow(c);
				go.transform.SetParent(null);
				objects.Remove(go);
				go.destroyed = true;
				return;
			}
			var component = (Component)obj;
			var b = component as Behaviour;
			if (b != null && b.isActiveAndEnabled) Call(b, "OnDisable");
			if (component.awoken) Call(component, "OnDestroy");
			coroutines.RemoveAll(r => r.owner == component);
			if (!(component is Transform)) component.gameObject.components.Remove(component);
			component.destroyed = true;
		}

		internal static void FillSerialized(object target)
		{
			foreach (var f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized || f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(target, "");
				else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsClass && !typeof(Object).IsAssignableFrom(t) && (t.IsSerializable || typeof(Events.UnityEvent).IsAssignableFrom(t)))
				{
					var value = Activator.CreateInstance(t);
					FillSerialized(value);
					f.SetValue(target, value);
				}
			}
		}

		// Instantiate: a copy of the whole hierarchy, its references inside it pointed at the copies.
		internal static Object Clone(Object original, Action<Transform> place)
		{
			var root = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var copy = CloneTree(root, map);
			copy.name = root.name + "(Clone)";
			copy.transform.localPosition = root.transform.position;
			copy.transform.localRotation = root.transform.rotation;
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((t.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized)
							f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			if (place != null) place(copy.transform);
			copy.active = root.active;
			if (copy.active) Activate(copy, true);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
			map[source] = go;
			Transform from = source.transform, to = go.transform;
			map[from] = to;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			foreach (var c in source.components.Skip(1))
			{
				var clone = (Component)Activator.CreateInstance(c.GetType());
				clone.gameObject = go;
				if (c is Behaviour) ((Behaviour)clone).isEnabled = ((Behaviour)c).isEnabled;
				go.components.Add(clone);
				map[c] = clone;
			}
			foreach (var child in from.GetChildren().ToArray())
			{
				var childCopy = CloneTree(child.gameObject, map);
				childCopy.active = child.gameObject.active;
				childCopy.transform.SetParent(to);
				childCopy.transform.localPosition = child.localPosition;
				childCopy.transform.localRotation = child.localRotation;
			}
			return go;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			var obj = value as Object;
			if (obj != null && map.ContainsKey(obj)) return map[obj];
			var array = value as Array;
			if (array == null) return value;
			var copy = (Array)array.Clone();
			for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
			return copy;
		}

		internal static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { coroutines.Remove(c); return; }
			}
			catch (Exception e)
			{
				coroutines.Remove(c);
				Debug.LogException(e);
				return;
			}
			c.frame = Time.frameCount;
			var wait = c.routine.Current as WaitForSeconds;
			c.until = wait != null ? Time.time + wait.seconds : 0;
		}

		static bool Ready(Coroutine c)
		{
			var www = c.routine.Current as WWW;
			return Time.frameCount > c.frame && Time.time >= c.until && (www == null || www.isDone);
		}

		static IEnumerable<Behaviour> Running()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Behaviour>().ToArray();
		}

		static void Run(string message)
		{
			foreach (var b in Running())
				if (b.started && b.isActiveAndEnabled) Call(b, message);
		}

		// One frame of dt seconds, phase by phase as the engine runs it.
		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += dt;
			foreach (var b in Running())
				if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
			// Fixed steps run on scaled time: none while the time scale stops it.
			if (Time.deltaTime > 0)
			{
				// FixedUpdate and the physics step run once per Step with the frame's own scaled
				// delta, while Unity runs them zero or more times a frame on a fixed timestep,
				// 0.02 s by default.
				Run("FixedUpdate");
				Physics.Simulate(Time.deltaTime);
			}
			Run("Update");
			// Every state machine behaviour of an enabled animator gets OnStateUpdate each frame,
			// with an empty state info and layer 0; Unity calls it only for behaviours on the
			// playing state and passes that state's info.
			foreach (var animator in Running().OfType<Animator>().Where(a => a.isActiveAndEnabled))
				foreach (var behaviour in animator.behaviours.ToArray())
					behaviour.OnStateUpdate(animator, new AnimatorStateInfo(), 0);
			foreach (var c in coroutines.ToArray())
				if (coroutines.Contains(c) && Ready(c)) Advance(c);
			Run("LateUpdate");
			foreach (var d in destroys.ToArray())
				if (d.Value <= Time.time) { destroys.Remove(d); DestroyNow(d.Key); }
			Input.EndFrame();
		}

		// Destroys every object and sets time, input and the engine's settings back, for a clean start.
		public static void Reset()
		{
			foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
			destroys.Clear();
			coroutines.Clear();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
			Input.Clear();
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Cursor.visible = true;
			Application.Reset();
		}
	}

	public static class Time
	{
		public static float time, deltaTime, realtimeSinceStartup, timeScale = 1;
		public static int frameCount;
	}

	public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, Slash = 47, Backslash = 92, P = 112, F1 = 282 }

	// Input as the host feeds it: presses last one frame, held buttons and axes until changed.
	public static class Input
	{
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<int> mouseDown = new HashSet<int>();
		static readonly HashSet<string> buttons = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool anyKeyDown { get { return keysDown.Count > 0 || mouseDown.Count > 0; } }
		public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
		public static bool GetButton(string name) { return buttons.Contains(name); }
		/// <summary>
		/// An axis or button that was never set reads as 0 or false here and takes a set value at
		/// once; Unity throws for a name not set up in its input manager and smooths keyboard axes.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }

		public static void PressKey(KeyCode key) { keysDown.Add(key); }
		public static void PressMouseButton(int button) { mouseDown.Add(button); }
		public static void SetButton(string name, bool held) { if (held) buttons.Add(name); else buttons.Remove(name); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		internal static void EndFrame() { keysDown.Clear(); mouseDown.Clear(); }
		internal static void Clear() { EndFrame(); buttons.Clear(); axes.Clear(); mousePosition = Vector3.zero; }
	}

	public static class Application
	{
		public static bool hasQuit;
		public static int loadedLevel = -1;
		public static string loadedLevelName;
		/// <summary>
		/// Quit only sets hasQuit, which the host loop checks; Unity closes the player.
		/// </summary>
		public static void Quit() { hasQuit = true; }
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		/// <summary>
		/// LoadLevel only records the index or name and the scene stays as it is, while Unity would
		/// replace the scene.
		/// </summary>
		public static void LoadLevel(int index) { loadedLevel = index; }
		public static void LoadLevel(string name) { loadedLevelName = name; }
		internal static void Reset() { hasQuit = false; loadedLevel = -1; loadedLevelName = null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed values; Unity reports the real window size.
		/// </summary>
		public static int width = 1024, height = 768;
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class RenderSettings
	{
		public static Material skybox;
	}
}
