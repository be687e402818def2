/*
 * Drives one accessory slot in a hero's equipment view. It shows the equipped item's icon, grade
 * frame, stars, upgrade level and, for types 1 to 3 above grade 3, a skill icon; otherwise it
 * shows an empty or locked placeholder. Awake caches child objects by fixed names, so it must run
 * before init or init_hero, which bind the slot to a UnitDialog or an InvenEquipDialogManager.
 * When the slot is open and empty, the accessories in ServerData.myInvenAcceHash are scanned to
 * light a marker for a fitting unequipped item, or a special marker when that item names the unit.
 * refreshModelStat and refreshCanItem later redo the icon or the marker without rebinding, and
 * clicked routes taps to whichever dialog is bound.
 */
using UnityEngine;
using System.Collections;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class UnitEquipAccessoryItem : MonoBehaviour {

	InvenAccessoryModel item;																//장비 아이템 객체
	UnitDialog unitDialog;																//영웅 다이얼로그
	InvenEquipDialogManager equipDialog;														//장비 다이얼로그 (전투)
	UnitCommonModel common;																//현재 선택된 기물
	/// <summary>
	/// Awake clears this when the prefab has no canEquipSprite child, which turns off the inventory
	/// scan in init and init_hero; refreshCanItem does not read it.
	/// </summary>
	bool isCanEquipCheck = true;
	GameObject skillPanel;
	UISprite skillSprite;

	GameObject emptyAcc;																	//빈 악세사리
	GameObject equipAcc;																	//악세사리 장착
	GameObject lockAcc;																	//잠금 악세사리

	UISprite itemSprite;																	//아이템 이미지
	UISprite frameSprite;
	UISprite starSprite;																	//아이템 등급
	UILabel upgradelLabel;																//아이템 레벨

	/// <summary>
	/// Slot kind from 1 to 6. Types 1 to 3 are gated by common.isAccOpen1 to 3 and may show a skill
	/// panel, types 4 to 6 are always open, and type 4 also needs a matching weaponType during the
	/// scan.
	/// </summary>
	int type;
	/// <summary>
	/// 1 when the slot can be used and 0 when it is locked; a type outside 1 to 6 leaves it at 0,
	/// so clicked shows the locked toast.
	/// </summary>
	int isOpened = 0;

	GameObject canEquipItemObj;
	GameObject canSpecialEquipItemObj;

	/// <summary>
	/// Set by the scans: canEquipItem when any unequipped inventory accessory fits this slot,
	/// canSpecialEquipItem when such an item also names the current unit in one of its s_unitid
	/// fields.
	/// </summary>
	bool canEquipItem = false;
	bool canSpecialEquipItem = false;

	/// <summary>
	/// Only init_hero sets this; clicked uses it to choose between the battle equipment dialog and
	/// the hero dialog.
	/// </summary>
	bool fromEquip = false;

	///공통-악세서리 초기화
	public void	init_hero(InvenAccessoryModel item, InvenEquipDialogManager equipDialog, int type, UnitCommonModel common){
		fromEquip = true;
		this.item = item;
		this.equipDialog = equipDialog;
		this.type = type;
		this.common = common;

		if(item != null){
			emptyAcc.SetActive(false);
			equipAcc.SetActive(true);

			// One atlas, picked from the item id, serves both the icon and the frame, so it is
			// assigned before either sprite name.
			UIAtlas atlas = ServerData.changeStringToAtlas(item.itemid);
			itemSprite.atlas = atlas;
			frameSprite.atlas = atlas;

			frameSprite.spriteName = ServerData.getItemGradeFrame(item.itemid);
			// The icon name is the item id followed by the grade, so an id X at grade 4 gives X4.
			itemSprite.spriteName = item.itemid + item.grade;				//이미지
			if(item.level>0){
				upgradelLabel.text = "+" + item.level;					//레벨
			}else{
				upgradelLabel.text = string.Empty;
			}
			starSprite.spriteName = "Star" + item.grade;

			if( type== 1 || type == 2 || type == 3){
				if(skillPanel!=null){
					// Only grades above 3 show the skill panel, so grade 4 shows it and grade 3
					// hides it.
					if(item.grade>3){
						skillPanel.SetActive(true);
						skillSprite.spriteName = item.skillicon;
					}else{
						skillPanel.SetActive(false);
					}
				}
			}
		}else{
			emptyAcc.SetActive(true);
			equipAcc.SetActive(false);
		}

		// Reset so that rebinding to another type does not keep the previous open state.
		isOpened = 0;
		if (type == 1){
			isOpened = common.isAccOpen1?1:0;
		}else if (type == 2){
			isOpened = common.isAccOpen2?1:0;
		}else if (type == 3){
			isOpened = common.isAccOpen3?1:0;
		}else if (type == 4){
			isOpened = 1;
		}else if (type == 5){
			isOpened = 1;
		}else if (type == 6){
			isOpened = 1;
		}

		// A locked slot hides both the empty and the equipped visuals even when an item is bound.
		if (isOpened == 0){
			emptyAcc.SetActive(false);
			equipAcc.SetActive(false);
			if(lockAcc != null){
				lockAcc.SetActive(true);
			}
		}else{
			if(lockAcc != null){
				lockAcc.SetActive(false);
			}
			if(isCanEquipCheck){
				// The scan runs only for an empty slot; an equipped slot leaves the marker objects
				// as they were.
				if(emptyAcc.activeSelf){
					canEquipItem = false;
					canSpecialEquipItem = false;
					// The keys are copied into a list and parsed to long so the hash can be read
					// with long keys; a key whose text is not a number makes long.Parse throw.
					System.Collections.ArrayList tempKeys = new System.Collections.ArrayList(ServerData.myInvenAcceHash.Keys);
					for(int i= 0 ; i < tempKeys.Count ; i++)
					{
						long tempLongValue = long.Parse (tempKeys[i].ToString());
						InvenAccessoryModel model = ServerData.myInvenAcceHash[tempLongValue] as InvenAccessoryModel;
						if(model!=null){
							// Equipped items and items of another slot type are skipped; for type
							// 4 the item's weaponType must also equal the unit's.
							if(!model.isEquip && model.type == type){
								if(model.type != 4 || (model.type == 4 && model.weaponType == common.weaponType )) {
									canEquipItem = true;
									// Any of the six s_unitid fields equal to common.unitId counts
									// as a match; empty fields are skipped before Equals is
									// called.
									if((!string.IsNullOrEmpty(model.s_unitid_1) && common.unitId.Equals(model.s_unitid_1))
									   || (!string.IsNullOrEmpty(model.s_unitid_2) && (common.unitId.Equals(model.s_unitid_2)))
									   || (!string.IsNullOrEmpty(model.s_unitid_3) && (common.unitId.Equals(model.s_unitid_3)))
									   || (!string.IsNullOrEmpty(model.s_unitid_4) && (common.unitId.Equals(model.s_unitid_4)))
									   || (!string.IsNullOrEmpty(model.s_unitid_5) && (common.unitId.Equals(model.s_unitid_5)))
									   || (!string.IsNullOrEmpty(model.s_unitid_6) && (common.unitId.Equals(model.s_unitid_6)))){
										// A special match wins outright, so the loop stops here;
										// canEquipItem was already set on the line above.
										canSpecialEquipItem = true;
										break;
									}
								}
							}
						}
					}

					// The special marker takes priority over the plain one, and at most one of the
					// two is shown.
					if(canSpecialEquipItem){
						canSpecialEquipItemObj.SetActive(true);
						canEquipItemObj.SetActive(false);
					}else if(canEquipItem){
						canSpecialEquipItemObj.SetActive(false);
						canEquipItemObj.SetActive(true);
					}else{
						canSpecialEquipItemObj.SetActive(false);
						canEquipItemObj.SetActive(false);
					}
				}
			}
		}
	}

	///인벤 아이템 초기화
	public void	init(InvenAccessoryModel item, UnitDialog unitDialog, int type, UnitCommonModel common){
		this.item = item;
		this.unitDialog = unitDialog;
		this.type = type;
		this.common = common;

		if(item != null){
			emptyAcc.SetActive(false);
			equipAcc.SetActive(true);

			UIAtlas atlas = ServerData.changeStringToAtlas(item.itemid);
			itemSprite.atlas = atlas;
			frameSprite.atlas = atlas;

			frameSprite.spriteName = ServerData.getItemGradeFrame(item.itemid);
			itemSprite.spriteName = item.itemid + item.grade;				//이미지
			if(item.level>0){
				upgradelLabel.text = "+" + item.level;					//레벨
			}else{
				upgradelLabel.text = string.Empty;
			}
			starSprite.spriteName = "Star" + item.grade;

			if( type== 1 || type == 2 || type == 3){
				if(skillPanel!=null){
					if(item.grade>3){
						skillPanel.SetActive(true);
						skillSprite.spriteName = item.skillicon;
					}else{
						skillPanel.SetActive(false);
					}
				}
			}
		}else{
			emptyAcc.SetActive(true);
			equipAcc.SetActive(false);
		}

		isOpened = 0;
		if (type == 1){
			isOpened = common.isAccOpen1?1:0;
		}else if (type == 2){
			isOpened = common.isAccOpen2?1:0;
		}else if (type == 3){
			isOpened = common.isAccOpen3?1:0;
		}else if (type == 4){
			isOpened = 1;
		}else if (type == 5){
			isOpened = 1;
		}else if (type == 6){
			isOpened = 1;
		}

		if (isOpened == 0){
			emptyAcc.SetActive(false);
			equipAcc.SetActive(false);
			if(lockAcc != null){
				lockAcc.SetActive(true);
			}
		}else{
			if(lockAcc != null){
				lockAcc.SetActive(false);
			}
			if(isCanEquipCheck){
				if(emptyAcc.activeSelf){
					canEquipItem = false;
					canSpecialEquipItem = false;
					System.Collections.ArrayList tempKeys = new System.Collections.ArrayList(ServerData.myInvenAcceHash.Keys);
					for(int i= 0 ; i < tempKeys.Count ; i++)
					{
						long tempLongValue = long.Parse (tempKeys[i].ToString());
						InvenAccessoryModel model = ServerData.myInvenAcceHash[tempLongValue] as InvenAccessoryModel;
						if(model!=null){
							if(!model.isEquip && model.type == type){
								if(model.type != 4 || (model.type == 4 && model.weaponType == common.weaponType )) {
									// Flags are reset before the scan, so only items found in
									// this call set them.
									canEquipItem = true;
									if((!string.IsNullOrEmpty(model.s_unitid_1) && common.unitId.Equals(model.s_unitid_1))
									   || (!string.IsNullOrEmpty(model.s_unitid_2) && (common.unitId.Equals(model.s_unitid_2)))
									   || (!string.IsNullOrEmpty(model.s_unitid_3) && (common.unitId.Equals(model.s_unitid_3)))
									   || (!string.IsNullOrEmpty(model.s_unitid_4) && (common.unitId.Equals(model.s_unitid_4)))
									   || (!string.IsNullOrEmpty(model.s_unitid_5) && (common.unitId.Equals(model.s_unitid_5)))
									   || (!string.IsNullOrEmpty(model.s_unitid_6) && (common.unitId.Equals(model.s_unitid_6)))){
										canSpecialEquipItem = true;
										break;
									}
								}
							}
						}
					}

					if(canSpecialEquipItem){
						canSpecialEquipItemObj.SetActive(true);
						canEquipItemObj.SetActive(false);
					}else if(canEquipItem){
						canSpecialEquipItemObj.SetActive(false);
						canEquipItemObj.SetActive(true);
					}else{
						canSpecialEquipItemObj.SetActive(false);
						canEquipItemObj.SetActive(false);
					}
				}
			}
		}
	}

	///스킬 보기 버튼
	[SkipRename]
	void skillClicked() {
		// The popup is created as a child of this slot.
		GameObject obj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/UnitDialog/acceSkillPopupButton") as GameObject);
		// The description gets three values: the option value and the success rate scaled by 100,
		// so 0.15 becomes 15, and the duration unchanged.
		obj.GetComponent<AccSkillPopUp>().init(item, LangFormatString.buffFormatString(item.skillOptionDesc, new string[] {(item.skillOptionValue*100f).ToString(), item.skillOptionDuration.ToString(), (item.skillOptionSuccessRate*100f).ToString()}));
	}

	///장착 가능 여부 갱신 (인벤 아이템)
	public void refreshCanItem() {
		// Reset first, since the scan below only ever sets these flags to true.
		canEquipItem = false;
		canSpecialEquipItem = false;
		// Uses the type and common stored by the last init or init_hero call, so one of them must
		// run first.
		System.Collections.ArrayList tempKeys = new System.Collections.ArrayList(ServerData.myInvenAcceHash.Keys);
		for(int i= 0 ; i < tempKeys.Count ; i++)
		{
			long tempLongValue = long.Parse (tempKeys[i].ToString());
			InvenAccessoryModel model = ServerData.myInvenAcceHash[tempLongValue] as InvenAccessoryModel;
			if(model!=null){
				if(!model.isEquip && model.type == type){
					if(model.type != 4 || (model.type == 4 && model.weaponType == common.weaponType )) {
						canEquipItem = true;
						if((!string.IsNullOrEmpty(model.s_unitid_1) && common.unitId.Equals(model.s_unitid_1))
						   || (!string.IsNullOrEmpty(model.s_unitid_2) && (common.unitId.Equals(model.s_unitid_2)))
						   || (!string.IsNullOrEmpty(model.s_unitid_3) && (common.unitId.Equals(model.s_unitid_3)))
						   || (!string.IsNullOrEmpty(model.s_unitid_4) && (common.unitId.Equals(model.s_unitid_4)))
						   || (!string.IsNullOrEmpty(model.s_unitid_5) && (common.unitId.Equals(model.s_unitid_5)))
						   || (!string.IsNullOrEmpty(model.s_unitid_6) && (common.unitId.Equals(model.s_unitid_6)))){
							canSpecialEquipItem = true;
							break;
						}
					}
				}
			}
		}

		if(canSpecialEquipItem){
			canSpecialEquipItemObj.SetActive(true);
			canEquipItemObj.SetActive(false);
		}else if(canEquipItem){
			canSpecialEquipItemObj.SetActive(false);
			canEquipItemObj.SetActive(true);
		}else{
			canSpecialEquipItemObj.SetActive(false);
			canEquipItemObj.SetActive(false);
		}
	}

	///장비 아이템 갱신
	public void refreshModelStat() {

		// Redraws only the icon, frame and level of the bound item; the stars, skill panel, lock
		// and markers keep what init set.
		if(item != null){
			emptyAcc.SetActive(false);
			equipAcc.SetActive(true);

			UIAtlas atlas = ServerData.changeStringToAtlas(item.itemid);
			itemSprite.atlas = atlas;
			frameSprite.atlas = atlas;

			itemSprite.spriteName = item.itemid + item.grade;				//이미지
			frameSprite.spriteName = ServerData.getItemGradeFrame(item.itemid);				//이미지
			if(item.level>0){
				upgradelLabel.text = "+" + item.level;					//레벨
			}else{
				upgradelLabel.text = string.Empty;
			}

		}else{
			emptyAcc.SetActive(true);
			equipAcc.SetActive(false);
		}
	}


	///클릭 이벤트
	void clicked(){
		// fromEquip decides which dialog handles the tap, so a slot bound by init_hero never uses
		// unitDialog.
		if(unitDialog != null && !fromEquip ){
			if(isOpened == 1){
				// During the equipment tutorial, the tutorial is advanced with this object's name
				// before the dialog opens.
				if(TutorialManager.tutorialmanager.tutorialType==TutorialManager.TUTORIAL_TYPE.EQUIPMENT){
					ServerData.nextTutorial(gameObject.name);
				}

				GameObject newPopup = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/AcceBaseDialog") as GameObject, 50);
				// The accessory list is opened for this slot's type.
				newPopup.GetComponent<InvenAcceBaseDialog>().initInHero(unitDialog, type);
			}else{
				// A locked slot only shows a localized toast.
				ServerData.showToast(Lang.getString("CL02071", false), false);
			}
		}else if(equipDialog != null && fromEquip){
			if(isOpened == 1){
				// Passes the bound item, which is null for an empty slot, along with the slot
				// type.
				equipDialog.OnHeroDetail(item, type);
			}else{
				ServerData.showToast(Lang.getString("CL02071", false), false);
			}
		}
	}

	void Awake(){
		// Children are found by fixed names, so renaming them in the prefab breaks this lookup.
		emptyAcc = transform.FindChild("emptyItem").gameObject;														// :  빈 악세사리
		// Without canEquipSprite, the two marker objects are never cached and the equippable-item
		// scan stays off.
		if(emptyAcc.transform.FindChild("SpritePanel").FindChild("canEquipSprite")!=null){
			canEquipItemObj = emptyAcc.transform.FindChild("SpritePanel").FindChild("canEquipSprite").gameObject;
			canSpecialEquipItemObj = emptyAcc.transform.FindChild("SpritePanel").FindChild("canSpecialEquipSprite").gameObject;
		}else{
			isCanEquipCheck = false;
		}

		equipAcc = transform.FindChild("equipItem").gameObject;														// :  장착 악세사리
		lockAcc = transform.FindChild("lockItem").gameObject;														// :  잠금 악세사리
		Transform equipTransform = equipAcc.transform;
		itemSprite = equipTransform.FindChild("spritePanel").FindChild("itemSprite").GetComponent<UISprite>();		// :  장착 악세사리 이미지
		frameSprite = equipTransform.FindChild("spritePanel").FindChild("frameSprite").GetComponent<UISprite>();		// :  장착 악세사리 프레임
		upgradelLabel = equipTransform.FindChild("upgradelLabel").GetComponent<UILabel>();							// :  장착 악세사리 강화레벨
		starSprite = equipAcc.transform.FindChild("StarSprite").FindChild("star").GetComponent<UISprite>();			//장착 악세사리 별

		// SkillPanel is optional; when it is absent, skillPanel stays null and the init methods
		// skip the skill icon.
		if(transform.FindChild("equipItem").FindChild("SkillPanel")!=null){
			skillPanel = transform.FindChild("equipItem").FindChild("SkillPanel").gameObject;
			skillSprite = skillPanel.transform.FindChild("SkillSprite").GetComponent<UISprite>();
		}
	}

}
