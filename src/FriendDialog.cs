/*
 * Friend screen hub. Awake caches the tab widgets, hides the town and posts a friendload request
 * whose reply goes to ServerConnect. That reply sets the society point label and opens the friend
 * list tab when the list is not empty, otherwise the invitation tab. Only one tab panel exists at
 * a time, held in addPanelObj. setIsSendFriend and setIsRequestFriend set flags that close writes
 * back to ServerData before choosing the next screen.
 */
using UnityEngine;
using System;
using System.Collections;

using EVNEREN;
using HTTPREQUEST;

using JsonFx.Json;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class FriendDialog : MonoBehaviour
{
	/// <summary>
	/// Label color for the selected tab. enableColor, plain white, marks the other tab.
	/// </summary>
	private Color activeColor = new Color(0.9647059f,0.8117647f,0.39215687f,1.0f);
	private Color enableColor = new Color(1f,1f,1f,1f);
	/// <summary>
	/// Both start false and are copied into ServerData by close. The global flags are therefore
	/// cleared unless the setters were called while the dialog was open.
	/// </summary>
	private bool isSendFriend = false;
	private bool isRequestFriend = false;
	private GameObject addPanelObj;
	private GameObject friendListButtonCover;
	private GameObject invitationButtonCover;
	private UILabel friendListLabel;
	private UILabel invitationLabel;
	private UILabel societypointLabel;
	private UISprite bgImg;
	private GameObject invitationNewMark;
	
	void Awake()
	{
		Transform buttonCoverTrans = this.transform.FindChild("ButtonPanel").FindChild("_ButtonCover");
		friendListButtonCover = buttonCoverTrans.FindChild("FriendListButton_cover").gameObject;
		invitationButtonCover = buttonCoverTrans.FindChild("InvitationButton_cover").gameObject;
		
		Transform buttonBGTrans = this.transform.FindChild("ButtonPanel").FindChild("_ButtonBG");
		invitationNewMark = buttonBGTrans.FindChild("InvitationButton").FindChild("newAnim").gameObject;
		
		Transform labelTrans = this.transform.FindChild("ButtonPanel").FindChild("_ButtonLabel");
		friendListLabel = labelTrans.FindChild("FriendListLabel").GetComponent<UILabel>();
		invitationLabel = labelTrans.FindChild("InvitationLabel").GetComponent<UILabel>();
		
		societypointLabel = this.transform.FindChild("ButtonPanel").FindChild("societypointLabel").GetComponent<UILabel>();
		this.transform.FindChild("LabelPanel").FindChild("Title").GetComponent<UILabel>().text = Lang.getString("CL00856",false);
		bgImg = this.transform.FindChild("MainBG").FindChild("bg").GetComponent<UISprite>();
		
		// The loading indicator is removed at the top of ServerConnect.
		ServerData.ServerLoading();
		
		Hashtable sendData = new Hashtable();
		sendData.Add("lang", ServerData.lang);
		sendData.Add("svr", ServerData.svr);
		sendData.Add("platform", ServerData.platform);
		sendData.Add("uid", ServerData.uid);
		sendData.Add("command", "friendload");
		string jsonStr = JsonWriter.Serialize(sendData);
		HttpRequest request = new HttpRequest(HttpUrlFactory.FRIEND,
		                                      gameObject, jsonStr, Type.HTTP_URLCONNECTION,0,"ServerConnect");
		StartCoroutine (request.send());
		
		ServerData.setVisibleTown(false);
		
		if(ServerData.isTapjoyOn){
			TapjoyUnityManager.showPlacement("ClickSocial");
		}
	}
	
	public void setSocietypoint() {
		// Shown as current over maximum, for example "40/100".
		societypointLabel.text = ServerData.societypoint + "/" + ServerData.SOCIETYPOINTMAX;
	}
	
	public void setIsSendFriend(bool isOn) {
		isSendFriend = isOn;
	}
	
	public void setIsRequestFriend(bool isOn) {
		isRequestFriend = isOn;
		// Also shows or hides the new-request marker on the invitation tab so it matches the flag.
		invitationNewMark.SetActive(isRequestFriend);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void friendListClicked(){
		friendListButtonCover.SetActive(true);
		invitationButtonCover.SetActive(false);
		// The existing tab panel is destroyed first so the two tabs never stack. The new panel is
		// placed at z -5.
		if (addPanelObj != null)
			Destroy(addPanelObj);
		addPanelObj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/FriendDialog/FriendListPanel") as GameObject);
		addPanelObj.transform.localPosition = new Vector3(0,0,-5);
		// This path calls init without response data, unlike the friendload handler, which passes
		// the reply.
		addPanelObj.GetComponent<FriendListPanel>().init(this);
		friendListLabel.color = activeColor;
		invitationLabel.color = enableColor;
	}

	[Beebyte.Obfuscator.SkipRename]
	void invnitationClicked() {
		friendListButtonCover.SetActive(false);
		invitationButtonCover.SetActive(true);
		if (addPanelObj != null)
			Destroy(addPanelObj);
		addPanelObj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/FriendDialog/FriendInvitationPanel") as GameObject);
		addPanelObj.transform.localPosition = new Vector3(0,0,-5);
		addPanelObj.GetComponent<FriendInvitationPanel>().init(this);
		friendListLabel.color = enableColor;
		invitationLabel.color = activeColor;
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void shop(){
		// isShopOpen is cleared before close runs, so close takes its second branch. The summon
		// screen is then opened only by this call, and the dialog is destroyed after 0.4 seconds.
		ServerData.isShopOpen = false;
		ServerData.townmanager.info.summonClicked();
		close();
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void ServerConnect(string text){
		ServerData.ServerLoadingDelete();
		JToken jObject = JsonConvert.DeserializeObject<JToken>(text);
		string command = (string)jObject["command"];
		switch(command){
		case "friendload":
			ServerData.checkNewPresent(jObject);
			JArray list1 = jObject.Value<JArray>("list");
			ServerData.societypoint = jObject.Value<int>("societypoint");
			setSocietypoint();
			// An empty friend list sends the player straight to the invitation tab through
			// invnitationClicked.
			if(list1.Count > 0){
				friendListButtonCover.SetActive(true);
				invitationButtonCover.SetActive(false);
				if (addPanelObj != null)
					Destroy(addPanelObj);
				addPanelObj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/FriendDialog/FriendListPanel") as GameObject);
				addPanelObj.transform.localPosition = new Vector3(0,0,-5);
				addPanelObj.GetComponent<FriendListPanel>().init(this, jObject);
				friendListLabel.color = activeColor;
				invitationLabel.color = enableColor;
			}else{
				invnitationClicked();
			}
			// The marker follows ServerData.newFriendRequest here, not the local isRequestFriend
			// field.
			invitationNewMark.SetActive(ServerData.newFriendRequest);
			JArray family = jObject.Value<JArray>("familycomple");
			if(family != null)
				MissionCompleteToastFactory.showFamillyMissionToast(family);
			ServerData.dialogFadeIn(false);

			// Reports the friend count as a per-day tracking event keyed by language.
			TabJoyTrackEvent.trackEventPerOneDay("SOCIAL_" + ServerData.lang, "FriendCount", list1.Count.ToString(), string.Empty);
			break;
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void close(){
		ServerData.dialogFadeIn(true,true);
		ServerData.setVisibleTown(true);
		
		if(!ServerData.returnUiObject()){
			ServerData.setCharacterInfoPanel(false);
		}
		
		ServerData.newFriendPresent = isSendFriend;
		ServerData.newFriendRequest = isRequestFriend;
		ServerData.familyNewCheck();
		
		// When isShopOpen is set, close opens the summon screen, destroys the dialog at once and
		// drops both pending mission flags. Otherwise it opens at most one follow-up screen, with
		// the daily mission taking priority over the family mission, and destroys the dialog after
		// 0.4 seconds.
		if(ServerData.isShopOpen){
			ServerData.isShopOpen = false;
			ServerData.townmanager.info.summonClicked();
			Destroy(gameObject);
			ServerData.MISSIONLOAD = false;
			ServerData.QUESTLOAD = false;
		}else{
			if(ServerData.MISSIONLOAD){
				ServerData.MISSIONLOAD = false;
				ServerData.townmanager.info.dailyMissionSelect("dailymission");
			}else if(ServerData.QUESTLOAD){
				ServerData.QUESTLOAD = false;
				ServerData.townmanager.info.familyMissionClicked();
			}
			Destroy(gameObject, 0.4f);
		}
	}
	
}
