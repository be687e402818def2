/*
 * Shows one black market item in an NGUI dialog, lets the player pick a purchase quantity, and
 * either buys it or opens up to four stacked create/get detail panels. Awake caches every child
 * widget and sets fixed captions. The caller then runs init with the item, the owned count and the
 * parent button, which fill the labels, the currency icon, the piece mode and the starting total.
 * Plus and minus press handlers only set flags, and Update turns those flags into single or
 * auto-repeating quantity steps. clicked pushes the first detail panel, and the itemButtonClicked
 * methods, depthClose and close unwind the panels through the shared depthCount and contentObj
 * state. sellClicked checks the balance and hands the purchase to the market through blackParent.
 */
using Beebyte.Obfuscator;
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using EVNEREN;
/// <summary>
/// Every child name looked up in Awake must exist under this object, because each lookup is chained
/// straight into GetComponent or FindChild and a missing node throws a NullReferenceException.
/// </summary>
[Skip]
public class BlackMarketItemInfoDialog : MonoBehaviour {

	/// <summary>
	/// These three arrays run in parallel and are indexed by panel level 0 to 3, where depthCount
	/// is the next free slot, so a new level may be added only while depthCount is below 4.
	/// </summary>
	private UnityEngine.GameObject[] itemButtonObj = new UnityEngine.GameObject[4];
	private UISprite[] itemButtonSprite = new UISprite[4];
	private UnityEngine.GameObject[] contentObj = new UnityEngine.GameObject[4];
	public BlackMarketItemButton blackParent { get; set; }
	/// <summary>
	/// Counts the stacked detail panels that are open; clicked does nothing while it is above zero,
	/// and depthClose resets it.
	/// </summary>
	public int depthCount { get; set; }
	public UILabel itemNameLabel { get; set; }
	private BaseItemModel item;
	/// <summary>
	/// Entries in these arrays become hero buttons in settingHeroEquip, with the team entries
	/// placed first.
	/// </summary>
	private Newtonsoft.Json.Linq.JArray teamUnitArray;
	private Newtonsoft.Json.Linq.JArray notTeamUnitArray;
	private UnityEngine.BoxCollider bgBoxCol;
	private UnityEngine.Transform panelButtonTrans, buttonPanelTrans, contentPanelTrans, labelPanelTrans, spritePanelTrans, sellPanelTrans, equipHeroTrans;
	private UIPanel tmpTeamPanel;
	private UIGrid tmpTeamGrid;
	private UnityEngine.GameObject tmpTeamGridObj;
	private UIPanel contentPanel;
	private UISprite itemSprite, teduriSprite, priceIconSprite, bgImg;
	private UILabel titleLabel;
	private UILabel countLabel, gradeLabel, itemInfoLabel, nameLabel;
	private UILabel sellLabel, sellCountLabel;
	private UILabel statNameLabel, statValueLabel, descLabel, emptyLabel;
	/// <summary>
	/// sellCount is the chosen quantity and maxCount is the count passed to init; the plus and
	/// minus steps keep sellCount between 1 and maxCount.
	/// </summary>
	private int sellCount, maxCount;
	private UILabel createButtonLabel, sellButtonLabel;
	private bool itemCheck;
	private int price;
	/// <summary>
	/// Both flags are 0 when idle, 1 while the button is held and 2 after release, and Update
	/// clears them back to 0.
	/// </summary>
	private int plusCheck, minusCheck;
	/// <summary>
	/// upDeltaTime counts down to the next repeat step, and timeDelay is the current repeat
	/// interval, which starts at 1 second and shrinks while a button is held.
	/// </summary>
	private float upDeltaTime, timeDelay;
	/// <summary>
	/// Set in init when itemId starts with 'L' or 'C'; in that mode sellClicked checks need_count
	/// instead of the currency balance.
	/// </summary>
	private bool pieceCheck;
	/// <summary>
	/// Awake resolves all widget references once so that init and the other methods can use them
	/// directly.
	/// </summary>
	private void Awake() {
		panelButtonTrans = transform.FindChild("PanelButton");
		bgImg = transform.FindChild("bgalpha").GetComponent<UISprite>();
		bgBoxCol = panelButtonTrans.GetComponent<BoxCollider>();
		labelPanelTrans = panelButtonTrans.FindChild("LabelPanel");
		spritePanelTrans = panelButtonTrans.FindChild("SpritePanel");
		buttonPanelTrans = panelButtonTrans.FindChild("ButtonPanel");
		contentPanelTrans = transform.FindChild("ContentPanel");
		sellPanelTrans = panelButtonTrans.FindChild("SellPanel");
		equipHeroTrans = transform.FindChild("EquipHeroPanel");
		tmpTeamPanel = equipHeroTrans.FindChild("Unit2Grid").GetComponent<UIPanel>();
		tmpTeamGrid = tmpTeamPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
		tmpTeamGridObj = tmpTeamGrid.gameObject;
		equipHeroTrans.FindChild("Label").FindChild("Subtitle1").GetComponent<UILabel>().text = Lang.getString("CL00628", false);
		equipHeroTrans.FindChild("Label").FindChild("Subtitle2").GetComponent<UILabel>().text = Lang.getString("CL00629", false);
		itemNameLabel = contentPanelTrans.FindChild("NameLabel").GetComponent<UILabel>();
		itemNameLabel.text = string.Empty;
		contentPanel = contentPanelTrans.GetComponent<UIPanel>();
		// The content panel stays hidden until clicked opens the first detail level.
		if(contentPanel.gameObject != null) { contentPanel.gameObject.SetActive(false); }
		itemSprite = spritePanelTrans.FindChild("Sprite").GetComponent<UISprite>();
		teduriSprite = spritePanelTrans.FindChild("OutLine").GetComponent<UISprite>();
		priceIconSprite = sellPanelTrans.FindChild("Sprite").GetComponent<UISprite>();
		titleLabel = labelPanelTrans.FindChild("Title").GetComponent<UILabel>();
		nameLabel = labelPanelTrans.FindChild("NameLabel").GetComponent<UILabel>();
		countLabel = labelPanelTrans.FindChild("CountLabel").GetComponent<UILabel>();
		itemInfoLabel = labelPanelTrans.FindChild("ItemInfoLabel").GetComponent<UILabel>();
		gradeLabel = labelPanelTrans.FindChild("GradeLabel").GetComponent<UILabel>();
		statNameLabel = labelPanelTrans.FindChild("StatName").GetComponent<UILabel>();
		statValueLabel = labelPanelTrans.FindChild("StatValue").GetComponent<UILabel>();
		descLabel = labelPanelTrans.FindChild("descLabel").GetComponent<UILabel>();
		emptyLabel = labelPanelTrans.FindChild("emptyLabel").GetComponent<UILabel>();
		sellPanelTrans.FindChild("SellTitleLable").GetComponent<UILabel>().text = Lang.getString("CL00626", false);
		sellPanelTrans.FindChild("SellCountTitleLable").GetComponent<UILabel>().text = Lang.getString("CL00627", false);
		sellLabel = sellPanelTrans.FindChild("SellLabel").GetComponent<UILabel>();
		sellCountLabel = sellPanelTrans.FindChild("SellCountLabel").GetComponent<UILabel>();
		titleLabel.text = Lang.getString("CL00116", false);
		createButtonLabel = buttonPanelTrans.FindChild("CreateButton").FindChild("CreateButtonLabel").GetComponent<UILabel>();
		sellButtonLabel = buttonPanelTrans.FindChild("SellButton").FindChild("SellButtonLabel").GetComponent<UILabel>();
		itemButtonObj[0] = contentPanelTrans.FindChild("ItemButton1").gameObject;
		itemButtonObj[1] = contentPanelTrans.FindChild("ItemButton2").gameObject;
		itemButtonObj[2] = contentPanelTrans.FindChild("ItemButton3").gameObject;
		itemButtonObj[3] = contentPanelTrans.FindChild("ItemButton4").gameObject;
		// All four breadcrumb buttons start hidden, and each add call reveals the one for its own
		// level.
		for(int i = 0; i < 4; i++) {
			itemButtonSprite[i] = itemButtonObj[i].transform.FindChild("Sprite").GetComponent<UISprite>();
			itemButtonObj[i].SetActive(false);
		}
		pieceCheck = false;
		depthCount = 0;
		// Both values start at 1 second, so a held plus or minus waits one full second before its
		// first repeat step.
		timeDelay = 1.0f;
		upDeltaTime = timeDelay;
	}
	/// <summary>
	/// This opens only the first level of the panel stack. The create panel is used when
	/// materialCheck found a material id, and the get panel otherwise, while the main panel slides
	/// to local x = -260 over 0.5 s to make room.
	/// </summary>
	private void clicked() {
		if(depthCount > 0) { return; }
		if(itemCheck) {
			contentPanel.gameObject.SetActive(true);
			Hashtable tweenHashTable = new Hashtable();
			tweenHashTable.Add("x", -260);
			tweenHashTable.Add("islocal", true);
			tweenHashTable.Add("time", 0.5f);
			iTween.MoveTo(panelButtonTrans.gameObject, tweenHashTable);
			addCreateInfoDialog(item);
		} else {
			contentPanel.gameObject.SetActive(true);
			Hashtable tweenHashTable = new Hashtable();
			tweenHashTable.Add("x", -260);
			tweenHashTable.Add("islocal", true);
			tweenHashTable.Add("time", 0.5f);
			iTween.MoveTo(panelButtonTrans.gameObject, tweenHashTable);
			addGetInfoDialog(item);
		}
	}
	/// <summary>
	/// Instantiates the create prefab under the content panel and hands it the item and this
	/// dialog. Each level sits 25 units further forward in z than the previous one (level 0 at 0,
	/// level 2 at -50), so newer panels draw in front. The slot written is the depthCount before
	/// the increment, and that increment comes last.
	/// </summary>
	public void addCreateInfoDialog(BaseItemModel baseItem) {
		UnityEngine.GameObject item = NGUITools.AddChild(contentPanelTrans.gameObject, ResourceFactory.Load("prefabs/BlackMarket/BlackItemCreate") as UnityEngine.GameObject);
		item.GetComponent<BlackItemCreate>().init(baseItem, this);
		item.transform.localPosition = new Vector3(0, 0, depthCount * -25);
		itemButtonObj[depthCount].SetActive(true);
		itemButtonSprite[depthCount].spriteName = baseItem.itemId;
		contentObj[depthCount] = item;
		// The zoom-in runs only for the first level; deeper levels appear inside a panel that is
		// already at full scale.
		if(depthCount == 0) {
			contentPanelTrans.localScale = new Vector3(0.1f, 0.1f, 1);
			Hashtable tweenHashTable = new Hashtable();
			tweenHashTable.Add("x", 1f);
			tweenHashTable.Add("y", 1f);
			tweenHashTable.Add("islocal", true);
			tweenHashTable.Add("time", 0.5f);
			iTween.ScaleTo(contentPanelTrans.gameObject, tweenHashTable);
		}
		depthCount++;
	}
	/// <summary>
	/// Same procedure as addCreateInfoDialog but with the get prefab, so any change to the stacking
	/// or the breadcrumb logic has to be made in both methods.
	/// </summary>
	public void addGetInfoDialog(BaseItemModel baseItem) {
		UnityEngine.GameObject item = NGUITools.AddChild(contentPanelTrans.gameObject, ResourceFactory.Load("prefabs/BlackMarket/BlackItemGet") as UnityEngine.GameObject);
		item.GetComponent<BlackItemGet>().init(baseItem, this);
		item.transform.localPosition = new Vector3(0, 0, depthCount * -25);
		itemButtonObj[depthCount].SetActive(true);
		itemButtonSprite[depthCount].spriteName = baseItem.itemId;
		contentObj[depthCount] = item;
		if(depthCount == 0) {
			contentPanelTrans.localScale = new Vector3(0.1f, 0.1f, 1);
			Hashtable tweenHashTable = new Hashtable();
			tweenHashTable.Add("x", 1f);
			tweenHashTable.Add("y", 1f);
			tweenHashTable.Add("islocal", true);
			tweenHashTable.Add("time", 0.5f);
			iTween.ScaleTo(contentPanelTrans.gameObject, tweenHashTable);
		}
		depthCount++;
	}
	/// <summary>
	/// Returns to level 0 by sending "close" to every level from 1 to depthCount - 1 and hiding
	/// their breadcrumbs. It then asks level 0 to refresh through "setName", and
	/// DontRequireReceiver keeps a missing handler from raising an error. For example, with
	/// depthCount 3, levels 1 and 2 close and depthCount becomes 1.
	/// </summary>
	public void itemButtonClicked1() {
		if(depthCount > 1) {
			int deleteCount = 0;
			for(int i = 1; i < depthCount; i++) {
				if(contentObj[i] != null) {
					contentObj[i].SendMessage("close", SendMessageOptions.DontRequireReceiver);
					itemButtonObj[i].SetActive(false);
					deleteCount++;
				}
			}
			// Only the non-null slots are subtracted, and closed slots keep their references until
			// a later add overwrites them.
			depthCount -= deleteCount;
			contentObj[0].SendMessage("setName", SendMessageOptions.DontRequireReceiver);
		}
	}
	/// <summary>
	/// Same as itemButtonClicked1 but keeps levels 0 and 1; for example, depthCount 4 closes levels
	/// 2 and 3 and leaves 2.
	/// </summary>
	public void itemButtonClicked2() {
		if(depthCount > 2) {
			int deleteCount = 0;
			for(int i = 2; i < depthCount; i++) {
				if(contentObj[i] != null) {
					contentObj[i].SendMessage("close", SendMessageOptions.DontRequireReceiver);
					itemButtonObj[i].SetActive(false);
					deleteCount++;
				}
			}
			depthCount -= deleteCount;
			contentObj[1].SendMessage("setName", SendMessageOptions.DontRequireReceiver);
		}
	}
	/// <summary>
	/// Keeps levels 0 to 2, so only level 3 can be closed, and depthCount 4 becomes 3.
	/// </summary>
	public void itemButtonClicked3() {
		if(depthCount > 3) {
			int deleteCount = 0;
			for(int i = 3; i < depthCount; i++) {
				if(contentObj[i] != null) {
					contentObj[i].SendMessage("close", SendMessageOptions.DontRequireReceiver);
					itemButtonObj[i].SetActive(false);
					deleteCount++;
				}
			}
			depthCount -= deleteCount;
			contentObj[2].SendMessage("setName", SendMessageOptions.DontRequireReceiver);
		}
	}
	/// <summary>
	/// Level 3 is the last slot the arrays hold, so there is no deeper level to close.
	/// </summary>
	public void itemButtonClicked4() {

	}
	/// <summary>
	/// Destroys every stacked panel at once, shrinks the content panel and then hides it through
	/// contentPanelClose. It also slides the main panel to x = 270 and fades the backdrop.
	/// depthCount is reset to 0 so that clicked can open a new stack.
	/// </summary>
	public void depthClose() {
		for(int i = 0; i < depthCount; i++) {
			Destroy(contentObj[i]);
		}
		Hashtable tweenHashTable = new Hashtable();
		tweenHashTable.Add("x", 0.01f);
		tweenHashTable.Add("y", 0.01f);
		tweenHashTable.Add("islocal", true);
		tweenHashTable.Add("time", 0.5f);
		// iTween calls the oncomplete method by name on this object, so contentPanelClose must
		// keep that exact name.
		tweenHashTable.Add("oncompletetarget", gameObject);
		tweenHashTable.Add("oncomplete", "contentPanelClose");
		iTween.ScaleTo(contentPanelTrans.gameObject, tweenHashTable);
		Hashtable tweenHashTable2 = new Hashtable();
		tweenHashTable2.Add("x", 270f);
		tweenHashTable2.Add("islocal", true);
		tweenHashTable2.Add("time", 0.5f);
		iTween.MoveTo(panelButtonTrans.gameObject, tweenHashTable2);
		TweenAlpha.Begin(bgImg.gameObject, 0.5f, 0);
		depthCount = 0;
	}
	/// <summary>
	/// Runs as the tween callback once the shrink finishes, hiding the panel and disabling the
	/// backdrop collider together.
	/// </summary>
	private void contentPanelClose() {
		if(contentPanel.gameObject != null) {
			contentPanel.gameObject.SetActive(false);
			bgBoxCol.enabled = false;
		}
	}
	/// <summary>
	/// Shrinks all three panels to 0.01 over 0.5 s and fades the backdrop. Only the main panel
	/// tween carries the closeEnd callback, which destroys the whole dialog together with any child
	/// detail panels.
	/// </summary>
	public void close() {
		Hashtable tweenHashTable = new Hashtable();
		tweenHashTable.Add("x", 0.01f);
		tweenHashTable.Add("y", 0.01f);
		tweenHashTable.Add("islocal", true);
		tweenHashTable.Add("time", 0.5f);
		tweenHashTable.Add("oncompletetarget", gameObject);
		tweenHashTable.Add("oncomplete", "closeEnd");
		iTween.ScaleTo(panelButtonTrans.gameObject, tweenHashTable);
		Hashtable tweenHashTable2 = new Hashtable();
		tweenHashTable2.Add("x", 0.01f);
		tweenHashTable2.Add("y", 0.01f);
		tweenHashTable2.Add("islocal", true);
		tweenHashTable2.Add("time", 0.5f);
		iTween.ScaleTo(contentPanelTrans.gameObject, tweenHashTable2);
		Hashtable tweenHashTable3 = new Hashtable();
		tweenHashTable3.Add("x", 0.01f);
		tweenHashTable3.Add("y", 0.01f);
		tweenHashTable3.Add("islocal", true);
		tweenHashTable3.Add("time", 0.5f);
		iTween.ScaleTo(equipHeroTrans.gameObject, tweenHashTable3);
		TweenAlpha.Begin(bgImg.gameObject, 0.5f, 0);
	}
	private void closeEnd() {
		Destroy(gameObject);
	}
	/// <summary>
	/// Moves the main panel to z = -50 and keeps its x and y unchanged.
	/// </summary>
	private void lockZfunc() {
		Vector3 tempPos = panelButtonTrans.localPosition;
		tempPos.z = -50;
		panelButtonTrans.localPosition = tempPos;
	}
	/// <summary>
	/// Returns true only when materialItemId1 is not null, not "0" and not empty; for example, "0"
	/// gives false, which sends clicked to the get panel. item must already be set by init.
	/// </summary>
	private bool materialCheck() {
		if(item.materialItemId1 != null) {
			if(item.materialItemId1 != "0") {
				if(item.materialItemId1 != string.Empty) {
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// The press handlers only record state, and Update applies the quantity changes on the
	/// following frames.
	/// </summary>
	private void plusClicked() {
		plusCheck = 1;
	}
	/// <summary>
	/// The value 2 lets Update tell a short tap, which steps once, from the end of a held press,
	/// which only stops.
	/// </summary>
	private void plusRelease() {
		plusCheck = 2;
	}
	private void minusClicked() {
		minusCheck = 1;
	}
	private void minusRelease() {
		minusCheck = 2;
	}
	/// <summary>
	/// In piece mode the only check is that the owned count reaches need_count. In normal mode the
	/// quantity must be positive and the balance of the market's currency must cover price *
	/// sellCount; for example, with price 500, count 3 and gold 1200, the cost of 1500 is too high.
	/// </summary>
	private void sellClicked() {
		if(pieceCheck) {
			if(maxCount < item.need_count) {
				ServerData.showToast(Lang.getString("CL00827", false), false);
				return;
			}
		} else {
			if(sellCount <= 0) {
				ServerData.showToast(Lang.getString("CL00825", false), false);
				return;
			}
			long money = 0;
			string type = blackParent.bm_goldParent.bm_parant.type;
			string errorPhrase = string.Empty;
			// An unrecognized type leaves money at 0 and the error phrase empty.
			switch(type) {
			case "GOLD":
				money = ServerData.gold;
				errorPhrase = Lang.getString("CL00493", false);
				break;
			case "HONOR":
				money = ServerData.hcoin;
				errorPhrase = Lang.getString("CL00999", false);
				break;
			case "ADVENTURE":
				money = ServerData.advcoin;
				errorPhrase = Lang.getString("CL01044", false);
				break;
			case "GUILD":
				money = ServerData.guildcoin;
				errorPhrase = Lang.getString("CL01045", false);
				break;
			}
			// The balance check is skipped during the black market tutorial, so that tutorial's
			// purchase goes ahead even when the player is short of currency.
			if(money < price * sellCount) {
				if(TutorialManager.tutorialmanager != null) {
					if(TutorialManager.tutorialmanager.tutorialType != TutorialManager.TUTORIAL_TYPE.BLACKMARKET) {
						// GOLD, HONOR and GUILD share one message template, while any other type
						// uses a second template; both wrap the currency-specific phrase.
						if(type.Equals("HONOR")||type.Equals("GUILD") || type.Equals("GOLD"))
							errorPhrase = LangFormatString.formatString(Lang.getString("CL00625", false), new string[] { errorPhrase });
						else
							errorPhrase = LangFormatString.formatString(Lang.getString("CL01116", false), new string[] { errorPhrase });
						ServerData.showToast(errorPhrase, false);
						return;
					}
				}
			}
			// The tutorial step advances before the buy request is sent.
			if(TutorialManager.tutorialmanager != null) {
				if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET) {
					ServerData.nextTutorial("BlackMarketItemInfoDialog");
				}
			}
			// The purchase goes to the market owner with the parent button's number, the item id
			// and the chosen quantity, and then the dialog closes itself.
			blackParent.bm_goldParent.bm_parant.requestBuy(blackParent.num, item.itemId, sellCount);
			close();
		}
	}
	/// <summary>
	/// Must run after Awake. The pop-in animation and blackParent are set before the null check, so
	/// a null item still animates but leaves every label, price and count at their defaults.
	/// </summary>
	public void init(BaseItemModel item, int count, BlackMarketItemButton itemParent) {
		panelButtonTrans.localPosition = new Vector3(270, 0, -10);
		Hashtable tweenHashTable = new Hashtable();
		tweenHashTable.Add("x", 0.1f);
		tweenHashTable.Add("y", 0.1f);
		tweenHashTable.Add("time", 0.5f);
		tweenHashTable.Add("islocal", true);
		iTween.ScaleFrom(panelButtonTrans.gameObject, tweenHashTable);
		Hashtable tweenHashTable2 = new Hashtable();
		tweenHashTable2.Add("x", 0.1f);
		tweenHashTable2.Add("y", 0.1f);
		tweenHashTable2.Add("time", 0.5f);
		tweenHashTable2.Add("islocal", true);
		iTween.ScaleFrom(equipHeroTrans.gameObject, tweenHashTable2);
		blackParent = itemParent;
		if(item == null) { return; }
		this.item = item;
		price = blackParent.price;
		itemSprite.atlas = ServerData.changeStringToAtlas(item.itemId);
		itemSprite.spriteName = item.itemId;
		nameLabel.text = item.itemName;
		maxCount = count;
		countLabel.text = LangFormatString.formatString(Lang.getString("CL00623", false), new string[] { maxCount.ToString() });
		// itemCheck decides both the create button caption here and which panel clicked opens
		// later.
		itemCheck = materialCheck();
		if(itemCheck) {
			createButtonLabel.text = Lang.getString("CL00119", false);
		} else {
			createButtonLabel.text = Lang.getString("CL00105", false);
		}
		setStatLabel();
		string type = blackParent.bm_goldParent.bm_parant.type;
		// The GOLD market takes its icon from the parent button's sellType, while the other
		// markets use fixed sprite names; an unknown type leaves the icon unchanged.
		switch(type) {
		case "GOLD":
			priceIconSprite.spriteName = itemParent.sellType;
			break;
		case "ADVENTURE":
			priceIconSprite.spriteName = "ADVEN_COIN";
			break;
		case "HONOR":
			priceIconSprite.spriteName = "HONOR_COIN";
			break;
		case "GUILD":
			priceIconSprite.spriteName = "GUILD_COIN";
			break;
		}
		// itemId must be non-empty, because its first character picks the mode, and an empty id
		// makes the index throw.
		char checkChar = item.itemId.ToCharArray()[0];
		if(checkChar.Equals('L') || checkChar.Equals('C')) {
			if(sellPanelTrans.gameObject != null) {
				sellPanelTrans.gameObject.SetActive(false);
			}
			sellButtonLabel.text = Lang.getString("CL00826", false);
			pieceCheck = true;
		} else {
			sellPanelTrans.gameObject.SetActive(true);
			sellButtonLabel.text = Lang.getString("CL00829", false);
			pieceCheck = false;
		}
		gradeLabel.text = ServerData.getItemGradeName(item.grade);
		if(pieceCheck) {
			itemInfoLabel.text = LangFormatString.formatString(Lang.getString("CL00828", false), new string[] { item.need_count.ToString() });
		} else {
			itemInfoLabel.text = item.iteminfo;
		}
		ServerData.setOutLineCol(teduriSprite, item.grade);
		// The quantity starts at the full count, so the first total shown is price * maxCount.
		sellCount = maxCount;
		goldSet();
		// Both arrays are freshly created and empty at this point, so this call takes the else
		// branch, which centres the main panel and hides the hero panel.
		teamUnitArray = new Newtonsoft.Json.Linq.JArray();
		notTeamUnitArray = new Newtonsoft.Json.Linq.JArray();
		if(teamUnitArray.Count > 0 || notTeamUnitArray.Count > 0) {
			settingHeroEquip();
		} else {
			panelButtonTrans.localPosition = Vector3.zero;
			equipHeroTrans.gameObject.SetActive(false);
		}
		// Opening the dialog advances the tutorial step, and sellClicked advances it again on
		// purchase.
		if(TutorialManager.tutorialmanager != null) {
			if(TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.BLACKMARKET) {
				ServerData.nextTutorial("BlackMarketItemInfoDialog");
			}
		}
	}
	/// <summary>
	/// Clears the grid, then adds one button per array entry. The first argument to init marks team
	/// entries with true, and the "1" and "2" name prefixes tell the two groups apart.
	/// repositionNow asks the grid to lay the buttons out again.
	/// </summary>
	private void settingHeroEquip() {
		ServerData.deleteItem(tmpTeamGridObj);
		UnityEngine.GameObject unitObj = ResourceFactory.Load("prefabs/BlackMarket/BlackUnitItemButton") as UnityEngine.GameObject;
		for(int i = 0; i < teamUnitArray.Count; ++i) {
			UnityEngine.GameObject tmpUnitObj = NGUITools.AddChild(tmpTeamGridObj, unitObj);
			tmpUnitObj.GetComponent<BlackUnitItemButton>().init(teamUnitArray[i], true);
			tmpUnitObj.name = "1BlackUnitItemButton";
		}
		for(int i = 0; i < notTeamUnitArray.Count; ++i) {
			UnityEngine.GameObject tmpUnitObj = NGUITools.AddChild(tmpTeamGridObj, unitObj);
			tmpUnitObj.GetComponent<BlackUnitItemButton>().init(notTeamUnitArray[i], false);
			tmpUnitObj.name = "2BlackUnitItemButton";
		}
		tmpTeamGrid.repositionNow = true;
	}
	/// <summary>
	/// The total is price * sellCount formatted with digit grouping; for example, 1500 × 3 gives
	/// "4,500", or the separator of the current culture.
	/// </summary>
	private void goldSet() {
		sellCountLabel.text = sellCount.ToString();
		long sumPrice = price * sellCount;
		sellLabel.text = string.Format("{0:N0}", sumPrice);
	}
	/// <summary>
	/// Turns the button flags into quantity steps. While a button is held, each time upDeltaTime
	/// runs out the quantity moves by one and the interval shrinks by 0.2 s until it is held at 0.1
	/// s. Plus and minus share the same timer.
	/// </summary>
	private void Update() {
		if(plusCheck == 1) {
			upDeltaTime -= UnityEngine.Time.deltaTime;
			if(upDeltaTime <= 0) {
				// At the maximum the hold ends and the timer resets; the early return also skips
				// the minus handling for this frame.
				if(maxCount <= sellCount) {
					timeDelay = 1.0f;
					upDeltaTime = timeDelay;
					plusCheck = 0;
					return;
				}
				upDeltaTime = timeDelay;
				if(timeDelay > 0.1f) {
					timeDelay -= 0.2f;
				} else {
					timeDelay = 0.1f;
				}
				sellCount += 1;
				goldSet();
			}
		} else if(plusCheck == 2) {
			// A timeDelay still at exactly 1.0 means no repeat step ran during the hold, because
			// the first step lowers it. The release therefore counts as a tap and steps once,
			// unless the quantity is already at its limit.
			if(timeDelay == 1.0f) {
				if(maxCount <= sellCount) {
					timeDelay = 1.0f;
					upDeltaTime = timeDelay;
					plusCheck = 0;
					return;
				}
				sellCount += 1;
				goldSet();
			}
			timeDelay = 1.0f;
			upDeltaTime = timeDelay;
			plusCheck = 0;
		}

		if(minusCheck == 1) {
			upDeltaTime -= UnityEngine.Time.deltaTime;
			if(upDeltaTime <= 0) {
				// The lower bound is 1, so these controls never take the quantity to zero.
				if(1 >= sellCount) {
					timeDelay = 1.0f;
					upDeltaTime = timeDelay;
					minusCheck = 0;
					return;
				}
				upDeltaTime = timeDelay;
				if(timeDelay > 0.1f) {
					timeDelay -= 0.2f;
				} else {
					timeDelay = 0.1f;
				}
				sellCount -= 1;
				goldSet();
			}
		} else if(minusCheck == 2) {
			if(timeDelay == 1.0f) {
				if(1 >= sellCount) {
					timeDelay = 1.0f;
					upDeltaTime = timeDelay;
					minusCheck = 0;
					return;
				}
				sellCount -= 1;
				goldSet();
			}
			timeDelay = 1.0f;
			upDeltaTime = timeDelay;
			minusCheck = 0;
		}
	}
	/// <summary>
	/// Builds two newline-separated columns in a fixed order, adding one row for each stat above
	/// zero; stats at zero or below are left out. Because names and values are appended together,
	/// each line of statNameLabel matches the same line of statValueLabel, and a "%" is added when
	/// statePercent says the stat is a percentage.
	/// </summary>
	private void setStatLabel() {
		StringBuilder statNameStringBuilder = new StringBuilder();
		StringBuilder statValueStringBuilder = new StringBuilder();
		if(item.baseMaxHp > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("hp"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("hp", item.baseMaxHp));
			if(ServerData.statePercent("hp")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.baseAtk > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("atk"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("atk", item.baseAtk));
			if(ServerData.statePercent("atk")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.basePDef > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("p_def"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("p_def", item.basePDef));
			if(ServerData.statePercent("p_def")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.baseMDef > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("m_def"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("m_def", item.baseMDef));
			if(ServerData.statePercent("m_def")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		// maxMana is looked up with the "ragegain" key and manaGen below with "rage_gen", so the
		// key strings here decide the label text and value formatting.
		if(item.maxMana > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("ragegain"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("ragegain", item.maxMana));
			if(ServerData.statePercent("ragegain")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.criRate > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("cri"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("cri", item.criRate));
			if(ServerData.statePercent("cri")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.criDamRate > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("cri_dam"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("cri_dam", item.criDamRate));
			if(ServerData.statePercent("cri_dam")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.hitRate > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("hit"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("hit", item.hitRate));
			if(ServerData.statePercent("hit")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.evadeRate > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("evade"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("evade", item.evadeRate));
			if(ServerData.statePercent("evade")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.ignoreRate > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("ignore_rate"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("ignore_rate", item.ignoreRate));
			if(ServerData.statePercent("ignore_rate")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.weakRate > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("weak"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("weak", item.weakRate));
			if(ServerData.statePercent("weak")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.dotRegist > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("dot_reg"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("dot_reg", item.dotRegist));
			if(ServerData.statePercent("dot_reg")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.stunRegist > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("stun_reg"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("stun_reg", item.stunRegist));
			if(ServerData.statePercent("stun_reg")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.debufRegist > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("debuf_reg"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("debuf_reg", item.debufRegist));
			if(ServerData.statePercent("debuf_reg")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.registIgnore > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("reg_ignore"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("reg_ignore", item.registIgnore));
			if(ServerData.statePercent("reg_ignore")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.pierceRegist > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("pierce_reg"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("pierce_reg", item.pierceRegist));
			if(ServerData.statePercent("pierce_reg")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.atkSpeed > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("atk_speed"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("atk_speed", item.atkSpeed));
			if(ServerData.statePercent("atk_speed")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.maxAtk > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("max_atk"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("max_atk", item.maxAtk));
			if(ServerData.statePercent("max_atk")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.minAtk > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("min_atk"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("min_atk", item.minAtk));
			if(ServerData.statePercent("min_atk")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.vamp > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("vamp"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("vamp", item.vamp));
			if(ServerData.statePercent("vamp")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.hpGen > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("hp_gen"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("hp_gen", item.hpGen));
			if(ServerData.statePercent("hp_gen")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.manaGen > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("rage_gen"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("rage_gen", item.manaGen));
			if(ServerData.statePercent("rage_gen")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		if(item.cancelRegist > 0) {
			statNameStringBuilder.Append(ServerData.changeStateName("cancel_reg"));
			statNameStringBuilder.Append("\n");
			statValueStringBuilder.Append(ServerData.changeStateValue("cancel_reg", item.cancelRegist));
			if(ServerData.statePercent("cancel_reg")) { statValueStringBuilder.Append("%"); }
			statValueStringBuilder.Append("\n");
		}
		statNameLabel.text = statNameStringBuilder.ToString();
		statValueLabel.text = statValueStringBuilder.ToString();
		// The two builders always grow together, so both are empty only when no stat is positive,
		// and then the empty-state label shows instead.
		if(statNameStringBuilder.Length < 1 && statValueStringBuilder.Length < 1) {
			emptyLabel.gameObject.SetActive(true);
		} else {
			emptyLabel.gameObject.SetActive(false);
		}
		descLabel.text = item.iteminfo;
	}
}
