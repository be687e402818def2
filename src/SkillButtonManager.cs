/*
 * Drives one unit's skill button in the battle UI. setUnitManager binds it to a UnitManager, picks
 * which of four button variants to show, loads the icon and seeds the mana bar. After that,
 * callers push state in through updateMana, updateCoolTimeOnFrame and updateStackCount. Update
 * animates a trailing mana bar down to the new fill after a short pause and keeps the cooldown
 * label in step with coolDelay. Enabled and disabled looks all go through showSkillImgEnabled,
 * which fires the power effect only when the button turns from disabled to enabled. OnPress runs
 * an ordered chain of checks and either shows a failure label or asks the unit to use its skill.
 */
using System;
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class SkillButtonManager : MonoBehaviour {

	/// <summary>
	/// Local offsets for floating labels: showStr places its label at height 110 - 30 = 80, and
	/// showManaUseLabel places the mana-use label at -71.
	/// </summary>
	const float BtnOffsetX = 110;
	const float BtnOffsetY = -71;

	protected UnitCommonModel unitModel;
	protected SkillButtonStackManager stackIndicator;
	protected float maxCoolTime = 10.0f;

	UISprite iconImg;
	UISprite manaFrontImg;
	UISprite manaFrontBackImg;
	UISprite controlTypeImg;
	GameObject deadObj;
	private UILabel levelLabel;
	UILabel coolTimeLabel;
	/// <summary>
	/// Remaining cooldown in seconds, written by updateCoolTimeOnFrame and read by Update for the
	/// label and by OnPress to block presses while above zero.
	/// </summary>
	protected float coolDelay = 0.0f;
	float manaPer = 0;
	/// <summary>
	/// Stays -1 until setUnitManager finds a skill attack model or updateManaStat sets it, and
	/// updateMana shows the button enabled only while this is above zero.
	/// </summary>
	int maxMana = -1;
	protected int currentMana;
	protected int needMana;
	protected UnitManager target;
	/// <summary>
	/// isManaChange starts the trailing-bar animation in Update, and isManaChanging turns true once
	/// hpChangeWaitingTime has run out.
	/// </summary>
	protected bool isManaChange;
	protected bool isManaChanging;
	private bool isPvpMode;
	private SkillButtonPowerEffectManager effectManager;
	private GameObject powerChangeEffectPrefab;
	private GameObject powerChangeEffectObj;
	/// <summary>
	/// When true, Update calls checkSkillOnFrame every frame; only a subclass sets it.
	/// </summary>
	protected bool isCheckSkillOnFrame;

	GameObject aimButton;
	GameObject holdButton;
	GameObject normalButton;
	GameObject toggleButton;
	/// <summary>
	/// Pause before the trailing mana bar starts to move, reset to 0.4 seconds each time the bar
	/// catches up.
	/// </summary>
	float hpChangeWaitingTime = 0.4f;
	GameObject effect;
	GameObject toggleSwitch;
	GameObject toggleSwitchChild;
	GameObject battleMercenaryAddItem;
	GameObject queenPoisonObj;
	UILabel queenPoisonLabel;

	/// <summary>
	/// Looks up child widgets by fixed names, so "HP", "Label", "Front" and their children must
	/// exist; only "deadimg" is optional. It also sets up the effect manager to circle at radius
	/// 45, starting hidden. setUnitManager calls this again, so all lookups and the effect setup
	/// run a second time.
	/// </summary>
	void Awake() {
		Transform trans = transform;
		Transform hpTrans = trans.FindChild("HP");
		Transform labelTrans = trans.FindChild("Label");
		Transform frontTrans = trans.FindChild("Front");
		iconImg = frontTrans.FindChild("icon").GetComponent<UISprite>();
		manaFrontImg = hpTrans.FindChild("front").GetComponent<UISprite>();
		manaFrontBackImg = hpTrans.FindChild("frontback").GetComponent<UISprite>();
		levelLabel = labelTrans.FindChild("Level").GetComponent<UILabel>();
		coolTimeLabel = labelTrans.FindChild("cooltime").GetComponent<UILabel>();	
		aimButton = frontTrans.FindChild("AimButton").gameObject;
		holdButton = frontTrans.FindChild("HoldButton").gameObject;
		normalButton = frontTrans.FindChild("NormalButton").gameObject;
		toggleButton = frontTrans.FindChild("ToggleButton").gameObject;
		if (frontTrans.FindChild("deadimg") != null)
			deadObj = frontTrans.FindChild("deadimg").gameObject;		
		powerChangeEffectPrefab = ResourceFactory.Load("prefabs/battleInterface/skillbuttonpowerchangeeffectPrefab") as GameObject;
		effectManager = gameObject.GetComponent<SkillButtonPowerEffectManager>();	
		effectManager.setEffectVisible(false);
		effectManager.initEffectRound(45);
		battleMercenaryAddItem = trans.FindChild("battleMercenaryAddItem").gameObject;
		queenPoisonObj = trans.FindChild("poisonStack").gameObject;
		queenPoisonLabel = trans.FindChild("poisonStack/Label").GetComponent<UILabel>();
	}

	/// <summary>
	/// The level label is filled only if setUnitManager has already set unitModel by the time Start
	/// runs.
	/// </summary>
	void Start() {
	
		if (unitModel != null)
			levelLabel.text = unitModel.level.ToString();

	}	
	
	public float getRemainSkillCoolTime() {
		return coolDelay;
	}

	private void showPowerEffect(int pile = 1) {
		showChangeEffect();
		effectManager.showEffect(pile);
	}
	
	/// <summary>
	/// The first call creates the change effect as a child; later calls replay the particle system
	/// on that instance's first child instead of creating another.
	/// </summary>
	private void showChangeEffect() {
		if (powerChangeEffectObj != null) {
			powerChangeEffectObj.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
		} else 
			powerChangeEffectObj = NGUITools.AddChild(gameObject, powerChangeEffectPrefab);
	}

	/// <summary>
	/// Only stores the values; the label and the re-enable check happen in the next Update.
	/// </summary>
	public void updateCoolTimeOnFrame(float coolDelay, float maxCoolTime) {		
		this.coolDelay = coolDelay;
		this.maxCoolTime = maxCoolTime;
	}


	void Update() {		
		// Mana display uses two bars: manaFrontImg jumps straight to the new fill in updateMana,
		// while manaFrontBackImg waits 0.4 s and then falls one full bar per second. For example,
		// from 1.0 to 0.4 it waits 0.4 s, drops for 0.6 s, then snaps to 0.4. If mana rose, the
		// first moving frame already lies below manaPer, so the back bar snaps up at once.
		if(isManaChange) {
			if(isManaChanging){
				float per = manaFrontBackImg.fillAmount;
				per -= Time.deltaTime;
				if(per < manaPer){
					per = manaPer;
					isManaChange = false;
					isManaChanging = false;
					hpChangeWaitingTime = 0.4f;
				}
				manaFrontBackImg.fillAmount = per;
			}
			else{
				hpChangeWaitingTime -= Time.deltaTime;
				if(hpChangeWaitingTime < 0.0f){
					isManaChanging = true;
				}
			}
		}
			

		// Rounds up, so 2.3 s shows "3" and 0.2 s shows "1"; only exactly zero shows an empty
		// label.
		int currentInt = Mathf.CeilToInt(coolDelay);
		if(coolTimeLabel.text.CompareTo(currentInt.ToString()) != 0){		
			// Without this guard, an empty label would always differ from "0" and be rewritten
			// every frame. The re-enable check below therefore runs only on the frame the text
			// changes, normally from "1" to empty.
			if (!(currentInt == 0 && coolTimeLabel.text.Length == 0)){
				if(currentInt == 0){
					coolTimeLabel.text = string.Empty;
				}
				else
					coolTimeLabel.text = "" + currentInt;
				if(coolDelay == 0 && canUse()){			
					showSkillImgEnabled(true);
				}
			}
		}
		
		if (isCheckSkillOnFrame) {
			checkSkillOnFrame();
		}
	}

	protected virtual void checkSkillOnFrame() {
		//nothing

	}


	/// <summary>
	/// Plays the change effect and floats a localized text followed by "-" and the reduction to one
	/// decimal, e.g. 3 gives "-3.0".
	/// </summary>
	public void showReduceCoolTime(float reduce) {		
		showChangeEffect();
		showStr(Lang.getString("CL00276", false) + "-" + string.Format("{0:F1}", reduce));
	}

	private void showStr(string str) {
		GameObject bufObj = CommonPool.AddChild(gameObject, "prefabs/battleInterface/buflabelPrefab");
		NGUITools.SetLayer(bufObj, LayerMask.NameToLayer("BattleInterface"));
		bufObj.transform.localPosition = new Vector3(0, BtnOffsetX - 30, -5);
		BufLabelManager bufLabel = bufObj.GetComponent<BufLabelManager>();
		bufLabel.setLabelString(str);
	}
	
	/// <summary>
	/// Maps the fill fraction across a 110-wide span centred on 20: a fill of 0 gives x = -35, 0.5
	/// gives 20, and 1 gives 75.
	/// </summary>
	private void showManaUseLabel(float labelPosPer, int damage) {
		float posX = (labelPosPer - 0.5f) * 110.0f + 20;
		float posZ = BtnOffsetY;
		GameObject bufObj = CommonPool.AddChild(gameObject, "prefabs/battleInterface/skillbuttondamagelabelPrefab");
		bufObj.transform.localPosition = new Vector3(posX, posZ, -5);
		SkillButtonDamageLabelManager bufLabel = bufObj.GetComponent<SkillButtonDamageLabelManager>();
		bufLabel.setIsChangeColor(false);
		bufLabel.init(damage);
	}

	/// <summary>
	/// The base check asks only the unit's skill controller; subclasses override it to add their
	/// own state.
	/// </summary>
	protected virtual bool canUse() {
		return target.skillController.canUseSkill();
	}

	
	/// <summary>
	/// Enabling still requires canUse to pass, while disabling is applied without checks.
	/// </summary>
	public void refreshCanUseSkill(bool isEnable) {
		if (isEnable) {			
			if (canUse()) {
				showSkillImgEnabled(true);
			}
		} else {
			showSkillImgEnabled(false);
		}
	}

	public void setButtonEffect(bool active) {
		if (effect != null) {
			if (active) {
				effect.SetActive(true);
			}
			else  {
				effect.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Does nothing until addStackIndicator has created the indicator.
	/// </summary>
	public void updateStackCount(int current, int max) {
		if (stackIndicator != null) {
			stackIndicator.updateStack(current, max);
		}
	}

	/// <summary>
	/// Creates the stack indicator once; later calls keep the existing one.
	/// </summary>
	public void addStackIndicator() {
		if (stackIndicator == null) {
			GameObject resourceObj = ResourceFactory.Load("prefabs/battleInterface/skillbuttonstackPrefab") as GameObject;
			GameObject tempObj = NGUITools.AddChild(gameObject, resourceObj);
			if (tempObj != null) {
				stackIndicator = tempObj.GetComponent<SkillButtonStackManager>();			}
		}
	}
	
	/// <summary>
	/// Fill is remaining mana over the maximum, e.g. 30 / 120 = 0.25. Setting isManaChange starts
	/// the trailing-bar animation in Update. A non-zero usingMana floats a label at the new fill
	/// position.
	/// </summary>
	public virtual void updateMana(int remainMana, int usingMana = 0) {			
		float per = remainMana / (float)maxMana;
		currentMana = remainMana;
		manaPer = per;
		manaFrontImg.fillAmount = manaPer;
		isManaChange = true;
		if (canUse() && maxMana > 0) {
			showSkillImgEnabled(true);
		}
		else {
			showSkillImgEnabled(false);
		}
		if (usingMana != 0) {
			showManaUseLabel(manaPer , usingMana);			
		}
	}

	public void updateManaColor(Color color) {
		manaFrontImg.color = color;
	}

	/// <summary>
	/// Provoke forces the gray look even when enabled is asked for. In PvP mode the icon colour is
	/// left as setClicked or setUnitManager set it. previousEnabled makes the power effect fire
	/// only on a change from disabled to enabled.
	/// </summary>
	public void showSkillImgEnabled(bool isEnabled) {		
		if (!isEnabled || target.bufModel.isProvoke) {
			iconImg.color = Color.gray;			
			if (effectManager != null)
				effectManager.setEffectVisible(false);
			previousEnabled = false;
		} else {
			
			if (!isPvpMode) {
				iconImg.color = Color.white;
			}

			if (!previousEnabled) {
				if (effectManager != null) {
					effectManager.setEffectVisible(true);
					showPowerEffect();
				}
				previousEnabled = true;
			}
		}
	}

	protected bool checkFindEnemyInMyRange() {
		return target.isCheckEnemyInsideSkillRange();
	}

	/// <summary>
	/// false marks PvP mode, grays the icon and turns off the collider so presses stop arriving;
	/// true reverses all three.
	/// </summary>
	public virtual void setClicked(bool isClick) {
		if (isClick) {
			isPvpMode = false;
			iconImg.color = Color.white;
		} else {
			isPvpMode = true;
			iconImg.color = Color.gray;
		}
		
		GetComponent<BoxCollider>().enabled = isClick;
	}

	public virtual void setUnitManager(UnitManager unitManager, float coolTime) {					
		// Runs Awake first so the widget references exist before they are used below.
		Awake();
		target = unitManager;
										
		if (unitManager.getBattle() != null) {
			
			// PvP, relay PvP and guild-war battles start with input off and PvP mode on, except
			// PvpProto01BattleManager battles.
			if (unitManager.getBattle() is PvpBattleManager 
			    || unitManager.getBattle() is RelayPvpBattleManager
			    || unitManager.getBattle() is GuildWarBattleManager) {
				if (!(unitManager.getBattle() is PvpProto01BattleManager)) {
					isPvpMode = true;
					GetComponent<BoxCollider>().enabled = false;
				}
			}
		}

		unitModel = unitManager.commonModel;	
		maxCoolTime = coolTime;

		// Without a skill attack model, maxMana stays -1 and the button stays disabled.
		if(unitManager.atkModelManager.skillAttackModel1 != null){
			maxMana = unitManager.getMaxMana();
			needMana = unitManager.getNeedMana();
		}

		string iconName = unitManager.baseStatModel.prefabs;
		playerCostume costume = ServerData.getUseCostume(unitManager.commonModel.serverId);
		// An equipped costume replaces the unit's prefab name as the icon sprite and atlas.
		if(costume != null){
			iconName = costume.costume_id;
		}
		iconImg.atlas = ServerData.changeStringToAtlas(iconName);
		iconImg.spriteName = iconName;
	
		// Checks are tried in order: hold or charging, then toggle, then aim, then normal. The
		// normal branch leaves effect null, so setButtonEffect does nothing for it.
		if (unitManager.commonModel.isHoldControlUnit || unitManager.commonModel.isChargingUnit) {			
			aimButton.SetActive(false);
			holdButton.SetActive(true);
			normalButton.SetActive(false);
			toggleButton.SetActive(false);
			effect = holdButton.transform.FindChild("Effect").gameObject;
		} else if (unitManager.commonModel.isToggleControlUnit || unitManager.commonModel.isSkillToggleControlUnit) {			
			aimButton.SetActive(false);
			holdButton.SetActive(false);
			normalButton.SetActive(false);
			toggleButton.SetActive(true);
			effect = toggleButton.transform.FindChild("Effect").gameObject;
			toggleSwitch = toggleButton.transform.FindChild("Switch").gameObject;
			toggleSwitchChild = toggleSwitch.transform.FindChild("SwitchChild").gameObject;
		} else if (unitManager.commonModel.isAimControlUnit) {			
			aimButton.SetActive(true);
			holdButton.SetActive(false);
			normalButton.SetActive(false);
			toggleButton.SetActive(false);
			effect = aimButton.transform.FindChild("Effect").gameObject;
		} else {			
			aimButton.SetActive(false);
			holdButton.SetActive(false);
			normalButton.SetActive(true);
			toggleButton.SetActive(false);
		}

		currentMana = unitManager.commonModel.currentMana;
		// Passes 0 used mana so no mana-use label appears during setup.
		updateMana(unitManager.commonModel.currentMana, 0);

		if (unitManager.commonModel.isMercenery) {
			battleMercenaryAddItem.SetActive(true);
		} else {
			battleMercenaryAddItem.SetActive(false);
		}
	}

	/// <summary>
	/// Starts false, so the first enable also plays the power effect.
	/// </summary>
	private bool previousEnabled;
	
	/// <summary>
	/// Zeros the cooldown both here and in the controller. showSkillImgEnabled sets the icon gray
	/// first, and the darker 0.2 gray is applied after it, overriding that colour.
	/// </summary>
	public void deadCallback() {		
		coolDelay = 0;
		target.skillController.setCoolTimeZero();
		showSkillImgEnabled(false);
		coolTimeLabel.text = string.Empty;
		iconImg.color = new Color(0.2f, 0.2f, 0.2f);
		if (deadObj != null)
			deadObj.SetActive(true);
		if (effect != null) {
			effect.SetActive(false);
		}		
	}

	public bool canUseSkiill() {
		return canUse();
	}

	/// <summary>
	/// Only stores the values; the bar changes at the next updateMana.
	/// </summary>
	public void updateManaStat(int max, int need) {
		maxMana = max;
		needMana = need;
	}

	/// <summary>
	/// A null code shows nothing.
	/// </summary>
	protected void showFailMessage(string messageCode) {
		if (messageCode != null) {
			string message = Lang.getString(messageCode, false);
			GameObject labelObj = CommonPool.AddChild(gameObject, "prefabs/battleInterface/notenoughpower");
			NotEnoughPowerLabel label = labelObj.GetComponent<NotEnoughPowerLabel>();
			label.setLabelTxt(message);
		}
	}

	void OnPress(bool isPressed) {
		if (isPressed) {
			// A press is ignored while the unit is dead. Otherwise the checks run in this order:
			// skill disabled in battle, provoke, too little mana (skipped for aim-control units),
			// cooldown, enemy out of range (only when the skill's range is above zero), then
			// canUse. Each failing check shows its own message.
			if (target.currentState != UnitManager.UNIT_STATE.DEAD) {
				if (!target.skillController.IsSkillEnabledInBattle) {
					showFailMessage("CL00287");					
				} else if (target.bufModel.isProvoke) {
					showFailMessage("CL02837");
				} else if (currentMana < needMana && !unitModel.isAimControlUnit) {
					showFailMessage("CL00285");
				} else if (coolDelay > 0) {
					showFailMessage("CL00286");
				} else if (target.atkModelManager.skillAttackModel1.attackRange > 0 && !checkFindEnemyInMyRange()) {
					showFailMessage("CL00288");
				} else if (canUse()) {
					target.useSkill(1);
				}
			}
		} else {
			// Releasing fires the held skill only for hold or charging units, and this path does
			// not check whether the unit is dead.
			if (unitModel.isHoldControlUnit || unitModel.isChargingUnit) {
				if (canUse()) {
					target.shotHoldingSkill(1);
				}
			}
		}
	}

	/// <summary>
	/// Gives the controller a one-second cooldown and grays the icon; Update re-enables the icon
	/// once coolDelay comes back to zero.
	/// </summary>
	public void skillRetryChanceDelay() {
		target.skillController.setCoolDelay(1.0f);
		showSkillImgEnabled(false);		
	}

	public virtual float getChargingRate() {
		return 1.0f;
	}

	/// <summary>
	/// A count of zero or less hides the poison stack and clears its label.
	/// </summary>
	public void setQueenPoison(int count) {
		queenPoisonObj.SetActive(count > 0);
		queenPoisonLabel.text = count > 0 ? count.ToString() : string.Empty;
	}
}
