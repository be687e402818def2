/*
 * Loads and shows one detail area of the guild war map. init picks the area, from its arguments or
 * from ServerData when there is no parent dialog. getInfo then posts a domainLoad request, and
 * ServerConnect handles the reply: it fills in the header, ticket icons and timer, and rebuilds
 * one GuildWarDomainItem per list entry under addPanel. The items ask getColor for a tint per
 * guild, and changeInfo switches all of them between three overlays. Update counts down the ticket
 * refill timer, asks for the data again when it runs out, and turns two-finger pinches into zoom
 * steps on mapPrefab.
 */
using UnityEngine;
using System.Collections;
using System;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;
using HTTPREQUEST;

public class GuildWarDomainManager : MonoBehaviour {

	/// <summary>
	/// Battle dialog that opened this screen, or null; the items read its target fields.
	/// </summary>
	public GuildWarBattleDialog parent;

	/// <summary>
	/// Default values until the first reply; Update treats three tickets as full and shows MAX.
	/// </summary>
	private int ticketCount = 3;
	private float remainTime = 3600;

	private UIPanel gridPanel;
	//data value
	private UILabel domainNameLabel;
	private UILabel guildLabel;
	private UISprite guildMarkSprite;
	private UISprite domainAreaSprite;
	private UISprite ticketSprite1, ticketSprite2, ticketSprite3;
	private UILabel timeLabel;
	private GameObject addPanel;
	private Transform mapPrefab;
	private UIScrollView scrollView;

	private BetterList<GuildWarDomainItem> domainList = new BetterList<GuildWarDomainItem>();

	private int areaNum;
	private int detailAreaNum;
	/// <summary>
	/// Set once a refill request is sent, so Update does not send it every frame; a reply with time
	/// remaining clears it.
	/// </summary>
	private bool isTimeLoad = false;

	private int isGuildInfo = 0;    //0 - guildInfo, 1 - areaInfo, 2 - rewardInfo
	/// <summary>
	/// Only the first domainLoad reply may show the reward tutorial popup.
	/// </summary>
	private bool isFirstLoad = true;
	/// <summary>
	/// True when the screen opened without a parent dialog; close then reopens the battle dialog.
	/// </summary>
	private bool chkdomainLoad = false;

	/// <summary>
	/// Maps each guild name to its assigned colour, so a guild keeps one colour while this manager
	/// lives.
	/// </summary>
	private Hashtable guildColorList = new Hashtable();
	private int colorCount = 0;
	/// <summary>
	/// Palette handed out in order, wrapping back to the first entry after the last one.
	/// </summary>
	private Color[] colorValue = new Color[]{new Color(240/255f, 30/255f, 39/255f), new Color(190/255f, 202/255f, 214/255f), new Color(190/255f, 39/255f, 50/255f), new Color(196/255f, 69/255f, 37/255f), new Color(113/255f, 204/255f, 223/255f), new Color(242/255f, 90/255f, 40/255f), new Color(133/255f, 125/255f, 185/255f), new Color(104/255f, 102/255f, 105/255f), new Color(57/255f, 84/255f, 165/255f), new Color(255/255f, 204/255f, 97/255f), new Color(255/255f, 255/255f, 255/255f), new Color(39/255f, 182/255f, 116/255f), new Color(148/255f, 41/255f, 145/255f), new Color(198/255f, 159/255f, 104/255f), new Color(241/255f, 123/255f, 173/255f), new Color(206/255f, 31/255f, 98/255f), new Color(168/255f, 125/255f, 83/255f), new Color(162/255f, 150/255f, 52/255f), new Color(17/255f, 105/255f, 57/255f), new Color(98/255f, 57/255f, 27/255f),  new Color(188/255f, 79/255f, 172/255f)};

	/// <summary>
	/// A null or empty guild gets white. A new guild takes the palette entry at colorCount: the
	/// first three new guilds get entries 0, 1 and 2, and the counter goes back to 0 when it
	/// reaches the palette length.
	/// </summary>
	public Color getColor (string guild) {
		Color guildColor = Color.white;
		if (string.IsNullOrEmpty (guild)) {
			return guildColor;
		}
		
		if (guildColorList [guild]!=null) {
			guildColor = (Color)guildColorList [guild];
		} else {
			guildColor = colorValue[colorCount];
			guildColorList.Add(guild, guildColor);
			colorCount++;
			
			if(colorCount >= colorValue.Length)
				colorCount = 0;
		}
		
		return guildColor;
	}

	/// <summary>
	/// The areaNum and detailAreaNum arguments are ignored when parent is null.
	/// </summary>
	public void init (int areaNum, int detailAreaNum, GuildWarBattleDialog parent) {
		this.parent = parent;
		if (parent == null) {
			chkdomainLoad = true;
			this.areaNum = ServerData.GuildWarArea;
			this.detailAreaNum = ServerData.GuildWarDetailArea;
		} else {
			this.areaNum = areaNum;
			this.detailAreaNum = detailAreaNum;
		}
		
		getInfo ();
	}

	/// <summary>
	/// Shows the loading indicator, then sends the player's identity, the area numbers and the
	/// domainLoad command. The request names ServerConnect on this gameObject as its handler, and
	/// ServerConnect removes the indicator.
	/// </summary>
	[SkipRename]
	public void getInfo () {
		ServerData.ServerLoading();
		Hashtable postParam = new Hashtable ();
		
		postParam.Add ("lang", ServerData.lang);
		postParam.Add ("svr", ServerData.svr);
		postParam.Add ("platform", ServerData.platform);
		postParam.Add("uid", ServerData.uid);
		postParam.Add ("guild", ServerData.guild);
		postParam.Add("areaNum", areaNum);
		postParam.Add("detailAreaNum", detailAreaNum);
		postParam.Add("account", ServerData.account);
		postParam.Add("connectvalue", ServerData.connectValue);
		postParam.Add ("command", "domainLoad");
		
		string jsonData = JsonWriter.Serialize (postParam);
		HttpRequest hr = new HttpRequest (HttpUrlFactory.GUILDWAR, gameObject, jsonData, 1, 0, "ServerConnect");
		StartCoroutine (hr.send ());
	}

	/// <summary>
	/// Steps the mode through 0, 1, 2 and back to 0, and applies it to every current item; from 2
	/// it wraps to 0 and every item shows guild info.
	/// </summary>
	[SkipRename]
	private void changeInfo () {
		isGuildInfo++;
		
		if (isGuildInfo > 2)
			isGuildInfo = 0;
		
		for(int i = 0; i < domainList.size; i++)
		{
			GuildWarDomainItem item = domainList[i];
			if(isGuildInfo == 0)
			{
				item.setGuildInfo();
			}else if(isGuildInfo == 1)
			{
				item.setAreaInfo();
			}else if(isGuildInfo == 2)
			{
				item.setRewardInfo();
			}
		}
	}



	/// <summary>
	/// Acts on the reply's command field; a command not listed here is ignored.
	/// </summary>
	public void ServerConnect (string text){
		ServerData.ServerLoadingDelete();
		string command;
		JToken jo = JsonConvert.DeserializeObject<JToken>(text);
		command = jo.Value<string> ("command");
		
		switch (command) {
			
			case "domainLoad":
				// The item list is emptied and rebuilt from the reply's list array.
				domainList.Clear();

				JToken detailAreaInfoData = jo.Value<JToken> ("detailAreaInfo");
				
				// The server supplies the pinch zoom step, which replaces the default of 0.1.
				zoomSpeed = jo.Value<float>("zoomSpeed");
				JArray arr = jo.Value<JArray> ("list");
				ticketCount = jo.Value<int>("ticketCount");
				
				remainTime = jo.Value<float>("remainTime");
				
				// A positive remaining time lets Update send a refill request again once the time
				// runs out.
				if(remainTime > 0)
					isTimeLoad = false;
				
				domainNameLabel.text = Lang.getString(jo.Value<string> ("areaName"));
				
				string COMPAREGUILD = detailAreaInfoData.Value<string>("guild");
				
				// An owned detail area shows its guild and mark; otherwise the header shows a red
				// localized label and the attack icon.
				if (!string.IsNullOrEmpty(COMPAREGUILD))
				{
					guildLabel.text = COMPAREGUILD;
					guildMarkSprite.spriteName = "GuildIcon"+detailAreaInfoData.Value<string>("mark");
				}else{
					guildLabel.text = "[ff0000]" + Lang.getString("CL01871");
					guildMarkSprite.spriteName = "AttackIcon";
				}   
				
				domainAreaSprite.spriteName = "AreaIcon"+detailAreaInfoData.Value<string>("detailAreaNum");

				// Tickets fill from left to right: with ticketCount 2, the first two use
				// guildTicket1 and the third uses guildTicket2.
				ticketSprite1.spriteName = ticketCount > 0 ? "guildTicket1" : "guildTicket2";
				ticketSprite2.spriteName = ticketCount > 1 ? "guildTicket1" : "guildTicket2";
				ticketSprite3.spriteName = ticketCount > 2 ? "guildTicket1" : "guildTicket2";

				ServerData.deleteItem(addPanel);
				GameObject item = ResourceFactory.Load ("prefabs/GuildBattleDialog/domainItemButton") as GameObject;

				for(int i = 0; i < arr.Count; i++){
					GuildWarDomainItem guildWarDomainItem = NGUITools.AddChild (addPanel, item).GetComponent<GuildWarDomainItem> ();
					guildWarDomainItem.init(this, arr[i]);
					domainList.Add(guildWarDomainItem);
					
				}
				//Tutorial
				
				ServerData.dialogFadeIn (false, true);
				
				// The tutorial flag is stored per uid in PlayerPrefs; the popup appears only while
				// it is 0 and this is the first load.
				int tutorialValue = PlayerPrefs.GetInt("GUILDWAR_REWARD_TUTORIAL" + ServerData.uid);
				
				if (tutorialValue == 0 && isFirstLoad)
				{
					NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/Tutorial/RewardPopup")as GameObject);
				}
				
				isFirstLoad = false;
				break;
			
			// An entry ban shows one of two toasts, depending on whether type is free, and removes
			// the dialog panel.
			case "guildWarEntryBan":
				string type = jo.Value<string>("type");
				
				if(type.Equals("free"))
					ServerData.showToast(Lang.getString("CL02166"), false);
				else
					ServerData.showToast(Lang.getString("CL02388"), false);
				
				ServerData.deleteItem(ServerData.dialogPanel);
				break;

			case "notice":
				ServerData.showToast (Lang.getString(jo.Value<string>("msg")), false);
				break;

		
		}
		
	}

	/// <summary>
	/// Opens the guild board dialog under the shared dialog panel.
	/// </summary>
	[SkipRename]
	private void notice () {
		
		NGUITools.AddChild (ServerData.dialogPanel, ResourceFactory.Load ("prefabs/GuildBattleDialog/guildBoardDialog") as GameObject);
	}

	/// <summary>
	/// Finds the UI by fixed child paths and sets the scroll view's drag effect to None.
	/// </summary>
	void Awake () {
		Transform ButtonPanel = transform.FindChild ("ButtonPanel");
		
		Transform areaInfoPanel = ButtonPanel.FindChild ("AreaInfoPanel");
		domainNameLabel = areaInfoPanel.FindChild ("LabelPanel").FindChild ("TitleLabel").GetComponent<UILabel> ();
		guildLabel = areaInfoPanel.FindChild ("LabelPanel").FindChild ("GuildNameLabel").GetComponent<UILabel> ();
		guildMarkSprite = areaInfoPanel.FindChild ("GuildMark").FindChild ("GuildIcon").GetComponent<UISprite> ();
		domainAreaSprite = areaInfoPanel.FindChild ("AreaMark").FindChild ("AreaIcon").GetComponent<UISprite> ();
		
		Transform ticketPanel = ButtonPanel.FindChild ("TicketPanel");
		ticketSprite1 = ticketPanel.FindChild ("TicketSprite1").GetComponent<UISprite>();
		ticketSprite2 = ticketPanel.FindChild ("TicketSprite2").GetComponent<UISprite>();
		ticketSprite3 = ticketPanel.FindChild ("TicketSprite3").GetComponent<UISprite>();
		timeLabel = ticketPanel.FindChild ("TimeLabel").GetComponent<UILabel> ();
		
		addPanel = transform.FindChild ("gridPanel").FindChild ("grid").FindChild ("mapPrefab").FindChild ("addPanel").gameObject;
		mapPrefab = transform.FindChild ("gridPanel").FindChild ("grid").FindChild ("mapPrefab");
		
		gridPanel = transform.FindChild("gridPanel").GetComponent<UIPanel>();

		scrollView = gridPanel.GetComponent<UIScrollView>();
		scrollView.dragEffect = UIScrollView.DragEffect.None;
	}

	/// <summary>
	/// With fewer than three tickets and time left, the label shows the countdown and the time
	/// drops by frame time. When it runs out, getInfo is sent once and isTimeLoad blocks repeats.
	/// With three or more tickets the label shows MAX.
	/// </summary>
	void Update () {
		if(remainTime > 0 && ticketCount < 3)
		{
			timeLabel.text = ServerData.TimeText3(remainTime);
			remainTime -= Time.deltaTime;
		}else if(ticketCount < 3)
		{
			if(!isTimeLoad)
			{
				isTimeLoad = true;
				getInfo();
			}
		}else{
			timeLabel.text = "MAX";
		}
		
		// A pinch zooms only after the finger distance moves more than 30 from the reference: 200
		// to 235 zooms in and sets the reference to 235. Any other touch count resets the
		// reference and restores scrolling, which the zoom steps set to zero.
		int fingerCount = Input.touchCount;
		if(fingerCount == 2)
		{
			float currentFingerDistance = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
			
			if(bDistance == 0)
			{
				bDistance = currentFingerDistance;
			}
			
			if(currentFingerDistance > bDistance + 30)
			{
				zoomIn();
				bDistance = currentFingerDistance;
			}else if( currentFingerDistance < bDistance - 30)
			{
				zoomOut();
				bDistance = currentFingerDistance;
			}
		}else{
			bDistance = 0;
			scrollView.customMovement.x = 1;
			scrollView.customMovement.y = 1;
		}
	}

	private float zoomSpeed = 0.1f;
	private float bDistance = 0;

	/// <summary>
	/// Lowers the scale by zoomSpeed times timeScale, with a floor of 0.65, then recentres the
	/// panel by the amount actually lost. For example, from 0.7 with a step of 0.1 the scale stops
	/// at 0.65, a loss of 0.05.
	/// </summary>
	private void zoomOut () {
		scrollView.customMovement.x = 0;
		scrollView.customMovement.y = 0;
		
		float value = mapPrefab.localScale.x;
		float currValue = value;

		value -= zoomSpeed * Time.timeScale;

		if (value < 0.65f) {
			value = 0.65f;
		}
		
		setDragPanelPosition (currValue - value, value);
		
		mapPrefab.localScale = new Vector3 (value, value, value);
	}

	/// <summary>
	/// Raises the scale by the same step, up to 1; the panel position is not touched.
	/// </summary>
	private void zoomIn () {
		scrollView.customMovement.x = 0;
		scrollView.customMovement.y = 0;
		
		float value = mapPrefab.localScale.x;
		value += zoomSpeed * Time.timeScale;
		
		if(value > 1f)
			value = 1f;
		
		mapPrefab.localScale = new Vector3 (value, value, value);
	}

	/// <summary>
	/// Pulls the panel back toward the origin in proportion to the scale change over the 0.35 zoom
	/// range. A change of zero or a scale of 1 puts it at the origin. A change of 0.07 is 0.2 of
	/// the range, so x moves up to 75.6 and y up to 40 toward zero, never past it.
	/// </summary>
	private void setDragPanelPosition (float scaleValue, float currScale) {
		
		if(scaleValue == 0)
		{
			gridPanel.transform.localPosition = Vector3.zero;
			gridPanel.clipOffset = Vector2.zero;
			
			return;
		}
		
		if(currScale == 1f)
		{
			gridPanel.transform.localPosition = Vector3.zero;
			gridPanel.clipOffset = Vector2.zero;
			
			return;
		}
		
		if(scaleValue < 0) {
			scaleValue = -scaleValue;
		}
		
		float value = scaleValue / 0.35f;
		
		float moveValue = 378;
		float moveValue2 = 200;
		
		float panelPoint = gridPanel.transform.localPosition.x;
		if(panelPoint < 0)
		{
			panelPoint = -panelPoint;
		}
		
		float panelPoint2 = gridPanel.transform.localPosition.y;
		if(panelPoint2 < 0)
		{
			panelPoint2 = -panelPoint2;
		}
		
		moveValue = moveValue * value;
		if(panelPoint < moveValue) moveValue = panelPoint;
		moveValue2 = moveValue2 * value;
		if(panelPoint2 < moveValue2) moveValue2 = panelPoint2;
		
		gridPanel.transform.localPosition = new Vector3 ( (gridPanel.transform.localPosition.x > 0) ? gridPanel.transform.localPosition.x - moveValue : gridPanel.transform.localPosition.x + moveValue, (gridPanel.transform.localPosition.y > 0) ? gridPanel.transform.localPosition.y - moveValue2 : gridPanel.transform.localPosition.y + moveValue2, 0);
		
		// clipOffset is set to the negated position so the clipped view stays lined up after the
		// move.
		gridPanel.clipOffset = new Vector2(-gridPanel.transform.localPosition.x, -gridPanel.transform.localPosition.y);
		
	}

	/// <summary>
	/// When the screen opened without a parent, reopens the battle dialog before destroying itself.
	/// </summary>
	[SkipRename]
	public void close () {
		if(chkdomainLoad)
		{
			NGUITools.AddChild (GameObject.Find ("DialogPanel"), ResourceFactory.Load ("prefabs/GuildBattleDialog/guildBattleDialog") as GameObject);
		}
		
		Destroy (gameObject);
	}
}
