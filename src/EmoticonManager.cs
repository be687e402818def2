using UnityEngine;

/// <summary>
/// A speech-bubble emoticon over a unit (cutscenes, a charged skill): plays the emoticon's animation
/// by its number once, and goes away when it ends.
/// </summary>
public class EmoticonManager : MonoBehaviour {
	private SkeletonAnimation anim;

	void Awake() {
		anim = GetComponentInChildren<SkeletonAnimation>();
	}

	public void setAnim(string emoticon) {
		anim.state.SetAnimation(0, emoticon, false);
		anim.state.End += animEnd;
	}

	private void animEnd(Spine.AnimationState state, int trackIndex) {
		state.End -= animEnd;
		Destroy(gameObject);
	}
}
