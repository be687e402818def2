/*
 * Drives the frame-by-frame attack timing for a unit that aims at a position. The normal attack
 * fires one parabolic shot once its animation passes the configured appear time. The skill spawns
 * a skill-bullet animation near aimPos, and the player and enemy sides take separate branches. The
 * player side first resumes from the skill-start pause. The enemy side instead closes the
 * force-cancel window and sets the wait before the next normal attack. getHitEnemyList chooses
 * which units inside the skill's area range around aimPos.x are hit, capped at targetingCount.
 */
using UnityEngine;
using JsonFx.Json;

public class C0010Manager : UnitAimManager {

    protected override void checkNormalAttackActionOnFrame() {
        // isNormalAttackHitted latches, so the shot fires once per attack animation even though
        // this check runs every frame.
        if (isNormalAttackHitted == false) {
            if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime) {
                isNormalAttackHitted = true;
                shotBulletParabola();
            }
        }
    }

    protected override void checkSkillActionOnFrame() {
        if (isEnemy == false) {
            if (isResumeSkill == false) {
                // Resuming must come first, because the shot check below requires isResumeSkill to
                // be true.
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
                    isResumeSkill = true;
                    resumeAfterSkillStart();
                }
            }

            if (isResumeSkill == true) {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                    if (isSkillBulletStart == false) {
                        AttackModel atkModel = _atkModelManager.skillAttackModel1;
                        // When the skill model marks a variation bullet, the prefab key comes from
                        // the base stat model instead of the unit id.
                        string prefabsString = atkModel.isVariationBullet ? _baseStatModel.prefabs : UnitId;

                        GameObject skill_bullet = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(prefabsString));
                        skill_bullet.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        // The bullet is placed 50 right of aimPos.x at a fixed height. The enemy
                        // side uses -150 and a 180-degree Y rotation to mirror it.
                        skill_bullet.transform.localPosition = new Vector3(aimPos.x + 50, -150, -15);
                        SkeletonAnimation skAni = skill_bullet.GetComponent<SkeletonAnimation>();

                        // skillBulletAniEntry keeps the spawned animation's track entry so its
                        // progress can be followed later.
                        skillBulletAniEntry = skAni.state.SetAnimation(0, getAniName("Sbullet"), false);
                        isSkillBulletStart = true;
                    }
                }
            }
        }
        else {
            if (canForceCancel == true) {
                // Once the animation passes forceCancelTimeAfterStart, the enemy skill can no
                // longer be cancelled.
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                    canForceCancel = false;
                }
            }
            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                if (isSkillBulletStart == false) {
                    // Enemy skill bullets are parented under the battle's skill-effect object
                    // rather than under this unit's parent.
                    GameObject battleFrontObj = parentBattle.getSkillEffectParent().gameObject;

                    GameObject skill_bullet = CommonPool.AddChild(battleFrontObj, UnitFactory.getSkillBulletPrefabPath(_commonModel.unitId));
                    skill_bullet.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    skill_bullet.transform.localPosition = new Vector3(aimPos.x - 150, -150, -15);
                    SkeletonAnimation skAni = skill_bullet.GetComponent<SkeletonAnimation>();

                    skillBulletAniEntry = skAni.state.SetAnimation(0, getAniName("Sbullet"), false);

                    isSkillBulletStart = true;

                    // The full attack cycle is divided by attack speed summed from three sources.
                    // For example, atkFullDelay 2 with speeds 1.0 + 0.2 + 0.3 gives 2 / 1.5 ≈
                    // 1.33.
                    float currentAtkFull = _atkModelManager.normalAttackModel.atkFullDelay / (_commonModel.calculatedAtkSpeed + _pasBufModel.atkSpeed + _bufModel.atkSpeed);
                    float currentAtkDelay = _atkModelManager.normalAttackModel.atkAniDelay;

                    // A slowRate below 1 stretches both durations by its inverse, so 0.5 doubles
                    // them.
                    if (_bufModel.slowRate < 1f) {
                        currentAtkFull = currentAtkFull * (1f / _bufModel.slowRate);
                        currentAtkDelay = currentAtkDelay * (1f / _bufModel.slowRate);
                    }

                    if (_pasBufModel.pasUniqueAtkSpeedDown > 0f) { //전용 패시브로 인한 공격속도 감소
                        currentAtkFull = currentAtkFull * (1f + _pasBufModel.pasUniqueAtkSpeedDown);
                    }

                    // The wait before the next normal attack is the cycle left after the animation
                    // delay, floored at 0.5. For example, 1.33 - 1.0 = 0.33 becomes 0.5.
                    normalAttackWaitingDelta = currentAtkFull - currentAtkDelay;
                    if (normalAttackWaitingDelta < 0.5f) {
                        normalAttackWaitingDelta = 0.5f;
                    }
                }
            }
        }
    }

    protected override BetterList<UnitManager> getHitEnemyList() {
        BetterList<UnitManager> enemyList = null;

        if (isEnemy == false) {
            enemyList = parentBattle.getAllEnemyInsideRange(aimPos.x, _atkModelManager.skillAttackModel1.areaRange);
        }
        else {
            enemyList = parentBattle.getAllMineInsideRange(aimPos.x, _atkModelManager.skillAttackModel1.areaRange);
        }

        BetterList<UnitManager> targetList = null;

        // Trimming applies only when more units are in range than targetingCount. Otherwise every
        // unit in range is returned.
        if (_atkModelManager.skillAttackModel1.targetingCount < enemyList.size) {
            if (_atkModelManager.skillAttackModel1.isAreaAttack == true) {
                // Area attacks take a random subset of targetingCount units.
                targetList = pickRandomUnit(enemyList, _atkModelManager.skillAttackModel1.targetingCount);
            }
            else {
                // Non-area attacks drop units from the end until targetingCount remain, so the
                // order from the range query decides who stays.
                while (enemyList.size > _atkModelManager.skillAttackModel1.targetingCount) {
                    enemyList.Pop();
                }

                targetList = enemyList;
            }
        }
        else {
            targetList = enemyList;
        }

        return targetList;
    }
}
