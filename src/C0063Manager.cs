/*
 * Runs an aiming unit whose normal attack is a parabolic shot and whose skill fires a single
 * parabolic bullet at the stored position aimPos. checkSkillActionOnFrame spawns that bullet once
 * the shot time is reached and clears isSkillStart. On the player side it first waits for the
 * resume time and releases the skill pause at the shot.
 */
using UnityEngine;
using Spine;
using Com.Ansca.Corona;
using SBS;

public class C0063Manager : UnitAimManager
{
    protected override void shotBullet(bool isDeco = false, int damageDevide = 1)
    {
        shotBulletParabola(isDeco, false, damageDevide);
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

            if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
            {
                // The bullet prefab is keyed by baseStatModel.prefabs rather than the unit id, and
                // its target is the position aimPos, not a unit.
                GameObject bullet = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(baseStatModel.prefabs));
                BulletParabolaPosTargetManager manager = bullet.GetComponent<BulletParabolaPosTargetManager>();
                manager.init(this, aniObj.transform.localScale.x, getCommonModel(), aimPos, false, true);

                releaseSkillPause();

                // Clearing both flags stops later checks from spawning a second bullet.
                isSkillStart = false;
                isResumeSkill = false;
            }
        }
        else
        {
            if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
            {
                canForceCancel = false;
            }

            // Enemies have no resume phase, so the bullet is due as soon as the shot time passes.
            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
            {
                GameObject bullet = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(baseStatModel.prefabs));
                BulletParabolaPosTargetManager manager = bullet.GetComponent<BulletParabolaPosTargetManager>();
                manager.init(this, aniObj.transform.localScale.x, getCommonModel(), aimPos, false, true);

                isSkillStart = false;
            }
        }
    }
}
