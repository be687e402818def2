using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// Info panel of one accessory (equipItemInfoDialog): picture, grade, name, level gauge, stat rows
/// and the action buttons (equip or take off, level up, evolve, trade, grind, lock). The actions are
/// sent to accessory.jsp from here; the side dialogs they open (EquipItemUpDialog, the grind
/// dialogs) call back into this panel. Subclasses fill the stat rows their own way
/// (initInfoFromModel) and find extra children (onAwake). This class serves the equipment screen
/// (parent: equipItemBaseDialog); InvenAcceInfoDialog serves the hero and bag screens.
/// </summary>
public class EquipItemInfoDialog : MonoBehaviour
{
	public equipItemBaseDialog parent;
	public InvenAccessoryModel model;
	/// <summary>Set by the enhancement dialog before it asks for an upgrade: the reply reloads its list.</summary>
	public bool needLoading;
	/// <summary>True while a grind dialog opened from this panel is up.</summary>
	public bool isGrind;

	protected UnitAcceTableModel dataTableModel;
	protected UnitCommonModel unitCommonModel;
	/// <summary>The right-hand copy: on the equipment screen the bag's item (its actions open on the
	/// right); on the hero screens the copy of what the hero wears, with no action buttons.</summary>
	protected bool isHeroRightInfo;
	protected bool isSpecial;
	protected int labelCount;
	protected int addExp;

	protected Transform labelPanelTrans;
	protected List<UILabel> stateLabelList = new List<UILabel>();
	protected List<UILabel> stateValueLabelList = new List<UILabel>();
	protected List<UnitDialog.upLabelStr> tmpUpLabelList = new List<UnitDialog.upLabelStr>();

	protected UISprite itemSprite;
	protected UISprite starSprite;
	protected UISprite teduriSprite;
	protected UISprite levelUpGageSprite;
	protected UILabel levelUpGageLabel;
	protected UILabel titleLabel;
	protected UILabel gradeLabel;
	protected UILabel nameLabel;
	protected UILabel levelLabel;
	protected UILabel sellGoldLabel;
	protected UILabel equipButtonLabel;

	protected GameObject equipButtonObj;
	protected GameObject levelupButtonObj;
	protected GameObject tradeButtonObj;
	protected GameObject evolveButtonObj;
	protected GameObject grindButtonObj;
	protected GameObject closeButtonObj;
	protected GameObject lockSpriteObj;

	/// <summary>True while an enhancement or grind dialog works on this item.</summary>
	protected bool isAccUp;
	private JArray pendingStuffList;
	private string grindPreviousName;
	private float grindPreviousValue;
	private GameObject grindFixObj;

	void Awake()
	{
		Transform spritePanel = transform.FindChild("SpritePanel");
		itemSprite = spritePanel.FindChild("ItemSprite").GetComponent<UISprite>();
		starSprite = spritePanel.FindChild("StarSprite").GetComponent<UISprite>();
		teduriSprite = spritePanel.FindChild("Teduri").GetComponent<UISprite>();
		lockSpriteObj = spritePanel.FindChild("LockSprite").gameObject;

		labelPanelTrans = transform.FindChild("LabelPanel");
		titleLabel = labelPanelTrans.FindChild("TitleLabel").GetComponent<UILabel>();
		gradeLabel = labelPanelTrans.FindChild("GradeLabel").GetComponent<UILabel>();
		nameLabel = labelPanelTrans.FindChild("NameLabel").GetComponent<UILabel>();
		levelLabel = labelPanelTrans.FindChild("LevelLabel").GetComponent<UILabel>();
		sellGoldLabel = labelPanelTrans.FindChild("SellGoldLabel").GetComponent<UILabel>();
		Transform stateTrans = labelPanelTrans.FindChild("State");
		for(int i = 1; i <= 5; i++) {
			stateLabelList.Add(stateTrans.FindChild("State" + i).GetComponent<UILabel>());
			stateValueLabelList.Add(stateTrans.FindChild("State" + i + "Value").GetComponent<UILabel>());
		}

		Transform gage = transform.FindChild("LevelUpGage");
		levelUpGageSprite = gage.FindChild("GageSprite").GetComponent<UISprite>();
		levelUpGageLabel = gage.FindChild("GageLabel").GetComponent<UILabel>();

		Transform buttonPanel = transform.FindChild("ButtonPanel");
		equipButtonObj = buttonPanel.FindChild("EquipButton").gameObject;
		equipButtonLabel = equipButtonObj.transform.FindChild("Label").GetComponent<UILabel>();
		levelupButtonObj = buttonPanel.FindChild("LevelUpButton").gameObject;
		tradeButtonObj = buttonPanel.FindChild("TradeButton").gameObject;
		evolveButtonObj = buttonPanel.FindChild("EvolveButton").gameObject;
		grindButtonObj = buttonPanel.FindChild("GrindButton").gameObject;
		closeButtonObj = transform.FindChild("CloseButton").gameObject;

		onAwake();
	}

	protected virtual void onAwake()
	{
	}

	public void init(InvenAccessoryModel model, UnitAcceTableModel dataTableModel, bool isHeroRightInfo, equipItemBaseDialog parent)
	{
		this.parent = parent;
		this.unitCommonModel = parent != null && parent.parent != null ? parent.parent.nowSelectHeroModel : null;
		setModel(model, dataTableModel, isHeroRightInfo);
	}

	protected void setModel(InvenAccessoryModel model, UnitAcceTableModel dataTableModel, bool isHeroRightInfo)
	{
		this.model = model;
		this.dataTableModel = dataTableModel;
		this.isHeroRightInfo = isHeroRightInfo;
		refreshInfo();
	}

	/// <summary>
	/// Redraws everything from model; the stat rows are filled again from the first.
	/// </summary>
	protected void refreshInfo()
	{
		isSpecial = !string.IsNullOrEmpty(model.s_option_id);
		tmpUpLabelList = new List<UnitDialog.upLabelStr>();
		initInfoFromModel();
	}

	/// <summary>
	/// The hero panel of the equipment screen opened (false) or closed (true): the hero the item
	/// would go to changes, and so does the equip button.
	/// </summary>
	public void changeUnitLoad(bool isUnitListShown)
	{
		unitCommonModel = parent != null && parent.parent != null ? parent.parent.nowSelectHeroModel : null;
		if(model == null) {
			return;
		}
		refreshInfo();
		if(isUnitListShown) {
			equipButtonObj.SetActive(false);
		}
	}

	protected void unlockCheck()
	{
		lockSpriteObj.SetActive(model.itemLock);
	}

	/// <summary>
	/// Only the hero screens' right-hand copy (no equipment screen behind it) has no actions.
	/// </summary>
	protected bool noActions()
	{
		return isHeroRightInfo && parent == null;
	}

	/// <summary>
	/// Action buttons by level and grade: below max level, level up; at max level, evolve and trade
	/// below max grade, grinding at max grade.
	/// </summary>
	protected void buttonSet()
	{
		bool maxLevel = model.level >= ServerData.ACCESSORYMAXLEVEL;
		bool maxGrade = model.grade >= ServerData.ACCESSORYMAXGRADE;
		levelupButtonObj.SetActive(!noActions() && !maxLevel);
		evolveButtonObj.SetActive(!noActions() && maxLevel && !maxGrade);
		tradeButtonObj.SetActive(!noActions() && maxLevel && !maxGrade);
		grindButtonObj.SetActive(!noActions() && maxLevel && maxGrade);
	}

	/// <summary>
	/// The plain panel: rows for the three options (with the level bonus), the random options, the
	/// special option and the unique option.
	/// </summary>
	protected virtual void initInfoFromModel()
	{
		labelCount = 0;
		itemSprite.atlas = ServerData.changeStringToAtlas(model.itemid);
		itemSprite.spriteName = model.itemid + model.grade;
		starSprite.spriteName = "Star" + model.grade;
		teduriSprite.spriteName = ServerData.getItemGradeFrame(model.itemid);
		unlockCheck();
		addExp = 0;

		model.isEquip = unitCommonModel != null && unitCommonModel.serverId == model.equip_id;
		equipButtonLabel.text = Lang.getString(model.isEquip ? "CL00107" : "CL00100");
		titleLabel.text = Lang.getString(model.isEquip ? "CL01263" : "CL01264");
		buttonSet();
		equipButtonObj.SetActive(!noActions() && unitCommonModel != null
			&& (model.isEquip || model.type != 4 || model.weaponType == unitCommonModel.weaponType));

		resetLevelUpGage();
		gradeLabel.text = ServerData.getItemGradeName(model.itemid);
		nameLabel.text = model.acceName;
		levelLabel.text = model.level > 0 ? "+" + model.level : string.Empty;
		sellGoldLabel.text = string.Format("{0:n0}", model.price);

		bool upgraded = model.level > 0;
		addStatRow(model.option_id1, model.option1_value, upgraded ? model.option1_inc_value : 0f, string.Empty);
		addStatRow(model.option_id2, model.option2_value, upgraded ? model.option2_inc_value : 0f, string.Empty);
		addStatRow(model.option_id3, model.option3_value, upgraded ? model.option3_inc_value : 0f, string.Empty);
		addStatRow(model.random_option1, model.random_option1_value, 0f, "[A1DB00]");
		addStatRow(model.random_option2, model.random_option2_value, 0f, "[A1DB00]");
		if(isSpecial) {
			addStatRow(model.s_option_id, model.s_option_value, 0f, "[FFF700FF]");
		}
		if(model.unique_option_enable == 1) {
			addStatRow(model.unique_option_id, model.unique_option_value, 0f, "[FF0000]");
		}
		for(int i = labelCount; i < stateLabelList.Count; i++) {
			stateLabelList[i].text = string.Empty;
			stateValueLabelList[i].text = string.Empty;
		}
	}

	/// <summary>
	/// One stat row, e.g. "ATK" and "120[cffe14]+30"; a percent stat shows one decimal and "%". The
	/// total goes to tmpUpLabelList. No id, or no row left, adds nothing.
	/// </summary>
	private void addStatRow(string optionId, float baseValue, float incValue, string colorCode)
	{
		if(string.IsNullOrEmpty(optionId) || labelCount >= stateLabelList.Count) {
			return;
		}
		bool isPer = ServerData.statePercent(optionId);
		float value = ServerData.changeStateValue(optionId, isPer ? baseValue : (int)baseValue);
		float inc = incValue != 0f ? ServerData.changeStateValue(optionId, incValue) : 0f;
		StringBuilder sb = new StringBuilder();
		sb.Append(isPer ? string.Format("{0:F1}", value) : value.ToString());
		if(inc != 0f) {
			sb.Append("[cffe14]+");
			sb.Append(isPer ? string.Format("{0:F1}", inc) : inc.ToString());
		}
		if(isPer) {
			sb.Append("%");
		}
		stateLabelList[labelCount].text = colorCode + ServerData.changeStateName(optionId);
		stateValueLabelList[labelCount].text = sb.ToString();

		UnitDialog.upLabelStr upLabel = new UnitDialog.upLabelStr();
		upLabel.statName = ServerData.changeStateName(optionId);
		upLabel.value = float.Parse(string.Format("{0:F1}", value + inc));
		upLabel.perCheck = isPer;
		tmpUpLabelList.Add(upLabel);
		labelCount++;
	}

	#region level gauge
	private int currentMaxExp()
	{
		return dataTableModel.getMaxExp(model.type, model.grade, model.level);
	}

	/// <summary>
	/// Exp the chosen materials would add; the gauge shows where the item would land, e.g. 30 of
	/// 120 plus 30 shows "50%".
	/// </summary>
	public void setAddExp(int exp)
	{
		addExp += exp;
		drawGage();
	}

	public void setMinusExp(int exp)
	{
		addExp -= exp;
		if(addExp < 0) {
			addExp = 0;
		}
		drawGage();
	}

	public void resetLevelUpGage()
	{
		addExp = 0;
		drawGage();
	}

	private void drawGage()
	{
		if(model.level >= ServerData.ACCESSORYMAXLEVEL || dataTableModel == null) {
			levelUpGageLabel.text = "MAX";
			levelUpGageSprite.fillAmount = 1f;
			return;
		}
		int maxExp = currentMaxExp();
		float per = maxExp > 0 ? (model.exp + addExp) / (float)maxExp : 0f;
		levelUpGageLabel.text = Mathf.Round(per * 100f) + "%";
		levelUpGageSprite.fillAmount = Mathf.Min(per, 1f);
	}
	#endregion

	#region buttons
	public void setAccUp(bool isAccUp)
	{
		this.isAccUp = isAccUp;
		closeButtonObj.SetActive(!isAccUp);
	}

	[Beebyte.Obfuscator.SkipRename]
	void levelUpClicked()
	{
		if(!isAccUp) {
			openUpDialog(0);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void evolveClicked()
	{
		if(!isAccUp) {
			openUpDialog(1);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void tradeClicked()
	{
		if(!isAccUp) {
			openUpDialog(2);
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void grindClicked()
	{
		if(!isAccUp && !isGrind) {
			isGrind = true;
			openGrindDialog();
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	void equipClicked()
	{
		if(unitCommonModel == null) {
			return;
		}
		Hashtable extra = new Hashtable();
		extra.Add("serverid", model.serverid);
		extra.Add("unitserverid", unitCommonModel.serverId);
		request(model.isEquip ? "release" : "equip", extra);
	}

	[Beebyte.Obfuscator.SkipRename]
	void lockClicked()
	{
		Hashtable extra = new Hashtable();
		extra.Add("serverid", model.serverid);
		extra.Add("lock", model.itemLock ? 0 : 1);
		request("lock", extra);
	}

	[Beebyte.Obfuscator.SkipRename]
	public virtual void close()
	{
		if(isAccUp) {
			return;
		}
		if(parent != null) {
			parent.close();
		} else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Opens the side dialog of the equipment screen: 0 level up, 1 evolve, 2 trade.
	/// </summary>
	protected virtual void openUpDialog(int kind)
	{
		if(parent == null) {
			return;
		}
		parent.requestAcceUp((EquipItemUpDialog.ACC_UP_TYPE)kind, dataTableModel, isHeroRightInfo);
	}

	protected virtual void openGrindDialog()
	{
		if(parent != null) {
			parent.requestGrind(model, isHeroRightInfo);
		}
	}

	protected virtual GameObject upDialogObject()
	{
		EquipItemUpDialog upDlg = parent != null ? parent.GetComponentInChildren<EquipItemUpDialog>() : null;
		return upDlg != null ? upDlg.gameObject : null;
	}

	/// <summary>
	/// The grind result dialog, filled with the rolled options and the option they replace.
	/// </summary>
	protected virtual void initGrindFixDialog(GameObject obj, JToken reply, string previousName, float previousValue)
	{
		obj.GetComponent<InvenGrindOptionFixDialog>().init_equip(this, reply, previousName, previousValue);
	}

	/// <summary>
	/// The grind dialog is done: the equipment screen closes it.
	/// </summary>
	protected virtual void closeGrindDialog()
	{
		isGrind = false;
		if(parent != null) {
			parent.setEquipCloseGrindDlg();
		}
	}

	/// <summary>
	/// After equipping or taking off: the detail panel redraws its own hero, and the bag changed.
	/// </summary>
	protected virtual void equipChanged()
	{
		if(parent != null && parent.parent != null && unitCommonModel != null) {
			parent.setHeroPanel(unitCommonModel);
		}
		bagChanged();
	}

	/// <summary>
	/// The bag's items changed: the detail panel counts its slots again and the equipment screen
	/// loads its bag again.
	/// </summary>
	protected void bagChanged()
	{
		if(parent != null && parent.parent != null) {
			parent.setSlotLabel();
			parent.parent.requestAcceLoad();
		}
	}

	/// <summary>
	/// The enhancement dialog closed: the equipment screen folds it away and this panel returns.
	/// </summary>
	public virtual void upgradeDlgCloseCallback(bool noRefresh = false)
	{
		isAccUp = false;
		closeButtonObj.SetActive(true);
		resetLevelUpGage();
		if(parent != null) {
			parent.setEquipcloseRightAccUpDlg();
			iTween.MoveTo(gameObject, iTween.Hash("x", isHeroRightInfo ? 300 : -300, "time", 0.5f, "islocal", true));
		}
	}
	#endregion

	#region requests
	protected void request(string command, Hashtable extra)
	{
		ServerData.request(this, HttpUrlFactory.ACCESSORY, command, extra);
	}

	/// <summary>
	/// Feeds the material accessories (server ids) and stoneCount upgrade stones to this item.
	/// </summary>
	public void requestAcceUpgrade(JArray stuffList, int stoneCount)
	{
		pendingStuffList = stuffList;
		Hashtable extra = new Hashtable();
		extra.Add("serverid", model.serverid);
		extra.Add("stuffList", stuffList.ToString(Formatting.None));
		extra.Add("stonecount", stoneCount);
		request("upgrade", extra);
	}

	public void requestAccEvolve(long stuffServerId)
	{
		requestWithStuff("evolve", stuffServerId);
	}

	public void requestUseGemEvolve(string gemItemId)
	{
		pendingStuffList = null;
		Hashtable extra = new Hashtable();
		extra.Add("serverid", model.serverid);
		extra.Add("itemid", gemItemId);
		request("gemevolve", extra);
	}

	public void requestAccTrade(long stuffServerId)
	{
		requestWithStuff("trade", stuffServerId);
	}

	/// <summary>
	/// Evolves or trades this item, eating the accessory stuffServerId.
	/// </summary>
	private void requestWithStuff(string command, long stuffServerId)
	{
		pendingStuffList = new JArray(stuffServerId);
		Hashtable extra = new Hashtable();
		extra.Add("serverid", model.serverid);
		extra.Add("stuffid", stuffServerId);
		request(command, extra);
	}

	/// <summary>
	/// Rolls the option optionName (worth optionValue now) again with the grind item, paid in ruby
	/// when useCash.
	/// </summary>
	public void requestAcceGrind(string optionName, float optionValue, bool useCash, string grindItemId)
	{
		grindPreviousName = optionName;
		grindPreviousValue = optionValue;
		Hashtable extra = new Hashtable();
		extra.Add("serverid", model.serverid);
		extra.Add("option", optionName);
		extra.Add("usecash", useCash ? 1 : 0);
		extra.Add("itemid", grindItemId);
		request("grind", extra);
	}

	public void grindChangeClickCallback(string optionName)
	{
		Hashtable extra = new Hashtable();
		extra.Add("serverid", model.serverid);
		extra.Add("option", optionName);
		extra.Add("change", 1);
		request("grindconfirm", extra);
	}

	public void grindNotChnageClickCallback()
	{
		Hashtable extra = new Hashtable();
		extra.Add("serverid", model.serverid);
		extra.Add("change", 0);
		request("grindconfirm", extra);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		JToken reply = JsonConvert.DeserializeObject<JToken>(text);
		string command = reply.Value<string>("command");
		if(command == "notice" || reply.Value<string>("result") == "fail") {
			ServerData.showToast(reply.Value<string>("msg"), false);
			GameObject up = upDialogObject();
			if(up != null) {
				up.SendMessage("releaseButtonLock", SendMessageOptions.DontRequireReceiver);
			}
			return;
		}
		ServerData.readBalances(reply);
		switch(command) {
		case "upgrade":
			takeAccessory(reply);
			dropStuff();
			GameObject upObj = upDialogObject();
			if(upObj != null) {
				upObj.SendMessage("upgradeTweenStart", itemSprite.transform.position, SendMessageOptions.DontRequireReceiver);
			} else {
				upgradeTweenCompleteCallback();
			}
			break;
		case "evolve":
		case "gemevolve":
		case "trade":
			takeAccessory(reply);
			dropStuff();
			GameObject resultObj = NGUITools.AddChild(ServerData.popUpPanel, ResourceFactory.Load("prefabs/InvenItem/InvenAcceComposeResult") as GameObject);
			resultObj.GetComponent<InvenAcceComposeResultManager>().init(model, null, this);
			break;
		case "grind":
			grindFixObj = NGUITools.AddChild(ServerData.popUpPanel, ResourceFactory.Load("prefabs/InvenItem/grindOptionFixDialog") as GameObject);
			initGrindFixDialog(grindFixObj, reply, grindPreviousName, grindPreviousValue);
			break;
		case "grindconfirm":
			takeAccessory(reply);
			if(grindFixObj != null) {
				Destroy(grindFixObj);
				grindFixObj = null;
			}
			setAccUp(false);
			closeGrindDialog();
			refreshInfo();
			break;
		case "equip":
		case "release":
			takeAccessory(reply);
			if(unitCommonModel != null && reply.Value<JToken>("unit") != null) {
				unitCommonModel.setUnitInfo(reply.Value<JToken>("unit"));
			}
			refreshInfo();
			equipChanged();
			break;
		case "lock":
			takeAccessory(reply);
			unlockCheck();
			break;
		}
	}

	/// <summary>
	/// The reply's "accessory" is the item as it is now; it replaces model here and in the bag.
	/// </summary>
	private void takeAccessory(JToken reply)
	{
		JToken acce = reply.Value<JToken>("accessory");
		if(acce == null) {
			return;
		}
		model = new InvenAccessoryModel(acce);
		ServerData.myInvenAcceHash[model.serverid] = model;
	}

	/// <summary>
	/// Materials used up by the last upgrade, evolve or trade leave the bag.
	/// </summary>
	private void dropStuff()
	{
		if(pendingStuffList == null) {
			return;
		}
		foreach(JToken id in pendingStuffList) {
			ServerData.myInvenAcceHash.Remove(id.Value<long>());
		}
		pendingStuffList = null;
	}
	#endregion

	#region callbacks of the side dialogs
	/// <summary>
	/// The materials have flown into the item: the panel shows its new level and stats, and the bag
	/// loads without them.
	/// </summary>
	public void upgradeTweenCompleteCallback()
	{
		refreshInfo();
		needLoading = false;
		bagChanged();
	}

	/// <summary>
	/// The evolve or trade result closed: the panel shows the new item, the bag loads without the
	/// material and the side dialog goes.
	/// </summary>
	public void resetItemList()
	{
		refreshInfo();
		bagChanged();
		GameObject up = upDialogObject();
		if(up != null) {
			up.SendMessage("closeFromParent", SendMessageOptions.DontRequireReceiver);
		}
	}
	#endregion
}
