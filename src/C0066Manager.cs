/*
 * Runs a multi-hit melee skill whose hit count grows with grade: 5 below grade 4, 8 at grade 4,
 * and 10 from grade 5. checkSkillActionOnFrame lands hits 0.155 seconds apart, starting at the hit
 * time. From grade 5 the last hit is held back 0.73 seconds and carries a (100, 1200) force. The
 * caller increments hitCount before each enemySkillHittedMotion call, and that method splits the
 * damage by it: 70% shared evenly across all hits but the last, and 30% on the last. Each call
 * strikes up to targetingCount enemies from getHitEnemyList and releases the skill pause.
 */
using UnityEngine;
using Spine;
using Com.Ansca.Corona;
using SBS;

public class C0066Manager : UnitManager
{
    private int hitCount;
    private int maxHitCount = 10;

    private float intervalTime = 0.155f;

    protected override void startSkillAni()
    {
        base.startSkillAni();

        hitCount = 0;
        // The force stays zero for every hit except the grade-5 finisher, which sets it.
        forceVectorX = 0f;
        forceVectorY = 0f;

        if (commonModel.grade < 4)
        {
            maxHitCount = 5;
        }
        else if (commonModel.grade < 5)
        {
            maxHitCount = 8;
        }
        else
        {
            maxHitCount = 10;
        }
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
                // Zooming out and removing the dark layer run once, 0.3 seconds before the first
                // hit.
                if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f)
                {
                    parentBattle.showSkillDarkLayer(false);
                    parentBattle.perfectCancelZoomOut();
                    isPerfectCancelZoomOuted = true;
                }

                if (commonModel.grade >= 5)
                {
                    // Regular hits k = 0..maxHitCount-2 land at hitTime + 0.155k, so with 10 hits
                    // there are nine hits from hitTime to hitTime + 1.24.
                    if (hitCount < maxHitCount - 1 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + (intervalTime * hitCount))
                    {
                        hitCount++;

                        enemySkillHittedMotion();

                        if (hitCount == 1)
                        {
                            releaseSkillPause();
                        }
                    }
                    else if (hitCount < maxHitCount && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + (intervalTime * (maxHitCount - 1)) + 0.73f)
                    {
                        // The finisher lands at hitTime + 0.155*9 + 0.73 = hitTime + 2.125, once
                        // the nine regular hits are done.
                        isSkillStart = false;
                        isResumeSkill = false;

                        // The force is set before the call, so only this hit passes it to
                        // hittedMotion.
                        forceVectorX = 100f;
                        forceVectorY = 1200f;

                        // hitCount is incremented before the call, so the damage split sees
                        // hitCount == maxHitCount and uses the 30% share.
                        hitCount++;
                        enemySkillHittedMotion();
                    }
                }
                else
                {
                    // Below grade 5 every hit sits on the 0.155 grid; with 5 hits and hitTime 1.0
                    // they land at 1.0, 1.155, 1.31, 1.465 and 1.62.
                    if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + (intervalTime * hitCount) && hitCount < maxHitCount)
                    {
                        hitCount++;

                        enemySkillHittedMotion();

                        if (hitCount == 1)
                        {
                            releaseSkillPause();
                        }
                        else if (hitCount == maxHitCount)
                        {
                            // Below grade 5 there is no separate finisher, so the last regular hit
                            // ends the skill.
                            isSkillStart = false;
                            isResumeSkill = false;
                        }
                    }
                }               
            }
        }
        else
        {
            if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
            {
                canForceCancel = false;
            }

            if (commonModel.grade >= 5)
            {
                if (hitCount < maxHitCount - 1 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + (intervalTime * hitCount))
                {
                    hitCount++;

                    enemySkillHittedMotion();

                    if (hitCount == 1)
                    {
                        releaseSkillPause();
                    }
                }
                else if (hitCount < maxHitCount && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + (intervalTime * (maxHitCount-1)) + 0.73f)
                {
                    // The enemy finisher only clears isSkillStart and otherwise uses the same
                    // timing and force as the player one.
                    isSkillStart = false;

                    forceVectorX = 100f;
                    forceVectorY = 1200f;

                    hitCount++;
                    enemySkillHittedMotion();
                }
            }
            else 
            {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + (intervalTime * hitCount) && hitCount < maxHitCount)
                {
                    hitCount++;

                    enemySkillHittedMotion();

                    if (hitCount == 1)
                    {
                        releaseSkillPause();
                    }
                    else if (hitCount == maxHitCount)
                    {
                        isSkillStart = false;
                    }
                }
            }            
        }
    }

    // 넥서스 카데나
    protected override void enemySkillHittedMotion(bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false)
    {
        // isAirboneCheck defaults to false, and every call in this class omits it, so the airborne
        // test is skipped.
        bool isHitted = true;

        if (isHitted && isAirboneCheck)
        {
            isHitted = isAirboneNow();
        }

        bool isHitOk = false;

        // The sound and camera shake only play when the unit is alive and no perfect-cancel effect
        // is showing.
        if (currentState != UNIT_STATE.DEAD && isHitted && isShowPerfectCancelEffect == false)
        {
            playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.BOOMSOUND);
            parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);

            BetterList<UnitManager> targetUnitList = getHitEnemyList();
            if (targetUnitList != null)
            {
                UnitManager targetUnit = null;

                // Strikes at most targetingCount enemies, in the order getHitEnemyList returns
                // them.
                for (int i = 0; i < targetUnitList.size && i < _atkModelManager.currentSkillModel.targetingCount; i++)
                {
                    targetUnit = targetUnitList[i];
                    if (targetUnit != null && targetUnit.CurrentState != UNIT_STATE.DEAD)
                    {
                        int hitOk = UnitFactory.isHitAndCritical(this, _atkModelManager.currentSkillModel, targetUnit);

                        // 피격되면
                        if (hitOk > 0)
                        {
                            targetUnit.passiveManager.passiveOnHitted(this);
                            targetUnit.passiveManager.passiveOnImSkillHitted();

                            bool isCritical = (hitOk == 2);

                            if (isCritical)
                            {
                                _passiveManager.passiveOnAttackCri();
                            }

                            int damage = 0;

                            damage = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, targetUnit, isCritical);

                            // Hits before the last share 70%. With 10 hits and damage 900, hits
                            // 1–9 deal ceil(630/9) = 70 each and hit 10 deals ceil(270) = 270, a
                            // total of 900.
                            if (hitCount < maxHitCount)
                            {
                                damage = Mathf.CeilToInt((damage * 0.7f) / (maxHitCount - 1));
                            }
                            else
                            {
                                damage = Mathf.CeilToInt(damage * 0.3f);
                            }

                            doVamp(this, targetUnit, _atkModelManager.currentSkillModel, damage);
                            doSkillOptionOnHitted(this, _atkModelManager.currentSkillModel, damage);

                            targetUnit.initContinueHittingCount();
                            targetUnit.hittedMotion(this, _atkModelManager.currentSkillModel, damage, isCritical, true, true, forceVectorX, forceVectorY);

                            passiveManager.passiveOnAllAttack(targetUnit);

                            if (isSpecial)
                            {
                                passiveManager.passiveOnSpecialTimingAttack(targetUnit);
                            }

                            // The pause is released after each target that is hit here.
                            releaseSkillPause();

                            isHitOk = true;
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

        // This covers a dead unit, a missing list, and a call where every target missed, so every
        // call releases the pause.
        if (!isHitOk)
        {
            releaseSkillPause();
        }
    }
    // 넥서스 카데나 끝
}
