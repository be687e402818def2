/*
 * Implements a charging unit whose skill marks the enemy holding the most mana, then damages and
 * drains mana from the units around that enemy. At shot time the first pass picks that enemy and
 * gathers the units within the skill's area range around its x position into targetList. It also
 * attaches the skill bullet effect to that enemy. 0.1 seconds later enemySkillHittedMotion runs
 * the base hit and takes a fifth of the maximum mana from each entry of targetList, which is also
 * what getHitEnemyList returns. The enemy side does the same with the sides swapped and without
 * the layer, resume and pause steps.
 */
using UnityEngine;

public class C0028Manager : UnitChargingManager {
    private BetterList<UnitManager> targetList;

    public C0028Manager (){}

    protected override void chargingAction() {
        base.chargingAction();
        // Charging effect offsets for this unit.
        makeChargingEffect(-175f, 125f);
    }

    protected override void shotBullet (bool isDeco = false, int damageDevide=1) {
        // Normal shots go through shot3DBullet with no horizontal offset, keeping the caller's
        // isDeco and damageDevide.
        shot3DBullet(0f, isDeco, false, damageDevide, 0f, 0f, true);
    }

	protected override void checkSkillActionOnFrame () {
        if(!isEnemy) {
            if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
                isResumeSkill = true;
                parentBattle.changeLayerForSkill(this, false);
                resumeAfterSkillStart();
            }

            if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                if(!isSkillBulletStart) {
                    BetterList<UnitManager> existEnemyList = null;

                    // While blinded during a skill, only enemies within normal attack range plus
                    // the blind range are candidates; otherwise every enemy is.
                    if(atkModelManager.currentSkillModel.isSkill && bufModel.isBlind) {
                        existEnemyList = getAllEnemyInsideRange(_atkModelManager.normalAttackModel.attackRange + bufModel.blindRange);
                    } else {
                        existEnemyList = getAllEnemy(this);
                    }

                    // Starting at -1 lets any enemy with zero or more mana be picked. The strict
                    // comparison keeps the earlier unit on ties: for manas 30, 50 and 50 the
                    // second unit wins.
                    float maxMana = -1f;
                    UnitManager selectedEnemy = null;
                    for(int i=0; i<existEnemyList.size; i++) {
                        if(maxMana < existEnemyList[i].commonModel.currentMana) {
                            selectedEnemy = existEnemyList[i];
                            maxMana = selectedEnemy.commonModel.currentMana;
                        }
                    }

                    if(selectedEnemy != null ) {
                        // isVariationBullet chooses between the stat model's prefab name and the
                        // unit id for the bullet prefab.
                        string skillPrefabsName = _atkModelManager.skillAttackModel1.isVariationBullet ? baseStatModel.prefabs : UnitId;
                        targetList = getBattle().getAllEnemyInsideRange(selectedEnemy.MyTransform.localPosition.x, atkModelManager.currentSkillModel.areaRange);
                        GameObject finalObj = CommonPool.AddChild(selectedEnemy.gameObject, UnitFactory.getSkillBulletPrefabPath(skillPrefabsName, 1f));
                        finalObj.transform.localPosition = new Vector3(0f, 0f, -10f);
                    } else {
                        // With no candidate, targetList is cleared so the later hit finds no
                        // targets.
                        targetList = null;
                    }

                    releaseSkillPause();

                    isSkillBulletStart = true;
                } else {
                    // The hit lands 0.1 seconds after the bullet effect is attached, and the skill
                    // then ends.
                    if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.1f) {
                        enemySkillHittedMotion();
                        
                        isSkillStart = false;
                        isResumeSkill = false;
                    }
                }
            }
        } else {
            if(canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                canForceCancel = false;
            }
            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                if(!isSkillBulletStart) {
                    BetterList<UnitManager> existEnemyList = null;
                    
                    if(atkModelManager.currentSkillModel.isSkill && bufModel.isBlind) {
                        existEnemyList = getAllEnemyInsideRange(_atkModelManager.normalAttackModel.attackRange + bufModel.blindRange);
                    } else {
                        existEnemyList = getAllEnemy(this);
                    }

                    float maxMana = -1f;
                    UnitManager selectedEnemy = null;
                    for(int i=0; i<existEnemyList.size; i++) {
                        if(maxMana < existEnemyList[i].commonModel.currentMana) {
                            selectedEnemy = existEnemyList[i];
                            maxMana = selectedEnemy.commonModel.currentMana;
                        }
                    }

                    if(selectedEnemy != null ) {
                        string skillPrefabsName = _atkModelManager.skillAttackModel1.isVariationBullet ? baseStatModel.prefabs : UnitId;
                        // The enemy side gathers the units of the other side around the chosen
                        // unit.
                        targetList = getBattle().getAllMineInsideRange(selectedEnemy.MyTransform.localPosition.x, atkModelManager.currentSkillModel.areaRange);
                        GameObject finalObj = CommonPool.AddChild(selectedEnemy.gameObject, UnitFactory.getSkillBulletPrefabPath(skillPrefabsName, 1f));
                        finalObj.transform.localPosition = new Vector3(0f, 0f, -10f);
                    } else {
                        targetList = null;
                    }

                    isSkillBulletStart = true;
                } else {
                    if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.1f) {
                        enemySkillHittedMotion();

                        isSkillStart = false;
                        isResumeSkill = false;
                    }
                }
            }
        }
	}

    protected override BetterList<UnitManager> getHitEnemyList() {
        return targetList;
    }

    protected override void enemySkillHittedMotion (bool isAirboneCheck=false, int damageDevide=1, bool isSpecial=false) {
        // The base hit always runs with damageDevide 1, whatever value the caller passes.
        base.enemySkillHittedMotion(isAirboneCheck, 1);

        if(targetList != null) {
            UnitManager targetEnemy = null;
            for(int i=0; i<targetList.size; i++) {
                targetEnemy = targetList[i];
                if(targetEnemy != null) {
                    // Every non-null target in targetList loses mana, whatever the base hit's
                    // outcome: a maximum of 12 gives 12 / 5 = 2.4, rounded up to 3.
                    targetEnemy.addMana(-Mathf.CeilToInt(targetEnemy.getMaxMana() / 5f));
                }
            }
        }
    }
}
