/*
 * Shows a name and a title that slide into place over 0.6 s. After 0.7 s both fade, and the dialog
 * is destroyed once the name label's alpha reaches zero.
 */
using UnityEngine;
using System.Collections;

public class QuestAcceptDialog : MonoBehaviour {
	Transform nameTrans;
	Transform titleTrans;
	
	UILabel nameLabel;
	UILabel titleLabel;

	bool isAlpha;

	void Awake () {
		nameTrans = transform.FindChild("Name");
		titleTrans = transform.FindChild("Title");

		nameLabel =  nameTrans.FindChild("NameLabel").GetComponent<UILabel>();
		titleLabel = titleTrans.FindChild("TitleLabel").GetComponent<UILabel>();
	}

	public void init(string name) {
		nameLabel.text = name;
		iTween.MoveTo (nameLabel.gameObject,iTween.Hash("y",0.30000004f,"time",0.6f));
		iTween.MoveTo (titleLabel.gameObject,iTween.Hash("y",0.56111115f,"time",0.6f));
		StartCoroutine(delay());
	}

	IEnumerator delay() {
		yield return new WaitForSeconds(0.7f);
		isAlpha = true;
	}

	void Update() {
		if (isAlpha) {
			if(nameLabel.alpha > 0) {
				// Losing half of deltaTime per frame, a label at alpha 1 fades out in about two
				// seconds.
				nameLabel.alpha -= Time.deltaTime/2;
				titleLabel.alpha -= Time.deltaTime/2;
			}else {
				Destroy(gameObject);
			}
		}
	}
}
