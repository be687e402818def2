/*
 * Drives a multi-shot skill: startSkillAni resets the shot counter and picks four or five shots by
 * grade, then checkSkillActionOnFrame compares the skill animation time against a schedule on each
 * call and fires one 3D bullet per interval. Player units first wait for the resume time to
 * restore the battle layer, and release the skill pause on the first shot. Enemy units skip that
 * step and only close the force-cancel window. The last shot ends the skill by clearing
 * isSkillStart and isResumeSkill.
 */
using UnityEngine;

public class C0034Manager : UnitChargingManager {

    private int skillShotCount = 0;
    private int skillMaxCount = 5;
    /// <summary>
    /// Seconds between consecutive shots: shot n, counting from zero, is due at shotTime + n *
    /// 0.22.
    /// </summary>
    private float intervalVal = 0.22f;
    private bool isFinalSkillMotion = true;

    protected override void startSkillAni()
    {
        base.startSkillAni();
        skillShotCount = 0;

        // Below grade 2 the skill fires four evenly spaced shots; otherwise it fires five and
        // holds the last one back.
        if(commonModel.grade < 2) {
            skillMaxCount = 4;
            isFinalSkillMotion = false;
        }else {
            skillMaxCount = 5;
            isFinalSkillMotion = true;
        }
    }

    protected override void chargingAction()
    {
        base.chargingAction();
        makeChargingEffect(-365f, 205f);
    }

    protected override void checkSkillActionOnFrame()
    {
        if (!isEnemy)
        {
            if (!isResumeSkill)
            {
                if ( skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
                {
                    isResumeSkill = true;
                    parentBattle.changeLayerForSkill(this, false);
                    resumeAfterSkillStart();
                }
            }

            if (isResumeSkill)
            {
                if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && currentState != UNIT_STATE.DEAD)
                {
                    // Example: with shotTime 1.0 at grade 2 or more, shots fall due at 1.0, 1.22,
                    // 1.44, 1.66, and the fifth at 1.88 + 0.7 = 2.58.
                    float checkTime = _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + ( skillShotCount * intervalVal);
                    if (isFinalSkillMotion && skillShotCount == skillMaxCount - 1)
                    {
                        checkTime += 0.7f;
                    }
                    // At most one shot fires per call, so a long frame delays later shots instead
                    // of firing several at once.
                    if (skillShotCount < skillMaxCount && skillAniEntry.Time >= checkTime)
                    {
                        skillShotCount++;

                        if(skillShotCount == skillMaxCount)
                        {
                            // The final shot passes 0, 0 where earlier shots pass 1, 1 in the same
                            // argument positions.
                            shot3DBullet(0, false, true, skillMaxCount, 0, 0 ,true);
                            isSkillStart = false;
                            isResumeSkill = false;
                        }else
                        {
                            shot3DBullet(0, false, true, skillMaxCount, 1, 1, true);

                            if (skillShotCount == 1)
                            {
                                // Only the first shot releases the skill pause.
                                releaseSkillPause();
                            }

                        }
                    }
                }
            }

        }
        else
        {
 
            if( canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                canForceCancel = false;
            }

            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && currentState != UNIT_STATE.DEAD)
            {
                // Same schedule as the player branch, but it is not gated by the resume step and
                // never releases the pause.
                float checkTime = _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + (skillShotCount * intervalVal);

                if (isFinalSkillMotion && skillShotCount == skillMaxCount - 1)
                {
                    checkTime += 0.7f;
                }

                if (skillShotCount < skillMaxCount && skillAniEntry.Time >= checkTime)
                {
                    skillShotCount++;

                    if (skillShotCount == skillMaxCount)
                    {
                        shot3DBullet(0, false, true, skillMaxCount, 0, 0,true);
                        isSkillStart = false;
                        isResumeSkill = false;
                    }
                    else
                    {
                        shot3DBullet(0, false, true, skillMaxCount, 1, 1, true);
                    }
                }
            }
        }
    }
}
