/*
 * At skill start, when queenActiveDamageRate is positive, the unit strips its own poison dot
 * debuffs and stores how many it removed in the passive buff model. It then deals five timed skill
 * hits. Normal attacks land up to eight hits per swing at 0.1 second steps, each dealing one
 * eighth of the calculated damage. Poison dot damage reported through passiveOnPoisonDotDamage
 * also heals this unit by the same amount. setUnitInfo marks the passive model as queen and shifts
 * the main animation down.
 */
using UnityEngine;

public class C0036Manager : UnitManager
{

    /// <summary>
    /// Index of the next skill hit, from 0 to 5; reset at each skill start.
    /// </summary>
    int skillHitCount = 0;
    private const int NORMAL_MAXCOUNT = 8;
    /// <summary>
    /// Normal-attack hits made in the current swing; reset in attackEnemy and capped by
    /// NORMAL_MAXCOUNT.
    /// </summary>
    int hitCount = 0;


    public override void setUnitInfo(AbstractBattleManager battle, UnitCommonModel model, UnitBaseStatModel statModel, AttackModelManager atkManager, PassiveBufModel pasModel, bool isEnemy = false, bool isTransform = false)
    {
        base.setUnitInfo(battle, model, statModel, atkManager, pasModel, isEnemy, isTransform);

        // Places the main animation 183 units below the unit's origin.
        mainAni.transform.localPosition = new Vector3(0, -183f, 0);

        // 여왕 표식
        pasBufModel.isQueen = true;
    }

    protected override void startSkillAni()
    {
        base.startSkillAni();



        GameObject skillUseEffect = NGUITools.AddChild(aniObj, ResourceFactory.Load(UnitFactory.getSkillUseEffectPrefabPath(_commonModel.unitId)) as GameObject);
        skillUseEffect.transform.localPosition = new Vector3(0, 300, 0.1f);

        skillHitCount = 0;

        // When the rate is zero or negative, queenActiveDamageCount is left at whatever value it
        // already had.
        if (pasBufModel.queenActiveDamageRate > 0f)
        {
            // 1. 자신에게 걸린 도트 디버프를 모두 가져옵니다.
            DotDebufComponent[] _debufs = gameObject.GetComponentsInChildren<DotDebufComponent>();
            pasBufModel.queenActiveDamageCount = 0;
            // 2. 한번에 가져온 디버프가 존재 할때 처리 합니다.
            if (_debufs != null && _debufs.Length > 0)
            {
                // 3. 디버프 카운트를 추출해냅니다.
                int _poisonDotCount = 0;
                // 4. 가져온 디버프의 갯수만큼 루프를 돌려줍니다.
                for (int _index = 0; _index < _debufs.Length; _index++)
                {
                    // GetComponentsInChildren also searches this GameObject itself. By default it
                    // skips inactive children, so debuffs on inactive objects are neither counted
                    // nor removed.
                    var debuff = _debufs[_index];
                    // 5. 체크 타입이 'Poison' 일때만
                    if (debuff != null && debuff.getBufData().bufId.CompareTo("poison") == 0)
                    {
                        // 6. 해당 디버프 카운트를 추가해줍니다.
                        _poisonDotCount++;
                        // 7. 해당 독 디버프를 즉시 삭제 합니다.
                        debuff.destroyBuf(false);
                    }
                }
                // Written only when at least one dot debuff exists; otherwise the count stays at
                // the zero set above.
                pasBufModel.queenActiveDamageCount = _poisonDotCount;
            }
        }
    }

    protected override void checkSkillActionOnFrame()
    {
        if (!isEnemy)
        {
            if (!isResumeSkill)
            {
                if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart)
                {
                    isResumeSkill = true;
                    parentBattle.changeLayerForSkill(this, false);
                    resumeAfterSkillStart();
                }
            }

            if (isResumeSkill)
            {
                // Hits fall at offsets of 0, 0.33, 0.40, 0.53 and 0.60 seconds from hitTime, so a
                // hitTime of 1.0 gives 1.0, 1.33, 1.40, 1.53 and 1.60. The else-if chain allows at
                // most one hit per frame.
                if (skillHitCount == 0 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
                {
                    releaseSkillPause();
                    skillHitCount++;
                    // Each hit passes 5 as damageDevide; only the fifth passes true for isSpecial.
                    enemySkillHittedMotion(false, 5, false);
                }
                else if (skillHitCount == 1 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart + 0.33f)
                {
                    skillHitCount++;
                    enemySkillHittedMotion(false, 5, false);
                }
                else if (skillHitCount == 2 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart + 0.40f)
                {
                    skillHitCount++;
                    enemySkillHittedMotion(false, 5, false);
                }
                else if (skillHitCount == 3 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart + 0.53f)
                {
                    skillHitCount++;
                    enemySkillHittedMotion(false, 5, false);
                }
                else if (skillHitCount == 4 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart + 0.6f)
                {
                    skillHitCount++;
                    enemySkillHittedMotion(false, 5, true);
                    isSkillStart = false;
                    isResumeSkill = false;
                }
            }
        }
        else
        {
            // Same schedule without waiting for resume, and it still releases the pause at the
            // first hit. On the last hit it clears only isSkillStart.
            if (skillHitCount == 0 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
            {
                releaseSkillPause();
                skillHitCount++;
                enemySkillHittedMotion(false, 5, false);
            }
            else if (skillHitCount == 1 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart + 0.33f)
            {
                skillHitCount++;
                enemySkillHittedMotion(false, 5, false);
            }
            else if (skillHitCount == 2 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart + 0.40f)
            {
                skillHitCount++;
                enemySkillHittedMotion(false, 5, false);
            }
            else if (skillHitCount == 3 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart + 0.53f)
            {
                skillHitCount++;
                enemySkillHittedMotion(false, 5, false);
            }
            else if (skillHitCount == 4 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart + 0.6f)
            {
                skillHitCount++;
                enemySkillHittedMotion(false, 5, true);
                isSkillStart = false;
            }
        }
    }


    protected override void attackEnemy()
    {
        base.attackEnemy();
        hitCount = 0;
    }

    // 일반 공격을 하는 부분
    protected override void checkNormalAttackActionOnFrame()
    {
        // Hits are due at the normal hitTime + hitCount * 0.1. With hitTime 0.5, the eight hits
        // land at 0.5 through 1.2 seconds. Only melee models take this path.
        if (!isNormalAttackHitted && _atkModelManager.normalAttackModel.isMeleeUnit && normalAttackAniEntry.Time >= (_atkModelManager.normalAttackModel.hitTimeAfterAttackStart + (hitCount * 0.1f)))
        {
            // While an area stack is pending, each hit becomes an area hit instead of a
            // single-target one.
            if (nextStackHitArea > 0)
            {
                enemyNormalAreaHittedMotion();
            }
            else
            {
                hitEnemyAction(currentEnemyUnit);
            }

            hitCount++;

            // After the eighth hit the swing counts as hit and approach checks stop.
            if (hitCount >= NORMAL_MAXCOUNT)
            {
                isNormalAttackHitted = true;
                isCheckApproachUnit = false;
            }
        }
    }

    protected override void hitEnemyAction(UnitManager enemy)
    {
        // Deals no damage while this unit is dead or in the middle of a skill.
        if (currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.SKILL_ATTACKING)
        {
            if (enemy != null && enemy.CurrentState != UNIT_STATE.DEAD)
            {
                _passiveManager.passiveOnNormalAttack(enemy);
                // Hit, critical and damage are all taken from the current skill model on this
                // normal-attack path.
                int hitOrCri = UnitFactory.isHitAndCritical(this, _atkModelManager.currentSkillModel, enemy);
                passiveManager.passiveCountDownCri();
                if (hitOrCri > 0)
                {
                    enemy.passiveManager.passiveOnHitted(this);
                    // A critical result is dropped while a power normal attack is running.
                    bool isCrit = (hitOrCri == 2 && !isPowerNormalAttackActionStarted);
                    if (isCrit == true)
                    {
                        passiveManager.passiveOnAttackCri();
                    }
                    int finalDmg = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, enemy, isCrit);
                    // Integer division by eight per hit: a calculated 1000 gives 125, and eight
                    // hits total 1000.
                    finalDmg = finalDmg / 8;
                    doVamp(this, enemy, _atkModelManager.currentSkillModel, finalDmg);
                    enemy.hittedMotion(this, _atkModelManager.currentSkillModel, finalDmg, isCrit);
                    passiveManager.passiveOnAllAttack(enemy);
                }
                else if (hitOrCri == -2)
                {
                    enemy.perfectGuardMotion();
                }
                else if (hitOrCri == -1)
                {
                    enemy.immuneMotion();
                }
                else
                {
                    enemy.evadeMotion(true);
                }

                if (isPowerNormalAttackActionStarted)
                {
                    showStackAttackEffectOnHit();
                }
            }
            else if (enemy != null && enemy.CurrentState == UNIT_STATE.DEAD)
            {
                // Only when the target is already dead on the first or second hit of a swing
                // (hitCount 0 or 1, since it increments afterwards) is the attack wait
                // reinitialized.
                if (hitCount <= 1)
                {
                    initializeNormalAttackWaitingDelta();
                }
            }
        }
    }

    protected override void passiveOnPoisonDotDamage(int damage)
    {
        base.passiveOnPoisonDotDamage(damage);
        // After the base handling, heals by exactly the poison damage received.
        this.healMotion(damage, true);
    }
}
