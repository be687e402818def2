/*
 * Runs a charging unit whose normal attack is a parabolic arrow and whose skill is a timed burst
 * of parabolic bullets at the rearmost enemy. startSkillAni resets hitCount and sets the burst
 * size from grade. checkSkillActionOnFrame fires one bullet per 0.2-second slot through
 * shotSkillBullet and ends the skill after the last one. shotSkillBullet refreshes the shared
 * currentEnemyUnit field on every shot, so the target is picked again for each bullet.
 */
using UnityEngine;
using Spine;
using Com.Ansca.Corona;
using SBS;

public class C0062Manager : UnitChargingManager
{
    private int hitCount;
    private int maxHitCount = 4;
    private float skillIntervalTime = 0.2f;

    protected override void chargingAction()
    {
        base.chargingAction();

		makeChargingEffect(-205, 130);
    }

    /// <summary>
    /// Spawns one pooled skill bullet under the unit's parent and aims it at whatever getRearEnemy
    /// returns at that moment. It hands the bullet the facing scale, the stats and maxHitCount, and
    /// the custom vectors default to 0.
    /// </summary>
    private void shotSkillBullet(float customVectorX = 0, float curtomVectorY = 0)
    {
        bool ismultishot = false;
        GameObject bulletObj = null; 

		bulletObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(UnitId));
        // This overwrites the inherited current target, so code that reads currentEnemyUnit after
        // a skill shot sees the rear enemy.
        currentEnemyUnit = getRearEnemy();
			
		BulletParabolaOneTargetManager BulletParabolaOneTargetManagerConp = bulletObj.GetComponent<BulletParabolaOneTargetManager>();
		// maxHitCount is passed as it stands now, which is the value startSkillAni set for this
		// skill.
		BulletParabolaOneTargetManagerConp.init(this, aniObj.transform.localScale.x, getCommonModel(), currentEnemyUnit, ismultishot, maxHitCount, customVectorX, curtomVectorY);

        playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTSOUND);
        playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTVOICE);
    }

    protected override void shotBullet(bool isDeco = false, int damageDevide = 1)
    {
		shotBulletParabolaArrow(isDeco, false, damageDevide);
    }

    protected override void startSkillAni()
    {
        base.startSkillAni();

        hitCount = 0;
        // Grade 2 gives 4 bullets and other grades give 3.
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

            // With shotTime 0.4 and grade 1, bullets go at 0.4, 0.6 and 0.8; the first two pass
            // vector 1,1 and the last passes 0,0.
            if (isResumeSkill && hitCount < maxHitCount && skillAniEntry.Time >= (_atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + hitCount * skillIntervalTime))
            {
                hitCount++;
                if (hitCount < maxHitCount)
                {
                    shotSkillBullet(1f, 1f);
                }
                else
                {
                    shotSkillBullet();
                    isSkillStart = false;
                    isResumeSkill = false;
                    // Pushes hitCount past maxHitCount so no further bullet fires.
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
                if (hitCount < maxHitCount)
                {
                    shotSkillBullet(1f, 1f);
                }
                else
                {
                    // On the enemy side only isSkillStart is cleared, because isResumeSkill is
                    // never set on this path.
                    shotSkillBullet(0f, 0f);
                    isSkillStart = false;
                    hitCount++;
                }
            }
        }
    }
}
