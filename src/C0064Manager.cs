/*
 * Runs a melee skill that strikes the lead enemy twice: 40% of the computed damage at the hit time
 * and 60% 0.6 seconds later. startSkillAni resets hitCount and sets the force vector to (1, 100).
 * checkSkillActionOnFrame counts the hits and zeroes the force before the second one, which also
 * ends the skill. The overridden enemySkillHittedMotion reads hitCount before the caller
 * increments it, and uses it to pick the damage share and the hit-motion flags. So the caller must
 * make the call before hitCount++.
 */
using UnityEngine;
using Spine;
using Com.Ansca.Corona;
using SBS;

public class C0064Manager : UnitManager
{
    private int hitCount;

    protected override void startSkillAni()
    {
        base.startSkillAni();

        hitCount = 0;

        // This force applies to the first hit only; the second hit runs with the force zeroed.
        forceVectorX = 1f;
        forceVectorY = 100f;
    }

    protected override void checkSkillActionOnFrame()
    {
        if (!isEnemy)
        {
            if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
            {
                isResumeSkill = true;
                resumeAfterSkillStart();
            }

            if (isResumeSkill)
            {
                // Removing the dark layer and zooming out happen once, 0.3 seconds before the
                // first hit.
                if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f)
                {
                    parentBattle.showSkillDarkLayer(false);
                    parentBattle.perfectCancelZoomOut();
                    isPerfectCancelZoomOuted = true;
                }

                // 이펙트가 오브젝트를 감싸는 시간이 0.3초라서 0.6초 후부터 데미지 체크
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + 0.6f && hitCount < 2)
                {
                    // With hitTime 1.0, the first hit lands at 1.0 and this second one at 1.6; it
                    // ends the skill and clears the force first.
                    isSkillStart = false;
                    isResumeSkill = false;

                    forceVectorX = 0f;
                    forceVectorY = 0f;

                    enemySkillHittedMotion();

                    hitCount++;
                }
                else if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart && hitCount < 1)
                {
                    // The first hit keeps the (1, 100) force and releases the skill pause;
                    // hitCount < 1 limits it to one call.
                    enemySkillHittedMotion();
                    hitCount++;
                    releaseSkillPause();
                }
            }
        }
        else
        {
            if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
            {
                canForceCancel = false;
            }

            // 이펙트가 오브젝트를 감싸는 시간이 0.3초라서 0.6초 후부터 데미지 체크
            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + 0.6f && hitCount < 2)
            {
                isSkillStart = false;
                isResumeSkill = false;

                forceVectorX = 0f;
                forceVectorY = 0f;

                enemySkillHittedMotion();

                hitCount++;
            }
            else if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart && hitCount < 1)
            {
                enemySkillHittedMotion();
                hitCount++;
                releaseSkillPause();
            }
        }
    }

    protected override void enemySkillHittedMotion(bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false)
    {        
        // The boom sound plays on every call, before the dead-state and target checks.
        playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.BOOMSOUND);

        if (currentState != UNIT_STATE.DEAD)
        {
            // Only the lead enemy is struck.
            UnitManager targetUnit = getLeadEnemy();

            if (targetUnit != null)
            {
                parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);

                // 대상이 사망한 상태가 아니면
                if (targetUnit != null && targetUnit.CurrentState != UNIT_STATE.DEAD && isShowPerfectCancelEffect == false)
                {
                    // The result codes, as handled below, are: above 0 is a hit (2 is a critical),
                    // -2 is a perfect guard, -1 is immune, and anything else is an evade.
                    int hitOk = UnitFactory.isHitAndCritical(this, _atkModelManager.currentSkillModel, targetUnit);

                    // 피격되면
                    if (hitOk > 0)
                    {
                        targetUnit.passiveManager.passiveOnHitted(this);
                        targetUnit.passiveManager.passiveOnImSkillHitted();

                        bool isCritical = (hitOk == 2);

                        if (isCritical)
                        {
                            passiveManager.passiveOnAttackCri();
                        }

                        int damage = 0;

                        damage = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, targetUnit, isCritical);

                        // hitCount is 0 on the first call, giving 40%. Damage 250 becomes 100 now
                        // and 150 on the second call, each rounded up.
                        if (hitCount < 1)
                        {
                            damage = Mathf.CeilToInt(damage * 0.4f);
                        }
                        else
                        {
                            damage = Mathf.CeilToInt(damage * 0.6f);
                        }

                        doVamp(this, targetUnit, _atkModelManager.currentSkillModel, damage);

                        // Only the first hit passes true as the fifth hittedMotion argument and
                        // triggers passiveOnAllAttack.
                        if (hitCount == 0)
                        {
                            targetUnit.hittedMotion(this, _atkModelManager.currentSkillModel, damage, isCritical, true, true, forceVectorX, forceVectorY);

                            passiveManager.passiveOnAllAttack(targetUnit);
                        }
                        else
                        {
                            targetUnit.hittedMotion(this, _atkModelManager.currentSkillModel, damage, isCritical, false, true, forceVectorX, forceVectorY);
                        }

                        if (isSpecial)
                        {
                            passiveManager.passiveOnSpecialTimingAttack(targetUnit);
                        }
                    }
                    else if (hitOk == -2)
                    {
                        targetUnit.perfectGuardMotion();
                    }
                    else if (hitOk == -1)
                    {
                        targetUnit.immuneMotion();
                    }
                    else
                    {
                        targetUnit.evadeMotion();
                    }
                }
            }
        }
    }
}
