/*
 * Drives the equipment panel of a unit dialog. Awake caches child panels and labels by name, and
 * init, which depends on those caches, stores the unit model and dialog, adds a basic info panel,
 * fills the four option rows and plays any queued stat-up labels. Level-up requests arrive through
 * selectLevelUp, which picks the stat-up model for the chosen slot and posts an itemLevelUp
 * command to the server when that model allows it. refreshStat rebuilds the unit's stats and hands
 * them back to the dialog. currentEquipNum is shared state read by both levelup and the label
 * punch animation.
 */
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

[Beebyte.Obfuscator.Skip]
public class UnitEquipItemManager : MonoBehaviour {

	private UnitCommonModel common;
	private UnitDialog unitDialog;
	
	private Transform labelPanel;
	private Transform addPanel;
	private Transform itemPanel;
	private Transform selectEquipItem;
	private Transform levelUpPanel;
	
	private UILabel optionTitleLabel1;
	private UILabel optionTitleLabel2;
	private UILabel optionTitleLabel3;
	private UILabel optionTitleLabel4;
	
	private UILabel optionLabel1;
	private UILabel optionLabel2;
	private UILabel optionLabel3;
	private UILabel optionLabel4;
	
	private UILabel optionplusLabel1;
	private UILabel optionplusLabel2;
	private UILabel optionplusLabel3;
	private UILabel optionplusLabel4;
	
	private GameObject effectObj1;
	private GameObject effectObj2;
	private GameObject effectObj3;
	private GameObject effectObj4;

	private UnitEquipmentItem weapon;
	private UnitEquipmentItem armor;
	private UnitEquipmentItem glove;
	private UnitEquipmentItem pants;
	
	/// <summary>
	/// Slot last chosen through selectLevelUp, 0 until then; levelup maps 1, 2, 3 and 5 to the
	/// attack, defence, magic defence and HP stat-up models.
	/// </summary>
	private int currentEquipNum = 0;
	/// <summary>
	/// Model picked by levelup for the current slot; it keeps its value between calls.
	/// </summary>
	private UnitStatUpModel equipModel = null;
	
	public UnitCommonModel getUnitCommonModel() {
		return common;
	}
	
	public int getCurrentEquipNum() {
		return currentEquipNum;
	}
	
	/// <summary>
	/// Children are found by exact name, so a renamed object makes FindChild return null and the
	/// chained call after it throws.
	/// </summary>
	void Awake() {
		labelPanel = this.transform.FindChild("labelPanel");
		addPanel = this.transform.FindChild("addPanel");
		itemPanel = this.transform.FindChild("itemPanel");
		selectEquipItem = this.transform.FindChild("selectEquipItem");
		levelUpPanel = this.transform.FindChild("levelUpPanel");
		
		effectObj1 = itemPanel.FindChild("effectObj1").gameObject;
		effectObj2 = itemPanel.FindChild("effectObj2").gameObject;
		effectObj3 = itemPanel.FindChild("effectObj3").gameObject;
		effectObj4 = itemPanel.FindChild("effectObj4").gameObject;
		
		optionTitleLabel1 = labelPanel.FindChild ("optionTitleLabel1").GetComponent<UILabel>();
		optionTitleLabel2 = labelPanel.FindChild ("optionTitleLabel2").GetComponent<UILabel>();
		optionTitleLabel3 = labelPanel.FindChild ("optionTitleLabel3").GetComponent<UILabel>();
		optionTitleLabel4 = labelPanel.FindChild ("optionTitleLabel4").GetComponent<UILabel>();
		
		optionLabel1 = labelPanel.FindChild ("optionLabel1").GetComponent<UILabel> ();
		optionLabel2 = labelPanel.FindChild ("optionLabel2").GetComponent<UILabel> ();
		optionLabel3 = labelPanel.FindChild ("optionLabel3").GetComponent<UILabel> ();
		optionLabel4 = labelPanel.FindChild ("optionLabel4").GetComponent<UILabel>();
		
		optionplusLabel1 = labelPanel.FindChild ("optionplusLabel1").GetComponent<UILabel> ();
		optionplusLabel2 = labelPanel.FindChild ("optionplusLabel2").GetComponent<UILabel> ();
		optionplusLabel3 = labelPanel.FindChild ("optionplusLabel3").GetComponent<UILabel> ();
		optionplusLabel4 = labelPanel.FindChild ("optionplusLabel4").GetComponent<UILabel>();
	}
	
	private void help() {
		NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/HelpDialog/equipItemHelpDialog") as GameObject);
	}
	
	public void init(UnitCommonModel common, UnitDialog unitDialog) {
		this.common = common;
		this.unitDialog = unitDialog;

		// A new basic info panel is added under addPanel on every init call.
		NGUITools.AddChild(addPanel.gameObject, ResourceFactory.Load("prefabs/UnitDialog/basicInfoPanel") as GameObject).GetComponent<BasicInfoPanel>().init(common, unitDialog.atkManager, false);
		setInfo();
		// The count is read once here, and the coroutine shows exactly that many queued labels.
		int count = unitDialog.upLabelList.Count;
		if(count > 0) {
			unitDialog.boxObj.SetActive(true);
			StartCoroutine(upLabelSetting(count));
		}

		EVNEREN.ServerData.nextTutorial(gameObject.name);
		unitDialog.boxObj.SetActive(false);
	}

	/// <summary>
	/// Spawns one StatUpLabel per queued entry, 0.3 s apart, so three entries take about 0.9 s to
	/// appear.
	/// </summary>
	IEnumerator upLabelSetting(int count) {
		GameObject resourceItem = ResourceFactory.Load("prefabs/UnitDialog/StatUpLabel") as GameObject;
		GameObject parentObj = unitDialog.animPanel.gameObject;
		GameObject childObj = null;
		for(int i = 0; i < count; i ++) {
			childObj = NGUITools.AddChild(parentObj, resourceItem);
			childObj.GetComponent<StatUpLabel>().init(unitDialog.upLabelList[i].statName, unitDialog.upLabelList[i].value, unitDialog.upLabelList[i].perCheck, Vector2.zero);
			yield return new WaitForSeconds(0.3f);
		}
		// The queue is replaced only after every label has been spawned, so the same entries are
		// not shown again on a later init.
		unitDialog.upLabelList = new List<UnitDialog.upLabelStr>();
	}
	
	private void sell() {
		GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/ConfirmDialog/unitSellPopup") as GameObject);
		
		// The sell price comes from sellGoldTable indexed by grade minus one, so grade 1 uses
		// entry 0 and grade must be at least 1.
		obj.GetComponent<UnitSellConfirmManager>().init(common, unitDialog, unitDialog.invenParent.sellGoldTable[(int) (common.grade - 1)]);
	}
	
	public void goldClicked() {
		// The unit dialog is recorded as the previous UI and hidden before the gold UI opens;
		// goldPurchase does the same call without hiding it.
		EVNEREN.ServerData.addBeforeUiObject(unitDialog.gameObject);
		unitDialog.gameObject.SetActive(false);
		EVNEREN.ServerData.townmanager.info.goldClicked(gameObject);
	}
	
	public void refreshStat() {
		// Key is the string concatenation of unitId and grade, used both for the base-stat lookup
		// and for the AttackModelManager.
		string gradeid = common.unitId+common.grade;
		UnitBaseStatModel baseStatModel = (UnitBaseStatModel)EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[gradeid];
		AttackModelManager atkManager = new AttackModelManager(gradeid, null);
		// Equipment stats are set on the model before the full stat calculation, and the result is
		// then pushed to the dialog.
		common.equipItemStatSet();
		common.calculateUnitStat(baseStatModel, atkManager, false);
		unitDialog.refreshStat(common);
	}
	
	/// <summary>
	/// Fills the four rows from the attack, defence, magic defence and HP stat-up models in that
	/// order. A row shows the converted option name and its value rounded to a whole number (12.6
	/// becomes "13") only when option1 is non-null and non-empty; otherwise both labels are
	/// cleared.
	/// </summary>
	private void setInfo() {
		
		if(common.statupAtkModel.option1 != null && common.statupAtkModel.option1.Length > 0) {
			optionTitleLabel1.text = EVNEREN.ServerData.changeStateName(common.statupAtkModel.option1);
			optionplusLabel1.text = Mathf.Round(common.statupAtkModel.getOptionValue1()).ToString ();
		} else {
			optionTitleLabel1.text = string.Empty;
			optionplusLabel1.text = string.Empty;
		}
		
		if(common.statupDefModel.option1 != null && common.statupDefModel.option1.Length > 0) {
			optionTitleLabel2.text = EVNEREN.ServerData.changeStateName(common.statupDefModel.option1);
			optionplusLabel2.text = Mathf.Round(common.statupDefModel.getOptionValue1()).ToString ();
		} else {
			optionTitleLabel2.text = string.Empty;
			optionplusLabel2.text = string.Empty;
		}
		
		if(common.statupMdefModel.option1 != null && common.statupMdefModel.option1.Length > 0) {
			optionTitleLabel3.text = EVNEREN.ServerData.changeStateName(common.statupMdefModel.option1);
			optionplusLabel3.text = Mathf.Round(common.statupMdefModel.getOptionValue1()).ToString ();
		} else {
			optionTitleLabel3.text = string.Empty;
			optionplusLabel3.text = string.Empty;
		}
		
		if(common.statupHpModel.option1 != null && common.statupHpModel.option1.Length > 0) {
			optionTitleLabel4.text = EVNEREN.ServerData.changeStateName(common.statupHpModel.option1);
			optionplusLabel4.text = Mathf.Round(common.statupHpModel.getOptionValue1()).ToString ();
		} else {
			optionTitleLabel4.text = string.Empty;
			optionplusLabel4.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Stops any running tween on the four value labels before delay resets and punches one of
	/// them.
	/// </summary>
	private void tweenScaleLabel() {
		iTween.Stop(optionplusLabel1.gameObject);
		iTween.Stop(optionplusLabel2.gameObject);
		iTween.Stop(optionplusLabel3.gameObject);
		iTween.Stop(optionplusLabel4.gameObject);
		
		StartCoroutine(delay());
	}
	
	IEnumerator delay() {
		// Waits a frame so the stopped tweens are gone before the scale is reset to 1.
		yield return null;
		optionplusLabel1.transform.localScale = new Vector3(1f, 1f, 1f);
		optionplusLabel2.transform.localScale = new Vector3(1f, 1f, 1f);
		optionplusLabel3.transform.localScale = new Vector3(1f, 1f, 1f);
		optionplusLabel4.transform.localScale = new Vector3(1f, 1f, 1f);
		
		yield return null;
		// Slot-to-label mapping: 1, 2 and 3 punch labels 1 to 3, slot 5 punches label 4, and any
		// other slot punches nothing.
		switch(currentEquipNum) {
		case 1:
			iTween.PunchScale(optionplusLabel1.gameObject, new Vector3(1.5f, 1.5f, 1.0f), 0.5f);
			break;
		case 2:
			iTween.PunchScale(optionplusLabel2.gameObject, new Vector3(1.5f, 1.5f, 1.0f), 0.5f);
			break;
		case 3:
			iTween.PunchScale(optionplusLabel3.gameObject, new Vector3(1.5f, 1.5f, 1.0f), 0.5f);
			break;
		case 5:
			iTween.PunchScale(optionplusLabel4.gameObject, new Vector3(1.5f, 1.5f, 1.0f), 0.5f);
			break;
		}
	}

	private void goldPurchase() {
		EVNEREN.ServerData.townmanager.info.goldClicked(gameObject);
	}
	
	/// <summary>
	/// Stores the slot first because levelup reads currentEquipNum to choose the model.
	/// </summary>
	public void selectLevelUp(int currentEquipNum) {
		this.currentEquipNum = currentEquipNum;
		levelup();
	}
	
	private void levelup() {

		switch (currentEquipNum) {
		case 1:
			equipModel = common.statupAtkModel;
			break;
		case 2:
			equipModel = common.statupDefModel;
			break;
		case 3:
			equipModel = common.statupMdefModel;
			break;
		case 4:
			break;
		case 5:
			equipModel = common.statupHpModel;
			break;
		case 6:
			break;
		}
		
		
		// The request is sent only when the chosen model reports isLevelUp; otherwise a localized
		// toast is shown instead.
		if (equipModel.isLevelUp()) {
			EVNEREN.ServerData.ServerLoading();
			// Payload carries the session fields, the unit's server id, the slot number and the
			// itemLevelUp command, serialized to JSON.
			Hashtable json = new Hashtable ();
			json.Add("lang", EVNEREN.ServerData.lang);
			json.Add("svr", EVNEREN.ServerData.svr);
			json.Add("platform", EVNEREN.ServerData.platform);
			json.Add("uid", EVNEREN.ServerData.uid);
			json.Add("playerunit_id", common.serverId);
			json.Add("equipNum", currentEquipNum);
			json.Add("command", "itemLevelUp");
			
			string str = JsonWriter.Serialize(json);
			
			// Posted to the UNIT endpoint with this object and the name ServerConnect, and run as
			// a coroutine.
			HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT, this.gameObject, str, 1, 0, "ServerConnect");
			StartCoroutine(request.send());
			EVNEREN.ServerData.nextTutorial(gameObject.name);
		}else {
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL00377", false), false);
		}
	}
}
