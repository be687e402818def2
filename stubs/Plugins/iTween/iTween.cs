// Stand-in for the iTween tweening library: each tween is an iTween component that moves its value over the engine's time, then sends its callbacks by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	/// <summary>
	/// This enum holds only part of iTween's ease types (easeInQuad and spring, for example, are
	/// missing), so ReadEase's Enum.Parse throws on such a name, where iTween eases it.
	/// </summary>
	public enum EaseType {
		linear,
		easeInSine, easeOutSine, easeInOutSine,
		easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInExpo, easeOutExpo,
		easeInCirc, easeOutCirc,
		easeInBack, easeOutBack, easeInOutBack,
		easeOutElastic
	}

	/// <summary>
	/// iTween also has loop, which restarts a tween from its start; only none and pingPong exist
	/// here.
	/// </summary>
	public enum LoopType {
		none,
		pingPong
	}

	const float DefaultTime = 1f;
	const EaseType DefaultEase = EaseType.easeOutExpo;

	string type;
	Hashtable args;
	bool isLocal;
	bool ignoreTimeScale;
	bool isFrom;
	float time;
	float delay;
	EaseType ease;
	LoopType loop;
	float elapsed;
	float lastRealtime;
	bool isRunning;
	bool isPaused;
	bool isStopped;
	bool isValueVector;
	Vector3 from;
	Vector3 to;
	Vector3 origin;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable(args.Length / 2);
		// An unpaired last argument is dropped here, unlike iTween, whose Hash logs an error and
		// returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) {
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Launch(target, "move", args, false);
	}

	public static void MoveFrom(GameObject target, Hashtable args) {
		Launch(target, "move", args, true);
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time) {
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		Launch(target, "scale", args, false);
	}

	public static void ScaleFrom(GameObject target, Hashtable args) {
		Launch(target, "scale", args, true);
	}

	public static void RotateTo(GameObject target, Hashtable args) {
		Launch(target, "rotate", args, false);
	}

	public static void ValueTo(GameObject target, Hashtable args) {
		Launch(target, "value", args, false);
	}

	public static void PunchScale(GameObject target, Vector3 amount, float time) {
		Launch(target, "punchscale", Hash("amount", amount, "time", time), false);
	}

	public static void PunchPosition(GameObject target, Vector3 amount, float time) {
		Launch(target, "punchposition", Hash("amount", amount, "time", time, "islocal", true), false);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time) {
		Launch(target, "shake", Hash("amount", amount, "time", time), false);
	}

	public static void ShakePosition(GameObject target, Hashtable args) {
		Launch(target, "shake", args, false);
	}

	public static void Stop(GameObject target) {
		Stop(target, null, false);
	}

	public static void Stop(GameObject target, string type) {
		Stop(target, type, false);
	}

	public static void Stop(GameObject target, bool includeChildren) {
		Stop(target, null, includeChildren);
	}

	public static void StopByName(GameObject target, string name) {
		foreach (iTween tween in target.GetComponents<iTween>()) {
			if (name.Equals(tween.args["name"])) {
				tween.isStopped = true;
				Destroy(tween);
			}
		}
	}

	public static void Pause(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) {
			tween.isPaused = true;
		}
	}

	public static void Resume(GameObject target) {
		foreach (iTween tween in target.GetComponents<iTween>()) {
			tween.isPaused = false;
		}
	}

	static void Stop(GameObject target, string type, bool includeChildren) {
		iTween[] tweens = includeChildren ? target.GetComponentsInChildren<iTween>() : target.GetComponents<iTween>();
		foreach (iTween tween in tweens) {
			if (type == null || tween.type.StartsWith(type.ToLowerInvariant())) {
				tween.isStopped = true;
				Destroy(tween);
			}
		}
	}

	static void Launch(GameObject target, string type, Hashtable args, bool isFrom) {
		// Tweens of the same type already on the object keep running here, unlike iTween, which
		// stops them when the new one starts.
		iTween tween = target.AddComponent<iTween>();
		tween.Init(type, args, isFrom);
	}

	void Init(string type, Hashtable args, bool isFrom) {
		this.type = type;
		this.isFrom = isFrom;
		this.args = new Hashtable();
		foreach (DictionaryEntry entry in args) {
			this.args[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		}
		isLocal = Bool("islocal");
		ignoreTimeScale = Bool("ignoretimescale");
		time = this.args.ContainsKey("time") ? Convert.ToSingle(this.args["time"]) : DefaultTime;
		delay = this.args.ContainsKey("delay") ? Convert.ToSingle(this.args["delay"]) : 0f;
		ease = ReadEase(this.args["easetype"]);
		loop = this.args["looptype"] is LoopType ? (LoopType)this.args["looptype"] : LoopType.none;
		lastRealtime = Time.realtimeSinceStartup;
		if (isFrom) {
			// A "from" tween shows its given value at once and then runs back to where the object was.
			Vector3 current = Read();
			Vector3 given = Target(current);
			Write(given);
			from = given;
			to = current;
		}
	}

	bool Bool(string key) {
		return args[key] is bool && (bool)args[key];
	}

	static EaseType ReadEase(object value) {
		if (value is EaseType) {
			return (EaseType)value;
		}
		if (value is string) {
			return (EaseType)Enum.Parse(typeof(EaseType), (string)value, true);
		}
		return DefaultEase;
	}

	void Update() {
		float delta = ignoreTimeScale ? Time.realtimeSinceStartup - lastRealtime : Time.deltaTime;
		lastRealtime = Time.realtimeSinceStartup;
		if (isStopped || isPaused) {
			return;
		}
		elapsed += delta;
		if (elapsed < delay) {
			return;
		}
		if (!isRunning) {
			Begin();
		}
		float percent = time > 0f ? (elapsed - delay) / time : 1f;
		if (percent < 1f) {
			Apply(percent);
			return;
		}
		Apply(1f);
		if (loop == LoopType.pingPong) {
			Vector3 turn = from;
			from = to;
			to = turn;
			elapsed = delay;
			return;
		}
		isStopped = true;
		Destroy(this);
		if (args["oncomplete"] is string) {
			Send((string)args["oncomplete"], args["oncompletetarget"] as GameObject, args["oncompleteparams"]);
		}
	}

	/// <summary>
	/// No onstart callback is sent, unlike iTween, which sends it when the tween begins.
	/// </summary>
	void Begin() {
		isRunning = true;
		if (type == "value") {
			isValueVector = args["from"] is Vector3;
			// Only float and Vector3 values are tweened, unlike iTween's ValueTo, which also
			// tweens Color, Vector2 and Rect.
			from = isValueVector ? (Vector3)args["from"] : new Vector3(Convert.ToSingle(args["from"]), 0f, 0f);
			to = isValueVector ? (Vector3)args["to"] : new Vector3(Convert.ToSingle(args["to"]), 0f, 0f);
		} else if (type == "punchscale" || type == "punchposition" || type == "shake") {
			origin = Read();
			to = args["amount"] is Vector3 ? (Vector3)args["amount"] : Axes(Vector3.zero);
		} else if (!isFrom) {
			from = Read();
			to = Target(from);
		}
		if (type == "move" && args.ContainsKey("speed") && !args.ContainsKey("time")) {
			time = Vector3.Distance(from, to) / Convert.ToSingle(args["speed"]);
		}
	}

	// The value the tween runs to: "position"/"scale" if given, with "x", "y", "z" replacing single axes.
	Vector3 Target(Vector3 current) {
		Vector3 target = current;
		// A rotate tween reads no "rotation" argument here, so RotateTo ends at the current angles
		// with only "x", "y" and "z" replaced, unlike iTween, which takes "rotation" as a Vector3
		// or Transform.
		object whole = type == "move" ? args["position"] : type == "scale" ? args["scale"] : null;
		if (whole is Vector3) {
			target = (Vector3)whole;
		} else if (whole is Transform) {
			target = isLocal ? ((Transform)whole).localPosition : ((Transform)whole).position;
		}
		return Axes(target);
	}

	Vector3 Axes(Vector3 value) {
		if (args.ContainsKey("x")) {
			value.x = Convert.ToSingle(args["x"]);
		}
		if (args.ContainsKey("y")) {
			value.y = Convert.ToSingle(args["y"]);
		}
		if (args.ContainsKey("z")) {
			value.z = Convert.ToSingle(args["z"]);
		}
		return value;
	}

	Vector3 Read() {
		switch (type) {
		case "scale":
		case "punchscale":
			return transform.localScale;
		case "rotate":
			return isLocal ? transform.localEulerAngles : transform.eulerAngles;
		default:
			return isLocal ? transform.localPosition : transform.position;
		}
	}

	void Write(Vector3 value) {
		switch (type) {
		case "scale":
		case "punchscale":
			transform.localScale = value;
			break;
		case "rotate":
			if (isLocal) {
				transform.localEulerAngles = value;
			} else {
				transform.eulerAngles = value;
			}
			break;
		default:
			if (isLocal) {
				transform.localPosition = value;
			} else {
				transform.position = value;
			}
			break;
		}
	}

	void Apply(float percent) {
		switch (type) {
		case "value":
			Vector3 value = from + (to - from) * Ease(ease, percent);
			if (args["onupdate"] is string) {
				Send((string)args["onupdate"], args["onupdatetarget"] as GameObject, isValueVector ? (object)value : value.x);
			}
			break;
		case "punchscale":
		case "punchposition":
			float wave = (float)(Math.Sin(percent * Math.PI * 4.0) * (1.0 - percent));
			Write(origin + to * wave);
			break;
		case "shake":
			float left = 1f - percent;
			Vector3 offset = new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z));
			Write(percent < 1f ? origin + offset * left : origin);
			break;
		default:
			Write(from + (to - from) * Ease(ease, percent));
			break;
		}
	}

	void Send(string method, GameObject target, object value) {
		if (ReferenceEquals(target, null)) {
			target = gameObject;
		}
		if (target == null) {
			return;
		}
		if (value == null) {
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		} else {
			target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	static float Ease(EaseType ease, float t) {
		const double back = 1.70158;
		const double backInOut = back * 1.525;
		double x = t;
		switch (ease) {
		case EaseType.easeInSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
		case EaseType.easeOutSine: return (float)Math.Sin(x * Math.PI / 2);
		case EaseType.easeInOutSine: return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
		case EaseType.easeOutQuad: return (float)(1 - (1 - x) * (1 - x));
		case EaseType.easeInOutQuad: return (float)(x < 0.5 ? 2 * x * x : 1 - Math.Pow(-2 * x + 2, 2) / 2);
		case EaseType.easeInCubic: return (float)(x * x * x);
		case EaseType.easeOutCubic: return (float)(1 - Math.Pow(1 - x, 3));
		case EaseType.easeInOutCubic: return (float)(x < 0.5 ? 4 * x * x * x : 1 - Math.Pow(-2 * x + 2, 3) / 2);
		case EaseType.easeInExpo: return (float)(x <= 0 ? 0 : Math.Pow(2, 10 * x - 10));
		case EaseType.easeOutExpo: return (float)(x >= 1 ? 1 : 1 - Math.Pow(2, -10 * x));
		case EaseType.easeInCirc: return (float)(1 - Math.Sqrt(1 - x * x));
		case EaseType.easeOutCirc: return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
		case EaseType.easeInBack: return (float)((back + 1) * x * x * x - back * x * x);
		case EaseType.easeOutBack: return (float)(1 + (back + 1) * Math.Pow(x - 1, 3) + back * Math.Pow(x - 1, 2));
		case EaseType.easeInOutBack:
			return (float)(x < 0.5
				? Math.Pow(2 * x, 2) * ((backInOut + 1) * 2 * x - backInOut) / 2
				: (Math.Pow(2 * x - 2, 2) * ((backInOut + 1) * (2 * x - 2) + backInOut) + 2) / 2);
		case EaseType.easeOutElastic:
			return (float)(x <= 0 ? 0 : x >= 1 ? 1 : Math.Pow(2, -10 * x) * Math.Sin((10 * x - 0.75) * (2 * Math.PI / 3)) + 1);
		default: return t;
		}
	}
}
