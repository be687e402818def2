/*
 * Drives the guild info screen. Awake caches the labels, inputs, sprites and member grid by child
 * path, then calls getInfo, which posts a "guildinfo" command. Every request built here sends the
 * same lang, svr, platform, uid and guild fields plus a command, and names ServerConnect on this
 * GameObject as its callback. ServerConnect switches on the returned "command" to rebuild the
 * screen, echo saved text, show toasts or close through the GuildManager. The guildinfo response
 * is the shared state: it replaces the GuildModel, rebuilds the member grid, stores the reward
 * list and flags, and pushes guild coin and points to ServerData and the manager, and the button
 * handlers act on those stored flags.
 */
using UnityEngine;
using System.Collections;
using HTTPREQUEST;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using EVNEREN;

/// <summary>
/// 길드 정보 화면을 제어하는 클래스
/// </summary>
public class GuildInfoManager : MonoBehaviour {

	/// <summary>
	/// Set only by init and null before that, which is why the guildinfo branch and
	/// guildShopClicked test it before use.
	/// </summary>
	private GuildManager manager;

	private Transform gridPanel;
	private UIGrid grid;
	private GameObject gridObject;

	private UILabel nameTitleLabel;
	private UILabel levelTitleLabel;
	private UILabel memberTitleLabel;
	private UILabel masterTitleLabel;

	private UILabel nameLabel;
	private UILabel levelLabel;
	private UILabel masterLabel;
	private UILabel memberLabel;
	private UILabel guildExpLabel;

	//모집 중 인원
	private UILabel saveAttendanceTitleLabel;

	//출석한 인원
	private UILabel currAttendanceTitleLabel;

	private UILabel saveAttendanceLabel;
	private UILabel currAttendanceLabel;

	private UIInput introduceInput;
	private UIInput noticeInput;

	private UISprite markSprite;

	/// <summary>
	/// Replaced on every guildinfo response; setGuildInfo does nothing while it is still null.
	/// </summary>
	private GuildModel model;

	/// <summary>
	/// Attendance reward list from the latest guildinfo response, handed unchanged to the
	/// attendance popup by rewardinfo; null until the first response arrives.
	/// </summary>
	private JArray rewardList;
	private UISprite rewardButtonSprite;
	private UILabel rewardButtonLabel;
	/// <summary>
	/// Copy of the server's "isReward" flag; it picks the reward button's colours and gates the
	/// request sent by reward().
	/// </summary>
	private bool isReward = false;

	private GameObject guildBattleButton;
	private bool isShowGuildWarButton = false;
	/// <summary>
	/// Copy of the server's "guildWarEntryBan"; while true, guildwar shows a toast instead of
	/// opening the battle dialog.
	/// </summary>
	private bool guildWarEntryBan = false;

	/// <summary>
	/// Stores the GuildManager that receives coin and point updates, opens the guild shop and
	/// closes this screen.
	/// </summary>
	public void init(GuildManager manager) {
		this.manager = manager;
	}

	/// <summary>
	/// Callback for every request sent from this class. It removes the loading indicator first,
	/// because each sender shows it before posting. It then parses the whole response as a JToken
	/// and dispatches on its "command" string; a command not listed here has no effect.
	/// </summary>
	public void ServerConnect(string text) {
		ServerData.ServerLoadingDelete();

		JToken data = JsonConvert.DeserializeObject<JToken>(text);
		string command = data.Value<string>("command");

		switch(command) {
		case "guildinfo": {
			JToken guildinfo = data.Value<JToken>("guildinfo");
			JArray memberList = data.Value<JArray>("memberList");
			guildWarEntryBan = data.Value<bool>("guildWarEntryBan");

				rewardList = data.Value<JArray>("rewardList");

				//길드전 버튼은 항상 보이도록 한다.
				isShowGuildWarButton = data.Value<bool>("isGuildwar");
				// The battle button is switched on for every guildinfo response, whatever value
				// "isGuildwar" carries.
				guildBattleButton.SetActive(true);

				isReward = data.Value<bool>("isReward");

				// Orange background with a white label when a reward can be claimed, grey on grey
				// otherwise, so the look matches what reward() will allow.
				if (isReward) {
					rewardButtonSprite.spriteName = "OrangeButton_135x60";
					rewardButtonLabel.color = Color.white;
				} else {
					rewardButtonSprite.spriteName = "GrayButton_135x60";
					rewardButtonLabel.color = Color.gray;
				}

				model = new GuildModel ();
				model.init (guildinfo);

				ServerData.deleteItem (gridObject);

				GameObject prefab = ResourceFactory.Load("prefabs/Guild/guildPeopleItemButton") as GameObject;

				// Two passes over memberList. The first creates only the row whose uid equals
				// ServerData.uid and stops at the first match. The second creates every other
				// member in server order. Example: members [A, me, B] are added as me, A, B, so
				// the local player's row is always the first child.
				for (int i = 0; i < memberList.Count; i ++) {


					if (memberList [i].Value<string> ("uid").CompareTo (ServerData.uid) == 0) {
						NGUITools.AddChild (gridObject, prefab).GetComponent<GuildMemberListItem> ().init (memberList [i], this);
						break;
					}
				}

				for (int i = 0; i < memberList.Count; i ++) {

					if (memberList [i].Value<string> ("uid").CompareTo (ServerData.uid) != 0) {
						NGUITools.AddChild (gridObject, prefab).GetComponent<GuildMemberListItem> ().init (memberList [i], this);
					}
				}

				// Lays out the rows that were just added; without it the new children keep their
				// default positions.
				grid.Reposition ();

                // Coin and points are stored in ServerData and also passed to the manager when one
                // is set, so the values it shows come from the same response.
                int _coin = guildinfo.Value<int>("guildcoin");	// 길드코인
                int _point = guildinfo.Value<int>("guildpoint");	// 길드포인트

                ServerData.guildcoin = _coin;	// 길드코인
                ServerData.guildPoint = _point;	// 길드포인트

                if ( manager != null ) {
					manager.setGuildPoint(_coin, _point);
				}


				// Runs after the model has been replaced, so the labels show this response and not
				// the previous one.
				setGuildInfo();

				// The optional "msg" is shown as sent, whereas the other branches pass their "msg"
				// through Lang.getString first.
				if(!string.IsNullOrEmpty(data.Value<string>("msg"))) {
				ServerData.showToast(data.Value<string>("msg"));
			}

				// A true "refresh" sends one more guildinfo request, and ServerConnect handles
				// that response the same way.
				if(data.Value<bool>("refresh")) {
				getInfo();
			}

			} break;

		// The player has left the guild: the server's message key is localised, ServerData.guild
		// is cleared, player info is reinitialised when present, and the screen is closed through
		// the manager.
		case "secession": {
				ServerData.showToast(Lang.getString(data.Value<string>("msg")));

				ServerData.guild = null;

				if ( ServerData.playerinfo != null ) {
					ServerData.playerinfo.init ();
				}
				manager.close();
			} break;

		// Replaces the input text with the introduction the server stored, not the text the player
		// typed.
		case "introduceinput": {
			introduceInput.value = data.Value<string>("introduce");
			ServerData.showToast (Lang.getString ("CL01649"));
		} break;

		case "noticeinput": {
			noticeInput.value = data.Value<string>("notice");
			ServerData.showToast (Lang.getString("CL01648"));
		} break;

		// Sends a fresh guildinfo request so the attendance counts and reward flag reflect the
		// check that was just made.
		case "checkAttendance": {
			getInfo();
			ServerData.showToast (Lang.getString("CL01650"));
			} break;

		//출석 체크 보상 처리 관련
		case "attendanceReward": {
			ServerData.showToast (Lang.getString("CL01656"));
			ServerData.viewmap();
			getInfo();
			} break;

		case "notice": {
			ServerData.showToast(Lang.getString(data.Value<string>("msg")));
			} break;

		// The server reports that the player has no guild, so the map view is refreshed and this
		// screen is closed.
		case "notguild": {

			ServerData.viewmap();
			ServerData.showToast(Lang.getString(data.Value<string>("msg")));

			manager.close();
			} break;
		}
	}

	/// <summary>
	/// When entry is not banned, a named placement is shown if ServerData.isTapjoyOn is set, and
	/// the battle dialog opens through a coroutine; otherwise only a toast appears.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void guildwar() {


		if ( !guildWarEntryBan ) {
			if ( ServerData.isTapjoyOn ) {
				CCLog.Log("call Show Placement ClickGuild_GuildWar");
				TapjoyUnityManager.showPlacement("ClickGuild_GuildWar");
			}

			StartCoroutine (delayShowGuildwar ());

		}else {
			ServerData.showToast(Lang.getString("CL02166"));
		}

	}

	/// <summary>
	/// Starts the dialog fade, waits 0.3 seconds and then adds the guild battle dialog prefab under
	/// the object named "DialogPanel".
	/// </summary>
	IEnumerator delayShowGuildwar()
	{

		ServerData.dialogFadeIn (true, false);

		yield return new WaitForSeconds (0.3f);

		GameObject obj = NGUITools.AddChild(
			GameObject.Find("DialogPanel"),
			ResourceFactory.Load("prefabs/GuildBattleDialog/guildBattleDialog") as GameObject
		);
	}

	//Reward버튼 클릭시 호출됨
	[Beebyte.Obfuscator.SkipRename]
	private void rewardinfo() {
		// A new popup is created under "PopUp" on each click and given the stored rewardList,
		// which is null if no guildinfo response has arrived yet.
		var guildAttendancePopup = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/Guild/guildAttendancePopup") as GameObject);
		guildAttendancePopup.GetComponent<GuildAttendanceManager>().init(rewardList);

	}

	//Secession버튼 클릭시 호출됨
	[Beebyte.Obfuscator.SkipRename]
	private void secessionClicked() {
		// Opens a confirmation dialog with this GameObject and the name "secession", the same name
		// as the method below that sends the leave request.
		ServerData.ConfirmDialog(gameObject, "secession", Lang.getString("CL00154"));
	}



	//Secession인터페이스(서버에 전송)
	[Beebyte.Obfuscator.SkipRename]
	private void secession() {
		// Its response comes back to ServerConnect's "secession" branch, which clears the guild
		// and closes the screen.
		ServerData.ServerLoading ();
		Hashtable send_data = new Hashtable();
		send_data.Add("lang", ServerData.lang);
		send_data.Add("svr", ServerData.svr);
		send_data.Add("platform", ServerData.platform);
		send_data.Add("uid", ServerData.uid);
		send_data.Add("guild", ServerData.guild);
		send_data.Add("command", "secession");
		string sendMsg = JsonWriter.Serialize(send_data);

		HttpRequest request = new HttpRequest(HttpUrlFactory.GUILD, gameObject, sendMsg, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	//출석체크 인터페이스(서버에 전송)
	[Beebyte.Obfuscator.SkipRename]
	public void checkAttendance() {
		ServerData.ServerLoading ();
		Hashtable send_data = new Hashtable();
		send_data.Add("lang", ServerData.lang);
		send_data.Add("svr", ServerData.svr);
		send_data.Add("platform", ServerData.platform);
		send_data.Add("uid", ServerData.uid);
		send_data.Add("guild", ServerData.guild);
		send_data.Add("command", "checkAttendance");
		string sendMsg = JsonWriter.Serialize(send_data);

		HttpRequest request = new HttpRequest(HttpUrlFactory.GUILD, gameObject, sendMsg, 1, 0, "ServerConnect");
		StartCoroutine(request.send());
	}

	//Introduction상자 클릭시 호출됨
	[Beebyte.Obfuscator.SkipRename]
	private void introduceClicked() {
		// Only guild_grade 0 may change the introduction; Awake also disables the input's collider
		// for every other grade. An empty input is refused with a toast and no request is sent.
		if ( ServerData.guild_grade == 0 ) {

			if ( !string.IsNullOrEmpty (introduceInput.value)) {
				ServerData.ServerLoading ();
				Hashtable send_data = new Hashtable();
				send_data.Add("lang", ServerData.lang);
				send_data.Add("svr", ServerData.svr);
				send_data.Add("platform", ServerData.platform);
				send_data.Add("uid", ServerData.uid);
				send_data.Add("guild", ServerData.guild);
				send_data.Add("introduce", introduceInput.value);
				send_data.Add("command", "introduceinput");
				string sendMsg = JsonWriter.Serialize(send_data);

				HttpRequest request = new HttpRequest(HttpUrlFactory.GUILD, gameObject, sendMsg, 1, 0, "ServerConnect");
				StartCoroutine(request.send());

			} else {
				ServerData.showToast(Lang.getString("CL01634"));
			}
		} else {
			ServerData.showToast (Lang.getString ("CL00127"));
		}
	}

	//Reward버튼 클릭시 호출됨
	[Beebyte.Obfuscator.SkipRename]
	private void reward() {
		// Sends nothing while isReward is false, which matches the grey button set by the last
		// guildinfo response.
		if ( isReward ) {
			ServerData.ServerLoading ();
			Hashtable send_data = new Hashtable();
			send_data.Add("lang", ServerData.lang);
			send_data.Add("svr", ServerData.svr);
			send_data.Add("platform", ServerData.platform);
			send_data.Add("uid", ServerData.uid);
			send_data.Add("guild", ServerData.guild);
			send_data.Add("command", "attendanceReward");
			string sendMsg = JsonWriter.Serialize(send_data);

			HttpRequest request = new HttpRequest(HttpUrlFactory.GUILD, gameObject, sendMsg, 1, 0, "ServerConnect");
			StartCoroutine(request.send());
		}
	}

	//Notice상자 클릭시 호출됨
	[Beebyte.Obfuscator.SkipRename]
	private void noticeClicked() {
		// Follows the same rules as introduceClicked: only grade 0 may post, and an empty notice
		// is refused with a toast.
		if ( ServerData.guild_grade == 0 ) {
			if ( !string.IsNullOrEmpty (noticeInput.value)) {
				ServerData.ServerLoading ();
				Hashtable send_data = new Hashtable();
				send_data.Add("lang", ServerData.lang);
				send_data.Add("svr", ServerData.svr);
				send_data.Add("platform", ServerData.platform);
				send_data.Add("uid", ServerData.uid);
				send_data.Add("guild", ServerData.guild);
				send_data.Add("notice", noticeInput.value);
				send_data.Add("command", "noticeinput");
				string sendMsg = JsonWriter.Serialize(send_data);

				HttpRequest request = new HttpRequest(HttpUrlFactory.GUILD, gameObject, sendMsg, 1, 0, "ServerConnect");
				StartCoroutine(request.send());

			} else {
				ServerData.showToast(Lang.getString("CL01634"));
			}
		} else {
			ServerData.showToast (Lang.getString ("CL00127"));
		}
	}

	//길드 상점 이동 처리
	[Beebyte.Obfuscator.SkipRename]
	private void guildShopClicked() {

		// The shop and its placement call happen only when init has supplied a manager.
		if ( manager != null ) {

			manager.showGuildShop();

			if( ServerData.isTapjoyOn ) {
				CCLog.Log("call Show Placement ClickGuild_Guildshop");
				TapjoyUnityManager.showPlacement("ClickGuild_Guildshop");
			}
		}
	}

	/// <summary>
	/// Fills every label from the model. Title labels get their localised text plus " :". The three
	/// counts use the same CL01633 format with a single argument. Example: exp 120 and maxexp 500
	/// give "120/500", level 3 gives "Lv.3", and mark 2 selects sprite "GuildIcon2".
	/// </summary>
	private void setGuildInfo() {
		if ( model != null ) {


			//%s명 모집 중
			saveAttendanceTitleLabel.text = Lang.getString ("CL01646")+" :";

			//%s명 출석함
			currAttendanceTitleLabel.text = Lang.getString ("CL01647")+" :";

			nameTitleLabel.text = Lang.getString ("CL01630")+" :";
			levelTitleLabel.text = Lang.getString ("CL01631")+" :";
			memberTitleLabel.text = Lang.getString ("CL01632")+" :";
			masterTitleLabel.text = Lang.getString ("CL01645")+" :";

			guildExpLabel.text = model.exp + "/" + model.maxexp;

			saveAttendanceLabel.text = LangFormatString.formatString( Lang.getString ("CL01633"), new string[]{model.saveAttendanceCount.ToString()});
			currAttendanceLabel.text = LangFormatString.formatString( Lang.getString ("CL01633"), new string[]{model.currentAttendanceCount.ToString()});

			nameLabel.text = model.guild;
			levelLabel.text = "Lv."+model.level;
			masterLabel.text = model.masterName;
			memberLabel.text = LangFormatString.formatString( Lang.getString ("CL01633"), new string[]{model.membercount.ToString()});

			// Overwrites both inputs with the stored text, discarding any unsent edits.
			introduceInput.value = model.introduce;
			noticeInput.value = model.notice;

			markSprite.spriteName = "GuildIcon" + model.mark;
		}
	}

	/// <summary>
	/// Public, so other code can refresh the screen; the loading indicator shown here is removed at
	/// the top of ServerConnect.
	/// </summary>
	public void getInfo() {
		ServerData.ServerLoading ();
		Hashtable send_data = new Hashtable();
		send_data.Add("lang", ServerData.lang);
		send_data.Add("svr", ServerData.svr);
		send_data.Add("platform", ServerData.platform);
		send_data.Add("uid", ServerData.uid);
		send_data.Add("guild", ServerData.guild);
		send_data.Add("command", "guildinfo");
		string sendMsg = JsonWriter.Serialize(send_data);

		HttpRequest request = new HttpRequest(
			HttpUrlFactory.GUILD,
			gameObject,
			sendMsg,
			1,
			0,
			"ServerConnect"
			);
		StartCoroutine(request.send());
	}

	/// <summary>
	/// Adds the guild mission panel under "DialogPanel" and places it at local y -883.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void guildmission() {

		GameObject attendanceReward = NGUITools.AddChild(
			GameObject.Find("DialogPanel"),
			ResourceFactory.Load("prefabs/Guild/guildMissionPanel") as GameObject
			);

		attendanceReward.transform.localPosition = new Vector3(0.0f, -883.0f, 0.0f);

	}

	/// <summary>
	/// Every path must exist in the prefab, because FindChild returns null for a missing child and
	/// the chained call then throws. getInfo runs last, so all references are cached before its
	/// response is handled.
	/// </summary>
	void Awake() {
		
		gridPanel = transform.FindChild("guildGridPanel").FindChild("gridPanel");
		grid = gridPanel.FindChild("grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
		
		//모집 중 (%s)명 1
		saveAttendanceTitleLabel = transform.FindChild("guildGridPanel").FindChild("labelPanel").FindChild("saveAttendanceTitleLabel").GetComponent<UILabel>();
		
		//출석한 (%s)명 2
		currAttendanceTitleLabel = transform.FindChild("guildGridPanel").FindChild("labelPanel").FindChild("currAttendanceTitleLabel").GetComponent<UILabel>();
		
		//%s명 모집 중 매핑
		saveAttendanceLabel = transform.FindChild("guildGridPanel").FindChild("labelPanel").FindChild("saveAttendanceLabel").GetComponent<UILabel>();
		
		//%s명 출석함 매핑
		currAttendanceLabel = transform.FindChild("guildGridPanel").FindChild("labelPanel").FindChild("currAttendanceLabel").GetComponent<UILabel>();

		nameTitleLabel = transform.FindChild("guildMainInfoPanel").FindChild("labelPanel").FindChild("nameTitleLabel").GetComponent<UILabel>();
		levelTitleLabel = transform.FindChild("guildMainInfoPanel").FindChild("labelPanel").FindChild("levelTitleLabel").GetComponent<UILabel>();
		memberTitleLabel = transform.FindChild("guildMainInfoPanel").FindChild("labelPanel").FindChild("memberTitleLabel").GetComponent<UILabel>();
		masterTitleLabel = transform.FindChild("guildMainInfoPanel").FindChild("labelPanel").FindChild("masterTitleLabel").GetComponent<UILabel>();

		nameLabel = transform.FindChild("guildMainInfoPanel").FindChild("labelPanel").FindChild("nameLabel").GetComponent<UILabel>();
		levelLabel = transform.FindChild("guildMainInfoPanel").FindChild("labelPanel").FindChild("levelLabel").GetComponent<UILabel>();
		masterLabel = transform.FindChild("guildMainInfoPanel").FindChild("labelPanel").FindChild("masterLabel").GetComponent<UILabel>();
		memberLabel = transform.FindChild("guildMainInfoPanel").FindChild("labelPanel").FindChild("memberLabel").GetComponent<UILabel>();

		guildExpLabel = transform.FindChild("guildMainInfoPanel").FindChild("labelPanel").FindChild("guildExpLabel").GetComponent<UILabel>();

		introduceInput = transform.FindChild("guildIntroducePanel").FindChild("introduceInput").GetComponent<UIInput>();

		if (ServerData.guild_grade != 0) {
			introduceInput.GetComponent<BoxCollider>().enabled = false;
		}

		noticeInput = transform.FindChild("guildNoticePanel").FindChild("noticeInput").GetComponent<UIInput>();

		if (ServerData.guild_grade != 0) {
			noticeInput.GetComponent<BoxCollider>().enabled = false;
		}

		markSprite = transform.FindChild("guildMainInfoPanel").FindChild("guildIcon").FindChild("markSprite").GetComponent<UISprite>();

		rewardButtonSprite = transform.FindChild("guildGridPanel").FindChild("ButtonPanel").FindChild("RewardButton").FindChild("background").GetComponent<UISprite>();
		rewardButtonLabel = transform.FindChild("guildGridPanel").FindChild("ButtonPanel").FindChild("RewardButton").FindChild("Label").GetComponent<UILabel>();

		guildBattleButton = transform.FindChild("buttonPanel").FindChild("GuildBattleButton").gameObject;
		guildBattleButton.SetActive (true);

		getInfo();
	}
}
