/*
 * Charging unit whose skill lands five hits 0.2 seconds apart from the skill's hit time, each
 * dealing a fifth of the damage with a knockback force. chargingAction sets the force to (1, 100)
 * and resets the hit count. checkSkillActionOnFrame counts one hit per frame and zeroes the force
 * before the fifth hit is applied, so the last hit carries no push. hitEnemyAction also divides
 * normal-attack damage by five while isPowerNormalAttackActionStarted is set, and
 * enemySkillHittedMotion releases the skill pause on every call, whether or not anything was hit.
 */
using UnityEngine;

public class C0023Manager : UnitChargingManager {

    /// <summary>
    /// Hit count per skill, also used as the damage divisor for skill hits and power normal
    /// attacks.
    /// </summary>
    const int SKILL_MAXCOUNT = 5;

    int currentHitCount;

    protected override void chargingAction() {
        base.chargingAction();

        currentHitCount = 0;

        // Force passed to hittedMotion on each skill hit.
        forceVectorX = 1.0f;
        forceVectorY = 100.0f;

        makeChargingEffect(20.0f, 135.0f);
    }

    protected override void checkSkillActionOnFrame() {
        if (!isEnemy) {
            if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
                isResumeSkill = true;

                resumeAfterSkillStart();

                // The player side shakes the camera once on resume, and enemySkillHittedMotion
                // shakes it again on each hit.
                parentBattle.shakeCamera(_atkModelManager.skillAttackModel1.cameraShakeType);
            }

            if (isResumeSkill) {
                if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f) {
                    parentBattle.showSkillDarkLayer(false);
                    parentBattle.perfectCancelZoomOut();

                    isPerfectCancelZoomOuted = true;
                }

                // Hit n, counted from 0, is due at hitTime + 0.2 × n, at most one per frame: with
                // hitTime 1.0 hits fire at 1.0, 1.2, 1.4, 1.6 and 1.8.
                if (currentHitCount < SKILL_MAXCOUNT && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + (currentHitCount * 0.2)) {
                    // Counted before the hit is applied, so the check below sees 5 on the fifth
                    // hit.
                    currentHitCount++;

                    if (currentHitCount == SKILL_MAXCOUNT) {
                        // Zeroed before the fifth enemySkillHittedMotion, so that hit passes no
                        // force.
                        forceVectorX = 0.0f;
                        forceVectorY = 0.0f;
                        isSkillStart = false;
                        isResumeSkill = false;
                    }

                    enemySkillHittedMotion();
                }
            }
        } else {
            // The enemy side has no resume step, zoom or resume camera shake.
            if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                canForceCancel = false;
            }

            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
                if(currentHitCount < SKILL_MAXCOUNT && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + (currentHitCount * 0.2)) {
                    currentHitCount++;

                    if (currentHitCount == SKILL_MAXCOUNT) {
                        forceVectorX = 0.0f;
                        forceVectorY = 0.0f;
                        isSkillStart = false;
                        isResumeSkill = false;
                    }

                    enemySkillHittedMotion();
                }
            }
        }
    }

    protected override void hitEnemyAction(UnitManager enemy) {
        if (!(currentState == UNIT_STATE.DEAD || currentState == UNIT_STATE.SKILL_ATTACKING)) {
            if (enemy != null && enemy.CurrentState != UNIT_STATE.DEAD) {
                _passiveManager.passiveOnNormalAttack(enemy);

                int isCriticalAndHit = UnitFactory.isHitAndCritical(this, this._atkModelManager.currentSkillModel, enemy);

                passiveManager.passiveCountDownCri();

                if (isCriticalAndHit > 0) {
                    enemy.passiveManager.passiveOnHitted(this);

                    bool isCritical = (isCriticalAndHit == 2);

                    if (isCritical) {
                        passiveManager.passiveOnAttackCri();
                    }

                    int realDamageInt = UnitFactory.calculateDamage(this, this._atkModelManager.currentSkillModel, enemy, isCritical);

                    // During a power normal attack a 500 roll becomes 100.
                    if (isPowerNormalAttackActionStarted) {
                        realDamageInt /= SKILL_MAXCOUNT;
                    }

                    doVamp(this, enemy, this._atkModelManager.currentSkillModel, realDamageInt);

                    enemy.hittedMotion(this, this._atkModelManager.currentSkillModel, realDamageInt, isCritical, true);

                    passiveManager.passiveOnAllAttack(enemy);
                } else if (isCriticalAndHit == -2) {
                    enemy.perfectGuardMotion();
                } else if (isCriticalAndHit == -1) {
                    enemy.immuneMotion();
                } else {
                    enemy.evadeMotion(true);
                }
            }
            else if (enemy != null && enemy.CurrentState == UNIT_STATE.DEAD) {
                // A dead target only resets the normal-attack waiting time.
                initializeNormalAttackWaitingDelta();
            }
        }
    }

    protected override void enemySkillHittedMotion(bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false) {
        bool isFlyEnable = true;

        if (isFlyEnable && isAirboneCheck) {
            // With isAirboneCheck set, hits apply only if isAirboneNow is true; the calls in this
            // class use the default false.
            isFlyEnable = isAirboneNow();
        }

        bool isPausedAlready = false;

        if (currentState != UNIT_STATE.DEAD && isFlyEnable && !isShowPerfectCancelEffect) {
            playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.BOOMSOUND);
            // Sound and camera shake play on every hit call while the unit is alive and no perfect
            // cancel shows.
            parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);

            BetterList<UnitManager> enemyList = getHitEnemyList();

            if(enemyList != null) {
                UnitManager tmpEnemy = null;

                for (int i = 0; i < enemyList.size && i < _atkModelManager.currentSkillModel.targetingCount; i++) {
                    tmpEnemy = enemyList[i];

                    if (tmpEnemy != null && tmpEnemy.CurrentState != UNIT_STATE.DEAD) {
                        int isCriticalAndHit = UnitFactory.isHitAndCritical(this, _atkModelManager.currentSkillModel, tmpEnemy);

                        if (isCriticalAndHit > 0) {
                            tmpEnemy.passiveManager.passiveOnHitted(this);
							tmpEnemy.passiveManager.passiveOnImSkillHitted();

                            bool isCritical = (isCriticalAndHit == 2);

                            if (isCritical) {
                                _passiveManager.passiveOnAttackCri();
                            }

                            int realDamageInt = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, tmpEnemy, isCritical);

                            // 연속기의 경우 연속 댄수로 나눔
                            realDamageInt = realDamageInt / SKILL_MAXCOUNT;

                            // Split before vamp: a 1003 roll gives 200 per hit.
                            doVamp(this, tmpEnemy, this._atkModelManager.currentSkillModel, realDamageInt);

                            tmpEnemy.hittedMotion(this, this._atkModelManager.currentSkillModel, realDamageInt, isCritical, true, true, forceVectorX, forceVectorY);
                            passiveManager.passiveOnAllAttack(tmpEnemy);

                            if (isSpecial) {
                                passiveManager.passiveOnSpecialTimingAttack(tmpEnemy);
                            }

                            // Released after each hit that connects; the flag skips the fallback
                            // below.
                            releaseSkillPause();
                            isPausedAlready = true;
                        } else if (isCriticalAndHit == -2) {
                            tmpEnemy.perfectGuardMotion();
                        } else if (isCriticalAndHit == -1) {
                            tmpEnemy.immuneMotion();
                        } else {
                            tmpEnemy.evadeMotion(true);
                        }
                    }
                }
            }
        }

        // Covers the cases where nothing connected, the unit is dead or the perfect cancel effect
        // shows, so each call releases the pause.
        if (!isPausedAlready) {
            releaseSkillPause();
        }
    }
}
