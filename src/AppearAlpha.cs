/*
 * Fades the "anim" child skeleton from alpha 0 to 1 over appearSec seconds, and one frame after
 * Start snaps its local x to 0.
 */
using UnityEngine;
using System.Collections;

public class AppearAlpha : MonoBehaviour {

	private SkeletonAnimation ani;

	private float deltaTime;
	private Vector3 aniPos;

	public float appearSec = 0.6f;

	// Use this for initialization
	void Awake() {
		ani = transform.FindChild("anim").GetComponent<SkeletonAnimation>();
		aniPos = ani.transform.localPosition;
	}

	void Start() {
		ani.skeleton.A = 0;

		StartCoroutine(nextFrameCall());
	}

	IEnumerator nextFrameCall()
	{
		yield return null;
		aniPos.x = 0;
		ani.transform.localPosition = aniPos;
	}

	// Update is called once per frame
	void Update () {
		if (deltaTime < appearSec) {
			deltaTime = deltaTime + Time.deltaTime;
			if (deltaTime > appearSec) {
				deltaTime = appearSec;
			}
			// The clamp above keeps this ratio at most 1; for example, with appearSec 0.6, 0.3 s
			// elapsed gives alpha 0.5.
			ani.skeleton.A = deltaTime / appearSec;
		}
	}
}
