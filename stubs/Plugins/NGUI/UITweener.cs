// NGUI stand-in: tweens that move a value from its current state to a target over the engine's virtual time, then stop.
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	// Runs on unscaled time unless set false.
	public bool ignoreTimeScale = true;

	float factor;

	void Update() {
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		factor = duration > 0f ? factor + delta / duration : 1f;
		if (factor >= 1f) {
			factor = 1f;
			enabled = false;
		}
		OnUpdate(factor);
	}

	// Sets the tweened value at factor (0 = from, 1 = to).
	protected abstract void OnUpdate(float factor);

	// The tween of type T on go (added if missing), restarted over duration.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T tween = go.GetComponent<T>();
		if (tween == null) {
			tween = go.AddComponent<T>();
		}
		tween.duration = duration;
		tween.factor = 0f;
		tween.enabled = true;
		return tween;
	}

	// With no duration the tween lands on its target at once.
	protected static T Started<T>(T tween) where T : UITweener {
		if (tween.duration <= 0f) {
			tween.factor = 1f;
			tween.OnUpdate(1f);
			tween.enabled = false;
		}
		return tween;
	}
}

// Fades the alpha of the panel or widget on its object.
public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	float value {
		get {
			UIPanel panel = NGUITools.FindComponent<UIPanel>(gameObject);
			if (panel != null) {
				return panel.alpha;
			}
			UIWidget widget = NGUITools.FindComponent<UIWidget>(gameObject);
			return widget != null ? widget.alpha : 1f;
		}
		set {
			UIPanel panel = NGUITools.FindComponent<UIPanel>(gameObject);
			if (panel != null) {
				panel.alpha = value;
				return;
			}
			UIWidget widget = NGUITools.FindComponent<UIWidget>(gameObject);
			if (widget != null) {
				widget.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor) {
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = tween.value;
		tween.to = alpha;
		return Started(tween);
	}
}

// Moves its object's local position.
public class TweenPosition : UITweener {
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor) {
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		TweenPosition tween = Begin<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		return Started(tween);
	}
}

// Changes a widget's height.
public class TweenHeight : UITweener {
	public int from = 100;
	public int to = 100;

	UIWidget widget;

	protected override void OnUpdate(float factor) {
		widget.height = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
	}

	public static TweenHeight Begin(UIWidget widget, float duration, int height) {
		TweenHeight tween = Begin<TweenHeight>(widget.gameObject, duration);
		tween.widget = widget;
		tween.from = widget.height;
		tween.to = height;
		return Started(tween);
	}
}
