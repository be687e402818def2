/*
 * Shows a skill's level change from beforeLv to afterLv, with a caption chosen by unLockNum, then
 * removes itself. The destroy coroutine waits 1.5 seconds, fades alpha to zero over 1 second,
 * waits 1.1 seconds, notifies the parent dialog and destroys the object. close skips the waiting
 * but does the same notify and destroy.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class UnitSkillUpResultDialog : MonoBehaviour 
{
	private UILabel characteristicLabel;
	private UILabel nameLabel;
	private UILabel beforeLabel;
	private UILabel afterLabel;

	private UISprite skillSprite;

	private UnitDialog parentDialog;

	private void Awake() 
	{
		Transform skillTransform = transform.FindChild("Skill");
		characteristicLabel= skillTransform.FindChild("characteristicLabel").GetComponent<UILabel>();
		nameLabel = skillTransform.FindChild("nameLabel").GetComponent<UILabel>();
		beforeLabel = skillTransform.FindChild("beforeLevel").GetComponent<UILabel>();
		afterLabel = skillTransform.FindChild("afterLevel").GetComponent<UILabel>();
		skillSprite = skillTransform.FindChild("skillSprite").GetComponent<UISprite>();
	}

	public void init(UnitDialog parentDialog, string icon, int unLockNum, string name, int beforeLv, int afterLv)
	{
		this.parentDialog = parentDialog;
		skillSprite.spriteName = icon;
		nameLabel.text = name;

		beforeLabel.text = "Lv." + beforeLv.ToString();
		afterLabel.text = "Lv." + afterLv.ToString();
		
		// unLockNum values 0 to 3 each pick a localized caption; any other value leaves the
		// caption text unchanged.
		if(unLockNum == 0)
		{
			characteristicLabel.text = Lang.getString("CL01250");
		}else if (unLockNum == 1)
		{
			characteristicLabel.text = Lang.getString("CL00808");
		}else if (unLockNum == 2)
		{
			characteristicLabel.text = Lang.getString("CL00809");
		}else if (unLockNum == 3)
		{
			characteristicLabel.text = Lang.getString("CL00810");
		}

		// Started by name so that close can stop it with StopCoroutine("destroy"), which keeps
		// skillLevelUpCallback from being called twice.
		StartCoroutine("destroy");
	}

	IEnumerator destroy()
	{
		yield return new WaitForSeconds(1.5f);

		TweenAlpha.Begin(gameObject, 1f, 0f);

		// This wait runs 0.1 seconds past the 1-second fade, so the fade finishes before the
		// callback and destroy.
		yield return new WaitForSeconds(1.1f);

		if(parentDialog != null)
		{
			parentDialog.skillLevelUpCallback();
		}

		Destroy(gameObject);
	}


	private void close()
	{
		StopCoroutine("destroy");
		if(parentDialog != null)
		{
			parentDialog.skillLevelUpCallback();
		}
		
		Destroy(gameObject);
	}
}
