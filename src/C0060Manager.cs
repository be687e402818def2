/*
 * Drives a charging unit's skill as a burst of 3D bullets timed against the skill animation clock.
 * startSkillAni resets hitCount and sets the burst size from grade. checkSkillActionOnFrame fires
 * one shot each time the clock passes the next slot and clears isSkillStart on the last one. On
 * the player side it first waits for the resume time, restores the layer and releases the skill
 * pause; on the enemy side it only closes the force-cancel window.
 */
using UnityEngine;
using Spine;
using Com.Ansca.Corona;
using SBS;

public class C0060Manager : UnitChargingManager
{
    private int hitCount;
    private int maxHitCount = 4;
    private float skillIntervalTime = 0.2f;

    protected override void chargingAction()
    {
        base.chargingAction();
		
		makeChargingEffect(-245, 75);
    }

    protected override void shotBullet(bool isDeco=false, int damageDevide = 1)
    {
        shot3DBullet(0f, isDeco, false, damageDevide, 0f, 0f);
    }

    protected override void startSkillAni()
    {
        base.startSkillAni();

        hitCount = 0;
        // Grade 2 fires 4 shots and any other grade fires 3; this overwrites the field initializer
        // of 4 on every skill start.
        maxHitCount = commonModel.grade == 2 ? 4 : 3;
    }

    protected override void checkSkillActionOnFrame()
    {
        if (!isEnemy)
        {
            if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
            {
                isResumeSkill = true;
                parentBattle.changeLayerForSkill(this, false);
                resumeAfterSkillStart();
                releaseSkillPause();
            }

            // Slot n opens at shotTime + n*0.2, so grade 2 with shotTime 0.5 fires at 0.5, 0.7,
            // 0.9 and 1.1; a call fires at most one shot even if several slots have passed.
            if (isResumeSkill && hitCount < maxHitCount && skillAniEntry.Time >= (_atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + hitCount * skillIntervalTime))
            {
                hitCount++;
				if (hitCount < maxHitCount) {
					// Every shot but the last passes 1,1 as the trailing arguments, and every shot
					// passes 4 as damageDevide.
					shot3DBullet(0f, false, true, 4, 1f, 1f);
				}
				else {
					shot3DBullet(0f, false, true, 4, 0f, 0f);
					isSkillStart = false;
					isResumeSkill = false;
					// The second increment leaves hitCount above maxHitCount, so the shot
					// condition stays false for the rest of the animation.
					hitCount++;
				}
            }
        }
        else
        {
            if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
            {
                canForceCancel = false;
            }

            if (hitCount < maxHitCount && skillAniEntry.Time >= (_atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + hitCount * skillIntervalTime))
            {
                hitCount++;
				if (hitCount < maxHitCount) {
					shot3DBullet(0f, false, true, 4, 1f, 1f);
				}
				else {
					shot3DBullet(0f, false, true, 4, 0f, 0f);
					isSkillStart = false;
					isResumeSkill = false;
					hitCount++;
				}
            }
        }
    }
}
