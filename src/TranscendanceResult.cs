/*
 * Keeps a result popup open for at least 1.5 seconds. init stores the inventory dialog reached
 * through the given dialog's parents and starts a timer, and Update adds frame time until 1.5
 * seconds have passed. close notifies that inventory dialog and destroys the popup only after that
 * time; earlier calls do nothing.
 */
using UnityEngine;
using EVNEREN;

public class TranscendanceResult : MonoBehaviour {
	private InvenHeroDialog invenParent;

	private bool isUpdateTime;
	private float deltaTime;

	private UILabel skillDescLabel;
	private UILabel stateDescLabel;

	public void init(UnitTranscendanceDialog dialog) {
		invenParent = dialog.equipParent.unitParent.invenParent;
		isUpdateTime = true;
		deltaTime = 0f;
	}
	
	void Update () {
		if(isUpdateTime) {
			deltaTime += Time.deltaTime;

			if(deltaTime >= 1.5f) {
				isUpdateTime = false;
			}
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	private void close() {
		if(deltaTime >= 1.5f) {
			invenParent.unitTranscendanceResultCallback();
			Destroy(this.gameObject);
			isUpdateTime = false;
		}
	}
}
