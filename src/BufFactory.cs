using System;
using UnityEngine;

public class BufFactory {

    /// <summary>
    /// Selects which summed raw value getSumImmuneVal returns. Every member except ALL_IMMUNE also
    /// folds in the shared all-immune sum, so raising the all-immune sum raises every specific
    /// type.
    /// </summary>
    public enum IMMUNE_TYPE {
        ALL_IMMUNE,
        STUN_IMMUNE,
        PARAL_IMMUNE,
        FROZEN_IMMUNE,
        FEAR_IMMUNE,
        BLEED_IMMUNE,
        BURN_IMMUNE,
        POISON_IMMUNE,
        SILENCE_IMMUNE,
        STONECURSE_IMMUNE
    }

    /// <summary>
    /// Base term of the multiplier in calculateImmuneRate, so changing it shifts every immunity
    /// probability. For example, with a raw sum of 1 the rate is (1 - 1/2) * (1.05 + 2/10) = 0.625.
    /// The field is public static and not readonly, so any code can change it at runtime.
    /// </summary>
    public static float IMMUNE_VALUE = 1.05f;

    /// <summary>
    /// Attaches and initialises the component that carries a buff or debuff on targetUnit. It
    /// returns null when nothing is attached: the debuff was reflected, an immunity roll succeeded,
    /// the target is excluded, or the id takes effect right here (force_kill, erase_buf,
    /// erase_debuf). Callers must handle the null. isPassive, showAlert and damage are not read
    /// here and are only passed on to init.
    /// </summary>
    public static AbstractBufComponent addBufComponent(UnitManager targetUnit, UnitManager caster, BufCompnentData data, bool isPassive = false, bool showAlert = true, int damage = 0) {
        AbstractBufComponent abstractBufComponent = null;
        // One roll in [0,1] is shared by every immunity and erase check in this call. An immunity
        // wins when its rate is at least the roll, so a rate of 0.4 blocks every roll up to 0.4,
        // and a rate of 1 blocks every roll.
        float successRate = UnityEngine.Random.Range(0f, 1f);
        // Reflection is checked before anything else, including the cooltime branch. A reflecting
        // target therefore never receives these seven debuffs. reflectDebufAction casts them on
        // the living units of the opposite side instead, and null is returned without init.
        if (targetUnit.pasBufModel.isReflectDebuf) {
            string bufId = data.bufId;
            switch (bufId) {
                case "stun":
                case "paralize":
                case "frozen":
                case "fear":
                case "bleeding":
                case "burn":
                case "poison":
                    BufFactory.reflectDebufAction(targetUnit, data); 
	                return null;
            }
        }
        // Data with a positive cooltime skips the whole id switch. Its unique key is recorded in
        // cooltimeUniqueList and a TimeLimitedBufComponent is attached, so none of the immunity,
        // stone-curse, queen or boss rules below apply to it.
        if (data.cooltime > 0f) {
            targetUnit.bufModel.cooltimeUniqueList.Add(data.unique);
            abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedBufComponent>();
        } else {
            string bufId2 = data.bufId;
            string text = bufId2;
            switch (text) {
            // Passive, heal, shield and other one-shot ids share the InstantBufComponent type. The
            // only gate on them is the stone-curse test below.
            case "pas_allstat_up":
            case "pas_atk_up":
            case "pas_speed_up":
            case "pas_p_def_up":
            case "pas_m_def_up":
            case "pas_hp_up":
            case "pas_mp_up":
            case "pas_cri_up":
            case "pas_ignore_rate_up":
            case "pas_vamp_up":
            case "pas_mp_regen_up":
            case "pas_need_mp_down":
            case "pas_cooltime_down":
            case "pas_skill_damage_up":
            case "pas_paralize_immune":
            case "pas_stun_immune":
            case "pas_frozen_immune":
            case "pas_silence_immune":
            case "pas_poison_immune":
            case "pas_burn_immune":
            case "pas_bleeding_immune":
            case "pas_all_immune":
            case "pas_down_immune":
            case "pas_cancel_immune":
            case "pas_knockback_immune":
            case "pas_fear_immune":
            case "pas_stonecurse_immune":
            case "heal":
            case "heal_mp":
            case "shield":
            case "sum_shield":
            case "cooltime_reduce":
            case "pas_doteffect_immune":
            case "pas_nmdamage_down":
            case "pas_skill_damage_down":
            case "pas_damage_down":
            case "vamp_hit":
            case "pas_damage_reflect":
            case "pas_p_damage_down":
            case "pas_m_damage_down":
            case "pas_hit_up":
            case "kana_heal":
            case "pas_mezeffect_immune":
            case "pas_heal_up":
            case "pas_all_status":
            case "pas_nmdamage_up":
            case "pas_recheal_up":
            case "sum_atk_up":
            case "sum_cooldown":
            case "pas_mana_criup":
            case "pas_doteffect_immune_down":
            case "pause_pas_damage_down":
            case "pause_pas_cancel_immune":
            case "pas_weak_adddamage":
            case "sen_immune":
            case "pas_replace_heal":
            case "pas_ignore_paralize_immune":
            case "gravitation_field":
            case "pas_decrease_adddamage":
            case "pas_adddamage":
            case "pas_sum_atk_up":
            case "pas_skill_ignore_rate_up":
            case "pas_alleffect_time_down":
            case "cooltime_back":
            case "resurrection":
            case "pas_debuf_second_up":
            case "heal_hp_mp":
            case "pas_cri_damage_down":
            case "pas_frozen_infusion":
            case "pas_all_immune_down":
            case "pas_stuntime_plus":
            case "queen_adddamage":
            case "PVP_allenemy_decrease_crirate":
            case "PVP_allenemy_decrease_ignorerate":
            case "PVP_allenemy_decrease_atkspeed":
            case "PVP_allenemy_decrease_atk":
            case "PVP_allenemy_decrease_skilldmg":
            case "PVP_allenemy_increase_skillcooltime":
            case "PVP_allenemy_decrease_dotimmune":
            case "PVP_allenemy_increase_dotdmg":
            case "PVP_allenemy_decrease_shield":
            case "pas_dotdamage_down":
            case "heal2":
            case "pas_skill_perfect_guard":
            case "ignore_shield":
            case "satan_self_debuf":
            case "reflect_debuf":
            case "pas_bleeding_immune_down":
            case "pas_pirelio":
            case "pas_ignore_knockback_immune":
                // Any id containing "heal" is refused while the target is stone-cursed. The
                // substring test catches more than plain heals: heal_mp, heal2, kana_heal,
                // heal_hp_mp, pas_heal_up and pas_replace_heal are blocked as well. A refusal only
                // logs, so the method returns null.
                if (!data.bufId.Contains("heal") || !targetUnit.bufModel.isStoneCurse) {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<InstantBufComponent>();
                } else {
                    CCLog.Log("targetUnit is stoneCurse!!!!!!!");
                }
                break;
            // Over-time heals follow the same stone-curse rule. hellen_active_buf has no "heal" in
            // its id, so it is attached even on a stone-cursed target.
            case "dotheal":
            case "dotheal2":
            case "dotheal_mp":
            case "hellen_active_buf":
                // Same substring test as the instant group above. Renaming an id here changes
                // whether stone curse blocks it.
                if (!data.bufId.Contains("heal") || !targetUnit.bufModel.isStoneCurse) {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<DotBufComponent>();
                } else {
                    CCLog.Log("targetUnit is stoneCurse!!!!!!!");
                }
                break;
            // Timed buffs that attach unconditionally, with no immunity or target-type check.
            case "immune":
            case "atk_up":
            case "atk_down":
            case "cri_up":
            case "speed_up":
            case "invincible":
            case "vamp_up":
            case "speed_down":
            case "nmdamage_down":
            case "damage_down":
            case "p_damage_down":
            case "m_damage_down":
            case "mezeffect_immune":
            case "skillcancel_immune":
            case "p_def_up":
            case "m_def_up":
            case "hp_bump_up":
            case "frozen_infusion":
            case "ignore_rate_immune":
            case "heal_up":
            case "skill_damage_down":
            case "move_speed_up":
                abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedBufComponent>();
                break;
            // Timed debuffs that skip every immunity rate. The reflect check is the only thing
            // that could stop them, and it covers none of these ids.
            case "marking_cri":
            case "force_skillcancel":
            case "hook_penalty":
            case "slow":
            case "provoke":
            case "weak_adddamage":
            case "lightning":
            case "skillcooltime_slow":
            case "cri_down":
            case "cold_wave":
            case "stack_elto_hit_down":
            case "stack_juliana":
            case "armor_break":
            case "skill_damage_return":
            case "royden_curse":
            case "weapon_break":
            case "electric_shock":
                abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedDebufComponent>();
                break;
            // A target flagged isQueen gets no blind component, and no immune effect is shown. The
            // method then returns null.
            case "blind":
                if (!targetUnit.pasBufModel.isQueen) {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedDebufComponent>();
                }
                break;
            case "toggle_berserk":
                abstractBufComponent = targetUnit.gameObject.AddComponent<ToggleBufComponent>();
                break;
            // Silence only lands on units whose commonModel.type is exactly "mage" or "support";
            // any other type is skipped silently with no effect shown. For those two types, four
            // rates are compared with the shared roll: all-immune and silence-immune, each from
            // bufModel and pasBufModel. One rate at or above the roll shows the immune effect
            // instead. Example: roll 0.3 against a passive silence rate of 0.4 blocks even when
            // the other three are zero.
            case "silence":
            {
                string type = targetUnit.commonModel.type;
                bool flag = type.CompareTo("mage") == 0 || type.CompareTo("support") == 0;
                if (!flag || ((targetUnit.bufModel.isAllImmune && targetUnit.bufModel.allImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isAllImmune && targetUnit.pasBufModel.allImmuneSuccessRate >= successRate) || (targetUnit.bufModel.isSilenceImmune && targetUnit.bufModel.silenceImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isSilenceImmune && targetUnit.pasBufModel.silenceImmuneSuccessRate >= successRate))) {
                    if (flag) {
                        targetUnit.showImmuneEffect(data.bufId);
                    }
                } else {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedDebufComponent>();
                }
                break;
            }
            // The crowd-control cases below share one pattern. The all-immune rate and the type's
            // own rate are checked in both the timed model and the passive model, and the effect
            // is blocked as soon as one rate reaches the roll. A blocked attempt shows the immune
            // effect and returns null. The isX flags gate each test, so a nonzero rate with its
            // flag off is ignored.
            case "paralize":
                if ((targetUnit.bufModel.isAllImmune && targetUnit.bufModel.allImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isAllImmune && targetUnit.pasBufModel.allImmuneSuccessRate >= successRate) || (targetUnit.bufModel.isParalImmune && targetUnit.bufModel.paralImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isParalImmune && targetUnit.pasBufModel.paralImmuneSuccessRate >= successRate)) {
                    targetUnit.showImmuneEffect(data.bufId);
                } else {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedDebufComponent>();
                }
                break;
            // Stun uses the same four-way immunity test, with the stun rates.
            case "stun":
                if ((targetUnit.bufModel.isAllImmune && targetUnit.bufModel.allImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isAllImmune && targetUnit.pasBufModel.allImmuneSuccessRate >= successRate) || (targetUnit.bufModel.isStunImmune && targetUnit.bufModel.stunImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isStunImmune && targetUnit.pasBufModel.stunImmuneSuccessRate >= successRate)) {
                    targetUnit.showImmuneEffect(data.bufId);
                } else {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedDebufComponent>();
                }
                break;
            // Frozen reads frozenImmuneSuccessRate. controlValue's cold_wave and mezeffect_immune
            // cases can scale that rate by coldWaveRate, so an active cold wave changes the odds
            // here.
            case "frozen":
                if ((targetUnit.bufModel.isAllImmune && targetUnit.bufModel.allImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isAllImmune && targetUnit.pasBufModel.allImmuneSuccessRate >= successRate) || (targetUnit.bufModel.isFrozenImmune && targetUnit.bufModel.frozenImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isFrozenImmune && targetUnit.pasBufModel.frozenImmuneSuccessRate >= successRate)) {
                    targetUnit.showImmuneEffect(data.bufId);
                } else {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedDebufComponent>();
                }
                break;
            // Fear uses the same four-way immunity test, with the fear rates.
            case "fear":
                if ((targetUnit.bufModel.isAllImmune && targetUnit.bufModel.allImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isAllImmune && targetUnit.pasBufModel.allImmuneSuccessRate >= successRate) || (targetUnit.bufModel.isFearImmune && targetUnit.bufModel.fearImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isFearImmune && targetUnit.pasBufModel.fearImmuneSuccessRate >= successRate)) {
                    targetUnit.showImmuneEffect(data.bufId);
                } else {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedDebufComponent>();
                }
                break;
            // Stone curse is tested against the stone-curse rates. A target that ends up
            // stone-cursed then refuses every "heal" id in the groups above.
            case "stonecurse":
                if ((targetUnit.bufModel.isAllImmune && targetUnit.bufModel.allImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isAllImmune && targetUnit.pasBufModel.allImmuneSuccessRate >= successRate) || (targetUnit.bufModel.isStoneCurseImmune && targetUnit.bufModel.stoneCurseImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isStoneCurseImmune && targetUnit.pasBufModel.stoneCurseImmuneSuccessRate >= successRate)) {
                    targetUnit.showImmuneEffect(data.bufId);
                } else {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedDebufComponent>();
                }
                break;
            // hit_down has no immunity check and always attaches a timed debuff.
            case "hit_down":
                abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedDebufComponent>();
                break;
            // scar_poison reuses the poison rates, with two differences. A target already under
            // scar poison gets another component with no immunity roll at all. A blocked attempt
            // returns null at once, without calling showImmuneEffect.
            case "scar_poison":
                if (!targetUnit.bufModel.isScarPoison && ((targetUnit.bufModel.isAllImmune && targetUnit.bufModel.allImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isAllImmune && targetUnit.pasBufModel.allImmuneSuccessRate >= successRate) || (targetUnit.bufModel.isPoisonImmune && targetUnit.bufModel.poisonImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isPoisonImmune && targetUnit.pasBufModel.poisonImmuneSuccessRate >= successRate))) {
                    return null;
                }
                abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedDebufComponent>();
                break;
            // The damage-over-time debuffs attach DotDebufComponent instead of the timed debuff
            // type, after the same four-way immunity test as crowd control.
            case "poison":
                if ((targetUnit.bufModel.isAllImmune && targetUnit.bufModel.allImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isAllImmune && targetUnit.pasBufModel.allImmuneSuccessRate >= successRate) || (targetUnit.bufModel.isPoisonImmune && targetUnit.bufModel.poisonImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isPoisonImmune && targetUnit.pasBufModel.poisonImmuneSuccessRate >= successRate)) {
                    targetUnit.showImmuneEffect(data.bufId);
                } else {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<DotDebufComponent>();
                }
                break;
            // queen_poison skips immunity entirely. erase_debuf below also leaves it in place.
            case "queen_poison":
                abstractBufComponent = targetUnit.gameObject.AddComponent<DotDebufComponent>();
                break;
            // dot_explosion shares the burn immunity rates, so burn immunity blocks both ids.
            case "burn":
            case "dot_explosion":
                if ((targetUnit.bufModel.isAllImmune && targetUnit.bufModel.allImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isAllImmune && targetUnit.pasBufModel.allImmuneSuccessRate >= successRate) || (targetUnit.bufModel.isBurnImmune && targetUnit.bufModel.burnImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isBurnImmune && targetUnit.pasBufModel.burnImmuneSuccessRate >= successRate)) {
                    targetUnit.showImmuneEffect(data.bufId);
                } else {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<DotDebufComponent>();
                }
                break;
            // Bleed immunity here already reflects pasBleedingImmuneDownVal and the PVP dot
            // reduction, because getSumImmuneVal subtracts both before the rate is computed.
            case "bleeding":
                if ((targetUnit.bufModel.isAllImmune && targetUnit.bufModel.allImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isAllImmune && targetUnit.pasBufModel.allImmuneSuccessRate >= successRate) || (targetUnit.bufModel.isBleedImmune && targetUnit.bufModel.bleedImmuneSuccessRate >= successRate) || (targetUnit.pasBufModel.isBleedImmune && targetUnit.pasBufModel.bleedImmuneSuccessRate >= successRate)) {
                    targetUnit.showImmuneEffect(data.bufId);
                } else {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<DotDebufComponent>();
                }
                break;
            // force_kill never attaches a component. It makes a second roll, separate from
            // successRate, against value1 plus valueUp1 for each level above 1. Example: value1
            // 0.1 and valueUp1 0.05 at level 3 give 0.2, so rolls up to 0.2 succeed. A target
            // already in the DEAD state is left alone.
            case "force_kill":
                if (targetUnit.CurrentState != UnitManager.UNIT_STATE.DEAD) {
                    float roll = UnityEngine.Random.Range(0f, 1f);
                    float killRate = data.value1;
                    if (data.bufLevel > 1) {
                        killRate += (data.bufLevel - 1) * data.valueUp1;
                    }
                    if (killRate >= roll) {
                        // Raid and stage bosses are never killed outright. A successful roll calls
                        // setExtraDamage(3f, ...) on them instead.
                        if (targetUnit.IsRaidBoss || targetUnit.IsStageBoss) {
                            targetUnit.setExtraDamage(3f, BufCompnentData.INVOKE.NONE, null, null);
                        } else {
                            targetUnit.forcedDie();
                        }
                    }
                }
                break;
            // Raid bosses are exempt. The chance is successRate plus successRateUp for each level
            // above 1, compared with the shared roll. On success, every attached component whose
            // data is a buff is destroyed unless its invoke is ALWAYS, so always-on passives
            // survive.
            case "erase_buf":
                if (!targetUnit.IsRaidBoss) {
                    float eraseRate = data.successRate + (data.bufLevel - 1) * data.successRateUp;
                    if (eraseRate >= successRate) {
                        AbstractBufComponent[] components = targetUnit.GetComponents<AbstractBufComponent>();
                        for (int i = 0; i < components.Length; i++) {
                            if (components[i].getBufData().isBuf) {
                                if (components[i].getBufData().invoke != BufCompnentData.INVOKE.ALWAYS) {
                                    components[i].destroyBuf(false);
                                }
                            }
                        }
                    }
                }
                break;
            // Uses the same rate formula as erase_buf, but bosses are not exempt. On success,
            // every debuff except queen_poison is destroyed. showDestroyDeBuf(true, 1.5f) runs
            // once per destroyed debuff rather than once per cast.
            case "erase_debuf":
            {
                float eraseRate = data.successRate + (data.bufLevel - 1) * data.successRateUp;
                if (eraseRate >= successRate) {
                    AbstractBufComponent[] components2 = targetUnit.GetComponents<AbstractBufComponent>();
                    for (int j = 0; j < components2.Length; j++) {
                        BufCompnentData bufData = components2[j].getBufData();
                        if (!bufData.isBuf) {
                            if (bufData.bufId.CompareTo("queen_poison") != 0) {
                                components2[j].destroyBuf(false);
                                targetUnit.showDestroyDeBuf(true, 1.5f);
                            }
                        }
                    }
                }
                break;
            }
            // controlValue's count_cri case casts the component to CountLimitedBufComponent, so
            // this type choice and that cast must change together.
            case "count_cri":
                abstractBufComponent = targetUnit.gameObject.AddComponent<CountLimitedBufComponent>();
                break;
            // evade_up becomes a ConditionBufComponent only when invoke is CONDITION_UNDER_HP30;
            // otherwise it is an ordinary timed buff. The condition path's stat code is in
            // checkConditionBufValue, and the timed path's is controlValue's evade_up case. The
            // two use the same formula.
            case "evade_up":
                if (data.invoke == BufCompnentData.INVOKE.CONDITION_UNDER_HP30) {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<ConditionBufComponent>();
                } else {
                    abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedBufComponent>();
                }
                break;
            // queen_buf always uses ConditionBufComponent. Its stat changes are in
            // checkConditionBufValue, not controlValue.
            case "queen_buf":
                abstractBufComponent = targetUnit.gameObject.AddComponent<ConditionBufComponent>();
                break;
            // An id missing from every list still attaches as a timed buff, with no immunity,
            // stone-curse or target check.
            default:
                abstractBufComponent = targetUnit.gameObject.AddComponent<TimeLimitedBufComponent>();
                break;
            }
        }
        // init runs only when a component exists. Every branch that blocks, refuses or acts
        // immediately leaves the variable null and skips it.
        if (abstractBufComponent != null) {
            abstractBufComponent.init(data, targetUnit, caster, isPassive, showAlert, damage);
        }
        return abstractBufComponent;
    }

    public static float getRegistValue(string debufId, UnitManager targetUnit) {
        float result = 0f;
        string text = debufId;
        switch (text) {
        case "paralize":
        case "stun":
        case "frozen":
            return result;
        case "poison":
        case "scar_poison":
        case "burn":
        case "bleeding":
            return result;
        }
        return result;
    }

    public static void addTimeLimitedBufValue(UnitManager target, BufCompnentData data, AbstractBufComponent comp, bool isNature = true) {
        BufFactory.controlValue(target, data, true, comp, isNature);
    }

    public static void removeTimeLimitedBufValue(UnitManager target, BufCompnentData data, AbstractBufComponent comp) {
        BufFactory.controlValue(target, data, false, comp, true);
    }

    public static void addToggleBufValue(UnitManager target, BufCompnentData data, AbstractBufComponent comp) {
        BufFactory.controlValue(target, data, true, comp, true);
    }

    public static void removeToggleBufValue(UnitManager target, BufCompnentData data, AbstractBufComponent comp) {
        BufFactory.controlValue(target, data, false, comp, true);
    }

    public static void addCountLimitedBufValue(UnitManager target, BufCompnentData data, AbstractBufComponent comp) {
        BufFactory.controlValue(target, data, true, comp, true);
    }

    public static void removeCountLimitedBufValue(UnitManager target, BufCompnentData data, AbstractBufComponent comp) {
        BufFactory.controlValue(target, data, false, comp, true);
    }
    
    /// <summary>
    /// Undoes only the four instant effects listed below; any other id falls through unchanged. A
    /// passive applied by addInstantBufValue with no case here stays in effect after its component
    /// goes. Shields are cleared to zero outright, not reduced by the amount granted, so one
    /// removal also wipes shield from other sources.
    /// </summary>
    public static void removeInstantBufValue(UnitManager target, BufCompnentData data, AbstractBufComponent comp) {
        
        Debug.logger.Log("removeInstantBufValue => " + data.bufId + " / " + data.name + " / " + data.desc);

        float value = 0;
        string bufId = data.bufId;
        switch (bufId) {
            case "sum_shield":
            case "shield":
                target.bufModel.shieldVal = 0;
                // The caster is taken from the component, so comp must still know its caster when
                // this runs.
                target.showShieldEffect(false, comp.getCasterUnit().UnitId);
                target.refreshSkillButtonHp(0);
                break;
            // Recomputes the amount with the same formula as pas_cri_up in addInstantBufValue. The
            // subtraction matches the addition as long as value1, valueUp1 and bufLevel have not
            // changed in between.
            case "pas_cri_up":
                value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
                target.pasBufModel.criRate -= value;
                break;
            // Subtracts the same level-scaled rate that pas_cancel_immune adds, then derives the
            // flag from what is left. A second cancel-immune source therefore keeps both the flag
            // and the visual effect. Example: two sources of 0.3 sum to 0.6, and removing one
            // leaves 0.3, so the flag stays true.
            case "pas_cancel_immune":
                target.pasBufModel.cancelImmuneSuccessRate -= data.bufLevel > 1
                    ? data.successRate + data.successRateUp * (data.bufLevel - 1)
                    : data.successRate;
                target.pasBufModel.isCancelImmune = target.pasBufModel.cancelImmuneSuccessRate > 0;
                target.setCancelImmuneEffect(target.pasBufModel.isCancelImmune);
                break;
            // Mirrors the pas_damage_down addition, using the same level formula.
            case "pas_damage_down":
                target.pasBufModel.pasAllDamageDownRatio -= data.value1 + data.valueUp1 * (data.bufLevel - 1);
                break;
        }
    }

    /// <summary>
    /// Applies a one-shot or passive effect at once, mostly into target.pasBufModel. Many cases add
    /// to running totals, but others assign and so keep only the latest source. damage is read only
    /// by pas_damage_reflect. Level scaling is value + valueUp * (bufLevel - 1), so level 1 uses
    /// the base value alone. Most cases have no counterpart in removeInstantBufValue.
    /// </summary>
    public static void addInstantBufValue(UnitManager target, BufCompnentData data, AbstractBufComponent comp, int damage = 0) {
        int amount = 0;
        int cap = 0;
        float value = 0f;
        float bonus = 0f;
        float capValue = 0f;
        string bufId = data.bufId;
        switch (bufId) {
        // heal scales with the caster's maximum HP (calculated plus passive bonus), not the
        // target's. Example: caster max 10000, value1 0.1, valueUp1 0.02 at level 3 gives 10000 *
        // 0.14 = 1400. A positive value1 always wins over value2; value2 is a flat amount used
        // only when value1 is not positive.
        case "heal":
            if (data.value1 > 0f) {
                amount = Mathf.RoundToInt((comp.getCasterUnit().commonModel.calculatedUnitMaxHp + comp.getCasterUnit().pasBufModel.unitMaxHp) * (data.value1 + data.valueUp1 * (data.bufLevel - 1)));
            } else if (data.value2 > 0f) {
                amount = (int) data.value2;
            }
            // The heal-up ratio also comes from the caster: passive pasHealUpRatio plus timed
            // healUpRatio. Continuing the example, a ratio of 0.2 adds (int)(1400 * 0.2) = 280,
            // for 1680. The (int) cast truncates the bonus.
            value = comp.getCasterUnit().pasBufModel.pasHealUpRatio + comp.getCasterUnit().bufModel.healUpRatio;
            if (value > 0f) {
                amount += (int) (amount * value);
            }
            target.bufHealMotion(amount);
            break;
        // Same as heal except that the base is the target's own maximum HP. The heal-up ratio is
        // still the caster's.
        case "heal2":
            if (data.value1 > 0f) {
                amount = Mathf.RoundToInt((target.commonModel.calculatedUnitMaxHp + target.pasBufModel.unitMaxHp) * (data.value1 + data.valueUp1 * (data.bufLevel - 1)));
            } else if (data.value2 > 0f) {
                amount = (int) data.value2;
            }
            value = comp.getCasterUnit().pasBufModel.pasHealUpRatio + comp.getCasterUnit().bufModel.healUpRatio;
            if (value > 0f) {
                amount += (int) (amount * value);
            }
            target.bufHealMotion(amount);
            break;
        case "kana_heal":
        {
            // HP thresholds at 50% and 30% of the target's maximum (calculated plus passive
            // bonus). Example: a maximum of 10000 gives 5000 and 3000.
            float halfHp = (target.commonModel.calculatedUnitMaxHp + target.pasBufModel.unitMaxHp) / 100 * 50;
            float lowHp = (target.commonModel.calculatedUnitMaxHp + target.pasBufModel.unitMaxHp) / 100 * 30;
            // The base amount comes from the caster's maximum HP. The passive bonuses below apply
            // only when value1 is positive.
            amount = Mathf.RoundToInt((comp.getCasterUnit().commonModel.calculatedUnitMaxHp + comp.getCasterUnit().pasBufModel.unitMaxHp) * (data.value1 + data.valueUp1 * (data.bufLevel - 1)));
            if (data.value1 > 0f) {
                // The lower threshold is tested first, so a target at 25% gets only passive3's
                // bonus. If passive3 is null, nothing is added and passive2 is not tried. Example:
                // an amount of 1000 with a passive3 ratio of 0.3 becomes 1300.
                if (target.commonModel.currentHp <= lowHp) {
                    if (comp.getCasterUnit().passiveManager.passive3 != null) {
                        amount += Mathf.RoundToInt(amount * (comp.getCasterUnit().passiveManager.passive3.value1 + comp.getCasterUnit().passiveManager.passive3.valueUp1 * (comp.getCasterUnit().passiveManager.passive3.bufLevel - 1)));
                    }
                } else if (target.commonModel.currentHp <= halfHp && comp.getCasterUnit().passiveManager.passive2 != null) {
                    amount += Mathf.RoundToInt(amount * (comp.getCasterUnit().passiveManager.passive2.value1 + comp.getCasterUnit().passiveManager.passive2.valueUp1 * (comp.getCasterUnit().passiveManager.passive2.bufLevel - 1)));
                }
            }
            value = comp.getCasterUnit().pasBufModel.pasHealUpRatio + comp.getCasterUnit().bufModel.healUpRatio;
            if (value > 0f) {
                amount += (int) (amount * value);
            }
            target.bufKanaHealMotion(amount);
            break;
        }
        // Restores mana based on the caster's maximum mana. No heal-up ratio is applied to mana.
        case "heal_mp":
            if (data.value1 > 0f) {
                value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
                amount = Mathf.RoundToInt(comp.getCasterUnit().commonModel.calculatedMaxMana * value);
            } else if (data.value2 > 0f) {
                amount = (int) data.value2;
            }
            target.manaMotion(amount);
            break;
        // sum_shield adds to whatever shield is already present, while shield below replaces it.
        // Neither applies a timed shield-down rate, and only shield applies the PVP shield-down
        // rate.
        case "sum_shield":
            if (data.value1 > 0f) {
                amount = Mathf.RoundToInt((comp.getCasterUnit().commonModel.calculatedUnitMaxHp + comp.getCasterUnit().pasBufModel.unitMaxHp) * (data.value1 + data.valueUp1 * (data.bufLevel - 1)));
            } else if (data.value2 > 0f) {
                amount = (int) data.value2;
            }
            // Guild-war battles halve the amount by subtracting its rounded half. Example: 1000
            // becomes 1000 - 500 = 500.
            if (target.getBattle() is GuildWarBattleManager) {
                int beforeAmount = amount;
                amount -= Mathf.RoundToInt(amount * 0.5f);
                amount = amount >= 0 ? amount : 0;
                CCLog.Log("unitF / guildwar / before[" + beforeAmount + "] / after[" + amount + "]");
            }
            // The total is capped at the target's calculated plus passive maximum HP; the timed
            // bufModel.unitMaxHp is not included. Example: a cap of 8000 with 7000 held and 1500
            // added gives 8000. The label still shows the full "+1500".
            target.bufModel.shieldVal += amount;
            if (target.bufModel.shieldVal > target.commonModel.calculatedUnitMaxHp + target.pasBufModel.unitMaxHp)
                target.bufModel.shieldVal = target.commonModel.calculatedUnitMaxHp + target.pasBufModel.unitMaxHp;
            target.showShieldEffect(true, comp.getCasterUnit().UnitId);
            target.showShieldLabel("+" + amount);
            target.refreshSkillButtonHp(0);
            break;
        // shield assigns rather than adds, so any remaining shield is lost. The amount is computed
        // the same way as sum_shield.
        case "shield":
            if (data.value1 > 0f) {
                amount = Mathf.RoundToInt((comp.getCasterUnit().commonModel.calculatedUnitMaxHp + comp.getCasterUnit().pasBufModel.unitMaxHp) * (data.value1 + data.valueUp1 * (data.bufLevel - 1)));
            } else if (data.value2 > 0f) {
                amount = (int) data.value2;
            }
            // The PVP shield-down rate is applied first, then guild-war halving, then the HP cap.
            // Example: 2000 with a rate of 0.25 gives 1500, and then 750 in a guild war.
            if ((amount > 0) && (target.pasBufModel.pasUniqueShieldDownRate > 0f)) {
                amount -= Mathf.RoundToInt(amount * target.pasBufModel.pasUniqueShieldDownRate);
                if (amount < 0) amount = 0;
            }
            if (target.getBattle() is GuildWarBattleManager) {
                int beforeAmount = amount;
                amount -= Mathf.RoundToInt(amount * 0.5f);
                amount = amount >= 0 ? amount : 0;
                CCLog.Log("unitF / guildwar / before[" + beforeAmount + "] / after[" + amount + "]");
            }
            target.bufModel.shieldVal = amount;
            if (target.bufModel.shieldVal > target.commonModel.calculatedUnitMaxHp + target.pasBufModel.unitMaxHp)
                target.bufModel.shieldVal = target.commonModel.calculatedUnitMaxHp + target.pasBufModel.unitMaxHp;
            target.showShieldEffect(true, comp.getCasterUnit().UnitId);
            target.showShieldLabel(amount.ToString());
            target.refreshSkillButtonHp(0);
            break;
        // Raises each base stat by the value1 ratio with no level scaling. Each bonus field is
        // then clamped to base * (value3 + 1), so a value3 of 0 caps the bonus at the base itself.
        // The cap > 0 tests skip clamping when the base stat is 0.
        case "allstat_up":
            amount = Mathf.RoundToInt(target.commonModel.unitOnlyMaxAtk * data.value1);
            target.pasBufModel.maxAtk += amount;
            amount = Mathf.RoundToInt(target.commonModel.unitOnlyMinAtk * data.value1);
            target.pasBufModel.minAtk += amount;
            cap = Mathf.RoundToInt(target.commonModel.unitOnlyMaxAtk * (data.value3 + 1f));
            if (cap > 0 && target.pasBufModel.maxAtk > cap)  target.pasBufModel.maxAtk = cap;
            cap = Mathf.RoundToInt(target.commonModel.unitOnlyMinAtk * (data.value3 + 1f));
            if (cap > 0 && target.pasBufModel.minAtk > cap)  target.pasBufModel.minAtk = cap;
            amount = Mathf.RoundToInt(target.commonModel.unitOnlyMDef * data.value1);
            target.pasBufModel.mDef += amount;
            cap = Mathf.RoundToInt(target.commonModel.unitOnlyMDef * (data.value3 + 1f));
            if (cap > 0 && target.pasBufModel.mDef > cap) target.pasBufModel.mDef = cap;
            amount = Mathf.RoundToInt(target.commonModel.unitOnlyPDef * data.value1);
            target.pasBufModel.pDef += amount;
            cap = Mathf.RoundToInt(target.commonModel.unitOnlyPDef * (data.value3 + 1f));
            if (cap > 0 && target.pasBufModel.pDef > cap) target.pasBufModel.pDef = cap;
            amount = Mathf.RoundToInt(target.commonModel.unitOnlyMaxHp * data.value1);
            target.pasBufModel.unitMaxHp += amount;
            cap = Mathf.RoundToInt(target.commonModel.unitOnlyMaxHp * (data.value3 + 1f));
            if (cap > 0 && target.pasBufModel.unitMaxHp > cap) target.pasBufModel.unitMaxHp = cap;
            target.refreshSkillButtonHp(0);
            break;
        // Uses a level-scaled ratio of base attack when value1 is positive, otherwise a
        // level-scaled flat value2 added to both min and max. Example: a ratio of 0.1 + 0.02 * 2 =
        // 0.14 on a base max of 1000 adds 140. The cap applies only when value3 is positive.
        case "pas_atk_up":
            if (data.value1 > 0f) {
                value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
                amount = Mathf.RoundToInt(value * target.commonModel.unitOnlyMaxAtk);
                target.pasBufModel.maxAtk += amount;
                amount = Mathf.RoundToInt(value * target.commonModel.unitOnlyMinAtk);
                target.pasBufModel.minAtk += amount;
            } else if (data.value2 > 0f) {
                value = data.value2 + data.valueUp2 * (data.bufLevel - 1);
                amount = Mathf.RoundToInt(value);
                target.pasBufModel.maxAtk += amount;
                amount = Mathf.RoundToInt(value);
                target.pasBufModel.minAtk += amount;
            }
            if (data.value3 > 0f) {
                cap = Mathf.RoundToInt(target.commonModel.unitOnlyMaxAtk * (data.value3 + 1f));
                if (cap > 0 && target.pasBufModel.maxAtk > cap) target.pasBufModel.maxAtk = cap;
                cap = Mathf.RoundToInt(target.commonModel.unitOnlyMinAtk * (data.value3 + 1f));
                if (cap > 0 && target.pasBufModel.minAtk > cap) target.pasBufModel.minAtk = cap;
            }
            
            CCLog.Log("bufFactory / pas_atk_up / target[" + target.UnitId + "] / target.pasBufModel.maxAtk[" + target.pasBufModel.maxAtk + "]");
            break;
        // Speed uses the value1 ratio of base attack speed, or flat value2, with no level scaling
        // and no cap.
        case "pas_speed_up":
            if (data.value1 > 0f) {
                value = data.value1 * (float) target.commonModel.unitOnlyAtkSpeed;
            } else if (data.value2 > 0f) {
                value = data.value2;
            }
            target.pasBufModel.atkSpeed += value;
            break;
        // No level scaling. The cap is applied even when value3 is 0, and then equals the base
        // defence.
        case "pas_p_def_up":
            if (data.value1 > 0f) {
                amount = Mathf.RoundToInt(data.value1 * target.commonModel.unitOnlyPDef);
            } else if (data.value2 > 0f) {
                amount = Mathf.RoundToInt(data.value2);
            }
            target.pasBufModel.pDef += amount;
            cap = Mathf.RoundToInt(target.commonModel.unitOnlyPDef * (data.value3 + 1f));
            if (cap > 0 && target.pasBufModel.pDef > cap) target.pasBufModel.pDef = cap;
            break;
        // Magic defence uses a level-scaled ratio but has no cap, unlike physical defence above.
        case "pas_m_def_up":
            if (data.value1 > 0f) {
                float ratio = data.value1 + data.valueUp1 * (data.bufLevel - 1);
                amount = Mathf.RoundToInt(ratio * target.commonModel.unitOnlyMDef);
            } else if (data.value2 > 0f) {
                amount = Mathf.RoundToInt(data.value2);
            }
            target.pasBufModel.mDef += amount;
            break;
        // Adds to the passive max-HP bonus. Current HP rises by the same amount only while
        // godjailSavedHp is negative; otherwise only the maximum grows.
        case "pas_hp_up":
            if (data.value1 > 0f) {
                amount = Mathf.RoundToInt(data.value1 * target.commonModel.unitOnlyMaxHp);
            } else if (data.value2 > 0f) {
                amount = Mathf.RoundToInt(data.value2);
            }
            target.pasBufModel.unitMaxHp += amount;
            if (target.commonModel.godjailSavedHp < 0) {
                target.commonModel.currentHp += amount;
            }
            cap = Mathf.RoundToInt(target.commonModel.unitOnlyMaxHp * (data.value3 + 1f));
            if (cap > 0 && target.pasBufModel.unitMaxHp > cap) target.pasBufModel.unitMaxHp = cap;
            target.refreshSkillButtonHp(0);
            break;
        // Assigned rather than added, so the latest source replaces earlier ones. The heal cases
        // read this ratio from the caster.
        case "pas_heal_up":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasHealUpRatio = value;
            break;
        // The mana cap, base * (value3 + 1), applies only when value3 is positive. The skill
        // buttons are refreshed afterwards so mana-based displays match the new maximum.
        case "pas_mp_up":
            if (data.value1 > 0f) {
                amount = Mathf.RoundToInt(data.value1 * target.commonModel.unitOnlyMaxMana);
            } else if (data.value2 > 0f) {
                amount = Mathf.RoundToInt(data.value2);
            }
            target.pasBufModel.unitMaxMana += amount;
            cap = Mathf.RoundToInt(target.commonModel.unitOnlyMaxMana * (data.value3 + 1f));
            if (data.value3 > 0f && target.pasBufModel.unitMaxMana > cap) target.pasBufModel.unitMaxMana = cap;
            target.updateSkillButtonManaStat();
            break;
        // Adds a level-scaled critical rate. This is one of the few passives that
        // removeInstantBufValue reverses.
        case "pas_cri_up":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.criRate += value;
            CCLog.Log("unit[" + target.UnitId + "] / passive cri up / " + value);
            break;
        // Adds a flat value1 with no level scaling. When value3 is positive, the total is capped
        // at base ignore rate * (value3 + 1).
        case "pas_ignore_rate_up":
            value = data.value1;
            target.pasBufModel.ignoreRate += value;
            capValue = (float) target.commonModel.unitOnlyIgnoreRate * (data.value3 + 1f);
            if (data.value3 > 0f && target.pasBufModel.ignoreRate > capValue) target.pasBufModel.ignoreRate = capValue;
            break;
        // Adds a flat value1, with the same relative cap as ignore rate.
        case "pas_vamp_up":
            value = data.value1;
            target.pasBufModel.vamp += value;
            capValue = (float) target.commonModel.unitOnlyVamp * (data.value3 + 1f);
            if (data.value3 > 0f && target.pasBufModel.vamp > capValue) target.pasBufModel.vamp = capValue;
            break;
        // vamp_hit assigns vampOnce rather than adding to it, and uses the same relative cap as
        // vamp.
        case "vamp_hit":
            value = data.value1;
            target.pasBufModel.vampOnce = value;
            capValue = (float) target.commonModel.unitOnlyVamp * (data.value3 + 1f);
            if (data.value3 > 0f && target.pasBufModel.vampOnce > capValue) target.pasBufModel.vampOnce = capValue;
            break;
        // A nonzero value1 adds to the ratio regen; otherwise a nonzero value2 adds to the flat
        // regen. Here value3 is an absolute ceiling, not a multiple of a base stat.
        case "pas_mp_regen_up":
            if (data.value1 != 0f) {
                value = data.value1;
                target.pasBufModel.manaRatioGen += value;
                capValue = data.value3;
                if (data.value3 > 0f && target.pasBufModel.manaRatioGen > capValue) target.pasBufModel.manaRatioGen = capValue;
            } else if (data.value2 != 0f) {
                amount = (int) data.value2;
                target.pasBufModel.manaGen += amount;
                cap = (int) data.value3;
                if (data.value3 > 0f && target.pasBufModel.manaGen > cap) target.pasBufModel.manaGen = cap;
            }
            break;
        // Works like mana regen: a ratio or a flat reduction, each with an absolute value3
        // ceiling. The skill buttons are refreshed afterwards.
        case "pas_need_mp_down":
            if (data.value1 != 0f) {
                value = data.value1;
                target.pasBufModel.needMpRatioReduce += value;
                capValue = data.value3;
                if (data.value3 > 0f && target.pasBufModel.needMpRatioReduce > capValue) target.pasBufModel.needMpRatioReduce = capValue;
            } else if (data.value2 != 0f) {
                amount = (int) data.value2;
                target.pasBufModel.needMpReduce += amount;
                cap = (int) data.value3;
                if (data.value3 > 0f && target.pasBufModel.needMpReduce > cap) target.pasBufModel.needMpReduce = cap;
            }
            target.updateSkillButtonManaStat();
            break;
        // Assigned rather than added, so the latest source wins. updateMaxCoolTime must follow, so
        // that cooldowns pick up the new reduction.
        case "pas_cooltime_down":
            if (data.value1 != 0f) {
                value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
                target.pasBufModel.maxCoolTimeReduceRatio = value;
            } else if (data.value2 != 0f) {
                amount = (int) (data.value2 + data.valueUp2 * (data.bufLevel - 1));
                target.pasBufModel.maxCoolTimeReduce = amount;
            }
            target.updateMaxCoolTime();
            break;
        // Adds value1 to the skill damage ratio, with value3 as an absolute ceiling when positive.
        case "pas_skill_damage_up":
            if (data.value1 != 0f) {
                value = data.value1;
                target.pasBufModel.skillDamageUpRatio += value;
                capValue = data.value3;
                if (data.value3 > 0f && target.pasBufModel.skillDamageUpRatio > capValue) target.pasBufModel.skillDamageUpRatio = capValue;
            }
            break;
        // The first argument to showCauseCoolTimeReduce selects the mode: true passes a
        // level-scaled ratio, false passes value2 seconds plus the level bonus.
        case "cooltime_reduce":
            if (data.value1 != 0f) {
                value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
                target.showCauseCoolTimeReduce(true, value);
            } else if (data.value2 != 0f) {
                float bonusSeconds = data.valueUp2 * (data.bufLevel - 1);
                target.showCauseCoolTimeReduce(false, data.value2 + bonusSeconds);
            }
            break;
        // Subtracts the same level-scaled value from the poison, burn and bleed sums. Each rate
        // and flag is then rebuilt from getSumImmuneVal, so all-immune and the PVP reductions stay
        // included.
        case "pas_doteffect_immune_down":
            target.pasBufModel.sumPoisonImmuneSuccessVal -= data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.poisonImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.POISON_IMMUNE));
            target.pasBufModel.isPoisonImmune = (target.pasBufModel.poisonImmuneSuccessRate > 0f);
            target.pasBufModel.sumBurnImmuneSuccessVal -= data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.burnImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BURN_IMMUNE));
            target.pasBufModel.isBurnImmune = (target.pasBufModel.burnImmuneSuccessRate > 0f);
            target.pasBufModel.sumBleedImmuneSuccessVal -= data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.bleedImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BLEED_IMMUNE));
            target.pasBufModel.isBleedImmune = (target.pasBufModel.bleedImmuneSuccessRate > 0f);
            break;
        // Adds one level-scaled value to all three damage-over-time sums, mirroring the _down case
        // above.
        case "pas_doteffect_immune":
            target.pasBufModel.sumPoisonImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.poisonImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.POISON_IMMUNE));
            target.pasBufModel.isPoisonImmune = (target.pasBufModel.poisonImmuneSuccessRate > 0f);
            target.pasBufModel.sumBurnImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.burnImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BURN_IMMUNE));
            target.pasBufModel.isBurnImmune = (target.pasBufModel.burnImmuneSuccessRate > 0f);
            target.pasBufModel.sumBleedImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.bleedImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BLEED_IMMUNE));
            target.pasBufModel.isBleedImmune = (target.pasBufModel.bleedImmuneSuccessRate > 0f);
            break;
        // Pattern shared by the single-type immunities: add the level-scaled rate to the type's
        // raw sum, convert the sum with getSumImmuneVal and calculateImmuneRate, then set the flag
        // when the rate is above 0. Example: successRate 0.2 and successRateUp 0.05 at level 3 add
        // 0.3. With no all-immune, calculateImmuneRate(0.3) = (1 - 1/1.3) * (1.05 + 0.13) ≈ 0.272.
        case "pas_paralize_immune":
            target.pasBufModel.sumParalImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.paralImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.PARAL_IMMUNE));
            target.pasBufModel.isParalImmune = (target.pasBufModel.paralImmuneSuccessRate > 0f);
            break;
        case "pas_stun_immune":
            target.pasBufModel.sumStunImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.stunImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STUN_IMMUNE));
            target.pasBufModel.isStunImmune = (target.pasBufModel.stunImmuneSuccessRate > 0f);
            break;
        case "pas_frozen_immune":
            target.pasBufModel.sumFrozenImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.frozenImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE));
            target.pasBufModel.isFrozenImmune = (target.pasBufModel.frozenImmuneSuccessRate > 0f);
            break;
        case "pas_silence_immune":
            target.pasBufModel.sumSilenceImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.silenceImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.SILENCE_IMMUNE));
            target.pasBufModel.isSilenceImmune = (target.pasBufModel.silenceImmuneSuccessRate > 0f);
            break;
        case "pas_poison_immune":
            target.pasBufModel.sumPoisonImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.poisonImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.POISON_IMMUNE));
            target.pasBufModel.isPoisonImmune = (target.pasBufModel.poisonImmuneSuccessRate > 0f);
            break;
        case "pas_burn_immune":
            target.pasBufModel.sumBurnImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.burnImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BURN_IMMUNE));
            target.pasBufModel.isBurnImmune = (target.pasBufModel.burnImmuneSuccessRate > 0f);
            break;
        case "pas_bleeding_immune":
            target.pasBufModel.sumBleedImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.bleedImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BLEED_IMMUNE));
            target.pasBufModel.isBleedImmune = (target.pasBufModel.bleedImmuneSuccessRate > 0f);
            break;
        // Every per-type sum includes the all-immune sum, so changing it requires rebuilding all
        // nine specific rates and flags, which the lines below do.
        case "pas_all_immune":
            target.pasBufModel.sumAllImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.allImmuneSuccessRate = BufFactory.calculateImmuneRate(target.pasBufModel.sumAllImmuneSuccessVal);
            target.pasBufModel.isAllImmune = target.pasBufModel.allImmuneSuccessRate > 0f;
            
            target.pasBufModel.bleedImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BLEED_IMMUNE));
            target.pasBufModel.isBleedImmune = target.pasBufModel.bleedImmuneSuccessRate > 0f;
            target.pasBufModel.burnImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BURN_IMMUNE));
            target.pasBufModel.isBurnImmune = target.pasBufModel.burnImmuneSuccessRate > 0f;
            target.pasBufModel.poisonImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.POISON_IMMUNE));
            target.pasBufModel.isPoisonImmune = target.pasBufModel.poisonImmuneSuccessRate > 0f;
            target.pasBufModel.silenceImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.SILENCE_IMMUNE));
            target.pasBufModel.isSilenceImmune = (target.pasBufModel.silenceImmuneSuccessRate > 0f);
            target.pasBufModel.frozenImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE));
            target.pasBufModel.isFrozenImmune = (target.pasBufModel.frozenImmuneSuccessRate > 0f);
            target.pasBufModel.stunImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STUN_IMMUNE));
            target.pasBufModel.isStunImmune = (target.pasBufModel.stunImmuneSuccessRate > 0f);
            target.pasBufModel.paralImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.PARAL_IMMUNE));
            target.pasBufModel.isParalImmune = (target.pasBufModel.paralImmuneSuccessRate > 0f);
            target.pasBufModel.fearImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FEAR_IMMUNE));
            target.pasBufModel.isFearImmune = (target.pasBufModel.fearImmuneSuccessRate > 0f);
            target.pasBufModel.stoneCurseImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STONECURSE_IMMUNE));
            target.pasBufModel.isStoneCurseImmune = (target.pasBufModel.stoneCurseImmuneSuccessRate > 0f);
            break;
        // Down immunity assigns its rate rather than adding to it, so the latest source wins.
        case "pas_down_immune":
            target.pasBufModel.isDownImmune = true;
            target.pasBufModel.downImmuneSuccessRate = data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            break;
        // Cancel immunity adds to its rate so that removeInstantBufValue can subtract one source
        // and keep the others.
        case "pas_cancel_immune":
            target.pasBufModel.isCancelImmune = true;
            target.pasBufModel.cancelImmuneSuccessRate += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.setCancelImmuneEffect(true);
            break;
        // Knockback immunity assigns its rate, like down immunity.
        case "pas_knockback_immune":
            target.pasBufModel.isKnockbackImmune = true;
            target.pasBufModel.knockbackImmuneSuccessRate = data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            break;
        // These three damage-down ratios add level-scaled values. Only pas_damage_down has a
        // reversal in removeInstantBufValue.
        case "pas_nmdamage_down":
            target.pasBufModel.pasNormalDamageDownRatio += data.value1 + data.valueUp1 * (data.bufLevel - 1);
            break;
        case "pas_skill_damage_down":
            target.pasBufModel.skillDamageDownRatio += data.value1 + data.valueUp1 * (data.bufLevel - 1);
            break;
        case "pas_damage_down":
            target.pasBufModel.pasAllDamageDownRatio += data.value1 + data.valueUp1 * (data.bufLevel - 1);
            break;
        case "pas_fear_immune":
            target.pasBufModel.sumFearImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.fearImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FEAR_IMMUNE));
            target.pasBufModel.isFearImmune = (target.pasBufModel.fearImmuneSuccessRate > 0f);
            break;
        case "pas_stonecurse_immune":
            target.pasBufModel.sumStoneCurseImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.stoneCurseImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STONECURSE_IMMUNE));
            target.pasBufModel.isStoneCurseImmune = (target.pasBufModel.stoneCurseImmuneSuccessRate > 0f);
            break;
        // Raises paralysis, stun, fear, frozen and stone-curse immunity together. The five flags
        // are set true directly instead of being derived from the resulting rates.
        case "pas_mezeffect_immune":
            target.pasBufModel.isParalImmune = true;
            target.pasBufModel.sumParalImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.paralImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.PARAL_IMMUNE));
            target.pasBufModel.isStunImmune = true;
            target.pasBufModel.sumStunImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.stunImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STUN_IMMUNE));
            target.pasBufModel.isFearImmune = true;
            target.pasBufModel.sumFearImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.fearImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FEAR_IMMUNE));
            target.pasBufModel.isFrozenImmune = true;
            target.pasBufModel.sumFrozenImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.frozenImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE));
            target.pasBufModel.isStoneCurseImmune = true;
            target.pasBufModel.sumStoneCurseImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.stoneCurseImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STONECURSE_IMMUNE));
            break;
        // A narrower form of mezeffect immunity covering paralysis, fear and stone curse only.
        case "sen_immune":
            target.pasBufModel.isParalImmune = true;
            target.pasBufModel.sumParalImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.paralImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.PARAL_IMMUNE));
            target.pasBufModel.isFearImmune = true;
            target.pasBufModel.sumFearImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.fearImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FEAR_IMMUNE));
            target.pasBufModel.isStoneCurseImmune = true;
            target.pasBufModel.sumStoneCurseImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.stoneCurseImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STONECURSE_IMMUNE));
            break;
        // Hits the component's caster, as attacker, for a share of the incoming damage argument.
        // Example: damage 1000 with value 0.15 gives 150. With the default damage of 0 nothing is
        // reflected.
        case "pas_damage_reflect":
            value = data.value1 + (data.bufLevel - 1) * data.valueUp1;
            int reflectDamage = Mathf.RoundToInt(damage * value);
            target.hittedMotion(comp.getCasterUnit(), comp.getCasterUnit().atkModelManager.normalAttackModel, reflectDamage, false, true, true, 0f, 0f, 1f, true, false, false);
            break;
        // Writes into the timed bufModel even though it is a passive. Both the rate and its
        // success chance are level-scaled.
        case "pas_replace_heal":
            value = data.value1;
            bonus = data.bufLevel > 1 ? (data.bufLevel - 1) * data.valueUp1 : 0f;
            target.bufModel.isReplaceHeal = true;
            target.bufModel.replaceHealRate = value + bonus;
            target.bufModel.replaceHealSuccessRate = data.successRate + (data.bufLevel - 1) * data.successRateUp;
            break;
        // The physical and magic damage-down values and the hit bonus assign a level-scaled value,
        // so the latest source wins.
        case "pas_p_damage_down":
            value = data.value1;
            bonus = data.bufLevel > 1 ? (data.bufLevel - 1) * data.valueUp1 : 0f;
            value += bonus;
            target.pasBufModel.pasPDamageDownRatio = value;
            break;
        case "pas_m_damage_down":
            value = data.value1;
            bonus = data.bufLevel > 1 ? (data.bufLevel - 1) * data.valueUp1 : 0f;
            value += bonus;
            target.pasBufModel.pasMDamageDownRatio = value;
            break;
        case "pas_hit_up":
            value = data.value1;
            bonus = data.bufLevel > 1 ? (data.bufLevel - 1) * data.valueUp1 : 0f;
            value += bonus;
            target.pasBufModel.pasHitRatio = value;
            break;
        // Adds the value1 ratio to every base stat with no cap and no level scaling. As with
        // pas_hp_up, current HP rises only while godjailSavedHp is negative.
        case "pas_all_status":
            amount = Mathf.RoundToInt(target.commonModel.unitOnlyMaxAtk * data.value1);
            target.pasBufModel.maxAtk += amount;
            amount = Mathf.RoundToInt(target.commonModel.unitOnlyMinAtk * data.value1);
            target.pasBufModel.minAtk += amount;
            amount = Mathf.RoundToInt(target.commonModel.unitOnlyMDef * data.value1);
            target.pasBufModel.mDef += amount;
            amount = Mathf.RoundToInt(target.commonModel.unitOnlyPDef * data.value1);
            target.pasBufModel.pDef += amount;
            amount = Mathf.RoundToInt(target.commonModel.unitOnlyMaxHp * data.value1);
            target.pasBufModel.unitMaxHp += amount;
            if (target.commonModel.godjailSavedHp < 0) {
                target.commonModel.currentHp += amount;
            }
            target.refreshSkillButtonHp(0);
            break;
        // The normal damage-up and received-heal ratios assign value1 directly, with no level
        // scaling.
        case "pas_nmdamage_up":
            target.pasBufModel.pasNormalDamageUpRatio = data.value1;
            break;
        case "pas_recheal_up":
            target.pasBufModel.pasRecvHealRatio = data.value1;
            break;
        // Scales with the target's passiveLevel2 and is capped at 2. Example: value1 0.1 at
        // passiveLevel2 5 adds 0.5 per call, so the fourth call reaches the cap. Duration and
        // success rate are overwritten on every call.
        case "sum_atk_up":
            if (data.value1 > 0f) {
                target.bufModel.sumAtkUpRatio += data.value1 * target.commonModel.passiveLevel2;
                if (target.bufModel.sumAtkUpRatio >= 2f) {
                    target.bufModel.sumAtkUpRatio = 2f;
                }    
                target.bufModel.sumAtkUpDuration = data.duration;
                target.bufModel.sumAtkUpSuccessRate = data.successRate;
            }
            break;
        // Adds a level-scaled ratio and caps the total at a level-scaled value2.
        case "pas_sum_atk_up":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            if (value > 0f) {
                float maxRatio = data.value2 + data.valueUp2 * (data.bufLevel - 1);
                target.pasBufModel.pasSumAtkRatio += value;
                if (target.pasBufModel.pasSumAtkRatio > maxRatio) target.pasBufModel.pasSumAtkRatio = maxRatio;
            }
            break;
        // Seconds accumulate across calls, while the minimum is overwritten. updateMaxCoolTime
        // applies both.
        case "sum_cooldown":
            if (data.value1 > 0f) {
                target.bufModel.sumCoolDownSeconds += data.value1 + data.valueUp1 * (data.bufLevel - 1);
                target.bufModel.sumCoolDownMin = data.value2 + data.valueUp2 * (data.bufLevel - 1);
                target.updateMaxCoolTime();
            }
            break;
        // Critical bonus is set from the fraction of mana currently held. Subtracting 0.005 before
        // rounding to two places means, for example, 0.519 becomes 0.51 rather than 0.52.
        case "pas_mana_criup":
            float manaRatio = target.commonModel.currentMana / (float) target.commonModel.calculatedMaxMana;
            float criUpRate = (float) Math.Round((double) (manaRatio - 0.005f), 2);
            target.pasBufModel.manaPerCriUpRate = criUpRate;
            break;
        // Strips "pause_" to get the id to pause, then pauses every attached component with that
        // id for a level-scaled duration. The pausing component destroys itself through
        // destroyBuf(true) once done.
        case "pause_pas_damage_down":
        case "pause_pas_cancel_immune":
            string pausedBufId = data.bufId.Replace("pause_", string.Empty);
            value = data.duration + (data.bufLevel - 1) * data.durationUp;
            AbstractBufComponent[] components = target.GetComponents<AbstractBufComponent>();
            for (int i = 0; i < components.Length; ++i)
            {
                if (components[i].getBufData().bufId.CompareTo(pausedBufId) == 0) components[i].setPauseBuf(value);
            }
            comp.destroyBuf(true);
            break;
        // value2 is truncated to an int code that picks which add-damage field receives the
        // level-scaled rate; any other code goes to the general field. The value is assigned, so
        // the latest source per field wins. pas_weak_adddamage and pas_decrease_adddamage use the
        // same codes.
        case "pas_adddamage":
            value = data.value1 + (data.bufLevel - 1) * data.valueUp1;
            switch ((int)data.value2) {
                case 36:
                    target.pasBufModel.pasStunAddDmgRate = value;
                    break;
                case 34:
                    target.pasBufModel.pasParalAddDmgRate = value;
                    break;
                case 35:
                    target.pasBufModel.pasFrozenAddDmgRate = value;
                    break;
                case 32:
                    target.pasBufModel.pasPoisonAddDmgRate = value;
                    break;
                case 31:
                    target.pasBufModel.pasBurnAddDmgRate = value;
                    break;
                case 33:
                    target.pasBufModel.pasBleedAddDmgRate = value;
                    break;
                case 45:
                    target.pasBufModel.pasFearAddDmgRate = value;
                    break;
                default:
                    target.pasBufModel.pasAddDmgRate = value;
                    break;
            }
            break;
        case "pas_weak_adddamage":
            value = data.value1 + (data.bufLevel - 1) * data.valueUp1;
            switch ((int) data.value2) {
            case 36:
                target.pasBufModel.pasStunAddDmgWeakRate = value;
                break;
            case 34:
                target.pasBufModel.pasParalAddDmgWeakRate = value;
                break;
            case 35:
                target.pasBufModel.pasFrozenAddDmgWeakRate = value;
                break;
            case 32:
                target.pasBufModel.pasPoisonAddDmgWeakRate = value;
                break;
            case 31:
                target.pasBufModel.pasBurnAddDmgWeakRate = value;
                break;
            case 33:
                target.pasBufModel.pasBleedAddDmgWeakRate = value;
                break;
            case 45:
                target.pasBufModel.pasFearAddDmgWeakRate = value;
                break;
            default:
                target.pasBufModel.pasAddDmgWeakRate = value;
                break;
            }
            break;
        case "pas_ignore_paralize_immune":
            target.pasBufModel.isIgnoreParalImmune = true;
            break;
        // Passes the caster and the level-scaled value to the target so it can position the field.
        case "gravitation_field":
            value = data.value1 + (data.bufLevel - 1) * data.valueUp1;
            target.setGravitationFieldPosition(comp.getCasterUnit(), value);
            break;
        case "pas_decrease_adddamage":
            value = data.value1 + (data.bufLevel - 1) * data.valueUp1;
            switch ((int)data.value2) {
                case 36:
                    target.pasBufModel.pasDecreaseStunAddDmgRate = value;
                    break;
                case 34:
                    target.pasBufModel.pasDecreaseParalAddDmgRate = value;
                    break;
                case 35:
                    target.pasBufModel.pasDecreaseFrozenAddDmgRate = value;
                    break;
                case 32:
                    target.pasBufModel.pasDecreasePoisonAddDmgRate = value;
                    break;
                case 31:
                    target.pasBufModel.pasDecreaseBurnAddDmgRate = value;
                    break;
                case 33:
                    target.pasBufModel.pasDecreaseBleedAddDmgRate = value;
                    break;
                case 45:
                    target.pasBufModel.pasDecreaseFearAddDmgRate = value;
                    break;
                default:
                    target.pasBufModel.pasDecreaseAddDmgRate = value;
                    break;
            }
            break;
        // The skill ignore rate and the effect-time reduction assign level-scaled values.
        case "pas_skill_ignore_rate_up":
            value = data.value1 + (data.bufLevel - 1) * data.valueUp1;
            target.pasBufModel.pasSkillIgnoreRate = value;
            break;
        case "pas_alleffect_time_down":
            value = data.value1 + (data.bufLevel - 1) * data.valueUp1;
            target.pasBufModel.pasAllEffectTimeDownRate = value;
            break;
        // Passes the level-scaled ratio as a negative reduction to showCauseCoolTimeReduce, in
        // ratio mode. The effect path comes from the caster's normal attack model.
        case "cooltime_back":
            value = data.value1 + (data.bufLevel - 1) * data.valueUp1;
            target.showCauseCoolTimeReduce(true, -value);
            string cooltimeBackPath = comp.getCasterUnit().atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.BUF_COOLTIME_BACK);
            target.bufModel.addBufEffect("cooltime_back", cooltimeBackPath);
            break;    
        // The limit is counted on the caster, not the target. While the caster's
        // pasResurrectionCount is below the level-scaled value2, the count is raised and
        // resurrectionHp is stored. resurrectionHp is the target's calculated maximum HP, without
        // passive bonus, times the level-scaled value1, truncated.
        case "resurrection":
            int maxCount = (int)(data.value2 + (data.bufLevel - 1) * data.valueUp2);
            if (maxCount > comp.getCasterUnit().pasBufModel.pasResurrectionCount) {
                comp.getCasterUnit().pasBufModel.pasResurrectionCount++;
                value = (float)(data.value1 + (data.bufLevel - 1) * data.valueUp1);
                target.bufModel.resurrectionHp = (int)(target.commonModel.calculatedUnitMaxHp * value);
                string resurrectionPath = comp.getCasterUnit().atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.BUF_RESURRECTION);
                target.bufModel.addBufEffect("resurrection", resurrectionPath);
            }
            if (maxCount >= comp.getCasterUnit().pasBufModel.pasResurrectionCount) {
                data.successRate = 0;
                data.successRateUp = 0;
            }
            break;    
        // Sets a fixed 1 rather than a data value.
        case "pas_debuf_second_up":
            target.pasBufModel.debufSecondUp = 1f;
            break;
        // The HP part is level-scaled from the caster's maximum HP, but the mana part uses value1
        // alone on the caster's maximum mana. The heal-up ratio boosts HP only. With value2, the
        // same flat amount goes to both.
        case "heal_hp_mp":
            int healHp = 0;
            int healMp = 0;
            if (data.value1 > 0f) {
                healHp = Mathf.RoundToInt((comp.getCasterUnit().commonModel.calculatedUnitMaxHp + comp.getCasterUnit().pasBufModel.unitMaxHp) * (data.value1 + data.valueUp1 * (data.bufLevel - 1)));
                healMp = Mathf.RoundToInt(comp.getCasterUnit().commonModel.calculatedMaxMana * data.value1);
            } else if (data.value2 > 0f) {
                healHp = (int)data.value2;
                healMp = (int)data.value2;
            }
            value = comp.getCasterUnit().pasBufModel.pasHealUpRatio + comp.getCasterUnit().bufModel.healUpRatio;
            if (value > 0f) {
                healHp += (int) (healHp * value);
            }
            target.bufHealMotion(healHp);
            target.manaMotion(healMp);
            break;
        case "pas_cri_damage_down":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasCriDamageDown += value;
            break;
        // Adds to the passive frozen rate and stores a level-scaled duration under
        // "frozen_infusion" plus the unique key. The success rate of an existing frozen normal
        // attack is raised only when one was found.
        case "pas_frozen_infusion":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            capValue = data.value2 + data.valueUp2 * (data.bufLevel - 1);
            target.pasBufModel.isFoundNormalFrozenAttack = target.passiveManager.isFindBufOnNormalAttack("frozen");
            target.pasBufModel.normalFrozenRate += value;
            target.pasBufModel.bufDurationHash.Add("frozen_infusion" + data.unique, capValue);
            if (target.pasBufModel.isFoundNormalFrozenAttack) target.passiveManager.setAddNormalAttackBufSuccessRate("frozen", value);
            target.passiveManager.refreshNormalAttackBufDuration("frozen_infusion");
            break;
        // Exact mirror of pas_all_immune: subtracts from the all-immune sum and rebuilds all nine
        // specific rates.
        case "pas_all_immune_down":
            target.pasBufModel.sumAllImmuneSuccessVal -= data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
            target.pasBufModel.allImmuneSuccessRate = BufFactory.calculateImmuneRate(target.pasBufModel.sumAllImmuneSuccessVal);
            target.pasBufModel.isAllImmune = target.pasBufModel.allImmuneSuccessRate > 0f;
            
            target.pasBufModel.bleedImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BLEED_IMMUNE));
            target.pasBufModel.isBleedImmune = (target.pasBufModel.bleedImmuneSuccessRate > 0f);
            target.pasBufModel.burnImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BURN_IMMUNE));
            target.pasBufModel.isBurnImmune = (target.pasBufModel.burnImmuneSuccessRate > 0f);
            target.pasBufModel.poisonImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.POISON_IMMUNE));
            target.pasBufModel.isPoisonImmune = (target.pasBufModel.poisonImmuneSuccessRate > 0f);
            target.pasBufModel.silenceImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.SILENCE_IMMUNE));
            target.pasBufModel.isSilenceImmune = (target.pasBufModel.silenceImmuneSuccessRate > 0f);
            target.pasBufModel.frozenImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE));
            target.pasBufModel.isFrozenImmune = (target.pasBufModel.frozenImmuneSuccessRate > 0f);
            target.pasBufModel.stunImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STUN_IMMUNE));
            target.pasBufModel.isStunImmune = (target.pasBufModel.stunImmuneSuccessRate > 0f);
            target.pasBufModel.paralImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.PARAL_IMMUNE));
            target.pasBufModel.isParalImmune = (target.pasBufModel.paralImmuneSuccessRate > 0f);
            target.pasBufModel.fearImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FEAR_IMMUNE));
            target.pasBufModel.isFearImmune = (target.pasBufModel.fearImmuneSuccessRate > 0f);
            target.pasBufModel.stoneCurseImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STONECURSE_IMMUNE));
            target.pasBufModel.isStoneCurseImmune = (target.pasBufModel.stoneCurseImmuneSuccessRate > 0f);
            break;
        // Stun duration and queen damage rate assign level-scaled values.
        case "pas_stuntime_plus":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.skillStunDuration = value;
            break;
        case "queen_adddamage":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.queenActiveDamageRate = value;
            break;
        // The PVP_allenemy cases add level-scaled values to shared passive fields. Several sources
        // stack.
        case "PVP_allenemy_decrease_crirate":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasUniqueCriRateDown += value;
            break;
        case "PVP_allenemy_decrease_ignorerate":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasUniqueIgnoreRateDown += value;
            break;
        case "PVP_allenemy_decrease_atkspeed":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasUniqueAtkSpeedDown += value;
            break;
        case "PVP_allenemy_decrease_atk":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasUniqueAtkDown += value;
            break;
        case "PVP_allenemy_decrease_skilldmg":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasUniqueSkillDmgDown += value;
            break;
        // The cooldown delay takes effect only through updateMaxCoolTime.
        case "PVP_allenemy_increase_skillcooltime":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasUniqueCoolDelayUp += value;
            target.updateMaxCoolTime();
            break;
        // getSumImmuneVal subtracts this rate from the bleed, burn and poison sums, so those three
        // rates are rebuilt here.
        case "PVP_allenemy_decrease_dotimmune":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasUniqueDotImmuneDownRate += value;
            target.pasBufModel.bleedImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BLEED_IMMUNE));
            target.pasBufModel.isBleedImmune = (target.pasBufModel.bleedImmuneSuccessRate > 0f);
            target.pasBufModel.burnImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BURN_IMMUNE));
            target.pasBufModel.isBurnImmune = (target.pasBufModel.burnImmuneSuccessRate > 0f);
            target.pasBufModel.poisonImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.POISON_IMMUNE));
            target.pasBufModel.isPoisonImmune = (target.pasBufModel.poisonImmuneSuccessRate > 0f);
            break;
        // Adds to the field that pas_dotdamage_down subtracts from, so the two offset each other.
        case "PVP_allenemy_increase_dotdmg":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasDotDamageUpRate += value;
            break;
        // The shield case of addInstantBufValue reads this rate.
        case "PVP_allenemy_decrease_shield":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasUniqueShieldDownRate += value;
            break;
        // The visual effect is added only when the caster's normal attack model has a path for it.
        case "pas_dotdamage_down":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasDotDamageUpRate -= value;
            string dotDownAddPath = comp.getCasterUnit().atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.BUF_DOT_DOWN);
            if (dotDownAddPath != null) {
                target.pasBufModel.addBufEffect(data.bufId, dotDownAddPath, data.unique);
            }
            break;
        // Adds a level-scaled guard rate, with valueUp1 multiplied by the level above 1.
        case "pas_skill_perfect_guard":
            value = data.value1 + data.valueUp1 * (float) (data.bufLevel - 1.0f);
            target.pasBufModel.skillPerfectGuardRate += value;
            break;
        // The ignore-shield, satan self-debuff, reflect-debuff, ignore-paralysis-immune and
        // ignore-knockback-immune cases only set a passive flag. reflect_debuf sets the flag that
        // addBufComponent checks first.
        case "ignore_shield":
            target.pasBufModel.isIgnoreShield = true;
            break;
        case "satan_self_debuf":
            target.pasBufModel.isSatanSelfDebuf = true;
            break;
        case "reflect_debuf":
            target.pasBufModel.isReflectDebuf = true;
            break;
        // getSumImmuneVal subtracts this value from the bleed sum only, so only the bleed rate is
        // rebuilt.
        case "pas_bleeding_immune_down":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasBleedingImmuneDownVal += value;
            target.pasBufModel.bleedImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.BLEED_IMMUNE));
            target.pasBufModel.isBleedImmune = (target.pasBufModel.bleedImmuneSuccessRate > 0f);
            break;
        // Assigns a level-scaled rate.
        case "pas_pirelio":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            target.pasBufModel.pasPirelioCoolReduceRate = value;
            break;
        case "pas_ignore_knockback_immune":
            target.pasBufModel.isIgnoreKnockbackImmune = true;
            break;
        }
        
    }

    /// <summary>
    /// Applies (isPlus true) or undoes (isPlus false) a timed, toggle or count-limited effect,
    /// writing mostly into target.bufModel. Each reversible case recomputes its amount from data
    /// and current stats instead of storing it. Removal therefore cancels the addition only while
    /// those inputs stay the same. Debuff cases read the flag inverted: false applies the effect
    /// and true lifts it.
    /// </summary>
    private static void controlValue(UnitManager target, BufCompnentData data, bool isPlus, AbstractBufComponent comp, bool isNature = true) {
        int amount = 0;
        int cap = 0;
        float value = 0f;
        float secondValue = 0f;
        float bonus = 0f;
        float duration = 0f;
        // Same object as target.bufModel; the cases below use both spellings.
        UnitBufModel bufModel = target.bufModel;
        string bufId = data.bufId;
        switch (bufId) {
        // A positive level-scaled ratio of base attack wins over the flat value. Example: ratio
        // 0.2 on a base max of 1000 adds 200, or subtracts it on removal. The value3 cap is
        // checked only when adding.
        case "atk_up":
        {
            float ratio = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            float flat = data.value2 + data.valueUp2 * (data.bufLevel - 1);
            if (ratio > 0f) {
                amount = Mathf.RoundToInt(ratio * target.commonModel.unitOnlyMaxAtk);
                if (!isPlus) {
                    amount = -amount;
                }
                target.bufModel.maxAtk += amount;
                amount = Mathf.RoundToInt(ratio * target.commonModel.unitOnlyMinAtk);
                if (!isPlus) {
                    amount = -amount;
                }
                target.bufModel.minAtk += amount;
            } else if (flat > 0f) {
                amount = Mathf.RoundToInt(flat);
                if (!isPlus) {
                    amount = -amount;
                }
                target.bufModel.maxAtk += amount;
                amount = Mathf.RoundToInt(flat);
                if (!isPlus) {
                    amount = -amount;
                }
                target.bufModel.minAtk += amount;
            }
            if (data.value3 > 0f && isPlus) {
                cap = Mathf.RoundToInt(target.commonModel.unitOnlyMaxAtk * (data.value3 + 1f));
                if (cap > 0 && target.bufModel.maxAtk > cap) target.bufModel.maxAtk = cap;
                cap = Mathf.RoundToInt(target.commonModel.unitOnlyMinAtk * (data.value3 + 1f));
                if (cap > 0 && target.bufModel.minAtk > cap) target.bufModel.minAtk = cap;
            }
            target.showAtkUpBuf(isPlus);
            break;
        }
        // The amount is negated on removal and then subtracted, which restores the attack. No
        // level scaling is applied.
        case "atk_down":
            if (data.value1 > 0f) {
                amount = Mathf.RoundToInt(data.value1 * target.commonModel.unitOnlyMaxAtk);
                if (!isPlus) {
                    amount = -amount;
                }
                target.bufModel.maxAtk -= amount;
                amount = Mathf.RoundToInt(data.value1 * target.commonModel.unitOnlyMinAtk);
                if (!isPlus) {
                    amount = -amount;
                }
                target.bufModel.minAtk -= amount;
            } else if (data.value2 > 0f) {
                amount = Mathf.RoundToInt(data.value2);
                if (!isPlus) {
                    amount = -amount;
                }
                target.bufModel.maxAtk -= amount;
                amount = Mathf.RoundToInt(data.value2);
                if (!isPlus) {
                    amount = -amount;
                }
                target.bufModel.minAtk -= amount;
            }
            target.showAtkDownBuf(isPlus);
            break;
        // Physical defence uses the calculated defence, not the base-only value, so it scales with
        // other bonuses. Adding also attaches two effects, the second keyed by unique. Removal
        // clears the effects by bufId and unique.
        case "p_def_up":
            value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
            if (value > 0f) {
                amount = Mathf.RoundToInt(target.commonModel.calculatedUnitPDef * value);
            } else if (data.value2 > 0f) {
                amount = (int) data.value2;
            }
            if (!isPlus) {
                amount = -amount;
            }
            bufModel.pDef += amount;
            if (isPlus) {
                string addEffectPath = comp.getCasterUnit().atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.BUF_P_DEF_UP);
                bufModel.addBufEffect(data.bufId, addEffectPath);
                addEffectPath = comp.getCasterUnit().atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.BUF_P_DEF_UP_ING);
                bufModel.addBufEffect(data.bufId, addEffectPath, data.unique, false, false);
            } else {
                bufModel.removeBufEffect(data.bufId, data.unique);
            }
            break;
        // Uses the same level-scaled ratio or flat rule as physical defence, without any effect.
        case "m_def_up":
            value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
            if (value > 0f) {
                amount = Mathf.RoundToInt(target.commonModel.calculatedUnitMDef * value);
            } else if (data.value2 > 0f) {
                amount = (int) data.value2;
            }
            if (!isPlus) {
                amount = -amount;
            }
            bufModel.mDef += amount;
            break;
        // After the maximum changes, calculateCurrentHpAfterHpDownDebuf recomputes current HP and
        // the skill buttons are refreshed.
        case "hp_up":
            if (data.value1 > 0f) {
                amount = Mathf.RoundToInt(target.commonModel.unitOnlyMaxHp * data.value1);
            } else if (data.value2 > 0f) {
                amount = (int) data.value2;
            }
            if (!isPlus) {
                amount = -amount;
            }
            bufModel.unitMaxHp += amount;
            target.calculateCurrentHpAfterHpDownDebuf();
            target.refreshSkillButtonHp(0);
            CCLog.LogWarning(target.UnitId+","+data.value1+","+data.value2);
            break;
        // Critical, vampirism and nmdamage_down in this method use value1 with no level scaling.
        case "cri_up":
            value = data.value1;
            if (!isPlus) {
                value = -value;
            }
            bufModel.criRate += value;
            break;
        case "vamp_up":
            value = data.value1;
            if (!isPlus) {
                value = -value;
            }
            bufModel.vamp += value;
            break;
        // Speed is level-scaled and shows or hides the speed-up visual.
        case "speed_up":
        {
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            if (!isPlus) {
                value = -value;
            }
            bufModel.atkSpeed += value;
            target.showSpeedUpBuf(isPlus);
            break;
        }
        // speed_down subtracts value1 on apply; removal subtracts the negated value, which adds it
        // back.
        case "speed_down":
            value = data.value1;
            if (!isPlus) {
                value = -value;
            }
            bufModel.atkSpeed -= value;
            break;
        // A nonzero ratio wins over the flat regen, and each is negated on removal.
        case "mp_regen_up":
            if (data.value1 != 0f) {
                value = data.value1;
                if (!isPlus) {
                    value = -value;
                }
                target.bufModel.manaRatioGen += value;
            } else if (data.value2 != 0f) {
                amount = (int) data.value2;
                if (!isPlus) {
                    amount = -amount;
                }
                target.bufModel.manaGen += amount;
            }
            break;
        // Immunity is toggled through the model, which also receives the component.
        case "immune":
            if (isPlus) {
                bufModel.setImmune(true, comp);
            } else {
                bufModel.setImmune(false, comp);
            }
            break;
        // pskill_ban and the crowd-control ids below use the debuff convention: isPlus false turns
        // the state on and true turns it off.
        case "pskill_ban":
            if (!isPlus) {
                bufModel.setSkillBan(true, comp);
            } else {
                bufModel.setSkillBan(false, comp);
            }
            break;
        case "paralize":
            if (!isPlus) {
                bufModel.setParalize(true, comp);
            } else {
                bufModel.setParalize(false, comp);
            }
            // Runs on both apply and lift.
            target.passiveManager.passiveOnParalAttackHitted();
            break;
        case "stun":
            if (!isPlus) {
                bufModel.setStun(true, comp);
            } else {
                bufModel.setStun(false, comp);
            }
            break;
        case "frozen":
            if (!isPlus) {
                bufModel.setFrozen(true, comp);
            } else {
                bufModel.setFrozen(false, comp);
            }
            break;
        case "fear":
            if (!isPlus) {
                bufModel.setFear(true, comp);
            } else {
                bufModel.setFear(false, comp);
            }
            break;
        case "stonecurse":
            if (!isPlus) {
                bufModel.setStoneCurse(true, comp);
            } else {
                bufModel.setStoneCurse(false, comp);
            }
            break;
        case "scar_poison":
            if (!isPlus) {
                bufModel.setScarPoison(true, comp);
            } else {
                bufModel.setScarPoison(false, comp);
            }
            break;
        // Invincibility follows isPlus directly.
        case "invincible":
            target.bufModel.isInvincible = isPlus;
            target.showInvincibleBuf(isPlus);
            break;
        // The berserk ratios are set only when adding while the unit's toggle is on; in every
        // other case both are zeroed.
        case "toggle_berserk":
            if (isPlus && target.getIsToggleOn()) {
                target.bufModel.berserkDamageUpRatio = data.value1;
                target.bufModel.berserkDefDownRatio = data.value2;
            } else {
                target.bufModel.berserkDamageUpRatio = 0;
                target.bufModel.berserkDefDownRatio = 0;
            }
            break;
        case "nmdamage_down":
            value = data.value1;
            if (!isPlus) {
                value = -value;
            }
            bufModel.normalDamageDownRatio += value;
            break;
        case "damage_down":
            value = data.value1;
            if (!isPlus) {
                value = -value;
            }
            bufModel.allDamageDownRatio += value;
            break;
        // A level bonus is added only above level 1. Example: value1 0.1 and valueUp1 0.05 at
        // level 3 give 0.2.
        case "p_damage_down":
            value = data.value1;
            bonus = ((data.bufLevel <= 1) ? 0f : (((float) (data.bufLevel - 1)) * data.valueUp1));
            value += bonus;
            if (!isPlus) {
                value = -value;
            }
            bufModel.pDamageDownRatio += value;
            CCLog.Log("buffactory / p_damage_down / valf[" + value + "]");
            break;
        case "m_damage_down":
            value = data.value1;
            bonus = ((data.bufLevel <= 1) ? 0f : (((float) (data.bufLevel - 1)) * data.valueUp1));
            value += bonus;
            if (!isPlus) {
                value = -value;
            }
            bufModel.mDamageDownRatio += value;
            CCLog.Log("buffactory / m_damage_down / valf[" + value + "]");
            break;
        // Only shows the destroy effect, with data.duration. addBufComponent performs the actual
        // erasing.
        case "erase_debuf":
            target.showDestroyDeBuf(true, data.duration);
            break;
        // Writes into the same passive sums as pas_mezeffect_immune, so timed and passive sources
        // add together. When a cold wave is active, the frozen sum is multiplied by coldWaveRate
        // before conversion. Example: a sum of 1 with a cold wave of 0.5 gives
        // calculateImmuneRate(0.5) = 0.4 instead of 0.625.
        case "mezeffect_immune":
            if (isPlus) {
                target.pasBufModel.isParalImmune = true;
                target.pasBufModel.sumParalImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
                target.pasBufModel.paralImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.PARAL_IMMUNE));
                target.pasBufModel.isStunImmune = true;
                target.pasBufModel.sumStunImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
                target.pasBufModel.stunImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STUN_IMMUNE));
                target.pasBufModel.isFearImmune = true;
                target.pasBufModel.sumFearImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
                target.pasBufModel.fearImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FEAR_IMMUNE));
                target.pasBufModel.isFrozenImmune = true;
                target.pasBufModel.sumFrozenImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
                if (getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE) > 0f && target.bufModel.coldWaveRate > 0f) {
                    float successE = getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE) * target.bufModel.coldWaveRate;
                    target.pasBufModel.frozenImmuneSuccessRate = BufFactory.calculateImmuneRate(successE);
                } else {
                    target.pasBufModel.frozenImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE));
                }
                target.pasBufModel.isStoneCurseImmune = true;
                target.pasBufModel.sumStoneCurseImmuneSuccessVal += data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
                target.pasBufModel.stoneCurseImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STONECURSE_IMMUNE));
            } else {
                target.pasBufModel.sumParalImmuneSuccessVal -= data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
                target.pasBufModel.paralImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.PARAL_IMMUNE));
                target.pasBufModel.isParalImmune = (target.pasBufModel.paralImmuneSuccessRate > 0f);
                target.pasBufModel.sumStunImmuneSuccessVal -= data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
                target.pasBufModel.stunImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STUN_IMMUNE));
                target.pasBufModel.isStunImmune = (target.pasBufModel.stunImmuneSuccessRate > 0f);
                target.pasBufModel.sumFearImmuneSuccessVal -= data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
                target.pasBufModel.fearImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FEAR_IMMUNE));
                target.pasBufModel.isFearImmune = (target.pasBufModel.fearImmuneSuccessRate > 0f);
                target.pasBufModel.sumFrozenImmuneSuccessVal -= data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
                if (getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE) > 0f && target.bufModel.coldWaveRate > 0f) {
                    float successE = getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE) * target.bufModel.coldWaveRate;
                    target.pasBufModel.frozenImmuneSuccessRate = BufFactory.calculateImmuneRate(successE);
                } else {
                    target.pasBufModel.frozenImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE));
                }
                target.pasBufModel.isFrozenImmune = (target.pasBufModel.frozenImmuneSuccessRate > 0f);
                target.pasBufModel.sumStoneCurseImmuneSuccessVal -= data.bufLevel > 1 ? data.successRate + data.successRateUp * (data.bufLevel - 1) : data.successRate;
                target.pasBufModel.stoneCurseImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.STONECURSE_IMMUNE));
                target.pasBufModel.isStoneCurseImmune = (target.pasBufModel.stoneCurseImmuneSuccessRate > 0f);
            }
            break;
        // The enemy count is taken when adding: missing or empty lists count as 1 and the count is
        // capped at 10. It is stored in atkPerEnemyCount so removal subtracts exactly what was
        // added even if the enemies change. Example: value1 0.02 with 4 enemies on a base of 1000
        // adds 80.
        case "atk_up_permobcount":
        {
            int enemyCount = 0;
            if (isPlus) {
                BetterList<UnitManager> enemys = target.getBattle().getAllEnemy();
                enemyCount = (enemys != null && enemys.size > 0) ? enemys.size : 1;
                if (enemyCount > 10) enemyCount = 10;
                target.bufModel.atkPerEnemyCount = enemyCount;
            } else {
                enemyCount = target.bufModel.atkPerEnemyCount;
                target.bufModel.atkPerEnemyCount = 0;
            }
            amount = Mathf.RoundToInt(data.value1 * enemyCount * target.commonModel.unitOnlyMaxAtk);
            if (!isPlus) {
                amount = -amount;
            }
            target.bufModel.maxAtk += amount;
            amount = Mathf.RoundToInt(data.value1 * enemyCount * target.commonModel.unitOnlyMinAtk);
            if (!isPlus) {
                amount = -amount;
            }
            target.bufModel.minAtk += amount;
            target.showAtkUpBuf(isPlus);
            break;
        }
        // Same count rule as atk_up_permobcount, stored in speedPerEnemyCount. Speed changes by
        // value1 per enemy.
        case "speed_up_permobcount":
        {
            int enemyCount = 0;
            if (isPlus) {
                BetterList<UnitManager> enemys = target.getBattle().getAllEnemy();
                enemyCount = (enemys != null && enemys.size > 0) ? enemys.size : 1;
                if (enemyCount > 10) enemyCount = 10;
                target.bufModel.speedPerEnemyCount = enemyCount;
            } else {
                enemyCount = target.bufModel.speedPerEnemyCount;
                target.bufModel.speedPerEnemyCount = 0;
            }
            value = data.value1 * ((float) enemyCount);
            if (!isPlus) {
                value = -value;
            }
            bufModel.atkSpeed += value;
            target.showSpeedUpBuf(isPlus);
            break;
        }
        // Debuff convention: isPlus false adds to sumHitRatioDown and true removes it.
        case "hit_down":
            value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
            if (!isPlus) {
                target.bufModel.sumHitRatioDown += value;
            } else {
                target.bufModel.sumHitRatioDown -= value;
            }
            break;
        // Adds the hit-ratio debuff with an effect keyed by unique. Lifting reduces the ratio but
        // does not remove the effect here.
        case "stack_elto_hit_down":
            value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
            if (!isPlus) {
                target.bufModel.sumHitRatioDown += value;
                string addEffectPath = comp.getCasterUnit().atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.DEBUF_HITDOWN);
                bufModel.addBufEffect("stack_elto_hit_down", addEffectPath, data.unique);
            } else {
                target.bufModel.sumHitRatioDown -= value;
            }
            break;
        case "stack_juliana":
            if (!isPlus) {
                target.bufModel.setJulianaParalize(true, comp);
            } else {
                target.bufModel.setJulianaParalize(false, comp);
            }
            break;
        // Raid bosses and queens are skipped. The blind state is on while the summed blindRange
        // stays above 0, so overlapping blinds end only when the last one is lifted.
        case "blind":
            if (!target.IsRaidBoss && !target.pasBufModel.isQueen) {
                value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
                if (!isPlus) {
                    target.bufModel.blindRange += value;
                } else {
                    target.bufModel.blindRange -= value;
                }
                target.bufModel.setBlind(target.bufModel.blindRange > 0f, comp);
            }
            break;
        // Unlike most debuffs, count_cri uses buff convention. The cast to
        // CountLimitedBufComponent relies on addBufComponent attaching that type for this id.
        case "count_cri":
            value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
            if (isPlus) {
                target.bufModel.criRate += value;
            } else {
                target.bufModel.criRate -= value;
            }
            target.bufModel.setCountLimitedBuf(isPlus, (CountLimitedBufComponent) comp);
            target.setCountDownCriEffect(isPlus);
            break;
        // Debuff convention: weakRate accumulates and the weak state is set on apply and cleared
        // on lift.
        case "marking_cri":
            value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
            if (!isPlus) {
                target.bufModel.weakRate += value;
                target.bufModel.setWeak(true, comp);
            } else {
                target.bufModel.weakRate -= value;
                target.bufModel.setWeak(false, comp);
            }
            break;
        // The evade visual is hidden only once the summed ratio falls to 0 or below, so another
        // evade source keeps it on.
        case "evade_up":
            value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
            if (isPlus) {
                target.bufModel.evadeUpRatio += value;
                target.showEvadeUpBuf(true);
            } else {
                target.bufModel.evadeUpRatio -= value;
                if (target.bufModel.evadeUpRatio <= 0f)
                    target.showEvadeUpBuf(false);
            }
            break;
        // Applying pauses every pas_damage_down component and resets the time limit of every
        // force_skillcancel debuff to the level-scaled duration. It then stuns through the
        // three-argument setStun, forces skill cancel and hides the cancel-immune effect.
        case "hook_penalty":
            string firstPauseComp1;
            string secondTimeComp2;
            if (!isPlus) {
                firstPauseComp1 = "pas_damage_down";
                secondTimeComp2 = "force_skillcancel";
                duration = data.duration + (data.bufLevel - 1) * data.durationUp;
                AbstractBufComponent[] components2 = target.GetComponents<AbstractBufComponent>();
                string bufIdTmp2 = null;
                for (int i = 0; i < components2.Length; ++i) {
                    bufIdTmp2 = components2[i].getBufData().bufId;
                    if (bufIdTmp2.CompareTo(firstPauseComp1) == 0) {
                        components2[i].setPauseBuf(duration);
                    } else if (bufIdTmp2.CompareTo(secondTimeComp2) == 0) {
                        ((TimeLimitedDebufComponent) components2[i]).controlTimeLimit(duration);
                    }
                }
                bufModel.setStun(true, comp, true);
                target.bufModel.isForceSkillCancel = true;
                target.setCancelImmuneEffect(false);
            } else {
                // On lift, the cancel-immune effect returns only for units with passive cancel
                // immunity, or for the boss in a personal raid.
                bufModel.setStun(false, comp, true);
                target.bufModel.isForceSkillCancel = false;
                if (target.pasBufModel.isCancelImmune || (target.getBattle() is PersonalRaidBattleManager && target.commonModel.enemyRole != null && target.commonModel.enemyRole.CompareTo("boss") == 0)) {
                    target.setCancelImmuneEffect(true);
                }
            }
            break;
        // Same cancel handling as hook_penalty, without the stun or the pauses.
        case "force_skillcancel":
            if (!isPlus) {
                target.bufModel.isForceSkillCancel = true;
                target.setCancelImmuneEffect(false);
            } else {
                target.bufModel.isForceSkillCancel = false;
                if (target.pasBufModel.isCancelImmune || (target.getBattle() is PersonalRaidBattleManager && target.commonModel.enemyRole != null && target.commonModel.enemyRole.CompareTo("boss") == 0)) {
                    target.setCancelImmuneEffect(true);
                }
            }
            break;
        // The rate is read back through getSlowRate before adjusting, and the model is notified
        // through setSlow.
        case "slow":
            value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
            if (!isPlus) {
                target.bufModel.slowRate = target.bufModel.getSlowRate() + value;
                target.bufModel.setSlow(true, comp, false);
                CCLog.Log("start slow debuf!!!!!! / rate[" + target.bufModel.slowRate + "]");
            } else {
                target.bufModel.slowRate = target.bufModel.getSlowRate() - value;
                target.bufModel.setSlow(false, comp, false);
                CCLog.Log("end slow debuf!!!!!! / rate[" + target.bufModel.slowRate + "]");
            }
            break;
        // Skill cooltime slow adjusts its rate through getCoolTimeSlowRate and notifies the model
        // the same way as slow.
        case "skillcooltime_slow":
            value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
            if (!isPlus) {
                target.bufModel.coolTimeSlowRate = target.bufModel.getCoolTimeSlowRate() + value;
                target.bufModel.setCoolTimeSlow(true, comp, false);
            } else {
                target.bufModel.coolTimeSlowRate = target.bufModel.getCoolTimeSlowRate() - value;
                target.bufModel.setCoolTimeSlow(false, comp, false);
            }
            break;
        // Super armor and its effect follow isPlus directly.
        case "skillcancel_immune":
            target.bufModel.isSuperArmor = isPlus;
            target.showBufAddEffect(AttackModel.ADD_EFFECT_TYPE.SKILLCANCEL, isPlus);
            break;
        // Hit-ratio handling follows the debuff convention, as in hit_down.
        case "provoke":
            target.bufModel.setProvoke(isPlus);
            value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
            if (!isPlus) {
                target.bufModel.sumHitRatioDown += value;
            } else {
                target.bufModel.sumHitRatioDown -= value;
            }
            CCLog.Log("provoke / target[" + target.UnitId + "] / isProvoke[" + !isPlus + "]");
            break;
        // value2 selects the field using the same codes as pas_weak_adddamage. The rate is set
        // while active and zeroed on lift, so lifting one source clears the field even if another
        // of the same code is still active.
        case "weak_adddamage":
            value = data.value1 + (data.bufLevel - 1) * data.valueUp1;
            switch ((int) data.value2) {
            case 36:
                target.bufModel.pasStunAddDmgWeakRate = (!isPlus) ? value : 0f;
                break;
            case 34:
                target.bufModel.pasParalAddDmgWeakRate = (!isPlus) ? value : 0f;
                break;
            case 35:
                target.bufModel.pasFrozenAddDmgWeakRate = (!isPlus) ? value : 0f;
                break;
            case 32:
                target.bufModel.pasPoisonAddDmgWeakRate = (!isPlus) ? value : 0f;
                break;
            case 31:
                target.bufModel.pasBurnAddDmgWeakRate = (!isPlus) ? value : 0f;
                break;
            case 33:
                target.bufModel.pasBleedAddDmgWeakRate = (!isPlus) ? value : 0f;
                break;
            case 45:
                target.bufModel.pasFearAddDmgWeakRate = (!isPlus) ? value : 0f;
                break;
            default:
                target.bufModel.pasAddDmgWeakRate = (!isPlus) ? value : 0f;
                break;
            }
            break;
        // The attack-speed loss is fixed at 0.5. Applying also builds a fresh paralize data and
        // sends it through addBufComponent. The paralysis therefore still faces the reflection and
        // paralysis-immunity checks and gets its own component.
        case "lightning":
        {
            value = 0.5f;
            if (!isPlus) {
                BufCompnentData paralizeBufData = new BufCompnentData("paralize", 1f, 0, 0, 1f, 0f, null, BufCompnentData.HARD_UNIQUE.C0133_PARALIZE.ToString(), true);
                BufFactory.addBufComponent(target, comp.getCasterUnit(), paralizeBufData, false);
                bufModel.atkSpeed -= value;
            } else {
                bufModel.atkSpeed += value;
            }
            break;
        }
        // Silence is carried by the skill-ban state, using the debuff convention.
        case "silence":
            if (!isPlus) {
                bufModel.setSkillBan(true, comp);
            } else {
                bufModel.setSkillBan(false, comp);
            }
            break;
        // The level-scaled flat value2 is multiplied by the guild-war stat penalty when that is
        // positive. Adding raises the maximum and heals by the same amount. Removal lowers the
        // maximum and clamps current HP to calculated + passive + timed maximum. Example: a 9000
        // total with 9500 current drops current to 9000.
        case "hp_bump_up":
        {
            value = data.value2 + (data.bufLevel - 1) * data.valueUp2;
            if (target.commonModel.getGuildwarStatPenalty() > 0f) {
                value *= target.commonModel.getGuildwarStatPenalty();
            }
            if (isPlus) {
                bufModel.unitMaxHp += (int)value;
                target.healMotion((int) value, true);
                string addEffectPath = comp.getCasterUnit().atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.BUF_HP_BUMPUP);
                bufModel.addBufEffect(data.bufId, addEffectPath, data.unique);
            } else {
                bufModel.unitMaxHp -= (int)value;
                int unitHp = target.commonModel.calculatedUnitMaxHp + target.pasBufModel.unitMaxHp + target.bufModel.unitMaxHp;
                if (unitHp < target.commonModel.currentHp) target.commonModel.currentHp = unitHp;
                bufModel.removeBufEffect(data.bufId, data.unique);
            }
            break;
        }
        // Debuff convention: critical rate falls on apply and returns on lift.
        case "cri_down":
            value = data.value1 + (data.bufLevel - 1) * data.valueUp1;
            if (!isPlus) {
                bufModel.criRate -= value;
            } else {
                bufModel.criRate += value;
            }
            break;
        // The duration is stored under "frozen_infusion" plus unique and removed under bufId plus
        // unique. These keys match only because bufId is "frozen_infusion" here. The success rate
        // of a found frozen normal attack moves by +value on add and -value on removal.
        case "frozen_infusion":
            value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
            duration = data.value2 + data.valueUp2 * ((float) (data.bufLevel - 1));
            if (isPlus) {
                target.bufModel.isFoundNormalFrozenAttack = target.passiveManager.isFindBufOnNormalAttack("frozen");
                target.bufModel.normalFrozenRate += value;
                target.bufModel.bufDurationHash.Add("frozen_infusion" + data.unique, duration);
                if (target.bufModel.isFoundNormalFrozenAttack) {
                    target.passiveManager.setAddNormalAttackBufSuccessRate("frozen", value);
                }
            } else {
                target.bufModel.normalFrozenRate -= value;
                target.bufModel.bufDurationHash.Remove(data.bufId + data.unique);
                
                if (target.bufModel.isFoundNormalFrozenAttack) {
                    target.passiveManager.setAddNormalAttackBufSuccessRate("frozen", -value);
                }
            }
            target.passiveManager.refreshNormalAttackBufDuration("frozen_infusion");
            break;
        // Debuff convention. coldWaveRate and frozenSecondUp are assigned rather than added. While
        // active, the passive frozen rate is rebuilt from the sum scaled by the cold wave. Lifting
        // zeroes both fields and rebuilds the rate unscaled.
        case "cold_wave":
            value = data.value1 + (data.bufLevel - 1) * data.valueUp1;
            secondValue = data.value2 + (data.bufLevel - 1) * data.valueUp2;
            if (!isPlus) {
                bufModel.coldWaveRate = value;
                bufModel.frozenSecondUp = secondValue;
                string addEffectPath = comp.getCasterUnit().atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.COLD_WAVE);
                bufModel.addBufEffect(data.bufId, addEffectPath, data.unique, false, false);
                if (getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE) > 0f && value != 0f) {
                    float successE = getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE) * value;
                    target.pasBufModel.frozenImmuneSuccessRate = BufFactory.calculateImmuneRate(successE);
                }
            } else {
                bufModel.coldWaveRate = 0f;
                bufModel.frozenSecondUp = 0f;
                bufModel.removeBufEffect(data.bufId, data.unique);
                
                target.pasBufModel.frozenImmuneSuccessRate = BufFactory.calculateImmuneRate(getSumImmuneVal(target, IMMUNE_TYPE.FROZEN_IMMUNE));
            }
            break;
        // The effect key string is used by both add and remove, so changing one requires changing
        // the other.
        case "ignore_rate_immune":
            value = data.value1 + (data.bufLevel - 1) * data.valueUp1;
            CCLog.Log("BufFactory / ignore_rate_immune / isPlus[" + isPlus + "] / target.bufModel.decreaseIgnoreRate[" + target.bufModel.decreaseIgnoreRate + "]");
            if (isPlus) {
                target.bufModel.decreaseIgnoreRate += (float)value;
                string addEffectPath = comp.getCasterUnit().atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.BUF_IGNORE_IMMUNE);
                if (addEffectPath != null) {
                    target.bufModel.addBufEffect("ignore_rate_immnue", addEffectPath, comp.getBufData().unique, false, false);
                }
            } else {
                target.bufModel.decreaseIgnoreRate -= (float)value;
                target.bufModel.removeBufEffect("ignore_rate_immnue", comp.getBufData().unique);
            }
            break;
        // The heal cases in addInstantBufValue read healUpRatio from the caster.
        case "heal_up":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            if (isPlus) {
                target.bufModel.healUpRatio += value;
                string addEffectPath = comp.getCasterUnit().atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.BUF_HEALUP);
                target.bufModel.addBufEffect("heal_up", addEffectPath, comp.getBufData().unique, false, false);
            } else {
                target.bufModel.healUpRatio -= value;
                target.bufModel.removeBufEffect("heal_up", comp.getBufData().unique);
            }
            break;
        // The model is told of the change in both directions through setSkillDamageDown.
        case "skill_damage_down":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            if (isPlus) {
                target.bufModel.skillDamageDownRatio += value;
            } else {
                target.bufModel.skillDamageDownRatio -= value;
            }
            target.bufModel.setSkillDamageDown(isPlus, comp);
            break;
        // Move speed is adjusted through getMoveSpeedRate, which is read before each change.
        case "move_speed_up":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            if (isPlus) {
                target.bufModel.moveSpeedRate = target.bufModel.getMoveSpeedRate() + value;
            } else {
                target.bufModel.moveSpeedRate = target.bufModel.getMoveSpeedRate() - value;
            }
            break;
        // Debuff convention. The effect is added without a unique key and is not removed on lift
        // here.
        case "armor_break":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            if (!isPlus) {
                target.bufModel.armorBreakRate += value;
                string addEffectPath = comp.getCasterUnit().atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.DEBUF_ARMOR_BREAK);
                target.bufModel.addBufEffect("armor_break", addEffectPath);
            } else {
                target.bufModel.armorBreakRate -= value;
            }
            break;
        // Debuff convention. The effect is keyed by unique, and its last argument is whether the
        // target is an enemy.
        case "skill_damage_return":
            value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
            if (!isPlus) {
                target.bufModel.skillDmgReturn += value;
                string addEffectPath = comp.getCasterUnit().atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.DEBUF_SKILLDMG_RETURN);
                target.bufModel.addBufEffect("skill_damage_return", addEffectPath, comp.getBufData().unique, false, target.IsEnemy);
            } else {
                target.bufModel.skillDmgReturn -= value;
                target.bufModel.removeBufEffect("skill_damage_return", comp.getBufData().unique);
            }
            break;
        // Raid bosses are exempt. While active, the curse removes the same level-scaled share of
        // calculated max HP, base attack and calculated defences. Current HP is clamped to the new
        // total at once. Lifting adds the same amounts back but does not restore lost current HP.
        case "royden_curse":
            if (!target.IsRaidBoss) {
                value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
                if (!isPlus) {
                    target.bufModel.unitMaxHp -= Mathf.RoundToInt(target.commonModel.calculatedUnitMaxHp * value);
                    int unitHp = target.commonModel.calculatedUnitMaxHp + target.pasBufModel.unitMaxHp + target.bufModel.unitMaxHp;
                    if (unitHp < target.commonModel.currentHp) target.commonModel.currentHp = unitHp;
                    target.refreshSkillButtonHp(0);
                    amount = Mathf.RoundToInt(value * target.commonModel.unitOnlyMaxAtk);
                    target.bufModel.maxAtk -= amount;
                    amount = Mathf.RoundToInt(value * target.commonModel.unitOnlyMinAtk);
                    target.bufModel.minAtk -= amount;
                    amount = Mathf.RoundToInt(target.commonModel.calculatedUnitPDef * value);
                    bufModel.pDef -= amount;
                    amount = Mathf.RoundToInt(target.commonModel.calculatedUnitMDef * value);
                    bufModel.mDef -= amount;
                } else {
                    target.bufModel.unitMaxHp += Mathf.RoundToInt(target.commonModel.calculatedUnitMaxHp * value);
                    target.refreshSkillButtonHp(0);
                    amount = Mathf.RoundToInt(value * target.commonModel.unitOnlyMaxAtk);
                    target.bufModel.maxAtk += amount;
                    amount = Mathf.RoundToInt(value * target.commonModel.unitOnlyMinAtk);
                    target.bufModel.minAtk += amount;
                    amount = Mathf.RoundToInt(target.commonModel.calculatedUnitPDef * value);
                    bufModel.pDef += amount;
                    amount = Mathf.RoundToInt(target.commonModel.calculatedUnitMDef * value);
                    bufModel.mDef += amount;
                }
                target.bufModel.setRoydenCurse(!isPlus, comp);
            }
            break;
        // Nothing changes unless accessory_item4 exists and at least one of its three debuff
        // attack values is positive. The weapon-break state follows the debuff convention.
        case "weapon_break":
        {
            int debufAtk = 0;
            int debufMinAtk = 0;
            int debufMaxAtk = 0;
            if (target.commonModel.accessory_item4 != null) {
                debufAtk = target.commonModel.accessory_item4.debufAtk;
                debufMinAtk = target.commonModel.accessory_item4.debufMinAtk;
                debufMaxAtk = target.commonModel.accessory_item4.debufMaxAtk;
            }
            if (debufAtk > 0 || (debufMinAtk > 0 || (debufMaxAtk > 0))) {
                if (isPlus) {
                    debufAtk = -debufAtk;
                    debufMinAtk = -debufMinAtk;
                    debufMaxAtk = -debufMaxAtk;
                }
                target.bufModel.maxAtk -= debufAtk + debufMaxAtk;
                amount = Mathf.RoundToInt(data.value2);
                if (!isPlus) {
                    amount = -amount;
                }
                target.bufModel.minAtk -= amount + debufMinAtk;
                target.bufModel.setWeaponBreak(!isPlus, comp);
            }
            break;
        }
        // Raid bosses, stage bosses and queens are exempt. For other units the shock rate sums
        // across sources, using the debuff convention.
        case "electric_shock":
            if (!target.IsRaidBoss && !target.IsStageBoss && !target.pasBufModel.isQueen) {
                value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
                if (!isPlus) {
                    target.bufModel.electricShockRate += value;
                } else {
                    target.bufModel.electricShockRate -= value;
                }
                target.bufModel.setElectricShock(!isPlus, comp);
            }
            break;
        }
    }

    /// <summary>
    /// Returns the raw immunity sum that calculateImmuneRate converts. Each specific type is its
    /// own sum plus the all-immune sum. The three damage-over-time types also subtract the PVP dot
    /// reduction, and bleed further subtracts pasBleedingImmuneDownVal. Example: poison 0.3 + all
    /// 0.2 - 0.1 = 0.4. The result can be negative.
    /// </summary>
    public static float getSumImmuneVal(UnitManager target, IMMUNE_TYPE type) {
        float result = 0f;
        switch (type) {
        case IMMUNE_TYPE.ALL_IMMUNE:
            result = target.pasBufModel.sumAllImmuneSuccessVal;
            break;
        case IMMUNE_TYPE.POISON_IMMUNE:
            result = target.pasBufModel.sumPoisonImmuneSuccessVal + target.pasBufModel.sumAllImmuneSuccessVal - target.pasBufModel.pasUniqueDotImmuneDownRate;
            break;
        case IMMUNE_TYPE.BLEED_IMMUNE:
            result = target.pasBufModel.sumBleedImmuneSuccessVal + target.pasBufModel.sumAllImmuneSuccessVal - target.pasBufModel.pasBleedingImmuneDownVal - target.pasBufModel.pasUniqueDotImmuneDownRate;
            break;
        case IMMUNE_TYPE.BURN_IMMUNE:
            result = target.pasBufModel.sumBurnImmuneSuccessVal + target.pasBufModel.sumAllImmuneSuccessVal - target.pasBufModel.pasUniqueDotImmuneDownRate;
            break;
        case IMMUNE_TYPE.SILENCE_IMMUNE:
            result = target.pasBufModel.sumSilenceImmuneSuccessVal + target.pasBufModel.sumAllImmuneSuccessVal;
            break;
        case IMMUNE_TYPE.FROZEN_IMMUNE:
            result = target.pasBufModel.sumFrozenImmuneSuccessVal + target.pasBufModel.sumAllImmuneSuccessVal;
            break;
        case IMMUNE_TYPE.STUN_IMMUNE:
            result = target.pasBufModel.sumStunImmuneSuccessVal + target.pasBufModel.sumAllImmuneSuccessVal;
            break;
        case IMMUNE_TYPE.PARAL_IMMUNE:
            result = target.pasBufModel.sumParalImmuneSuccessVal + target.pasBufModel.sumAllImmuneSuccessVal;
            break;
        case IMMUNE_TYPE.FEAR_IMMUNE:
            result = target.pasBufModel.sumFearImmuneSuccessVal + target.pasBufModel.sumAllImmuneSuccessVal;
            break;
        case IMMUNE_TYPE.STONECURSE_IMMUNE:
            result = target.pasBufModel.sumStoneCurseImmuneSuccessVal + target.pasBufModel.sumAllImmuneSuccessVal;
            break;
        }
        return result;
    }

    /// <summary>
    /// Maps a raw sum s to (1 - 1/(1 + s)) * (IMMUNE_VALUE + (s + 1)/10), clamped to at most 1.
    /// Negative sums count as 0, which gives 0. Examples: s 0.5 gives 0.333 * 1.2 = 0.4; s 2 gives
    /// 0.667 * 1.35 = 0.9; s 3 gives 0.75 * 1.45 ≈ 1.09, clamped to 1.
    /// </summary>
    public static float calculateImmuneRate(float sumSuccessVal) {
        if (sumSuccessVal < 0) sumSuccessVal = 0;
        var val = (1f - (1f * (1f / (1f + sumSuccessVal)))) * (IMMUNE_VALUE + (sumSuccessVal + 1f) / 10f);
        if (val > 1f) {
            val = 1f;
        }
        return val;
    }

    /// <summary>
    /// Applies or removes the stat changes of condition-driven buffs when their condition turns on
    /// or off. Only evade_up and queen_buf are handled.
    /// </summary>
    public static void checkConditionBufValue(UnitManager target, BufCompnentData data, ConditionBufComponent comp, bool isPlus) {
        float value = 0f;
        string bufId = data.bufId;
        switch (bufId) {
        case "evade_up":
            if (isPlus) {
                value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
                target.bufModel.evadeUpRatio += value;
                target.showEvadeUpBuf(true);
            } else {
                // Marks the component off before the values are removed.
                comp.isBufOn = false;
                value = data.value1 + data.valueUp1 * ((float) (data.bufLevel - 1));
                target.bufModel.evadeUpRatio -= value;
                if (target.bufModel.evadeUpRatio <= 0f)
                    target.showEvadeUpBuf(false);
            }
            break;
        // Cooltime reduction comes from value1 and attack speed from value2, each level-scaled.
        // Both are added or removed together, followed by updateMaxCoolTime and the speed and
        // queen visuals.
        case "queen_buf":
            if (isPlus) {
                value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
                target.bufModel.maxCoolTimeReduceRatio += value;
                value = data.value2 + data.valueUp2 * (data.bufLevel - 1);
                target.bufModel.atkSpeed += value;
            } else {
                value = data.value1 + data.valueUp1 * (data.bufLevel - 1);
                target.bufModel.maxCoolTimeReduceRatio -= value;
                value = data.value2 + data.valueUp2 * (data.bufLevel - 1);
                target.bufModel.atkSpeed -= value;
            }
            target.updateMaxCoolTime();
            target.showSpeedUpBuf(isPlus);
            target.showQueenBuf(isPlus);
            break;
        }
    }

    /// <summary>
    /// Sums, for one unit, every success rate granted toward bufId. Each of the six passive slots
    /// counts when its buff data has that id, scaled by the level from getSkillLevel. The three
    /// accessory items add their skill-option rates when their option id matches. Example: one
    /// passive at level 2 with rate 0.2 and per-level 0.05 plus an accessory option of 0.1 gives
    /// 0.35.
    /// </summary>
    public static float getSumSuccessRateValue(UnitCommonModel common, string pasRefcol, string bufId) {
        float num = 0f;
        // Both lookups go through the shared ServerData tables, by pasRefcol and then by each
        // passive id as text. The casts yield null only when the table returns null for a missing
        // key.
        PassiveBufModel passiveBufModel = (PassiveBufModel) EVNEREN.ServerData.unitid2PassiveBufModelHash[pasRefcol];
        BufCompnentData bufCompnentData = (BufCompnentData) EVNEREN.ServerData.bufid2BufComponentDataHash[passiveBufModel.passive1Id.ToString()];
        if (bufCompnentData != null && bufCompnentData.bufId.Equals(bufId)) {
            int skillLevel = BufFactory.getSkillLevel(passiveBufModel.passive1Id, passiveBufModel, common);
            if (skillLevel > 1) {
                num += bufCompnentData.successRate + (skillLevel - 1) * bufCompnentData.successRateUp;
            } else {
                num += bufCompnentData.successRate;
            }
        }
        bufCompnentData = (BufCompnentData) EVNEREN.ServerData.bufid2BufComponentDataHash[passiveBufModel.passive2Id.ToString()];
        if (bufCompnentData != null && bufCompnentData.bufId.Equals(bufId)) {
            int skillLevel2 = BufFactory.getSkillLevel(passiveBufModel.passive2Id, passiveBufModel, common);
            if (skillLevel2 > 1) {
                num += bufCompnentData.successRate + (skillLevel2 - 1) * bufCompnentData.successRateUp;
            } else {
                num += bufCompnentData.successRate;
            }
        }
        bufCompnentData = (BufCompnentData) EVNEREN.ServerData.bufid2BufComponentDataHash[passiveBufModel.passive3Id.ToString()];
        if (bufCompnentData != null && bufCompnentData.bufId.Equals(bufId)) {
            int skillLevel3 = BufFactory.getSkillLevel(passiveBufModel.passive3Id, passiveBufModel, common);
            if (skillLevel3 > 1) {
                num += bufCompnentData.successRate + (skillLevel3 - 1) * bufCompnentData.successRateUp;
            } else {
                num += bufCompnentData.successRate;
            }
        }
        bufCompnentData = (BufCompnentData) EVNEREN.ServerData.bufid2BufComponentDataHash[passiveBufModel.passive4Id.ToString()];
        if (bufCompnentData != null && bufCompnentData.bufId.Equals(bufId)) {
            int skillLevel4 = BufFactory.getSkillLevel(passiveBufModel.passive4Id, passiveBufModel, common);
            if (skillLevel4 > 1) {
                num += bufCompnentData.successRate + (skillLevel4 - 1) * bufCompnentData.successRateUp;
            } else {
                num += bufCompnentData.successRate;
            }
        }
        bufCompnentData = (BufCompnentData) EVNEREN.ServerData.bufid2BufComponentDataHash[passiveBufModel.passive5Id.ToString()];
        if (bufCompnentData != null && bufCompnentData.bufId.Equals(bufId)) {
            int skillLevel5 = BufFactory.getSkillLevel(passiveBufModel.passive5Id, passiveBufModel, common);
            if (skillLevel5 > 1) {
                num += bufCompnentData.successRate + (skillLevel5 - 1) * bufCompnentData.successRateUp;
            } else {
                num += bufCompnentData.successRate;
            }
        }
        bufCompnentData = (BufCompnentData) EVNEREN.ServerData.bufid2BufComponentDataHash[passiveBufModel.passive6Id.ToString()];
        if (bufCompnentData != null && bufCompnentData.bufId.Equals(bufId)) {
            int skillLevel6 = BufFactory.getSkillLevel(passiveBufModel.passive6Id, passiveBufModel, common);
            if (skillLevel6 > 1) {
                num += bufCompnentData.successRate + (skillLevel6 - 1) * bufCompnentData.successRateUp;
            } else {
                num += bufCompnentData.successRate;
            }
        }
        if (common.accessory_item1 != null && !string.IsNullOrEmpty(common.accessory_item1.skillOptionBufId) && common.accessory_item1.skillOptionBufId.Equals(bufId)) {
            num += common.accessory_item1.skillOptionSuccessRate;
        }
        if (common.accessory_item2 != null && !string.IsNullOrEmpty(common.accessory_item2.skillOptionBufId) && common.accessory_item2.skillOptionBufId.Equals(bufId)) {
            num += common.accessory_item2.skillOptionSuccessRate;
        }
        if (common.accessory_item3 != null && !string.IsNullOrEmpty(common.accessory_item3.skillOptionBufId) && common.accessory_item3.skillOptionBufId.Equals(bufId)) {
            num += common.accessory_item3.skillOptionSuccessRate;
        }
        return num;
    }

    /// <summary>
    /// Returns the level that applies to a passive id by searching the lists in order. The active
    /// list gives skillLevel, and bufList1 to bufList3 give passiveLevel1 to passiveLevel3. The
    /// first match wins, and an id found nowhere counts as level 1.
    /// </summary>
    private static int getSkillLevel(int passiveId, PassiveBufModel model, UnitCommonModel common) {
        BetterList<int> activeBufList = model.activeBufList;
        for (int i = 0; i < activeBufList.size; i++) {
            if (activeBufList[i] == passiveId) {
                return common.skillLevel;
            }
        }
        BetterList<int> bufList = model.bufList1;
        for (int i = 0; i < bufList.size; i++) {
            if (bufList[i] == passiveId) {
                return common.passiveLevel1;
            }
        }
        BetterList<int> bufList2 = model.bufList2;
        for (int i = 0; i < bufList2.size; i++) {
            if (bufList2[i] == passiveId) {
                return common.passiveLevel2;
            }
        }
        BetterList<int> bufList3 = model.bufList3;
        for (int i = 0; i < bufList3.size; i++) {
            if (bufList3[i] == passiveId) {
                return common.passiveLevel3;
            }
        }
        return 1;
    }

    /// <summary>
    /// Casts a reflected debuff on every living unit of the side opposite the target, using the
    /// same data. The reflecting target becomes the caster. These components go through no immunity
    /// checks.
    /// </summary>
    private static void reflectDebufAction(UnitManager target, BufCompnentData data) {
        // An enemy target reflects onto the player's side, and any other target onto the enemies.
        BetterList<UnitManager> list = (!target.IsEnemy) ? target.getBattle().getAllEnemy() : target.getBattle().getAllMine();
        if (list != null && list.size > 0) {
            for (int i = 0; i < list.size; i++) {
                UnitManager opp = list[i];
                // Null entries and dead units are skipped, so an empty or all-dead side receives
                // nothing.
                if (opp != null && opp.currentState != UnitManager.UNIT_STATE.DEAD) {
                    AbstractBufComponent abstractBufComponent = null;
                    string bufId = data.bufId;
                    switch (bufId) {
                    case "stun":
                    case "paralize":
                    case "frozen":
                    case "fear":
                        // Crowd-control ids are attached as TimeLimitedDebufComponent, and
                        // damage-over-time ids as DotDebufComponent.
                        abstractBufComponent = opp.gameObject.AddComponent<TimeLimitedDebufComponent>();
                        break;
                    case "bleeding":
                    case "burn":
                    case "poison":
                        abstractBufComponent = opp.gameObject.AddComponent<DotDebufComponent>();
                        break;
                    }
                    if (abstractBufComponent != null) {
                        abstractBufComponent.init(data, opp, target, false);
                    }
                }
            }
        }
    }
}
