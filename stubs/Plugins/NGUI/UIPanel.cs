// NGUI stand-in: panels, scroll views and the spring that moves them, kept as state and moved over virtual time; nothing is clipped or drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public int depth;
	public int sortingOrder;
	public Vector2 clipOffset;
	public Vector4 clipRange;

	float mAlpha = 1f;

	public float alpha {
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	// Rebuilds the draw calls in NGUI; there is nothing to draw.
	public void Refresh() {
	}
}

public class UIScrollView : MonoBehaviour {
	public enum DragEffect { None, MomentumAndSpring }
	public enum Movement { Horizontal, Vertical, Custom }

	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public Movement movement = Movement.Horizontal;
	public Vector2 customMovement;
	public UIScrollBar verticalScrollBar;

	Vector3 startPosition;

	void Awake() {
		startPosition = transform.localPosition;
	}

	// Bounds of the widgets under the scroll view, in its local space.
	public Bounds bounds {
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
	}

	// A press stops the spring that is moving the view.
	public void Press(bool pressed) {
		if (pressed) {
			SpringPanel sp = NGUITools.FindComponent<SpringPanel>(gameObject);
			if (sp != null) {
				sp.enabled = false;
			}
		}
	}

	// Scrolls back to where the view started; the clip offset follows the move, as the spring does.
	public void ResetPosition() {
		Press(true);
		Vector3 moved = transform.localPosition - startPosition;
		transform.localPosition = startPosition;
		UIPanel panel = NGUITools.FindComponent<UIPanel>(gameObject);
		if (panel != null) {
			panel.clipOffset += new Vector2(moved.x, moved.y);
		}
	}

	// Scroll bars are only drawn.
	public void UpdateScrollbars() {
	}
}

public class UIScrollBar : MonoBehaviour {
}

// Springs a panel's local position to target; the panel's clip offset moves the other way, so the content stays in place.
public class SpringPanel : MonoBehaviour {
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	void Update() {
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
		if ((after - target).sqrMagnitude < 0.0001f) {
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		UIPanel panel = NGUITools.FindComponent<UIPanel>(gameObject);
		if (panel != null) {
			panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength) {
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) {
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}

// Drag of a camera by the pointer; with no device there is no drag, only the state the game sets.
public class UIDraggableCamera : MonoBehaviour {
	public Vector2 scale = Vector2.one;

	// No drag is under way without a device, so a press has nothing to stop.
	public void Press(bool isPressed) {
	}
}

public class UIDragCamera : MonoBehaviour {
	public UIDraggableCamera draggableCamera;
}
