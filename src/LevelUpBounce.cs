using UnityEngine;

/// <summary>
/// Floats the label upward once when it appears; nothing else runs per frame.
/// </summary>
public class LevelUpBounce : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		// Moves to local y = 2 over 2 seconds, so the rise is relative to the parent. easeOutExpo
		// makes most of it happen early.
		iTween.MoveTo(gameObject,iTween.Hash("y",2.0f,"islocal",true,"time",2.0f,"easetype", iTween.EaseType.easeOutExpo));
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
}
