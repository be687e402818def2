using UnityEngine;

/// <summary>
/// The battle part of UnitFactory: where the battle effects of a unit are found, and the rules of
/// a blow (hit, critical, damage) and of a buff taking hold.
/// </summary>
public partial class UnitFactory
{
	/// <summary>NONE: a blow. DOT: a tick of damage over time (burn, poison, bleeding).</summary>
	public enum ATTACK_TYPE { NONE, DOT }

	#region paths
	/// <summary>
	/// The skill bullet of a unit (or of its variation prefab name). A charge rate of 1.5 or more
	/// (a full charge) asks for the "_M" bullet; callers fall back to rate 1 when it is missing.
	/// </summary>
	public static string getSkillBulletPrefabPath(string unitId, float chargingRate = 1f)
	{
		return "prefabs/battle/skillbullet/" + unitId + "skillPrefab" + (chargingRate >= 1.5f ? "_M" : "");
	}

	public static string getSkillUseEffectPrefabPath(string unitId)
	{
		return "prefabs/battle/skilluseeffect/" + unitId + "skilluseeffectPrefab";
	}

	/// <summary>The normal bullet of a variation prefab name, beside the rangeObjPath of the attack data.</summary>
	public static string getBulletPrefabPath(string unitId)
	{
		return "prefabs/battle/RangeObject/" + unitId;
	}

	public static string getAimPrefabPath(string unitId)
	{
		return "prefabs/battle/aim/" + unitId + "aimPrefab";
	}

	/// <summary>The helper a unit calls up (totem, supporter), and the bullet that helper shoots.</summary>
	public static string getSupporterPrefabPath(string unitId)
	{
		return "prefabs/battle/supporter/" + unitId + "supporterPrefab";
	}

	public static string getSupporterBulletPrefabPath(string unitId)
	{
		return "prefabs/battle/supporter/" + unitId + "bulletPrefab";
	}

	/// <summary>
	/// The hit effect of a type, null for NONE (a ranged unit shows its own RangeHittedEffect). A
	/// type named after a unit keeps the unit id: C0037SKILL gives "C0037skillhittedeffectPrefab",
	/// SWORD gives "swordhittedeffectPrefab".
	/// </summary>
	public static string getHitEffectPrefabPath(AttackModel.HITEFFECT_TYPE type)
	{
		if (type == AttackModel.HITEFFECT_TYPE.NONE) {
			return null;
		}
		return "prefabs/battle/hiteffect/" + unitIdAndLowerName(type.ToString()) + "hittedeffectPrefab";
	}

	/// <summary>A unit's own 3D effect of a kind: VAMP of C0104 gives "C0104vampeffectPrefab".</summary>
	public static string get3DEffectPrefabPath(string unitId, UnitManager.EFFECT3D_TYPE type)
	{
		return "prefabs/battle/effect3D/" + unitId + type.ToString().ToLower().Replace("_", "") + "effectPrefab";
	}

	/// <summary>
	/// The stack marker over a unit: its own (C0023StackPrefab), or with isDefault the shared one of
	/// the stack buff id.
	/// </summary>
	public static string getStackEffectPath(string id, bool isDefault)
	{
		return "prefabs/battle/stackEffect/" + id + (isDefault ? "Prefab" : "StackPrefab");
	}

	public static string getStackAttackEffectPath(string unitId)
	{
		return "prefabs/battle/stackEffect/" + unitId + "StackAttackPrefab";
	}

	/// <summary>
	/// The effect while a skill charges: the shared one, or the unit's own when the skill has a
	/// special one (per variation when isVariationChargingEffect).
	/// </summary>
	public static string getSpecialChargingEffectPath(UnitBaseStatModel baseStatModel, AttackModel skillModel)
	{
		if (skillModel == null || !skillModel.isSpecialChargingEffect) {
			return "prefabs/battle/ChargingEffect/ChargingeffectPrefab";
		}
		string id = baseStatModel.prefabs + (skillModel.isVariationChargingEffect ? baseStatModel.variationAniNum.ToString() : "");
		return "prefabs/battle/ChargingEffect/" + id + "ChargingeffectPrefab";
	}

	/// <summary>
	/// The transcendance aura of a unit shown on a panel, and of a player in town. One prefab holds
	/// every level: its animation "1" to "5" is the level, which the callers set.
	/// </summary>
	public static string getTranscendanceAuraPath(int transcendance)
	{
		return transcendanceStageAura1;
	}

	public static string getTranscendanceAuraPathTown(int transcendance)
	{
		return transcendanceFriendAura1;
	}

	private static string unitIdAndLowerName(string name)
	{
		int idLength = 0;
		if (name.Length > 1 && (name[0] == 'C' || name[0] == 'L') && char.IsDigit(name[1])) {
			idLength = 1;
			while (idLength < name.Length && char.IsDigit(name[idLength])) {
				idLength++;
			}
		}
		return name.Substring(0, idLength) + name.Substring(idLength).ToLower();
	}
	#endregion

	#region blows
	/// <summary>
	/// Rolls one blow of attacker on target: -1 when the target is invincible (immune), -2 when the
	/// target's passive perfect guard stops this skill, 0 on a miss, 2 on a critical hit and 1 on a
	/// plain hit. The hit chance is the attacker's hit (unit, attack and passive) less its hit-down
	/// debuffs and less the target's evasion; the critical chance is the attacker's critical rate
	/// (unit, attack, buffs) plus the weak point marked on the target.
	/// </summary>
	public static int isHitAndCritical(UnitManager attacker, AttackModel atkModel, UnitManager target)
	{
		if (target.bufModel.isInvincible) {
			return -1;
		}
		if (atkModel.isSkill && target.pasBufModel.isSkillPerfectGuard(attacker.getCurrentSkillNumber())) {
			return -2;
		}

		float hit = attacker.commonModel.calculatedHitRate + atkModel.hitRate + attacker.pasBufModel.pasHitRatio
			- attacker.bufModel.sumHitRatioDown;
		float evade = target.commonModel.calculatedEvadeRate + target.bufModel.evadeUpRatio;
		if (Random.value >= hit - evade) {
			return 0;
		}

		float cri = attacker.commonModel.calculatedCriRate + atkModel.criRate + attacker.pasBufModel.criRate + attacker.bufModel.criRate
			- attacker.pasBufModel.pasUniqueCriRateDown + target.bufModel.weakRate;
		return Random.value < cri ? 2 : 1;
	}

	/// <summary>
	/// The damage of one blow before the target's shield, combo and passives (hittedMotion). The
	/// attack is rolled between the attacker's min and max attack (with its buffs) and scaled by the
	/// attack's rate (incRate, plus levelIncRate for each skill level above 1). Defence (physical,
	/// or magic for a magic attack) takes the share def / (damage + def) of it, after the ignore
	/// rate pierces it; an armor break on the target drops it whole. A critical adds the critical
	/// damage rate. Then the damage-up ratios of the attacker and the damage-down ratios of the
	/// target apply. A DOT tick skips defence and critical and is lowered by the dot resistance.
	/// </summary>
	public static int calculateDamage(UnitManager attacker, AttackModel atkModel, UnitManager target, bool isCritical, ATTACK_TYPE attackType = ATTACK_TYPE.NONE)
	{
		UnitCommonModel atkCommon = attacker.commonModel;
		UnitCommonModel defCommon = target.commonModel;
		UnitBufModel atkBuf = attacker.bufModel, atkPas = attacker.pasBufModel, defBuf = target.bufModel, defPas = target.pasBufModel;

		int minAtk = atkCommon.calculatedMinAtk + atkPas.minAtk + atkBuf.minAtk;
		int maxAtk = atkCommon.calculatedMaxAtk + atkPas.maxAtk + atkBuf.maxAtk;
		float damage = maxAtk > minAtk ? Random.Range(minAtk, maxAtk + 1) : maxAtk;
		damage *= 1f - atkPas.pasUniqueAtkDown - atkBuf.queenDamageDown;

		float rate = atkModel.incRate > 0f ? atkModel.incRate : 1f;
		if (atkModel.isSkill && atkCommon.skillLevel > 1) {
			rate += atkModel.levelIncRate * (atkCommon.skillLevel - 1);
		}
		damage *= rate;

		if (attackType == ATTACK_TYPE.DOT) {
			return Mathf.Max(0, Mathf.RoundToInt(damage * (1f - Mathf.Clamp01(defCommon.calculatedDotRegist))));
		}

		float def = atkModel.isMagicAttack ? defCommon.calculatedUnitMDef + defPas.mDef + defBuf.mDef : defCommon.calculatedUnitPDef + defPas.pDef + defBuf.pDef;
		float ignore = atkCommon.calculatedIgnoreRate + atkPas.ignoreRate + atkModel.ignoreRate - atkPas.pasUniqueIgnoreRateDown - defBuf.decreaseIgnoreRate;
		if (atkModel.isSkill) {
			ignore += atkPas.pasSkillIgnoreRate;
		}
		def *= (1f - Mathf.Clamp01(ignore)) * (1f - defBuf.berserkDefDownRatio);
		if (defBuf.armorBreakRate > 0f && Random.value < defBuf.armorBreakRate) {
			def = 0f;
		}
		if (def > 0f && damage > 0f) {
			damage = damage * damage / (damage + def);
		}

		if (isCritical) {
			damage *= 1f + atkCommon.calculatedCriDamRate + atkModel.criDamRate - defPas.pasCriDamageDown;
		}

		float up = atkBuf.berserkDamageUpRatio + defBuf.queenDamageUp;
		float down = defPas.pasAllDamageDownRatio + defBuf.allDamageDownRatio;
		if (atkModel.isSkill) {
			up += atkPas.skillDamageUpRatio + atkCommon.rune_itemSkillDamage - atkPas.pasUniqueSkillDmgDown;
			down += defPas.skillDamageDownRatio + defBuf.skillDamageDownRatio;
		} else {
			up += atkPas.pasNormalDamageUpRatio;
			down += defPas.pasNormalDamageDownRatio + defBuf.normalDamageDownRatio;
		}
		down += atkModel.isMagicAttack ? defPas.pasMDamageDownRatio + defBuf.mDamageDownRatio : defPas.pasPDamageDownRatio + defBuf.pDamageDownRatio;
		damage *= (1f + up) * (1f - Mathf.Clamp01(down));

		return Mathf.Max(0, Mathf.RoundToInt(damage));
	}
	#endregion

	#region buffs
	/// <summary>The chance of a buff at its level: successRate, plus successRateUp per level above 1.</summary>
	private static float getSuccessRate(BufCompnentData data)
	{
		return data.successRate + data.successRateUp * (data.bufLevel - 1);
	}

	/// <summary>Whether a passive fires this time.</summary>
	public static bool isPassiveSuccess(BufCompnentData data)
	{
		return Random.value < getSuccessRate(data);
	}

	/// <summary>Whether a buff takes hold on target (an ally: it has nothing to resist).</summary>
	public static bool isBufSuccess(UnitManager target, BufCompnentData data)
	{
		return Random.value < getSuccessRate(data);
	}

	/// <summary>Whether caster's debuff takes hold on target, less the target's resistance to it.</summary>
	public static bool isDebufSuccess(UnitManager caster, BufCompnentData data, UnitManager target)
	{
		return Random.value < getSuccessRate(data) - BufFactory.getRegistValue(data.bufId, target);
	}
	#endregion
}
