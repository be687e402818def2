/*
 * Builds small scenes on the static engine and checks the lifecycle order, coroutines on virtual
 * time, prefabs made up on demand, tree copying by Instantiate, deferred Destroy and SendMessage.
 * The constructor resets the engine before each test.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in's own rules, which the game's jobs rest on. The engine is static: these tests share one collection.
[Collection("Engine")]
public class EngineTests {
	/// <summary>
	/// Logs each lifecycle call and message it gets, so tests assert order by comparing the log.
	/// </summary>
	class Recorder : MonoBehaviour {
		public List<string> log = new List<string>();
		void Awake() { log.Add("Awake"); }
		void OnEnable() { log.Add("OnEnable"); }
		void Start() { log.Add("Start"); }
		void Update() { log.Add("Update"); }
		void OnDestroy() { log.Add("OnDestroy"); }
		void hit(int damage) { log.Add("hit " + damage); }
		public IEnumerator waitThenMark(float seconds) {
			yield return new WaitForSeconds(seconds);
			log.Add("waited");
			yield return StartCoroutine(nested());
			log.Add("after nested");
		}
		/// <summary>
		/// Yields one frame first, so "after nested" can only follow once the outer routine has
		/// waited for it.
		/// </summary>
		IEnumerator nested() { yield return null; log.Add("nested"); }
	}

	/// <summary>
	/// A reference inside the copied tree, a plain value, and a reference outside it.
	/// </summary>
	class Holder : MonoBehaviour {
		public Transform target;
		public int count;
		public Transform outside;
	}

	public EngineTests() { EngineHost.Reset(); }

	[Fact]
	public void AwakeRunsAtAddComponentAndStartBeforeFirstUpdate() {
		Recorder r = new GameObject("unit").AddComponent<Recorder>();
		Assert.Equal(new[] { "Awake", "OnEnable" }, r.log);
		// Start runs once before the first Update; the second Step adds only an Update.
		EngineHost.Step();
		EngineHost.Step();
		Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "Update" }, r.log);
	}

	[Fact]
	public void CoroutineWaitsOnVirtualTimeAndNestedRoutines() {
		Recorder r = new GameObject("unit").AddComponent<Recorder>();
		r.StartCoroutine(r.waitThenMark(2f));
		// 1.5 of the 2 seconds pass, then 0.6 more ends the wait at 2.1; the last 0.2 covers the
		// nested frame.
		EngineHost.Run(1.5f);
		Assert.DoesNotContain("waited", r.log);
		EngineHost.Run(0.6f);
		Assert.Contains("waited", r.log);
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { "waited", "nested", "after nested" }, r.log.FindAll(s => !s.StartsWith("Update") && s != "Awake" && s != "OnEnable" && s != "Start"));
	}

	[Fact]
	public void PlaceholderMakesChildrenAndComponentsOnDemand() {
		// An unknown path still gives a GameObject named after its last segment; asking it for a
		// child or component makes one.
		GameObject prefab = Resources.Load("prefabs/UnitDialog/NoSuchDialog") as GameObject;
		Assert.Equal("NoSuchDialog", prefab.name);
		GameObject dialog = Object.Instantiate(prefab) as GameObject;
		Transform label = dialog.transform.Find("Panel/Label");
		Assert.NotNull(label);
		Assert.Same(label, dialog.transform.Find("Panel").Find("Label"));
		Recorder r = label.GetComponent<Recorder>();
		Assert.NotNull(r);
		Assert.Equal(new[] { "Awake", "OnEnable" }, r.log);
		Assert.Null(GameObject.Find("NoSuchDialog"));
		Assert.Null(new GameObject("plain").transform.Find("Panel"));
	}

	[Fact]
	public void InstantiateCopiesTreeAndRemapsReferences() {
		GameObject src = new GameObject("item");
		Transform icon = new GameObject("icon").transform;
		icon.parent = src.transform;
		icon.localPosition = new Vector3(1, 2, 0);
		Transform elsewhere = new GameObject("elsewhere").transform;
		Holder h = src.AddComponent<Holder>();
		h.target = icon; h.count = 7; h.outside = elsewhere;

		GameObject copy = Object.Instantiate(src) as GameObject;
		Holder hc = copy.GetComponent<Holder>();
		Assert.Equal("item(Clone)", copy.name);
		Assert.NotSame(h, hc);
		Assert.Equal(7, hc.count);
		// The copy's reference into its tree points at its own child, while the outside reference
		// is kept.
		Assert.Same(copy.transform.Find("icon"), hc.target);
		Assert.NotSame(icon, hc.target);
		Assert.Equal(new Vector3(1, 2, 0), hc.target.localPosition);
		Assert.Same(elsewhere, hc.outside);
	}

	[Fact]
	public void DestroyTakesEffectAtEndOfFrame() {
		GameObject go = new GameObject("unit");
		Recorder r = go.AddComponent<Recorder>();
		Object.Destroy(go);
		// It still compares non-null until the next Step.
		Assert.True(go != null);
		Assert.DoesNotContain("OnDestroy", r.log);
		EngineHost.Step();
		Assert.True(go == null);
		Assert.False(r);
		Assert.Contains("OnDestroy", r.log);
		Assert.DoesNotContain(go, EngineHost.Roots);
	}

	[Fact]
	public void SendMessageReachesPrivateMethod() {
		GameObject go = new GameObject("unit");
		Recorder r = go.AddComponent<Recorder>();
		go.SendMessage("hit", 5, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("noSuchMethod", SendMessageOptions.DontRequireReceiver);
		Assert.Contains("hit 5", r.log);
	}
}
