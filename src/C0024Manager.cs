/*
 * Unit whose skill dashes out, strikes a preselected group once, and moves back. startSkillAni
 * finds the frontmost enemy within its search range, collects units within the skill's area range
 * around it, and trims them to targetingCount, at random for area attacks and by popping from the
 * end otherwise, then records the start position. checkSkillActionOnFrame moves the unit out by
 * diffSkillPosX just before the hit time and back after it, applies the hit once through
 * enemySkillHittedMotion, which reads the stored list through getHitEnemyList, and ends the skill
 * 0.3 seconds later. cancelSkillAttack tweens the unit back to the start position and drops the
 * stored list.
 */
using UnityEngine;

public class C0024Manager : UnitManager {

    /// <summary>
    /// 0 until the hit is applied, 1 afterwards until the skill ends.
    /// </summary>
    int skillStep;
    /// <summary>
    /// Dash distance is the attack range less 500, so range 800 gives 300; a value of 0 or below
    /// turns the dash off.
    /// </summary>
    float diffSkillPosX;
    float moveSkillPosX;
    Vector3 skillStartPos;
    /// <summary>
    /// Targets fixed at skill start, returned by getHitEnemyList while isSkillStart is set, and
    /// cleared after the hit or on cancel.
    /// </summary>
    BetterList<UnitManager> skillHitList;

    protected override void startSkillAni() {
        base.startSkillAni();

        skillStep = 0;

        float searchRange = 0;

        // While blind, both the dash and the search use the normal attack range plus blindRange
        // instead of the skill's range.
        if (atkModelManager.currentSkillModel.isSkill && bufModel.isBlind) {
            diffSkillPosX = _atkModelManager.normalAttackModel.attackRange + bufModel.blindRange - 500;

            searchRange = _atkModelManager.normalAttackModel.attackRange + bufModel.blindRange;
        } else {
            // The dash uses skillAttackModel1's range while the search uses currentSkillModel's.
            diffSkillPosX = _atkModelManager.skillAttackModel1.attackRange - 500;

            searchRange = _atkModelManager.currentSkillModel.attackRange;
        }

        UnitManager frontUnit = null;
        float frontRangeX = 0;
        BetterList<UnitManager> targetList = getAllEnemyInsideRange(this, searchRange);

        for (int i = 0; i < targetList.size; i++) {
            UnitManager tmp = targetList[i];

            // Keeps the largest x for player units and the smallest for enemy units, with the
            // first unit seeding the comparison.
            if (i == 0 || (!IsEnemy && frontRangeX < tmp.MyTransform.localPosition.x) || (IsEnemy && frontRangeX > tmp.MyTransform.localPosition.x)) {
                frontRangeX = tmp.MyTransform.localPosition.x;
                frontUnit = tmp;
            }
        }

        BetterList<UnitManager> originalList = null;

        if (!IsEnemy) {
            originalList = parentBattle.getAllEnemyInsideRange(frontUnit.getLocalPosition().x, _atkModelManager.currentSkillModel.areaRange);
        } else {
            originalList = parentBattle.getAllMineInsideRange(frontUnit.getLocalPosition().x, _atkModelManager.currentSkillModel.areaRange);
        }

        // With 6 units in the area and targetingCount 4, area attacks pick 4 at random and others
        // pop the last 2.
        if (_atkModelManager.currentSkillModel.targetingCount < originalList.size) {
            if (_atkModelManager.currentSkillModel.isAreaAttack) {
                skillHitList = pickRandomUnit(originalList, _atkModelManager.currentSkillModel.targetingCount);
            } else {
                while (originalList.size > _atkModelManager.currentSkillModel.targetingCount) {
                    originalList.Pop();
                }

                skillHitList = originalList;
            }
        } else {
            skillHitList = originalList;
        }

        // Both movement formulas and the cancel tween are measured from this position.
        skillStartPos = myTransform.localPosition;
    }

    // 스킬 공격마다 스택을 쌓는 이펙트 처리 해줌
    protected override void showStackAttackEffectOnHit() {
        GameObject jujeStackAttackObj = CommonPool.AddChild(aniObj, UnitFactory.getStackAttackEffectPath(UnitId));
        jujeStackAttackObj.transform.localPosition = new Vector3(165.0f, 100.0f, 0);
    }

    protected override void checkSkillActionOnFrame() {
        if (!isEnemy) {
            // 재등록
            if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
                isResumeSkill = true;
                resumeAfterSkillStart();
            }

            // 대기 0.3초전 퍼펙트 캔슬 줌아웃
            if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3F) {
                parentBattle.showSkillDarkLayer(false);
                parentBattle.perfectCancelZoomOut();

                isPerfectCancelZoomOuted = true;
            }

            if (isResumeSkill) {
                // 원점으로 돌아갔다가 미리 이동을 한다
                if (diffSkillPosX > 0 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3F) {
                    if (skillAniEntry.Time < _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
                        // x도 세팅 해줌
                        moveSkillPosX = diffSkillPosX * ((skillAniEntry.Time - _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + 0.2F) / 0.2F);

                        myTransform.localPosition = new Vector3(skillStartPos.x + moveSkillPosX, skillStartPos.y, skillStartPos.z);
                    } else if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + 0.1F) {
                        // x도 세팅 해줌
                        moveSkillPosX = diffSkillPosX * ((skillAniEntry.Time - _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) / 0.2f);

                        myTransform.localPosition = new Vector3(skillStartPos.x + diffSkillPosX - moveSkillPosX, skillStartPos.y, skillStartPos.z);
                    }
                }
                
                // 히트스킬
                if (skillStep == 0 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
                    // The player path clears isResumeSkill at the hit, so the movement above stops
                    // updating.
                    isResumeSkill = false;
                    skillStep = 1;
                    enemySkillHittedMotion();
                    // Cleared after the hit so later lookups fall back to the base list.
                    skillHitList = null;

                } else if (skillStep == 1 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + 0.3F) { //대미지의 이펙트가 끝나는 즉시, 출력될 스킬 이펙트
                    // The skill ends 0.3 s after the hit.
                    isSkillStart = false;
                }
            }
        } else {
            // Mirrors the player movement with the sign flipped, so enemy units dash toward lower
            // x.
            if (diffSkillPosX > 0 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3F) {
                if (skillAniEntry.Time < _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
                    // x도 세팅 해줌
                    moveSkillPosX = diffSkillPosX * ((skillAniEntry.Time - _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + 0.2F) / 0.2F);

                    myTransform.localPosition = new Vector3(skillStartPos.x - moveSkillPosX, skillStartPos.y, skillStartPos.z);
                } else if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + 0.1F) {
                    // x도 세팅 해줌
                    moveSkillPosX = diffSkillPosX * ((skillAniEntry.Time - _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) / 0.2f);

                    myTransform.localPosition = new Vector3(skillStartPos.x - diffSkillPosX + moveSkillPosX, skillStartPos.y, skillStartPos.z);
                }
            }

            // 히트스킬
            if (skillStep == 0 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
                skillStep = 1;
                enemySkillHittedMotion();
                skillHitList = null;
            } else if (skillStep == 1 && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + 0.3F) { //대미지의 이펙트가 끝나는 즉시, 출력될 스킬 이펙트
                isSkillStart = false;
            }
        }
    }

    protected override BetterList<UnitManager> getHitEnemyList() {
        // The stored list is used only while the skill runs; otherwise the base list is returned.
        if (isSkillStart && skillHitList != null) {
            return skillHitList;
        }

        return base.getHitEnemyList();
    }

    protected override void cancelSkillAttack(string skillCancelStr = null, bool isForce = false) {
        // Returns with no tween and no list reset when the battle has finished, or when the cancel
        // is not forced and super armor holds.
        if (currentState == UNIT_STATE.BATTLE_FINISH || (!isForce && isSuperArmor(true))) {
            return;
        }

        if ((skillAniEntry != null || (isSkillBulletStart && skillBulletAniEntry != null)) || (isSkillStart && commonModel.isAimControlUnit)) {
            // x도 세팅 해줌
            iTween.MoveTo(this.gameObject, iTween.Hash("x", skillStartPos.x, "time", 0.4f, "easetype", iTween.EaseType.easeOutSine, "islocal", true));
        }

        skillHitList = null;

        base.cancelSkillAttack(skillCancelStr, isForce);
    }
}
