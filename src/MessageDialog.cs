/*
 * Runs a two-tab mail dialog: tab 0 is the present box and tab 1 is summon tickets. Awake wires up
 * the tab buttons, selects the present tab and clears the new-message flag. Start, the summon tab
 * handler and close each advance the tutorial at fixed points. Every tab switch swaps the cover
 * sprites and label colours, empties AddPanel and creates a new MessageAddPanel that is given this
 * component. loadingCompleteCallback slides the dialog into place once, and close notifies the
 * opener and any NPC dialog before destroying itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EVNEREN;
using JsonFx.Json;
using Newtonsoft.Json.Linq;

public class MessageDialog : MonoBehaviour {

	// local
	private GameObject parentObj = null;
	/// <summary>
	/// Container that is emptied and refilled with a new MessageAddPanel on every tab switch.
	/// </summary>
	private Transform addPanelTrans  = null;
	private Transform buttonPanelTrans = null;

	private UILabel summonButtonLabel = null;
	private UILabel presentButtonLabel = null;

	private GameObject summonCoverSprite = null;
	private GameObject presentCoverSprite = null;

	private GameObject summonCoverOffSprite = null;
	private GameObject presentCoverOffSprite = null;

	// Property
	public GameObject presentNewObj {get;set;}
	public GameObject summonNewObj {get;set;}

	/// <summary>
	/// Guards loadingCompleteCallback so that the voice clip and the slide-in happen only on its
	/// first call.
	/// </summary>
	private bool isFirstLoading = true;

	/// <summary>
	/// Label colour of the selected tab; the label of the unselected tab is set to enableColor,
	/// which is opaque white.
	/// </summary>
	private Color activeColor = new Color(0xF6/255f, 0xCF/255f, 0x64/255f);
	private Color enableColor = new Color(1f, 1f, 1f, 1f);

	// 0 : present, 1 : summon
	public int currentTabNum {get;set;}
	

	void Awake() 
	{
		addPanelTrans = transform.FindChild("AddPanel");
		buttonPanelTrans = transform.FindChild("ButtonPanel");

		// Tab Button Attach Part
		Transform summonButtonTran = buttonPanelTrans.FindChild("SummonTicketButton");
		summonCoverSprite = summonButtonTran.FindChild("Cover").gameObject;
		summonCoverOffSprite = summonButtonTran.FindChild("Cover_off").gameObject;
		summonButtonLabel = summonButtonTran.FindChild("Label").GetComponent<UILabel>();
		summonNewObj = summonButtonTran.FindChild("newAnim").gameObject;

		Transform presentButtonTran = buttonPanelTrans.FindChild("PresentBoxButton");
		presentCoverSprite = presentButtonTran.FindChild("Cover").gameObject;
		presentCoverOffSprite = presentButtonTran.FindChild("Cover_off").gameObject;
		presentButtonLabel = presentButtonTran.FindChild("Label").GetComponent<UILabel>();	
		presentNewObj = presentButtonTran.FindChild("newAnim").gameObject;

		summonButtonLabel.text = Lang.getString("CL00798");
		presentButtonLabel.text = Lang.getString("CL00792");

		// -1 matches neither tab, so the presentTabClicked call below gets past its early-return
		// guard and builds the first panel.
		currentTabNum = -1;

		presentTabClicked();


		ServerData.newMessage = false;
		ServerData.playerSetting();
	}

	void Start() {
		ServerData.setCharacterInfoPanel(true);
		ServerData.addInterfaceFunc(gameObject);

		if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID) {
			ServerData.nextTutorial(gameObject.name);
		}
	}

	/// <summary>
	/// Stores the object that close sends goldReset to; if this is never called, close skips that
	/// message.
	/// </summary>
	public void parentObjectInit(GameObject obj) {
		parentObj = obj;
	}

	/// <summary>
	/// Only the first call has any effect: it plays the voice clip when the language is FR, then
	/// starts the slide-in.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void loadingCompleteCallback() {
		if (isFirstLoading == true) {
			if(ServerData.lang == LangCode.FR)
				ServerData.playEffectSound((AudioClip)ResourceFactory.Load("sound/voice/alma_npc_mail"), 1f);

			StartCoroutine(delayAppear());
			isFirstLoading = false;
		}
	}

	IEnumerator delayAppear() {
		// Waits one frame before tweening the dialog to local y = 0 over 0.3 seconds.
		yield return null;
		iTween.MoveTo(gameObject, iTween.Hash("y", 0, "islocal", true, "time", 0.3f));
	}

	/// <summary>
	/// Advances the EQUIPMENT tutorial and tells the opener to reset its gold display. When
	/// ServerData.returnUiObject returns false, it also hides the character info panel and hands
	/// control back to a live NpcDialog(Clone). SendMessage with DontRequireReceiver does not fail
	/// if the target has no such method.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.EQUIPMENT) {			
			ServerData.nextTutorial(gameObject.name);
		}
		

		if(parentObj != null)
		{
			parentObj.SendMessage("goldReset", SendMessageOptions.DontRequireReceiver);
		}

		if(!ServerData.returnUiObject())
		{
			ServerData.setCharacterInfoPanel(false);
			GameObject obj = GameObject.Find("NpcDialog(Clone)");
			if(obj != null)
			{
				obj.SendMessage("returnDialog", SendMessageOptions.DontRequireReceiver);
		
				GameObject obj2 = GameObject.Find("DialogPanel");
				if(obj2 != null)
					ServerData.deleteActiveFalseItem(obj2);
			}
		}

		ServerData.familyNewCheck();

		// Destroy is deferred to the end of the frame, so gameObject.name can still be read by the
		// tutorial call below.
		Destroy(this.gameObject);

		if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.EQUIPMENT) {			
			ServerData.nextTutorial(gameObject.name);
		}
	}

	/// <summary>
	/// A click on the tab that is already active returns at once, so the panel is not rebuilt and
	/// the RAID tutorial step is not sent twice.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void summonTabClicked ()
	{
		if(currentTabNum == 1)
			return;

		if (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.RAID) {			
			ServerData.nextTutorial(gameObject.name);
		}
		
		// Set before addMsgPanel, so the value is already current when this component is handed to
		// the new panel.
		currentTabNum = 1;

		summonButtonLabel.color = activeColor;
		summonCoverSprite.SetActive(true);
		summonCoverOffSprite.SetActive(false);

		presentButtonLabel.color = enableColor;
		presentCoverSprite.SetActive(false);
		presentCoverOffSprite.SetActive(true);

		// Clears the previous tab's panel before the new one is added under the same parent.
		ServerData.deleteItem(addPanelTrans.gameObject);
		addMsgPanel();

		if (summonNewObj.activeSelf)
			summonNewObj.SetActive(false);
	}

	/// <summary>
	/// Mirror of summonTabClicked for tab 0, without the tutorial step; Awake also calls it to make
	/// the initial selection.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void presentTabClicked ()
	{
		if(currentTabNum == 0)
			return;

		currentTabNum = 0;

		summonButtonLabel.color = enableColor;
		summonCoverSprite.SetActive(false);
		summonCoverOffSprite.SetActive(true);

		presentButtonLabel.color = activeColor;
		presentCoverSprite.SetActive(true);
		presentCoverOffSprite.SetActive(false);

		ServerData.deleteItem(addPanelTrans.gameObject);
		addMsgPanel();

		if (presentNewObj.activeSelf)
			presentNewObj.SetActive(false);
	}

	/// <summary>
	/// Loads the MessageAddPanel prefab, parents it under AddPanel with NGUITools.AddChild and
	/// passes this dialog to its init.
	/// </summary>
	void addMsgPanel()
	{
		GameObject addPanel = NGUITools.AddChild(addPanelTrans.gameObject, ResourceFactory.Load("prefabs/MessageDialog/MessageAddPanel") as GameObject);
		addPanel.GetComponent<MessageAddPanel>().init(this);
	}
}
