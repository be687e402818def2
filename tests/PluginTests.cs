/*
 * Exercises the library pieces the game's jobs rely on: Spine track entries and their End events,
 * the JsonFx writer checked against Newtonsoft's parser, iTween's motion and its by-name
 * callbacks, and the IAP manager's record of purchases. Tests that advance engine time call
 * EngineHost.Reset first, so objects, tweens and timers left by earlier tests cannot move the
 * numbers. Receiver is the target that iTween's completion and update messages reach.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The rules of the plug-in and SDK stand-ins that the game's jobs rest on.
[Collection("Engine")]
public class PluginTests {
	/// <summary>
	/// iTween finds these private methods only by their names "moved" and "valueChanged", so
	/// renaming either silently drops the callback. lastValue starts at -1 rather than 0 because
	/// the ValueTo below starts at 0, and -1 shows whether onupdate ever ran.
	/// </summary>
	class Receiver : MonoBehaviour {
		public GameObject completedWith;
		public float lastValue = -1f;

		void moved(GameObject param) {
			completedWith = param;
		}

		void valueChanged(float value) {
			lastValue = value;
		}
	}

	[Fact]
	public void SpineTrackEndsAfterItsDurationAndWhenReplaced() {
		EngineHost.Reset();
		// Every wait below is a fraction of this length. The 0.8 step and then the cumulative 1.2
		// bracket the end of the non-looping "att" entry.
		float duration = Spine.Animation.DefaultDuration;
		SkeletonAnimation anim = new GameObject("unit").AddComponent<SkeletonAnimation>();
		int entryEnds = 0, stateEnds = 0;
		// stateEnds counts every entry that ends on the state, entryEnds only the "att" entry. The
		// expected counts run: att ends (1 and 1), the looping "stand" is replaced by "die" (state
		// 2), and "die" runs out (state 3, entry still 1).
		anim.state.End += (state, track) => stateEnds++;
		Spine.TrackEntry attack = anim.state.SetAnimation(0, "att", false);
		attack.End += (state, track) => entryEnds++;
		anim.state.AddAnimation(0, "stand", true, 0f);

		EngineHost.Run(duration * 0.8f);
		Assert.Equal(0, entryEnds);
		Assert.Equal("att", anim.AnimationName);

		// 1.2 durations in total, past the end of "att", so the queued "stand" with delay 0 has
		// taken over.
		EngineHost.Run(duration * 0.4f);
		Assert.Equal(1, entryEnds);
		Assert.Equal("stand", anim.AnimationName);

		// A looping entry never ends by itself, only when another animation replaces it.
		EngineHost.Run(duration * 3f);
		Assert.Equal(1, stateEnds);
		// The replaced looping entry's End fires inside SetAnimation itself, which is why the
		// count reaches 2 with no engine time run.
		anim.state.SetAnimation(0, "die", false);
		Assert.Equal(2, stateEnds);
		EngineHost.Run(duration * 1.2f);
		Assert.Equal(3, stateEnds);
		Assert.Equal(1, entryEnds);
	}

	[Fact]
	public void JsonFxWriterOutputReadsBackToTheSameValues() {
		// Covers each value kind the game's requests carry: string, int, float, bool, an
		// ArrayList, and a nested Hashtable holding a long.
		Hashtable nested = new Hashtable();
		nested.Add("gold", 1500L);
		Hashtable request = new Hashtable();
		request.Add("command", "rubypurchase");
		request.Add("uid", 42);
		request.Add("rate", 0.5f);
		request.Add("isreal", true);
		request.Add("list", new ArrayList { 1, "a" });
		request.Add("user", nested);

		// The JSON is read back with a different library, so the test checks the written text
		// itself rather than a JsonFx round trip.
		JObject read = JObject.Parse(JsonFx.Json.JsonWriter.Serialize(request));

		Assert.Equal("rubypurchase", read.Value<string>("command"));
		Assert.Equal(42, read.Value<int>("uid"));
		Assert.Equal(0.5f, read.Value<float>("rate"));
		Assert.True(read.Value<bool>("isreal"));
		Assert.Equal("a", read["list"][1].ToString());
		Assert.Equal(1500L, read["user"].Value<long>("gold"));
	}

	[Fact]
	public void ITweenMovesOverTimeThenSendsItsCallbacks() {
		EngineHost.Reset();
		GameObject box = new GameObject("box");
		Receiver receiver = new GameObject("receiver").AddComponent<Receiver>();
		// With linear easing over one second, x is about 50 at the halfway point. The 40–60 range
		// at 224 allows for the frame step.
		iTween.MoveTo(box, iTween.Hash("x", 100f, "time", 1f, "islocal", true, "easetype", iTween.EaseType.linear,
			"oncompletetarget", receiver.gameObject, "oncomplete", "moved", "oncompleteparams", box));
		iTween.ValueTo(receiver.gameObject, iTween.Hash("from", 0, "to", 2f, "time", 0.5f, "onupdate", "valueChanged"));

		EngineHost.Run(0.5f);
		Assert.InRange(box.transform.localPosition.x, 40f, 60f);
		Assert.Null(receiver.completedWith);

		// 1.1 seconds in total, past both tweens' ends: x lands exactly on 100, oncomplete passes
		// box as its parameter, and the finished iTween component is removed.
		EngineHost.Run(0.6f);
		Assert.Equal(100f, box.transform.localPosition.x);
		Assert.Same(box, receiver.completedWith);
		Assert.Equal(2f, receiver.lastValue);
		Assert.Null(box.GetComponent<iTween>());
	}

	[Fact]
	public void BillingAnswersAPurchaseUnpaid() {
		// No engine time runs, so the purchase must be recorded synchronously. The last entry is
		// read because the list keeps earlier tests' purchases.
		IAPManager.iapManager.purchaseCash("ruby_100");

		StorePurchase purchase = IAPManager.iapManager.purchases[IAPManager.iapManager.purchases.Count - 1];
		Assert.Equal("ruby_100", purchase.productId);
		Assert.False(purchase.paid);
		Assert.Null(IAPManager.iapManager.getFindGoogleSku("ruby_100"));
	}
}
