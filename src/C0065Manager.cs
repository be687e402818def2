/*
 * Runs a charging unit whose normal attack and skill both fire 3D bullets. The normal attack fires
 * one bullet per attack, guarded by isNormalAttackHitted. The skill fires a volley, one bullet
 * every 0.1 seconds. startSkillAni sets the volley size to 8 below grade 2 and 10 otherwise, and
 * every bullet also passes that size as damageDevide.
 */
using UnityEngine;
using Spine;
using Com.Ansca.Corona;
using SBS;

// 발바
public class C0065Manager : UnitChargingManager
{
    private int shotedSkillBulletCount;
    private int maxSkillBullet = 10;

    protected override void chargingAction()
    {
        base.chargingAction();
		
		makeChargingEffect(-30, 90);
    }

    protected override void checkNormalAttackActionOnFrame()
    {
        // The flag limits this to one bullet per normal attack, however many times the check runs.
        if (isNormalAttackHitted == false && normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.hitTimeAfterAttackStart)
        {
            isNormalAttackHitted = true;

            shot3DBullet(0f, false, false, 1, 0f, 0f);
        }
    }

    protected override void startSkillAni()
    {
        base.startSkillAni();

        // The counter is reset on each skill start, so every volley begins again from bullet 0.
        shotedSkillBulletCount = 0;

        if (commonModel.grade < 2)
        {
            maxSkillBullet = 8;
        }
        else
        {
            maxSkillBullet = 10;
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

            // Bullet n leaves at shotTime + 0.1n, so a 10-bullet volley with shotTime 0.3 runs
            // from 0.3 to 1.2.
            if (isResumeSkill && skillAniEntry.Time >= (_atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + shotedSkillBulletCount * 0.1f) && shotedSkillBulletCount < maxSkillBullet)
            {
                shotedSkillBulletCount++;
                if (shotedSkillBulletCount < maxSkillBullet)
                {
                    shot3DBullet(0f, false, false, maxSkillBullet, 1f, 1f);

                    if (shotedSkillBulletCount == 1)
                    {
                        // The skill pause ends with the first bullet, not the last.
                        releaseSkillPause();
                    }
                }
                else
                {
                    // The last bullet passes 0,0 instead of 1,1 and closes the skill.
                    shot3DBullet(0f, false, false, maxSkillBullet, 0f, 0f);

                    isSkillStart = false;
                    isResumeSkill = false;
                }
            }
        }
        else
        {
            if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
            {
                canForceCancel = false;
            }

            // The enemy side skips the resume wait and only clears isSkillStart when the volley
            // ends.
            if (skillAniEntry.Time >= (_atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + shotedSkillBulletCount * 0.1f) && shotedSkillBulletCount < maxSkillBullet)
            {
                shotedSkillBulletCount++;
                if (shotedSkillBulletCount < maxSkillBullet)
                {
                    shot3DBullet(0f, false, false, maxSkillBullet, 1f, 1f);
                }
                else
                {
                    shot3DBullet(0f, false, false, maxSkillBullet, 0f, 0f);

                    isSkillStart = false;
                }
            }
        }
    }
}
