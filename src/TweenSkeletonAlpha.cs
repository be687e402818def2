/*
 * Fades a SkeletonAnimation's alpha in or out over a set time, then removes itself. init sets the
 * duration, the direction and the starting alpha. Update only acts after Start has run, so init
 * should be called before the first frame.
 */
using UnityEngine;

public class TweenSkeletonAlpha : MonoBehaviour
{
	private float alphaTime = 1f;
	private bool isFadeIn;
	private bool useRealTime;

	private float deltaTime;
	private bool isStart;
	private SkeletonAnimation anim;

	private float previousRealTime;

	private void Awake () {
		anim = GetComponent<SkeletonAnimation>();
	}

	/// <summary>
	/// If no SkeletonAnimation is found, the component logs an error and destroys itself.
	/// </summary>
	public void init (float alphaDuration, bool isFadeIn, bool useRealTime = false) {
		alphaTime = alphaDuration;
		this.isFadeIn = isFadeIn;
		this.useRealTime = useRealTime;
		if (anim == null) {
			CCLog.LogError("not found skeleton animation");
			Destroy(this);
			isStart = false;
			return;
		}
		if (isFadeIn) {
			anim.skeleton.A = 0f;
		} else {
			anim.skeleton.A = 1f;
		}
	}

	private void Start () {
		isStart = true;
	}

	private void Update () {
		if (isStart) {
			if (anim != null) {
				if (useRealTime) {
					float currentRaltimeSinceStartup = Time.realtimeSinceStartup;
					if (previousRealTime == 0f) {
						// On the first real-time frame there is no previous time, so a 0.03 s step
						// is assumed.
						previousRealTime = currentRaltimeSinceStartup - 0.03f;
					}
					deltaTime += currentRaltimeSinceStartup - previousRealTime;
					previousRealTime = currentRaltimeSinceStartup;
				} else {
					deltaTime += Time.deltaTime;
				}
				// The elapsed time is clamped, so the last frame writes exactly 0 or 1 before the
				// component is removed at the end of the frame.
				if (deltaTime >= alphaTime) {
					isStart = false;
					Destroy(this);
					deltaTime = alphaTime;
				}
				float alpha = deltaTime / alphaTime;
				if (isFadeIn) {
					anim.skeleton.A = alpha;
				} else {
					anim.skeleton.A = 1f - alpha;
				}
			}
		}
	}
}
