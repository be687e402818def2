/*
 * Shows a notice with a description and one of two localized titles, slides it in, then out, then
 * destroys it. Awake caches the labels, so init must be called after it.
 */
using UnityEngine;
using System.Collections;

public class MissionCompleteToastManager : MonoBehaviour {
	private UILabel label;
	private UILabel title;
	private UISprite bg;
	private float appearDelay;
	
	void Awake() {
		title = transform.FindChild("label").GetComponent<UILabel>();
		label = transform.FindChild("desc").GetComponent<UILabel>();
		bg = GetComponentInChildren<UISprite>();
	}
	
	public void init(string desc, float appearDelay = 0, int type = 0) {
		this.appearDelay = appearDelay;
		label.text = desc;
		// Type 0 picks the first title key; any other value picks the second.
		if(type == 0) {
			title.text = EVNEREN.Lang.getString("CL01408");
		} else {
			title.text = EVNEREN.Lang.getString("CL01409");
		}
		StartCoroutine(delayDestroy());
	}

	IEnumerator delayDestroy() {
		yield return new WaitForSeconds(0.2f);
		if(appearDelay > 0) yield return new WaitForSeconds(appearDelay);
		// The 2.3 s wait leaves 1.3 s on screen after this 1 s slide ends.
		iTween.MoveTo (gameObject, iTween.Hash ("x", 420, "islocal", true, "time", 1));
		yield return new WaitForSeconds(2.3f);
		iTween.MoveTo (gameObject, iTween.Hash ("x", 900, "islocal", true, "time", 1));
		// The 1.1 s delay lets the 1 s slide out finish first.
		Destroy(gameObject, 1.1f);
	}
}
