// Engine stand-in: the object tree (Object, GameObject, Component, Transform, Behaviour, MonoBehaviour).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum PrimitiveType { Plane = 4 }

	public class Object {
		static int nextId = 1;
		int instanceId = nextId++;
		internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.instanceId = nextId++; return o; }
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) {
			Object other = o as Object;
			if (o != null && (object)other == null) return false;
			return this == other;
		}
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Object copy = Engine.Clone(original, null);
			Transform t = Engine.TransformOf(copy);
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
		public static void DestroyObject(Object obj) { Engine.Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) {
			Transform t = Engine.TransformOf(target);
			if (t != null) t.root.gameObject.dontDestroyOnLoad = true;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal Transform tf;
		internal bool selfActive = true;
		internal bool asset;          // a loaded prefab or a placeholder asset: not in the scene, no messages
		internal bool placeholder;    // blank stand-in for missing art: children and components made on demand
		internal bool dontDestroyOnLoad;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false) {
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asAsset) {
			this.name = name;
			asset = asAsset;
			tf = new Transform();
			tf.go = this;
			components.Add(tf);
			if (!asset) Engine.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tf; } }
		public int layer { get; set; }
		public bool activeSelf { get { return selfActive; } }
		public bool activeInHierarchy {
			get {
				for (Transform t = tf; t != null; t = t.parentTf) if (!t.go.selfActive) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		public void SetActive(bool value) {
			if (selfActive == value) return;
			bool was = activeInHierarchy;
			selfActive = value;
			if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type, true); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) {
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return placeholder ? Engine.MakeOnDemand(this, type) : null;
		}
		public Component GetComponent(string type) {
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Array.ConvertAll(GetComponents(typeof(T)), c => (T)(object)c); }
		public Component[] GetComponents(Type type) {
			return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T), false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) {
			foreach (GameObject go in Engine.Walk(this)) {
				if (!includeInactive && !go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return placeholder ? Engine.MakeOnDemand(this, type) : null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			List<Component> found = new List<Component>();
			foreach (GameObject go in Engine.Walk(this)) {
				if (!includeInactive && !go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			Component made = found.Count == 0 && placeholder ? Engine.MakeOnDemand(this, type) : null;
			if (made != null) found.Add(made);
			return found.ToArray();
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type) {
			for (Transform t = tf; t != null; t = t.parentTf) {
				if (!t.go.activeInHierarchy) continue;
				foreach (Component c in t.go.components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}
		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options); }

		public static GameObject Find(string name) { return Engine.Find(name); }
		public static GameObject CreatePrimitive(PrimitiveType type) {
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			// Every primitive gets a BoxCollider here, unlike Unity, which gives a Plane a
			// MeshCollider.
			go.AddComponent<BoxCollider>();
			return go;
		}
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go != null ? go.tf : null; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
	}

	public class Transform : Component, IEnumerable {
		internal Transform parentTf;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;

		public Transform parent { get { return parentTf; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == parentTf) return;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			bool was = go.activeInHierarchy;
			if (parentTf != null) Engine.RemoveRef(parentTf.children, this);
			else Engine.RootRemoved(go);
			parentTf = p;
			bool assetChanged = p != null && p.go.asset != go.asset;
			if (p != null) p.children.Add(this);
			else Engine.RootAdded(go);
			if (worldPositionStays) {
				position = wp; rotation = wr;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				ls = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
			}
			if (assetChanged) Engine.SetAsset(go, p.go.asset);
			else if (was != go.activeInHierarchy) Engine.ActivationChanged(go, !was);
		}
		internal Transform root { get { Transform t = this; while (t.parentTf != null) t = t.parentTf; return t; } }
		public int childCount { get { return children.Count; } }
		// On a placeholder, a missing child is made blank.
		public Transform GetChild(int index) {
			while (go.placeholder && index >= children.Count) Engine.MakeChild(go, "child" + children.Count);
			return children[index];
		}
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
		// Finds a child by name or by path "a/b"; on a placeholder, a missing child is made blank.
		public Transform Find(string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) {
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children) if (!c.destroyed && c.go.name == part) { next = c; break; }
				if (next == null) {
					if (!t.go.placeholder) return null;
					next = Engine.MakeChild(t.go, part).tf;
				}
				t = next;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
		internal Vector3 lossyScale {
			get { Vector3 s = ls; for (Transform t = parentTf; t != null; t = t.parentTf) s = Vector3.Scale(s, t.ls); return s; }
		}
		public Vector3 position {
			get { return parentTf != null ? parentTf.TransformPoint(lp) : lp; }
			set { lp = parentTf != null ? parentTf.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation {
			get { return parentTf != null ? parentTf.rotation * lr : lr; }
			set { lr = parentTf != null ? Quaternion.Inverse(parentTf.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 r = lr * Vector3.Scale(ls, p) + lp;
			return parentTf != null ? parentTf.TransformPoint(r) : r;
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (parentTf != null) p = parentTf.InverseTransformPoint(p);
			Vector3 q = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(ls.x != 0 ? q.x / ls.x : q.x, ls.y != 0 ? q.y / ls.y : q.y, ls.z != 0 ? q.z / ls.z : q.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public void Rotate(float x, float y, float z) { lr = lr * Quaternion.Euler(x, y, z); }
	}

	public class Behaviour : Component {
		internal bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (go != null && !go.asset && go.activeInHierarchy && awoken) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		internal bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
		internal bool awoken, started, registered;
	}

	public class MonoBehaviour : Behaviour {

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r = m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			IEnumerator e = r as IEnumerator;
			return e != null ? Engine.StartCoroutine(this, e, methodName) : null;
		}
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.root == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public static void print(object message) { Debug.Log(message); }
	}
}
