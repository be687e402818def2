/*
 * Shows one team unit on the stage-clear dialog and animates its experience gain. setModel builds
 * a UnitCommonModel from the server token, looks up base stats by unit id plus grade, and fills
 * the portrait, frame, stars, labels and markers. Start then records the starting experience, so
 * setModel must run before Start. tweenExpUp, called by StageClearManager, starts Update. Update
 * spreads incExp over tweenMax seconds and levels the model up as many times as the gain covers,
 * stopping at the level cap for the unit's transcendance.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using Newtonsoft.Json.Linq;

public class StageClearUnitItem : MonoBehaviour
{
	private UnitCommonModel common;
	
	//현재 유닛이 현재 위치에서 착용 가능한 유닛인지에 대한 확인용 값.
	public bool canEquip;
	
	private UISprite starImg;
	private UISprite unitImg;
	private UISprite frameImg;
	private UISprite typeSprite;
	private UISprite skillTypeSprite;
	
	private GameObject equipCheckObj;
	
	private UILabel nameLabel;
	private UILabel unitTitleLabel;
	private UILabel enchantLevelLabel;
	private UILabel levelLabel;
	private UILabel expLabel;
	
	private UISprite expFront;
	
	private UISprite unitCardBgSprite;
	
	UnitCommonModel model;
	
	/// <summary>
	/// Length of the animation in seconds; Update divides the elapsed time by it.
	/// </summary>
	private float tweenMax = 1f;
	long originCurrentExp;
	/// <summary>
	/// Sum of the maximum-experience values of the levels gained so far. Subtracting it from start
	/// plus gain gives the experience within the current level.
	/// </summary>
	long saveExp;
	long incExp;
	
	/// <summary>
	/// Level cap taken from UNITMAXLEVEL_ARRAY, indexed by the unit's transcendance.
	/// </summary>
	int unitMaxLevel;
	
	bool isExpTweening;
	/// <summary>
	/// True when the unit was already at the cap in setModel; such a unit shows MAX at once instead
	/// of animating.
	/// </summary>
	bool isMaster;
	
	GameObject specialAddSpriteObj;	

	private Newtonsoft.Json.Linq.JArray dropItemIdArray;
	
	void Awake()
	{
		Transform thisTrans = transform;
		Transform expParent = thisTrans.FindChild("Exp");
		
		Transform front = thisTrans.FindChild("Front");
		Transform label = front.FindChild("Label");
		
		expFront = expParent.FindChild("expfore").GetComponent<UISprite>();
		expLabel = expParent.FindChild("expnumlabel").GetComponent<UILabel>();
		
		levelLabel = label.FindChild("level").GetComponent<UILabel>();
		nameLabel = label.FindChild("name").GetComponent<UILabel>();
		unitTitleLabel = label.FindChild("nameTitle").GetComponent<UILabel>();
		enchantLevelLabel = label.FindChild("upgrade").GetComponent<UILabel>();
		
		starImg = thisTrans.FindChild("Star").GetComponent<UISprite>();
		unitImg = thisTrans.FindChild("UnitSprite").GetComponent<UISprite>();
		frameImg = front.FindChild("CardBg").GetComponent<UISprite>();
		
		equipCheckObj = front.FindChild("EquipCheck").gameObject;
		unitCardBgSprite = transform.FindChild("UnitcardBG").GetComponent<UISprite>();
		specialAddSpriteObj = transform.FindChild("DisciplesBG").gameObject;
		
		typeSprite = transform.FindChild("UnitType").GetComponent<UISprite>();
		skillTypeSprite = transform.FindChild("SkillType").GetComponent<UISprite>();
		
		equipCheckObj.SetActive(false);
	}
	
	void Start()
	{
		// Starting fill; for example, 40 of 200 gives 0.2.
		float normalValue = model.currentExp / (float)model.maxExp;			
			
		expFront.fillAmount = normalValue;
		expLabel.text = model.currentExp + " / " + model.maxExp;
		
		// Baseline that Update adds the animated gain to.
		originCurrentExp = model.currentExp;
	}
	
	public void tweenExpUp()
	{
		if(isMaster)
		{
			expFront.fillAmount = 1f;
			expLabel.text = "Lv.MAX";
			isExpTweening = false;			
		}
		else
		{
			isExpTweening = true;
		}
	}
	
	void showLevelUp()
	{
		ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/unit_levelup") as AudioClip,1);
		
		GameObject eff = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/StageInfoDialog/stageClearUnitLevelUpEffect") as GameObject);
		eff.transform.localPosition = new Vector3(0, 0, -20);
		
		if(!isMaster)
		{
			if(model.level >= unitMaxLevel)
			{
				StartCoroutine(delayShowMasterImg());
				
				levelLabel.text = "Lv. " + model.level;
			}
			else
			{
				levelLabel.text = "Lv. " + model.level;
			}
		}
	}
	
	IEnumerator delayShowMasterImg()
	{
		yield return new WaitForSeconds(.5f);
		
		NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/battleInterface/stagecleardialog/stageunitmastereffect") as GameObject);
		
		yield return new WaitForSeconds(.5f);
	}
	
	public void setModel(Newtonsoft.Json.Linq.JToken token, long incExp, Newtonsoft.Json.Linq.JArray dropItemIdArray)
	{
		common = new UnitCommonModel();
		common.setUnitInfo(token, false);
		
		model = common;			
		this.incExp = incExp;
		this.dropItemIdArray = dropItemIdArray;
		
		// The lookup key is the unit id joined with the grade.
		UnitBaseStatModel baseModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[(model.unitId + model.grade)];
		model.calculateUnitStat(baseModel, null, false);
		UnitFactory.setRangeDefaultProperty(common);
		string prefabs = baseModel.prefabs;
		
		// An equipped costume replaces the base sprite name for both the atlas and the sprite.
		playerCostume costume =  ServerData.getUseCostume(model.serverId);
		if(costume != null)
		{
			prefabs = costume.costume_id;
		}

		unitImg.atlas = ServerData.changeStringToAtlas(prefabs);
		unitImg.spriteName = prefabs;
		
		typeSprite.spriteName = common.type;
		
		frameImg.spriteName = "unitcard" + model.grade;
		
		unitMaxLevel = ServerData.UNITMAXLEVEL_ARRAY[common.transcendance];
		
		if(model.level >= unitMaxLevel)
		{
			isMaster = true;
		}
		else
		{
			isMaster = false;
		}
		
		// Counts the open accessory slots, from 0 to 3; the background changes only when at least
		// one slot is open.
		int isLimitNum = 0;
		
		if(model.isAccOpen1)
			isLimitNum++;
		
		if(model.isAccOpen2)
			isLimitNum++;
		
		if(model.isAccOpen3)
			isLimitNum++;
		
		if(isLimitNum > 0)
		{
			unitCardBgSprite.spriteName = "LimitBG" + isLimitNum;
		}
		
		if(!string.IsNullOrEmpty(baseModel.apo_buf1))
		{
			specialAddSpriteObj.gameObject.SetActive(true);
		}
		else
		{
			specialAddSpriteObj.gameObject.SetActive(false);
		}
		
		nameLabel.text = ServerData.getUnitGradeColor(model.grade) + baseModel.unitName;
		unitTitleLabel.text = ServerData.getUnitNicknameColor(model.grade) + baseModel.unitnickname;
		levelLabel.text = "Lv. " + model.level;
		enchantLevelLabel.text = "+" + model.weapon_enchantLevel;
		
		int grade = model.grade;
		int maxgrade = model.maxGrade;
		
		// The maximum grade is raised to the current grade, so the star sprite never shows a
		// maximum below the current grade.
		if(maxgrade < grade)
		{
			maxgrade = grade;
		}
		
		// Without transcendence the sprite is "<maxgrade>Star<grade>", so grade 4 with maximum 5
		// gives "5Star4"; with transcendance 2 it is "7Star2".
		string starspritename = (model.transcendance == 0) ? maxgrade + "Star" + (grade) : "7Star" + model.transcendance;

		starImg.spriteName = starspritename;
		
		if(common.equipCheck())
		{
			equipCheckObj.SetActive(true);
			canEquip = true;
		}
		else
		{
			equipCheckObj.SetActive(false);
		}
		
		// The first matching control kind wins, so toggle takes precedence over aim and aim over
		// charge.
		if(common.isToggleControlUnit || common.isSkillToggleControlUnit)
		{
			skillTypeSprite.spriteName = "toggle";
		}
		else if(common.isAimControlUnit)
		{
			skillTypeSprite.spriteName = "aim";
		}
		else if(common.isChargingUnit)
		{
			skillTypeSprite.spriteName = "charge";
		}
		else
		{
			skillTypeSprite.gameObject.SetActive(false);
		}
	}
	
	bool dropItemEquipCheck(string itemId){
		
		if(dropItemIdArray!=null){
			for(int a=0; a<dropItemIdArray.Count; a++){
				if(itemId.CompareTo(dropItemIdArray[a].ToObject<string>())==0){
					return true;
				}
			}
		}
		
		return false;
	}
	
	float deltaTime;
	void Update()
	{
		if(isExpTweening)
		{
			// A unit that reaches the cap during this animation finishes on MAX and stops.
			if(!isMaster && model.level >= unitMaxLevel){
				expFront.fillAmount = 1f;
				expLabel.text = "Lv.MAX";
				isExpTweening = false;
				return;
			}
			
			deltaTime += Time.deltaTime;
			
			float normalTime = deltaTime / tweenMax;
			
			if(normalTime >= 1){
				normalTime = 1;
				isExpTweening = false;
			}
			
			int currentIncExp = Mathf.RoundToInt((incExp * normalTime));
			// Experience within the current level; for example, start 150 and gain 300 at half
			// time give 150 + 150 - 0 = 300.
			model.currentExp = originCurrentExp + currentIncExp - saveExp;
			
			bool isPopup = false;
			
			
			int testCount = 0;
			
			// Levels up once per pass while the experience covers the current maximum. With start
			// 150, gain 300 and maximum 200 at full time, 450 becomes 250 after the first pass and
			// saveExp becomes 200. The loop stops at the level cap or after 101 passes.
			while(model.currentExp >= model.maxExp && model.level < ServerData.UNITMAXLEVEL_ARRAY[common.transcendance])
			{
				testCount ++;
				
				isPopup = true;
				
				model.level ++;
				
				showLevelUp();
				
				model.previousMaxExp = model.maxExp;
				saveExp += model.maxExp;
				
				// The next maximum comes from expTable, indexed by grade minus one and the new
				// level.
				model.maxExp = ServerData.expTable[model.grade-1, model.level];
				model.currentExp = originCurrentExp + currentIncExp - saveExp;
				
				if(common.type.Equals("tanker"))
				{
					CCLog.Log("level[" + model.level + "] / originCurrentExp[" + originCurrentExp + "] / currentIncExp[" + currentIncExp + "] / saveExp[" + saveExp + "] / maxexp[" + model.maxExp + "] / currentExp[" + model.currentExp + "]");
				}
				
				if(testCount > 100)
				{
					break;
				}
			}
			
			CCLog.Log("!@#!@#!@#@!#@! testCount => " + testCount);
			
			// The equip marker is checked again only in frames where a level-up happened.
			if(isPopup)
			{
				if(common.equipCheck())
				{
					equipCheckObj.SetActive(true);
					canEquip = true;
				}
				else
				{
					equipCheckObj.SetActive(false);
				}
			}
			
			expLabel.text = model.currentExp + " / " + model.maxExp;
			
			float normalValue = model.currentExp / (float)model.maxExp;			
			
			expFront.fillAmount = normalValue;
			
			if(common.type.Equals("tanker"))
			{
				CCLog.Log("stageClearUnitItem / originCurrentExp[" + originCurrentExp + "] / currentIncExp[" + currentIncExp + "] / saveExp[" + saveExp + "] / currentExp[" + model.currentExp + "] / maxexp[" + model.maxExp + "] / per[" + normalValue + "]");
			}
			
			if(model.level >= unitMaxLevel)
			{
				expFront.fillAmount = 1f;
				expLabel.text = "Lv.MAX";
				isExpTweening = false;
			}
		}
	}
}
