/*
 * Handles a battle unit's healing, mana gain and damage over time, resolves its skill hits, sets
 * it up for a battle and finds units within range of it. Heals pass through a guild-war halving
 * step and then recvSpecialHeal, and addHp and addMana keep HP and mana between zero and the
 * unit's maximum. dotDamageMotion works out damage for each buff type, subtracts it from HP, adds
 * it to the result and battle totals, shows a label and then calls checkDead. setUnitInfo has to
 * run before the rest, because it assigns parentBattle, the stat models, the passive manager and
 * the skill controller that every other method reads. The range helpers pick the allied or the
 * opposing list from the battle manager depending on which side a unit is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 유닛 매니저 class
/// </summary>
public partial class UnitManager : MonoBehaviour {

    #region HP/MP/RAGE

    /// <summary>
    /// Does nothing while the unit is dead or waiting for resurrection. Otherwise it adds the heal
    /// to HP, the skill button, the result total and a floating label, then fires passiveOnHeal.
    /// Each of these four uses calls recvSpecialHeal again on the already reduced amount.
    /// </summary>
    public void healKanaMotion(int heal) {
        if (currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.WAITING_RESURRECTION) {
            if (getBattle() is GuildWarBattleManager) {
                int before = heal;
                // In guild war the heal is cut by half its rounded value, so 100 becomes 50. A
                // negative heal such as -10 gives -10 - (-5) = -5, which the next line clamps to
                // 0.
                heal -= Mathf.RoundToInt(heal * 0.5f);
                heal = heal >= 0 ? heal : 0;
                CCLog.Log("unitF / guildwar / before[" + before + "] / after[" + heal + "]");
            }
            // addHp clamps at max HP, but healValue below still adds the full boosted amount, so
            // overhealing counts in the battle result.
            addHp(recvSpecialHeal(heal));
            refreshSkillButtonHp(recvSpecialHeal(heal));
            resultModel.healValue += recvSpecialHeal(heal);
            // This effect hangs on aniObj, while the dot and mana effects hang on aniContainerObj.
            GameObject healEffObj = CommonPool.AddChild(aniObj, "prefabs/battle/skillbullet/C0120healeffectPrefab");
            healEffObj.transform.localPosition = new Vector3(0, 120, -0.1f);
            GameObject damageLabelObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/healdamagelabelPrefab");
            damageLabelObj.GetComponent<BufDamageLabel>().init(aniContainerTran.position, recvSpecialHeal(heal).ToString());
            passiveManager.passiveOnHeal();
        }
    }

    /// <summary>
    /// Adds the passive receive-heal bonus on top of the base heal. With heal 200 and
    /// pasRecvHealRatio 0.25 the result is 200 + 50 = 250. A ratio of zero or below returns the
    /// heal unchanged.
    /// </summary>
    public int recvSpecialHeal(int heal) {
        int returnHeal = 0;
        

        if (pasBufModel.pasRecvHealRatio > 0) {
            returnHeal = heal + Mathf.RoundToInt(heal * pasBufModel.pasRecvHealRatio);
        }
        else {
            returnHeal = heal;
        }

        return returnHeal;
    }

    public void manaRegeneration() {
        // The amount is worked out before the state check and rounded up, so a product of 12.1
        // gives 13 mana.
        int heal = Mathf.CeilToInt(_commonModel.calculatedMaxMana * REGEN_TIME);
        if (currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.WAITING_RESURRECTION) {
            // Unlike manaMotion, this path updates the mana display through refreshSkillButtonMana
            // and fires no passive.
            addMana(heal);
            refreshSkillButtonMana(heal);

            GameObject manaEffObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/effect3D/manaeffectPrefab");
            manaEffObj.transform.localPosition = new Vector3(0, 120, -0.1f);
        }
    }

    /// <summary>
    /// An instant mana gain: spawns the mana effect, adds mana through addMana's clamp, refreshes
    /// the rage button and fires passiveOnHealMp. The effect prefab is loaded directly through
    /// NGUITools.AddChild rather than through CommonPool.
    /// </summary>
    public void manaMotion(int heal) {
        if (currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.WAITING_RESURRECTION) {
            GameObject manaEffObj = NGUITools.AddChild(aniContainerObj, ResourceFactory.Load("prefabs/battle/effect3D/manaeffectPrefab") as GameObject);
            manaEffObj.transform.localPosition = new Vector3(0, 120, -0.1f);                

            addMana(heal);
            refreshSkillButtonRage();
            passiveManager.passiveOnHealMp();
        }
    }

    public void bufHealMotion(int heal) {
        // Goes to healMotion with false as its second argument; healKanaMotion is a separate path.
        healMotion(heal, false);
    }

    public void bufKanaHealMotion(int heal) {
        healKanaMotion(heal);
    }

    /// <summary>
    /// Only fires the heal passive and changes no HP. dotHealMotion never fires passiveOnHeal
    /// itself, so this is the only passive trigger on a heal-over-time.
    /// </summary>
    public void firstDotHealForPassive() {
        passiveManager.passiveOnHeal();
    }

    /// <summary>
    /// The per-tick heal: same guild-war halving, recvSpecialHeal boost, clamp and label as
    /// healKanaMotion, but with a smaller effect and no passive call.
    /// </summary>
    public virtual void dotHealMotion(int heal) {
        if (currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.WAITING_RESURRECTION) {
            if (getBattle() is GuildWarBattleManager) {
                int before = heal;
                heal -= Mathf.RoundToInt(heal * 0.5f);
                heal = heal >= 0 ? heal : 0;
                CCLog.Log("unitF / guildwar / before[" + before + "] / after[" + heal + "]");
            }
            addHp(recvSpecialHeal(heal));
            refreshSkillButtonHp(recvSpecialHeal(heal));
            resultModel.healValue += recvSpecialHeal(heal);
            GameObject healEffObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/effect3D/smallhealeffectPrefab");
            healEffObj.transform.localPosition = new Vector3(0, 120, -0.1f);
            GameObject damageLabelObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/healdamagelabelPrefab");
            damageLabelObj.GetComponent<BufDamageLabel>().init(aniContainerTran.position, recvSpecialHeal(heal).ToString());
        }
    }

    /// <summary>
    /// The mana counterpart of firstDotHealForPassive: it fires passiveOnHealMp once, and
    /// dotManaMotion does not.
    /// </summary>
    public void firstDotManaForPassive() {
        passiveManager.passiveOnHealMp();
    }

    /// <summary>
    /// The per-tick mana gain: shows the effect and adds mana, skipped for dead or resurrecting
    /// units, with no passive call.
    /// </summary>
    public void dotManaMotion(int heal) {
        if (currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.WAITING_RESURRECTION) {
            GameObject manaEffObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/effect3D/manaeffectPrefab");
            manaEffObj.transform.localPosition = new Vector3(0, 120, -0.1f);

            addMana(heal);
            refreshSkillButtonRage();
        }
    }

    /// <summary>
    /// Applies one tick of a damage-over-time buff from caster. isFinal only matters for burn and
    /// dot_explosion, where it picks the second value set.
    /// </summary>
    public void dotDamageMotion(UnitManager caster, AbstractBufComponent bufComp, bool isFinal = false) {
        // Units on the player's side take no DOT once the battle reports every enemy dead.
        if (!isEnemy && parentBattle.isEnemyAllDead) {
            return; //마지막 한놈은 도트딜 죽지 않음
        }
        // Invincible, illusion, dead and resurrecting units take no tick at all, so nothing is
        // counted or shown for them.
        if (this.currentState != UNIT_STATE.DEAD && !bufModel.isInvincible && !commonModel.isIllusion && currentState != UNIT_STATE.WAITING_RESURRECTION) { 
            int damage = 0;
            int queenRedirect = 0;
            float totalMulti = 0f;
            bool isUI = false;

            BufCompnentData bufData = bufComp.getBufData();
            GameObject dmgLabel = null;
            // Most cases scale calculateDamage by value + valueUp × (bufLevel − 1). For example
            // value1 0.3, valueUp1 0.05 and level 3 give 0.4, so 500 base damage becomes 200.
            switch(bufData.bufId) {
                case "burn":
                case "dot_explosion":
                    dmgLabel = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/burndamagelabelPrefab");
                    damage = UnitFactory.calculateDamage(caster, bufComp.getCasterSkillModel(), this, false, UnitFactory.ATTACK_TYPE.DOT);
                    if(!isFinal) {                    
                        totalMulti = bufData.value1 + bufData.valueUp1 * (bufData.bufLevel - 1);
                    } else {
                        totalMulti = bufData.value2 + bufData.valueUp2 * (bufData.bufLevel - 1);
                    }                    
                    damage = Mathf.RoundToInt(damage * totalMulti);
                    break;
                case "queen_poison":
                    dmgLabel = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/poisondamagelabelPrefab");
                    damage = UnitFactory.calculateDamage(caster, bufComp.getCasterSkillModel(), this, false, UnitFactory.ATTACK_TYPE.DOT);
                    totalMulti = bufData.value1 + bufData.valueUp1 * (bufData.bufLevel - 1);
                    damage = Mathf.RoundToInt(damage * totalMulti);
                    // A unit with isQueen takes no poison damage: the amount moves to
                    // queenRedirect and is handed to passiveOnPoisonDotDamage further down.
                    if (pasBufModel.isQueen) {
                        queenRedirect = damage;
                        damage = 0;
                    }
                    // The stack count multiplies the damage after the queen redirect, so three
                    // stacks of 200 deal 600, while queenRedirect stays unmultiplied.
                    if (bufModel.queenPoisonCount > 1) {
                        damage *= bufModel.queenPoisonCount;
                    }                    
                    break;
                case "poison":
                    dmgLabel = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/poisondamagelabelPrefab");
                    damage = UnitFactory.calculateDamage(caster, bufComp.getCasterSkillModel(), this, false, UnitFactory.ATTACK_TYPE.DOT);
                    totalMulti = bufData.value1 + bufData.valueUp1 * (bufData.bufLevel - 1);
                    damage = Mathf.RoundToInt(damage * totalMulti);
                    if (pasBufModel.isQueen) {
                        queenRedirect = damage;
                        damage = 0;
                    }
                    break;
                case "bleeding":
                    dmgLabel = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/bleeddamagelabelPrefab");
                    damage = UnitFactory.calculateDamage(caster, bufComp.getCasterSkillModel(), this, false, UnitFactory.ATTACK_TYPE.DOT);
                    totalMulti = bufData.value1 + bufData.valueUp1 * (bufData.bufLevel - 1);
                    damage = Mathf.RoundToInt(damage * totalMulti);
                    break;
                // The damage is the level-scaled value itself, with no calculateDamage. isUI keeps
                // it out of the dot damage bonus, and its plain damage label goes through the
                // DamageLabel branch below.
                case "hellen_active_buf":
                    dmgLabel = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/damagelabelPrefab");
                    totalMulti = bufData.value1 + bufData.valueUp1 * (bufData.bufLevel - 1);
                    damage = Mathf.RoundToInt(totalMulti);
                    isUI = true;
                    break;
            }

            // The passive bonus is capped at +100%. A rate of 0.3 turns 200 into 260, while 1.5 is
            // treated as 1 and gives 400. The cast truncates, and a negative rate lowers the
            // damage.
            if (pasBufModel.pasDotDamageUpRate != 0 && !isUI) {
                float dotUp = pasBufModel.pasDotDamageUpRate > 1 ? 1f : pasBufModel.pasDotDamageUpRate;
                damage += (int)(damage * dotUp);
            }

            // HP is reduced directly instead of through addHp, so only the lower bound of 0 is
            // applied here.
            _commonModel.currentHp -= damage;

            if (_commonModel.currentHp < 0) {
                _commonModel.currentHp = 0;
            }

            refreshSkillButtonHp( damage * -1);
            // All totals add the full damage, even when it is more than the HP that was left.
            caster.ResultModel.attackDamage += damage;
            resultModel.hittedDamage += damage;
            // Damage taken by an enemy unit counts toward the player's sums, and toward the boss
            // sum when the unit is a raid boss. Damage taken by a player unit goes to
            // EnemyDamageSum.
            if (isEnemy) {
                this.getBattle().MyDamageSum += damage;
                if (_isRaidBoss) {
                    this.getBattle().MyBossDamageSum += damage;
                }
            }
            else {
                this.getBattle().EnemyDamageSum += damage;
            }

            // Labels that carry a BufDamageLabel are placed at the animation container. Other
            // labels are read as DamageLabel and placed at the hit position, scaled by unit height
            // and facing.
            if (dmgLabel != null && dmgLabel.GetComponent<BufDamageLabel>() != null) {
                dmgLabel.GetComponent<BufDamageLabel>().init(aniContainerTran.position, damage.ToString());
            }
            else {
                dmgLabel.GetComponent<DamageLabel>().init(GetHittedPos(false), _baseStatModel.unitHeight, aniObj.transform.localScale.x, damage.ToString());
            }

            switch (bufData.bufId) {
                case "queen_poison":
                case "poison":
                    // queenRedirect is 0 unless the unit is a queen, so the hook always runs for
                    // poison but only receives an amount for queens.
                    passiveOnPoisonDotDamage(queenRedirect);
                    break;
            }

            // Death is checked against the unit that cast the buff, taken from the buff component
            // rather than from the caster argument.
            checkDead(bufComp.getCasterUnit());


        }
    }

    /// <summary>
    /// Empty here; subclasses override it to act on poison damage that was redirected away from HP.
    /// </summary>
    protected virtual void passiveOnPoisonDotDamage(int damage) {
    }

    /// <summary>
    /// Clamps HP to the range 0 to the current max HP after adding. A negative add therefore works
    /// as damage, and a heal past max stops at the max.
    /// </summary>
    public virtual void addHp(int add) {
        _commonModel.currentHp += add;
        if (_commonModel.currentHp > getCurrentUnitMaxHp()) {
            _commonModel.currentHp = (int)getCurrentUnitMaxHp();
        }
        if (_commonModel.currentHp < 0) {
            _commonModel.currentHp = 0;
        }
    }

    /// <summary>
    /// The rage methods have empty bodies, so calls to them change no state.
    /// </summary>
    public void addRageEnemyKill() {
    }

    protected void addRageHitted(bool isCri) {
    }

    protected void addBaseRage() {
    }

    public void addRage(int rage) {
    }

    /// <summary>
    /// Clamps to zero first and then to getMaxMana. For example 90 + 30 with max 100 gives 100, and
    /// 10 − 30 gives 0.
    /// </summary>
    public void addMana(int add) {
        _commonModel.currentMana += add;

        if (_commonModel.currentMana < 0) {
            _commonModel.currentMana = 0;
        }

        int mpMax = getMaxMana();
        if (_commonModel.currentMana > mpMax) {
            _commonModel.currentMana = mpMax;
        }
    }

    /// <summary>
    /// Life-steal heal: values of zero or below are ignored. It gets no recvSpecialHeal boost and
    /// no guild-war cut, and the label shows a leading "+".
    /// </summary>
    public void vampMotion(int vamp) {
        if (vamp <= 0) {
            return;
        }
        if (currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.WAITING_RESURRECTION) {
            addHp(vamp);
            resultModel.healValue += vamp;
            refreshSkillButtonHp(vamp);
            GameObject vampLabelObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/healdamagelabelPrefab");
            vampLabelObj.GetComponent<BufDamageLabel>().init(aniContainerTran.position, "+" + vamp.ToString());
        }
    }

    #endregion

    #region STATE MOTION
    #region ATTACK

    /// <summary>
    /// Plays the stack-attack sounds when the power normal attack has started and the regular shot
    /// sounds otherwise. It then calls hitEnemyAction on every non-null unit from getHitEnemyList,
    /// with no state check here.
    /// </summary>
    protected virtual void enemyNormalAreaHittedMotion() {
        BetterList<UnitManager> enemyList = getHitEnemyList();

        if (!isPowerNormalAttackActionStarted) {
            playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTSOUND);
            playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTVOICE);
        }
        else {
            playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.STACK_SHOTSOUND);
            playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.STACK_SHOTVOICE);
        }
        for (int i = 0; i < enemyList.size; i++) {

            UnitManager enemyUnit = enemyList[i];
            if (enemyUnit != null) {
                hitEnemyAction(enemyUnit);
            }
        }
    }

    /// <summary>
    /// Resolves skill model 1 against up to targetingCount units from getHitEnemyList. The state
    /// check in the condition is on this attacker, not on the targets. With isAirboneCheck set, the
    /// hit only happens while this unit is airborne.
    /// </summary>
    protected virtual void enemySkillHittedMotion(bool isAirboneCheck = false,int damageDevide = 1, bool isSpecial = false) {
        bool per1 = true;

        if (per1 && isAirboneCheck) {
            per1 = isAirboneNow();
        }
        bool hitOnce = false;

        if (currentState != UNIT_STATE.DEAD && per1 && !isShowPerfectCancelEffect && currentState != UNIT_STATE.WAITING_RESURRECTION) {
            playUnitSound(_atkModelManager.skillAttackModel1, SOUND_TYPE.BOOMSOUND);
            parentBattle.shakeCamera(_atkModelManager.skillAttackModel1.cameraShakeType);

            BetterList<UnitManager> enemyList = getHitEnemyList();
            if (enemyList != null) {
                UnitManager tempHittedUnit = null;
                for (int i = 0; i < enemyList.size && i < _atkModelManager.skillAttackModel1.targetingCount; i++) {


                    tempHittedUnit = enemyList[i];

                    if (tempHittedUnit != null && tempHittedUnit.CurrentState != UNIT_STATE.DEAD && tempHittedUnit.CurrentState != UNIT_STATE.WAITING_RESURRECTION) {
                        // The result decides the branch: above 0 is a hit and 2 a critical, −2 a
                        // perfect guard, −1 immune, and anything else an evade.
                        int hittedRet = UnitFactory.isHitAndCritical(this, _atkModelManager.skillAttackModel1, tempHittedUnit);

                        if (hittedRet > 0) {
                            tempHittedUnit.passiveManager.passiveOnHitted(this);
                            tempHittedUnit.passiveManager.passiveOnImSkillHitted();

                            bool isCri = hittedRet == 2;
                            
                            if (isCri) {
                                _passiveManager.passiveOnAttackCri();
                            }
                            int damage = UnitFactory.calculateDamage(this, _atkModelManager.skillAttackModel1, tempHittedUnit, isCri);
                            // Integer division, so 101 damage split by 2 becomes 50.
                            if(damageDevide > 1) {
                                damage = damage / damageDevide;
                            }
                            // Life steal and skill options are applied before the target's
                            // hittedMotion, using the same damage value.
                            doVamp(this, tempHittedUnit, _atkModelManager.skillAttackModel1, damage);
                            doSkillOptionOnHitted(this, _atkModelManager.skillAttackModel1, damage);

                            tempHittedUnit.hittedMotion(this, _atkModelManager.skillAttackModel1, damage, isCri, true, true, forceVectorX, forceVectorY);

                            passiveManager.passiveOnAllAttack(tempHittedUnit);

                            if(isSpecial) {
                                passiveManager.passiveOnSpecialTimingAttack(tempHittedUnit);
                            }
                            
                            // releaseSkillPause runs once for every target hit, and once at the
                            // end if nothing was hit. This ends the pause even when the attacker
                            // is dead or every attack missed.
                            releaseSkillPause();
                            hitOnce = true;
                        }
                        else if (hittedRet == -2) {
                            tempHittedUnit.perfectGuardMotion();
                        }
                        else if (hittedRet == -1) {
                            tempHittedUnit.immuneMotion();
                        }
                        else {
                            tempHittedUnit.evadeMotion();
                        }
                    }
                }
            }

        }
        if(!hitOnce) {
            releaseSkillPause();
        }
    }

    /// <summary>
    /// Empty hook that subclasses override to add effects when a skill hits.
    /// </summary>
    protected virtual void doSkillOptionOnHitted(UnitManager attacker, AttackModel atkModel, int damage) {

    }

    protected void resumeAfterSkillStart() {
    }

    #endregion

    /// <summary>
    /// Ends the skill pause: it clears the flag, restores the layer, unregisters the unit from the
    /// battle's skill pause and puts the skill and bullet animations back to the battle timescale.
    /// Calling it again just repeats the same assignments.
    /// </summary>
    public virtual void releaseSkillPause() {
        isSkillPaused = false;

        parentBattle.changeLayerForSkill(this, false);
        parentBattle.registerSkillPause(this, false);
        float parentBattleTimescale = parentBattle.getTimescale();
        changeSkillAniTimescale(parentBattleTimescale);
        if (skillBulletAniEntry != null) {
            skillBulletAniEntry.TimeScale = parentBattleTimescale;
        }
    }

    protected virtual void changeSkillAniTimescale(float timescale) {
        if (skillAniEntry != null) {
            skillAniEntry.TimeScale = timescale;
        }
    }

    /// <summary>
    /// Coroutine that releases the pause 0.05 seconds later instead of right away.
    /// </summary>
    protected IEnumerator delayRelease() {
        yield return new WaitForSeconds(0.05f);
        releaseSkillPause();
    }

    #region OTHER MOTION

    /// <summary>
    /// Factory that subclasses override to supply their own controller. setUnitInfo calls it just
    /// before _skillController.init.
    /// </summary>
    protected virtual void makeSkillController() {
        _skillController = new SkillController();
    }

    /// <summary>
    /// Sets up the unit for a battle. The order of the steps matters: the stats are calculated
    /// before mana is filled and before the god jail multipliers are applied, and the passive
    /// manager is built before checkSetSkillBufType and the skill controller. Enemies are flipped
    /// 180 degrees and move with a negative speed.
    /// </summary>
    public virtual void setUnitInfo(AbstractBattleManager battle, UnitCommonModel model, UnitBaseStatModel statModel, AttackModelManager atkManager, PassiveBufModel pasModel, bool isEnemy = false, bool isTransform = false) {

        parentBattle = battle;
        isGodJailBattle = battle is GodJailBattleManager;
        _bufModel = new UnitBufModel(this);
        _pasBufModel = new UnitBufModel(this);
        resultModel = new UnitBattleResultModel();
        this.isEnemy = isEnemy;
        isOnceSkillOn = true;

        if (isEnemy) {
            SPEEDX = -SPEED;
            mainAni.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            // Enemies whose stat model allows a skill get at least level 1. For example skillLevel
            // 0 with activeMaxSkillLevel 5 becomes 1, and the same rule applies to each of the
            // passives.
            if (model.skillLevel < 1 && statModel.activeMaxSkillLevel > 0) {
                model.skillLevel = 1;
            }
            if(model.passiveLevel1 < 1 && statModel.passiveMaxSkillLevel1 > 0) {
                model.passiveLevel1 = 1;
            }
            if (model.passiveLevel2 < 1 && statModel.passiveMaxSkillLevel2 > 0) {
                model.passiveLevel2 = 1;
            }
            if (model.passiveLevel3 < 1 && statModel.passiveMaxSkillLevel3 > 0) {
                model.passiveLevel3 = 1;
            }
        }
        else {
            SPEEDX = SPEED;
        }

        _commonModel = model;
        _baseStatModel = statModel;
        _atkModelManager = atkManager;

        _commonModel.calculateUnitStat(statModel, _atkModelManager, isEnemy);
        // For god jail enemies this value is overwritten below with the scaled maximum.
        _commonModel.currentMana = getMaxMana();
        if (isEnemy && isGodJailBattle) {
            // God jail enemies have their max HP, mana, attack speed and defenses scaled, and HP
            // and mana are refilled to the new maximum. For example 10000 HP with a 1.5 multiplier
            // starts at 15000.
            _commonModel.calculatedUnitMaxHp = Mathf.RoundToInt( _commonModel.calculatedUnitMaxHp * _commonModel.godjailEnemyHpMultiflier);
            _commonModel.calculatedMaxMana = Mathf.RoundToInt( _commonModel.calculatedMaxMana * _commonModel.godjailEnemyMpMultiflier);
            _commonModel.calculatedAtkSpeed *= _commonModel.godjailEnemyAtkSpeedMultiflier;
            _commonModel.currentHp = _commonModel.calculatedUnitMaxHp;
            _commonModel.currentMana = _commonModel.calculatedMaxMana;
            _commonModel.calculatedUnitMDef = Mathf.RoundToInt(_commonModel.calculatedUnitMDef * _commonModel.godjailEnemyDefMultiflier);
            _commonModel.calculatedUnitPDef = Mathf.RoundToInt(_commonModel.calculatedUnitPDef * _commonModel.godjailEnemyDefMultiflier);
        }

        UnitFactory.setRangeDefaultProperty(_commonModel);

        _passiveManager = new UnitPassiveManager();
        _passiveManager.init(this, pasModel);


        checkSetSkillBufType();

        makeSkillController();
        _skillController.init(this, 0f, getSkillMaxCoolTime());


        if (_commonModel.type != null) {
            // Only the types "tanker" and "short" mark the unit as melee.
            if (_commonModel.type.CompareTo("tanker") == 0 || _commonModel.type.CompareTo("short") == 0) {
                isMeleeUnit = true;
            }
        }

        // Any old aura is destroyed first, so a later call to setUnitInfo does not leave two auras
        // behind.
        if(transcendanceAuraObj != null) {
            UnityEngine.Object.Destroy(transcendanceAuraObj);
            transcendanceAuraObj = null;
        }
        if(commonModel.transcendance > 0) {
            string auraPath = UnitFactory.transcendanceStageAura1;
            transcendanceAuraObj = NGUITools.AddChild(aniContainerObj.gameObject, ResourceFactory.Load(auraPath) as GameObject);
            SkeletonAnimation spineAni = transcendanceAuraObj.transform.GetComponentInChildren<SkeletonAnimation>();

            // Levels 1 to 5 play the looping track named after that level; at any other level the
            // aura is created with no track set.
            if (commonModel.transcendance == 1) {
                spineAni.state.SetAnimation(0, "1", true);
            }
            if (commonModel.transcendance == 2) {
                spineAni.state.SetAnimation(0, "2", true);
            }
            if (commonModel.transcendance == 3) {
                spineAni.state.SetAnimation(0, "3", true);
            }
            if (commonModel.transcendance == 4) {
                spineAni.state.SetAnimation(0, "4", true);
            }
            if (commonModel.transcendance == 5) {
                spineAni.state.SetAnimation(0, "5", true);
            }

        }


        string prefabsPath = baseStatModel.prefabs;
        // Enemy and own costumes are looked up by serverId in separate tables; a null result keeps
        // the current costumeModel.
        playerCostume costume = isEnemy ? EVNEREN.ServerData.getUseEnemyCostume(commonModel.serverId) : EVNEREN.ServerData.getUseCostume(commonModel.serverId);
        if (costume != null) {
            this.costumeModel = costume;
        }


        if (isEnemy) {
            bool isRaidChaos = false;
            // Only scales above 1 enlarge the enemy; the scaled _originalScale is also used by
            // setSummonUnit.
            if (_commonModel.enemyScale > 1) {
                _originalScale *= _commonModel.enemyScale;
                mainAni.transform.localScale = _originalScale;
            }
            if (_commonModel.enemyRole != null && _commonModel.enemyRole.CompareTo("boss") == 0) {
                string prefabPath = "prefabs/battle/effect3D/bosseffectPrefab";
                // A boss in a personal raid becomes a raid boss with full cancel immunity. If the
                // second character of its unitId is '3', it gets the chaos aura and skips the
                // particle resizing below. Bosses in any other battle become stage bosses.
                if (parentBattle is PersonalRaidBattleManager) {
                    _isRaidBoss = true;
                    _isShowSkillWarning = commonModel.isShowBossSkillWarning;
                    if (_commonModel.unitId.Substring(1).StartsWith("3")) {
                        prefabPath = "prefabs/PersonalRaid/chaosBossStageAuraEffect";
                        isRaidChaos = true;
                    }
                    pasBufModel.isCancelImmune = true;
                    pasBufModel.cancelImmuneSuccessRate = 1;
                    pasBufModel.sumCancelImmuneSuccessVal = 1;
                    setCancelImmuneEffect(true);
                }
                else {
                    _isStageBoss = true;
                }
                bossEffectObj = NGUITools.AddChild(aniContainerObj, ResourceFactory.Load(prefabPath) as GameObject);
            }
            else if (_commonModel.enemyRole != null && _commonModel.enemyRole.CompareTo("champion") == 0) {
                bossEffectObj = NGUITools.AddChild(aniContainerObj, ResourceFactory.Load("prefabs/battle/effect3D/Championeffect") as GameObject);
                _isStageChampion = true;
            }
            // Sizes every particle system under this unit from its height. A base height of 300 at
            // scale 1.5 gives 450 / 300 = 1.5, placed at (1.5 − 1) × 100 = 50. Systems whose name
            // contains "2" get 1.7, placed at 70.
            if (bossEffectObj != null && !isRaidChaos) {
                float unitHeight = _baseStatModel.unitHeight * mainAni.transform.localScale.x;
                ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem ps in particles) {
                    float size = unitHeight / 300;
                    if (ps.gameObject.name.Contains("2")) {
                        size += 0.2f;
                    }

                    ps.startSize = size;
                    float posY = 0;
                    posY = (size - 1) * 100;
                    ps.transform.localPosition = new Vector3(0, posY, 0);
                }
            }

        }

        // A transformed unit does not reset the enemy skill timer.
        if (isEnemy && !isTransform && _commonModel.enemySkillFirstTime > 0) {
            isEnemyShotSkill = true;
            enemySkillShotDelta = _commonModel.enemySkillFirstTime;
        }
        // Player units always use passives. Enemies use them only when they are a boss or
        // champion, or in PvP, relay PvP, guild war and god jail battles, which also mark them as
        // PvP units.
        if (isEnemy) {
            if (_isRaidBoss || _isStageBoss || _isStageChampion) {
                isUsingPassive = true;
            }
            else if (parentBattle is PvpBattleManager || parentBattle is RelayPvpBattleManager || parentBattle is GuildWarBattleManager || parentBattle is GodJailBattleManager) {
                isUsingPassive = true;
                isPvpUnit = true;
            }
            else {
                isUsingPassive = false;
            }
        }
        else {
            isUsingPassive = true;
            if (parentBattle is PvpBattleManager || parentBattle is RelayPvpBattleManager || parentBattle is GuildWarBattleManager || parentBattle is GodJailBattleManager) {
                isPvpUnit = true;
            }
        }
        hasStackPassive = _passiveManager.hasStackPassive();

        preLoadEffect();

        if (!isEnemy) {
            float atkRate = _atkModelManager.normalAttackModel.incRate;
            // Max attack is rounded before the rate is applied and the result is truncated: 1234.6
            // with incRate 1.2 gives 1235 × 1.2 = 1482. Enemies instead log the lower of their two
            // defenses.
            float achMin = Mathf.RoundToInt(_commonModel.calculatedMaxAtk) * atkRate;
            _logMaxAtk = (int)achMin;
        }
        else {
            if(_commonModel.calculatedUnitMDef < _commonModel.calculatedUnitPDef) {
                _logDef = _commonModel.calculatedUnitMDef;
            }
            else {
                _logDef = _commonModel.calculatedUnitPDef;
            }
        }

    }

    /// <summary>
    /// Turns an already set-up unit into a summon: max and current HP are halved with integer
    /// division (1001 becomes 500), and the boss and champion flags and scale are copied from the
    /// master. It needs setUnitInfo to have run first, because it uses _commonModel and
    /// _skillController.
    /// </summary>
    public void setSummonUnit(UnitManager masterUnit) {
        _commonModel.calculatedUnitMaxHp /= 2;
        _commonModel.currentHp /= 2;
        isStageChampion = masterUnit.isStageChampion;
        IsStageBoss = masterUnit.IsStageBoss;
        IsRaidBoss = masterUnit.IsRaidBoss;

        if (isEnemy) {
            if (masterUnit.commonModel.enemyScale > 1) {
                _originalScale *= masterUnit.commonModel.enemyScale;
                mainAni.transform.localScale = _originalScale;
            }
            if (IsStageBoss || IsRaidBoss) {
                // Boss summons always get the standard boss effect here, including those of chaos
                // raid bosses.
                bossEffectObj = NGUITools.AddChild(aniContainerObj, ResourceFactory.Load("prefabs/battle/effect3D/bosseffectPrefab") as GameObject);
            }
            else if (isStageChampion) {
                bossEffectObj = NGUITools.AddChild(aniContainerObj, ResourceFactory.Load("prefabs/battle/effect3D/Championeffect") as GameObject);
            }
        }
        _skillController.setSkillEnable(true);
    }

    /// <summary>
    /// Starts a linear iTween move along local x that calls moveComplete when it ends. The duration
    /// comes from the horizontal distance: from x 100 to target −300 that is 400. Mana regeneration
    /// is off while the unit is in FIRST_MOVING.
    /// </summary>
    public void setFirstMove(float targetX) {
        if (currentState == UNIT_STATE.DEAD || currentState == UNIT_STATE.WAITING_RESURRECTION) {
            return;
        }

        Vector3 locOffset = transform.localPosition;
        float tempX = targetX - locOffset.x;
        float tempDistance = Vector2.Distance(Vector2.zero, new Vector2(tempX, 0));
        float deltaTime = calculateMoveDuration(tempDistance);

        iTween.MoveTo(gameObject,
            iTween.Hash("x",
                        targetX,
                        "time", deltaTime,
                        "islocal",
                        true,
                        "oncompletetarget",
                        gameObject,
                        "oncomplete",
                        "moveComplete",
                        "easetype",
                        iTween.EaseType.linear));
        setMainAniRun();
        currentState = UNIT_STATE.FIRST_MOVING;
        isManaRegen = false;

    }

    protected void setMainAniRun() {
        Spine.TrackEntry tempAni = setMainAnimation(0, getAniName("run"), true, 1f);
        float tempAniDuration = tempAni.EndTime;
        // Starting the run loop at a random time staggers the run cycle between units, and the
        // speed follows the slow and move-speed buffs.
        float randomStartTime = UnityEngine.Random.Range(0f, tempAniDuration);
        tempAni.Time = randomStartTime;
        tempAni.timeScale = bufModel.slowRate * bufModel.moveSpeedRate;
    }

    public void initializeNormalAttackWaitingDelta() {
        normalAttackWaitingDelta = 0f;
    }

    /// <summary>
    /// true holds the unit in FIRST_MOVING with the stand animation. false makes it STAND, sets the
    /// attack wait to 0.5 and turns on mana regeneration.
    /// </summary>
    public void setUnitWait(bool isWait) {
        if (isWait) {
            currentState = UNIT_STATE.FIRST_MOVING;
            setMainAnimation(0, getAniName("stand"), true, bufModel.slowRate);
        }
        else {
            currentState = UNIT_STATE.STAND;
            normalAttackWaitingDelta = 0.5f;
            isManaRegen = true;
        }
    }

    #endregion
    #endregion

    public int getEnemyCountInsideRange(float range = 1000) {
        // While the current model is a skill and the unit is blinded, every range helper ignores
        // the range passed in and uses normal attack range plus blindRange. The blind state
        // checked is always this unit's own, whichever unit is passed.
        if(atkModelManager.currentSkillModel.isSkill && bufModel.isBlind) {
            range = _atkModelManager.normalAttackModel.attackRange + bufModel.blindRange;
        }
        // A player unit counts enemy-side units, and an enemy unit counts player-side units.
        if (!IsEnemy) {
            return parentBattle.getEnemyCountInsideRange(getLocalPosition().x, range);
        }
        else {
            return parentBattle.getMineCountInsideRange(getLocalPosition().x, range);
        }
    }
    
    public BetterList<UnitManager> getAllEnemyInsideRange(float range = 4000) {
        return getAllEnemyInsideRange(this, range);
    }

    protected BetterList<UnitManager> getAllEnemyInsideRange(UnitManager unit, float range = 4000) {
        if (atkModelManager.currentSkillModel.isSkill && bufModel.isBlind) {
            range = _atkModelManager.normalAttackModel.attackRange + bufModel.blindRange;
        }
        if (!unit.IsEnemy) {
            return parentBattle.getAllEnemyInsideRange(unit.getLocalPosition().x, range);
        }
        else {
            return parentBattle.getAllMineInsideRange(unit.getLocalPosition().x, range);
        }
    }

    /// <summary>
    /// Unlike getAllEnemyInsideRange, the list is chosen by whether targetUnit is on the enemy
    /// side, so it returns units on targetUnit's own side around it.
    /// </summary>
    protected BetterList<UnitManager> getAllEnemyTargetInsideRange(UnitManager targetUnit, float range = 4000) {
        if (atkModelManager.currentSkillModel.isSkill && bufModel.isBlind) {
            range = _atkModelManager.normalAttackModel.attackRange + bufModel.blindRange;
        }
        if (targetUnit.IsEnemy) {
            return parentBattle.getAllEnemyInsideRange(targetUnit.getLocalPosition().x, range);
        }
        else {
            return parentBattle.getAllMineInsideRange(targetUnit.getLocalPosition().x, range);
        }
    }

    // 내 유닛을 찾아오기. 파라메다 유닛이 적/아군인지 판단함.
    protected BetterList<UnitManager> getAllMineInsideRange(UnitManager unit, float range = 4000) {
        if (atkModelManager.currentSkillModel.isSkill && bufModel.isBlind) {
            range = _atkModelManager.normalAttackModel.attackRange + bufModel.blindRange;
        }
        if (!unit.IsEnemy) {
            return parentBattle.getAllMineInsideRange(unit.getLocalPosition().x, range);
        }
        else {
            return parentBattle.getAllEnemyInsideRange(unit.getLocalPosition().x, range);
        }
    }

    /// <summary>
    /// The lists are clones, so callers can trim them without touching the battle's own lists.
    /// </summary>
    protected BetterList<UnitManager> getAllEnemy(UnitManager unit) {
        if (!unit.IsEnemy) {
            return parentBattle.getAllEnemy().Clone();
        }
        else {
            return parentBattle.getAllMine().Clone();
        }
    }

    protected BetterList<UnitManager> getAllMine(UnitManager unit) {
        if (!unit.IsEnemy) {
            return parentBattle.getAllMine().Clone();
        }
        else {
            return parentBattle.getAllEnemy().Clone();
        }
    }

    /// <summary>
    /// A started power normal attack that is not a skill takes every opposing unit within
    /// nextStackHitArea, with no target cap. Otherwise the units within attack range are cut down
    /// to targetingCount: area attacks pick at random, and other attacks pop from the end. For
    /// example 5 units with a count of 3 lose the last 2 in the battle's order.
    /// </summary>
    protected virtual BetterList<UnitManager> getHitEnemyList() {
        BetterList<UnitManager> hitUnits = null;
        if (isPowerNormalAttackActionStarted && nextStackHitArea > 0 && !atkModelManager.currentSkillModel.isSkill) {
            hitUnits = getAllEnemyInsideRange(this , nextStackHitArea);
        }
        else {
            BetterList<UnitManager> hitNotYetList = getAllEnemyInsideRange(this, _atkModelManager.currentSkillModel.attackRange);
            
            if (_atkModelManager.currentSkillModel.targetingCount < hitNotYetList.size) {
                if (_atkModelManager.currentSkillModel.isAreaAttack) {
                    hitUnits = pickRandomUnit(hitNotYetList, _atkModelManager.currentSkillModel.targetingCount);
                }
                else {
                    while (hitNotYetList.size > _atkModelManager.currentSkillModel.targetingCount) {
                        hitNotYetList.Pop();
                    }
                    hitUnits = hitNotYetList;
                }
            }
            else {
                hitUnits = hitNotYetList;
            }
        }
        
        return hitUnits;
    }

    /// <summary>
    /// Spawns the prefab on each non-null, non-dead unit, and the returned list holds every spawned
    /// object. The resurrection check reads this unit's state, not the target's.
    /// </summary>
    protected BetterList<GameObject> showUnitBufEffect(string prefabPath, BetterList<UnitManager> effectUnitList, float posY = 0) {
        BetterList<GameObject> returnList = new BetterList<GameObject>();
        UnitManager effUnit = null;
        GameObject effObj = null;
        for (int i = 0; i < effectUnitList.size; i++) {
            effUnit = effectUnitList[i];
            if(effUnit != null && effUnit.currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.WAITING_RESURRECTION) {
                effObj = CommonPool.AddChild(effUnit.aniContainerObj, prefabPath);
                effObj.transform.localPosition = new Vector3(0, posY, -1);
                returnList.Add(effObj);
            }
        }
        return returnList;
    }

    public void enemyPassiveCall() {
        // Runs the enemy's always-on passives one second later through a coroutine.
        StartCoroutine(delayEnemyPassiveCall());
    }

    IEnumerator delayEnemyPassiveCall() {
        yield return new WaitForSeconds(1f);
        passiveManager.passiveOnAlways(false);
        
        // The god jail resist multipliers are applied after passiveOnAlways, so they scale the
        // rates the passives have just set; for example a burn resist of 0.4 times 1.5 becomes
        // 0.6.
        if(isGodJailBattle) {
            _pasBufModel.bleedImmuneSuccessRate *= commonModel.godjailEnemyDotRegistMultiflier;
            _pasBufModel.burnImmuneSuccessRate *= commonModel.godjailEnemyDotRegistMultiflier;
            _pasBufModel.poisonImmuneSuccessRate *= commonModel.godjailEnemyDotRegistMultiflier;

            _pasBufModel.fearImmuneSuccessRate *= commonModel.godjailEnemyCCRegistMultiflier;
            _pasBufModel.frozenImmuneSuccessRate *= commonModel.godjailEnemyCCRegistMultiflier;
            _pasBufModel.stunImmuneSuccessRate *= commonModel.godjailEnemyCCRegistMultiflier;
            _pasBufModel.paralImmuneSuccessRate *= commonModel.godjailEnemyCCRegistMultiflier;
        }
    }
}
