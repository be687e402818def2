/*
 * Shows one domain tile on the guild war map from a JSON record. The manager creates the tile and
 * calls init with the record. init fills in the name, the owner's level and guild, the guild mark,
 * up to three rewards, the tile art, the map position and the target arrows, and tints the
 * occupation panel with the colour the manager's getColor returns. Awake must run first, because
 * it finds every label and sprite that init and the mode setters write to. The manager's
 * changeInfo calls setGuildInfo, setAreaInfo or setRewardInfo to pick which overlay is visible,
 * and a click opens a detail dialog for this domain.
 */
using UnityEngine;
using System.Collections;
using System;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;
using EVNEREN;

public class GuildWarDomainItem : MonoBehaviour {

	//데이터 저장변수
	private JToken result;
	/// <summary>
	/// Owning manager; it supplies guild tint colours and, through its own parent dialog, the
	/// current target.
	/// </summary>
	private GuildWarDomainManager parent;

	//UI
	private GameObject occupationEffect;
	private UILabel nameLabel, levelLabel, guildLabel;
	//리워드원 자원 데이터
	private GameObject occupationObj;
	private UISprite occupationSprite;
	private UISprite itemSprite1, itemSprite2, itemSprite3;
	private UILabel itemCountLabel1, itemCountLabel2, itemCountLabel3;

	private UISprite markSprite;
	private UISprite tileSprite;
	private UISprite wallSprite;

	private GameObject markBgSprite;
	private GameObject rewardBgSprite;

	private GameObject arrowObj;
	private GameObject arrowObj2;
	
	/// <summary>
	/// These three numbers identify the domain; init sets them and delayLoad passes them to the
	/// detail dialog.
	/// </summary>
	private int areaNum;
	private int detailAreaNum;
	private int domainNum;

	/// <summary>
	/// Starts as GUILDINFO, so a first call to setGuildInfo changes nothing.
	/// </summary>
	private INFOTYPE currentInfoType = INFOTYPE.GUILDINFO;

	private enum INFOTYPE{
		GUILDINFO, AREAINFO, REWARDINFO
	}

	/// <summary>
	/// The isClicked guard means repeated clicks during the fade and the wait start only one
	/// coroutine and open only one dialog; delayLoad clears the flag at its end.
	/// </summary>
	[SkipRename]
	private void clicked () {
		if(!isClicked) {
			isClicked = true;
			StartCoroutine(delayLoad());
		}
	}

	private bool isClicked = false;

	/// <summary>
	/// Fades in the dialog backdrop and waits 0.3 seconds. Then it creates the detail dialog under
	/// the object named DialogPanel and hands it this domain's area, detail area and domain
	/// numbers.
	/// </summary>
	IEnumerator delayLoad() {
		ServerData.dialogFadeIn(true);
		yield return new WaitForSeconds(0.3f);

		GameObject go = NGUITools.AddChild (GameObject.Find ("DialogPanel"), ResourceFactory.Load ("prefabs/GuildBattleDialog/guildwarDomainDetailDialog") as GameObject);
		GuildWarDomainDetailManager guildWarDomainDetailManager = go.GetComponent<GuildWarDomainDetailManager>();

		guildWarDomainDetailManager.init (areaNum, detailAreaNum, domainNum);
		isClicked = false;
	}

	/// <summary>
	/// Must run after Awake, since every label and sprite written here is looked up there.
	/// </summary>
	public void init (GuildWarDomainManager parent, JToken result) {
		this.parent = parent;
		this.result = result;
		areaNum = result.Value<int>("areaNum");
		detailAreaNum = result.Value<int>("detailAreaNum");
		domainNum = result.Value<int>("domainNum");

		string name = result.Value<string>("name");
		string reward1 = result.Value<string>("reward1");
		string reward2 = result.Value<string>("reward2");
		string reward3 = result.Value<string>("reward3");
		int rewardCount1 = result.Value<int>("rewardcount1");
		int rewardCount2 = result.Value<int>("rewardcount2");
		int rewardCount3 = result.Value<int>("rewardcount3");
		string guild = result.Value<string>("guild");
		int mark = result.Value<int>("mark");
		int level = result.Value<int>("level");
		float px = result.Value<float>("px");
		float py = result.Value<float>("py");
		// The tile number is read as an int and held in a float; it only builds sprite names, so 3
		// gives tile3 and tilewall3.
		float tile = result.Value<int>("tile");

		// The localized name is a format string whose only argument is the domain number.
		nameLabel.text = LangFormatString.formatString (Lang.getString(name), new string[]{domainNum.ToString()});

		// The selection effect shows only when the owning guild's name compares equal (CompareTo
		// returns 0) to the player's own guild.
		if (!string.IsNullOrEmpty(guild) && guild.CompareTo(ServerData.guild) == 0)
		{
			occupationEffect.SetActive(true);
		}
		else
		{
			occupationEffect.SetActive(false);
		}

		// An owned domain shows its level, its guild name and that guild's mark, for example mark
		// 5 gives sprite GuildIcon5. An unowned one shows Lv.1, a red localized label and the
		// Native mark.
		if (!string.IsNullOrEmpty(guild)) {
			levelLabel.text = "Lv." + level;
			guildLabel.text = guild;
			markSprite.spriteName = "GuildIcon"+mark;

		} else {
			levelLabel.text = "Lv.1";
			guildLabel.text = "[ff0000]" + Lang.getString("CL01935");
			markSprite.spriteName = "Native";
		}

		// A reward slot is filled only when its name is present; the name chooses both the atlas
		// and the sprite, and the count shows as x plus the number, e.g. x20. An empty slot clears
		// only its count label.
		if(!string.IsNullOrEmpty(reward1)){
			itemSprite1.atlas = ServerData.changeStringToAtlas (reward1);
			itemSprite1.spriteName = reward1;
			itemCountLabel1.text = "x" + rewardCount1;
			
		}else{
			itemCountLabel1.text = string.Empty;
		}

		if(!string.IsNullOrEmpty(reward2)){
			itemSprite2.atlas = ServerData.changeStringToAtlas (reward2);
			itemSprite2.spriteName = reward2;
			itemCountLabel2.text = "x" + rewardCount2;
			
		}else{
			itemCountLabel2.text = string.Empty;
		}

		if(!string.IsNullOrEmpty(reward3)){
			itemSprite3.atlas = ServerData.changeStringToAtlas (reward3);
			itemSprite3.spriteName = reward3;
			itemCountLabel3.text = "x" + rewardCount3;
			
		}else{
			itemCountLabel3.text = string.Empty;
		}

		tileSprite.spriteName = "tile" + tile;
		wallSprite.spriteName = "tilewall"+tile;

		// px and py place the tile within the manager's addPanel, with z fixed at 1.
		transform.localPosition = new Vector3(px, py, 1);

		if (ServerData.GUILDWARLOAD && ServerData.domainNum == domainNum) {

		}

		// Arrows use the battle dialog's target when the manager has a parent, otherwise the
		// target held in ServerData. Both need area, detail area and domain to match. Type 1
		// lights arrowObj and type 2 lights arrowObj2, so at most one arrow is on.
		if( parent.parent != null){
			arrowObj.SetActive(areaNum == parent.parent.targetAreaNum && detailAreaNum == parent.parent.targetDetailAreaNum &&  domainNum == parent.parent.targetDomainNum && parent.parent.targetType == 1);
			arrowObj2.SetActive(areaNum == parent.parent.targetAreaNum && detailAreaNum == parent.parent.targetDetailAreaNum &&  domainNum == parent.parent.targetDomainNum && parent.parent.targetType == 2);
		}else{
			arrowObj.SetActive(areaNum == ServerData.TargetArea && detailAreaNum == ServerData.TargetDetailArea &&  domainNum == ServerData.TargetDomain && ServerData.TargetType == 1);
			arrowObj2.SetActive(areaNum == ServerData.TargetArea && detailAreaNum == ServerData.TargetDetailArea &&  domainNum == ServerData.TargetDomain && ServerData.TargetType == 2);
		}
		
		// Unowned domains get white; each guild keeps the colour the manager first gave it.
		occupationSprite.color = parent.getColor (guild);
	}
	
	/// <summary>
	/// Each mode setter returns early when its mode is already showing. Guild mode shows the mark
	/// and the name, and hides the occupation panel and the reward overlay.
	/// </summary>
	public void setGuildInfo () {
		if(currentInfoType != INFOTYPE.GUILDINFO)
		{
			currentInfoType = INFOTYPE.GUILDINFO;
			
			markBgSprite.gameObject.SetActive(true);
			markSprite.gameObject.SetActive(true);
			nameLabel.gameObject.SetActive(true);
			
			occupationObj.SetActive(false);
			itemSprite1.gameObject.SetActive(false);
			itemCountLabel1.gameObject.SetActive(false);
			itemSprite2.gameObject.SetActive(false);
			itemCountLabel2.gameObject.SetActive(false);
			rewardBgSprite.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Area mode shows the same items as guild mode, plus the occupation tint panel.
	/// </summary>
	public void setAreaInfo () {
		
		if(currentInfoType != INFOTYPE.AREAINFO)
		{
			currentInfoType = INFOTYPE.AREAINFO;
			
			markBgSprite.gameObject.SetActive(true);
			markSprite.gameObject.SetActive(true);
			nameLabel.gameObject.SetActive(true);
			
			occupationObj.SetActive(true);
			itemSprite1.gameObject.SetActive(false);
			itemCountLabel1.gameObject.SetActive(false);
			itemSprite2.gameObject.SetActive(false);
			itemCountLabel2.gameObject.SetActive(false);
			rewardBgSprite.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Reward mode hides the mark and its background, and shows the reward sprites, their counts
	/// and the reward background.
	/// </summary>
	public void setRewardInfo () {

		if(currentInfoType != INFOTYPE.REWARDINFO)
		{
			currentInfoType = INFOTYPE.REWARDINFO;
			
			markBgSprite.gameObject.SetActive(false);
			markSprite.gameObject.SetActive(false);
			nameLabel.gameObject.SetActive(true);
			
			occupationObj.SetActive(false);
			itemSprite1.gameObject.SetActive(true);
			itemCountLabel1.gameObject.SetActive(true);
			itemSprite2.gameObject.SetActive(true);
			itemCountLabel2.gameObject.SetActive(true);
			rewardBgSprite.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Finds every UI reference by a fixed child path. If a child is missing, the lookup returns
	/// null and the next member access throws.
	/// </summary>
	void Awake () {

		Transform buttonPanel = transform.FindChild("DomainInfoPanel");
		Transform nameLabelPanel = buttonPanel.FindChild("LabelPanel");
		Transform spritePanel = buttonPanel.FindChild("SpriteBG");

		occupationEffect = transform.FindChild ("SelectPanel").gameObject;
		// This nameLabel sits under this object's own LabelPanel, not the LabelPanel inside
		// DomainInfoPanel that holds level, guild and counts.
		nameLabel = transform.FindChild ("LabelPanel/DomainLabel").GetComponent<UILabel>();
		levelLabel = nameLabelPanel.FindChild ("LevelLabel").GetComponent<UILabel> ();
		guildLabel = nameLabelPanel.FindChild ("GuildNameLabel").GetComponent<UILabel> ();
		
		itemCountLabel1 = nameLabelPanel.FindChild ("ItemLabel1").GetComponent<UILabel>();
		itemCountLabel2 = nameLabelPanel.FindChild ("ItemLabel2").GetComponent<UILabel>();
		itemCountLabel3 = nameLabelPanel.FindChild ("ItemLabel3").GetComponent<UILabel>();
		
		itemSprite1 = spritePanel.FindChild ("Item1").GetComponent<UISprite> ();
		itemSprite2 = spritePanel.FindChild ("Item2").GetComponent<UISprite> ();
		itemSprite3 = spritePanel.FindChild ("Item3").GetComponent<UISprite> ();
		markSprite = spritePanel.FindChild ("GuildIcon").GetComponent<UISprite> ();

		tileSprite = transform.FindChild ("SpriteBG").FindChild ("TileSprite").GetComponent<UISprite> ();
		wallSprite = transform.FindChild ("SpriteBG").FindChild ("wallSprite").GetComponent<UISprite> ();
		
		markBgSprite = transform.FindChild ("DomainInfoPanel/SpriteBG/markBgSprite").gameObject;
		rewardBgSprite = transform.FindChild ("DomainInfoPanel/SpriteBG/rewardBgSprite").gameObject;

		arrowObj = transform.FindChild ("ArrowIcon").gameObject;
		arrowObj2 = transform.FindChild ("ArrowIcon2").gameObject;
		
		occupationObj = transform.FindChild ("OccupationPanel").gameObject;
		occupationSprite = transform.FindChild ("OccupationPanel/OccupationBG").GetComponent<UISprite>();
	}
}
