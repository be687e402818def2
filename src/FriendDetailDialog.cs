/*
 * Shows another player's profile and team in a dialog. init picks a title from the battle mode and
 * calls requestLoad, which posts a load request and names ServerConnect as the method that
 * receives the reply on this game object. ServerConnect fills the labels and experience bar, sorts
 * the returned unit lists, lays out the team through settingTeamUnit, and then joins the lists
 * into allList, which allunitClicked hands to FriendInvenHeroDialog. Awake must cache the UI
 * references before init runs, because every later step writes to them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using JsonFx.Json;

using EVNEREN;
using HTTPREQUEST;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class FriendDetailDialog : MonoBehaviour{
	private const int MaxTeamUnit = 5;
	/// <summary>
	/// Slot positions for the team row, 240 apart from -480 to 480. The i-th unit in range order
	/// takes the i-th entry.
	/// </summary>
	private Vector2[] unitPositionList = new Vector2[]{new Vector2(-480,0),new Vector2(-240,0),new Vector2(0,0),new Vector2(240,0),new Vector2(480,0)};
	private Transform labelPanel;
	private UILabel battlepointLabel;
	private UILabel rankLabel;
	/// <summary>
	/// Stays null until a load reply has been handled.
	/// </summary>
	private JArray allList;
	private JArray selectList;
	private JArray restList;
	private UILabel levelLabel;
	private UILabel expLabel;
	private UILabel nameLabel;
	private UILabel guildLabel;
	private UISprite markSprite;
	private GameObject guildIconPanel;
	private UISlider expSlider;
	private int battlePower;
	private UILabel titleLabel;
	void Awake()
	{
		Transform tran = this.transform.FindChild("CharacterInfoPanel");
		levelLabel = tran.FindChild("LevelLabel").GetComponent<UILabel>();
		expLabel = tran.FindChild("ExpLabel").GetComponent<UILabel>();
		nameLabel = tran.FindChild("NameLabel").GetComponent<UILabel>();
		guildLabel = tran.FindChild("GuildLabel").GetComponent<UILabel>();
		markSprite = tran.FindChild("GuildIconPanel").FindChild("GuildIcon").GetComponent<UISprite>();
		guildIconPanel = tran.FindChild("GuildIconPanel").gameObject;
		expSlider = this.transform.FindChild("CharacterInfoPanel").FindChild("ExpBar").GetComponent<UISlider>();
		labelPanel = this.transform.FindChild("labelPanel");
		battlepointLabel = labelPanel.FindChild("battlepointLabel").GetComponent<UILabel>();
		rankLabel = labelPanel.FindChild("rankLabel").GetComponent<UILabel>();
		titleLabel = this.transform.FindChild("CloseButton/titleLabel").GetComponent<UILabel>();
	}
	
	/// <summary>
	/// The default "STAGE" and any mode other than the four tested get the default title. The mode
	/// is also sent to the server as battlemode.
	/// </summary>
	public void init(string frienduid, string mode = "STAGE"){
		if (mode.Equals("GUILDWAR")) {
			titleLabel.text = EVNEREN.Lang.getString("CL02501", false);
		} else if (mode.Equals("GUILDWARDEFENSE")) {
			titleLabel.text = EVNEREN.Lang.getString("CL02500", false);
		} else if (mode.Equals("GODJAIL")) {
			titleLabel.text = EVNEREN.Lang.getString("CL02694", false);
		} else if (mode.Equals("PVP")) {
			titleLabel.text = EVNEREN.Lang.getString("CL00019", false);
		} else {
			titleLabel.text = EVNEREN.Lang.getString("CL00530", false);
		}
		requestLoad(frienduid, mode);
	}
	
	private void requestLoad(string frienduid, string mode){
		// Paired with ServerLoadingDelete at the top of ServerConnect.
		ServerData.ServerLoading();
		Hashtable sendData = new Hashtable();
		sendData.Add("lang", ServerData.lang);
		sendData.Add("svr", ServerData.svr);
		sendData.Add("platform", ServerData.platform);
		sendData.Add("uid", ServerData.uid);
		sendData.Add("frienduid", frienduid);
		sendData.Add("battlemode", mode);
		// Ids that begin with "dummy" ask for dummyunitload instead of friendunitload on the same
		// URL. The reply's command field then selects the matching branch in ServerConnect.
		if (frienduid.StartsWith("dummy")){
			sendData.Add("command", "dummyunitload");
		}else{
			sendData.Add("command", "friendunitload");
		}
		
		string jsonStr = JsonWriter.Serialize(sendData);
		// The last argument is the name of the callback looked up on gameObject, so renaming
		// ServerConnect cuts off the reply.
		HttpRequest request = new HttpRequest(HttpUrlFactory.FRIENDUNITLOAD,
		                                      gameObject, jsonStr, Type.HTTP_URLCONNECTION,0,"ServerConnect");
		StartCoroutine (request.send());
	}

	
	[Beebyte.Obfuscator.SkipRename]
	void ServerConnect(string text){
		ServerData.ServerLoadingDelete();
		string command;
		JToken jObject = JsonConvert.DeserializeObject<JToken>(text);
		command = (string)jObject["command"];
		// A reply with any other command is ignored, and the dialog keeps its prefab defaults.
		switch (command){
		case "friendunitload":
			CCLog.LogWarning(text);
			string playername = jObject.Value<string>("playername");
			int playerlevel = jObject.Value<int>("playerlevel");
			long playerexp = jObject.Value<long>("playerexp");
			string rank = jObject.Value<string>("rank");
			string guild = jObject.Value<string>("guild");
			int mark = jObject.Value<int>("mark");
			// An empty or missing guild shows a fixed localized label and hides the icon.
			// Otherwise the sprite name is "GuildIcon" followed by the mark number.
			if(!string.IsNullOrEmpty(guild)){
				guildLabel.text = guild;
				markSprite.spriteName = "GuildIcon" + mark;
				guildIconPanel.SetActive(true);
			}else{
				guildLabel.text = EVNEREN.Lang.getString("CL00163", false);
				guildIconPanel.SetActive(false);
			}
			rankLabel.text = rank;
			nameLabel.text = playername;
			levelLabel.text = "Lv." + playerlevel;
			float value = 0f;
			// Progress is the experience divided by the table entry for the current level. For
			// example, 250 of 1000 gives a slider value of 0.25 and the label "25%", and 333 of
			// 1000 shows "33%" because the percentage is truncated. Zero or negative experience
			// shows an empty bar.
			if (playerexp>0){
				value = playerexp/(float)ServerData.playerExpTabel[playerlevel];
				expLabel.text =  ((int)(playerexp*100/ServerData.playerExpTabel[playerlevel])).ToString() + "%";
			}else{
				expLabel.text = "0%";
				value = 0f;
			}
			expSlider.value = value;

			JArray friend_costumelist = jObject.Value<JArray>("friend_costumelist");
			// Costume data from the reply is merged into the shared costume list before
			// settingTeamUnit builds the unit items.
			ServerData.addEnemyCostume(friend_costumelist, ServerData.costumeList);
			allList = new JArray();
			selectList = jObject.Value<JArray>("list");
			restList = jObject.Value<JArray>("list2");
			selectList = sorting(selectList);
			restList = sorting(restList);
			// Only the selected team is laid out here. allList is filled after layout from
			// selectList and restList, so it keeps the sorting order, not the range order used for
			// the row.
			settingTeamUnit();
			foreach(JToken jToken in selectList){
				allList.Add(jToken);
			}
			foreach(JToken jToken in restList){
				allList.Add(jToken);
			}
			break;
		// The dummy reply carries no guild, experience, costume or second list. Those widgets keep
		// their current values, and allList holds only the team.
		case "dummyunitload":
			CCLog.LogWarning(text);
			playername = jObject.Value<string>("playername");
			playerlevel = jObject.Value<int>("playerlevel");
			rank = jObject.Value<string>("rank");
			rankLabel.text = rank;
			nameLabel.text = playername;
			levelLabel.text = "Lv." + playerlevel;
			allList = new JArray();
			selectList = jObject.Value<JArray>("list");
			selectList = sorting(selectList);
			settingTeamUnit();
			foreach(JToken jToken in selectList){
				allList.Add(jToken);
			}
			break;
		}
	}
	
	private JArray sorting(JArray list){
		// Ordering is delegated to SortUnitJArray, and callers replace their field with the
		// returned array.
		return SortUnitJArray.sortUnitJArray(list);
	}
	
	/// <summary>
	/// Builds the team row: it orders selectList by normal attack range into a local list, adds one
	/// friendUnitItem per unit at its slot, and totals the battle points shown in battlepointLabel.
	/// battlePower is reset first, so a second call does not add to the old total.
	/// </summary>
	private void settingTeamUnit(){
		battlePower = 0;
		// 20150108 추가: 사거리 순으로 정렬
		JArray temp = new JArray();
		// Insertion sort: cnt counts how many leading entries have a strictly shorter range, so
		// temp stays ascending and a tied unit goes in front of equal ones. For example, with temp
		// ranges [1, 3] and a new range of 3, the test 3 > 1 gives cnt 1, the test 3 > 3 stops the
		// loop, and the unit is inserted at index 1, ahead of the existing 3.
		for(int i = 0; i < selectList.Count; ++i){
			int cnt = 0;
			string unitid = selectList[i].Value<string>("unitid");
			int grade = selectList[i].Value<int>("grade");

			AttackModelManager manager = new AttackModelManager(unitid+grade, null);
			float range = manager.normalAttackModel.attackRange;
			int k = 0;
			for(; k < temp.Count; ++k){
				// The compared unit's range is rebuilt from its id and grade on every pass instead
				// of being stored.
				float comparisonRange = new AttackModelManager(temp[k].Value<string>("unitid") + temp[k].Value<int>("grade"), null).normalAttackModel.attackRange;
				if(range > comparisonRange)
					++cnt;
				else
					break;
			}
			temp.Insert(cnt, selectList[i]);
		}

		Transform panel = this.transform.FindChild("UnitPanel");
		for(int i = 0; i < temp.Count; ++i) {
			UnitCommonModel commonModel = new UnitCommonModel();
			commonModel.setUnitInfo(temp[i],false);
			// Units with no id are still placed but add nothing to battle power. The stat lookup
			// key is the unit id with the grade appended, the same form as the attack model key.
			if(commonModel.unitId != null && commonModel.unitId.Length > 0){
				string key = commonModel.unitId + commonModel.grade;
				UnitBaseStatModel baseTable = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[key];
				AttackModelManager attackModelInfo = new AttackModelManager(key, null);
				commonModel.calculateUnitStat(baseTable, attackModelInfo, false);
				battlePower += commonModel.battlePoint;
			}
			GameObject unitItemObject = NGUITools.AddChild(panel.gameObject, ResourceFactory.Load("prefabs/FriendDialog/friendUnitItem") as GameObject);
			unitItemObject.GetComponent<FriendUnitItem>().init(temp[i]);
			unitItemObject.transform.localPosition = new Vector3(unitPositionList[i].x,unitPositionList[i].y,-10);
		}
		battlepointLabel.text = ServerData.getNumberFormatComma(battlePower);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void allunitClicked() {
		// Opens the hero list with allList, which holds the team followed by the rest list from
		// the last reply.
		GameObject dialog = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/FriendDialog/FriendInvenHeroDialog") as GameObject, 50, Vector3.zero);
		dialog.GetComponent<FriendInvenHeroDialog>().init(allList);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void close(){
		StartCoroutine (delayClose());		
	}
	
	/// <summary>
	/// Fades the screen, waits 0.3 seconds and destroys the dialog. Unity defers Destroy to the end
	/// of the frame, so the fade is still cleared on the following line.
	/// </summary>
	IEnumerator delayClose() {
		ServerData.dialogFadeIn(true);
		yield return new WaitForSeconds(0.3f);
		Destroy (this.gameObject);
		ServerData.dialogFadeIn(false);
	}
}
