/*
 * Popup that shows help text for the dialog that opened it. init maps a caller key through
 * swichingText and looks it up in ServerData.contentDescDataHasg. If the lookup throws, the key
 * itself is shown as the text. close notifies the parent and may advance the daily tutorial before
 * it destroys the popup.
 */
using UnityEngine;
using EVNEREN;

public class HelpDialog : MonoBehaviour {

	private UILabel textLabel;
	private Transform grid;
	private GameObject parent;
	private UIScrollView scrollView;

	void Start(){
		// Starts at a tenth of full size so that scaleUpDialog can animate it open.
		transform.localScale = new Vector3 (.1f, .1f, 1);
		DialogPopUpAnimation.scaleUpDialog (gameObject, true);
	}

	public void init(GameObject obj, string text){
		// A null text leaves parent unset, so close then skips the tutorialSet message.
		if (text != null) {
			parent = obj;
			grid = transform.FindChild ("GridPanel").FindChild ("Grid");
			scrollView = transform.FindChild("GridPanel").GetComponent<UIScrollView>();

			if (textLabel == null){
				textLabel = grid.FindChild ("TextObj").FindChild ("TextLabel").GetComponent<UILabel>();
			}

			text = swichingText(obj, text);
			
			try{
				// An & in a stored entry becomes a line break.
				textLabel.text = ServerData.contentDescDataHasg[text].ToString().Replace("&", "\n");
			}catch(System.Exception){
				textLabel.text = text;	//db에 없는 도움말 등록
			}

			AudioClip effect = ResourceFactory.Load("sound/popup/Usernotify") as AudioClip;
			
			ServerData.playEffectSound(effect);

			if(ServerData.connectError){
				// Freezes game time while a connection error is flagged.
				Time.timeScale = 0.0f;
			}

			scrollView.ResetPosition();

		}
	}

	/// <summary>
	/// pvpDialog and personalRaidDialogPrefab are redirected by state read from the matching
	/// component, which must be on obj. dailyStageDialogPrefab becomes joined localized text, which
	/// then serves as the lookup key and is shown directly if that lookup throws.
	/// </summary>
	private string swichingText(GameObject obj, string text){

		if (text.CompareTo("pvpDialog") == 0) {
			if (obj.GetComponent<PvpDialog> ().pvpType.CompareTo ("RELAYPVP") == 0)
					text = "RelayPvpDialog";
		}else if(text.CompareTo("personalRaidDialogPrefab") == 0){
			if(obj.GetComponent<PersonalRaidManager>().myType.CompareTo("RaidList") == 0){
				text = "RaidList";
			}else{
				text = "SummonList";
			}
		}else if (text.CompareTo ("dailyStageDialogPrefab") == 0) {
			text = Lang.getString("SC00011")     + "\n\n"
				+  Lang.getString("SC00012")     + "\n\n"
				+  Lang.getString("SC00013")     + "\n\n"
				+  Lang.getString("SC00014")     + "\n\n"
				+  Lang.getString("SC00015")     + "\n\n"
				+  Lang.getString("SC00016")     + "\n\n"
				+  Lang.getString("SC00017")     + "\n\n"
				+  Lang.getString("SC00018")     + "\n\n"
				+  Lang.getString("SC00019");
			
		}
		return text;
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void close(){

		if (parent != null) {
			parent.SendMessage("tutorialSet", SendMessageOptions.DontRequireReceiver);
		}

		if (TutorialManager.tutorialmanager != null) {
			if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DAILY){
				ServerData.nextTutorial(gameObject.name);
			}
		}

		Destroy (gameObject);
	}
}
