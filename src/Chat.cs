/*
 * Runs the chat panel. A timer in Update polls a chat server over HTTP, and ServerConnect turns
 * the JSON reply into ChatModel entries. Those entries are shown in two places: a one-line ticker
 * that swaps between two labels, and a multi-line dialog whose grid is filtered by the selected
 * tab. The refresh branch keeps only entries newer than the last seen IDs for each message type,
 * orders them by write time in sortNewChatList, and hands them to applyNewChat. applyNewChat
 * appends them to the shared EVNEREN.ServerData.totalChatList and to oneLineWaitingList, which
 * Update drains into the ticker one entry per interval. Sending, whispering and channel changes
 * each post a JSON Hashtable through HTTPREQUEST.HttpRequest, naming ServerConnect as the method
 * that receives the reply, and chatFlag (0 normal, 1 guild, 2 whisper) decides both what is shown
 * and how text is sent.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Chat : MonoBehaviour {
	/// <summary>
	/// Poll interval in seconds while only the one-line ticker is shown. Start overwrites it with
	/// ServerData.CHAT_DELAY, so the 5.0 here only matters for Awake, which seeds chatTimer before
	/// Start runs.
	/// </summary>
	private float ONE_LINE_CHAT_TIMER=5.0f;
	/// <summary>
	/// Poll interval while the multi-line dialog is open; applyNewChat also uses it as the default
	/// gap between ticker entries.
	/// </summary>
	private const float DIALOG_CHAT_TIMER=1.0f;
	/// <summary>
	/// Upper bound on the shared totalChatList; applyNewChat removes entries from index 0 (the
	/// oldest) until the size is back at this value.
	/// </summary>
	private const int MAX_CHAT_MODEL=200;
	/// <summary>
	/// Upper bound on rows in the dialog grid; changeTab shows only the last this many entries and
	/// applyNewChat returns old rows to the pool to stay under it.
	/// </summary>
	private const int MAX_SHOW_CHATITEM=100;

	private GameObject			parentObj;
	/// <summary>
	/// Queue of toast texts, created on first use in addToast and drained one entry every three
	/// seconds by delayShowToast.
	/// </summary>
	private BetterList<string>	toastDescList = null;
	/// <summary>
	/// True while a delayShowToast chain is running, so addToast starts at most one chain at a
	/// time.
	/// </summary>
	private bool				isAddToastRunning = false;

	private OtherPlayerManager otherplayerManager;
	private TownLoader townLoader;
	private UIInput charInputButton;
	private UIInput chatInputButton;
	private UILabel channelLabel;
	private UIInput channelButton;
	private Transform oneLineChatDialog;
	private Transform multiLineChatDialog;
	private GameObject langSettingObj;
	private GameObject languageButton;

	private UILabel chatLabel1;
	private UILabel chatLabel2;
	private UISprite bgSprite1;
	private UISprite bgSprite2;
	/// <summary>
	/// Highest guild message id seen so far; unlike the other ids it lives on this instance rather
	/// than in ServerData, and requestgetInfo sends it as guildID.
	/// </summary>
	private long guildID;

	private UILabel guildButtonLabel;
	private UILabel normalButtonLabel;
	private UILabel whisperButtonLabel;
	private UISprite guildBGSprite;
	private UISprite guildCoverSprite;
	private UISprite normalBGSprite;
	private UISprite normalCoverSprite;
	private UISprite whisperBGSprite;
	private UISprite whisperCoverSprite;
	private UIPanel gridPanel;
	private UIGrid grid;
	private UIInput whisperIDInputButton;
	/// <summary>
	/// Whether the multi-line dialog is open. Only changeClicked flips it; it picks the poll
	/// interval in requestgetInfo and decides whether applyNewChat adds grid rows.
	/// </summary>
	private bool isChatDlgOpened=false;
	/// <summary>
	/// Tells setOneLineChat which ticker label is on screen: false means chatLabel1, true means
	/// chatLabel2. Each accepted message moves in on the other label and flips the flag.
	/// </summary>
	private bool oneLineLabelRotationFlag=false;
	private bool maxlineFlag=false;
	private int lineCnt=0;
	private int viewline=0;
	private bool guildmaxlineFlag=false;
	private int guildlineCnt=0;
	private int guildviewline=0;
	private bool whispermaxlineFlag=false;
	private int whisperlineCnt=0;
	private int whisperviewline=0;
	/// <summary>
	/// FIFO of entries waiting for the ticker; applyNewChat adds at the end and refreshOneLineChat
	/// takes index 0.
	/// </summary>
	private BetterList<ChatModel> oneLineWaitingList=new BetterList<ChatModel>();
	/// <summary>
	/// Seconds until the next poll. Update subtracts Time.deltaTime and calls requestgetInfo once
	/// it reaches zero or below, and requestgetInfo resets it.
	/// </summary>
	private float chatTimer = 0f;
	/// <summary>
	/// Gap between ticker entries, set by applyNewChat from the size of each new batch.
	/// </summary>
	private float oneLineChatTimer = 0f;
	/// <summary>
	/// Countdown to the next ticker entry; starting at 10 makes the first refreshOneLineChat wait
	/// ten seconds.
	/// </summary>
	private float oneLineChatDelta = 10.0f;
	/// <summary>
	/// Inactive grid rows kept for reuse by getChatGridItem so rebuilding the grid does not
	/// instantiate the prefab again.
	/// </summary>
	private BetterList<GameObject> chatGridItemPool=new BetterList<GameObject>();
	private GameObject[] multiButtonObj=new GameObject[MAX_SHOW_CHATITEM];
	private GameObject[] guildmultiButtonObj=new GameObject[MAX_SHOW_CHATITEM];
	private GameObject[] whispermultiButtonObj=new GameObject[MAX_SHOW_CHATITEM];
	/// <summary>
	/// Reset to 0 for every entry in a refresh reply and set to 1 by the is_leader 1–3 branches,
	/// which makes the system-message step pad that entry with blank rows.
	/// </summary>
	private int currentHeroType;


	/// <summary>
	/// Selected dialog tab: 0 normal, 1 guild, 2 whisper. It is set only by the tab click handlers,
	/// filters the grid, and is sent as chatflag with every write.
	/// </summary>
	private int chatFlag=0;
	private UISprite chatIcon;
	private UISprite currentLanguage;
	private GameObject globalDisable;
	private GameObject englishDisable;
	private GameObject sChinaDisable;
	private GameObject tChinaDisable;
	private GameObject japanDisable;
	private GameObject frenchDisable;
	private GameObject germanDisable;
	private GameObject thaiDisable;
	private GameObject koreanDisable;
	private GameObject guildInfoPanel;
	private UILabel guildLabel;

	/// <summary>
	/// Set by firstInit; the channelchange reply uses its townmanager to start a fade.
	/// </summary>
	public InterfaceManager interfaceParent{ get; set; }

	/// <summary>
	/// Toggles the multi-line dialog. Opening marks ServerData.ischat and isMultiChat, shows both
	/// dialogs, brings the next poll forward and rebuilds the grid for the current tab. Closing
	/// leaves the one-line dialog visible and hides the multi-line one; when
	/// ServerData.returnUiObject() returns false it also hides the character info panel and sends
	/// returnDialog to an open NpcDialog clone.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void changeClicked() {
		if(isChatDlgOpened == false) {
			if(EVNEREN.ServerData.townmanager != null) {
				EVNEREN.ServerData.townmanager.info.setImmediatelyVisibleInterface();
			}
			if(parentObj != null) {
				parentObj.SendMessage("hideUnitList",SendMessageOptions.DontRequireReceiver);
			}
			EVNEREN.ServerData.ischat=true;
			oneLineChatDialog.gameObject.SetActive(true);
			multiLineChatDialog.gameObject.SetActive(true);
			isChatDlgOpened=true;
			// Only a timer above 0.2 seconds is shortened, so a poll already due sooner is not
			// pushed back.
			if(chatTimer > 0.2f){
				chatTimer=0.1f;
			}

			EVNEREN.ServerData.setCharacterInfoPanel(true);

			EVNEREN.ServerData.isMultiChat=true;

			// applyNewChat adds no rows while the dialog is closed, so the grid has to be rebuilt
			// from totalChatList every time the dialog opens.
			changeTab();
	    } else {
			if(parentObj != null) {
				parentObj.SendMessage("goldReset",SendMessageOptions.DontRequireReceiver);
			}
			EVNEREN.ServerData.ischat=false;
			// The one-line dialog is re-activated on close as well, so the ticker stays available
			// whichever state the dialog was in.
			oneLineChatDialog.gameObject.SetActive(true);
			multiLineChatDialog.gameObject.SetActive(false);
			isChatDlgOpened=false;
			if(!EVNEREN.ServerData.returnUiObject()){
				EVNEREN.ServerData.setCharacterInfoPanel(false);
				GameObject h = GameObject.Find("NpcDialog(Clone)");
			    if(h != null) {
					h.SendMessage("returnDialog",SendMessageOptions.DontRequireReceiver);
					GameObject b = GameObject.Find("DialogPanel");
					if(b != null) {
						// ServerData.deleteActiveFalseItem is called on DialogPanel only after an
						// NpcDialog clone was found and told to return.
						EVNEREN.ServerData.deleteActiveFalseItem(b);
					}
				}

			}
			EVNEREN.ServerData.isMultiChat=false;
	    }
	}

	/// <summary>
	/// Closes the dialog only when it is open; changeClicked itself toggles, so calling it
	/// unguarded would open a closed dialog.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void multichatClose() {
		if(isChatDlgOpened){
			this.changeClicked();
		}
	}

	/// <summary>
	/// Read by other code to know whether polls and grid updates are in dialog mode.
	/// </summary>
	public bool getIsChatDlgOpened(){
		return isChatDlgOpened;
	}

	/// <summary>
	/// Stores the manager that receives other-player data and polls at once, so the first reply's
	/// otherlist and chat lines reach it without waiting for chatTimer.
	/// </summary>
	public void initOtherplayer(OtherPlayerManager other) {
		otherplayerManager=other;
		requestgetInfo();
	}

	/// <summary>
	/// Start runs after Awake, so the server-provided delay replaces the default only after
	/// chatTimer was seeded. With no TownLoader found in Awake the first poll is sent here;
	/// otherwise it waits for chatTimer or for initOtherplayer.
	/// </summary>
	void Start() {
		this.ONE_LINE_CHAT_TIMER=EVNEREN.ServerData.CHAT_DELAY;
		if(townLoader == null) {
			this.requestgetInfo();
		}

    }

	/// <summary>
	/// Caches UI components by fixed child names, so the prefab must contain every path used here,
	/// and sets the initial tab, layout per scene and chat language. Its final language switch
	/// always sends a channelchange request.
	/// </summary>
	void Awake () {
		gameObject.name="ChatPanel";
		this.languageButton = this.transform.FindChild("MultiLineChatDialog").FindChild("ButtonPanel").FindChild("LanguageButton").gameObject;
		this.langSettingObj = this.transform.FindChild("MultiLineChatDialog").FindChild("ButtonPanel").FindChild("LanguageButton").FindChild("AddPanel").gameObject;
		this.channelLabel = this.transform.FindChild("ChanelSelect").FindChild("Label").GetComponent<UILabel>();
		// Shows the current channel as "Ch." plus the number; the channelchange reply and
		// channelClicked keep this label in sync.
		this.channelLabel.text="Ch."+EVNEREN.ServerData.channel;
		this.oneLineChatDialog = this.transform.FindChild("OneLineChatDialog");
		this.chatLabel1 = this.oneLineChatDialog.FindChild("ChatLabel1").GetComponent<UILabel>();
		this.chatLabel2 = this.oneLineChatDialog.FindChild("ChatLabel2").GetComponent<UILabel>();
		this.bgSprite1 = this.transform.FindChild("bgSprite1").GetComponent<UISprite>();
		this.bgSprite2 = this.transform.FindChild("bgSprite2").GetComponent<UISprite>();

		this.charInputButton = this.oneLineChatDialog.FindChild("CharInputButton").GetComponent<UIInput>();
		this.charInputButton.value=string.Empty;

		this.chatLabel1.text=string.Empty;
		this.chatLabel2.text=string.Empty;
		this.chatIcon = this.transform.FindChild("ChatIcon").GetComponent<UISprite>();

		this.multiLineChatDialog = this.transform.FindChild("MultiLineChatDialog");
		this.multiLineChatDialog.gameObject.SetActive(false);
		Transform buttonPanel = this.multiLineChatDialog.FindChild("ButtonPanel");

		// In these scenes the ticker parts start fully transparent; stageTweenAlpha fades them in
		// only while a message is being shown. The non-town scenes also move the multi-line dialog
		// and set the one-line panel's sortingOrder to 0.
		if(Application.loadedLevelName.CompareTo("town")==0) {
			this.multiLineChatDialog.FindChild("ButtonPanel").FindChild("CloseButton").localPosition=new Vector3(595,313,0);
			this.channelLabel.alpha=0;
			this.oneLineChatDialog.GetComponent<UIPanel>().alpha=0;
			this.bgSprite1.alpha=0.0f;
			this.chatIcon.alpha=0;
		}else if (Application.loadedLevelName.CompareTo("battle")==0) {

			this.multiLineChatDialog.localPosition=new Vector3(25,12,0);
			this.channelLabel.alpha=0;
			this.oneLineChatDialog.GetComponent<UIPanel>().alpha=0;
			this.oneLineChatDialog.GetComponent<UIPanel>().sortingOrder=0;
			this.bgSprite1.alpha=0.0f;
			this.chatIcon.alpha=0;
		}else if (Application.loadedLevelName.CompareTo("towerbattle")==0) {

			this.multiLineChatDialog.localPosition=new Vector3(25,12,0);
			this.channelLabel.alpha=0;
			this.oneLineChatDialog.GetComponent<UIPanel>().alpha=0;
			this.oneLineChatDialog.GetComponent<UIPanel>().sortingOrder=0;
			this.bgSprite1.alpha=0.0f;
			this.chatIcon.alpha=0;
		}else if (Application.loadedLevelName.CompareTo("pvp")==0) {

			this.multiLineChatDialog.localPosition=new Vector3(25,12,0);
			this.channelLabel.alpha=0;
			this.oneLineChatDialog.GetComponent<UIPanel>().alpha=0;
			this.oneLineChatDialog.GetComponent<UIPanel>().sortingOrder=0;
			this.bgSprite1.alpha=0.0f;
			this.chatIcon.alpha=0;
		}else if (Application.loadedLevelName.CompareTo("infinitygate")==0 || Application.loadedLevelName.CompareTo("specialdungeon")==0) {

			this.multiLineChatDialog.localPosition=new Vector3(25,12,0);
			this.channelLabel.alpha=0;
			this.oneLineChatDialog.GetComponent<UIPanel>().alpha=0;
			this.oneLineChatDialog.GetComponent<UIPanel>().sortingOrder=0;
			this.bgSprite1.alpha=0.0f;
			this.chatIcon.alpha=0;
		}
		this.gridPanel = this.multiLineChatDialog.FindChild("GridPanel").GetComponent<UIPanel>();
		this.grid = this.gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();

		this.whisperIDInputButton = this.multiLineChatDialog.FindChild("WhisperIDInputButton").GetComponent<UIInput>();

		this.chatInputButton = buttonPanel.FindChild("ChatInputButton").GetComponent<UIInput>();
		this.chatInputButton.transform.FindChild("Label").GetComponent<UILabel>().text=EVNEREN.Lang.getString("CL01179");
		this.channelButton = buttonPanel.FindChild("ChanelButton").GetComponent<UIInput>();
		this.channelButton.value=""+EVNEREN.ServerData.channel;

		Transform normalButton  = buttonPanel.FindChild("NormalButton");
		Transform whisperButton = buttonPanel.FindChild("WhisperButton");
		Transform guildButton   = buttonPanel.FindChild("GuildButton");
		this.normalButtonLabel  = normalButton.FindChild("Label").GetComponent<UILabel>();
		this.whisperButtonLabel = whisperButton.FindChild("Label").GetComponent<UILabel>();
		this.guildButtonLabel   = guildButton.FindChild("Label").GetComponent<UILabel>();
		this.normalButtonLabel.text  = EVNEREN.Lang.getString("CL00787");
		this.whisperButtonLabel.text = EVNEREN.Lang.getString("CL00789");
		this.guildButtonLabel.text   = EVNEREN.Lang.getString("CL00073");

		this.normalBGSprite   = normalButton.FindChild("BG").GetComponent<UISprite>();
		this.whisperBGSprite  = whisperButton.FindChild("BG").GetComponent<UISprite>();
		this.guildBGSprite = guildButton.FindChild("BG").GetComponent<UISprite>();

		this.normalCoverSprite   = normalButton.FindChild("Cover").GetComponent<UISprite>();
		this.whisperCoverSprite  = whisperButton.FindChild("Cover").GetComponent<UISprite>();
		this.guildCoverSprite = guildButton.FindChild("Cover").GetComponent<UISprite>();

		// Still the 5.0 default at this point, because Start has not yet read CHAT_DELAY.
		this.chatTimer = ONE_LINE_CHAT_TIMER;
		// Registering with TownLoader also marks this panel as a town chat, which makes
		// requestgetInfo send position data and otherplayer=1.
		if(GameObject.Find("TownLoader")!=null) {
			this.townLoader = GameObject.Find("TownLoader").GetComponent<TownLoader>();
			this.townLoader.chatDialog=this;
		}

		// Hands the multi-line dialog object to ServerData.addInterfaceFunc.
		EVNEREN.ServerData.addInterfaceFunc(this.multiLineChatDialog.gameObject);
		// The normal tab starts selected: white label, no cover, visible background; the other two
		// are grey with covers. normalClicked, guildClicked and whisperClicked keep the same
		// pattern.
		this.normalButtonLabel.color=new Color(1f,1f,1f,1f);
		this.whisperButtonLabel.color=new Color(0.65f,0.65f,0.65f,1f);
		this.guildButtonLabel.color=new Color(0.65f,0.65f,0.65f,1f);
		chatFlag=0;
		this.normalCoverSprite.enabled = false;
		this.whisperCoverSprite.enabled = true;
		this.guildCoverSprite.enabled = true;
		this.normalBGSprite.enabled = true;
		this.whisperBGSprite.enabled = false;
		this.guildBGSprite.enabled = false;
		this.currentLanguage = this.transform.FindChild("MultiLineChatDialog").FindChild("ButtonPanel").FindChild("LanguageButton").FindChild("Language").GetComponent<UISprite>();

		this.globalDisable= this.langSettingObj.transform.FindChild("SelectLanguagePanel").FindChild("Nation1").FindChild("SelectButton").FindChild("DisableSprite").gameObject;
		this.englishDisable= this.langSettingObj.transform.FindChild("SelectLanguagePanel").FindChild("Nation2").FindChild("SelectButton").FindChild("DisableSprite").gameObject;
		this.sChinaDisable= this.langSettingObj.transform.FindChild("SelectLanguagePanel").FindChild("Nation3").FindChild("SelectButton").FindChild("DisableSprite").gameObject;
		this.tChinaDisable= this.langSettingObj.transform.FindChild("SelectLanguagePanel").FindChild("Nation4").FindChild("SelectButton").FindChild("DisableSprite").gameObject;
		this.japanDisable= this.langSettingObj.transform.FindChild("SelectLanguagePanel").FindChild("Nation5").FindChild("SelectButton").FindChild("DisableSprite").gameObject;
		this.frenchDisable= this.langSettingObj.transform.FindChild("SelectLanguagePanel").FindChild("Nation6").FindChild("SelectButton").FindChild("DisableSprite").gameObject;
		this.germanDisable= this.langSettingObj.transform.FindChild("SelectLanguagePanel").FindChild("Nation7").FindChild("SelectButton").FindChild("DisableSprite").gameObject;
		this.thaiDisable= this.langSettingObj.transform.FindChild("SelectLanguagePanel").FindChild("Nation8").FindChild("SelectButton").FindChild("DisableSprite").gameObject;
		this.koreanDisable = this.langSettingObj.transform.FindChild("SelectLanguagePanel").FindChild("Nation9").FindChild("SelectButton").FindChild("DisableSprite").gameObject;
		this.guildInfoPanel = this.transform.FindChild("MultiLineChatDialog").FindChild("GuildInfoPanel").gameObject;
		this.guildLabel = this.transform.FindChild("MultiLineChatDialog").FindChild("GuildInfoPanel").FindChild("GuildNameLabel").GetComponent<UILabel>();
		// A chatlang of 0 is treated as unset and replaced by the account language.
		if(EVNEREN.ServerData.chatlang == 0)
            EVNEREN.ServerData.chatlang = EVNEREN.ServerData.lang;
		CCLog.Log("server Data lang is "+EVNEREN.ServerData.lang);
		// Each listed chatlang code calls its language handler and any other code falls back to
		// global(). Every handler sends a channelchange request, so this switch also joins the
		// channel on load.
		switch(EVNEREN.ServerData.chatlang) {
			case 7:
				this.korean();
				break;
			case 86:
				this.english();
				break;
			case 2:
				this.sChina();
				break;
			case 15:
				this.tChina();
				break;
			case 6:
				this.japan();
				break;
			case 25:
				this.french();
				break;
			case 23:
				this.german();
				break;
			case 16:
				this.thai();
				break;
			default:
				this.global();
				break;
		}
	}

	/// <summary>
	/// Shows the language picker panel.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void langSettingOpen() {
		langSettingObj.SetActive(true);
	}

	/// <summary>
	/// Hides the language picker; setDiable calls it after every language change.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void langSettingClose() {
		langSettingObj.SetActive(false);
	}

	/// <summary>
	/// Language handlers share one pattern: set a langChannel offset, set the flag sprite, store
	/// the chatlang code, then re-request the current channel and refresh the picker. The offset is
	/// added to the channel number in writes and polls, so channel 3 under english() is sent as
	/// 3003. global() leaves chatlang unchanged, keeping whatever value Awake resolved.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void global(){
		EVNEREN.ServerData.langChannel=1000;
		this.currentLanguage.spriteName="Global";
		this.requestChannelChange(EVNEREN.ServerData.channel);
		this.setDiable();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void english(){
		EVNEREN.ServerData.langChannel=3000;
		this.currentLanguage.spriteName="English";
		EVNEREN.ServerData.chatlang=86;
		this.requestChannelChange(EVNEREN.ServerData.channel);
		this.setDiable();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void sChina(){
		EVNEREN.ServerData.langChannel=4000;
		this.currentLanguage.spriteName="SimplifiedChinese";
		EVNEREN.ServerData.chatlang=2;
		this.requestChannelChange(EVNEREN.ServerData.channel);
		this.setDiable();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void tChina(){
		EVNEREN.ServerData.langChannel=5000;
		this.currentLanguage.spriteName="TraditionalChinese";
		EVNEREN.ServerData.chatlang=15;
		this.requestChannelChange(EVNEREN.ServerData.channel);
		this.setDiable();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void japan(){
		EVNEREN.ServerData.langChannel=6000;
		this.currentLanguage.spriteName="Japanese";
		EVNEREN.ServerData.chatlang=6;
		this.requestChannelChange(EVNEREN.ServerData.channel);
		this.setDiable();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void french(){
		EVNEREN.ServerData.langChannel=7000;
		this.currentLanguage.spriteName="French";
		EVNEREN.ServerData.chatlang=25;
		this.requestChannelChange(EVNEREN.ServerData.channel);
		this.setDiable();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void german(){
		EVNEREN.ServerData.langChannel=8000;
		this.currentLanguage.spriteName="German";
		EVNEREN.ServerData.chatlang=23;
		this.requestChannelChange(EVNEREN.ServerData.channel);
		this.setDiable();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void thai() {
		EVNEREN.ServerData.langChannel = 9000;
		this.currentLanguage.spriteName = "Thai";
		EVNEREN.ServerData.chatlang = 16;
		this.requestChannelChange(EVNEREN.ServerData.channel);
		this.setDiable();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void korean(){
		EVNEREN.ServerData.langChannel=2000;
		this.currentLanguage.spriteName="Korean";
		EVNEREN.ServerData.chatlang=7;
		this.requestChannelChange(EVNEREN.ServerData.channel);
		this.setDiable();
	}

	/// <summary>
	/// Activates the DisableSprite only on the button whose offset equals langChannel, marking the
	/// active language, then closes the picker. Each of the nine offsets set by the handlers
	/// enables exactly one sprite.
	/// </summary>
	private void setDiable() {
		this.globalDisable.SetActive(EVNEREN.ServerData.langChannel == 1000);
		this.koreanDisable.SetActive(EVNEREN.ServerData.langChannel == 2000);
		this.englishDisable.SetActive(EVNEREN.ServerData.langChannel == 3000);
		this.sChinaDisable.SetActive(EVNEREN.ServerData.langChannel == 4000);
		this.tChinaDisable.SetActive(EVNEREN.ServerData.langChannel == 5000);
		this.japanDisable.SetActive(EVNEREN.ServerData.langChannel == 6000);
		this.frenchDisable.SetActive(EVNEREN.ServerData.langChannel == 7000);
		this.germanDisable.SetActive(EVNEREN.ServerData.langChannel == 8000);
		this.thaiDisable.SetActive(EVNEREN.ServerData.langChannel == 9000);
		this.langSettingClose();
	}

	/// <summary>
	/// Stores the InterfaceManager used by the channelchange reply to start the town fade.
	/// </summary>
	public void firstInit(InterfaceManager myParent){
		this.interfaceParent=myParent;
	}

	/// <summary>
	/// Stores the object that receives the hideUnitList and goldReset messages from changeClicked.
	/// </summary>
	public void parentObjectInit(GameObject obj)
	{
		parentObj=obj;
	}

	/// <summary>
	/// Submit from the one-line input. In the whisper tab the text goes to the name in
	/// whisperIDInputButton; otherwise it is written to the current channel with chatFlag. It sends
	/// the raw value without the trimming and empty checks used by requestOnSubmit2.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void requestOnSubmit1() {
		if(this.chatFlag == 2){
			if(this.whisperIDInputButton.value==null || this.charInputButton.value==null) {return;}
			this.requestWhisper(this.whisperIDInputButton.value,this.charInputButton.value);
		}else{
			this.requestOnsubmit(this.charInputButton.value);
		}
	}

	/// <summary>
	/// Submit from the dialog input. The trimmed text decides validity: empty clears the input and
	/// shows toast CL00223. In the whisper tab a missing recipient shows toast CL01506 and keeps
	/// the typed text.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void requestOnSubmit2() {
		string _chatValue=chatInputButton.value;
		_chatValue=_chatValue.Trim();
		if(this.chatFlag == 2) {
			if(!string.IsNullOrEmpty(_chatValue) && _chatValue.Length>0) {
				if(!string.IsNullOrEmpty(whisperIDInputButton.value) && whisperIDInputButton.value.Length>0) {
					this.requestWhisper(this.whisperIDInputButton.value,_chatValue);
				}else{
					EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL01506"),false);
				}
			}else{
				chatInputButton.value=string.Empty;
				EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00223"),false);
			}
		}else{
			if(!string.IsNullOrEmpty(_chatValue) && _chatValue.Length>0) {
				// The check uses the trimmed copy, but the untrimmed input value is what gets
				// sent.
				this.requestOnsubmit(chatInputButton.value);
			}else{
				chatInputButton.value=string.Empty;
				EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00223"),false);
			}
		}
	}

	/**
	 * 서버에 채팅메시지 전송
	 */
	private void requestOnsubmit(string text) {
		// Posts a write command. The channel sent is channel plus langChannel, for example 5 +
		// 2000 = 2005, and chatflag tells the server which tab the message came from. Both input
		// fields are cleared as soon as the request starts, and the reply is handled by the
		// "write" case of ServerConnect.
		Hashtable postDic=new Hashtable();
		postDic.Add("lang",EVNEREN.ServerData.lang);
		postDic.Add("svr",EVNEREN.ServerData.svr);
		postDic.Add("platform",EVNEREN.ServerData.platform);
		postDic.Add("uid",EVNEREN.ServerData.uid);
		postDic.Add("account",EVNEREN.ServerData.account);
		postDic.Add("connectvalue",EVNEREN.ServerData.connectValue);
		postDic.Add("content",text);
		postDic.Add("chatflag",chatFlag);
		postDic.Add("channel",EVNEREN.ServerData.channel+EVNEREN.ServerData.langChannel);
		postDic.Add("guildname",EVNEREN.ServerData.guild);
		postDic.Add("server",EVNEREN.ServerData.serverNum);
		postDic.Add("command","write");
		string postData=JsonFx.Json.JsonWriter.Serialize(postDic);
	    // HttpUrlFactory.CHAT is the endpoint and "ServerConnect" names the method on this
	    // gameObject that receives the response text.
	    HTTPREQUEST.HttpRequest re=new HTTPREQUEST.HttpRequest(HttpUrlFactory.CHAT,gameObject,postData,1,0,"ServerConnect");
		base.StartCoroutine(re.send());
		charInputButton.value=string.Empty;
		chatInputButton.value=string.Empty;
	}

	/**
	 * 서버에 채팅메시지 전송
	 */
	private void requestWhisper(string name, string text) {
		// Posts a whisper command with the sender's playerName and the target name; no channel or
		// chatflag is sent. A success reply is echoed locally by the "whisper" case of
		// ServerConnect, and a failure shows the server's msg as a toast.
		Hashtable postDic=new Hashtable();
		postDic.Add("lang",EVNEREN.ServerData.lang);
		postDic.Add("svr",EVNEREN.ServerData.svr);
		postDic.Add("platform",EVNEREN.ServerData.platform);
		postDic.Add("uid",EVNEREN.ServerData.uid);
		postDic.Add("account",EVNEREN.ServerData.account);
		postDic.Add("connectvalue",EVNEREN.ServerData.connectValue);
		postDic.Add("name",EVNEREN.ServerData.playerName);
		postDic.Add("receivename",name);
		postDic.Add("content",text);
		postDic.Add("server",EVNEREN.ServerData.serverNum);
		postDic.Add("command","whisper");
		string postData=JsonFx.Json.JsonWriter.Serialize(postDic);
		HTTPREQUEST.HttpRequest re=new HTTPREQUEST.HttpRequest(HttpUrlFactory.CHAT,gameObject,postData,1,0,"ServerConnect");
		base.StartCoroutine(re.send());
		charInputButton.value=string.Empty;
		chatInputButton.value=string.Empty;
	}

	//오래된 메시지부터 시간순으로 정렬.
	private BetterList<ChatModel> sortNewChatList(BetterList<ChatModel> origin){
		// Selection sort on writeMils, ascending. It removes every item from the list passed in
		// and returns a new list; because the comparison is strict, equal times keep their
		// original order. Example: writeMils 30, 10, 20 picks 10 first, then 20, then 30.
		long _mils=long.MaxValue;
		int _idx;
		BetterList<ChatModel> _temp=new BetterList<ChatModel>();
		while(origin.size>0) {
			_mils=long.MaxValue;
			_idx=0;
			for(int i=0;i<origin.size;i++) {
				if(origin[i].writeMils<_mils) {
					_mils=origin[i].writeMils;
					_idx=i;
				}
			}
			_temp.Add(origin[_idx]);
			origin.RemoveAt(_idx);
		}

		return _temp;

	}

	/// <summary>
	/// Reuses a pooled row by reparenting it under the grid and activating it; with an empty pool
	/// it instantiates the MultiSystemButton prefab as a child of the grid. Callers must init the
	/// returned row.
	/// </summary>
	private GameObject getChatGridItem() {
		if(this.chatGridItemPool.size>0) {
			GameObject _inst=this.chatGridItemPool.Pop();
			_inst.transform.parent=this.grid.transform;
			_inst.SetActive(true);
			return _inst;
		}else{
			return NGUITools.AddChild(this.grid.gameObject,ResourceFactory.Load("prefabs/INTERFACE/MultiSystemButton") as GameObject);
		}
	}

	/// <summary>
	/// Moves the row out of the grid onto this panel before deactivating it. Reparenting lowers the
	/// grid's childCount, which the loops in changeTab and applyNewChat rely on to make progress.
	/// </summary>
	private void returnToPool(GameObject obj) {
		obj.transform.parent=this.transform;
		obj.SetActive(false);
		this.chatGridItemPool.Add(obj);
	}
	/// <summary>
	/// Rebuilds the grid for the selected tab. Tab 0 uses all of totalChatList, tab 1 keeps guild,
	/// admin, system and whisper entries, and tab 2 keeps whisper, admin and system entries. It
	/// also sets which of the whisper ID input and channel field is visible. All rows go back to
	/// the pool first, then only the newest MAX_SHOW_CHATITEM entries get rows.
	/// </summary>
	private void changeTab(){
		langSettingObj.SetActive(false);
		BetterList<ChatModel> _refreshList=null;
		if(this.chatFlag == 0) {
			_refreshList=EVNEREN.ServerData.totalChatList;
			// The visibility changes here run after the click handlers' own SetActive calls, so
			// they decide the final state of these two fields.
			if(this.whisperIDInputButton.gameObject!=null && this.channelButton.gameObject!=null) {
				this.whisperIDInputButton.gameObject.SetActive(false);
				this.channelButton.gameObject.SetActive(true);
			}
		}else if(this.chatFlag == 1) {
			_refreshList=new BetterList<ChatModel>();
			for(int i=0;i<EVNEREN.ServerData.totalChatList.size;i++) {
				if(EVNEREN.ServerData.totalChatList[i].chatType == ChatModel.TYPE.GUILD ||
						EVNEREN.ServerData.totalChatList[i].chatType == ChatModel.TYPE.ADMIN ||
						EVNEREN.ServerData.totalChatList[i].chatType == ChatModel.TYPE.SYSTEM ||
						EVNEREN.ServerData.totalChatList[i].chatType == ChatModel.TYPE.WHISPER){
					_refreshList.Add(EVNEREN.ServerData.totalChatList[i]);
				}
			}
			if(this.whisperIDInputButton.gameObject!=null && this.channelButton.gameObject!=null) {
				this.whisperIDInputButton.gameObject.SetActive(false);
				this.channelButton.gameObject.SetActive(false);
			}
		}else if(this.chatFlag == 2) {
			_refreshList=new BetterList<ChatModel>();
			for(int i=0;i<EVNEREN.ServerData.totalChatList.size;i++) {
				if(EVNEREN.ServerData.totalChatList[i].chatType == ChatModel.TYPE.WHISPER ||
						EVNEREN.ServerData.totalChatList[i].chatType == ChatModel.TYPE.ADMIN ||
						EVNEREN.ServerData.totalChatList[i].chatType == ChatModel.TYPE.SYSTEM){
					_refreshList.Add(EVNEREN.ServerData.totalChatList[i]);
				}
			}
			if(this.whisperIDInputButton.gameObject!=null && this.channelButton.gameObject!=null) {
				this.whisperIDInputButton.gameObject.SetActive(true);
				this.channelButton.gameObject.SetActive(false);
			}
		}

		Transform oldP=this.grid.transform;
		// Always removes child 0; this only ends because returnToPool reparents each row away from
		// the grid.
		while(oldP.childCount>0){
			this.returnToPool(oldP.GetChild(0).gameObject);
		}

		// Start index keeping the last 100 entries. With 130 filtered entries it is 30, so rows
		// 30–129 are built; with 40 it clamps to 0 and all 40 are built.
		int _startIdx=_refreshList.size-Chat.MAX_SHOW_CHATITEM;
		if(_startIdx<0) {_startIdx=0;}
		for(int i=_startIdx;i<_refreshList.size && (i-_startIdx)<Chat.MAX_SHOW_CHATITEM;i++) {
			GameObject _obj = getChatGridItem();
			_obj.GetComponentInChildren<MultiSystemButton>().init(_refreshList[i]);
		}
		Vector3 tempVec = oldP.localPosition;
		// Grid y is -285 plus 30 per row, for example 4 rows put it at -165 and 100 rows at 2715;
		// delayApplyNewChat uses the same formula.
		tempVec.y = -285 + (30*oldP.childCount);
		oldP.localPosition=tempVec;
		this.grid.repositionNow=true;
		// The grid is hidden until delayShowGrid fades it in, so rows are not seen before UIGrid
		// repositions them.
		this.gridPanel.alpha=0.0f;

		this.StartCoroutine(delayShowGrid());
	}

	/// <summary>
	/// Waits one frame so the grid's repositionNow takes effect, then fades the grid panel to full
	/// alpha over 0.1 seconds.
	/// </summary>
	private IEnumerator delayShowGrid() {
		yield return null;
		TweenAlpha.Begin(this.gridPanel.gameObject,0.1f,1.0f);
	}

	/// <summary>
	/// Takes a sorted batch, records it, and sets the ticker pace. Admin entries whose show type is
	/// "toast" skip both lists because ServerConnect already queued them with addToast.
	/// totalChatList is then trimmed to MAX_CHAT_MODEL from the front. The whole batch goes to
	/// otherplayerManager, and the dialog grid grows only while open. The passed list is cleared at
	/// the end, so callers must not reuse it.
	/// </summary>
	private void applyNewChat(BetterList<ChatModel> newList) {
		ChatModel _newModel;
		for(int i=0; i<newList.size; i++) {
			_newModel=newList[i];

			if(!(_newModel.showType != null && _newModel.showType.Equals("toast")))
			{
				EVNEREN.ServerData.totalChatList.Add(_newModel);
				this.oneLineWaitingList.Add(_newModel);
			}
		}
		if(EVNEREN.ServerData.totalChatList.size > MAX_CHAT_MODEL) {
			while(EVNEREN.ServerData.totalChatList.size > MAX_CHAT_MODEL) {
				EVNEREN.ServerData.totalChatList.RemoveAt(0);
			}
		}
		if(otherplayerManager != null){
			otherplayerManager.setChatData(newList);
		}
		// Each open tab filters only the new batch with the same type rules as changeTab and
		// appends rows after the existing ones.
		if(this.isChatDlgOpened){
			BetterList<ChatModel> _refreshList=null;
			if(this.chatFlag == 0) {
				_refreshList=newList;
			} else if(this.chatFlag == 1) {
				_refreshList=new BetterList<ChatModel>();
				for(int i=0;i<newList.size;i++) {
					if(newList[i].chatType == ChatModel.TYPE.GUILD ||
						newList[i].chatType == ChatModel.TYPE.ADMIN ||
						newList[i].chatType == ChatModel.TYPE.SYSTEM ||
						newList[i].chatType == ChatModel.TYPE.WHISPER){
						_refreshList.Add(newList[i]);
					}
				}
			} else if(this.chatFlag == 2) {
				_refreshList=new BetterList<ChatModel>();
				for(int i=0;i<newList.size;i++) {
					if(newList[i].chatType == ChatModel.TYPE.ADMIN ||
						newList[i].chatType == ChatModel.TYPE.SYSTEM ||
						newList[i].chatType == ChatModel.TYPE.WHISPER){
						_refreshList.Add(newList[i]);
					}
				}
			}
			// Returns the oldest rows first so the grid never goes past 100 rows: with 98 rows and
			// 5 new entries, 3 rows go back to the pool before 5 are added.
			int _finalChildCount=this.grid.transform.childCount+_refreshList.size;
			if(_finalChildCount>MAX_SHOW_CHATITEM) {
				for(int i=0;i<(_finalChildCount-MAX_SHOW_CHATITEM) && this.grid.transform.childCount>0;i++) {
					this.returnToPool(this.grid.transform.GetChild(0).gameObject);
				}
			}
			for(int i=0; i<_refreshList.size;i++) {
				GameObject _obj=getChatGridItem();
				_obj.GetComponentInChildren<MultiSystemButton>().init(_refreshList[i]);
			}
			this.grid.repositionNow=true;
			this.StartCoroutine(delayApplyNewChat());
		}

		// Ticker pace comes from the batch size, which counts every entry in newList: 1–5 entries
		// give 1.0 s, 6–10 give size/5 (8 entries give 1.6 s), and more than 10 give 0.5 s. The
		// countdown restarts at that value, so an empty batch leaves both values unchanged.
		int _cnt=newList.size;
		if(_cnt>0){
			oneLineChatTimer=DIALOG_CHAT_TIMER;
			if(_cnt>5){
				oneLineChatTimer=_cnt/5.0f;
				if(_cnt>10){
					oneLineChatTimer=0.5f;
				}
			}
			oneLineChatDelta=oneLineChatTimer;
		}
		newList.Clear();
	}
	/// <summary>
	/// Runs a frame later, after the grid has repositioned its new rows, and shifts the grid up 30
	/// units per row from -285, the same placement changeTab uses.
	/// </summary>
	private IEnumerator delayApplyNewChat() {
		yield return null;
		Vector3 tempVec = grid.transform.localPosition;
		tempVec.y = -285 + (30*grid.transform.childCount);
		grid.transform.localPosition=tempVec;
	}

	/// <summary>
	/// Forwards the "otherlist" array to the other-player manager only when both the manager and
	/// the array are present.
	/// </summary>
	void setOtherPlayerList(JToken result){
		if(otherplayerManager!=null){
			JArray userList=result.Value<JArray>("otherlist");
			if(userList != null) {
				otherplayerManager.setOtherPlayerList(userList);
			}
		}
	}
    /// <summary>
    /// Receives every response from this panel's requests, parses it as JSON and branches on its
    /// "command" field; commands not listed are ignored.
    /// </summary>
    [Beebyte.Obfuscator.SkipRenameAttribute]
	public void ServerConnect(string text) {
		string _command;
		JToken result = JsonConvert.DeserializeObject<JToken>(text);
		_command = result.Value<string>("command");
		switch(_command){
		case "refresh":
		{
			EVNEREN.ServerData.ServerLoadingDelete();
			// The old maxima are saved before the new Max* values overwrite them, and each entry
			// is kept only if its id is above the old maximum for its type. Example: with a
			// previous MaxID of 120, normal entries 119 and 121 give only 121.
			long _currentId=EVNEREN.ServerData.currentID;
			long _whisperCurrentId=EVNEREN.ServerData.whispercurrentID;
			long _systemCurrentId=EVNEREN.ServerData.systemID;
			long _guildCurrentId=this.guildID;
			long _adminCurrentId=EVNEREN.ServerData.adminID;
			EVNEREN.ServerData.currentID=result.Value<long>("MaxID");
			EVNEREN.ServerData.whispercurrentID=result.Value<long>("MaxWhisperID");
			EVNEREN.ServerData.systemID=result.Value<long>("MaxSystemID");
			this.guildID=result.Value<long>("MaxGuildID");
			EVNEREN.ServerData.adminID=result.Value<long>("MaxAdminID");
			BetterList<ChatModel> chatModelTemp=new BetterList<ChatModel>();
			JArray arr=result.Value<JArray>("list");
			for(int i=0; i<arr.Count; i++) {
				if(arr != null) {
					// Entries without a "type" field are skipped entirely.
					if(arr[i].Value<string>("type") != null) {
						ChatModel newAllModel=new ChatModel();
						this.currentHeroType= 0;
						//0 일반메시지, 1 admin 메시지, 2 whisper메시지, 3 system메시지,  4 Guild 메시지
						int _msgType=arr[i].Value<int>("type");
						newAllModel.sender=arr[i].Value<string>("name");
						newAllModel.writeMils=arr[i].Value<long>("indate");
						newAllModel.serverid=arr[i].Value<long>("id");
						string _content=arr[i].Value<string>("content");
						// Default text is "sender : content". Every type below overwrites it
						// except a system entry without a kind, which keeps it and only gets a
						// prefix.
						newAllModel.content=newAllModel.sender+" : "+_content;
						if(_msgType == 0) {
							// Sender and content pass through NGUIText.EscapeSymbols so player
							// text cannot inject NGUI markup into the label; the prefix tags the
							// line's color.
							newAllModel.content="[aaaaaa]"+NGUIText.EscapeSymbols(newAllModel.sender)+" : "+NGUIText.EscapeSymbols(_content);
							newAllModel.chatType=ChatModel.TYPE.NORMAL;
							if(newAllModel.serverid>_currentId) chatModelTemp.Add(newAllModel);
						}else if(_msgType == 1) {
							newAllModel.content="[ff0000]"+_content;
							newAllModel.chatType=ChatModel.TYPE.ADMIN;
							// The show field decides where an admin line appears: "toast" only as
							// a toast, since applyNewChat drops it; "both" as a toast and in the
							// lists; any other value or null only in the lists.
							newAllModel.showType=arr[i].Value<string>("show");
							if(newAllModel.serverid>_adminCurrentId) chatModelTemp.Add(newAllModel);

							if(newAllModel.showType != null) {
								if(newAllModel.showType.Equals("toast") ||
										(newAllModel.showType.Equals("both"))) {
									addToast(newAllModel.content);
								}
							}
						}else if(_msgType == 2) {
							newAllModel.content=LangFormatString.formatString(EVNEREN.Lang.getString("CL00125"),new string[]{"[e844e2]"+NGUIText.EscapeSymbols(arr[i].Value<string>("name"))})+" : "+NGUIText.EscapeSymbols(arr[i].Value<string>("content"));
							newAllModel.chatType=ChatModel.TYPE.WHISPER;
							// An incoming whisper from another player pre-fills the recipient
							// field, so a reply goes back to that sender.
							if(newAllModel.sender.CompareTo(EVNEREN.ServerData.playerName)!=0)
								whisperIDInputButton.value=newAllModel.sender;
							if(newAllModel.serverid>_whisperCurrentId) chatModelTemp.Add(newAllModel);
						}else if(_msgType == 3) {
							// System entries with a kind build a localized announcement; those
							// without a kind become a plain prefixed system line.
							if(!string.IsNullOrEmpty(arr[i].Value<string>("kind"))) {
								string kind = arr[i].Value<string>("kind");
								if (kind.Equals ("getunit")) {
									newAllModel.funcType = ChatModel.FUNC_TYPE.GET_UNIT;
									newAllModel.unitid = arr [i].Value<string>("unitid");
									// The grade is the last character of unitid parsed as an
									// integer, so a unitid ending in 4 gives grade 4; the full
									// unitid is also the key into
									// unitidGrade2UnitBaseStatModelHash.
									newAllModel.grade = int.Parse (newAllModel.unitid.Substring (newAllModel.unitid.Length - 1, 1));
									int isLeader = arr[i].Value<int>("is_leader");
									string itemidStr = arr[i].Value<string>("itemid");
									UnitBaseStatModel _temUnitStatModel = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash [newAllModel.unitid] as UnitBaseStatModel;
									BaseItemModel itemModel = null;
									if (!string.IsNullOrEmpty (itemidStr)) {
										itemModel = EVNEREN.ServerData.itemId2BaseItemModelHash [itemidStr] as BaseItemModel;
									}
									// Grade text is the color tag from getUnitGradeColor followed
									// by the number; the unit name is followed by "[-]", which
									// closes that color in NGUI markup.
									string grade = EVNEREN.ServerData.getUnitGradeColor (newAllModel.grade) + newAllModel.grade;
									string nameColor = _temUnitStatModel.unitName + "[-]";
									// is_leader 0 uses one set of string keys with one color
									// prefix; values 1, 2 and 3 each have their own key set with a
									// second prefix and set currentHeroType to 1. Within each set,
									// location picks the key. letter and unitSelectScroll insert
									// the item's name and specialsummon inserts text CL02454. A
									// location not listed keeps the default content.
									if (isLeader == 0) {
										if (arr [i].Value<string> ("location").CompareTo ("shop") == 0) {
											newAllModel.content = "[FFBB00]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL01439"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("stage") == 0) {
											newAllModel.content = "[FFBB00]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL01437"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("trade") == 0) {
											newAllModel.content = "[FFBB00]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL01484"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("evolve") == 0) {
											newAllModel.content = "[FFBB00]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL01483"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr[i].Value<string>("location").CompareTo("letter") == 0) {
											newAllModel.content = "[FFBB00]"+
											LangFormatString.formatString(EVNEREN.Lang.getString("CL01438"),new string[]{
												arr[i].Value<string>("myName"),
												"[FFFFFF]" +itemModel.itemName+"[-]",
												grade,
												nameColor
											})+"[-]";
										}else if (arr[i].Value<string>("location").CompareTo("unitSelectScroll") == 0) {
											newAllModel.content = "[FFBB00]"+
												LangFormatString.formatString(EVNEREN.Lang.getString("CL01438"),new string[]{
												arr[i].Value<string>("myName"),
												"[FFFFFF]" + itemModel.itemName+"[-]",
												grade,
												nameColor
											})+"[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("specialsummon") == 0) {
											newAllModel.content = "[FFBB00]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL01438"), new string[] {
												arr [i].Value<string> ("myName"),
												"[FFFFFF]" + EVNEREN.Lang.getString("CL02454")+"[-]",
												grade,
												nameColor
											}) + "[-]";
										}
									} else if (isLeader == 1) {
										currentHeroType = 1;
										if (arr [i].Value<string> ("location").CompareTo ("shop") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02043"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("stage") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02044"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("trade") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02045"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("evolve") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02046"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr[i].Value<string>("location").CompareTo("letter") == 0) {
											newAllModel.content = "[00F652]"+
											LangFormatString.formatString(EVNEREN.Lang.getString("CL02016"),new string[]{
												arr[i].Value<string>("myName"),
												"[FFFFFF]" + itemModel.itemName+"[-]",
												grade,
												nameColor
											})+"[-]";
										}else if (arr[i].Value<string>("location").CompareTo("unitSelectScroll") == 0) {
											newAllModel.content = "[00F652]"+
											LangFormatString.formatString(EVNEREN.Lang.getString("CL02016"),new string[]{
												arr[i].Value<string>("myName"),
												"[FFFFFF]" + itemModel.itemName+"[-]",
												grade,
												nameColor
											})+"[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("specialsummon") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02016"), new string[] {
												arr [i].Value<string> ("myName"),
												"[FFFFFF]" + EVNEREN.Lang.getString("CL02454")+"[-]",
												grade,
												nameColor
											}) + "[-]";
										}
									} else if (isLeader == 2) {
										currentHeroType = 1;
										if (arr [i].Value<string> ("location").CompareTo ("shop") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02981"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("stage") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02980"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("trade") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02979"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("evolve") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02978"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr[i].Value<string>("location").CompareTo("letter") == 0) {
											newAllModel.content = "[00F652]"+
											LangFormatString.formatString(EVNEREN.Lang.getString("CL02977"),new string[]{
												arr[i].Value<string>("myName"),
												"[FFFFFF]" + itemModel.itemName+"[-]",
												grade,
												nameColor
											})+"[-]";
										}else if (arr[i].Value<string>("location").CompareTo("unitSelectScroll") == 0) {
											newAllModel.content = "[00F652]"+
												LangFormatString.formatString(EVNEREN.Lang.getString("CL02977"),new string[]{
												arr[i].Value<string>("myName"),
												"[FFFFFF]" + itemModel.itemName+"[-]",
												grade,
												nameColor
											})+"[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("specialsummon") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02977"), new string[] {
												arr [i].Value<string> ("myName"),
												"[FFFFFF]" + EVNEREN.Lang.getString("CL02454")+"[-]",
												grade,
												nameColor
											}) + "[-]";
										}
									} else if (isLeader == 3) {
										currentHeroType = 1;
										if (arr [i].Value<string> ("location").CompareTo ("shop") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02986"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("stage") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02985"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("trade") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02984"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("evolve") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02983"), new string[] {
												arr [i].Value<string> ("myName"),
												grade,
												nameColor
											}) + "[-]";
										} else if (arr[i].Value<string>("location").CompareTo("letter") == 0) {
											newAllModel.content = "[00F652]"+
											LangFormatString.formatString(EVNEREN.Lang.getString("CL02982"),new string[]{
												arr[i].Value<string>("myName"),
												"[FFFFFF]" + itemModel.itemName+"[-]",
												grade,
												nameColor
											})+"[-]";
										}else if (arr[i].Value<string>("location").CompareTo("unitSelectScroll") == 0) {
											newAllModel.content = "[00F652]"+
												LangFormatString.formatString(EVNEREN.Lang.getString("CL02982"),new string[]{
												arr[i].Value<string>("myName"),
												"[FFFFFF]" + itemModel.itemName+"[-]",
												grade,
												nameColor
											})+"[-]";
										} else if (arr [i].Value<string> ("location").CompareTo ("specialsummon") == 0) {
											newAllModel.content = "[00F652]" +
											LangFormatString.formatString (EVNEREN.Lang.getString ("CL02982"), new string[] {
												arr [i].Value<string> ("myName"),
												"[FFFFFF]" + EVNEREN.Lang.getString("CL02454")+"[-]",
												grade,
												nameColor
											}) + "[-]";
										}
									}
								}
								else if (kind.Equals ("getitem")) {
										// getitem entries carry the item name as a language key
										// resolved through Lang, the grade as a string, and
										// accInfo as a JSON string that is parsed again into a
										// JToken on the model.
										string userName = arr [i].Value<string>("myName");
										string location = arr [i].Value<string>("location");
										string item2Name = EVNEREN.Lang.getString(arr [i].Value<string>("itemName"))+"[-]";
										int grade  = int.Parse(arr [i].Value<string>("grade"));

										newAllModel.funcType = ChatModel.FUNC_TYPE.GET_EQUIPMENT;
										newAllModel.accInfo = JsonConvert.DeserializeObject<JToken>(arr [i].Value<string>("accInfo"));
										BaseItemModel baseItemModel = null;
										// boxItemid is looked up only when present; only the
										// letter location reads the resulting model's name.
										if(!string.IsNullOrEmpty(arr [i].Value<string>("boxItemid"))) {
											baseItemModel = EVNEREN.ServerData.itemId2BaseItemModelHash [arr [i].Value<string>("boxItemid")] as BaseItemModel;
										}

										string gradeColor = EVNEREN.ServerData.getUnitGradeColor(grade) + grade;

										if (location.CompareTo ("shop") == 0) {
											newAllModel.content = "[FFBB00]" +LangFormatString.formatString (EVNEREN.Lang.getString ("CL01442"), new string[] {
												userName,
												gradeColor,
												item2Name
											}) + "[-]";
										}

										else if (location.CompareTo ("letter") == 0) {
											string boxName = baseItemModel.itemName;
											newAllModel.content = "[FFBB00]" +LangFormatString.formatString (EVNEREN.Lang.getString ("CL01441"), new string[] {
												userName,
												"[FFFFFF]"+ boxName+ "[-]",
												gradeColor,
												item2Name
											}) + "[-]";
									} else if (location.CompareTo ("trade") == 0) {
										newAllModel.content = "[FFBB00]" + LangFormatString.formatString (EVNEREN.Lang.getString ("CL01486"), new string[] {
											userName,
											gradeColor,
											item2Name
										}) + "[-]";
									} else if (location.CompareTo ("evolve") == 0) {
										newAllModel.content = "[FFBB00]" + LangFormatString.formatString (EVNEREN.Lang.getString ("CL01485"), new string[] {
											userName,
											gradeColor,
											item2Name
										}) + "[-]";
									} else if (location.CompareTo ("specialsummon") == 0) {
										newAllModel.content = "[FFBB00]" + LangFormatString.formatString (EVNEREN.Lang.getString ("CL01441"), new string[] {
											userName,
											"[ffffff]"+EVNEREN.Lang.getString("CL02454")+"[-]",
											gradeColor,
											item2Name
										}) + "[-]";
									}
								}
							}else{
								newAllModel.content="[aaaaaa]"+newAllModel.content;
								newAllModel.chatType=ChatModel.TYPE.SYSTEM;
							}
							// System entries use systemID to decide newness. Entries marked by
							// currentHeroType 1 are added between two GetEmptyText blanks; all
							// others are added alone.
							if(newAllModel.serverid>_systemCurrentId){
									if(this.currentHeroType == 1) {
										chatModelTemp.Add(GetEmptyText());
										chatModelTemp.Add(newAllModel);
										chatModelTemp.Add(GetEmptyText());
								} else {
									chatModelTemp.Add(newAllModel);
								}
							}
						}else if(_msgType == 4){
							newAllModel.content="[00ff00]"+NGUIText.EscapeSymbols(newAllModel.sender)+" : "+NGUIText.EscapeSymbols(_content);
							newAllModel.chatType=ChatModel.TYPE.GUILD;
							if(newAllModel.serverid > _guildCurrentId) chatModelTemp.Add(newAllModel);
						}
					}
				}
			}
			// Sorting empties chatModelTemp, and applyNewChat then clears the sorted list after
			// using it.
			BetterList<ChatModel> finaleOfList=this.sortNewChatList(chatModelTemp);
			applyNewChat(finaleOfList);

			// Other-player data from the same reply is applied after the chat lines.
			setOtherPlayerList(result);
		}
			break;
		// After a write is accepted the inputs are cleared and the next poll is brought forward to
		// 0.02 seconds, so the new message is fetched almost at once.
		case "write":
			charInputButton.value=string.Empty;
			chatInputButton.value=string.Empty;
			chatTimer=0.02f;
			break;
		case "current":
			setOtherPlayerList(result);
			break;
		// Switching channel deletes the grid's objects through ServerData.deleteItem, stores the
		// new channel and connect time (sent back in later polls) and resets the labels. currentID
		// becomes -1, so the next refresh accepts any normal message id from 0 up. Normal entries
		// are removed from totalChatList while guild, whisper, admin and system entries stay.
		case "channelchange":
			EVNEREN.ServerData.deleteItem(this.grid.gameObject);
			multiButtonObj=new GameObject[Chat.MAX_SHOW_CHATITEM];
			EVNEREN.ServerData.channel=result.Value<int>("channel");
			CCLog.Log("server Data channel is "+EVNEREN.ServerData.channel );
			EVNEREN.ServerData.connectTime=result.Value<long>("connecttime");
			channelLabel.text="Ch."+EVNEREN.ServerData.channel;
			channelButton.value=""+EVNEREN.ServerData.channel;
			if(interfaceParent!=null && interfaceParent.townmanager!=null) {
				StartCoroutine(interfaceParent.townmanager.fadeFunc());
			}
			viewline=0;
			lineCnt=0;
			EVNEREN.ServerData.currentID=-1;
			// The index advances only when an entry is kept, because Remove shifts the next entry
			// into the current slot.
			for(int i=0; i<EVNEREN.ServerData.totalChatList.size;){
			 	ChatModel _cm=EVNEREN.ServerData.totalChatList[i];
			 	if(_cm!=null){
					if(_cm.chatType==ChatModel.TYPE.NORMAL){
						EVNEREN.ServerData.totalChatList.Remove(_cm);
					}else{
						i++;
					}
				}
			}
			break;
		case "notice":
			EVNEREN.ServerData.UserNotifyDialog(result.Value<string>("msg"),null,null);
			break;
		// banchat, inspection and ban all show the server text in a dialog whose callback,
		// banPlayerCallback, quits the application.
		case "banchat":
			string reason1 = result.Value<string>("reason");
			EVNEREN.ServerData.UserNotifyDialog(reason1,gameObject,"banPlayerCallback");
			break;
		// A successful whisper is echoed locally as a one-entry batch through the same path as
		// received lines; the echo has no id or write time of its own.
		case "whisper":
			string res = result.Value<string>("result");
			if(res=="success") {
				ChatModel newModel=new ChatModel();
				newModel.content=LangFormatString.formatString(EVNEREN.Lang.getString("CL00124"),new string[]{"[e844e2]"+NGUIText.EscapeSymbols(result.Value<string>("receivename"))})+" : "+NGUIText.EscapeSymbols(result.Value<string>("content"));
				newModel.chatType=ChatModel.TYPE.WHISPER;
				BetterList<ChatModel> _temp=new BetterList<ChatModel>();
				_temp.Add(newModel);
				BetterList<ChatModel> _sortedList=this.sortNewChatList(_temp);
				applyNewChat(_sortedList);
			}else{
				EVNEREN.ServerData.showToast(result.Value<string>("msg"),false);
			}

			break;
		case "inspection":
			EVNEREN.ServerData.ServerLoadingDelete();
			string reason = result.Value<string>("content");
			EVNEREN.ServerData.UserNotifyDialog(reason,gameObject,"banPlayerCallback");
			break;
		case "ban":
			EVNEREN.ServerData.ServerLoadingDelete();
			string reason2 = result.Value<string>("reason");
			EVNEREN.ServerData.UserNotifyDialog(reason2,gameObject,"banPlayerCallback");
			break;
		}
	}

	/// <summary>
	/// Builds a blank spacer entry with empty text, id 0 and write time 0.
	/// </summary>
	private ChatModel GetEmptyText() {
		ChatModel _m = new ChatModel();
		_m.sender=string.Empty;
		_m.writeMils=0;
		_m.serverid=0;
		_m.content=string.Empty;
		return _m;
	}

	/// <summary>
	/// Quits the application; used as the dialog callback for ban, banchat and inspection replies.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void banPlayerCallback() {
		Application.Quit();
	}

	/// <summary>
	/// Shows one entry in the ticker by swapping two labels. The hidden label gets the text, starts
	/// at y -30, and both labels tween over 0.5 s: the old one to y 30 and the new one to y 0.
	/// Nothing moves when the text equals what is already visible. Each call also stops the running
	/// fade and restarts it through delayStopAndStart.
	/// </summary>
	private void setOneLineChat(ChatModel chatModel) {
		iTween.Stop(this.gameObject);
		StopCoroutine("delayStartTween");
		StartCoroutine("delayStopAndStart");
		if(!this.oneLineLabelRotationFlag) {
			if(chatLabel1.text != chatModel.content) {
				if(Application.loadedLevelName.CompareTo("town") == 0)
				{
					this.chatLabel2.transform.localPosition=new Vector3(-12,-30,-5);
				}
				else
				{
					this.chatLabel2.transform.localPosition=new Vector3(-12,-30,-5);
				}
				chatLabel2.text=chatModel.content;
				chatLabel2.GetComponent<OneLineSystemButton>().init(chatModel);
				iTween.MoveTo(this.chatLabel1.gameObject,iTween.Hash("y",30,"time",0.5f,"islocal",true));
				iTween.MoveTo(this.chatLabel2.gameObject,iTween.Hash("y",0,"time",0.5f,"islocal",true));
				this.oneLineLabelRotationFlag=true;
			}
		}else{
			if(chatLabel2.text != chatModel.content) {
				if(Application.loadedLevelName.CompareTo("town") == 0)
				{
					this.chatLabel1.transform.localPosition=new Vector3(-12,-30,-5);
				}
				else
				{
					this.chatLabel1.transform.localPosition=new Vector3(-12,-30,-5);
				}
				chatLabel1.text=chatModel.content;
				chatLabel1.GetComponent<OneLineSystemButton>().init(chatModel);
				iTween.MoveTo(this.chatLabel1.gameObject,iTween.Hash("y",0,"time",0.5f,"islocal",true));
				iTween.MoveTo(this.chatLabel2.gameObject,iTween.Hash("y",30,"time",0.5f,"islocal",true));
				this.oneLineLabelRotationFlag=false;
			}
		}
	}

	/// <summary>
	/// Starts delayStartTween by name one frame later; starting it with a string is what lets
	/// StopCoroutine("delayStartTween") in setOneLineChat cancel it.
	/// </summary>
	private IEnumerator delayStopAndStart() {
		yield return null; //프레임 쉼.
		StartCoroutine("delayStartTween");

	}

	/// <summary>
	/// Fades the ticker in over 0.3 s, holds it for ServerData.chatFadeinTime seconds, then fades
	/// it out over 0.3 s, passing each value to stageTweenAlpha.
	/// </summary>
	private IEnumerator delayStartTween() {
		iTween.ValueTo(this.gameObject,iTween.Hash("from",0,"to",1,
						"time",0.3f,
						"onupdatetarget",gameObject,
					"onupdate","stageTweenAlpha"));
		yield return new WaitForSeconds(EVNEREN.ServerData.chatFadeinTime);

		iTween.ValueTo(this.gameObject,iTween.Hash("from",1,"to",0,
								"time",0.3f,
							"onupdatetarget",gameObject,
							"onupdate","stageTweenAlpha"));
	}

	/// <summary>
	/// Applies one alpha value to the channel label, the one-line panel, the first background
	/// sprite and the chat icon together.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void stageTweenAlpha(float value) {
		this.channelLabel.alpha=value;
		this.oneLineChatDialog.GetComponent<UIPanel>().alpha=value;
		this.bgSprite1.alpha=value;
		this.chatIcon.alpha=value;
	}

	private IEnumerator delayShow() {
		yield return new WaitForSeconds(4.0f);
	}

	/// <summary>
	/// Called by Update whenever oneLineChatDelta is at or below zero. With an empty queue nothing
	/// resets the countdown, so it runs every frame until an entry is waiting. Otherwise it shows
	/// the oldest entry and restarts the countdown from oneLineChatTimer.
	/// </summary>
	private void refreshOneLineChat() {
		int _cnt=oneLineWaitingList.size;
		if(_cnt>0){
			oneLineChatDelta=oneLineChatTimer;
			setOneLineChat(oneLineWaitingList[0]);
			oneLineWaitingList.RemoveAt(0);
		}
	}

	/// <summary>
	/// Polls the chat server with the charload command. The timer is reset first, scaled by
	/// Time.timeScale because Update subtracts the scaled deltaTime. With timeScale 2 and the
	/// dialog open, chatTimer becomes 2, which still runs out after about one real second. The last
	/// seen id for each message type is sent so the refresh reply can skip known entries.
	/// </summary>
	private void requestgetInfo() {
		if(isChatDlgOpened){
			chatTimer=DIALOG_CHAT_TIMER*Time.timeScale;
		}else{
			chatTimer=ONE_LINE_CHAT_TIMER*Time.timeScale;
		}
		Hashtable postDic=new Hashtable();
	postDic.Add("lang",EVNEREN.ServerData.lang);
	postDic.Add("svr",EVNEREN.ServerData.svr);
	postDic.Add("platform",EVNEREN.ServerData.platform);
	postDic.Add("os",EVNEREN.ServerData.os);
		postDic.Add("uid",EVNEREN.ServerData.uid);
		postDic.Add("account",EVNEREN.ServerData.account);
		postDic.Add("connectvalue",EVNEREN.ServerData.connectValue);
		postDic.Add("CurrentID",EVNEREN.ServerData.currentID);
	postDic.Add("guildID",this.guildID);
	postDic.Add("whispercurrentID",EVNEREN.ServerData.whispercurrentID);
	postDic.Add("systemID",EVNEREN.ServerData.systemID);
	postDic.Add("adminID",EVNEREN.ServerData.adminID);
	postDic.Add("channel",EVNEREN.ServerData.channel+EVNEREN.ServerData.langChannel);
	postDic.Add("connecttime",EVNEREN.ServerData.connectTime);

		// Town polls add otherplayer=1 with town and position fields; everywhere else only
		// otherplayer=0 is sent.
		if(townLoader != null) {
			postDic.Add("otherplayer",1);
			postDic.Add("town",EVNEREN.ServerData.CurrentTown);
			postDic.Add("x",EVNEREN.ServerData.x);
			postDic.Add("px",EVNEREN.ServerData.px);
			postDic.Add("py",EVNEREN.ServerData.py);
		}else{
			postDic.Add("otherplayer",0);
		}
	// A null or empty guild is sent as an empty guildname.
	if(string.IsNullOrEmpty(EVNEREN.ServerData.guild)){
		postDic.Add("guildname",string.Empty);
	}else{
		postDic.Add("guildname",EVNEREN.ServerData.guild);
	}
	postDic.Add("server",EVNEREN.ServerData.serverNum);
	postDic.Add("command","charload");
		string postData=JsonFx.Json.JsonWriter.Serialize(postDic);
	    HTTPREQUEST.HttpRequest re=new HTTPREQUEST.HttpRequest(HttpUrlFactory.CHAT,gameObject,postData,0,0,"ServerConnect");
		re.setIgnoreRetry();
		this.StartCoroutine(re.send());
	}

	/// <summary>
	/// Opens the MessageDialog prefab in ServerData.dialogPanel at an offset of -800 on y.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void messageClicked() {
		EVNEREN.ServerData.add_NewDialog(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/MessageDialog/MessageDialog") as GameObject,0,new Vector3(0,-800,0));
	}

	/// <summary>
	/// Selects the normal tab; clicking the active tab returns early so the grid is not rebuilt. It
	/// shows the language button and channel field and hides the guild info panel before changeTab
	/// rebuilds the grid.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void normalClicked() {
		if(chatFlag == 0){return;}
		this.chatFlag=0;
		this.normalButtonLabel.color=new Color(1f,1f,1f,1f);
		this.guildButtonLabel.color=new Color(0.65f,0.65f,0.65f,1f);
		this.whisperButtonLabel.color=new Color(0.65f,0.65f,0.65f,1f);
		this.normalCoverSprite.enabled = false;
		this.guildCoverSprite.enabled = true;
		this.whisperCoverSprite.enabled = true;
		this.normalBGSprite.enabled = true;
		this.guildBGSprite.enabled = false;
		this.whisperBGSprite.enabled = false;
		this.languageButton.SetActive(true);
		this.channelButton.gameObject.SetActive(true);
		this.guildInfoPanel.SetActive(false);
		changeTab();
	}

	/// <summary>
	/// Selects the guild tab only when the player has a non-empty guild name; otherwise shows toast
	/// CL00374 and keeps the current tab. It hides the language button and channel field and shows
	/// the guild name.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void guildClicked() {
		if(chatFlag == 1){return;}
		if(EVNEREN.ServerData.guild != null && EVNEREN.ServerData.guild.Length>0) {
			this.chatFlag=1;
			this.normalButtonLabel.color=new Color(0.65f,0.65f,0.65f,1f);
			this.guildButtonLabel.color=new Color(1f,1f,1f,1f);
			this.whisperButtonLabel.color=new Color(0.65f,0.65f,0.65f,1f);
			this.normalCoverSprite.enabled = true;
			this.guildCoverSprite.enabled = false;
			this.whisperCoverSprite.enabled = true;
			this.normalBGSprite.enabled = false;
			this.guildBGSprite.enabled = true;
			this.whisperBGSprite.enabled = false;
			this.languageButton.SetActive(false);
			this.channelButton.gameObject.SetActive(false);
			this.guildInfoPanel.SetActive(true);
			this.guildLabel.text = EVNEREN.ServerData.guild;
			changeTab();
		}else {
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00374"),false);
		}
	}

	/// <summary>
	/// Selects the whisper tab. changeTab runs last and hides the channel field and shows the
	/// whisper ID input, overriding the SetActive call above.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void whisperClicked() {
		if(chatFlag == 2){return;}
		this.chatFlag=2;
		this.normalButtonLabel.color=new Color(0.65f,0.65f,0.65f,1f);
		this.guildButtonLabel.color=new Color(0.65f,0.65f,0.65f,1f);
		this.whisperButtonLabel.color=new Color(1f,1f,1f,1f);
		this.normalCoverSprite.enabled = true;
		this.guildCoverSprite.enabled = true;
		this.whisperCoverSprite.enabled = false;
		this.normalBGSprite.enabled = false;
		this.guildBGSprite.enabled = false;
		this.whisperBGSprite.enabled = true;
		this.languageButton.SetActive(false);
		this.channelButton.gameObject.SetActive(true);
		this.guildInfoPanel.SetActive(false);
		changeTab();
	}

	/// <summary>
	/// Reads the channel field: "12" requests channel 12, while text that does not parse shows
	/// dialog CL00123 and restores the field and label to the current channel.
	/// </summary>
	[Beebyte.Obfuscator.SkipRenameAttribute]
	public void channelClicked() {
		int _num=0;
		string _str=channelButton.value.Trim();
		if(int.TryParse(_str,out _num)) {
			requestChannelChange(_num);
		}else{
			EVNEREN.ServerData.UserNotifyDialog(EVNEREN.Lang.getString("CL00123"),null,null);
			channelButton.value=""+EVNEREN.ServerData.channel;
			channelLabel.text="Ch."+EVNEREN.ServerData.channel;
		}
	}

	/// <summary>
	/// Posts a channelchange to HttpUrlFactory.CHANNEL with the bare channel number, without the
	/// language offset. Values above 999 are capped, so 1500 is sent as 999 and never reaches the
	/// 1000 range of the offsets. The reply is handled by the "channelchange" case.
	/// </summary>
	void requestChannelChange(int channel) {
		Hashtable postDic=new Hashtable();
	postDic.Add("lang",EVNEREN.ServerData.lang);
	postDic.Add("svr",EVNEREN.ServerData.svr);
	postDic.Add("platform",EVNEREN.ServerData.platform);
		postDic.Add("uid",EVNEREN.ServerData.uid);
		postDic.Add("account",EVNEREN.ServerData.account);
		postDic.Add("connectvalue",EVNEREN.ServerData.connectValue);
	postDic.Add("server",EVNEREN.ServerData.serverNum);
	if(channel>999)
		channel=999;
	postDic.Add("channel",channel);
	postDic.Add("command","channelchange");
		string postData=JsonFx.Json.JsonWriter.Serialize(postDic);
	    HTTPREQUEST.HttpRequest re=new HTTPREQUEST.HttpRequest(HttpUrlFactory.CHANNEL,gameObject,postData,0,0,"ServerConnect");
		this.StartCoroutine(re.send());
	}

	/// <summary>
	/// Used to start a whisper to a chosen player: toggles the dialog through changeClicked,
	/// switches to the whisper tab, then fills the recipient field.
	/// </summary>
	public void characterPopupWhisper(string whisperName){
		changeClicked();
		whisperClicked();
		whisperIDInputButton.value=whisperName;
	}

	/// <summary>
	/// Queues a toast. When no chain is running, any older entries are dropped so only desc is
	/// queued, and a new delayShowToast chain starts; while a chain runs, desc simply waits its
	/// turn.
	/// </summary>
	public void addToast(string desc){
		if(this.toastDescList == null)
			this.toastDescList = new BetterList<string>();

		this.toastDescList.Add(desc);

		if(this.isAddToastRunning == false){
			if(this.toastDescList.size > 1) {
				this.toastDescList.Clear();
				this.toastDescList.Add(desc);
			}

			this.isAddToastRunning = true;
			this.StartCoroutine("delayShowToast");
		}
	}

	/// <summary>
	/// Shows the head of the queue, waits three seconds, then restarts itself by name while entries
	/// remain, otherwise clears isAddToastRunning. Three toasts queued together appear at 0, 3 and
	/// 6 seconds.
	/// </summary>
	private IEnumerator delayShowToast() {
		if(this.toastDescList != null && this.toastDescList.size > 0)
		{
			string desc = this.toastDescList[0];
			this.toastDescList.RemoveAt(0);
			EVNEREN.ServerData.showToast(desc, false);
		}

		yield return new WaitForSeconds(3.0f);

		if(this.toastDescList.size > 0)
			this.StartCoroutine("delayShowToast");
		else
			this.isAddToastRunning = false;
	}

	/// <summary>
	/// Drives two independent countdowns on scaled frame time: chatTimer triggers the next poll and
	/// oneLineChatDelta triggers the next ticker entry.
	/// </summary>
	void Update() {
		if (this.chatTimer > 0){
			this.chatTimer -= Time.deltaTime;
		}else{
			this.requestgetInfo();
		}

		if(oneLineChatDelta>0){
			oneLineChatDelta-=Time.deltaTime;
		}else{
			refreshOneLineChat();
		}
	}
}
