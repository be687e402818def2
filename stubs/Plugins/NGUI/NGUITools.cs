// NGUI stand-in: helpers that add, destroy and re-layer children, the label markup escape, and shared layout sums.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools {
	// An instance of prefab (its scripts wake as it is made, before it has a parent), then put under parent, at the
	// parent's origin, on the parent's layer.
	public static GameObject AddChild(this GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Takes a game object out of its parent at once (callers count the children right after), then destroys it.
	public static void Destroy(Object obj) {
		if (obj == null) {
			return;
		}
		GameObject go = obj as GameObject;
		if (go != null) {
			go.transform.parent = null;
		}
		Object.Destroy(obj);
	}

	public static void DestroyChildren(Transform t) {
		for (int i = t.childCount - 1; i >= 0; i--) {
			Destroy(t.GetChild(i).gameObject);
		}
	}

	// Sets the layer of go and of everything under it.
	public static void SetLayer(GameObject go, int layer) {
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) {
			SetLayer(t.GetChild(i).gameObject, layer);
		}
	}

	// The first T on go, or null; unlike GetComponent it never adds one to a placeholder object.
	internal static T FindComponent<T>(GameObject go) where T : Component {
		T[] found = go.GetComponents<T>();
		return found.Length > 0 ? found[0] : null;
	}
}

public static class NGUIText {
	// Writes '[' as "[[]", which a label shows as a plain '[' and never reads as the start of markup.
	public static string EscapeSymbols(string text) {
		return text == null ? null : text.Replace("[", "[[]");
	}
}

internal static class NGUIMath {
	// Bounds of the enabled widgets under content (itself included), in relativeTo's local space; without widgets, a point at
	// content's position.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) {
		Vector3 lo = Vector3.zero, hi = Vector3.zero;
		bool any = false;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>()) {
			if (!w.enabled) {
				continue;
			}
			Vector2 min, max;
			w.GetRect(out min, out max);
			for (int corner = 0; corner < 4; corner++) {
				Vector3 local = new Vector3(corner % 2 == 0 ? min.x : max.x, corner < 2 ? min.y : max.y, 0f);
				Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(local));
				lo = any ? Vector3.Min(lo, p) : p;
				hi = any ? Vector3.Max(hi, p) : p;
				any = true;
			}
		}
		if (!any) {
			return new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
		}
		Bounds b = new Bounds();
		b.SetMinMax(lo, hi);
		return b;
	}

	// The active children of parent in order, or by name when sortByName: what a grid or a table lays out.
	public static List<Transform> ActiveChildren(Transform parent, bool sortByName) {
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++) {
			Transform t = parent.GetChild(i);
			if (t.gameObject.activeSelf) {
				list.Add(t);
			}
		}
		if (sortByName) {
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		return list;
	}
}
