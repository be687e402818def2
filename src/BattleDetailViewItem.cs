/*
 * Fills one row of the battle breakdown for a single unit: its picture, stars, type, name, level,
 * enchant and battle point, plus one chosen stat with its share of the side's total and a bar that
 * fills up to that share over about a second. setData is called right after the row is
 * instantiated, once Awake has found the widgets, and sets the stat, card background and badges.
 * Start later draws the picture and the unit's details. Update grows the bar while isGrowing is
 * set, and resetAmount restarts that growth each time the dialog switches tabs.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;
public class BattleDetailViewItem : MonoBehaviour {

	private UISprite unitImg;
	private UISprite starImg;
	private UISprite typeImg;
	private UISprite dealFrontImg;
	private UILabel unitNameLabel;
	private UILabel unitEnchantLabel;
	private UILabel battlePointLabel;
	private UILabel damageLabel;
	private UILabel levelLabel;

	private UISprite unitCardBgSprite;
	
	/// <summary>
	/// totalAmount is the side's total for infoType and becomes the denominator of the percentage;
	/// isEnemy chooses which costume source Start uses.
	/// </summary>
	public void setData(UnitManager unit, long totalAmount, selectedBattleDialogInfo.Type infoType = selectedBattleDialogInfo.Type.DAMAGE, bool isEnemy = false){
		this.isEnemy = isEnemy;
		this.unit = unit;
		this.totalAmount = totalAmount;
		this.selectedInfoType = infoType;
		UnitCommonModel commonModel = this.unit.commonModel;
		this.levelLabel.text = commonModel.level.ToString();

		// Counts the three open flags, from 0 to 3; two open flags give the sprite LimitBG2, and
		// with none the background sprite is left unchanged.
		int limitCount = 0;
		if (commonModel.isAccOpen1)
			limitCount++;
		if (commonModel.isAccOpen2)
			limitCount++;
		if (commonModel.isAccOpen3)
			limitCount++;
		
		if (limitCount > 0){
			this.unitCardBgSprite.spriteName = "LimitBG" + limitCount;
		}

		if (!string.IsNullOrEmpty(this.unit.baseStatModel.apo_buf1)){
			this.specialAddSpriteObj.gameObject.SetActive(true);
		}else{
			this.specialAddSpriteObj.gameObject.SetActive(false);
		}
		
		// A null enemyRole, or any value other than champion or boss, hides the whole badge; each
		// null check comes before CompareTo, so a missing role does not throw.
		if(commonModel.enemyRole != null && commonModel.enemyRole.CompareTo("champion")==0){
			this.enemyGrade.SetActive(true);
			this.champion.SetActive(true);
			this.boss.SetActive(false);
		}else if(commonModel.enemyRole != null && commonModel.enemyRole.CompareTo("boss")==0){
			this.enemyGrade.SetActive(true);
			this.champion.SetActive(false);
			this.boss.SetActive(true);
		}else{
			this.enemyGrade.SetActive(false);
		}
		
		// Recomputes the stat and restarts the bar, which is how a reused enemy row follows a tab
		// change.
		this.resetAmount();
	}
	
	/// <summary>
	/// Start runs once before the first Update and after setData, so unit is already set here.
	/// </summary>
	void Start(){
		this.isGrowing = true;
		
		UnitCommonModel commonModel = this.unit.commonModel;
		int maxGrade = commonModel.maxGrade;
		int grade = commonModel.grade;
		string thumbString = null;

		// The player costume is looked up first; for a positive serverId it is looked up again,
		// from the enemy source when this row is an enemy.
		var unitCostume = EVNEREN.ServerData.getUseCostume(commonModel.serverId);

		if (commonModel.serverId > 0){
			if (!isEnemy){
				unitCostume = EVNEREN.ServerData.getUseCostume(commonModel.serverId);
			}else{
				unitCostume = EVNEREN.ServerData.getUseEnemyCostume(commonModel.serverId);
			}
		}
		
		// The thumbnail is the costume id when a costume is found, otherwise the unit's prefab
		// name; the atlas always comes from the prefab name, so a costume sprite must exist in
		// that atlas.
		if (unitCostume != null)
		{
			thumbString = unitCostume.modelData.costume_id;
		}else{
			thumbString = this.unit.baseStatModel.prefabs;
		}
		this.unitImg.atlas = ServerData.changeStringToAtlas(this.unit.baseStatModel.prefabs);
		this.unitImg.spriteName = thumbString;
		// maxGrade is raised to grade when it is lower, so with max 4 and grade 6 the sprite
		// becomes 6Star6.
		if(maxGrade < grade){	
			maxGrade = grade;
		}
		// Without transcendance the name is max, Star, grade, as in 5Star3; with transcendance 2
		// it is 7Star2.
		string star = (commonModel.transcendance == 0) ? maxGrade + "Star" + grade : "7Star" + commonModel.transcendance;
		this.starImg.spriteName = star;
		this.starImg.MakePixelPerfect();
		this.typeImg.spriteName = this.unit.commonModel.type;
		this.unitNameLabel.text = ServerData.getUnitGradeColor(grade)+ this.unit.baseStatModel.unitName;

		this.unitEnchantLabel.text = "+" + commonModel.weapon_enchantLevel; 
		
		this.battlePointLabel.text = commonModel.battlePoint.ToString();
		
		// Same stat and percentage that resetAmount computes, repeated here for the first display.
		long amount = 0;
		string title = null;
		switch (selectedInfoType){
			case selectedBattleDialogInfo.Type.DAMAGE:
				title = Lang.getString("CL02580");
				amount = this.unit.ResultModel.attackDamage;
				break;
			case selectedBattleDialogInfo.Type.HITEDDAMAGE:
				title = Lang.getString("CL02581");
				amount = this.unit.ResultModel.hittedDamage;
				break;
			case selectedBattleDialogInfo.Type.HEAL:
				title = Lang.getString("CL02582");
				amount = this.unit.ResultModel.healValue;
				break;
		}
		this.dealtitle.text = title;
		// A zero or negative amount shows 0% and skips the division.
		if(amount <= 0){
			this.dealRatio = 0.0f;
		}else{
			// Rounds to one decimal place: 1 of 3 gives 0.3333, times 1000 is 333.3, which rounds
			// to 333, and divided by 10 gives 33.3.
			this.dealRatio = amount/(float)this.totalAmount;
			this.dealRatio = Mathf.Round(this.dealRatio * 1000)/10;
		}

		if (this.unit.IsEnemy)
		{
			this.dealFrontImg.spriteName = "Deal2";
		}

		this.dealFrontImg.fillAmount = 0.0f;
		
		this.damageLabel.text = amount +" (" + this.dealRatio + "%)"; 
		
		
	}
	
	/// <summary>
	/// Finds the row's widgets by child path; setData writes to them, so this must run before
	/// setData.
	/// </summary>
	private void Awake(){
		Transform trans = this.transform;
		this.dealFrontImg = trans.FindChild("Dealcheck").FindChild("front").GetComponent<UISprite>();
		Transform labels = trans.FindChild("Label");		
		this.battlePointLabel = labels.FindChild("bpvalue").GetComponent<UILabel>();
		this.damageLabel = labels.FindChild("dealvalue").GetComponent<UILabel>();
		this.unitNameLabel = labels.FindChild("name").GetComponent<UILabel>();
		this.unitEnchantLabel = labels.FindChild("upgrade").GetComponent<UILabel>();
		this.levelLabel = labels.FindChild("level").GetComponent<UILabel>();
		this.dealtitle = labels.FindChild("dealtitle").GetComponent<UILabel>();
		this.typeImg = trans.FindChild("Position").FindChild("type").GetComponent<UISprite>();
		this.starImg = trans.FindChild("starcontainer").FindChild("star").GetComponent<UISprite>();
		this.unitImg = trans.FindChild("Unit").FindChild("unitimg").GetComponent<UISprite>();
		
		this.enemyGrade = base.transform.FindChild("EnemyGrade").gameObject;
		this.boss = this.enemyGrade.transform.FindChild("boss").gameObject;
		this.champion = this.enemyGrade.transform.FindChild("champion").gameObject;
		this.unitCardBgSprite = base.transform.FindChild("Unit").FindChild("UnitcardBG").GetComponent<UISprite>();
		this.specialAddSpriteObj = base.transform.FindChild("Unit/DisciplesBG").gameObject;
	}

	private GameObject specialAddSpriteObj;
	
	private UnitManager unit;
	private UILabel dealtitle;
	private long totalAmount;
	
	/// <summary>
	/// deltaTime counts up to maxDelay, and their ratio scales the bar from empty up to dealRatio.
	/// </summary>
	private float deltaTime = 0;
	
	private float maxDelay = 1.0f;
	private bool isGrowing;
	private float dealRatio;

	private GameObject enemyGrade;
	private GameObject boss;
	private GameObject champion; 
	
	private selectedBattleDialogInfo.Type selectedInfoType;
	
	private bool isEnemy;
	
	void Update(){
		if(this.isGrowing){
			this.deltaTime += Time.deltaTime;
			if(this.deltaTime > this.maxDelay){
				this.deltaTime = this.maxDelay;
				this.isGrowing = false;
			}
			// dealRatio is a percentage, so dividing by 100 gives the fill: halfway through with
			// 25% the bar is 0.125 full, and it ends at 0.25.
			float amount = ((this.deltaTime/this.maxDelay) * this.dealRatio)/100;
			this.dealFrontImg.fillAmount = amount;
		}
	}

	void resetAmount(){
		this.isGrowing = true;
		// The clock starts at this frame's deltaTime and stops one second later, so the bar takes
		// about a second to fill from empty whatever the frame time.
		this.maxDelay = Time.deltaTime + 1.0f;
		this.deltaTime = Time.deltaTime;
		long amount = 0;
		string title = null;
		switch (this.selectedInfoType){
			case selectedBattleDialogInfo.Type.DAMAGE:
				title = Lang.getString("CL02580");
				amount = this.unit.ResultModel.attackDamage;
				break;
			case selectedBattleDialogInfo.Type.HITEDDAMAGE:
				title = Lang.getString("CL02581");
				amount = this.unit.ResultModel.hittedDamage;
				break;
			case selectedBattleDialogInfo.Type.HEAL:
				title = Lang.getString("CL02582");
				amount = this.unit.ResultModel.healValue;
				break;
		}
		this.dealtitle.text = title;
		if(amount <= 0){
			this.dealRatio = 0.0f;
		}else{
			this.dealRatio = amount/(float)this.totalAmount;
			this.dealRatio = Mathf.Round(this.dealRatio * 1000)/10;
		}

		if (this.unit.IsEnemy)
		{
			// Enemy units use the Deal2 bar sprite; nothing sets the name back, so a row keeps
			// Deal2 once it has been set.
			this.dealFrontImg.spriteName = "Deal2";
		}

		this.dealFrontImg.fillAmount = 0.0f;
		this.damageLabel.text = amount +" (" + this.dealRatio + "%)"; 
	}
}
