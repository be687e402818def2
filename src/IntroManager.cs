/*
 * Sets 40 fps without vsync, no screen sleep and 1280x720 fullscreen; resets the badge count on
 * pause.
 */
using UnityEngine;
using NPA;

public class IntroManager : MonoBehaviour {
	private void Awake() {
		QualitySettings.vSyncCount = 0;
	
		Screen.sleepTimeout = -1;
		Application.targetFrameRate = 40;
		
		Screen.SetResolution(1280,720,true);
	}
	
	private void OnApplicationPause(bool pause) {
		if(pause) {
			NPAccount.Instance.ResetBadgeCount(0);
	    }
	}
}
