/*
 * Runs a unit's skill as a timed area hit. On the first checked frame of the player skill, it
 * attaches a fixed skill-use effect and resumes from the pause. It zooms back out 0.3 seconds
 * before the hit, then at hitTimeAfterAttackStart hits the units from getHitEnemyList. The hit
 * override rolls hit, critical, guard or immunity per target, applies damage and lifesteal, and
 * fires passive triggers. missList records targets hit while grounded during one skill, so an
 * airborne target already listed gets no second hit motion.
 */
using UnityEngine;

public class C0015Manager : UnitManager {

    /// <summary>
    /// Holds the GameObjects of targets hit while grounded during the current skill. It is created
    /// on first use and cleared at skill start and after the hit.
    /// </summary>
    private BetterList<GameObject> missList;
    private GameObject skillUseEffectObj = null;

    protected override void changeSkillAniTimescale(float timescale) {
        base.changeSkillAniTimescale(timescale);

        if (skillUseEffectObj != null && isEnemy == false) {
            ParticleSystem[] particleList = skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < particleList.Length; ++i) {
                ParticleSystem ps = particleList[i];
                ps.playbackSpeed = timescale;
            }
        }
    }

    protected override void checkSkillActionOnFrame() {
        if (isEnemy == false) {
            if (isResumeSkill == false) {
                // A threshold of 0 lets this setup run on the first checked frame of the skill.
                if (skillAniEntry.Time >= 0) {
                    skillUseEffectObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/skillbullet/C00151skillPrefab");
                    skillUseEffectObj.transform.localPosition = new Vector3(-20f, 103f, -105f);

                    isResumeSkill = true;
                    resumeAfterSkillStart();

                    if (missList == null) {
                        // The list is created on first use; later skills reuse it after clearing.
                        missList = new BetterList<GameObject>();
                    }
                    else {
                        missList.Clear();
                    }
                }
            }

            if (isResumeSkill == true) {
                float deltaTime = _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart;

                if (isPerfectCancelZoomOuted == false) {
                    // The dark layer and zoom-out happen 0.3 seconds before the hit, so a hit time
                    // of 1.2 triggers them at 0.9. isPerfectCancelZoomOuted keeps this to once.
                    if (skillAniEntry.Time >= (deltaTime - 0.3f)) {
                        parentBattle.showSkillDarkLayer(false);

                        parentBattle.perfectCancelZoomOut();

                        isPerfectCancelZoomOuted = true;
                    }
                }

                if (skillAniEntry.Time >= deltaTime) {
                    enemySkillHittedMotion();
                    isSkillStart = false;
                    isResumeSkill = false;
                    // missList is emptied right after the hit, so the next skill starts with no
                    // remembered targets.
                    missList.Clear();

                    // A LONG_UP shake is added on top of the skill's own shake, which is played
                    // inside enemySkillHittedMotion.
                    getBattle().shakeCamera(AttackModel.CAMERA_SHAKE.LONG_UP);

                    releaseSkillPause();
                }
            }
        }
        else {
            if (canForceCancel == true) {
                // The enemy side uses the first checked frame to close the force-cancel window and
                // reset missList.
                if (skillAniEntry.Time >= 0) {
                    canForceCancel = false;

                    if (missList == null) {
                        missList = new BetterList<GameObject>();
                    }
                    else {
                        missList.Clear();
                    }
                }
            }
            float deltaTime = _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart;

            if (skillAniEntry.Time >= deltaTime) {
                enemySkillHittedMotion();
                isSkillStart = false;
                missList.Clear();
            }
        }
    }

    /// <summary>
    /// With isAirboneCheck true, only airborne targets are hit. isSpecial additionally fires the
    /// special-timing passive on each hit.
    /// </summary>
    protected override void enemySkillHittedMotion(bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false) {
        if (currentState != UNIT_STATE.DEAD) {
            // No damage is applied while the perfect-cancel effect is showing.
            if (isShowPerfectCancelEffect == false) {
                playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.BOOMSOUND);

                parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);

                BetterList<UnitManager> hittedEnemyList = getHitEnemyList();

                if (hittedEnemyList != null) {
                    UnitManager hittedEnemy = null;

                    for (int i = 0; i < hittedEnemyList.size; i++) {
                        // Stops after targetingCount entries; a count of 3 processes indices 0, 1
                        // and 2 only.
                        if ((i + 1) > _atkModelManager.currentSkillModel.targetingCount) {
                            break;
                        }

                        hittedEnemy = hittedEnemyList[i];

                        if (hittedEnemy != null && hittedEnemy.CurrentState != UNIT_STATE.DEAD) {
                            if ((isAirboneCheck && hittedEnemy.isAirboneNow()) || isAirboneCheck == false) {
                                //피격 유닛 회피/크리티컬 유무 확인
                                int hitCriticalResult = UnitFactory.isHitAndCritical(this, _atkModelManager.currentSkillModel, hittedEnemy);

                                // A positive result means a hit, with 2 marking a critical. -2
                                // leads to the perfect-guard motion, -1 to the immune motion, and
                                // any other value to the evade motion.
                                if (hitCriticalResult > 0) {
                                    hittedEnemy.passiveManager.passiveOnHitted(this);
                                    hittedEnemy.passiveManager.passiveOnImSkillHitted();

                                    bool isCritical = hitCriticalResult == 2 ? true : false;

                                    if (isCritical == true) {
                                        _passiveManager.passiveOnAttackCri();
                                    }

                                    // Damage is computed once and shared by the lifesteal and the
                                    // hit motion below.
                                    int givingDamage = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, hittedEnemy, isCritical);

                                    doVamp(this, hittedEnemy, _atkModelManager.currentSkillModel, givingDamage);

                                    // An airborne target gets the hit motion only if missList does
                                    // not already hold it from a grounded hit in this skill. The
                                    // lifesteal above is applied either way.
                                    if (hittedEnemy.isAirboneNow()) {
                                        bool doMotion = true;

                                        for (int j = 0; j < missList.size; ++j) {
                                            if (missList[j] == hittedEnemy.gameObject) {
                                                doMotion = false;
                                                break;
                                            }
                                        }
                                        if (doMotion == true) {
                                            hittedEnemy.hittedMotion(this, _atkModelManager.currentSkillModel, givingDamage, isCritical, true, true, 0f, 800f);
                                        }
                                    }
                                    else {
                                        // Grounded targets always get the hit motion and are
                                        // recorded in missList once, with duplicates skipped.
                                        bool isAdd = true;
                                        for (int j = 0; j < missList.size; ++j) {
                                            if (missList[j] == hittedEnemy.gameObject) {
                                                isAdd = false;
                                                break;
                                            }
                                        }
                                        if (isAdd == true) {
                                            missList.Add(hittedEnemy.gameObject);
                                        }
                                        hittedEnemy.hittedMotion(this, _atkModelManager.currentSkillModel, givingDamage, isCritical, true, true, 0f, 800f);
                                    }

                                    // The all-attack passive fires for every target that was hit,
                                    // critical or not.
                                    passiveManager.passiveOnAllAttack(hittedEnemy);

                                    if (isSpecial) {
                                        passiveManager.passiveOnSpecialTimingAttack(hittedEnemy);
                                    }
                                }
                                else if (hitCriticalResult == -2) {
                                    hittedEnemy.perfectGuardMotion();
                                }
                                else if (hitCriticalResult == -1) {
                                    hittedEnemy.immuneMotion();
                                }
                                else {
                                    hittedEnemy.evadeMotion();
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
