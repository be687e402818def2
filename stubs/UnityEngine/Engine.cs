// Engine stand-in: the frame loop, messages by reflection, coroutines, Destroy, Instantiate and placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Engine {
		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> delayedDestroy = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static string pendingLevel;
		internal static float scaledTime;   // what WaitForSeconds and delayed Destroy count in
		static double clock, scaledClock;  // kept in double so that long runs do not drift
		static int tick;                   // one per phase, so a coroutine resumes in a later phase than it yielded


		// ---- tree ----
		internal static void Register(GameObject go) { roots.Add(go); }
		internal static void RootRemoved(GameObject go) { RemoveRef(roots, go); }

		// Lists of engine objects are searched by reference: two destroyed objects are equal by Unity's rule.
		internal static void RemoveRef<T>(List<T> list, T item) where T : class {
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
		}
		internal static void RootAdded(GameObject go) { if (!go.asset && !go.destroyed && !roots.Contains(go)) roots.Add(go); }

		internal static IEnumerable<GameObject> Walk(GameObject go) {
			yield return go;
			foreach (Transform c in go.tf.children.ToArray())
				foreach (GameObject d in Walk(c.go)) yield return d;
		}

		internal static Transform TransformOf(Object o) {
			GameObject go = o as GameObject;
			if (go != null) return go.tf;
			Component c = o as Component;
			return c != null ? c.transform : null;
		}

		// An asset object moved under a scene object (or back) changes side with its subtree.
		internal static void SetAsset(GameObject go, bool asset) {
			foreach (GameObject d in Walk(go)) d.asset = asset;
			if (!asset) Awaken(go);
		}

		internal static GameObject Find(string name) {
			if (name == null) return null;
			string[] parts = name.TrimStart('/').Split('/');
			bool fromRoot = name.StartsWith("/");
			foreach (GameObject root in roots.ToArray()) {
				foreach (GameObject go in Walk(root)) {
					if (go.destroyed || go.name != parts[0] || (fromRoot && go != root)) continue;
					Transform t = go.tf;
					for (int i = 1; i < parts.Length && t != null; i++) t = FindExisting(t, parts[i]);
					if (t != null && t.go.activeInHierarchy) return t.go;
				}
			}
			return null;
		}

		static Transform FindExisting(Transform t, string n) {
			foreach (Transform c in t.children) if (!c.destroyed && c.go.name == n) return c;
			return null;
		}

		// ---- placeholders ----
		internal static GameObject MakeChild(GameObject parent, string name) {
			GameObject child = new GameObject(name, true);
			child.placeholder = true;
			child.tf.SetParent(parent.tf, false);
			return child;
		}

		internal static Component MakeOnDemand(GameObject go, Type type) {
			if (type.IsAbstract || type.IsInterface || type == typeof(Transform) || !typeof(Component).IsAssignableFrom(type)) return null;
			return AddComponent(go, type, true);
		}

		// ---- components and lifecycle ----
		internal static Component AddComponent(GameObject go, Type type, bool awake) {
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) {
				Debug.LogError("AddComponent: cannot add " + type.Name);
				return null;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go.asset) {
				mb.registered = true;
				behaviours.Add(mb);
				if (awake && go.activeInHierarchy) Awake(mb);
			}
			return c;
		}

		static void Awake(MonoBehaviour b) {
			if (!b.awoken) {
				b.awoken = true;
				Call(b, "Awake");
			}
			if (b.isEnabled && !b.destroyed && b.go.activeInHierarchy) Call(b, "OnEnable");
		}

		// Runs Awake/OnEnable on every active behaviour under go (a scene object that just became live).
		internal static void Awaken(GameObject go) {
			foreach (GameObject d in Walk(go)) {
				if (d.asset || d.destroyed || !d.activeInHierarchy) continue;
				foreach (Component c in d.components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.destroyed) continue;
					if (!b.registered) { b.registered = true; behaviours.Add(b); }
					Awake(b);
				}
			}
		}

		internal static void ActivationChanged(GameObject go, bool nowActive) {
			if (go.asset) return;
			if (nowActive) { Awaken(go); return; }
			foreach (GameObject d in Walk(go)) {
				bool wasActive = true;
				for (Transform t = d.tf; t != go.tf; t = t.parentTf) if (!t.go.selfActive) { wasActive = false; break; }
				if (!wasActive) continue;
				foreach (Component c in d.components.ToArray()) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.destroyed) continue;
					coroutines.RemoveAll(co => { if (co.owner == b) { co.done = true; return true; } return false; });
					if (b.awoken && b.isEnabled) Call(b, "OnDisable");
				}
			}
		}

		internal static MethodInfo FindMethod(Type type, string name) { return FindMethod(type, name, false); }

		// The message method of that name, public or not, in the type or its bases; with an argument, the one-parameter overload first.
		internal static MethodInfo FindMethod(Type type, string name, bool withArg) {
			var key = (type, name, withArg);
			MethodInfo m;
			if (methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType) {
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					int n = mi.GetParameters().Length;
					if (n > 1) continue;
					if (m == null || (n == 1) == withArg) m = mi;
				}
			}
			methods[key] = m;
			return m;
		}

		// Calls a message method if the behaviour has one; an exception is logged and the frame goes on, as in Unity.
		internal static bool Call(MonoBehaviour b, string name) { return Invoke(b, FindMethod(b.GetType(), name), null, false); }
		internal static bool Call(Behaviour b, string name) {
			MonoBehaviour mb = b as MonoBehaviour;
			return mb != null && Call(mb, name);
		}

		static bool Invoke(MonoBehaviour b, MethodInfo m, object value, bool hasValue) {
			if (m == null) return false;
			object result;
			try {
				ParameterInfo[] ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1) {
					Type pt = ps[0].ParameterType;
					// A host's text argument (the Player's step) reaches a bool, int or float handler in its type.
					if (value is string && pt.IsPrimitive) value = Convert.ChangeType(value, pt, System.Globalization.CultureInfo.InvariantCulture);
					args = new object[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
				}
				result = m.Invoke(b, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return true;
			} catch (Exception e) when (e is ArgumentException || e is FormatException) {
				Debug.LogException(e);
				return true;
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null) StartCoroutine(b, routine, m.Name);
			return true;
		}

		internal static bool Deliver(GameObject go, string name, object value, bool hasValue) {
			if (go == null || go.asset || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				any |= Invoke(b, FindMethod(b.GetType(), name, hasValue), value, hasValue);
			}
			return any;
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options) {
			if (!Deliver(go, name, value, hasValue) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			if (routine == null) return null;
			if (owner.destroyed || owner.go == null || owner.go.asset || !owner.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner; c.root = routine; c.methodName = methodName;
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match) {
			coroutines.RemoveAll(c => { if (c.owner == (object)owner && match(c)) { c.done = true; return true; } return false; });
		}

		static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

		static void Advance(Coroutine c) {
			while (!c.done) {
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); } catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.done) return;
				if (!moved) {
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.yieldTick = tick;
				WaitForSeconds ws = y as WaitForSeconds;
				if (ws != null) c.until = scaledTime + ws.seconds;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame) {
			if (c.yieldTick >= tick) return false;
			object w = c.wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w == null) return true;
			if (w is WaitForSeconds) return scaledTime >= c.until;
			Coroutine other = w as Coroutine;
			if (other != null) return other.done;
			WWW www = w as WWW;
			if (www != null) return www.isDone;
			AsyncOperation op = w as AsyncOperation;
			if (op != null) return op.isDone;
			return true;
		}

		static void RunCoroutines(bool endOfFrame) {
			tick++;
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) continue;
				if (c.owner.destroyed) { Finish(c); continue; }
				if (Ready(c, endOfFrame)) Advance(c);
			}
		}

		// ---- destroy ----
		internal static void Destroy(Object obj, float t) {
			if (obj == null) return;
			if (t > 0) delayedDestroy.Add(new KeyValuePair<float, Object>(scaledTime + t, obj));
			else if (!pendingDestroy.Exists(x => ReferenceEquals(x, obj))) pendingDestroy.Add(obj);
		}

		internal static void DestroyNow(Object obj) {
			if (obj == null) return;
			GameObject go = obj as GameObject;
			if (go != null) { DestroyTree(go); return; }
			Component comp = obj as Component;
			if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
			if (comp != null) {
				DestroyComponent(comp, comp.go.activeInHierarchy);
				RemoveRef(comp.go.components, comp);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !c.go.asset) {
				if (b.awoken && b.isEnabled && active) Call(b, "OnDisable");
				if (b.awoken) Call(b, "OnDestroy");
				RemoveRef(behaviours, b);
				StopCoroutines(b, x => true);
			}
			c.destroyed = true;
		}

		static void DestroyTree(GameObject go) {
			List<GameObject> all = new List<GameObject>(Walk(go));
			foreach (GameObject d in all) {
				bool active = d.activeInHierarchy;
				foreach (Component c in d.components.ToArray()) if (!c.destroyed) DestroyComponent(c, active);
				d.destroyed = true;
			}
			if (go.tf.parentTf != null) RemoveRef(go.tf.parentTf.children, go.tf);
			else RemoveRef(roots, go);
		}

		// ---- instantiate ----
		internal static Object Clone(Object original, Transform parent) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcGo == null && srcComp == null) {
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject src = srcGo ?? srcComp.go;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, map);
			foreach (KeyValuePair<object, object> p in new List<KeyValuePair<object, object>>(map))
				if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map, 0);
			root.name = src.name + "(Clone)";
			if (parent != null) {
				root.tf.parentTf = parent;
				parent.children.Add(root.tf);
				if (parent.go.asset) return srcGo != null ? root : (Object)map[srcComp];
			} else {
				root.tf.localPosition = src.tf.position;
				root.tf.localRotation = src.tf.rotation;
				roots.Add(root);
			}
			foreach (GameObject d in Walk(root)) d.asset = false;
			Awaken(root);
			return srcGo != null ? root : (Object)map[srcComp];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map) {
			GameObject dst = new GameObject(src.name, true);
			map[src] = dst; map[src.tf] = dst.tf;
			dst.selfActive = src.selfActive; dst.layer = src.layer; dst.placeholder = src.placeholder;
			dst.tf.localPosition = src.tf.localPosition; dst.tf.localRotation = src.tf.localRotation; dst.tf.localScale = src.tf.localScale;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = dst;
				Behaviour b = copy as Behaviour;
				if (b != null) b.isEnabled = ((Behaviour)c).isEnabled;
				dst.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform ct in src.tf.children) {
				if (ct.destroyed) continue;
				GameObject child = CopyTree(ct.go, map);
				child.tf.parentTf = dst.tf;
				dst.tf.children.Add(child.tf);
			}
			return dst;
		}

		static bool Copyable(Type t) {
			// Every struct and array counts as copyable here, while Unity keeps a custom struct
			// only when it is marked [Serializable].
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || t.IsArray) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || typeof(IEnumerator).IsAssignableFrom(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsInterface;
		}

		// Copies the fields that Unity keeps with an object: in the game's classes the public ones,
		// in the engine's and plug-ins' stand-ins all their state; never [NonSerialized], delegates or dictionaries.
		// References into the copied tree point at the copies.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth) {
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				string asm = t.Assembly.GetName().Name;
				bool standIn = asm == "UnityEngine" || asm == "Plugins";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly || !Copyable(f.FieldType)) continue;
					// Private fields of the game's classes are skipped even with [SerializeField],
					// which Unity would copy.
					if (!standIn && !f.IsPublic) continue;
					f.SetValue(dst, CloneValue(f.GetValue(src), map, depth));
				}
			}
		}

		static object CloneValue(object v, Dictionary<object, object> map, int depth) {
			if (v == null) return null;
			object mapped;
			if (map.TryGetValue(v, out mapped)) return mapped;
			Type t = v.GetType();
			if ((v is Object || t.IsPrimitive || t.IsEnum || v is string || t.IsValueType)) return v;
			if (depth > 7) return v;
			Array arr = v as Array;
			if (arr != null) {
				Array copy = (Array)arr.Clone();
				if (!t.GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
				return copy;
			}
			IList list = v as IList;
			if (list != null && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in list) copy.Add(CloneValue(e, map, depth + 1));
				return copy;
			}
			object obj = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, obj, map, depth + 1);
			return obj;
		}

		// ---- frame ----
		internal static void Step() {
			WWW.WaitPending();
			float fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
			// Each frame lasts exactly 1/targetFrameRate seconds (1/30 ≈ 0.0333 at the default),
			// where Unity measures the real time between frames; a rate of zero or less falls back
			// to 30, whereas in Unity -1 means the platform default.
			float dt = 1f / fps;
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			clock += 1.0 / fps;
			scaledClock += 1.0 / fps * Time.timeScale;
			// Both follow the unscaled clock here, whereas Unity's Time.time is scaled by
			// timeScale and realtimeSinceStartup is wall-clock time.
			Time.time = Time.realtimeSinceStartup = (float)clock;
			Time.frameCount++;
			scaledTime = (float)scaledClock;
			// What the host's taps between frames destroyed goes before this frame starts it, as the tap's own frame ends first.
			while (pendingDestroy.Count > 0) {
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}

			for (int pass = 0; pass < 10; pass++) {
				bool any = false;
				foreach (MonoBehaviour b in behaviours.ToArray()) {
					if (b.started || b.destroyed || !b.awoken || b.go.asset || !b.isActiveAndEnabled) continue;
					b.started = true;
					any = true;
					Call(b, "Start");
				}
				if (!any) break;
			}
			// FixedUpdate runs exactly once per frame, before Update, rather than on Unity's fixed
			// timestep, which can run it zero or several times in a frame.
			Each("FixedUpdate");
			Each("Update");
			RunCoroutines(false);
			Each("LateUpdate");
			RunCoroutines(true);
			EndOfFrame();
		}

		static void Each(string message) {
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (!b.started || b.destroyed || b.go.asset || !b.isActiveAndEnabled) continue;
				MethodInfo m = FindMethod(b.GetType(), message);
				if (m != null) Invoke(b, m, null, false);
			}
		}

		internal static void EndOfFrame() {
			foreach (KeyValuePair<float, Object> p in delayedDestroy.ToArray())
				if (scaledTime >= p.Key) { delayedDestroy.Remove(p); Destroy(p.Value, 0f); }
			while (pendingDestroy.Count > 0) {
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject root in roots.ToArray()) if (!root.dontDestroyOnLoad) DestroyTree(root);
				Application.loadedLevelName = level;
				Time.timeSinceLevelLoadStart = Time.time;
				if (EngineHost.SceneBuilder != null) EngineHost.SceneBuilder(level);
			}
		}

		internal static void Reset() {
			foreach (GameObject root in roots) foreach (GameObject d in Walk(root)) {
				d.destroyed = true;
				foreach (Component c in d.components) c.destroyed = true;
			}
			roots.Clear(); behaviours.Clear(); pendingDestroy.Clear(); delayedDestroy.Clear();
			foreach (Coroutine c in coroutines) c.done = true;
			coroutines.Clear();
			pendingLevel = null;
			scaledTime = 0; tick = 0; clock = scaledClock = 0;
			Time.Reset();
			Application.targetFrameRate = 30;
			Application.loadedLevelName = "";
			Resources.Clear();
			PlayerPrefs.Reload();
			Random.InitState(1);
		}
	}

	public static class EngineHost {
		public static Action<string> SceneBuilder;
		// The Player sets it: called with each placeholder prefab as it is made, to add the scripts its root carried.
		public static Action<string, GameObject> PrefabBuilder;
		public static string ResourcesPath = Environment.GetEnvironmentVariable("GAME_RESOURCES");
		public static void Step() { Engine.Step(); }
		public static void Run(float seconds) {
			float end = Time.time + seconds - 1e-4f;
			while (Time.time < end) Engine.Step();
		}
		public static void Reset() { Engine.Reset(); }
		// A touch at a screen point for the frame that it is pressed (or released) in.
		public static void Touch(Vector3 point, bool pressed) {
			Input.mousePosition = point;
			Input.down = pressed;
			Input.up = !pressed;
			Engine.Step();
			Input.down = Input.up = false;
		}
		public static List<GameObject> Roots { get { return Engine.roots; } }
		// Marks a scene object whose content is missing art: its children and components are made on demand.
		public static void MakePlaceholder(GameObject go) { go.placeholder = true; }
	}
}
