/*
 * Shows a brief skill unlock notice. Awake finds the labels and sprite under the Skill child, and
 * init sets the icon, the name and a localized text for unlock number 1, 2 or 3. A coroutine then
 * waits 1.5 seconds, fades the object to alpha 0 over 1 second and destroys it 1.1 seconds later.
 */
using UnityEngine;
using System.Collections;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class UnLockSkillManager : MonoBehaviour {
	private UILabel characteristicLabel;
	private UILabel nameLabel;
	private UISprite skillSprite;
	public void init(string icon, int unLockNum, string name) {
		skillSprite.spriteName = icon;
		nameLabel.text = name;

		// Any other unLockNum leaves the characteristic label's text unchanged.
		if(unLockNum == 1) {
			characteristicLabel.text = Lang.getString("CL00808");
		} else if(unLockNum == 2) {
			characteristicLabel.text = Lang.getString("CL00809");
		} else if(unLockNum == 3) {
			characteristicLabel.text = Lang.getString("CL00810");
		}

		StartCoroutine(destroy());
	}

	IEnumerator destroy() {
		yield return new WaitForSeconds(1.5f);
		TweenAlpha.Begin(this.gameObject, 1f, 0f);

		yield return new WaitForSeconds(1.1f);
		Destroy(this.gameObject);
	}

	void Awake () {
		Transform all = transform.FindChild("Skill");
		characteristicLabel = all.FindChild("characteristicLabel").GetComponent<UILabel>();
		nameLabel = all.FindChild("nameLabel").GetComponent<UILabel>();
		skillSprite = all.FindChild("skillSprite").GetComponent<UISprite>();
	}
}
