/*
 * Runs a charging unit whose skill spawns a use effect mirrored by side at the start, then one
 * particle skill bullet aimed at every enemy in attack range. startSkillAni attaches the effect to
 * aniObj. On the player side, changeSkillAniTimescale keeps the effect's particle speed in step
 * with the skill animation. checkSkillActionOnFrame picks the bullet prefab and scale from the
 * skill model and hands the bullet a target list taken at shot time.
 */
using UnityEngine;
using Spine;
using Com.Ansca.Corona;
using SBS;

public class C0069Manager : UnitChargingManager
{
    private GameObject skillUseEffectObj;

    protected override void chargingAction()
    {
        base.chargingAction();
		
		makeChargingEffect(30, 75);
    }

    protected override void startSkillAni()
    {
        base.startSkillAni();

        // A new effect is created and stored on every skill start, replacing the reference to any
        // earlier one.
        skillUseEffectObj = NGUITools.AddChild(aniObj, ResourceFactory.Load(UnitFactory.getSkillUseEffectPrefabPath(_commonModel.unitId)) as GameObject);
        if (isEnemy == false)
        {
            // x is mirrored by side, +98 for the player and -98 for enemies; z is set 0.01 below
            // the unit's own z.
            skillUseEffectObj.transform.localPosition = new Vector3(98f, 118f, myTransform.localPosition.z - 0.01f);
        }
        else
        {
            skillUseEffectObj.transform.localPosition = new Vector3(-98f, 118f, myTransform.localPosition.z - 0.01f);
        }
    }

    protected override void changeSkillAniTimescale(float timescale)
    {
        base.changeSkillAniTimescale(timescale);

        // Only the player's effect is resynced, and every particle system under it takes the new
        // timescale as its playback speed.
        if (skillUseEffectObj != null && isEnemy == false)
        {
            ParticleSystem[] particles = skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem particle in particles)
            {
                particle.playbackSpeed = timescale;
            }
        }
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
            }

            // One bullet per skill: clearing isResumeSkill and isSkillStart below stops this
            // branch from matching again.
            if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart)
            {
                AttackModel attackModel = atkModelManager.currentSkillModel;
                // Variation bullets use the prefab key from baseStatModel and others use the unit
                // id. With isVariationMaxBullet the prefab path also gets the current charging
                // rate; otherwise it gets 1.
                string bulletPrefab = attackModel.isVariationBullet == true ? baseStatModel.prefabs : UnitId;
                float scaleRate = attackModel.isVariationMaxBullet ? getChargingRate() : 1f;

                GameObject bulletObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(bulletPrefab, scaleRate));
                BulletSkillParticleManager manager = bulletObj.GetComponent<BulletSkillParticleManager>();

                BetterList<UnitManager> targetUnitList = null;
                // The targets are fixed now: every enemy inside attackRange at the moment of the
                // shot.
                targetUnitList = getAllEnemyInsideRange(this, _atkModelManager.currentSkillModel.attackRange);

                // Facing is read from aniContainerObj's scale here, not from aniObj's.
                manager.init(this, aniContainerObj.transform.localScale.x, _commonModel, targetUnitList, false);

                isSkillStart = false;
                isResumeSkill = false;

                releaseSkillPause();
            }
        }
        else
        {
            if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
            {
                canForceCancel = false;
            }

            // The enemy side skips the resume wait and fires once the shot time is reached.
            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart)
            {
                AttackModel attackModel = atkModelManager.currentSkillModel;
                string bulletPrefab = attackModel.isVariationBullet == true ? baseStatModel.prefabs : UnitId;
                float scaleRate = attackModel.isVariationMaxBullet ? getChargingRate() : 1f;

                GameObject bulletObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(bulletPrefab, scaleRate));
                BulletSkillParticleManager manager = bulletObj.GetComponent<BulletSkillParticleManager>();

                BetterList<UnitManager> targetUnitList = null;
                targetUnitList = getAllEnemyInsideRange(this, _atkModelManager.currentSkillModel.attackRange);

                manager.init(this, aniContainerObj.transform.localScale.x, _commonModel, targetUnitList, false);

                isSkillStart = false;
            }
        }
    }
}
