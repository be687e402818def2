/*
 * Holds one unit's own copies of its passive and attack buff data and turns battle events into
 * buff applications. init must run first. It clones up to six passives at levels taken from the
 * unit's skill and passive levels, then clones the debuffs of the normal attack and the first
 * skill. Last, it scans the passive slots in order to collect at most three apo buffs and the
 * first stack passive. Each hook calls fire, which rolls every passive whose invoke matches and
 * applies it to this unit or to the target. The stack counter, the counting flag and the threshold
 * flags persist across hook calls.
 */
using UnityEngine;
using EVNEREN;

/// <summary>
/// A unit's passives and attack buffs, taken from its PassiveBufModel and attack models: the six
/// passive slots, the buffs its normal attack and skill lay on a target, the special hero ("apo")
/// buffs and a stacking passive. Each passiveOnX hook fires the passives whose invoke is X, with
/// their success rate, through BufFactory.
/// </summary>
public class UnitPassiveManager
{
	/// <summary>
	/// A slot is null when the model is absent, its id is zero or negative, or the buff table entry
	/// is not a BufCompnentData.
	/// </summary>
	public BufCompnentData passive1, passive2, passive3, passive4, passive5, passive6;
	/// <summary>
	/// Clones of the normal attack's three debuff ids at the unit's level; unset ids leave null.
	/// </summary>
	public BufCompnentData normalAttack1, normalAttack2, normalAttack3;
	/// <summary>
	/// Clones of the first skill's three debuff ids, made at the skill level rather than the unit
	/// level.
	/// </summary>
	public BufCompnentData skillAttack1, skillAttack2, skillAttack3;
	/// <summary>
	/// The first three passives in slot order that have a non-empty is_apobuf; any later ones are
	/// not kept.
	/// </summary>
	public BufCompnentData apo_buf1, apo_buf2, apo_buf3;
	/// <summary>
	/// The first passive in slot order whose invoke is one of the five stack invokes; only this one
	/// counts stacks.
	/// </summary>
	public BufCompnentData currentStackData;

	private UnitManager unit;
	/// <summary>
	/// Starts empty so fire does nothing before init; after init it always has six entries, any of
	/// which may be null.
	/// </summary>
	private BufCompnentData[] passives = new BufCompnentData[0];
	/// <summary>
	/// Capped at the stack passive's maxstack; isStackCounting turns false when the cap is reached
	/// or the stack is reset, and only setStackCountStart turns it back on.
	/// </summary>
	private int stackCount;
	private bool isStackCounting = true;
	private int criCountDown;
	/// <summary>
	/// Last state seen by threshold for each hook; a hook fires only on a false-to-true change.
	/// </summary>
	private bool isUnderHp50, isUnderHp30, isUnderHp10, isUnderMp50, isUnderMp30, isUnderMp10;
	private bool isOverHp70, isConditionUnderHp30;

	public void init(UnitManager unit, PassiveBufModel model)
	{
		this.unit = unit;
		// Without a model all six slots stay null, but passives is still built below, so the hooks
		// see six nulls.
		if (model != null) {
			passive1 = makeBuf(model.passive1Id, model);
			passive2 = makeBuf(model.passive2Id, model);
			passive3 = makeBuf(model.passive3Id, model);
			passive4 = makeBuf(model.passive4Id, model);
			passive5 = makeBuf(model.passive5Id, model);
			passive6 = makeBuf(model.passive6Id, model);
		}
		// This order sets the scan order for the apo buffs and the stack passive below, and the
		// order in which fire tries the passives.
		passives = new BufCompnentData[] { passive1, passive2, passive3, passive4, passive5, passive6 };
		// A null attack model leaves its three slots null.
		AttackModel normal = unit.atkModelManager.normalAttackModel;
		AttackModel skill = unit.atkModelManager.skillAttackModel1;
		if (normal != null) {
			// Normal attack debuffs are made at the unit level; makeBuf raises any level below 1
			// to 1.
			normalAttack1 = makeBuf(normal.debufId1, unit.commonModel.level);
			normalAttack2 = makeBuf(normal.debufId2, unit.commonModel.level);
			normalAttack3 = makeBuf(normal.debufId3, unit.commonModel.level);
		}
		if (skill != null) {
			skillAttack1 = makeBuf(skill.debufId1, unit.commonModel.skillLevel);
			skillAttack2 = makeBuf(skill.debufId2, unit.commonModel.skillLevel);
			skillAttack3 = makeBuf(skill.debufId3, unit.commonModel.skillLevel);
		}
		BufCompnentData[] apo = new BufCompnentData[3];
		int apoCount = 0;
		for (int i = 0; i < passives.Length; i++) {
			BufCompnentData data = passives[i];
			if (data == null) {
				continue;
			}
			// A passive can be both an apo buff and the stack passive; once three apo buffs are
			// found, later slots are still checked for the stack passive.
			if (!string.IsNullOrEmpty(data.is_apobuf) && apoCount < 3) {
				apo[apoCount++] = data;
			}
			if (currentStackData == null && isStackInvoke(data.invoke)) {
				currentStackData = data;
			}
		}
		// apo always has three entries, so unfilled ones assign null.
		apo_buf1 = apo[0];
		apo_buf2 = apo[1];
		apo_buf3 = apo[2];
	}

	private static bool isStackInvoke(BufCompnentData.INVOKE invoke)
	{
		return invoke == BufCompnentData.INVOKE.STACK_HITTED || invoke == BufCompnentData.INVOKE.STACK_NORMAL_ATTACK
			|| invoke == BufCompnentData.INVOKE.STACK_IM_SKILL_USE || invoke == BufCompnentData.INVOKE.STACK_MINE_DEAD
			|| invoke == BufCompnentData.INVOKE.STACK_ATTACK_ENEMY_HITTED;
	}

	/// <summary>A passive's own copy at the level of the list that holds it (active, passive 1..3).</summary>
	private BufCompnentData makeBuf(int passiveId, PassiveBufModel model)
	{
		// An id of zero or less marks an empty slot.
		if (passiveId <= 0) {
			return null;
		}
		int level = 1;
		UnitCommonModel common = unit.commonModel;
		// The lists are checked in this order, so an id found in several lists takes the first
		// match's level; an id in none of them stays at level 1.
		if (model.activeBufList.Contains(passiveId)) {
			level = common.skillLevel;
		} else if (model.bufList1.Contains(passiveId)) {
			level = common.passiveLevel1;
		} else if (model.bufList2.Contains(passiveId)) {
			level = common.passiveLevel2;
		} else if (model.bufList3.Contains(passiveId)) {
			level = common.passiveLevel3;
		}
		return makeBuf(passiveId.ToString(), level);
	}

	private static BufCompnentData makeBuf(string bufId, int level)
	{
		if (string.IsNullOrEmpty(bufId)) {
			return null;
		}
		// An entry of another type becomes null through as, and the slot stays empty.
		BufCompnentData data = ServerData.bufid2BufComponentDataHash[bufId] as BufCompnentData;
		if (data == null) {
			return null;
		}
		BufCompnentData clone = data.makeClone();
		// Levels of 0 or less become 1, e.g. a skillLevel of 0 gives bufLevel 1.
		clone.bufLevel = Mathf.Max(level, 1);
		return clone;
	}

	public void bufOrDebufMotion(UnitManager caster, BufCompnentData bufData, bool isPassive, int damage)
	{
		// Null data is ignored, so callers may pass empty slots.
		if (bufData != null) {
			BufFactory.addBufComponent(unit, caster, bufData, isPassive, true, damage);
		}
	}

	/// <summary>
	/// Fires every passive of this invoke that rolls its success rate: a buff on this unit, a debuff on
	/// the target when there is one.
	/// </summary>
	private void fire(BufCompnentData.INVOKE invoke, UnitManager target = null)
	{
		for (int i = 0; i < passives.Length; i++) {
			BufCompnentData data = passives[i];
			// Each matching passive makes its own success roll, so of two matching passives
			// either, both or neither may apply.
			if (data == null || data.invoke != invoke || !UnitFactory.isPassiveSuccess(data)) {
				continue;
			}
			// Buffs, and debuffs when there is no target, land on this unit; a debuff with a
			// target goes through the target's manager with this unit as the caster.
			if (data.isBuf || target == null) {
				bufOrDebufMotion(unit, data, true, 0);
			} else {
				target.passiveManager.bufOrDebufMotion(unit, data, true, 0);
			}
		}
	}

	/// <summary>A passive forced on the attacker, bypassing the slots (a counter effect).</summary>
	public void calculateForcePassive(UnitManager attacker, BufCompnentData data)
	{
		// Rolls on the given data directly; on success the effect is added through the attacker's
		// manager, with this unit as the caster.
		if (UnitFactory.isPassiveSuccess(data)) {
			attacker.passiveManager.bufOrDebufMotion(unit, data, true, 0);
		}
	}

	#region hooks
	public void passiveOnAlways(bool isPvp) { fire(BufCompnentData.INVOKE.ALWAYS); }
	/// <summary>
	/// A skill use both fires IM_SKILL_USE passives and counts toward a stack passive of that kind.
	/// </summary>
	public void passiveOnImSkillUse() { fire(BufCompnentData.INVOKE.IM_SKILL_USE); countStack(BufCompnentData.INVOKE.STACK_IM_SKILL_USE); }
	public void passiveOnMineSkillUse(UnitManager caster) { fire(BufCompnentData.INVOKE.MINE_SKILL_USE); }
	public void passiveOnEnemySkillUse() { fire(BufCompnentData.INVOKE.ENEMY_SKILL_USE); }
	/// <summary>
	/// A hit advances both stack kinds; countStack ignores the one that doesn't match the stack
	/// passive.
	/// </summary>
	public void passiveOnHitted(UnitManager attacker) { fire(BufCompnentData.INVOKE.HITTED, attacker); countStack(BufCompnentData.INVOKE.STACK_HITTED); countStack(BufCompnentData.INVOKE.STACK_ATTACK_ENEMY_HITTED); }
	/// <summary>
	/// The attacker is passed as the target, so IM_DEAD debuffs go to the unit that dealt the hit.
	/// </summary>
	public void passiveOnImDead(UnitManager attacker) { fire(BufCompnentData.INVOKE.IM_DEAD, attacker); }
	public void passiveOnImBeforeDead() { fire(BufCompnentData.INVOKE.IM_BEFORE_DEAD); }
	public void passiveOnMineDead(UnitManager dead) { fire(BufCompnentData.INVOKE.MINE_DEAD); countStack(BufCompnentData.INVOKE.STACK_MINE_DEAD); }
	public void passiveOnAttackCri() { fire(BufCompnentData.INVOKE.ATTACK_CRI); }
	public void passiveOnFinalHit() { fire(BufCompnentData.INVOKE.FINAL_HIT); }
	public void passiveOnFinalHitSkill() { fire(BufCompnentData.INVOKE.FINAL_HIT_SKILL); }
	public void passiveOnHeal() { fire(BufCompnentData.INVOKE.HEAL); }
	public void passiveOnHealMp() { fire(BufCompnentData.INVOKE.HEAL_MP); }
	public void passiveOnImSkillCancel() { fire(BufCompnentData.INVOKE.IM_SKILL_CANCEL); }
	public void passiveOnImSkillWarning() { fire(BufCompnentData.INVOKE.IM_SKILL_WARNING); }
	public void passiveOnImSkillHitted() { fire(BufCompnentData.INVOKE.IM_SKILL_HITTED); }
	public void passiveOnCounterHit(UnitManager attacker, int damage) { fire(BufCompnentData.INVOKE.COUNTER_HIT, attacker); }
	public void passiveOnCounterNormalHit(UnitManager attacker, int damage) { fire(BufCompnentData.INVOKE.COUNTER_NORMAL_HIT, attacker); }
	public void passiveOnParalAttackHitted() { fire(BufCompnentData.INVOKE.PARAL_ATTACK_HITTED); }
	public void passiveOnSpecialTimingAttack(UnitManager target) { fire(BufCompnentData.INVOKE.SPECIAL_TIMING_ATTACK, target); }
	/// <summary>
	/// Normal attacks only count stacks; no passive fires here.
	/// </summary>
	public void passiveOnNormalAttack(UnitManager target = null) { countStack(BufCompnentData.INVOKE.STACK_NORMAL_ATTACK); }
	// Every hit lands here; the invoke table has no hook for all attacks, so nothing fires.
	public void passiveOnAllAttack(UnitManager target) { }
	public void passiveOnImAttackEnemyBurn() { fire(BufCompnentData.INVOKE.IM_ATTACK_ENEMY_BURN); }
	public void passiveOnImAttackEnemyPoison() { fire(BufCompnentData.INVOKE.IM_ATTACK_ENEMY_POISON); }
	public void passiveOnImAttackEnemyBleed() { fire(BufCompnentData.INVOKE.IM_ATTACK_ENEMY_BLEED); }
	public void passiveOnImAttackEnemyParal() { fire(BufCompnentData.INVOKE.IM_ATTACK_ENEMY_PARAL); }
	public void passiveOnImAttackEnemyFrozen() { fire(BufCompnentData.INVOKE.IM_ATTACK_ENEMY_FROZEN); }
	public void passiveOnImAttackEnemyStun() { fire(BufCompnentData.INVOKE.IM_ATTACK_ENEMY_STUN); }
	// No passive is invoked by fear yet: the invoke table has no fear hook.
	public void passiveOnImAttackEnemyFear() { }
	public void passiveOnImSkillEnemyBurn() { fire(BufCompnentData.INVOKE.IM_SKILL_ENEMY_BURN); }
	public void passiveOnImSkillEnemyPoison() { fire(BufCompnentData.INVOKE.IM_SKILL_ENEMY_POISON); }
	public void passiveOnImSkillEnemyBleed(UnitManager target) { fire(BufCompnentData.INVOKE.IM_SKILL_ENEMY_BLEED, target); }
	public void passiveOnImSkillEnemyParal() { fire(BufCompnentData.INVOKE.IM_SKILL_ENEMY_PARAL); }
	public void passiveOnImSkillEnemyFrozen() { fire(BufCompnentData.INVOKE.IM_SKILL_ENEMY_FROZEN); }
	public void passiveOnImSkillEnemyStun() { fire(BufCompnentData.INVOKE.IM_SKILL_ENEMY_STUN); }
	public void passiveOnImSkillEnemyFear() { }

	/// <summary>The team-wide buffs of a special hero, laid on a unit that joins the fight late.</summary>
	public void passiveOnCommonSpecialHero(UnitManager target)
	{
		// Null slots are skipped, so a unit with no apo buffs adds nothing.
		BufCompnentData[] apo = { apo_buf1, apo_buf2, apo_buf3 };
		for (int i = 0; i < apo.Length; i++) {
			if (apo[i] != null) {
				target.passiveManager.bufOrDebufMotion(unit, apo[i], true, 0);
			}
		}
	}

	// The threshold hooks fire once on crossing and arm again when the value moves back.
	private void threshold(ref bool state, bool now, BufCompnentData.INVOKE invoke)
	{
		// Fires only when the state changes from false to true, e.g. calls with true, true, false,
		// true fire on the first and fourth.
		if (now && !state) {
			fire(invoke);
		}
		state = now;
	}

	/// <summary>
	/// These six always pass true, so after the first call the state stays true and each fires at
	/// most once for the life of this manager.
	/// </summary>
	public void passiveOnUnderHp50() { threshold(ref isUnderHp50, true, BufCompnentData.INVOKE.UNDER_HP50); }
	public void passiveOnUnderHp30() { threshold(ref isUnderHp30, true, BufCompnentData.INVOKE.UNDER_HP30); }
	public void passiveOnUnderHp10() { threshold(ref isUnderHp10, true, BufCompnentData.INVOKE.UNDER_HP10); }
	public void passiveOnUnderMp50() { threshold(ref isUnderMp50, true, BufCompnentData.INVOKE.UNDER_MP50); }
	public void passiveOnUnderMp30() { threshold(ref isUnderMp30, true, BufCompnentData.INVOKE.UNDER_MP30); }
	public void passiveOnUnderMp10() { threshold(ref isUnderMp10, true, BufCompnentData.INVOKE.UNDER_MP10); }
	/// <summary>
	/// The caller's flag drives both directions, so a call with false rearms OVER_HP70 for the next
	/// true.
	/// </summary>
	public void passiveOnOverHp70(bool isOver) { threshold(ref isOverHp70, isOver, BufCompnentData.INVOKE.OVER_HP70); }
	public void passiveOnConditionUnderHp30(bool isUnder) { threshold(ref isConditionUnderHp30, isUnder, BufCompnentData.INVOKE.CONDITION_UNDER_HP30); }
	/// <summary>
	/// Not routed through threshold, so these two roll on every call.
	/// </summary>
	public void passiveOnConditionUnderHp(float ratio) { fire(BufCompnentData.INVOKE.CONDITION_UNDER_HP); }
	public void passiveOnChangeMp(float ratio) { fire(BufCompnentData.INVOKE.CHANGE_MP); }

	/// <summary>Every attack roll counts down the critical passive's cooldown in hits.</summary>
	public void passiveCountDownCri()
	{
		// Stops at zero, e.g. 2 becomes 1, then 0, and stays at 0.
		if (criCountDown > 0) {
			criCountDown--;
		}
	}
	#endregion

	#region normal attack buffs
	public bool isFindBufOnNormalAttack(string bufId)
	{
		// Exact bufId match over the three normal attack slots; a null slot or null id never
		// matches.
		return hasBuf(normalAttack1, bufId) || hasBuf(normalAttack2, bufId) || hasBuf(normalAttack3, bufId);
	}

	private static bool hasBuf(BufCompnentData data, string bufId)
	{
		return data != null && data.bufId != null && data.bufId.Equals(bufId);
	}

	public void setAddNormalAttackBufSuccessRate(string bufId, float value)
	{
		BufCompnentData[] list = { normalAttack1, normalAttack2, normalAttack3 };
		for (int i = 0; i < list.Length; i++) {
			if (hasBuf(list[i], bufId)) {
				// Adds to every slot with that id, and repeated calls keep adding.
				list[i].successRate += value;
			}
		}
	}

	/// <summary>The duration of the normal attack buffs follows the infusion passive while it lasts.</summary>
	public void refreshNormalAttackBufDuration(string infusionBufId)
	{
		float duration = 0f;
		for (int i = 0; i < passives.Length; i++) {
			if (hasBuf(passives[i], infusionBufId)) {
				// Duration grows by durationUp for each level above 1, e.g. duration 5, durationUp
				// 0.5 and bufLevel 3 give 6; if several slots match, the last one wins.
				duration = passives[i].duration + passives[i].durationUp * (passives[i].bufLevel - 1);
			}
		}
		BufCompnentData[] list = { normalAttack1, normalAttack2, normalAttack3 };
		for (int i = 0; i < list.Length; i++) {
			// With no matching passive, or a result of 0 or less, the durations stay as they were.
			if (list[i] != null && duration > 0f) {
				list[i].bufDuration = duration;
			}
		}
	}
	#endregion

	#region stack
	public bool hasStackPassive()
	{
		return currentStackData != null;
	}

	private void countStack(BufCompnentData.INVOKE invoke)
	{
		// Only the stack passive's own invoke counts, and only while counting is on.
		if (currentStackData == null || currentStackData.invoke != invoke || !isStackCounting) {
			return;
		}
		// A maxstack of 0 or less is treated as 1, so a single event fills the stack.
		int max = Mathf.Max(currentStackData.maxstack, 1);
		// E.g. with maxstack 3, the count goes 1, 2, 3, and counting then stops.
		stackCount = Mathf.Min(stackCount + 1, max);
		currentStackData.currentStackCount = stackCount;
		unit.updateStackCount(stackCount, max);
		// At the cap, counting stops until setStackCountStart. The unit is flagged for its next
		// powered normal attack when the stack invoke is STACK_NORMAL_ATTACK, and for its next
		// stack buff action otherwise.
		if (stackCount >= max) {
			isStackCounting = false;
			if (invoke == BufCompnentData.INVOKE.STACK_NORMAL_ATTACK) {
				unit.isNextPowerNormalAttackAction = true;
			} else {
				unit.isNextStackBufAction = true;
			}
		}
	}

	/// <summary>The full stack pays out: its buff on the unit, and the effect path to show.</summary>
	public string calculateStackPassive()
	{
		if (currentStackData == null) {
			return null;
		}
		// Applies the whole stack passive to this unit with no success roll and leaves the count
		// as it is; initializeStack resets it.
		bufOrDebufMotion(unit, currentStackData, true, 0);
		// Units with the default stack effect key the path by the buff id, others by their base
		// prefab name.
		return UnitFactory.getStackEffectPath(unit.commonModel.isDefaultStackEffect ? currentStackData.bufId : unit.baseStatModel.prefabs, unit.commonModel.isDefaultStackEffect);
	}

	public void initializeStack()
	{
		stackCount = 0;
		// A reset leaves counting off, so setStackCountStart must follow before stacks build
		// again.
		isStackCounting = false;
		if (currentStackData != null) {
			currentStackData.currentStackCount = 0;
			// Shows 0 against the same clamped maximum that countStack uses.
			unit.updateStackCount(0, Mathf.Max(currentStackData.maxstack, 1));
		}
	}

	public void setStackCountStart()
	{
		isStackCounting = true;
	}

	public void setStackPassiveDescBox()
	{
		if (currentStackData != null) {
			// The name and desc fields are keys resolved through Lang.
			unit.showSkillDesc(unit.IsEnemy, Lang.getString(currentStackData.name), Lang.getString(currentStackData.desc), true);
		}
	}
	#endregion
}
