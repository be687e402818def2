/*
 * Shows which accessory slot was unlocked for openType 1, 2 or 3. After one second it allows
 * close, which starts the result screen's skill-level popups and then destroys itself.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

public class UnitLimitSlotPopUp : MonoBehaviour 
{
	UnitLimitResultManager parent;

	UILabel nameLabel;

	UISprite unlockSprite;

	bool isClose;

	[Beebyte.Obfuscator.SkipRename]
	void close()
	{
		if (isClose) {
			parent.showSkillLevelUpResult ();
			Destroy (this.gameObject);
		}
	}

	public void init(int openType, UnitLimitResultManager parent)
	{
		this.parent = parent;

		// Any other openType leaves the label and sprite as they were.
		switch (openType) 
		{
			case 1:
				nameLabel.text = Lang.getString("CL00341");
				unlockSprite.spriteName = "AccTapEar2";
				break;
			case 2:
				nameLabel.text = Lang.getString("CL00342");
				unlockSprite.spriteName = "AccTapNeck2";
				break;
			case 3:
				nameLabel.text = Lang.getString("CL00343");
				unlockSprite.spriteName = "AccTapRing2";
				break;
		}

		StartCoroutine (delayClose ());
	}

	IEnumerator delayClose()
	{
		yield return new WaitForSeconds (1f);
		
		isClose = true;
	}

	void Awake () 
	{
		nameLabel = transform.FindChild ("SlotPanel").FindChild ("nameLabel").GetComponent<UILabel> ();
		unlockSprite = transform.FindChild ("SlotPanel").FindChild ("unlockSprite").GetComponent<UISprite> ();
	}
}
