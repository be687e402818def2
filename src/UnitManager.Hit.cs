/*
 * Resolves one incoming hit on a unit and shows its visual and audio feedback. hittedMotion runs
 * the steps in a fixed order: early exits for invincibility or full damage reduction, hit counting
 * and knockback through forceUnitHit, one-shot bonus fields that are read and then reset, shield
 * absorption, passive and combo scaling, HP loss, battle damage totals, one damage label,
 * lifesteal, the death check, counter passives and finally hit-stun or a forced knockdown. The
 * immunity and super-armor checks roll random numbers or switch on effects each time they are
 * called, so calling them changes state. The other methods create pooled effect objects and return
 * them to the pool, keeping them in per-unit fields or stacks, tint the skeleton and resolve sound
 * paths.
 */
using UnityEngine;
using EVNEREN;
using CodeStage.AntiCheat.ObscuredTypes;
using DigitalDreamsTech.Common;

public partial class UnitManager : MonoBehaviour
{

    /// <summary>
    /// A customVectorX or customeVectorY of 0 falls back to the attack model's force. hitPoint is
    /// what this hit adds to continueHittingCount, so the reflected hit sent from
    /// passiveOnCounterHit passes 0 and does not count toward a forced knockdown. isStack only
    /// matters for bullet hits, where it marks a power attack.
    /// </summary>
    public void hittedMotion(UnitManager attacker, AttackModel attackerAttackModel, int damage, bool isCri, bool checkCancel = true, bool showHitEffect = true
        , float customVectorX = 0, float customeVectorY = 0, float hitPoint = 1, bool isReflection = false, bool isStack = false, bool isBulletAttack = false
        )
    {
        // A non-enemy unit ignores every hit once the battle reports that all enemies are dead.
        if (!isEnemy && parentBattle.isEnemyAllDead) return;

        // An invincible or illusion unit drops the hit before anything else runs: no effects, no
        // counters and no hit counting.
        if (bufModel.isInvincible || commonModel.isIllusion) return;

        bool isNormalCri = false;

        // Passive and buff reductions for the hit's damage type are added together. In this method
        // the sum only decides a full block; values below 1 are not applied to the damage here.
        float rate = 0;
        if (attackerAttackModel.isMagicAttack)
        {
            rate = pasBufModel.pasMDamageDownRatio + bufModel.mDamageDownRatio;
        }
        else
        {
            rate = pasBufModel.pasPDamageDownRatio + bufModel.pDamageDownRatio;
        }

        // For example, 0.6 from a passive plus 0.4 from a buff gives 1.0, so the hit is fully
        // blocked and only the virtual showInvincibleBufEffect hook runs.
        if (rate >= 1f)
        {
            showInvincibleBufEffect(attacker);
            return;
        }

        // A unit whose HP is already 0 or less receives nothing at all: no damage, no label and no
        // death check.
        if (_commonModel.currentHp > 0)
        {
            if (currentState != UNIT_STATE.DOWN)
            {
                // The consecutive-hit count starts over once continueHittingTime goes past 3. A
                // unit in the DOWN state does not add to the count.
                if (continueHittingTime > 3f)
                {
                    continueHittingCount = 0;
                    continueHittingTime = 0;
                }

                continueHittingCount += hitPoint;
            }

            int comboRate = 0;
            // Only skill hits on enemy units raise the battle combo. The value returned is used
            // later as a percent bonus on damage.
            if (attackerAttackModel.isSkill)
            {
                if (isEnemy)
                {
                   comboRate = parentBattle.increaseComboCount(1);
                }

                if (attackerAttackModel.forcex > 0 || attackerAttackModel.forcey > 0)
                {
                    // 0 counts as "not given", so a custom vector can never ask for a push of
                    // exactly 0 on one axis while the model's force is non-zero.
                    float vectorX = (customVectorX == 0) ? attackerAttackModel.forcex : customVectorX;
                    float vectorY = (customeVectorY == 0) ? attackerAttackModel.forcey : customeVectorY;

                    // A vector of exactly (1, 1) is treated as no push and skips the knockback.
                    if (vectorX != 1f || vectorY != 1f)
                    {
                        // A forced skill cancel skips all the immunity checks. Otherwise the
                        // checks run left to right and stop early, so the random rolls in
                        // isDownImmune and isCancelImmune happen only as far as needed, and the
                        // cancel roll only happens while a skill is running.
                        if (_bufModel.isForceSkillCancel
                            || (!IsRaidBoss && !isDownImmune() && !isSuperArmor() && (!isSkillStart || !isCancelImmune()))
                            )
                        {
                            // A raid boss can only reach this point through isForceSkillCancel.
                            // Its vector is then reduced to (1, 1), so the hit is applied without
                            // a real push.
                            if (IsRaidBoss)
                            {
                                vectorX = 1f;
                                vectorY = 1f;
                            }

                            forceUnitHit(vectorX, vectorY, attackerAttackModel, attacker);
                        }
                    }
                }
            }
            else if (!isCri)
            {
                // Set for plain normal hits that are not critical. Any bonus damage below clears
                // it again, and only hits that still have it set are passed to the attacker's
                // max-damage log.
                isNormalCri = true;
            }

            if (showHitEffect)
            {
                AttackModel.HITEFFECT_TYPE type = attackerAttackModel.hitEffectType;
                if (type != AttackModel.HITEFFECT_TYPE.NONE)
                {
                    // The effect is attached under the unit's animation container at the hit's x
                    // position, with y at 0 and z at -0.05, which puts it in front of the sprite.
                    GameObject hitEffectObj = CommonPool.AddChild(aniContainerObj, UnitFactory.getHitEffectPrefabPath(type));
                    Vector3 hitPos = GetHittedPos(true);
                    hitEffectObj.transform.localPosition = new Vector3(hitPos.x, 0 , -0.05f);
                    hitEffectObj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

                    SkeletonAnimation skeleton_ani = hitEffectObj.GetComponent<SkeletonAnimation>();
                    // The "boom" animation plays only when the effect's skeleton defines it; other
                    // hit effects keep their default animation.
                    if(skeleton_ani != null && skeleton_ani.skeleton.Data.FindAnimation("boom") != null)
                    {
                        skeleton_ani.state.SetAnimation(0, "boom", false);
                    }
                }

                // A reflected hit shows the counter effect only when the attack model is not
                // marked as melee.
                if (isReflection)
                {
                    if (!attackerAttackModel.isMeleeUnit)
                    {
                        showCounterHitEffect(attacker);
                    }
                }
            }

            // Direct hits count as power attacks when the attacker's power normal attack action
            // has started, and bullet hits count as power attacks when isStack is set. The same
            // flag later picks the stack hit sound.
            bool isPowerAttack = (!isBulletAttack && attacker.isPowerNormalAttackActionStarted) || (isBulletAttack && isStack) ;
            if (!attackerAttackModel.isSkill && isPowerAttack)
            {
                // The attacker's current stack data adds its bonus damage. For the two stack ids
                // checked here, value3 and value4 are used as knockback vectors, under the same
                // immunity checks as the skill push. The data is then applied to this unit through
                // calculateOne and SetTargetBuf.
                if (attacker.passiveManager.currentStackData != null)
                {
                    BufCompnentData stackData = attacker.passiveManager.currentStackData;
                    calculateStackAddDamage(stackData, attackerAttackModel);

                    if (stackData.bufId.CompareTo("stack_atk_range") == 0)
                    {
                        if (stackData.value3 > 0 || stackData.value4 > 0)
                        {
                            if (!IsRaidBoss && !isDownImmune() && !isSuperArmor() && (!isSkillStart || !isCancelImmune()))
                            {
                                forceUnitHit(stackData.value3, stackData.value4, attackerAttackModel, attacker);
                            }
                        }
                    }
                    else if (stackData.bufId.CompareTo("stack_atk_area_front") == 0)
                    {
                        if (stackData.value3 > 0 || stackData.value4 > 0)
                        {
                            if (!IsRaidBoss && !isDownImmune() && !isSuperArmor() && (!isSkillStart || !isCancelImmune()))
                            {
                                forceUnitHit(stackData.value3, stackData.value4, attackerAttackModel, attacker);
                            }
                        }
                    }

                    calculateOne(attacker, stackData, this);
                    attacker.SetTargetBuf(this);
                }
            }

            // The bonus fields read below (extraDamagePer, extraTrueDamage, aniPerDamage,
            // extraVampPer, extraAddEffectPath) are read only after these two calls, so anything
            // the calls store in them affects this same hit.
            calculateAddDamage(attacker, attackerAttackModel,this);

            calculatePassiveTargetState(attacker, this, attackerAttackModel.isSkill);

            // The passive step can leave the unit dead or waiting to be revived. In that case the
            // hit stops here, with no damage, totals or label.
            if (currentState == UNIT_STATE.DEAD || currentState == UNIT_STATE.WAITING_RESURRECTION)
            {
                return;
            }

            //모든 추가적인 계산 중 추가 데미지 가장 먼저의 조건
            bool isTrueDamage = false;
            int trueDamage = 0;

            // The percent is saved before the field is reset at the next step so that the
            // condition labels can still show it. For example, 0.25 becomes 25.
            float fExtraDamagePer = extraDamagePer * 100;
            //+ X% 추가 데미지
            if (extraDamagePer > 0)
            {
                // For example, damage 1000 with extraDamagePer 0.25 becomes RoundToInt(1250) =
                // 1250. The field is then reset, so the bonus applies to one hit only.
                float per = extraDamagePer + 1f;
                damage = Mathf.RoundToInt(damage * per);
                extraDamagePer = 0;

                isNormalCri = false;
            }

            //+ X 고정 데미지
            if (extraTrueDamage > 0)
            {
                // Flat damage is added after the percent bonus, so it is not multiplied by it. It
                // still passes through the shield, passive scaling and combo below. trueDamage is
                // kept so the labels can split it out.
                trueDamage = extraTrueDamage;

                damage += extraTrueDamage;
                extraTrueDamage = 0;

                isNormalCri = false;
                isTrueDamage = true;
            }

            //대상의 X% 피해량 데미지
            if (aniPerDamage > 0)
            {
                // For example, currentHp 8000 with aniPerDamage 0.1 adds 800. The bonus is skipped
                // in personal raids and for queen units, but the field is reset either way.
                if (!(parentBattle is PersonalRaidBattleManager) && !pasBufModel.isQueen)
                {
                    int dmg = (int)(commonModel.currentHp * aniPerDamage);
                    damage += dmg;
                }

                aniPerDamage = 0;

                isNormalCri = false;

                if (parentBattle is TowerBattleManager)
                {
                    bufModel.setAniPerDamage(true);
                }
            }
            //+ X% 피해량 흡혈
            int vampValue = 0;
            if (extraVampPer > 0)
            {
                // Lifesteal is skipped in personal raids, for queen units and in wave 3 of
                // Infinity battles. When it is skipped, damage keeps its value so far and
                // vampValue stays 0.
                if (!(parentBattle is PersonalRaidBattleManager) && !pasBufModel.isQueen &&  (!(parentBattle is InfinityBattleManager) || 
                parentBattle.getWave() != 3))
                {
                    vampValue = Mathf.RoundToInt(commonModel.currentHp * extraVampPer);
                    // This replaces the damage instead of adding to it. For example, currentHp
                    // 5000 with extraVampPer 0.2 sets damage to 1000, and the same 1000 is later
                    // healed to the attacker through vampMotion.
                    damage = vampValue;
                }                   

                extraVampPer = 0;

                isNormalCri = false;

                // extraHitEffect is used and cleared here only when lifesteal actually happened.
                // Otherwise it stays set for the extra-add-effect branch further down.
                if(extraHitEffect != null && vampValue > 0)
                {
                    GameObject extraHitEffectObj = CommonPool.AddChild(aniContainerObj, extraHitEffect);
                    Vector3 hitPos = GetHittedPos(true);
                    extraHitEffectObj.transform.localPosition = new Vector3(hitPos.x, 0, -0.05f);
                    extraHitEffect = null;
                }
            }

            //피해량 감소
            if (!isEnemy && isGodJailBattle)
            {
                // Only allied units in god jail battles are scaled, by the attacker's multiplier.
                // The int cast truncates, so 999 × 0.5 gives 499.
                damage = (int)(damage * attacker.commonModel.godjailEnemyDamageMultiflier);
            }

            //퍼펙트 카운터 가드로 받은 추가 데미지 
            bool isCCPerfect = false;
            // A unit that is the attacker's perfect-cancel target takes 1.5 times the damage,
            // rounded, so 1000 becomes 1500. isCCPerfect later doubles the size of the skill
            // label.
            if (attacker.getPerfectCancelEnemey() == this)
            {
                damage = Mathf.RoundToInt(damage * 1.5f);
                isCCPerfect = true;
            }

             //shield       
            int shieldDamage = 0;
            if (_bufModel.shieldVal > 0 && !attacker.pasBufModel.isIgnoreShield)
            {
                // For example, shield 300 against damage 1000 gives shieldDamage 300, damage 700
                // and shield 0. Shield 1500 against the same hit leaves 500 shield and 0 damage.
                // An attacker with isIgnoreShield skips the shield entirely.
                if (_bufModel.shieldVal >= damage)
                {    
                    _bufModel.shieldVal -= damage;
                    shieldDamage = damage;
                    damage = 0;    
                }
                else
                {                    
                    shieldDamage = _bufModel.shieldVal;
                    damage -= _bufModel.shieldVal;
                    _bufModel.shieldVal = 0;
                }
            }

            // The shield visual is hidden whenever the shield is 0 or less, even when this hit
            // never touched it.
            if (_bufModel.shieldVal <= 0)
            {
                showShieldEffect(false);
            }

            // Passive scaling comes after the shield, so it only changes the part that reaches HP.
            // The combo bonus is added after that: for example, damage 800 with comboRate 25
            // becomes 800 + 200 = 1000.
            damage = calculateHitterPassive(damage);

            if(comboRate > 0)
            {
                damage += Mathf.RoundToInt(damage * (float)comboRate / 100f);
            }

            applyDamageUsingHpOrMp(damage);

            refreshSkillButtonHp(damage * -1);
            // The attacker's, the target's and the battle's totals all count the HP part and the
            // shield part separately, so absorbed damage still counts as damage dealt.
            attacker.ResultModel.attackDamage += damage;
            attacker.ResultModel.attackDamage += shieldDamage;

            resultModel.hittedDamage += damage;
            resultModel.hittedDamage += shieldDamage;

            // Damage taken by enemy units adds to MyDamageSum, and also to MyBossDamageSum for
            // raid bosses. Damage taken by allied units adds to EnemyDamageSum.
            if(IsEnemy)
            {
                getBattle().MyDamageSum += damage;
                getBattle().MyDamageSum += shieldDamage;

                if (IsRaidBoss)
                {
                    getBattle().MyBossDamageSum += damage;
                    getBattle().MyBossDamageSum += shieldDamage;
                }
            }
            else
            {
                getBattle().EnemyDamageSum += damage;
                getBattle().EnemyDamageSum += shieldDamage;
            }

            if (isNormalCri)
            {
                attacker.calculateLogMaxDamage(damage);
            }

            SOUND_TYPE targetSoundType = (isPowerAttack) ? SOUND_TYPE.STACK_HITSOUND : SOUND_TYPE.HITSOUND;
            playUnitSound(attackerAttackModel, targetSoundType);

            // A separate shield label shows the absorbed amount as a negative number, in addition
            // to the damage label below.
            if (shieldDamage > 0)
            {
                showShieldLabel((-shieldDamage).ToString());
            }

            // The extra add effect path is used once. It spawns an effect at the unit's position
            // in the battle's unit container and pushes the unit by 600 × 300, under the usual
            // immunity checks.
            if (extraAddEffectPath != null)
            {
                GameObject extraDamageObj = CommonPool.AddChild(parentBattle.getUnitContainer(), extraAddEffectPath);
                extraDamageObj.transform.localPosition = myTransform.localPosition;

                extraAddEffectPath = null;

                if (!IsRaidBoss && !isDownImmune() && !isSuperArmor() && (!isSkillStart || !isCancelImmune()))
                {
                    forceUnitHit(600f, 300f, attackerAttackModel, attacker);
                }

                // Reached only when the lifesteal step did not already use extraHitEffect. Unlike
                // that step, the effect is also scaled to 0.7 here.
                if (extraHitEffect != null)
                {
                    GameObject extraHitEffectObj = CommonPool.AddChild(aniContainerObj, extraHitEffect);
                    Vector3 hitPos = GetHittedPos(true);
                    extraHitEffectObj.transform.localPosition = new Vector3(hitPos.x, 0, -0.05f);
                    extraHitEffectObj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                    extraHitEffect = null;
                }
            }
            
            // Only one label is shown per hit, chosen in this order: an extra-damage label, a
            // critical label, a skill label, an enemy label and an allied label. The flag is
            // cleared at the end of this branch, so it affects one hit only.
            if (isExtraDamageLabel)
            {
                if (extraDamageInvoke == BufCompnentData.INVOKE.NONE)
                {
                    // The true-damage label shows the full damage together with the flat part. The
                    // skill label here shows damage minus trueDamage instead.
                    if (isTrueDamage)
                    {
                        GameObject extraDamageObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/truedamagelabelPrefab");                        
                        extraDamageObj.GetComponent<ConditionDamageLabel>().init(aniContainerObj.transform.position, "[EEDF00]" + damage, "burnbg", "TRUE +" + trueDamage);
                    }
                    else
                    {
                        GameObject extraDamageObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/skilldamagelabelPrefab");
                        extraDamageObj.GetComponent<SkillDamageLabel>().init(aniContainerObj.transform.position, _baseStatModel.unitHeight, aniObj.transform.localScale.x, (damage - trueDamage).ToString());
                    }
                }
                else
                {
                    GameObject extraDamageObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/conditiondamagelabelPrefab");

                    // Each condition type picks its own colour tag, background and caption, and
                    // all of them show the percent saved before extraDamagePer was reset. Any
                    // invoke type not listed falls back to the critical style.
                    switch (extraDamageInvoke)
                    {
                        case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_BURN:
                            extraDamageObj.GetComponent<ConditionDamageLabel>().init(aniContainerObj.transform.position, "[EEDF00]" + damage, "burnbg", "BURN +" + fExtraDamagePer + "%");
                            break;
                        case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_BLEED:
                            extraDamageObj.GetComponent<ConditionDamageLabel>().init(aniContainerObj.transform.position, "[EF5910]" + damage, "bleedingbg", "BLEED +" + fExtraDamagePer + "%");
                            break;
                        case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_FROZEN:
                            extraDamageObj.GetComponent<ConditionDamageLabel>().init(aniContainerObj.transform.position, "[0056FF]" + damage, "freezebg", "FREEZE +" + fExtraDamagePer + "%");
                            break;
                        case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_POISON:
                            extraDamageObj.GetComponent<ConditionDamageLabel>().init(aniContainerObj.transform.position, "[63FF63]" + damage, "poisonbg", "POISON +" + fExtraDamagePer + "%");
                            break;
                        case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_STUN:
                            extraDamageObj.GetComponent<ConditionDamageLabel>().init(aniContainerObj.transform.position, "[FECC00]" + damage, "stunbg", "STUN +" + fExtraDamagePer + "%");
                            break;
                        case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_FEAR:
                            extraDamageObj.GetComponent<ConditionDamageLabel>().init(aniContainerObj.transform.position, "[671D8B]" + damage, "fearbg", "FEAR +" + fExtraDamagePer + "%");
                            break;
                        case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_PARAL:
                            extraDamageObj.GetComponent<ConditionDamageLabel>().init(aniContainerObj.transform.position, "[FF8334]" + damage, "paralbg", "PARAL +" + fExtraDamagePer + "%");
                            break;
                        default:
                            extraDamageObj.GetComponent<ConditionDamageLabel>().init(aniContainerObj.transform.position, "[EF2A10]" + damage, "criticalbg", "CRITICAL +" + fExtraDamagePer + "%");
                            break;
                    }

                }

                isExtraDamageLabel = false;
            }
            else if (isCri)
            {
                GameObject normalDamageObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/criticaldamagelabelPrefab");

                normalDamageObj.GetComponent<CriticalDamageLabel>().init(GetHittedPos(false),
                                                _baseStatModel.unitHeight,
                                                aniObj.transform.localScale.x,
                                                damage.ToString());
            }
            else if (attackerAttackModel.isSkill)
            {
                GameObject skillDamageObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/skilldamagelabelPrefab");

                skillDamageObj.GetComponent<SkillDamageLabel>().init(GetHittedPos(false),
                                                                    _baseStatModel.unitHeight,
                                                                    aniObj.transform.localScale.x,
                                                                    damage.ToString());

                if (isCCPerfect)
                {
                    skillDamageObj.transform.localScale = new Vector3(2, 2, 1);
                }

            }
            else if (isEnemy)
            {
                GameObject enemyDamageObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/enemydamagelabelPrefab");

                enemyDamageObj.GetComponent<DamageLabel>().init(GetHittedPos(false),
                                                                _baseStatModel.unitHeight,
                                                                aniObj.transform.localScale.x,
                                                                damage.ToString());
            }
            else
            {
                GameObject normalDamageObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/damagelabelPrefab");

                normalDamageObj.GetComponent<DamageLabel>().init(GetHittedPos(false),
                                                                _baseStatModel.unitHeight,
                                                                aniObj.transform.localScale.x,
                                                                damage.ToString());
            }

            //흡혈 받은 피해량 적용
            if (vampValue > 0)
            {
                // The attacker heals by the value that replaced this hit's damage.
                attacker.vampMotion(vampValue);
                vampValue = 0;

                //헬렌 패시브에서 흡혈시 스택 추가
                string addEffectPath = attacker.atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.HELLEN_VAMP);
                if (addEffectPath != null)
                {
                    attacker.bufModel.addBufEffect("stack_mine", addEffectPath, null, true, isEnemy);
                }
            }

            

            // Death is checked after the labels and lifesteal but before the counters, so counter
            // passives still run on a killing blow.
            checkDead(attacker);

            //히트시 카운터 
            if (!isReflection && damage + shieldDamage > 0)
            {
                if (!attackerAttackModel.isSkill)
                {
                    passiveOnCounterNormalHit(attacker, damage + shieldDamage);
                }

                passiveOnCounterHit(attacker, damage + shieldDamage, attackerAttackModel);
            }

            // Once the consecutive-hit count goes past the limit, the unit is pushed by 400 × 300
            // unless it is immune. If the count is over the limit but the unit is immune, no hit
            // animation plays either.
            if (continueHittingCount > MAX_CONTINUE_HIT_COUNT)
            {
                if (!IsRaidBoss && !isDownImmune() && !isSuperArmor() && (!isSkillStart || !isCancelImmune()))
                {
                    forceUnitHit(400f, 300f, attackerAttackModel, attacker);
                }
            }
            else if (currentState == UNIT_STATE.WAITING_ATTACK)
            {
                // A unit waiting to attack plays the hit animation once at normal speed and then
                // loops the stand animation queued behind it.
                setMainAnimation(0, getAniName("hit"), false).TimeScale = 1;
                mainAni.state.AddAnimation(0, getAniName("stand"), true, 0);
            }
        }
    }

    /// <summary>
    /// This hook does nothing here. It is the only feedback for a hit fully blocked by damage
    /// reduction, and subclasses can override it.
    /// </summary>
    protected virtual void showInvincibleBufEffect(UnitManager attacker)
    {

    }

    /// <summary>
    /// Runs the passive counters, then rolls for replace-heal. If the attacker has skillDmgReturn,
    /// part of a skill hit is sent back to the attacker: damage 1000 with 0.1 returns 100. It is
    /// sent with isReflection set and hitPoint 0, so it starts no counters and does not add to the
    /// hit count.
    /// </summary>
    protected virtual void passiveOnCounterHit(UnitManager attacker, int damage, AttackModel attackerAttackModel = null)
    {
        passiveManager.passiveOnCounterHit(attacker, damage);

        // Random.value lies between 0 and 1, so a replaceHealSuccessRate of 0.3 succeeds about 30%
        // of the time. The heal is truncated: 750 × 0.5 gives 375.
        float rate = Random.value;
        if (bufModel.isReplaceHeal && rate <= bufModel.replaceHealSuccessRate)
        {
            int healValue = (int)(damage * bufModel.replaceHealRate);

            bufHealMotion(healValue);
        }

        if(attackerAttackModel.isSkill && attacker.bufModel.skillDmgReturn > 0)
        {
            int calcDamage = Mathf.RoundToInt(damage * attacker.bufModel.skillDmgReturn);

            CCLog.Log($"passiveOnCounterHit / skillDmgReturn[{attacker.bufModel.skillDmgReturn}] / damage[{damage}] / calcDamage[{calcDamage}]");

            if (calcDamage > 0)
            {
                attacker.hittedMotion(attacker, attacker.atkModelManager.normalAttackModel, calcDamage, false, true, true, 0, 0, 0, true);
            }
        }
    }

    /// <summary>
    /// Works like the other counter, but for normal hits only. It heals through dotHealMotion
    /// instead of bufHealMotion and has no damage return.
    /// </summary>
    protected  virtual void passiveOnCounterNormalHit(UnitManager attacker, int damage)
    {
        passiveManager.passiveOnCounterNormalHit(attacker, damage);

        float rate = Random.value;
        if (bufModel.isReplaceHeal && rate <= bufModel.replaceHealSuccessRate)
        {            
            int healValue = (int)(damage * bufModel.replaceHealRate);
            
            dotHealMotion(healValue);
        }
    }


    /// <summary>
    /// Each call rolls again, so two checks during the same hit can give different results. A
    /// downImmuneSuccessRate of 1 always succeeds. The effect is only shown while a skill is
    /// running.
    /// </summary>
    protected bool isDownImmune()
    {
        if (_pasBufModel.isDownImmune)
        {
            float rate = Random.Range(0f, 1f);

            if (_pasBufModel.downImmuneSuccessRate >= rate)
            {
                if(isSkillStart)
                    showImmuneEffect("down");

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Rolls again on each call. Unlike the down check, it shows its effect on every success.
    /// </summary>
    protected bool isCancelImmune()
    {
        if (_pasBufModel.isCancelImmune)
        {
            float rate = Random.Range(0f, 1f);

            if (_pasBufModel.cancelImmuneSuccessRate >= rate)
            {
                showImmuneEffect("cancel");
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Super armor applies only while a skill animation entry exists. It is on when the buff grants
    /// it, or when the skill model allows it and the animation time has reached superArmorTime. A
    /// true result also creates the effect when needed, turned 180 degrees for enemies, and
    /// switches it on.
    /// </summary>
    protected bool isSuperArmor(bool isShowEffect = true)
    {
        if (skillAniEntry != null)
        {           
            if (atkModelManager.skillAttackModel1.isSuperArmor || bufModel.isSuperArmor)
            {
                bool isEnable = bufModel.isSuperArmor || skillAniEntry.time >= atkModelManager.skillAttackModel1.superArmorTime;

                if (isEnable)
                {
                    if(superArmorMgr == null)
                    {
                        superArmorMgr = SuperArmorEffectManager.makeEffect(aniContainerObj);
                        if (isEnemy)
                        {
                            superArmorMgr.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                        }
                    }

                    superArmorMgr.enableEffect();
                }
                return isEnable;
            }                
        }
        return false;
    }

    /// <summary>
    /// Rolls like the other immunity checks but shows no effect.
    /// </summary>
    protected bool isKnockbackImmune()
    {
        if (_pasBufModel.isKnockbackImmune)
        {
            float rate = Random.Range(0f, 1f);

            if (_pasBufModel.knockbackImmuneSuccessRate >= rate)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The shield label is placed in the battle's unit container at the hit position, scaled by the
    /// unit's height and facing.
    /// </summary>
    public void showShieldLabel(string str)
    {
        GameObject shieldLabel = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/shielddamagelabelPrefab");

        Vector3 pos = GetHittedPos(false);

        shieldLabel.GetComponent<ShieldDamageLabel>().init(pos, _baseStatModel.unitHeight, aniObj.transform.localScale.x, str);
    }

    /// <summary>
    /// The shield effect is created only if none exists, so showing it again keeps the current one.
    /// Hiding it plays a disappear effect and returns the shield object to the pool.
    /// </summary>
    public virtual void showShieldEffect(bool show, string casterId = null)
    {
        if (show)
        {
            if (shieldEffectObj == null)
            {
                string path = UnitFactory.get3DEffectPrefabPath(casterId, EFFECT3D_TYPE.SHIELD);
                
                shieldEffectObj = CommonPool.AddChild(aniContainerObj, path);

                // The effective height is the original x scale times the unit height, and it
                // decides the effect's size and y offset.
                float height = _originalScale.x * _baseStatModel.unitHeight;

                float targetY = 20;
                float targetScale = 1;
                //높이 220 이상의 것들은 +0.4, +30
                if(height > 220)
                {
                    if(height > 300)
                    {
                        if(height > 500)
                        {
                           
                            float s = (height - 220) / 80;
                            targetScale += s * 0.4f;
                            targetY += (s * 30);                            
                        }
                        else
                        {
                            targetY = 50;
                            targetScale = 1.4f;
                        }                        
                    }
                    else
                    {
                        float s = (height - 220) / 80;
                        targetScale += s * 0.4f;
                        targetY += (s * 30);
                    }
                }
                

                shieldEffectObj.transform.localPosition = new Vector3(0, targetY, 0);
                shieldEffectObj.transform.localScale = new Vector3(targetScale, targetScale, targetScale);
            }
        }
        else
        {
            if(shieldEffectObj != null)
            {
                CommonPool.AddChild(aniContainerObj, "prefabs/battle/effect3D/shielddisappeareffectPrefab");

                CommonPool.returnToPool(shieldEffectObj);
                shieldEffectObj = null;
            }
        }
    }

    /// <summary>
    /// The label is placed 120 units above the unit and moved to the "CC" layer so it is drawn with
    /// the crowd-control visuals.
    /// </summary>
    public void showBufExtraStr(string str)
    {
        GameObject speedUpBufObj = CommonPool.AddChild(aniContainerObj, "prefabs/battleInterface/buflabelPrefab");

        NGUITools.SetLayer(speedUpBufObj, LayerMask.NameToLayer("CC"));

        speedUpBufObj.transform.localPosition = new Vector3(0, 120, -1);
        speedUpBufObj.GetComponent<BufLabelManager>().setLabelString(str);
    }

    public void showSkillCancelLabel(string str)
    {
        GameObject labelObj = CommonPool.AddChild(aniContainerObj, "prefabs/battleInterface/skillcancellabelPrefab");

        NGUITools.SetLayer(labelObj, LayerMask.NameToLayer("CC"));

        labelObj.transform.localPosition = new Vector3(0, 120, -1);
        labelObj.GetComponent<BufLabelManager>().setLabelString(str);
    }

    /// <summary>
    /// The tint goes on the skeleton and is also stored in currentColor. Turning it off resets both
    /// to white, which also clears any tint another status has set.
    /// </summary>
    public void setMainAniFreeze(bool isFreeze)
    {
        if (isFreeze)
        {
            mainAni.skeleton.r = 0.5f;
            mainAni.skeleton.g = 0.5f;
            mainAni.skeleton.b = 1f;

            currentColor = new Color(0.5f, 0.5f, 1f);
        }
        else
        {
            mainAni.skeleton.r = 1;
            mainAni.skeleton.g = 1;
            mainAni.skeleton.b = 1;

            currentColor = Color.white;
        }
    }

    public void setMainAniPoison(bool isPoison)
    {
        if (isPoison)
        {
            mainAni.skeleton.r = 0.35f;
            mainAni.skeleton.g = 0.6f;
            mainAni.skeleton.b = 0.35f;

            currentColor = new Color(0.35f, 0.6f, 0.35f);
        }
        else
        {
            mainAni.skeleton.r = 1;
            mainAni.skeleton.g = 1;
            mainAni.skeleton.b = 1;

            currentColor = Color.white;
        }
    }

    public void setMainAniStoneCurse(bool isStoneCurse)
    {
        if (isStoneCurse)
        {
            mainAni.skeleton.r = 0.5f;
            mainAni.skeleton.g = 0.5f;
            mainAni.skeleton.b = 0.5f;

            currentColor = new Color(0.5f, 0.5f, 0.5f);
        }
        else
        {
            mainAni.skeleton.r = 1;
            mainAni.skeleton.g = 1;
            mainAni.skeleton.b = 1;

            currentColor = Color.white;
        }
    }

    /// <summary>
    /// Resets the skill cooldowns and shows a localized buff label above the unit.
    /// </summary>
    public void setCoolTimeInit()
    {
        _skillController.setCoolTimeZero();
        showBufExtraStr(Lang.getString("CL00275"));
    }

    /// <summary>
    /// Each show pushes a new effect and each hide pops the newest one, so show and hide calls need
    /// to be paired. A hide with nothing stacked does nothing.
    /// </summary>
    public void showSpeedUpBuf(bool isShow)
    {
        if (isShow)
        {
            if (speedUpEffectList == null) speedUpEffectList = new BetterList<GameObject>();

            GameObject EffectObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/effect3D/AttackSpeed");
            EffectObj.transform.localPosition = Vector3.zero;
            speedUpEffectList.Add(EffectObj);
        }
        else
        {
            if (speedUpEffectList != null && speedUpEffectList.size > 0)
            {
                GameObject removeObj = speedUpEffectList.Pop();
                CommonPool.returnToPool(removeObj);
                removeObj = null;
            }
        }
    }

    /// <summary>
    /// Uses the same push-and-pop pairing as the speed-up effect, with its own stack.
    /// </summary>
    public void showAtkUpBuf(bool isShow)
    {
        if (isShow)
        {
            if (atkUpEffectList == null) atkUpEffectList = new BetterList<GameObject>();

            GameObject EffectObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/effect3D/AttackPower");
            EffectObj.transform.localPosition = Vector3.zero;
            atkUpEffectList.Add(EffectObj);
        }
        else
        {
            if (atkUpEffectList != null && atkUpEffectList.size > 0)
            {
                GameObject removeObj = atkUpEffectList.Pop();
                CommonPool.returnToPool(removeObj);
                removeObj = null;
            }
        }
    }

    /// <summary>
    /// Uses the same push-and-pop pairing, with its own stack.
    /// </summary>
    public void showAtkDownBuf(bool isShow)
    {
        if (isShow)
        {
            if (atkDownEffectList == null) atkDownEffectList = new BetterList<GameObject>();

            GameObject EffectObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/effect3D/AttackDown");
            EffectObj.transform.localPosition = Vector3.zero;
            atkDownEffectList.Add(EffectObj);
        }
        else
        {
            if (atkDownEffectList != null && atkDownEffectList.size > 0)
            {
                GameObject removeObj = atkDownEffectList.Pop();
                CommonPool.returnToPool(removeObj);
                removeObj = null;
            }
        }
    }

    /// <summary>
    /// The shown effect returns itself to the pool after delayTime through AutoReturnToPool. Hiding
    /// it early returns it right away.
    /// </summary>
    public void showDestroyDeBuf(bool isShow, float delayTime)
    {
        if (isShow)
        {
            destoryDebufEffectObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/skillbullet/C0120healeffectPrefab2");
            destoryDebufEffectObj.GetComponent<AutoReturnToPool>().returnTime = delayTime;
            destoryDebufEffectObj.transform.localPosition = Vector3.zero;
        }
        else if (destoryDebufEffectObj != null)
        {
            CommonPool.returnToPool(destoryDebufEffectObj);
            destoryDebufEffectObj = null;
        }
    }

    /// <summary>
    /// Each show creates a new effect and stores it in the field in place of the one already there.
    /// </summary>
    public void showInvincibleBuf(bool isShow)
    {
        if (isShow)
        {
            invincibleEffectObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/effect3D/invincibleeffectPrefab");
            invincibleEffectObj.transform.localPosition = Vector3.zero;
        }
        else if (invincibleEffectObj != null)
        {
            CommonPool.returnToPool(invincibleEffectObj);
            invincibleEffectObj = null;
        }
    }

    /// <summary>
    /// The charm visual is set up for the unit's height, facing and side before it is stored.
    /// </summary>
    public void showCharmBuf(bool isShow)
    {
        if (isShow)
        {
            charmEffectObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/spineeffect/doteffect");

            CCEffectManager charmManager = charmEffectObj.GetComponent<CCEffectManager>();
            charmManager.init(CCEffectManager.DEBUFTYPE.CHARM
                                                , baseStatModel.unitHeight
                                                , getMainAni().transform.localScale.x
                                                , IsEnemy);
        }
        else if (charmEffectObj != null)
        {
            CommonPool.returnToPool(charmEffectObj);
            charmEffectObj = null;
        }
    }

    /// <summary>
    /// Created only once. Track 0 plays the intro once while track 1 loops the second animation.
    /// </summary>
    public void showEvadeUpBuf(bool isShow)
    {
        if (isShow)
        {
            if(evadeupEffectObj == null)
            {
                evadeupEffectObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/spineeffect/C0020ST");
                evadeupEffectObj.transform.localPosition = Vector3.zero;

                SkeletonAnimation ani = evadeupEffectObj.GetComponentInChildren<SkeletonAnimation>();
                if (ani != null)
                {
                    ani.state.SetAnimation(0, "animation1", false);
                    ani.state.AddAnimation(1, "animation2", true, 0);
                }
            }            
        }
        else if (evadeupEffectObj != null)
        {
            CommonPool.returnToPool(evadeupEffectObj);
            evadeupEffectObj = null;
        }
    }

    /// <summary>
    /// Created only once, and hiding it returns it to the pool.
    /// </summary>
    public void showQueenBuf(bool isShow)
    {
        if (isShow)
        {
            if (queenBufObj == null)
            {
                queenBufObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/spineeffect/poisoneffect");
            }
        }
        else if (queenBufObj != null)
        {
            CommonPool.returnToPool(queenBufObj);
            queenBufObj = null;
        }
    }

    /// <summary>
    /// Five lifesteal sources are added together. For example, 0.05 + 0.1 gives 0.15, and damage
    /// 2000 heals 300. A queen defender sets the value to 0, but vampMotion is still called.
    /// </summary>
    public void doVamp(UnitManager attacker, UnitManager defender, AttackModel atkModel, int damage)
    {
        float vampRate = (attacker.commonModel.calculatedVamp + atkModel.vamp + attacker.pasBufModel.vamp + attacker.bufModel.vamp + attacker.pasBufModel.vampOnce);
        int vampValue = Mathf.RoundToInt(damage * vampRate);

        if (defender.pasBufModel.isQueen)
        {
            vampValue = 0;
        }

        attacker.vampMotion(vampValue);
    }

    /// <summary>
    /// Shows a localized perfect-guard label and plays the evade sound.
    /// </summary>
    public void perfectGuardMotion()
    {
        GameObject evadeObj = CommonPool.AddChild(aniContainerObj, "prefabs/battleInterface/perfectGuardLabel");
        evadeObj.GetComponent<EvadeLabel>().init(Lang.getString("CL03106"), isEnemy);

        ServerData.playEffectSound(ResourceFactory.Load("sound/evade") as AudioClip);
    }

    /// <summary>
    /// Shows a fixed "Immune" label using the evade label prefab, with no sound.
    /// </summary>
    public void immuneMotion()
    {
        GameObject evadeObj = CommonPool.AddChild(aniContainerObj, "prefabs/battleInterface/evadeLabel");
        evadeObj.GetComponent<EvadeLabel>().init("Immune", isEnemy);
    }

    /// <summary>
    /// A melee hit shows the evade label and sound. Any other hit shows the guard label and sound.
    /// </summary>
    public void evadeMotion(bool isMelee = false)
    {
        if (isMelee)
        {
            GameObject evadeObj = CommonPool.AddChild(aniContainerObj, "prefabs/battleInterface/evadeLabel");
            evadeObj.GetComponent<EvadeLabel>().init(Lang.getString("CL00048"), isEnemy);

            ServerData.playEffectSound(ResourceFactory.Load("sound/evade") as AudioClip);
        }
        else
        {
            GameObject guardObj = CommonPool.AddChild(aniContainerObj, "prefabs/battleInterface/guardLabel");
            guardObj.GetComponent<GuardLabel>().init(Lang.getString("CL00049"), isEnemy);

            ServerData.playEffectSound(ResourceFactory.Load("sound/guard") as AudioClip);
        }
    }

    /// <summary>
    /// 스킬 또는 총알의 소리를 내려보낸다. 경로를 인수로 받되, sound/effectsound 다음 경로만 받으면 된다. 예:monster/n009/rangel_bow_01
    /// </summary>
    protected void playSoundOnPath(string soundName)
    {
        // A length of 0 or 1 is treated as "no sound". The path is relative to sound/effectsound/,
        // and a missing file is logged as an error.
        if (soundName.Length > 1)
        {
            Object sound = ResourceFactory.Load("sound/effectsound/" + soundName);
            if (sound != null)
            {
                EVNEREN.ServerData.playEffectSound(sound as AudioClip);

                CCLog.LogWarning("sound/effectsound/" + soundName);
            }
            else
            {
                CCLog.LogError("effect sound file not found : " + soundName);
            }
        }
    }

    /// <summary>
    /// 유닛의 상태(isSkill, isStack)에 따른 사운드를 미리 매칭해두었다가 적시에 재생한다.
    /// </summary>
    public void playUnitSound(AttackModel model, SOUND_TYPE soundType)
    {
        // A sound type without a case keeps the empty path, so nothing plays.
        string targetSoundPath = string.Empty;

        switch (soundType)
        {
            case SOUND_TYPE.SHOTSOUND:
                targetSoundPath = model.soundShotPath;
                break;
            case SOUND_TYPE.SHOTVOICE:
                targetSoundPath = model.soundShotVoicePath;
                break;
            case SOUND_TYPE.HITSOUND:
                targetSoundPath = model.soundHitPath;
                break;
            case SOUND_TYPE.BOOMSOUND:
                targetSoundPath = model.soundBoomPath;
                break;
            case SOUND_TYPE.STACK_SHOTSOUND:
                targetSoundPath = model.stackSoundShotPath;
                break;
            case SOUND_TYPE.STACK_HITSOUND:
                targetSoundPath = model.stackSoundHitPath;
                break;
            case SOUND_TYPE.STACK_BOOMSOUND:
                targetSoundPath = model.stackSoundBoomPath;
                break;
            case SOUND_TYPE.STACK_SHOTVOICE:
                targetSoundPath = model.stackSoundShotVoicePath;
                break;
        }

        if (targetSoundPath.Length > 1)
        {
            Object sound = ResourceFactory.Load("sound/effectsound/" + targetSoundPath);
            if (sound != null)
            {
                // A skill's shot sound is played as a stoppable sound on this unit and stored in
                // shotAudioSource. Every other sound plays as a plain effect sound.
                if (model.isSkill && soundType == SOUND_TYPE.SHOTSOUND)
                {
                    shotAudioSource = ServerData.playUnitStoppableSound(gameObject, sound as AudioClip);
                }
                else
                {
                    ServerData.playEffectSound(sound as AudioClip);
                }
            }
            else
            {
                CCLog.LogError("effect sound file not found : " + targetSoundPath);
            }
        }
    }
}
