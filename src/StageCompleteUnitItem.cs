/*
 * Animates one unit card on the stage-clear screen. setModel fills the card from a UnitManager and
 * has to run before Start, because Start reads the model to draw the first gauge. After a
 * 1.5-second delay, tweenExpUp either pins an already capped unit at full or turns on
 * isExpTweening. Update then spreads incExp over tweenMax seconds and writes the running
 * experience back into the shared model. Whenever that experience reaches maxExp, the level rises,
 * showLevelUp plays the sound and effect, and the next threshold is read from the experience
 * table.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using Beebyte.Obfuscator;

public class StageCompleteUnitItem : MonoBehaviour {
	public bool canEquip = false;

	UISprite starImg;
	UISprite unitImg, unitBgImg, frameImg;
	UISprite typeSprite, skillTypeSprite, unitCardBgSprite;
	GameObject equipCheckObj;
	UILabel nameLabel, unitTitleLabel, enchantLevelLabel, levelLabel, expLabel;
	UISprite expFront;
	
	UnitCommonModel model;
	Newtonsoft.Json.Linq.JArray dropItemIdArray;

	/// <summary>
	/// originCurrentExp is the experience at the start of the current segment and saveExp is the
	/// gain already used by earlier level-ups; Update combines them to rebase the running total
	/// after each level-up.
	/// </summary>
	long originCurrentExp = 0;
	long saveExp = 0;
	int incExp;
	int unitMaxLevel;
	
	bool isExpTweening = false;
	bool isMaster = false;
	float deltaTime = 0f;
	float tweenMax = 1f;
	
	GameObject battleMercenaryAddItem;
	GameObject specialAddSpriteObj;
	
	void Awake () {
		Transform tra = transform;
		
		Transform expTrans = tra.FindChild("Exp");
		Transform lvTrans = tra.FindChild("Front");
		Transform nameBar = lvTrans.FindChild("Label");
		expFront = expTrans.FindChild("expfore").GetComponent<UISprite>();
		expLabel = expTrans.FindChild("expnumlabel").GetComponent<UILabel>();
		levelLabel = nameBar.FindChild("level").GetComponent<UILabel>();
		nameLabel = nameBar.FindChild("name").GetComponent<UILabel>();
		unitTitleLabel = nameBar.FindChild("nameTitle").GetComponent<UILabel>();
		enchantLevelLabel = nameBar.FindChild("upgrade").GetComponent<UILabel>();
		starImg = tra.FindChild("Star").GetComponent<UISprite>();
		unitImg = tra.FindChild("UnitSprite").GetComponent<UISprite>();
		unitBgImg = tra.FindChild("UnitBG").GetComponent<UISprite>();
		frameImg = lvTrans.FindChild("CardBg").GetComponent<UISprite>();
		equipCheckObj = lvTrans.FindChild("EquipCheck").gameObject;
		equipCheckObj.SetActive(false);
		battleMercenaryAddItem = tra.FindChild("battleMercenaryAddItem").gameObject;

		typeSprite = tra.FindChild("UnitType").GetComponent<UISprite>();
		skillTypeSprite = tra.FindChild("SkillType").GetComponent<UISprite>();
		unitCardBgSprite = base.transform.FindChild("UnitcardBG").GetComponent<UISprite>();
		
		specialAddSpriteObj = base.transform.FindChild("DisciplesBG").gameObject;
	}
	
	void Start () {
		// Shows progress within the current level: with previousMaxExp 100, maxExp 200 and
		// currentExp 150 the gauge fills to 0.5.
		float gaugeValue = (model.currentExp - model.previousMaxExp) / (float)(model.maxExp - model.previousMaxExp);
		expFront.fillAmount = gaugeValue;
		expLabel.text = model.currentExp + " / " + model.maxExp;
		originCurrentExp = model.currentExp;
		StartCoroutine(delayStartTween());
	}
	
	IEnumerator delayStartTween () {
		yield return new WaitForSeconds(1.5f);
		tweenExpUp();
	}
	
	void tweenExpUp () {
		if (isMaster) {
			expFront.fillAmount = 1f;
			expLabel.text = "Lv.MAX";
			isExpTweening = false;
			return;
		}
		
		isExpTweening = true;
	}

	void showLevelUp () {

		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/unit_levelup") as AudioClip, 1f);

		
		GameObject effect = NGUITools.AddChild(base.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/stageunitlevelupeffect") as GameObject);
		effect.transform.localPosition = new Vector3(0f, 0f, -20f);
		// The master effect plays half a second later, and only when this level-up reaches the cap
		// for a unit that was not capped at setup.
		if (!isMaster) {
			if (model.level >= unitMaxLevel) {
				StartCoroutine(delayShowMasterImg());
				levelLabel.text = "Lv. " + model.level;
			} else {
				levelLabel.text = "Lv. " + model.level;
			}
		}
	}
	
	IEnumerator delayShowMasterImg () {
		yield return new WaitForSeconds(0.5f);
		NGUITools.AddChild(base.gameObject, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/stageunitmastereffect") as GameObject);
		yield return new WaitForSeconds(0.5f);
	}

	public void setModel (UnitManager unit, int incExp, Newtonsoft.Json.Linq.JArray dropItemIdArray) {
		this.model = unit.commonModel;
		this.incExp = incExp;
		this.dropItemIdArray = dropItemIdArray;
		
		unitImg.atlas = ServerData.changeStringToAtlas(model.unitId);
		string prefabName = null;
		playerCostume _costumeInfo = ServerData.getUseCostume(unit.commonModel.serverId);
		
		if(_costumeInfo != null && !string.IsNullOrEmpty(_costumeInfo.modelData.costume_id)){
			prefabName = _costumeInfo.modelData.costume_id;
		} else {
			prefabName = unit.baseStatModel.prefabs;
		}
		
		unitImg.spriteName = prefabName;
		unitBgImg.atlas = unitImg.atlas;
		frameImg.spriteName = "unitcard" + model.grade;

		// The cap comes from the per-transcendance table when it has entries and from the single
		// global value otherwise; Update repeats the same choice after each level-up.
		if (ServerData.UNITMAXLEVEL_ARRAY != null && ServerData.UNITMAXLEVEL_ARRAY.size > 0) {
			unitMaxLevel = ServerData.UNITMAXLEVEL_ARRAY[model.transcendance];
		} else {
			unitMaxLevel = ServerData.UNITMAXLEVEL;
		}
		
		if (model.level >= unitMaxLevel) {
			isMaster = true;
		} else {
			isMaster = false;
		}
		
		if (unit.commonModel.isMercenery) {
			battleMercenaryAddItem.SetActive(true);
		}else{
			battleMercenaryAddItem.SetActive(false);
		}

		// c counts how many isAccOpen flags are set, and the card background switches to the
		// matching LimitBG variant only when at least one is set.
		int c = 0;

		if (model.isAccOpen1) {
			c++;
		}

		if (model.isAccOpen2) {
			c++;
		}

		if (model.isAccOpen3) {
			c++;
		}

		if (c > 0) {
			unitCardBgSprite.spriteName = "LimitBG" + c;
		}

		if(!string.IsNullOrEmpty(unit.baseStatModel.apo_buf1)){
			specialAddSpriteObj.gameObject.SetActive(true);
		}else{
			specialAddSpriteObj.gameObject.SetActive(false);
		}
		
		nameLabel.text = ServerData.getUnitGradeColor(unit.commonModel.grade) + unit.baseStatModel.unitName;
		unitTitleLabel.text = ServerData.getUnitNicknameColor(unit.commonModel.grade) + unit.baseStatModel.unitnickname;
		levelLabel.text = "Lv. " + model.level;
		enchantLevelLabel.text = "+" + model.weapon_enchantLevel;
		
		int tmpGrade = model.grade;
		int tmpMaxGrade = model.maxGrade;
		
		// maxGrade is raised to grade so the star sprite never shows a max below the current
		// grade; a nonzero transcendance replaces this with the 7Star series.
		if(tmpMaxGrade < tmpGrade){
			tmpMaxGrade = tmpGrade;
		}
		
		string starSpriteName = model.transcendance == 0 ? tmpMaxGrade + "Star" + tmpGrade : "7Star" + model.transcendance;
		starImg.spriteName = starSpriteName;
		typeSprite.spriteName = unit.commonModel.type;
		
		if (unit.commonModel.isToggleControlUnit || unit.commonModel.isSkillToggleControlUnit) {
			skillTypeSprite.spriteName = "toggle";
		} else if (unit.commonModel.isAimControlUnit) {
			skillTypeSprite.spriteName = "aim";
		} else if (unit.commonModel.isChargingUnit) {
			skillTypeSprite.spriteName = "charge";
		} else {
			skillTypeSprite.gameObject.SetActive(false);
		}
		
		// canEquip is only ever set to true here, and Update can also set it after a level-up.
		if(model.equipCheck()) {
            equipCheckObj.SetActive(true);
            canEquip = true;
        }
	}
	
	/// <summary>
	/// Returns true when CompareTo reports equality between itemId and any entry of the drop list;
	/// a null list gives false.
	/// </summary>
	bool dropItemEquipCheck (string itemId) {
		if (dropItemIdArray != null) {
			for (int i = 0; i < dropItemIdArray.Count; i++) {
				if (itemId.CompareTo(dropItemIdArray[i].ToObject<string>()) == 0) {
					return true;
				}
			}
		}
		
		return false;
	}

	[SkipRename]
	void clicked () {
		if(model.equipCheck()){
			ServerData.showToast(Lang.getString("CL01303"), false);
		}
	}

	void Update () {
		if (isExpTweening) {
			// 서버에 최종 경험치를 받아두었으나, 첫 레벨보다 낮은 경험치로 셋팅되어있을 수 있으므로 예외처리합니다.
			if (!isMaster && model.level >= unitMaxLevel) {
				expFront.fillAmount = 1f;
				expLabel.text = "Lv.MAX";
				isExpTweening = false;
				return;
			}
			// The whole gain plays over tweenMax seconds. Progress is clamped at 1, and the
			// animation ends once no level-up remains.
			deltaTime += Time.deltaTime;
			float progress = deltaTime / tweenMax;
			
			if (progress >= 1f) {
				progress = 1f;
			}
			
			// Example: incExp 300 at progress 0.5 gives exp 150, and with originCurrentExp 40 and
			// saveExp 0 currentExp becomes 190.
			int exp = Mathf.RoundToInt(incExp * progress);
			model.currentExp = originCurrentExp + exp - saveExp;
			
			// Only one level-up is handled per frame, so a gain that spans several levels crosses
			// each later threshold on a later frame.
			if (model.currentExp >= model.maxExp) {
				model.level ++;
				showLevelUp();
				model.previousMaxExp = model.maxExp;
				
				int tempMaxLv = 0;
				if (ServerData.UNITMAXLEVEL_ARRAY != null && ServerData.UNITMAXLEVEL_ARRAY.size > 0) {
					tempMaxLv = ServerData.UNITMAXLEVEL_ARRAY[model.transcendance];
				} else {
					tempMaxLv = ServerData.UNITMAXLEVEL;
				}
				
				// At the cap maxExp stays unchanged, and on the next frame the check above pins
				// the gauge at MAX and stops the tween.
				if (model.level < tempMaxLv) {
					model.maxExp = ServerData.expTable[model.grade - 1, model.level];
					
					// Example: with originCurrentExp 40 and a threshold of 200 reached, saveExp
					// grows by 160 and the origin drops to zero, so an exp of 170 then yields
					// currentExp 10.
					saveExp += model.previousMaxExp - originCurrentExp;
					originCurrentExp = 0;
				}
				
				if(model.equipCheck()) {
                    equipCheckObj.SetActive(true);
                    canEquip = true;
                }
			}
			
			expLabel.text = model.currentExp + " / " + model.maxExp;
			float gaugeValue = model.currentExp / (float)model.maxExp;
			expFront.fillAmount = gaugeValue;
			// The tween stops only at full progress and once the total no longer reaches maxExp,
			// so any pending level-ups are played first.
			if (progress >= 1f && originCurrentExp + exp - saveExp < model.maxExp) {
				isExpTweening = false;
			}
		}
	}
}
