/*
 * Runs a multi-hit skill: from the skill's shot time, damage arrives as evenly spaced hits over a
 * fixed 2.3-second window, and each hit deals an equal share of the computed damage.
 * checkSkillActionOnFrame compares the skill animation time with that window and calls
 * enemySkillHittedMotion once per due hit. Both methods share currentHitCount, which
 * enemySkillHittedMotion reads before it is incremented, so the first hit of a cast is handled
 * apart from the rest. startSkillAni resets the counter and attaches a pooled use effect, whose
 * particle speed follows the skill timescale until cancelSkillAttack returns it to the pool.
 */
using UnityEngine;

public class C0025Manager : UnitManager {
    /// <summary>
    /// Spacing in seconds between scheduled hits; together with the 2.3-second window it fixes
    /// maxContinueHitCount.
    /// </summary>
    private float continueHitDelay = 0.2f;
    /// <summary>
    /// Hits delivered so far in the current cast; a value of 0 inside enemySkillHittedMotion marks
    /// the first hit.
    /// </summary>
    private int currentHitCount = 0;
    private int maxContinueHitCount = 0;
    private float continueStartTime = 0f;
    private float continueEndTime = 0f;
    /// <summary>
    /// Private and never cleared in this class, so the window computed on the first call is reused
    /// for every later cast of this instance.
    /// </summary>
    private bool isFirstCall = false;
    private GameObject skillUseEffectObj;

    public C0025Manager() {}

    protected override void changeSkillAniTimescale (float timescale) {
        base.changeSkillAniTimescale(timescale);
        // Only the player side syncs particle speed; enemy casts leave the particles' speed
        // untouched.
        if(skillUseEffectObj != null && !isEnemy) {
            ParticleSystem[] skillUseEffect = skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();
            foreach(ParticleSystem effect in skillUseEffect) {
                effect.playbackSpeed = timescale;
            }
        }
    }

    protected override void startSkillAni () {
        base.startSkillAni();

        // Resetting here restarts the hit schedule and the first-hit checks for each cast.
        currentHitCount = 0;

        skillUseEffectObj = CommonPool.AddChild(aniObj, UnitFactory.getSkillUseEffectPrefabPath(baseStatModel.prefabs));
        skillUseEffectObj.transform.localPosition = new Vector3(0f, 0f, -10f);
    }

	protected override void checkSkillActionOnFrame () {
        if(!isFirstCall) {
            continueStartTime = _atkModelManager.currentSkillModel.shotTimeAfterSkillStart;
            continueEndTime = _atkModelManager.currentSkillModel.shotTimeAfterSkillStart + 2.3f;
            // The int cast truncates: with a shot time of 1.0 the window runs from 1.0 to 3.3, and
            // 2.3 / 0.2 = 11.5 gives 11 hits.
            maxContinueHitCount = (int)((continueEndTime - continueStartTime) / continueHitDelay);

            isFirstCall = true;
        }

        float aniTime = skillAniEntry.Time;
        if(!isEnemy) {
            // Player side: once the resume time passes, the layer is switched back and
            // resumeAfterSkillStart runs, guarded by isResumeSkill.
            if (!isResumeSkill && aniTime >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
                isResumeSkill = true;

                parentBattle.changeLayerForSkill(this, false);
                resumeAfterSkillStart();
            }
            
            if (isResumeSkill) {
                // Hides the dark layer and zooms out 0.3 seconds before the first hit is due,
                // guarded by isPerfectCancelZoomOuted.
                if(!isPerfectCancelZoomOuted && skillAniEntry.Time >= continueStartTime - 0.3f) {
                    parentBattle.showSkillDarkLayer(false);
                    parentBattle.perfectCancelZoomOut();
                    isPerfectCancelZoomOuted = true;
                }

                // Past the window end, any hits not yet delivered because frames skipped their
                // scheduled times fire at once, so the cast still reaches maxContinueHitCount
                // hits.
                if(aniTime >= continueEndTime) {
                    while (currentHitCount < maxContinueHitCount) {
                        enemySkillHittedMotion();
                        currentHitCount++;

                        // The skill pause is released right after the first hit, whichever branch
                        // delivers it.
                        if(currentHitCount == 1) {
                            releaseSkillPause();
                        }
                    }

                    isSkillStart = false;
                    isResumeSkill = false;
                } else if(aniTime >= continueStartTime && aniTime < continueEndTime) {
                    // Hit k (counting from 0) is due at continueStartTime + 0.2 * k; with a start
                    // of 1.0, the third hit fires on the first frame at or after 1.4. At most one
                    // hit fires per frame here, and the end-of-window loop makes up any that fall
                    // behind.
                    if(currentHitCount < maxContinueHitCount && aniTime >= (continueHitDelay * currentHitCount + continueStartTime)) {
                        enemySkillHittedMotion();
                        currentHitCount++;

                        if(currentHitCount == 1) {
                            releaseSkillPause();
                        }
                    }
                }
            }
        } else {
            // Enemy casts follow the same schedule without the resume step, zoom or pause release,
            // and clear only isSkillStart at the end.
            if(aniTime >= continueEndTime) {
            while (currentHitCount < maxContinueHitCount) {
                    enemySkillHittedMotion();
                    currentHitCount++;
                }

                isSkillStart = false;
            } else if(aniTime >= continueStartTime && aniTime < continueEndTime) {
                if(currentHitCount < maxContinueHitCount && aniTime >= (continueHitDelay * currentHitCount + continueStartTime)) {
                    enemySkillHittedMotion();
                    currentHitCount++;
                }
            }
        }
	}

    protected override void enemySkillHittedMotion (bool isAirboneCheck=false, int damageDevide=1, bool isSpecial=false) {
        // The boom sound plays before the dead check, so it sounds even when no damage is dealt.
        this.playUnitSound(_atkModelManager.currentSkillModel, UnitManager.SOUND_TYPE.BOOMSOUND);
        
        // No damage is dealt while the caster is dead or the perfect-cancel effect is showing, yet
        // the caller still counts the hit.
        if(currentState != UNIT_STATE.DEAD && !isShowPerfectCancelEffect) {
            BetterList<UnitManager> targetEnemyList = getHitEnemyList();
            if(targetEnemyList != null) {
                UnitManager targetEnemy = null;
                int hittedDamage = 0;

                // At most targetingCount targets are processed, in list order.
                for (int i = 0; i < targetEnemyList.size && i < _atkModelManager.currentSkillModel.targetingCount; i++) {
                    targetEnemy = targetEnemyList[i];

                    if(targetEnemy != null && targetEnemy.CurrentState != UNIT_STATE.DEAD) {
                        int hitResult = UnitFactory.isHitAndCritical(this, _atkModelManager.currentSkillModel, targetEnemy);
                        // Positive results are hits, and 2 means critical; -2 leads to perfect
                        // guard, -1 to immune and any other result to evade.
                        if(hitResult > 0) {
                            targetEnemy.passiveManager.passiveOnHitted(this);
                            targetEnemy.passiveManager.passiveOnImSkillHitted();
                            bool isCritical = hitResult == 2 ? true : false;
                            if(isCritical) {
                                passiveManager.passiveOnAttackCri();
                            }

                            hittedDamage = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, targetEnemy, isCritical, UnitFactory.ATTACK_TYPE.NONE);
                            // Integer division spreads the damage over the hits: 1000 damage over
                            // 11 hits gives 90 per hit, so 990 lands in total and the remainder is
                            // lost. Vamp uses the per-hit share.
                            hittedDamage /= maxContinueHitCount;
                            doVamp(this, targetEnemy, _atkModelManager.currentSkillModel, hittedDamage);
                            
                            // Only the first hit of a cast passes true to hittedMotion and
                            // triggers the all-attack passive.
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

    protected override void cancelSkillAttack (string skillCancelStr=null, bool isForce = false) {
        base.cancelSkillAttack(skillCancelStr, isForce);
        
        if(skillUseEffectObj != null) {
            // Returning the effect and nulling the field keeps later timescale changes from
            // touching a pooled object.
            CommonPool.returnToPool(skillUseEffectObj);
            skillUseEffectObj = null;
        }
    }
}
