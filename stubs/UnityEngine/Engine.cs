// Stand-in for the Unity engine: the player loop that the host drives (scenes, frames, messages,
// coroutines, destroys, triggers, the GUI passes and gizmos).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static TextWriter Out = System.Console.Out;
		public static string scene;
		public static string click;
		public static bool mouseDown;
		public static Vector3 mousePosition;
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static readonly List<string> guiLines = new List<string>();
		internal static readonly List<string> gizmoLines = new List<string>();

		internal static List<GameObject> objects = new List<GameObject>();
		internal static bool makingPrefab;
		internal static Application.LogCallback logCallback;
		internal static float unscaledTime;
		internal static string requestedScene;
		internal static readonly List<string> sceneNames = new List<string>();

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<(Object obj, float time)> destroys = new List<(Object, float)>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Component> awaiting = new List<Component>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static int building;
		static List<string> line;

		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			scenes.Clear();
			sceneNames.Clear();
			destroys.Clear();
			coroutines.Clear();
			touching.Clear();
			awaiting.Clear();
			logCallback = null;
			requestedScene = null;
			Time.timeScale = 1;
			Time.time = 0;
			Time.frameCount = 0;
			Application.targetFrameRate = -1;
		}

		public static void RegisterScene(string name, Action build)
		{
			sceneNames.Add(name);
			scenes[name] = build;
		}

		/// <summary>Makes objects outside the scene: never found, updated or awakened, only copied.</summary>
		public static T Prefab<T>(Func<T> make)
		{
			makingPrefab = true;
			try { return make(); } finally { makingPrefab = false; }
		}

		public static void LoadScene(string name)
		{
			List<MonoBehaviour> kept = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed) continue;
				if (go.transform.root.gameObject.kept) kept.AddRange(go.GetComponents<MonoBehaviour>());
				else if (go.transform.parent == null) DestroyNow(go);
			}
			scene = name;
			Print("[scene] " + name);
			building++;
			try { scenes[name](); } finally { building--; }
			AwakePending();
			foreach (MonoBehaviour b in kept) Call(b, "OnLevelWasLoaded", sceneNames.IndexOf(name));
		}

		/// <summary>
		/// With no target frame rate, each frame counts as a thirtieth of a second, and Frame sets
		/// deltaTime to timeScale over this rate, so every frame is the same length; Unity runs
		/// uncapped and measures real time between frames.
		/// </summary>
		public static int FrameRate { get { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 30; } }

		public static void Frame()
		{
			Time.frameCount++;
			Time.deltaTime = Time.timeScale / FrameRate;
			Time.time += Time.deltaTime;
			unscaledTime += 1f / FrameRate;

			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.enabled && !b.destroyed) { b.started = true; Call(b, "Start", null); }
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.enabled && !b.destroyed) Call(b, "Update", null);
			foreach (Coroutine c in coroutines.ToArray()) Resume(c);
			coroutines.RemoveAll(c => c.done);
			Triggers();
			if (click != null) GUIPass(EventType.MouseUp);
			click = null;
			GUIPass(EventType.Layout);
			guiLines.Clear();
			GUIPass(EventType.Repaint);

			List<(Object obj, float time)> due = destroys.FindAll(d => d.time <= Time.time + 1e-4f);
			destroys.RemoveAll(d => d.time <= Time.time + 1e-4f);
			foreach ((Object obj, float time) d in due) DestroyNow(d.obj);
			if (requestedScene != null)
			{
				string name = requestedScene;
				requestedScene = null;
				LoadScene(name);
			}
		}

		public static List<string> DrawGizmos(GameObject selected)
		{
			gizmoLines.Clear();
			foreach (MonoBehaviour b in Behaviours()) Call(b, "OnDrawGizmos", null);
			if (selected != null)
				foreach (MonoBehaviour b in selected.GetComponents<MonoBehaviour>()) Call(b, "OnDrawGizmosSelected", null);
			return gizmoLines;
		}

		public static void Print(string text) { Out.WriteLine(text); }

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			Print("[" + type + "] " + condition);
			if (logCallback != null) logCallback(condition, stackTrace, type);
		}

		static void LogException(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Log(e.GetType().Name + ": " + e.Message, StackText(new System.Diagnostics.StackTrace(e)), LogType.Exception);
		}

		/// <summary>The game's frames of a stack trace, up to where the engine called in.</summary>
		internal static string StackText(System.Diagnostics.StackTrace trace)
		{
			List<string> frames = new List<string>();
			foreach (System.Diagnostics.StackFrame frame in trace.GetFrames())
			{
				MethodBase m = frame.GetMethod();
				if (m == null || m.DeclaringType == null) continue;
				if ((m.DeclaringType.Namespace ?? "").StartsWith("System")) break;
				frames.Add(m.DeclaringType.Name + ":" + m.Name + "()");
			}
			return string.Join("\n", frames);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) all.AddRange(go.GetComponents<MonoBehaviour>());
			return all;
		}

		static MethodInfo FindMethod(Type type, string name, bool withValue)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name), out found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length == (withValue ? 1 : 0)))
						found = m;
			return methods[(type, name)] = found;
		}

		/// <summary>Calls a Unity message or SendMessage target, public or private, logging what it throws.</summary>
		internal static void Call(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), name, value != null);
			if (m == null || b.destroyed) return;
			try { m.Invoke(b, m.GetParameters().Length == 1 ? new object[] { value } : null); }
			catch (Exception e) { LogException(e); }
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.prefab) return;
			awaiting.Add(c);
			if (building == 0) AwakePending();
		}

		static void AwakePending()
		{
			while (awaiting.Count > 0)
			{
				List<Component> batch = awaiting;
				awaiting = new List<Component>();
				foreach (Component c in batch)
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null) continue;
					Call(b, "Awake", null);
					if (b.enabled) Call(b, "OnEnable", null);
				}
			}
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component) original).gameObject;
			bool wasPrefab = makingPrefab;
			makingPrefab = false;
			building++;
			GameObject copy = CloneTree(source, null);
			building--;
			makingPrefab = wasPrefab;
			copy.name = source.name + "(Clone)";
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation;
			}
			AwakePending();
			return original is GameObject ? copy : copy.components[source.components.IndexOf((Component) original)];
		}

		static GameObject CloneTree(GameObject source, Transform parent)
		{
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.transform.SetParent(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform)) Added(go.Attach((Component) c.Copy()));
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform);
			return go;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (!ReferenceEquals(obj, null)) destroys.Add((obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				go.transform.SetParent(null);
				objects.Remove(go);
			}
			else if (obj is Component)
			{
				Component c = (Component) obj;
				MonoBehaviour b = c as MonoBehaviour;
				// Only OnDisable is sent when a behaviour is removed; Unity also sends OnDestroy.
				if (b != null && b.enabled) Call(b, "OnDisable", null);
				if (!(c is Transform)) c.gameObject.components.Remove(c);
			}
			obj.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			if (c.done) return;
			if (c.owner.destroyed) { c.done = true; return; }
			if (Time.frameCount <= c.frame || Time.time + 1e-4f < c.resumeTime) return;
			if (c.awaited != null && !c.awaited.done) return;
			Step(c);
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e)
			{
				c.done = true;
				LogException(e);
				return;
			}
			object yielded = c.routine.Current;
			c.frame = Time.frameCount;
			c.resumeTime = yielded is WaitForSeconds ? Time.time + ((WaitForSeconds) yielded).seconds : 0;
			c.awaited = yielded as Coroutine;
		}

		/// <summary>
		/// Only SphereColliders take part. Two touch when the distance between their objects'
		/// positions is at most the sum of their radius values, and only OnTriggerEnter is sent,
		/// once when a pair starts touching, with no Rigidbody or isTrigger needed; Unity also
		/// sends OnTriggerStay and OnTriggerExit.
		/// </summary>
		static void Triggers()
		{
			List<SphereCollider> colliders = new List<SphereCollider>();
			foreach (GameObject go in objects) colliders.AddRange(go.GetComponents<SphereCollider>());
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					SphereCollider a = colliders[i], b = colliders[j];
					if (Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					a.gameObject.SendMessage("OnTriggerEnter", b);
					b.gameObject.SendMessage("OnTriggerEnter", a);
				}
			touching = now;
		}

		static void GUIPass(EventType type)
		{
			Event.current.type = type;
			line = null;
			foreach (MonoBehaviour b in Behaviours())
			{
				GUI.color = Color.white;
				if (b.enabled) Call(b, "OnGUI", null);
			}
		}

		internal static bool Clicked(string text)
		{
			if (Event.current.type != EventType.MouseUp || click == null || !text.StartsWith(click)) return false;
			click = null;
			return true;
		}

		internal static void GUIText(string text)
		{
			if (Event.current.type != EventType.Repaint || string.IsNullOrEmpty(text)) return;
			Color c = GUI.color;
			if (c.r != 1 || c.g != 1 || c.b != 1 || c.a != 1) text += "  " + c;
			if (line != null) line.Add(text);
			else guiLines.Add(text);
		}

		internal static void BeginLine()
		{
			if (line == null) line = new List<string>();
			else line.Add("\u0001");
		}

		internal static void EndLine()
		{
			int nested = line.LastIndexOf("\u0001");
			if (nested >= 0) { line.RemoveAt(nested); return; }
			if (line.Count > 0) guiLines.Add(string.Join(" ", line));
			line = null;
		}
	}
}
