/*
 * Charging unit whose normal attack chains lightning and whose skill lands as a timed series of
 * hits. At the normal attack's hit time it gathers enemies within 4000, adds rage, and fires one
 * bolt from itself to the first target, then one from each target to the next, staggered by 0.15
 * seconds. During the skill, checkSkillActionOnFrame spaces hits 0.2 seconds apart over a 0.81
 * second window from the shot time and, once the window ends, fires any hits still owed so the
 * total reaches maxContinueHitCount. enemySkillHittedMotion divides each hit's damage by that
 * count, and both methods share currentHitCount, reset on charging and on skill resume.
 */
using UnityEngine;

public class C0021Manager : UnitChargingManager {
    /// <summary>
    /// Bolt prefab path, refreshed from the normal attack's range object path on each hit before
    /// any bolt is spawned.
    /// </summary>
    private string lightingPrefab;
    private int currentHitCount;
    private int maxContinueHitCount;
    private float continueStartTime;
    private float continueEndTime;
    /// <summary>
    /// Spacing between skill hits; with the 0.81 s window this gives (int)(0.81 / 0.2) = 4 hits.
    /// </summary>
    private float continueHitDelay = 0.2f;
    /// <summary>
    /// Guards the one-time setup of the skill window and hit count in checkSkillActionOnFrame.
    /// </summary>
    private bool isFirstCall;

    protected override void chargingAction() {
        base.chargingAction();

        makeChargingEffect(-138.0f, 353.0f);

        // Counter restarts so a new charge counts its skill hits from zero.
        currentHitCount = 0;
    }

    protected override void checkNormalAttackActionOnFrame() {
        if (!isNormalAttackHitted && normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.hitTimeAfterAttackStart) {
            isNormalAttackHitted = true;
            BetterList<UnitManager> unitList = null;

            // The 4000 search range here is fixed in code, not read from the attack model.
            unitList = getAllEnemyInsideRange(this, 4000);

            lightingPrefab = _atkModelManager.normalAttackModel.rangeObjPath;

            if(unitList.size > 0) {
                _passiveManager.passiveOnNormalAttack(null);

                // Rage equal to max mana plus the rage-gain buff is added once per swing, however
                // many bolts fire.
                addRage(_commonModel.calculatedMaxMana + _bufModel.rageGain);
                refreshSkillButtonRage();

                // Bolts are capped by both the list size and targetingCount: with 5 enemies and
                // targetingCount 3, bolts go caster to 0, 0 to 1 after 0.15 s, and 1 to 2 after
                // 0.3 s.
                for(int i = 0; i < unitList.size && i < _atkModelManager.normalAttackModel.targetingCount; i++) {
                    if(i < 1) {
                        shotFirstLighting(unitList[0]);
                    }else {
                        shotChainLighting(unitList[i - 1], unitList[i], i * 0.15f);
                    }
                }
            }
        }
    }

    protected override void checkSkillActionOnFrame() {
        if (!isFirstCall) {
            // The window runs from shotTimeAfterSkillStart to 0.81 s later; hit n, counted from 0,
            // is due at start + 0.2 × n.
            continueStartTime = _atkModelManager.currentSkillModel.shotTimeAfterSkillStart;
            continueEndTime = _atkModelManager.currentSkillModel.shotTimeAfterSkillStart + 0.81f;
            maxContinueHitCount = (int)((continueEndTime - continueStartTime) / continueHitDelay);

            isFirstCall = true;
        }

        float skillAniTime = skillAniEntry.Time;

        if (!isEnemy) {
            if (!isResumeSkill && skillAniTime >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
                isResumeSkill = true;
                // Resume restarts the count, which enemySkillHittedMotion uses to pick the
                // first-hit motion.
                currentHitCount = 0;

                parentBattle.changeLayerForSkill(this, false);

                resumeAfterSkillStart();
            }

            if (isResumeSkill) {
                // The dark layer is removed and the zoom-out runs 0.3 s before the first hit.
                if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= continueStartTime - 0.3f) {
                    parentBattle.showSkillDarkLayer(false);
                    parentBattle.perfectCancelZoomOut();

                    isPerfectCancelZoomOuted = true;
                }

                // 주체의 skill!!!!!!!!!!! enemy 기준이 아님 주의
                if (skillAniTime >= continueEndTime) {
                    // 연속공격 끝나는 시점 총 카운트 만큼 맞았으면 강제로 카운트 맞추기
                    while (currentHitCount < maxContinueHitCount) {
                        // If frames skipped hits, say 2 of 4 landed by the window's end, the
                        // remaining 2 fire here at once; releaseSkillPause runs in this loop only
                        // when none had landed before.
                        enemySkillHittedMotion(false, 1, false);

                        currentHitCount++;

                        if(currentHitCount == 1) {
                            releaseSkillPause();
                        }
                    }

                    isSkillStart = false;
                    isResumeSkill = false;
                } else if (skillAniTime >= continueStartTime && skillAniTime < continueEndTime) {
                    // 딜레이가 0.2f니까
                    if (currentHitCount < maxContinueHitCount && skillAniTime >= continueHitDelay * currentHitCount + continueStartTime) {
                        // At most one hit per frame: with start 0.0, two hits landed and skill
                        // time 0.45, hit index 2 was due at 0.4 and fires now.
                        enemySkillHittedMotion(false, 1, false);

                        currentHitCount++;

                        if(currentHitCount == 1) {
                            // Only the first in-window hit shakes the camera and releases the
                            // skill pause.
                            parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);

                            releaseSkillPause();
                        }
                    }
                }
            }
        } else {
            // The enemy-side path has no resume step, zoom or pause release, but uses the same
            // timing and catch-up on the shared counter.
            if (skillAniTime >= continueEndTime) {
                // 연속공격 끝나는 시점 총 카운트 만큼 맞았으면 강제로 카운트 맞추기
                while (currentHitCount < maxContinueHitCount) {
                    enemySkillHittedMotion(false, 1, false);

                    currentHitCount++;
                }

                // Only isSkillStart is cleared on this side.
                isSkillStart = false;
            } else if (skillAniTime >= continueStartTime && skillAniTime < continueEndTime) {
                // 딜레이가 0.2f니까
                if (currentHitCount < maxContinueHitCount && skillAniTime >= continueHitDelay * currentHitCount + continueStartTime) {
                    enemySkillHittedMotion(false, 1, false);

                    currentHitCount++;
                }
            }
        }
    }

    void shotFirstLighting(UnitManager endUnit) {
        // The bolt starts at the unit's position offset by the model's range start, scaled by the
        // animation scale and mirrored for enemies; Y is lowered a further 83 and Z reduced by
        // 0.1.
        float startX = MyTransform.localPosition.x;
        float scale = aniObj.transform.localScale.x;

        if (!IsEnemy) {
            startX += _commonModel.rangeStartX * scale;
        } else {
            startX -= _commonModel.rangeStartX * scale;
        }

        float startY = MyTransform.localPosition.y + _commonModel.rangeStartY * scale - 83;
        float startZ = MyTransform.localPosition.z - 0.1f;
        Vector3 localPos = new Vector3(startX, startY, startZ);
        GameObject rangeObj = CommonPool.AddChild(this.myTransform.parent.gameObject, lightingPrefab);
        BulletLightingManager bullet = rangeObj.GetComponent<BulletLightingManager>();

        // Delay 0 makes the first bolt immediate.
        bullet.init(this, endUnit, localPos, 0);

        playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTSOUND);
        playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTVOICE);
    }

    void shotChainLighting(UnitManager beginUnit, UnitManager endUnit, float delay) {
        // Chained bolts start at the previous target's position, not the caster's.
        Vector3 localPos = beginUnit.MyTransform.localPosition;

        localPos.z -= 0.1f;

        GameObject rangeObj = CommonPool.AddChild(this.myTransform.parent.gameObject, lightingPrefab);
        BulletLightingManager bullet = rangeObj.GetComponent<BulletLightingManager>();

        bullet.init(this, endUnit, localPos, delay);

        playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTSOUND);
        playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTVOICE);
    }

    protected override void enemySkillHittedMotion(bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false) {
        playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.BOOMSOUND);
        // null 에러가 계속 나서 확인차 넣엇음.
        if (currentState != UNIT_STATE.DEAD && !isShowPerfectCancelEffect) {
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
                            realDamageInt = realDamageInt / maxContinueHitCount;

                            // Damage is split before vamp, so both use the share: with 4 hits a
                            // 1000 roll gives 250 each, and integer division drops any remainder.
                            doVamp(this, tmpEnemy, this._atkModelManager.currentSkillModel, realDamageInt);

                            // Only hits while currentHitCount is 0 pass true to hittedMotion and
                            // trigger passiveOnAllAttack; later hits pass false.
                            if(currentHitCount == 0) {
                                tmpEnemy.hittedMotion(this, this._atkModelManager.currentSkillModel, realDamageInt, isCritical, true, true);

                                passiveManager.passiveOnAllAttack(tmpEnemy);
                            }else {
                                tmpEnemy.hittedMotion(this, this._atkModelManager.currentSkillModel, realDamageInt, isCritical, false, true);
                            }

                            if (isSpecial) {
                                // The calls in checkSkillActionOnFrame all pass isSpecial as
                                // false.
                                passiveManager.passiveOnSpecialTimingAttack(tmpEnemy);
                            }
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
    }
}
