/*
 * Awake caches the panel's child labels and experience slider by path, and init then fills them
 * for one unit. The unit's base stat entry gives the name, the unit model gives the level,
 * experience and four calculated stats, and the attack manager gives the first skill's name. init
 * relies on Awake having run first.
 */
using UnityEngine;
using EVNEREN;

/// <summary>
/// The unit summary at the top of the hero screens: name, level and experience, and the main stats
/// with the share that equipment, runes and accessories add. isOther: another player's unit (no
/// experience bar).
/// </summary>
public class BasicInfoPanel : MonoBehaviour
{
	private UILabel nameLabel;
	private UILabel levelLabel;
	private UILabel expLabel;
	private UISlider expSlider;
	private UILabel atkLabel;
	private UILabel hpLabel;
	private UILabel pdefLabel;
	private UILabel mdefLabel;
	private UILabel skillLabel;

	void Awake()
	{
		nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
		levelLabel = transform.FindChild("LevelLabel").GetComponent<UILabel>();
		expSlider = transform.FindChild("ExpSlider").GetComponent<UISlider>();
		expLabel = expSlider.transform.FindChild("ExpLabel").GetComponent<UILabel>();
		atkLabel = transform.FindChild("AtkLabel").GetComponent<UILabel>();
		hpLabel = transform.FindChild("HpLabel").GetComponent<UILabel>();
		pdefLabel = transform.FindChild("PDefLabel").GetComponent<UILabel>();
		mdefLabel = transform.FindChild("MDefLabel").GetComponent<UILabel>();
		skillLabel = transform.FindChild("SkillLabel").GetComponent<UILabel>();
	}

	public void init(UnitCommonModel common, AttackModelManager atkManager, bool isOther)
	{
		// The lookup key is unitId followed by grade, the same key the hero buttons build.
		UnitBaseStatModel stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId + common.grade];
		nameLabel.text = ServerData.getUnitNameColor(common.grade) + stat.unitName;
		levelLabel.text = "Lv." + common.level;
		expSlider.gameObject.SetActive(!isOther);
		// The maxExp check keeps the division from running on zero. For example, 30 of 120 sets
		// the slider to 0.25. For another player's unit the slider stays hidden and its old values
		// stay untouched.
		if(!isOther && common.maxExp > 0) {
			expSlider.value = common.currentExp / (float)common.maxExp;
			expLabel.text = common.currentExp + "/" + common.maxExp;
		}
		atkLabel.text = common.calculatedUnitAtk.ToString();
		hpLabel.text = common.calculatedUnitMaxHp.ToString();
		pdefLabel.text = common.calculatedUnitPDef.ToString();
		mdefLabel.text = common.calculatedUnitMDef.ToString();
		// Shows empty text when there is no manager or no first skill.
		skillLabel.text = atkManager != null && atkManager.skillAttackModel1 != null ? Lang.getString(atkManager.skillAttackModel1.atkName, false) : string.Empty;
	}
}
