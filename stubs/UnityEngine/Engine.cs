// Stand-in for the engine's player loop: messages, frames, coroutines, Invoke, scenes, Instantiate and
// 2D trigger physics. Host-facing members (scene registration, frames, input) are public here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	/// <summary>
	/// Frame runs pending Starts, physics, Update, coroutines, Invoke calls, LateUpdate and OnGUI,
	/// in that order. Only then does it apply queued destroys and scene loads, so a Destroy or a
	/// level request made during a frame takes effect at that frame's end.
	/// </summary>
	public static class Engine
	{
		class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public object wait; public double resumeAt; public int frame; public bool done; }
		class Invocation { public MonoBehaviour owner; public string method; public double due; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<GameObject> kept = new List<GameObject>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static Dictionary<long, Collider2D[]> contacts = new Dictionary<long, Collider2D[]>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static int suspended, pendingLoad = -1, frameCount;
		internal static double time;
		internal static int touches;
		internal static KeyCode? key;
		internal static Vector2? click;
		internal static List<KeyValuePair<Rect, string>> guiDrawn = new List<KeyValuePair<Rect, string>>();

		public static int LoadedLevel { get; private set; }
		public static string LoadedLevelName { get { return LoadedLevel < scenes.Count ? scenes[LoadedLevel].Key : ""; } }
		public static bool QuitRequested { get; internal set; }
		/// <summary>How many scene loads have happened.</summary>
		public static int Loads { get; private set; }
		/// <summary>Exceptions thrown by the game's messages, logged and counted as the engine does.</summary>
		public static int Exceptions { get; private set; }
		/// <summary>The GUI buttons drawn in the last frame.</summary>
		public static List<KeyValuePair<Rect, string>> GuiButtons { get; private set; } = new List<KeyValuePair<Rect, string>>();

		// ---- host side ----

		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		public static void Reset()
		{
			objects.Clear(); components.Clear(); kept.Clear(); scenes.Clear(); loading.Clear(); destroyQueue.Clear();
			routines.Clear(); invocations.Clear(); contacts.Clear();
			suspended = 0; pendingLoad = -1; frameCount = 0; time = 0; LoadedLevel = 0;
			Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1;
			QuitRequested = false; Exceptions = 0; AudioListener.pause = false;
			ClearInput(); GuiButtons = new List<KeyValuePair<Rect, string>>();
			PlayerPrefs.Reload();
		}

		/// <summary>Loads a scene at once (the host's first scene).</summary>
		public static void LoadScene(int index) { LoadNow(index); }

		/// <summary>A prefab: built like any object, then kept out of the scene, only to be copied.</summary>
		public static T MakeAsset<T>(T root) where T : Object
		{
			GameObject go = root is GameObject g ? g : ((Component)(Object)root).gameObject;
			foreach (var o in Tree(go)) { o.isAsset = true; objects.Remove(o); components.RemoveAll(c => c.gameObject == o); }
			return root;
		}

		public static IEnumerable<T> Live<T>() where T : Component
		{
			return components.OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToList();
		}

		public static void SetTouches(int count) { touches = count; }
		public static void PressKey(KeyCode k) { key = k; }
		public static void Click(float x, float y) { click = new Vector2(x, y); }

		/// <summary>Sends a message to every active behaviour, as the player does for OnApplicationPause.</summary>
		public static void SendToAll(string message, object arg)
		{
			foreach (var c in components.ToList()) if (Live(c)) Send(c, message, arg);
		}

		/// <summary>One frame of 1/60 s scaled by Time.timeScale.</summary>
		public static void Frame()
		{
			frameCount++;
			Time.deltaTime = 1f / 60f * Time.timeScale;
			time += Time.deltaTime;
			Time.time = (float)time;
			bool any = true;
			while (any)
			{
				any = false;
				foreach (var c in components.ToList())
					if (Live(c) && c.awoken && !c.started) { c.started = true; any = true; Send(c, "Start", null); }
			}
			Physics();
			Phase("Update");
			RunRoutines();
			RunInvokes();
			Phase("LateUpdate");
			guiDrawn = new List<KeyValuePair<Rect, string>>();
			Phase("OnGUI");
			GuiButtons = guiDrawn;
			ProcessDestroys();
			ProcessLoad();
			ClearInput();
		}

		static void ClearInput() { touches = 0; key = null; click = null; }

		static void Phase(string message)
		{
			foreach (var c in components.ToList()) if (Live(c) && c.started) Send(c, message, null);
		}

		static bool Live(Component c)
		{
			return !c.destroyed && c is Behaviour b && b.isEnabled && c.gameObject.activeInHierarchy;
		}

		// ---- messages ----

		static MethodInfo Find(Type type, string name, int args)
		{
			string k = type.FullName + ":" + name + ":" + args;
			if (methods.TryGetValue(k, out var found)) return found;
			MethodInfo m = null;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			methods[k] = m;
			return m;
		}

		static void Send(Component c, string message, object arg)
		{
			var m = Find(c.GetType(), message, arg == null ? 0 : 1);
			if (m == null) return;
			try { m.Invoke(c, arg == null ? null : new[] { arg }); }
			catch (TargetInvocationException e) { LogException(e.InnerException); }
		}

		public static void LogException(Exception e)
		{
			Exceptions++;
			var stack = (e.StackTrace ?? "").Split('\n').TakeWhile(l => !l.Contains("System.Reflection") && !l.Contains("InvokeStub_"));
			Console.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message + Environment.NewLine + string.Join("\n", stack).TrimEnd());
		}

		// ---- objects ----

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Added(Component c)
		{
			if (c.gameObject.isAsset) return;
			components.Add(c);
			if (suspended == 0 && !building && c.gameObject.activeInHierarchy) Activate(c);
		}

		static bool building;

		internal static RectTransform ReplaceTransform(GameObject go)
		{
			Transform old = go.transform;
			var rt = new RectTransform { gameObject = go, localPosition = old.localPosition, localAngle = old.localAngle, localScale = old.localScale, parentTransform = old.parentTransform };
			if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
			foreach (var child in old.children) { child.parentTransform = rt; rt.children.Add(child); }
			go.components[0] = rt;
			return rt;
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (var child in go.transform.children.ToList())
				foreach (var o in Tree(child.gameObject)) yield return o;
		}

		static void Activate(Component c)
		{
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; Send(c, "Awake", null); }
			if (c is Behaviour b && b.isEnabled && !c.enabledSent && !c.destroyed && c.gameObject.activeInHierarchy)
			{
				c.enabledSent = true;
				Send(c, "OnEnable", null);
			}
		}

		static void ActivateTree(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var c in go.components.ToList()) Activate(c);
			foreach (var child in go.transform.children.ToList()) ActivateTree(child.gameObject);
		}

		static void DeactivateTree(GameObject go)
		{
			foreach (var c in go.components.ToList())
				if (c.enabledSent) { c.enabledSent = false; Send(c, "OnDisable", null); }
			foreach (var child in go.transform.children.ToList())
				if (child.gameObject.active) DeactivateTree(child.gameObject);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.active == value) return;
			bool was = go.activeInHierarchy;
			go.active = value;
			if (go.isAsset || building || suspended > 0 || was == go.activeInHierarchy) return;
			if (value) ActivateTree(go); else DeactivateTree(go);
		}

		internal static void SetEnabled(Behaviour b, bool value)
		{
			if (b.isEnabled == value) return;
			b.isEnabled = value;
			if (b.gameObject == null || b.gameObject.isAsset || building) return;
			if (value) Activate(b);
			else if (b.enabledSent) { b.enabledSent = false; Send(b, "OnDisable", null); }
		}

		internal static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null)) destroyQueue.Add(obj);
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is GameObject g ? g : ((Component)target).gameObject;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			if (!kept.Contains(go)) kept.Add(go);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			// A Transform falls through to the whole-object branch and destroys its GameObject,
			// whereas Unity refuses to destroy a Transform and logs an error.
			if (obj is Component c && !(c is Transform))
			{
				if (c.enabledSent) { c.enabledSent = false; Send(c, "OnDisable", null); }
				if (c.awoken) Send(c, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject go = obj is GameObject g ? g : ((Component)obj).gameObject;
			var tree = Tree(go).ToList();
			foreach (var o in tree)
				foreach (var comp in o.components.ToList())
				{
					if (comp.enabledSent) { comp.enabledSent = false; Send(comp, "OnDisable", null); }
					if (comp.awoken) Send(comp, "OnDestroy", null);
				}
			foreach (var o in tree) { o.destroyed = true; foreach (var comp in o.components) comp.destroyed = true; }
			if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
			kept.Remove(go);
		}

		static void ProcessDestroys()
		{
			if (destroyQueue.Count == 0) return;
			var queue = destroyQueue.ToList();
			destroyQueue.Clear();
			foreach (var o in queue) DestroyNow(o);
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original)
		{
			GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			suspended++;
			GameObject copy;
			try
			{
				copy = CloneTree(source, null, map);
				foreach (var pair in map.ToList())
					if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
			}
			finally { suspended--; }
			if (suspended == 0 && !building) ActivateTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			// The clone keeps the source's name, whereas Unity's Instantiate appends "(Clone)".
			var go = new GameObject(src.name) { tag = src.tag, active = src.active };
			map[src] = go;
			Transform t = src.transform is RectTransform srt ? ReplaceTransform(go) : go.transform;
			if (t is RectTransform rt) rt.sizeDelta = ((RectTransform)src.transform).sizeDelta;
			t.localPosition = src.transform.localPosition;
			t.localAngle = src.transform.localAngle;
			t.localScale = src.transform.localScale;
			map[src.transform] = t;
			if (parent != null) { t.parentTransform = parent; parent.children.Add(t); }
			foreach (var c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType());
				nc.gameObject = go;
				go.components.Add(nc);
				map[c] = nc;
				Added(nc);
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, t, map);
			return go;
		}

		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour sb) ((Behaviour)dst).isEnabled = sb.isEnabled;
			// Every field declared below the engine bases is copied, private and non-serialized
			// ones included. Other reference-type values, such as lists, are shared rather than
			// copied. Unity copies only serialized fields and clones serializable lists and
			// classes.
			for (Type t = src.GetType(); !engineBases.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
			if (value is UnityEventBase e) return e.Copy(d => Remap(d, map));
			if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
			{
				var na = (Array)a.Clone();
				for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
				return na;
			}
			return value;
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
		{
			var r = new Routine { owner = owner, frame = frameCount };
			r.stack.Push(e);
			Step(r);
			if (!r.done) routines.Add(r);
			return new Coroutine();
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (var r in routines) if (r.owner == (Object)owner) r.done = true;
		}

		static void Step(Routine r)
		{
			while (true)
			{
				IEnumerator top = r.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { LogException(e); r.done = true; return; }
				if (!moved)
				{
					r.stack.Pop();
					if (r.stack.Count == 0) { r.done = true; return; }
					continue;
				}
				if (top.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.wait = top.Current;
				if (r.wait is WaitForSeconds w) r.resumeAt = time + w.seconds;
				return;
			}
		}

		static void RunRoutines()
		{
			foreach (var r in routines.ToList())
			{
				if (r.done) continue;
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { r.done = true; continue; }
				// WaitForEndOfFrame, like any other yield value that is not handled here, resumes
				// in the next frame's coroutine pass, whereas Unity resumes it at the end of the
				// same frame.
				if (r.frame == frameCount) continue;
				if (r.wait is WaitForSeconds && time < r.resumeAt - 1e-6) continue;
				if (r.wait is AsyncOperation op && !op.isDone) continue;
				Step(r);
			}
			routines.RemoveAll(r => r.done);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay)
		{
			invocations.Add(new Invocation { owner = owner, method = method, due = time + delay });
		}

		static void RunInvokes()
		{
			foreach (var i in invocations.ToList())
			{
				if (i.owner.destroyed) { invocations.Remove(i); continue; }
				if (time < i.due - 1e-6) continue;
				invocations.Remove(i);
				var m = Find(i.owner.GetType(), i.method, 0);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called."); continue; }
				try { m.Invoke(i.owner, null); }
				catch (TargetInvocationException e) { LogException(e.InnerException); }
			}
		}

		// ---- physics ----

		static void Physics()
		{
			// Bodies move by velocity alone, with no gravity or collision response, whereas Unity
			// also applies gravity to dynamic bodies.
			foreach (var rb in components.OfType<Rigidbody2D>().ToList())
				if (!rb.destroyed && rb.gameObject.activeInHierarchy) rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
			var cols = components.OfType<Collider2D>().Where(c => Live(c)).ToList();
			var now = new Dictionary<long, Collider2D[]>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					if (a.gameObject == b.gameObject) continue;
					// Overlap here uses axis-aligned bounds whatever the collider's shape, the
					// rigidbody must sit on the collider's own object, and no isTrigger flag is
					// checked. Unity also counts a body on a parent object and sends trigger
					// messages only when one of the two colliders is a trigger.
					if (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) continue;
					if (a.bounds.Intersects(b.bounds)) now[(long)a.id << 32 | (uint)b.id] = new[] { a, b };
				}
			var before = contacts;
			contacts = now;
			foreach (var pair in before)
				if (!now.ContainsKey(pair.Key) && Live(pair.Value[0]) && Live(pair.Value[1])) Trigger("OnTriggerExit2D", pair.Value);
			// Only enter and exit messages are sent, whereas Unity also sends OnTriggerStay2D
			// while a pair keeps touching.
			foreach (var pair in now)
				if (!before.ContainsKey(pair.Key)) Trigger("OnTriggerEnter2D", pair.Value);
		}

		static void Trigger(string message, Collider2D[] pair)
		{
			for (int side = 0; side < 2; side++)
			{
				Collider2D self = pair[side], other = pair[1 - side];
				if (!Live(self) || !Live(other)) return;
				foreach (var c in self.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(c, message, other);
			}
		}

		// ---- scenes ----

		internal static void RequestLoad(int index) { pendingLoad = index; }

		internal static AsyncOperation RequestLoadAsync(int index)
		{
			var op = new AsyncOperation { level = index };
			loading.Add(op);
			return op;
		}

		static void ProcessLoad()
		{
			int target = pendingLoad;
			AsyncOperation op = pendingLoad < 0 ? loading.FirstOrDefault(o => o.allowSceneActivation) : null;
			if (op != null) target = op.level;
			if (target < 0) return;
			LoadNow(target);
			if (op != null) op.isDone = true;
		}

		static void LoadNow(int index)
		{
			pendingLoad = -1;
			loading.Clear();
			foreach (var go in objects.ToList())
				if (!go.destroyed && go.transform.parent == null && !kept.Contains(go)) DestroyNow(go);
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			LoadedLevel = index;
			Loads++;
			building = true;
			try { scenes[index].Value(); }
			finally { building = false; }
			foreach (var c in components.ToList()) if (!c.awoken) Activate(c);
		}

		internal static Camera MainCamera
		{
			get { return components.OfType<Camera>().FirstOrDefault(c => Live(c)); }
		}
	}

	public class YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		internal int level;
		public bool allowSceneActivation = true;
		public bool isDone { get; internal set; }
	}
}
