/*
 * Kept across scene loads by DontDestroyOnLoad. It logs on Awake and each time reportProgress is
 * called.
 */
using UnityEngine;

	[global::Beebyte.Obfuscator.SkipAttribute()]
	public class GameCenterUtilManager: MonoBehaviour {
	
		void Awake() {
			CCLog.Log("GameCenterUtil Awake");
			GameObject.DontDestroyOnLoad(gameObject);
		}
		
		public void authenticate() {
		}
		
		public void showAchievementUI() {
		}
		
		public void reportProgress(string archievementID) {
			CCLog.Log("GameCenterUtil reportProgress");
		}	
	}
