/*
 * Controls a charging unit's attack timing. A normal attack hits the lead enemy directly when the
 * powered normal attack has started; otherwise it fires a 3D bullet. The skill spawns a particle
 * bullet whose prefab and scale depend on the charge rate. chargingAction adds a charging effect
 * on top of the base behaviour. The player skill branch resumes from the pause, fires, then clears
 * the skill flags and releases the pause. The enemy branch shakes the camera and fires once the
 * shot time is reached.
 */
using UnityEngine;

public class C0011Manager : UnitChargingManager {

    protected override void checkNormalAttackActionOnFrame() {
        if (isNormalAttackHitted == false) {
            if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime) {
                // The powered normal attack skips the projectile and applies the hit straight to
                // the lead enemy found at this moment.
                if (isPowerNormalAttackActionStarted == true) {
                    currentEnemyUnit = getLeadEnemy();

                    currentEnemyUnit.hittedByBullet(this, _atkModelManager.normalAttackModel, 1, 0f, 0f, 1f, true, false);
                }
                else {
                    shot3DBullet();
                }

                isNormalAttackHitted = true;
            }
        }
    }

    protected override void chargingAction() {
        base.chargingAction();

        makeChargingEffect(100f, 135f);
    }

    protected override void checkSkillActionOnFrame() {
        if (isEnemy == false) {
            if (isResumeSkill == false) {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
                    isResumeSkill = true;
                    
                    // The layer change for the skill is called at the moment the skill resumes,
                    // before resumeAfterSkillStart.
                    parentBattle.changeLayerForSkill(this, false);

                    resumeAfterSkillStart();
                }
            }

            if (isResumeSkill == true) {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                    if (isSkillBulletStart == false) {
                        AttackModel atkModel = _atkModelManager.currentSkillModel;
                        string prefabsString = atkModel.isVariationBullet ? _baseStatModel.prefabs : UnitId;
                        // With isVariationMaxBullet, the charge rate selects the bullet prefab
                        // variant; otherwise a fixed rate of 1 is passed.
                        float chargingRateInt = _atkModelManager.currentSkillModel.isVariationMaxBullet ? getChargingRate() : 1f;

                        GameObject skill_bullet_obj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(prefabsString, chargingRateInt));

                        BulletSkillParticleManager script = skill_bullet_obj.GetComponent<BulletSkillParticleManager>();

                        BetterList<UnitManager> hittedEnemyList = null;

                        // Targets are collected at shot time from all enemies within the skill's
                        // attackRange and handed to the bullet script.
                        hittedEnemyList = getAllEnemyInsideRange(this, _atkModelManager.currentSkillModel.attackRange);

                        script.init(this, aniContainerObj.transform.localScale.x, _commonModel, hittedEnemyList, false);

                        float chargingRates = getChargingRate();
                        // A full charge (rate 1.0 or more) doubles the bullet's X and Y scale,
                        // while a partial charge keeps the prefab's scale.
                        if (chargingRates >= 1.0f) {
                            skill_bullet_obj.transform.localScale = new Vector3(2f, 2f, 1f);
                        }

                        // Clearing isSkillStart and isResumeSkill in the same frame as the shot
                        // ends the skill sequence before the pause is released.
                        isSkillStart = false;

                        isResumeSkill = false;

                        releaseSkillPause();
                    }
                }
            }
        }
        else {
            if (canForceCancel == true) {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                    canForceCancel = false;
                }
            }
            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                if (isSkillBulletStart == false) {
                    // The enemy side shakes the camera with the skill's shake type at the moment
                    // of the shot.
                    parentBattle.shakeCamera(_atkModelManager.skillAttackModel1.cameraShakeType);
                    
                    AttackModel atkModel = _atkModelManager.currentSkillModel;
                    string prefabsString = atkModel.isVariationBullet ? _baseStatModel.prefabs : UnitId;
                    // The charge rate picks the prefab variant exactly as on the player side.
                    float chargingRateInt = _atkModelManager.currentSkillModel.isVariationMaxBullet ? getChargingRate() : 1f;
                    
                    GameObject skill_bullet_obj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(prefabsString, chargingRateInt));
                    BulletSkillParticleManager script = skill_bullet_obj.GetComponent<BulletSkillParticleManager>();
                    BetterList<UnitManager> hittedEnemyList = null;

                    hittedEnemyList = getAllEnemyInsideRange(this, _atkModelManager.currentSkillModel.attackRange);
                        
                    script.init(this, aniContainerObj.transform.localScale.x, _commonModel, hittedEnemyList, false);

                    // The enemy-side bullet is drawn at double scale regardless of charge, unlike
                    // the player side, which doubles only at full charge.
                    if (skill_bullet_obj != null) {
                        skill_bullet_obj.transform.localScale = new Vector3(2f, 2f, 1f);
                    }
                    
                    isSkillStart = false;
                }
            }
        }
    }
}
