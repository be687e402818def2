// Stand-in for the Spine runtime's SkeletonAnimation component: it runs its AnimationState on the engine's time; with the skeleton art missing, nothing is drawn.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour {
	public float timeScale = 1f;
	public bool loop;
	public bool ignoreTimeScale;
	string animationName;

	// Built from the skeleton data on first use; like Unity's, a copy made by Instantiate builds its own.
	[System.NonSerialized] Spine.Skeleton skeletonValue;
	[System.NonSerialized] Spine.AnimationState stateValue;
	[System.NonSerialized] float lastRealtime;

	public Spine.AnimationState state {
		get {
			Build();
			return stateValue;
		}
	}

	public Spine.Skeleton skeleton {
		get {
			Build();
			return skeletonValue;
		}
	}

	public Spine.Skeleton Skeleton {
		get { return skeleton; }
	}

	public string AnimationName {
		get {
			Spine.TrackEntry entry = state.GetCurrent(0);
			return entry == null ? null : entry.animation.Name;
		}
		set {
			animationName = value;
			if (value == AnimationName) {
				return;
			}
			if (string.IsNullOrEmpty(value)) {
				state.ClearTracks();
			} else {
				state.SetAnimation(0, value, loop);
			}
		}
	}

	void Build() {
		if (stateValue != null) {
			return;
		}
		skeletonValue = new Spine.Skeleton(new Spine.SkeletonData());
		stateValue = new Spine.AnimationState(new Spine.AnimationStateData(skeletonValue.data));
		lastRealtime = Time.realtimeSinceStartup;
		if (!string.IsNullOrEmpty(animationName)) {
			stateValue.SetAnimation(0, animationName, loop);
		}
	}

	public void Reset() {
		stateValue = null;
		Build();
	}

	public void Update() {
		float delta = ignoreTimeScale ? Time.realtimeSinceStartup - lastRealtime : Time.deltaTime;
		lastRealtime = Time.realtimeSinceStartup;
		Update(delta);
	}

	public void Update(float deltaTime) {
		state.Update(deltaTime * timeScale);
	}
}
