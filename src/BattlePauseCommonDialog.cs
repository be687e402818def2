/*
 * Pause dialog for battles that are neither stage nor god-jail battles. It scales up on Start and
 * reports to the interface given to init by sending "cancelCallback" on resume and "closeCallback"
 * on giving up. In PvP, god-jail and guild war, giving up first opens a confirm dialog; other
 * battles close at once, and during a tutorial dialog only a toast appears.
 */
using Beebyte.Obfuscator;
using System.Collections;
using UnityEngine;
using EVNEREN;

public class BattlePauseCommonDialog : MonoBehaviour
{
	private GameObject callbackObj;

	public void init(GameObject callback)
	{
		this.callbackObj = callback;
	}

	private void Start()
	{
		base.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		DialogPopUpAnimation.scaleUpDialog(base.gameObject, true, true);
	}

	[SkipRename]
	public void resumeClicked()
	{
		// Destroy takes effect at the end of the frame, so the message below is still sent.
		UnityEngine.Object.Destroy(base.gameObject);
		if (this.callbackObj != null)
		{
			this.callbackObj.SendMessage("cancelCallback", SendMessageOptions.DontRequireReceiver);
		}
	}

	[SkipRename]
	private void closeClicked()
	{
		if (!ServerData.isTutorialDialog)
		{
			GameObject gameObject = GameObject.Find("Battlemanager");
			if (gameObject != null)
			{
				if (gameObject.GetComponent<PvpBattleManager>() != null)
				{
					// The "closeBattle" argument matches this class's closeBattle method, so
					// renaming one means renaming the other.
					ServerData.ConfirmDialog(base.gameObject, "closeBattle", Lang.getString("CL01285", false), null, 0);
				}
				else if (gameObject.GetComponent<GodJailBattleManager>() != null)
				{
					ServerData.ConfirmDialog(base.gameObject, "closeBattle", Lang.getString("CL02695", false), null, 0);
				}
				else if (GameObject.Find("Battlemanager").GetComponent<GuildWarBattleManager>() != null)
				{
					ConfirmDialog cond = ServerData.ConfirmDialog(base.gameObject, "closeBattle", Lang.getString("CL02734", false), null, 0);
					base.StartCoroutine(this.delaysetConfirmDialogText(cond));
				}
				else
				{
					this.closeBattle();
				}
			}
			else
			{
				this.closeBattle();
			}
		}
		else
		{
			ServerData.showToast(Lang.getString("CL01505", false), true);
		}
	}

	/// <summary>
	/// Overrides the button texts two frames after the confirm dialog is created; the null check
	/// skips this if the dialog is already gone.
	/// </summary>
	private IEnumerator delaysetConfirmDialogText(ConfirmDialog condlg)
	{
		yield return null;
		yield return null;
		if (condlg != null)
		{
			condlg.setButtonText(Lang.getString("CL00204", false), Lang.getString("CL00151", false), Lang.getString("CL00991", false));
		}
		yield break;
	}

	[SkipRename]
	private void closeBattle()
	{
		UnityEngine.Object.Destroy(base.gameObject);
		if (this.callbackObj != null)
		{
			this.callbackObj.SendMessage("closeCallback", SendMessageOptions.DontRequireReceiver);
		}
	}

	[SkipRename]
	private void detailClicked()
	{
		NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/INTERFACE/OptionInfoDialog") as GameObject);
	}
}
