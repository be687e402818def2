/*
 * Runs a short multi-hit skill: from the skill's shot time, hits are due every 0.1 seconds across
 * a 0.3-second window, and each deals the computed damage divided by maxContinueHitCount.
 * checkSkillActionOnFrame compares the skill animation time with that window and calls
 * enemySkillHittedMotion for each due hit. Both methods share currentHitCount, so the first hit of
 * a cast can trigger the first-hit effects and release the skill pause. startSkillAni resets the
 * counter, and on the player side the resume step resets it again.
 */
using UnityEngine;

public class C0026Manager : UnitManager {
    private float continueHitDelay = 0.1f;
    private int currentHitCount = 0;
    private int maxContinueHitCount = 0;
    private float continueStartTime = 0f;
    private float continueEndTime = 0f;
    /// <summary>
    /// Private and never cleared in this class, so the window from the first call is reused for
    /// every later cast of this instance.
    /// </summary>
    private bool isFirstCall = false;

    public C0026Manager (){}

    protected override void startSkillAni () {
        base.startSkillAni();
        
        currentHitCount = 0;
    }

	protected override void checkSkillActionOnFrame () {
        if(!isFirstCall) {
            continueStartTime = _atkModelManager.currentSkillModel.shotTimeAfterSkillStart;
            continueEndTime = _atkModelManager.currentSkillModel.shotTimeAfterSkillStart + 0.3f;
            // With a shot time of 0, 0.3 / 0.1 gives 3 hits; the int cast drops any fraction of
            // the ratio.
            maxContinueHitCount = (int)((continueEndTime - continueStartTime) / continueHitDelay);

            isFirstCall = true;
        }

        float aniTime = skillAniEntry.Time;
        if(!isEnemy) {
            if (!isResumeSkill && aniTime >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
                isResumeSkill = true;
                // The counter is reset again at resume, so the player-side schedule below starts
                // from its first hit.
                currentHitCount = 0;

                parentBattle.changeLayerForSkill(this, false);
                resumeAfterSkillStart();
            }
            
            if (isResumeSkill) {
                // Hides the dark layer and zooms out 0.3 seconds before the window opens, guarded
                // by isPerfectCancelZoomOuted.
                if(!isPerfectCancelZoomOuted && skillAniEntry.Time >= continueStartTime - 0.3f) {
                    parentBattle.showSkillDarkLayer(false);
                    parentBattle.perfectCancelZoomOut();
                    isPerfectCancelZoomOuted = true;
                }

                // Once the window has closed, hits still owed up to maxContinueHitCount fire
                // together, and then the skill flags are cleared.
                if(aniTime >= continueEndTime) {
                    while (currentHitCount < maxContinueHitCount) {
                        enemySkillHittedMotion();
                        currentHitCount++;

                        // The skill pause is released right after the first hit of the cast.
                        if(currentHitCount == 1) {
                            releaseSkillPause();
                        }
                    }

                    isSkillStart = false;
                    isResumeSkill = false;
                } else if(aniTime >= continueStartTime && aniTime < continueEndTime) {
                    // Hit k is due at continueStartTime + 0.1 * k: with a start of 2.0, hits fall
                    // at 2.0, 2.1 and 2.2. At most one hit fires per frame.
                    if(aniTime >= (continueHitDelay * currentHitCount + continueStartTime)) {
                        enemySkillHittedMotion();
                        currentHitCount++;

                        if(currentHitCount == 1) {
                            releaseSkillPause();
                        }
                    }
                }
            }
        } else {
            // Enemy casts use the same schedule without resume, zoom or pause handling, and clear
            // only isSkillStart.
            if(aniTime >= continueEndTime) {
            while (currentHitCount < maxContinueHitCount) {
                    enemySkillHittedMotion();
                    currentHitCount++;
                }

                isSkillStart = false;
            } else if(aniTime >= continueStartTime && aniTime < continueEndTime) {
                if(aniTime >= (continueHitDelay * currentHitCount + continueStartTime)) {
                    enemySkillHittedMotion();
                    currentHitCount++;
                }
            }
        }
	}

    protected override void enemySkillHittedMotion (bool isAirboneCheck=false, int damageDevide=1, bool isSpecial=false) {
        // The boom sound plays before the dead check, so it sounds even when no damage follows.
        this.playUnitSound(_atkModelManager.currentSkillModel, UnitManager.SOUND_TYPE.BOOMSOUND);
        
        // Skips damage while the caster is dead or the perfect-cancel effect is showing; the
        // caller still counts the hit.
        if(currentState != UNIT_STATE.DEAD && !isShowPerfectCancelEffect) {
            BetterList<UnitManager> targetEnemyList = getHitEnemyList();
            if(targetEnemyList != null) {
                UnitManager targetEnemy = null;
                int hittedDamage = 0;

                // At most targetingCount targets, taken in list order.
                for (int i = 0; i < targetEnemyList.size && i < _atkModelManager.currentSkillModel.targetingCount; i++) {
                    targetEnemy = targetEnemyList[i];

                    if(targetEnemy != null && targetEnemy.CurrentState != UNIT_STATE.DEAD) {
                        int hitResult = UnitFactory.isHitAndCritical(this, _atkModelManager.currentSkillModel, targetEnemy);
                        // Positive results are hits, and 2 means critical; -2, -1 and any other
                        // result lead to perfect guard, immune and evade below.
                        if(hitResult > 0) {
                            targetEnemy.passiveManager.passiveOnHitted(this);
                            targetEnemy.passiveManager.passiveOnImSkillHitted();
                            bool isCritical = hitResult == 2 ? true : false;
                            if(isCritical) {
                                passiveManager.passiveOnAttackCri();
                            }

                            hittedDamage = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, targetEnemy, isCritical, UnitFactory.ATTACK_TYPE.NONE);
                            // Integer split across hits: 100 damage over 3 hits gives 33 per hit,
                            // and 1 is lost.
                            hittedDamage /= maxContinueHitCount;
                            doVamp(this, targetEnemy, _atkModelManager.currentSkillModel, hittedDamage);


                            // Only a cast's first hit passes true to hittedMotion and fires the
                            // all-attack passive.
                            if(currentHitCount == 0) {
                                targetEnemy.hittedMotion(this, _atkModelManager.currentSkillModel, hittedDamage, isCritical, true);
                                passiveManager.passiveOnAllAttack(targetEnemy);
                            } else {
                                targetEnemy.hittedMotion(this, _atkModelManager.currentSkillModel, hittedDamage, isCritical, false);
                            }
                            
                            if (isSpecial) {
                                passiveManager.passiveOnSpecialTimingAttack(targetEnemy);
                            }
                        } else {
                            if(hitResult == -2){
                                targetEnemy.perfectGuardMotion();
                            } else if(hitResult == -1) {
                                //무적모션 보냈다는 호출
                                targetEnemy.immuneMotion();
                            } else {
                                targetEnemy.evadeMotion();
                            }
                        }
                    }
                }
            }
        }
    }
}
