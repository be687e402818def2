/*
 * Shows one unit's row in a raid damage breakdown. Awake looks up the child sprites and labels.
 * setData stores the unit and the raid's total damage and shows the boss or champion badge. Start
 * fills the row from the unit's models and works out its share of the total. Update then animates
 * the damage bar. setData has to run before Start, because Start reads the unit and total it
 * stores.
 */
using UnityEngine;

public class PersonalRaidDetailViewItem : MonoBehaviour {

	private UISprite unitImg;
	private UISprite unitBgImg;
	private UISprite starImg;
	private UISprite typeImg;
	private UISprite dealFrontImg;
	private UILabel unitNameLabel;
	private UILabel unitEnchantLabel;
	private UILabel battlePointLabel;
	private UILabel damageLabel;
	private UnitManager unit;
	private long totalDamage;
	private float deltaTime;
	private bool isGrowing;
	private float dealRatio;
	/// <summary>
	/// Seconds the damage bar takes to grow from empty to its final fill.
	/// </summary>
	private float maxDelay = 1.0f;

	private GameObject enemyGrade;
	private GameObject boss;
	private GameObject champion;

	void Start () {
		isGrowing = true;

		unitImg.atlas = EVNEREN.ServerData.changeStringToAtlas (this.unit.baseStatModel.prefabs);
		unitBgImg.atlas = this.unitImg.atlas;
		unitImg.spriteName = this.unit.baseStatModel.prefabs;
		unitBgImg.color = EVNEREN.ServerData.getUnitOutLineColor (unit.commonModel.grade);
		string starName = "Star";
		int maxGrade = unit.commonModel.maxGrade;
		int grade = unit.commonModel.grade;

		// Raising maxGrade keeps the star sprite name from showing a max below the current grade;
		// maxGrade 4 with grade 5 gives "5Star5".
		if(maxGrade < grade){
			maxGrade = grade;
		}
		starName = maxGrade + starName + grade;
		starImg.spriteName = starName;
		starImg.MakePixelPerfect ();
		typeImg.spriteName = unit.commonModel.type;
		unitNameLabel.text = EVNEREN.ServerData.getUnitGradeColor(grade) + this.unit.baseStatModel.unitName;
		unitEnchantLabel.text = "+" + unit.commonModel.weapon_enchantLevel;
		battlePointLabel.text = unit.commonModel.battlePoint.ToString ();
		long attackDamage = unit.ResultModel.attackDamage;

		// Zero or negative damage shows a 0% share.
		if(attackDamage <= 0){
			dealRatio = 0;
		}
		else {
			dealRatio = attackDamage / (float)this.totalDamage;
			// Percentage rounded to one decimal: 1234 of 5000 gives 0.2468, times 1000 rounds to
			// 247, divided by 10 gives 24.7.
			dealRatio = Mathf.Round(dealRatio * 1000) / 10;
		}

		if (unit.IsEnemy) {
			dealFrontImg.spriteName = "Deal2";
		}

		// The bar starts empty and Update grows it from here.
		dealFrontImg.fillAmount = 0.0f;
		damageLabel.text = unit.ResultModel.attackDamage + " (" + dealRatio + "%)";
	}

	void Awake(){
		Transform t = this.transform;
		dealFrontImg = t.FindChild ("Dealcheck").FindChild ("front").GetComponent<UISprite> ();
		Transform labelT = t.FindChild ("Label");
		battlePointLabel = labelT.FindChild ("bpvalue").GetComponent<UILabel> ();
		damageLabel = labelT.FindChild ("dealvalue").GetComponent<UILabel> ();
		unitNameLabel = labelT.FindChild ("name").GetComponent<UILabel> ();
		unitEnchantLabel = labelT.FindChild ("upgrade").GetComponent<UILabel> ();
		typeImg = t.FindChild ("Position").FindChild ("type").GetComponent<UISprite> ();
		starImg = t.FindChild ("starcontainer").FindChild ("star").GetComponent<UISprite> ();
		unitImg = t.FindChild ("Unit").FindChild ("unitimg").GetComponent<UISprite> ();
		unitBgImg = t.FindChild ("Unit").FindChild ("unitbg").GetComponent<UISprite> ();

		enemyGrade = this.transform.FindChild ("EnemyGrade").gameObject;
		boss = this.enemyGrade.transform.FindChild ("boss").gameObject;
		champion = this.enemyGrade.transform.FindChild ("champion").gameObject;
	}

	public void setData(UnitManager unit, long totalDamage){
		this.unit = unit;
		this.totalDamage = totalDamage;

		UnitCommonModel unitCommonModel = unit.commonModel;

		// enemyRole must equal "champion" or "boss" exactly; null or any other value hides the
		// whole badge container.
		if (unitCommonModel.enemyRole != null && unitCommonModel.enemyRole.CompareTo ("champion") == 0) {
			enemyGrade.SetActive(true);
			champion.SetActive(true);
			boss.SetActive(false);
		} else if(unitCommonModel.enemyRole != null && unitCommonModel.enemyRole.CompareTo ("boss") == 0) {
			enemyGrade.SetActive(true);
			champion.SetActive(false);
			boss.SetActive(true);
		} else {
			enemyGrade.SetActive(false);
		}
	}

	void Update () {
		if(isGrowing){
			deltaTime += Time.deltaTime;
			
			// Clamping makes the last frame set the exact share, after which updates stop.
			if(deltaTime > maxDelay){
				deltaTime = maxDelay;
				isGrowing = false;
			}
			
			// Fill rises linearly to dealRatio/100; halfway through, a 24.7% share gives 0.1235.
			float fillAmount = (deltaTime / maxDelay) * dealRatio / 100.0f;
			
			dealFrontImg.fillAmount = fillAmount;
		}
	}
}
