/*
 * Drives a guild-war domain detail dialog: it asks the guild-war server for one domain's state,
 * fills labels, sprites, reward slots and rank slots from the reply, and places defender unit
 * items on a horizontally paged map. init, refresh, the reload path in Awake and the ticket
 * countdown all send the same domainDetailLoad request through getInfo. Every reply, including
 * those for the two target-setting requests, comes back to ServerConnect, which branches on the
 * reply's command field. Update runs two countdowns seeded by the last load and turns horizontal
 * swipes into page moves. The area, detail area and domain numbers are also written to
 * EVNEREN.ServerData, so a later instance can rebuild the same domain from Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GuildWarDomainDetailManager : MonoBehaviour {	

	private UILabel nameLabel, debuffLabel;
	private UISlider progressBar;
	private UILabel gageBarLabel;
	private UISprite guildMarkSprite;
	private UISprite ticketSprite1, ticketSprite2, ticketSprite3;
	private UILabel timeLabel;
	private GameObject rewardBg1, rewardBg2, rewardBg3;
	private UISprite rewardSprte1, rewardSprte2, rewardSprte3;
	private UILabel rewardLabel1, rewardLabel2, rewardLabel3;
	private UILabel rankLabel1, rankLabel2, rankLabel3;
	private UILabel levelLabel;
	private UILabel occupationTimeLabel;
	private GameObject mapPanel, unitPanel;
	private GameObject proclamationButton2;

	/// <summary>
	/// ticketCount starts at 3, so before the first reply the ticket timer shows MAX. ServerConnect
	/// overwrites it on each load.
	/// </summary>
	public int areaNum, detailAreaNum, domainNum, ticketCount = 3;
	public string guild;
	public int debuffValue;
	public int purchaseCount, maxPurchaseCount, ticketPrice;
	/// <summary>
	/// per is the own guild's progress in percent, scaled by 1/100 for the slider. remainTime is
	/// the number of seconds until the next ticket, counted down in Update; it starts at 3600 until
	/// a reply sets it.
	/// </summary>
	private float per, remainTime = 3600;
	private int occupationCount, avgLevel;
	/// <summary>
	/// Seconds left on the own guild's occupation, taken from myGuildProgressInfo and counted down
	/// in Update.
	/// </summary>
	private double occupationRemainTime;
	/// <summary>
	/// Set the first time the ticket countdown reaches zero with fewer than 3 tickets. Nothing in
	/// this class clears it, so that path reloads at most once per instance.
	/// </summary>
	private bool isTimeLoad;
	public Vector2 startPos;

	/// <summary>
	/// True while a 1-second page tween runs, so swipes and button presses cannot start overlapping
	/// moves.
	/// </summary>
	private bool isMove;
	private bool emergencyTarget;
	/// <summary>
	/// Both defender lists from the last load are kept for showList and for laying out unit items.
	/// They stay null until the first domainDetailLoad reply.
	/// </summary>
	private JArray defenseList;
	private JArray defenseList2;
	/// <summary>
	/// False until the first domainDetailLoad reply has been handled. The background and the
	/// tutorial popup are added only while it is false.
	/// </summary>
	private bool isFirstLoad;
	/// <summary>
	/// True only when Awake took the reload path, so that close reopens the domain dialog for
	/// areaNum.
	/// </summary>
	private bool chkdomainLoad;	
	/// <summary>
	/// Each of the three ticket sprites is shown as filled when ticketCount exceeds its index. For
	/// example, ticketCount 2 gives guildTicket1, guildTicket1, guildTicket2. ServerConnect repeats
	/// the same rule inline.
	/// </summary>
	public void setTicketSprite() {
		ticketSprite1.spriteName = ticketCount > 0 ? "guildTicket1" : "guildTicket2";
		ticketSprite2.spriteName = ticketCount > 1 ? "guildTicket1" : "guildTicket2";
		ticketSprite3.spriteName = ticketCount > 2 ? "guildTicket1" : "guildTicket2";
	}

	[SkipRename]
	void close() {

		// Only a dialog rebuilt by Awake's reload path opens the domain dialog again for the same
		// areaNum before destroying itself. Otherwise it just destroys itself.
		if(chkdomainLoad){
			//해당 지역 화면으로 전환
			NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildwarDomainDialog") as GameObject).GetComponent<GuildWarDomainManager>().init(areaNum, 1, null);
		}
		Destroy(this.gameObject);
	}
	[SkipRename]
	void nextClicked() {
		if (!isMove) {
			// Pages are 906 units wide and the map may move left down to -6342, which is 7 × 906.
			// Starting from 0, that allows eight pages, at x = 0, -906, …, -6342. The unit panel
			// moves by the same step so that units stay aligned with the map.
			if (mapPanel.transform.localPosition.x - 906f >= -6342f) {			
				isMove = true;			
				TweenPosition.Begin(mapPanel, 1f, new Vector3(mapPanel.transform.localPosition.x - 906f, mapPanel.transform.localPosition.y, 1f));
				TweenPosition.Begin(unitPanel, 1f, new Vector3(unitPanel.transform.localPosition.x - 906f, unitPanel.transform.localPosition.y, 1f));
				StartCoroutine(recoervery());
			}
		}
	}
	[SkipRename]
	void previousClicked() {
		if (!isMove) {
			// Moving right is allowed only while the map stays at or left of 0, the first page.
			if (mapPanel.transform.localPosition.x + 906f <= 0f) {			
				isMove = true;			
				TweenPosition.Begin(mapPanel, 1f, new Vector3(mapPanel.transform.localPosition.x + 906f, mapPanel.transform.localPosition.y, 1f));
				TweenPosition.Begin(unitPanel, 1f, new Vector3(unitPanel.transform.localPosition.x + 906f, unitPanel.transform.localPosition.y, 1f));
				StartCoroutine(recoervery());
			}
		}
	}

	/// <summary>
	/// Waits for the 1-second tween duration used by both page moves before allowing the next move.
	/// </summary>
	IEnumerator recoervery() {
		yield return new WaitForSeconds(1f);
		isMove = false;
	}

	/// <summary>
	/// The numbers are stored in ServerData before loading, so Awake in a later instance can
	/// restore the same domain when GUILDWARLOAD is set.
	/// </summary>
	public void init(int areaNum, int detailAreaNum, int domainNum) {
		this.areaNum = areaNum;
		this.detailAreaNum = detailAreaNum;
		this.domainNum = domainNum;
        EVNEREN.ServerData.GuildWarArea = areaNum;
        EVNEREN.ServerData.GuildWarDetailArea = detailAreaNum;
        EVNEREN.ServerData.GuildWarDomain = domainNum;
		getInfo();
	}

	[SkipRename]
	void showList() {
		// Passes the lists from the most recent reply. Before any reply has arrived, both are
		// null.
		NGUITools.AddChild(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/GuildBattleDialog/defenceTeamPrefab") as GameObject).GetComponent<GuildWarDefenseListManager>().init(defenseList, defenseList2);
	}

	[SkipRename]
	void refresh() {
		getInfo();
	}

	[SkipRename]
	public void getInfo() {

		// Each request raises the loading indicator. ServerConnect removes it first for every
		// reply.
		EVNEREN.ServerData.ServerLoading();

		Hashtable postParam = new Hashtable();
		
		postParam.Add("lang", EVNEREN.ServerData.lang);
		postParam.Add("svr", EVNEREN.ServerData.svr);
		postParam.Add("platform", EVNEREN.ServerData.platform);
		postParam.Add("uid", EVNEREN.ServerData.uid);
		postParam.Add("guild", EVNEREN.ServerData.guild);
		
		postParam.Add("areaNum", areaNum);
		postParam.Add("detailAreaNum", detailAreaNum);
		postParam.Add("domainNum", domainNum);

		postParam.Add("command", "domainDetailLoad");
		
		string json = JsonWriter.Serialize(postParam);
		
		// The reply is delivered to this game object's ServerConnect method, named by the last
		// argument.
		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, this.gameObject, json, (int)HTTPREQUEST.HttpSynchronizationType.ConnectIndicator, (int)HTTPREQUEST.HttpErrorCallbackType.Default, "ServerConnect");
		
		StartCoroutine(httpRequest.send());

	}

	public void ServerConnect(string text) {

		EVNEREN.ServerData.ServerLoadingDelete();
	
		JToken jtoken = JsonConvert.DeserializeObject<JToken>(text);

		// Replies whose command matches no case do nothing beyond clearing the loading indicator.
		string command = jtoken.Value<string>("command");
		switch (command) {
		case "domainDetailLoad":
			JToken domainInfo = jtoken.Value<JToken>("detailAreaInfo");
			defenseList = jtoken.Value<JArray>("defenseList");
			defenseList2 = jtoken.Value<JArray>("defenseList2");
			JArray progressInfoList = jtoken.Value<JArray>("progressInfoList");
			JToken myGuildProgressInfo = jtoken.Value<JToken>("myGuildProgressInfo");
            emergencyTarget = jtoken.Value<bool>("emergencyTarget");
			avgLevel = jtoken.Value<int>("avgLevel");
			levelLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL02295"), avgLevel.ToString());			
			// myGuildProgressInfo and detailAreaInfo are read without null checks, so a
			// domainDetailLoad reply must contain both objects.
			occupationRemainTime = myGuildProgressInfo.Value<double>("remainTime");			
			occupationCount = jtoken.Value<int>("occupationCount");
			ticketCount = jtoken.Value<int>("ticketCount");			
			remainTime = jtoken.Value<float>("remainTime");
			guild = domainInfo.Value<string>("guild");
			purchaseCount = jtoken.Value<int>("purchaseCount");
			maxPurchaseCount = jtoken.Value<int>("maxPurchaseCount");
			ticketPrice = jtoken.Value<int>("ticketPrice");
			debuffValue = domainInfo.Value<int>("debuff");

			// An occupied domain shows the owning guild's name. An unoccupied one shows its
			// localized name formatted with domainNum. The debuff label is the same in both
			// branches.
			if(!string.IsNullOrEmpty(guild)) {//길드에 점령당했다면
				//한마디로 정보가 들어있다면
				nameLabel.text = guild;
				debuffLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL02004"), debuffValue.ToString());
			}else{
				nameLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString(domainInfo.Value<string>("name")), domainInfo.Value<string>("domainNum"));
				debuffLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL02004"), debuffValue.ToString());
			}

			per = myGuildProgressInfo.Value<float>("per");
			gageBarLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL02005"), per.ToString());
			// For example, per 45 sets the slider to 0.45.
			progressBar.value = per / 100f;
			guild = domainInfo.Value<string>("guild");
			// An occupied domain shows the sprite GuildIcon plus the mark value. An unoccupied one
			// shows the Native sprite.
			if(!string.IsNullOrEmpty(guild)) {
				// 길드 마크가 있는 경우 길드마크
				guildMarkSprite.spriteName = "GuildIcon" + domainInfo.Value<string>("mark");
			}else{
				// 길드 마크가 없는 경우 옥타나 마크
				guildMarkSprite.spriteName = "Native";
			}

			ticketSprite1.spriteName = ticketCount > 0 ? "guildTicket1" : "guildTicket2";
			ticketSprite2.spriteName = ticketCount > 1 ? "guildTicket1" : "guildTicket2";
			ticketSprite3.spriteName = ticketCount > 2 ? "guildTicket1" : "guildTicket2";
			
			string reward1 = domainInfo.Value<string>("reward1");
			string reward2 = domainInfo.Value<string>("reward2");
			string reward3 = domainInfo.Value<string>("reward3");
			
			int rewardcount1 = domainInfo.Value<int>("rewardcount1");
			int rewardcount2 = domainInfo.Value<int>("rewardcount2");
			int rewardcount3 = domainInfo.Value<int>("rewardcount3");

			// Each reward slot is shown only when its reward name is non-empty. The name picks
			// both the atlas and the sprite, and the count is shown as, for example, "x3". An
			// empty name hides the icon and background and clears the count.
			if (!string.IsNullOrEmpty(reward1)) {
				rewardSprte1.gameObject.SetActive(true);
				rewardBg1.SetActive(true);
                rewardSprte1.atlas = EVNEREN.ServerData.changeStringToAtlas(reward1);
                rewardSprte1.spriteName = reward1;
				rewardLabel1.text = "x" + rewardcount1;
			} else {
				rewardSprte1.gameObject.SetActive(false);
				rewardBg1.SetActive(false);
				rewardLabel1.text = string.Empty;
			}
			
			if (!string.IsNullOrEmpty(reward2)) {
				rewardSprte2.gameObject.SetActive(true);
				rewardBg2.SetActive(true);
                rewardSprte2.atlas = EVNEREN.ServerData.changeStringToAtlas(reward2);
                rewardSprte2.spriteName = reward2;
				rewardLabel2.text = "x" + rewardcount2;
			} else {
				rewardSprte2.gameObject.SetActive(false);
				rewardBg2.SetActive(false);
				rewardLabel2.text = string.Empty;
			}
			
			if (!string.IsNullOrEmpty(reward3)) {
				rewardSprte3.gameObject.SetActive(true);
				rewardBg3.SetActive(true);
                rewardSprte3.atlas = EVNEREN.ServerData.changeStringToAtlas(reward3);
                rewardSprte3.spriteName = reward3;
				rewardLabel3.text = "x" + rewardcount3;
			} else {
				rewardSprte3.gameObject.SetActive(false);
				rewardBg3.SetActive(false);
				rewardLabel3.text = string.Empty;
			}

			// Up to three rank rows are filled from progressInfoList in order. An entry with
			// native 0 shows its guild name, and any other value shows the localized CL01935 text.
			// Rows beyond the list length are not touched and keep any earlier text.
			if(progressInfoList != null && progressInfoList.Count > 0) {
				string guildName = string.Empty;
				if(progressInfoList[0].Value<int>("native") == 0) {
					guildName = progressInfoList[0].Value<string>("guild");
				}else{
					guildName = EVNEREN.Lang.getString("CL01935");
				}
				rankLabel1.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL02006"), "1", guildName, progressInfoList[0].Value<string>("per"));
			} 
			if(progressInfoList != null && progressInfoList.Count > 1) {
				string guildName = string.Empty;
				if(progressInfoList[1].Value<int>("native") == 0) {
					guildName = progressInfoList[1].Value<string>("guild");
				}else{
					guildName = EVNEREN.Lang.getString("CL01935");
				}
				rankLabel2.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL02006"), "2", guildName, progressInfoList[1].Value<string>("per"));
			}
			if(progressInfoList != null && progressInfoList.Count > 2) {
				string guildName = string.Empty;
				if(progressInfoList[2].Value<int>("native") == 0) {
					guildName = progressInfoList[2].Value<string>("guild");
				}else{
					guildName = EVNEREN.Lang.getString("CL01935");
				}
				rankLabel3.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL02006"), "3", guildName, progressInfoList[2].Value<string>("per"));
			}
			
			if(!isFirstLoad) {
				GameObject background = null;
                // Areas 1–3, 4–5 and 6–7 use backgrounds 1, 2 and 3. Any other areaNum leaves
                // background null.
                switch (areaNum) {
                    case 1:
                    case 2:
                    case 3:
				        background = ResourceFactory.Load("prefabs/GuildBattleDialog/domainBackground1") as GameObject; break; 
                    case 4:
                    case 5:
                        background = ResourceFactory.Load("prefabs/GuildBattleDialog/domainBackground2") as GameObject; break; 
                    case 6:
                    case 7:
				        background = ResourceFactory.Load("prefabs/GuildBattleDialog/domainBackground3") as GameObject; break; 
                }
				NGUITools.AddChild(mapPanel, background);

				// The popup appears when the per-user PlayerPrefs key reads 0, which is also
				// Unity's default for a missing key. This method never writes that key.
				int tutorialView = PlayerPrefs.GetInt("GUILDWAR_OCCUPATION_TUTORIAL" + EVNEREN.ServerData.uid);
				if (tutorialView == 0) {
					NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/Tutorial/DomainOccupationPopup") as GameObject);
				}
			}
						
			// The unit panel is handed to deleteItem on every load, right before the defender
			// items are added again.
			EVNEREN.ServerData.deleteItem(unitPanel);
			float x = -150, defaultX = 220;
			int row = 0;
			GameObject unitPrefab = ResourceFactory.Load("prefabs/GuildBattleDialog/guildBattleUnitItem") as GameObject;
			for (int i = 0; i < defenseList.Count; i++) {
				GameObject unitItem = NGUITools.AddChild(unitPanel, unitPrefab);
				unitItem.GetComponent<GuildWarUnitItem>().init(this, defenseList[i]);
				// Both lists share one row counter, so the second list continues where the first
				// ended. x = -150 + 220 × row, and y alternates -50 on even rows and 20 on odd
				// rows. For example, row 3 is placed at (510, 20).
				unitItem.transform.localPosition = new Vector3(x + defaultX * row, row % 2 == 0 ? -50f : 20f, 1f);
				row++;
			}
			for (int i = 0; i < defenseList2.Count; i++) {
				GameObject unitItem = NGUITools.AddChild(unitPanel, unitPrefab);
				unitItem.GetComponent<GuildWarUnitItem>().init(this, defenseList2[i]);
				unitItem.transform.localPosition = new Vector3(x + defaultX * row, row % 2 == 0 ? -50f : 20f, 1f);
				row++;
			}

            EVNEREN.ServerData.dialogFadeIn(false, true);
            
			// Set after the first full load, so refreshes skip adding another background and
			// tutorial popup.
			isFirstLoad = true;
			break;
		case "guildWarEntryBan":
				string type = jtoken.Value<string>("type");

				// A type of "free" picks the CL02166 toast, and any other value picks CL02388.
				// After either toast, the dialog panel is passed to deleteItem.
				if (type.Equals("free")) {
					EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL02166"), false);
				} else {
					EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL02388"), false);
				}
                EVNEREN.ServerData.deleteItem(EVNEREN.ServerData.dialogPanel);
				break;
		case "setTarget":
			// After the server accepts the target, the battle dialog gets this domain as its
			// target with type 1 and reloads. A domain manager under the dialog panel reloads too.
			// Then a flag animation plays over this dialog.
			if (EVNEREN.ServerData.dialogPanel != null) {
				GuildWarBattleDialog battleDialog = EVNEREN.ServerData.dialogPanel.GetComponentInChildren<GuildWarBattleDialog>();
				if (battleDialog != null) {
					battleDialog.targetAreaNum = this.areaNum;
					battleDialog.targetDetailAreaNum = this.detailAreaNum;
					battleDialog.targetDomainNum = this.domainNum;
					battleDialog.targetType = 1;
					battleDialog.getInfo();
				}
				GuildWarDomainManager domainManager = EVNEREN.ServerData.dialogPanel.GetComponentInChildren<GuildWarDomainManager>();
				if (domainManager != null) {
					domainManager.getInfo();
				}
			}
			GameObject item = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/GuildBattleDialog/flagAppearPrefab") as GameObject);
			StartCoroutine(delayAnimShow(item));
			break;
		case "setEmergencyTarget":
			if (EVNEREN.ServerData.dialogPanel != null) {
				GuildWarBattleDialog battleDialog = EVNEREN.ServerData.dialogPanel.GetComponentInChildren<GuildWarBattleDialog>();
				if (battleDialog != null) {
					battleDialog.targetAreaNum = this.areaNum;
					battleDialog.targetDetailAreaNum = this.detailAreaNum;
					battleDialog.targetDomainNum = this.domainNum;
					// Same as setTarget, but with targetType 2 and the second flag prefab.
					battleDialog.targetType = 2;
					battleDialog.getInfo();
				}
				GuildWarDomainManager domainManager = EVNEREN.ServerData.dialogPanel.GetComponentInChildren<GuildWarDomainManager>();
				if (domainManager != null) {
					domainManager.getInfo();
				}
			}
			// item is declared in the setTarget section. Switch sections share one scope, so here
			// it is only assigned.
			item = NGUITools.AddChild(this.gameObject, ResourceFactory.Load("prefabs/GuildBattleDialog/flagAppearPrefab2") as GameObject);
			StartCoroutine(delayAnimShow(item));
			break;
		case "setEmergencyTargetFailed":
            EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL02261"), false);
			break;
        case "notice":
            EVNEREN.ServerData.showToast(EVNEREN.Lang.getString(jtoken.Value<string>("msg")), false);
            break;
		}
	}

	/// <summary>
	/// Shows the flag at 1.7 times scale, plays animation "1" once and then loops "2", and plays a
	/// sound. After 1.8 seconds the skeleton's alpha drops by 0.04 per step, clamped at 0. From an
	/// alpha of 1 that takes 25 steps. The item is destroyed only when a SkeletonAnimation was
	/// found.
	/// </summary>
	IEnumerator delayAnimShow(GameObject item) {
		item.transform.localScale = new Vector3(1.7f, 1.7f, 1f);
		SkeletonAnimation anim = item.GetComponentInChildren<SkeletonAnimation>();
		if (anim != null) {
			anim.state.SetAnimation(0, "1", false);
			anim.state.AddAnimation(0, "2", true, 0);
			EVNEREN.ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/go_today_dungeon") as AudioClip, 1f);
			yield return new WaitForSeconds(1.8f);
			while (anim.skeleton.a > 0) {
				float alpha = anim.skeleton.a;
				alpha -= 0.04f;
				if (alpha < 0) {
					alpha = 0;
				}
				anim.skeleton.a = alpha;;
				yield return new WaitForSeconds(0.01f);
			}
			yield return null;
			Destroy(item);
		}
	}

	[SkipRename]
	void help() {
		// The help popup receives the occupation count from the last load and this manager.
		NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/GuildBattleDialog/guildBattleHelpPopup") as GameObject).GetComponent<GuildWarHelpManager>().init(occupationCount, this);
	}

	void Update() {

		// While fewer than 3 tickets are held, the label shows the remaining time and then counts
		// down by the frame time. When the countdown reaches zero with tickets still missing, the
		// data is reloaded once to get a new count and timer. With 3 or more tickets the label
		// shows MAX.
		if (remainTime > 0 && ticketCount < 3) {
			timeLabel.text = EVNEREN.ServerData.TimeText3(remainTime);
			remainTime -= Time.deltaTime;
		} else if(ticketCount < 3) {
			if (!isTimeLoad) {
				isTimeLoad = true;
				getInfo();
			}
		}else{
			timeLabel.text = "MAX";
		}

		// Splits the remaining seconds into hours, minutes and seconds. For example, 3725.4
		// seconds gives 1 hour, (125.4 / 60) = 2 minutes and 5 seconds. The label is cleared once
		// the time reaches zero.
		if (occupationRemainTime > 0.0) {		
			occupationRemainTime -= Time.deltaTime;
			string hour = ((int)(occupationRemainTime / 3600.0)).ToString();
			string minute = ((int)((occupationRemainTime % 3600.0)/ 60.0)).ToString();
			string second = ((int)((occupationRemainTime % 3600.0) % 60.0)).ToString();
			//반복 될 수도 있기에 / 분리작업
			string hourtxt = LangFormatString.formatString(EVNEREN.Lang.getString("CL02183"), hour);
			string minutetxt = LangFormatString.formatString(EVNEREN.Lang.getString("CL02184"), minute);
			string secondtxt = LangFormatString.formatString(EVNEREN.Lang.getString("CL02199"), second);
			occupationTimeLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL02535"), hourtxt, minutetxt, secondtxt);
		}else{
			occupationTimeLabel.text = string.Empty;
		}
		
		// Swipes are read only from the first touch, and only when a TutorialManager exists and
		// reports the tutorial complete. A horizontal release at least 100 pixels from the touch
		// start counts as a swipe.
		if(Input.touchCount > 0) {
			if(TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.getTutorialComplete()){
				Touch touch = Input.touches[0];
				switch (touch.phase) {
				case TouchPhase.Began:
					startPos = touch.position;
					CCLog.Log(startPos.ToString());
					break;
				case TouchPhase.Ended:
					Vector2 endPos = touch.position;
					// Dragging right moves toward earlier pages and dragging left toward later
					// ones, matching the button handlers and their bounds.
					if(endPos.x > startPos.x && (endPos.x - startPos.x >= 100)) {
						previousClicked();
					} else if(endPos.x < startPos.x && (startPos.x - endPos.x >= 100)) {
						nextClicked();
					}
					break;
				}
			}
		}
	}
	[SkipRename]
	void notice() {
		NGUITools.AddChild(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/GuildBattleDialog/guildBoardDialog") as GameObject);
	}
	[SkipRename]
	void setGuildwarTarget() {
		// The confirm dialog calls setGuildwarTargetExe on this game object when the player
		// confirms.
		EVNEREN.ServerData.ConfirmDialog(this.gameObject, "setGuildwarTargetExe", EVNEREN.Lang.getString("CL02246"), null, 0);
	}

	[SkipRename]
	void setGuildwarTargetExe() {

		EVNEREN.ServerData.ServerLoading();

		Hashtable postParam = new Hashtable();
		
		postParam.Add("lang", EVNEREN.ServerData.lang);
		postParam.Add("svr", EVNEREN.ServerData.svr);
		postParam.Add("platform", EVNEREN.ServerData.platform);
		postParam.Add("uid", EVNEREN.ServerData.uid);
		postParam.Add("guild", EVNEREN.ServerData.guild);
		
		postParam.Add("areaNum", areaNum);
		postParam.Add("detailAreaNum", detailAreaNum);
		postParam.Add("domainNum", domainNum);
		
		postParam.Add("command", "setTarget");
		
		string json = JsonWriter.Serialize(postParam);
		
		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, this.gameObject, json, (int)HTTPREQUEST.HttpSynchronizationType.ConnectIndicator, (int)HTTPREQUEST.HttpErrorCallbackType.Default, "ServerConnect");
		
		StartCoroutine(httpRequest.send());
	}

	[SkipRename]
	void setGuildwarEmergencyTarget() {
		// emergencyTarget comes from the last domainDetailLoad reply. When it is false, the same
		// toast as a failed server request is shown and nothing is sent.
		if (emergencyTarget) {
			EVNEREN.ServerData.ConfirmDialog(this.gameObject, "setGuildwarEmergencyTargetExe", EVNEREN.Lang.getString("CL02256"), null, 0);
		} else {
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL02261"), false);
		}
	}
	[SkipRename]
	void setGuildwarEmergencyTargetExe() {

		EVNEREN.ServerData.ServerLoading();

		Hashtable postParam = new Hashtable();
		
		postParam.Add("lang", EVNEREN.ServerData.lang);
		postParam.Add("svr", EVNEREN.ServerData.svr);
		postParam.Add("platform", EVNEREN.ServerData.platform);
		postParam.Add("uid", EVNEREN.ServerData.uid);
		postParam.Add("guild", EVNEREN.ServerData.guild);
		
		postParam.Add("areaNum", areaNum);
		postParam.Add("detailAreaNum", detailAreaNum);
		postParam.Add("domainNum", domainNum);
		
		postParam.Add("command", "setEmergencyTarget");
		
		string json = JsonWriter.Serialize(postParam);
		
		HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.GUILDWAR, this.gameObject, json, (int)HTTPREQUEST.HttpSynchronizationType.ConnectIndicator, (int)HTTPREQUEST.HttpErrorCallbackType.Default, "ServerConnect");
		
		StartCoroutine(httpRequest.send());
	}

	void Awake() {
		// All widgets are found by fixed child names and paths under this object, so the prefab
		// hierarchy must match these names.
		Transform infoPanelTransform = this.transform.FindChild("InfoPanel");
		nameLabel = infoPanelTransform.FindChild("LabelPanel").FindChild("TitleLabel").GetComponent<UILabel>();		
		debuffLabel = infoPanelTransform.FindChild("LabelPanel").FindChild("debufLabel").GetComponent<UILabel>();		
		progressBar = infoPanelTransform.FindChild("ProgressBar").GetComponent<UISlider>();
		gageBarLabel = progressBar.transform.FindChild("GageLabel").GetComponent<UILabel>();
		guildMarkSprite = infoPanelTransform.FindChild("GuildMark").FindChild("GuildIcon").GetComponent<UISprite>();

		Transform ticketPanelTransform = this.transform.FindChild("TicketPanel");
		ticketSprite1 = ticketPanelTransform.FindChild("TicketSprite1").GetComponent<UISprite>();
		ticketSprite2 = ticketPanelTransform.FindChild("TicketSprite2").GetComponent<UISprite>();
		ticketSprite3 = ticketPanelTransform.FindChild("TicketSprite3").GetComponent<UISprite>();
		timeLabel = ticketPanelTransform.FindChild("TimeLabel").GetComponent<UILabel>();

		Transform rewardPanelTransform = this.transform.FindChild("RewardPanel");		
		rewardSprte1 = rewardPanelTransform.FindChild("ItemPanel").FindChild("RewardItem1").FindChild("ItemIcon").GetComponent<UISprite>();
		rewardSprte2 = rewardPanelTransform.FindChild("ItemPanel").FindChild("RewardItem2").FindChild("ItemIcon").GetComponent<UISprite>();
		rewardSprte3 = rewardPanelTransform.FindChild("ItemPanel").FindChild("RewardItem3").FindChild("ItemIcon").GetComponent<UISprite>();
		rewardLabel1 = rewardPanelTransform.FindChild("ItemPanel").FindChild("RewardItem1").FindChild("AmountLabel").GetComponent<UILabel>();
		rewardLabel2 = rewardPanelTransform.FindChild("ItemPanel").FindChild("RewardItem2").FindChild("AmountLabel").GetComponent<UILabel>();
		rewardLabel3 = rewardPanelTransform.FindChild("ItemPanel").FindChild("RewardItem3").FindChild("AmountLabel").GetComponent<UILabel>();
		rewardBg1 = rewardPanelTransform.FindChild("ItemPanel").FindChild("RewardItem1").FindChild("ItemBG").gameObject;
		rewardBg2 = rewardPanelTransform.FindChild("ItemPanel").FindChild("RewardItem2").FindChild("ItemBG").gameObject;
		rewardBg3 = rewardPanelTransform.FindChild("ItemPanel").FindChild("RewardItem3").FindChild("ItemBG").gameObject;

		Transform rankPanelTransform = this.transform.FindChild("RankPanel");
		rankLabel1 = rankPanelTransform.FindChild("LabelPanel").FindChild("LabelRank1").GetComponent<UILabel>();
		rankLabel2 = rankPanelTransform.FindChild("LabelPanel").FindChild("LabelRank2").GetComponent<UILabel>();
		rankLabel3 = rankPanelTransform.FindChild("LabelPanel").FindChild("LabelRank3").GetComponent<UILabel>();

		mapPanel = this.transform.FindChild("AddPanel").gameObject;
		unitPanel = this.transform.FindChild("UnitPanel").gameObject;
		levelLabel = this.transform.FindChild("InfoPanel/LabelPanel/LevelLabel").GetComponent<UILabel>();
		proclamationButton2 = this.transform.FindChild("ButtonPanel/ProclamationButton2").gameObject;
		occupationTimeLabel = this.transform.FindChild("InfoPanel/LabelPanel/OccupationTimeLabel").GetComponent<UILabel>();

		// The reload flag is cleared immediately, so only this instance consumes it. The domain
		// numbers are restored from ServerData, where init stored them. chkdomainLoad is set so
		// that closing returns to the domain dialog.
		if(EVNEREN.ServerData.GUILDWARLOAD){// 지역최신화에 의해 리로드신호를 준다면
			EVNEREN.ServerData.GUILDWARLOAD = false;
			this.areaNum = EVNEREN.ServerData.GuildWarArea;
			this.detailAreaNum = EVNEREN.ServerData.GuildWarDetailArea;
			this.domainNum = EVNEREN.ServerData.GuildWarDomain;
			chkdomainLoad = true;//getInfo에서 창을 켜줄것이다.
			this.getInfo();
		}
	}
}
