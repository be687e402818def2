/*
 * Runs a single-hit melee skill. At the hit time it spawns the skill bullet prefab on aniObj at a
 * fixed offset, applies the inherited enemySkillHittedMotion once, and ends the skill. On the
 * player side it waits for the resume time, zooms out 0.3 seconds before the hit, and releases the
 * pause at the hit.
 */
using UnityEngine;
using Spine;
using Com.Ansca.Corona;
using SBS;

public class C0070Manager : UnitManager
{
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
                if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f)
                {
                    parentBattle.showSkillDarkLayer(false);
                    parentBattle.perfectCancelZoomOut();
                    isPerfectCancelZoomOuted = true;
                }

                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart)
                {
                    releaseSkillPause();

                    string skillBulletPrefab = UnitFactory.getSkillBulletPrefabPath(UnitId);

                    GameObject bulletObj = CommonPool.AddChild(aniObj, skillBulletPrefab);
                    // The offset is local to aniObj, so the bullet is placed in aniObj's space,
                    // including its facing scale.
                    bulletObj.transform.localPosition = new Vector3(298f, 52f, -1f);

                    enemySkillHittedMotion();

                    // Clearing both flags keeps the hit to a single call.
                    isResumeSkill = false;
                    isSkillStart = false;
                }
            }
        }
        else if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
        {
            // Enemy timing reads currentSkillModel rather than skillAttackModel1 and has no resume
            // or force-cancel step.
            string skillBulletPrefab = UnitFactory.getSkillBulletPrefabPath(UnitId);

            GameObject bulletObj = CommonPool.AddChild(aniObj, skillBulletPrefab);
            bulletObj.transform.localPosition = new Vector3(298f, 52f, -1f);

            enemySkillHittedMotion();
            
            isSkillStart = false;
        }
    }
}
