/*
 * Fills a hero's accessory screen. init loads the unit's battle prefab, or its costume when one is
 * in use, as a clickable figure, then sets the position, control type and grade icons. Awake
 * caches the panels and the three accessory slots by child name, and refreshAccItemModel forwards
 * redraws to one slot. help and sell open popups, and sell prices the unit by grade from the
 * dialog's table.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class UnitEquipAccessoryManager : MonoBehaviour {
	
	public UnitCommonModel	common;
	
	UnitDialog		unitDialog;
	
	Transform		buttonPanel;
	Transform		itemPanel;
	Transform		unitPanel;
	UISprite positionSprite;
	UISprite skillTypeSprite;
	GameObject skillTypeBgSprite;
	UISprite starSprite;
	
	/// <summary>
	/// The figure is spawned only while this is null, so repeated init calls keep the first figure
	/// even if the costume changes.
	/// </summary>
	private SkeletonAnimation anim;

	UnitEquipAccessoryItem accitem1;
	UnitEquipAccessoryItem accitem2;
	UnitEquipAccessoryItem accitem3;
	
	///초기화
	public void init(UnitCommonModel common, UnitDialog unitDialog) {
		this.common = common;
		this.unitDialog = unitDialog;
		// The lookup key is the unit id joined with the grade; statModel supplies the prefab name
		// and the max grade.
		UnitBaseStatModel statModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId+common.grade];
		if(anim==null){
			string prefabsName = statModel.prefabs;
			playerCostume cos = ServerData.getUseCostume(common.serverId);
				if(cos!=null){
					prefabsName = cos.costume_id;
				}
			GameObject prefab = ResourceFactory.Load("prefabs/battle/UNIT/"+prefabsName) as GameObject;
			if(prefab!=null){
				GameObject aObj = NGUITools.AddChild(unitPanel.gameObject, prefab);
				// The battle prefab loses its UnitManager and gains a click handler and a box
				// collider, 220 by 300 and centered 70 up, so it acts as a button.
				Destroy(aObj.GetComponent<UnitManager>());
				aObj.AddComponent<UnitClickedEvent>();
				aObj.AddComponent<BoxCollider>();
				aObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 1;
				BoxCollider tbox = aObj.GetComponent<BoxCollider>();
				tbox.center = new Vector3(0, 70, 0);
				tbox.size = new Vector3(220, 300, 0);
				aObj.name += "Button";
				anim = aObj.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();
				aObj.GetComponent<UnitClickedEvent>().init();
				aObj.transform.localPosition = new Vector3(67f, 60f, -7f);
			}
		}
	
		positionSprite.spriteName = "position_" + common.type;
		skillTypeBgSprite.SetActive(true);
		skillTypeSprite.gameObject.SetActive(true);
		if(common.isToggleControlUnit || common.isSkillToggleControlUnit){
			skillTypeSprite.spriteName = "toggle";
		}else if(common.isAimControlUnit){
			skillTypeSprite.spriteName = "aim";
		}else if(common.isChargingUnit){
			skillTypeSprite.spriteName = "charge";
		}else{
			// No control type hides the icon and its background; both are turned
			// back on at the top of a later call.
			skillTypeSprite.gameObject.SetActive(false);
			skillTypeBgSprite.SetActive(false);
		}
		// The name joins the max grade, "Star" and the current grade, so max 6 at grade 4 gives
		// 6Star4.
		starSprite.spriteName = statModel.maxGrade +"Star"+ common.grade;
	}

	void help() {
		NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/HelpDialog/accessoryHelpDialog") as GameObject);
	}

	/// <summary>
	/// Types 1 to 3 map to the three slots; any other value does nothing.
	/// </summary>
	public void refreshAccItemModel(int type) {
		switch (type) {
		case 1:
			accitem1.refreshModelStat();
			break;
		case 2:
			accitem2.refreshModelStat();
			break;
		case 3:
			accitem3.refreshModelStat();
			break;
		}
	}
	
	
	
	void sell() {
		GameObject obj = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/ConfirmDialog/unitSellPopup") as GameObject);
		// sellGoldTable is indexed by grade minus one, so grade 1 reads entry 0.
		obj.GetComponent<UnitSellConfirmManager>().init(common, unitDialog, unitDialog.invenParent.sellGoldTable[common.grade-1]);
	}
	
	void Awake(){
		buttonPanel = transform.FindChild("buttonPanel");															// : 버튼 패널
		itemPanel = transform.FindChild("ItemPanel");																// : 악세사리 장착 패널(노말, 특수, 전투)
		unitPanel = transform.FindChild("unitPanel");																// : 뮤닛 이미지 패널
		
		positionSprite = unitPanel.FindChild("positionSprite").GetComponent<UISprite>();							// : 뮤닛 포지션 이미지
		skillTypeSprite = unitPanel.FindChild("skillTypeSprite").GetComponent<UISprite>();							// : 뮤닛 스킬 타입 이미지
		skillTypeBgSprite = unitPanel.FindChild("skillTypeBgSprite").gameObject;										// : 뮤닛 스킬 타입 백그라운드 이미지
		starSprite = unitPanel.FindChild("starSprite").GetComponent<UISprite>();									// : 등급이미지 스프라이트
		accitem1 = itemPanel.FindChild("equipAccessory1").GetComponent<UnitEquipAccessoryItem>();
		accitem2 = itemPanel.FindChild("equipAccessory2").GetComponent<UnitEquipAccessoryItem>();
		accitem3 = itemPanel.FindChild("equipAccessory3").GetComponent<UnitEquipAccessoryItem>();
	}
	
}
