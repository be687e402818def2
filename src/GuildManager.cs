/*
 * Drives the guild window: a two-tab panel whose content depends on whether the player belongs to
 * a guild, plus coin and point counters and a board notice badge. Awake caches child objects by
 * path and sets the badge. It then calls setTap to pick the mode from ServerData.guild, and
 * firstClicked to load the first tab. Each tab click clears AddPanel and adds one sub-panel
 * prefab, passing this manager to the sub-panel's init so it can call back, as
 * guildCreateSuccessCallback does after a guild is created. OnEnable refreshes the counters from
 * ServerData each time the window is enabled.
 */
using UnityEngine;
using EVNEREN;
using JsonFx.Json;
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;

public class GuildManager : MonoBehaviour {
	
	/// <summary>
	/// Chooses tab content: GUILD loads the info and management panels, NONE_GUILD loads the
	/// recommendation and creation panels.
	/// </summary>
	private enum TYPE {GUILD, NONE_GUILD};
	
	private TYPE currentType;
	
	/// <summary>
	/// Container for the current tab's sub-panel; it is emptied with ServerData.deleteItem before
	/// each new sub-panel is added.
	/// </summary>
	private Transform addPanel;
	/// <summary>
	/// Tab background highlights: firstClicked shows recommendButton and hides createButton, and
	/// setSecond does the reverse.
	/// </summary>
	private GameObject recommendButton, createButton;
	private UILabel firstButtonLabel, secondButtonLabel;
	private UILabel guildCoinLabel, guildPointLabel;
	
	/// <summary>
	/// Cached copies of the counters shown in the labels; setGuildPoint updates field and label
	/// together.
	/// </summary>
	public int guildCoin = 0;
	public int guildPoint = 0;
	
	private GameObject newAnim;
	
	/// <summary>
	/// Switches to guild mode, reloads player info if it exists, and reopens the first tab so the
	/// guild info panel replaces the creation panel. setTap re-derives the mode from
	/// ServerData.guild, so that value must already be set for GUILD to stick.
	/// </summary>
	public void guildCreateSuccessCallback() {
		currentType = TYPE.GUILD;
		setTap();
		if(ServerData.playerinfo != null) {
			ServerData.playerinfo.init();
		}
		firstClicked();
	}
	
	/// <summary>
	/// Same badge check that Awake runs once at start, repeated on demand.
	/// </summary>
	public void RefreshAnim() {
		if(ServerData.newGuildwarNotice) {
			newAnim.SetActive(true);
		} else {
			newAnim.SetActive(false);	
		}
	}
	
	[SkipRename]
	private void notice() {
		// Adds the guild board dialog as a child of ServerData.dialogPanel.
		NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/GuildBattleDialog/guildBoardDialog") as GameObject);
	}
	
	[SkipRename]
	public void firstClicked() {
		recommendButton.SetActive(true);
		createButton.SetActive(false);
		ServerData.deleteItem(addPanel.gameObject);
		firstButtonLabel.color = Color.white;
		secondButtonLabel.color = new Color(126f/255f, 117f/255f, 104f/255f);
		if(currentType == TYPE.GUILD) {
			NGUITools.AddChild(addPanel.gameObject, ResourceFactory.Load("prefabs/Guild/guildInfomationPanel") as GameObject).GetComponent<GuildInfoManager>().init(this);
		} else {
			NGUITools.AddChild(addPanel.gameObject, ResourceFactory.Load("prefabs/Guild/recommendGuildPanel") as GameObject).GetComponent<GuildRecommendManager>().init(this);
		}
	}
	
	[SkipRename]
	public void secondClicked() {
		if(currentType == TYPE.GUILD) {
			if(ServerData.guild_grade == 0 || ServerData.guild_grade == 1) {
				setSecond();
				NGUITools.AddChild(addPanel.gameObject, ResourceFactory.Load("prefabs/Guild/guildManagementPanel") as GameObject).GetComponent<GuildManagementManager>().init(this);
			} else {
				ServerData.showToast(Lang.getString("CL01677"));
			}
		} else {
			setSecond();
			NGUITools.AddChild(addPanel.gameObject, ResourceFactory.Load("prefabs/Guild/guildCreatPanel") as GameObject).GetComponent<GuildCreateManager>().init(this);
		}
	}
	
	/// <summary>
	/// Second-tab counterpart of the highlighting and clearing in firstClicked; callers add their
	/// sub-panel after this has emptied AddPanel.
	/// </summary>
	private void setSecond() {
		recommendButton.SetActive(false);
		createButton.SetActive(true);
		ServerData.deleteItem(addPanel.gameObject);
		firstButtonLabel.color = new Color(126f/255f, 117f/255f, 104f/255f);
		secondButtonLabel.color = Color.white;
	}
	
	[SkipRename]
	public void close() {
		// Calls ServerData.viewmap and familyNewCheck before the window destroys itself.
		ServerData.viewmap();
		ServerData.familyNewCheck();
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Hides this window and registers it with ServerData.addBeforeUiObject only when an Interface
	/// object with an InterfaceManager is found. The black market dialog opens in GUILD mode in
	/// either case.
	/// </summary>
	public void showGuildShop() {
		GameObject obj = GameObject.Find ("Interface");
		if (obj != null) {
			InterfaceManager manager = obj.GetComponent<InterfaceManager>();
			if (manager != null) {
				gameObject.SetActive(false);
				ServerData.addBeforeUiObject(gameObject);
			}
		}
		
		GameObject dialog = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/BlackMarket/BlackMarketDialog") as GameObject, 10);
		dialog.GetComponent<BlackMarketDialog>().init(null, ServerData.blackmarketNpc, "GUILD");
	}
	
	/// <summary>
	/// A non-empty ServerData.guild means membership; null or empty selects NONE_GUILD and its pair
	/// of tab titles.
	/// </summary>
	public void setTap() {
		if(!string.IsNullOrEmpty(ServerData.guild)) {
			currentType = TYPE.GUILD;
			firstButtonLabel.text = Lang.getString("CL01614");
			secondButtonLabel.text = Lang.getString("CL01615");
		} else {
			currentType = TYPE.NONE_GUILD;
			firstButtonLabel.text = Lang.getString("CL01611");
			secondButtonLabel.text = Lang.getString("CL01612");
		}
	}
	
	public void setGuildPoint(int guildCoin, int guildPoint) {
		this.guildCoin = guildCoin;
		this.guildPoint = guildPoint;
		
		guildCoinLabel.text = guildCoin.ToString();
		guildPointLabel.text = guildPoint.ToString();
	}
	
	/// <summary>
	/// Runs whenever the window is enabled, so the labels show ServerData.guildcoin and guildPoint
	/// rather than older cached values.
	/// </summary>
	void OnEnable() {
		setGuildPoint(ServerData.guildcoin, ServerData.guildPoint);
	}
	
	void Awake () {
		
		// Every lookup is by child name; if a child is renamed, FindChild returns null and the
		// next access throws.
		addPanel = transform.FindChild("AddPanel");
		recommendButton = transform.FindChild("TapButton").FindChild("_ButtonBG").FindChild("RecommendButton").gameObject;
		createButton = transform.FindChild("TapButton").FindChild("_ButtonBG").FindChild("createButton").gameObject;
		firstButtonLabel = transform.FindChild("TapButton").FindChild("_ButtonLabel").FindChild("firstButtonLabel").GetComponent<UILabel>();
		secondButtonLabel = transform.FindChild("TapButton").FindChild("_ButtonLabel").FindChild("secondButtonLabel").GetComponent<UILabel>();
		
		Transform buttonPanelTransform = transform.FindChild("ButtonPanel");
		
		guildCoinLabel = buttonPanelTransform.FindChild("GuildcoinButton").FindChild("GuildcoinLabel").GetComponent<UILabel>();
		guildPointLabel = buttonPanelTransform.FindChild("GuildpointButton").FindChild("GuildpointLabel").GetComponent<UILabel>();
		
		newAnim = buttonPanelTransform.FindChild("GuildBoardButton/newAnim").gameObject;
		
		if(ServerData.newGuildwarNotice) {
			newAnim.SetActive(true);
		} else {
			newAnim.SetActive(false);	
		}
		
		// setTap must come before firstClicked, which reads currentType to choose the panel.
		setTap ();
		firstClicked();
	}
}
