/*
 * Battle pause menu. It pops up with a scale animation and reports the player's choice to the
 * callback object through SendMessage as "cancelCallback", "retryCallback" or "closeCallback".
 * Retry and close first open a confirmation dialog, which is given a method name on this object to
 * call back. The close prompt text depends on which battle manager component is on the
 * "Battlemanager" object. Closing is refused with a toast while isTutorialDialog is set.
 */
using UnityEngine;
using System.Collections;

public class GodjailBattlePauseDialog : MonoBehaviour {

	private GameObject callbackObj;
	
	/// <summary>
	/// Must run before any button is used. With no callback object, the buttons just destroy the
	/// dialog.
	/// </summary>
	public void init(GameObject callback)
	{
		callbackObj = callback;
	}
	
	// Use this for initialization
	void Start () {
		// Starts at 0.1 scale so the pop-up animation grows from small.
		transform.localScale = new Vector3(0.1f, 0.1f, 1.0f);
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, true);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	public void resumeClicked()
	{
		// Destroy takes effect at the end of the frame, so the SendMessage below still runs.
		GameObject.Destroy(gameObject);
		if(callbackObj!=null)
		{
			callbackObj.SendMessage("cancelCallback",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void retryClicked()
	{
		// On confirm, the dialog calls retryConfirmCallback on this object.
		EVNEREN.ServerData.ConfirmDialog(gameObject,"retryConfirmCallback",EVNEREN.Lang.getString("CL02976",false));
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void retryConfirmCallback()
	{
		GameObject.Destroy(gameObject);
		if(callbackObj!=null)
		{
			callbackObj.SendMessage("retryCallback",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void closeClicked()
	{
		if(EVNEREN.ServerData.isTutorialDialog == false)
		{
			GameObject middle = GameObject.Find("Battlemanager");
			if(middle!=null)
			{
				if(middle.GetComponent<PvpBattleManager>()!=null)
				{
					EVNEREN.ServerData.ConfirmDialog(gameObject,"closeBattle",EVNEREN.Lang.getString("CL01285",false));
				}
				else if(middle.GetComponent<GodJailBattleManager>()!=null)
				{
					EVNEREN.ServerData.ConfirmDialog(gameObject,"closeBattle",EVNEREN.Lang.getString("CL02695",false));
				}
				else if(GameObject.Find("Battlemanager").GetComponent<GuildWarBattleManager>()!=null)
				{
					// The guild war prompt also gets its button captions replaced by the coroutine
					// below.
					ConfirmDialog condlg = EVNEREN.ServerData.ConfirmDialog(gameObject,"closeBattle",EVNEREN.Lang.getString("CL02734",false));
					StartCoroutine(delaysetConfirmDialogText(condlg));
				}
				else
				{
					// Any other battle manager closes immediately without confirmation, and so
					// does a missing "Battlemanager" below.
					closeBattle();
				}
				
			}
			else
			{
				closeBattle();
			}
		}
		else
		{
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL01505",false),true);
		}
	}
	
	IEnumerator delaysetConfirmDialogText(ConfirmDialog condlg)
	{
		// Waits two frames, then overwrites the three button texts. The null check skips this if
		// the dialog was destroyed in the meantime.
		yield return null;
		yield return null;
		if(condlg!=null)
		{
			condlg.setButtonText(EVNEREN.Lang.getString("CL00204",false),EVNEREN.Lang.getString("CL00151",false),EVNEREN.Lang.getString("CL00991",false));
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void closeBattle()
	{
		GameObject.Destroy(gameObject);
		if(callbackObj!=null)
		{
			callbackObj.SendMessage("closeCallback",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void detailClicked()
	{
		GameObject dialog  = ResourceFactory.Load("prefabs/INTERFACE/OptionInfoDialog") as GameObject;
		NGUITools.AddChild(GameObject.Find ("DialogPanel"), dialog);
	}
}
