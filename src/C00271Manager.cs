/*
 * Drives an aimed area skill and a stack-triggered summon for one unit. On the player side the
 * strike position comes from the aim, and the enemies around it are collected when the skill
 * resumes. On the enemy side a random position is used, and a random subset of the units in range
 * is picked at shot time. Both paths store the result in targetList, which getHitEnemyList hands
 * back when the hit is applied. SetStackAction summons two copies of the unit's own id, and
 * SetSummonUnitVari makes them half transparent and sets their lifetime from the caster's second
 * passive.
 */
using UnityEngine;
using System.Collections.Generic;

public class C00271Manager : UnitAimManager {
    private BetterList<UnitManager> targetList;
    private GameObject skillUseEffect;

    public C00271Manager (){}

    public override void startSkillAim (bool isAuto = false) {
        base.startSkillAim(isAuto);
        // The use effect is a pooled child of aniObj, 125 units up; it is removed at shot time or
        // on cancel.
        skillUseEffect = CommonPool.AddChild(aniObj, UnitFactory.getSkillUseEffectPrefabPath(commonModel.unitId));
        skillUseEffect.transform.localPosition = new Vector3(0f, 125f, 0f);
    }

    protected override void cancelSkillAttack (string skillCancelStr=null, bool isForce = false) {
        base.cancelSkillAttack(skillCancelStr, isForce);

        if(skillUseEffect != null) {
            CommonPool.returnToPool(skillUseEffect);
            skillUseEffect = null;
        }
    }

    protected override void checkSkillActionOnFrame () {
        if(!isEnemy) {
            // Player side: the targets are fixed here at resume time from aimPos.x, before the hit
            // lands at shot time.
            if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
                isResumeSkill = true;
                parentBattle.changeLayerForSkill(this, false);
                resumeAfterSkillStart();

                GameObject finalObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(baseStatModel.prefabs, 1f));
                float skillPosX = aimPos.x;
                targetList = getBattle().getAllEnemyInsideRange(skillPosX, atkModelManager.skillAttackModel1.areaRange);
                finalObj.transform.localPosition = new Vector3(skillPosX, 0f, -30f);
            }

            // isSkillBulletStart lets the hit land once; the skill pause is released at the same
            // moment.
            if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart) {
                releaseSkillPause();
                enemySkillHittedMotion();
                isSkillBulletStart = true;

                if(skillUseEffect != null) {
                    CommonPool.returnToPool(skillUseEffect);
                    skillUseEffect = null;
                }
            }
        } else {
            if(canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                canForceCancel = false;
            }
            // Enemy side: both the strike position and the targets are chosen at shot time, with
            // at most targetingCount units drawn at random from those in range.
            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart) {
                GameObject finalObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(baseStatModel.prefabs, 1f));
                float skillPosX = getRandomSkillPosition();
                finalObj.transform.localPosition = new Vector3(skillPosX, 0f, -30f);

                BetterList<UnitManager> rangeUnitList = parentBattle.getAllMineInsideRange(skillPosX, _atkModelManager.currentSkillModel.areaRange);
                targetList = pickRandomUnit(rangeUnitList, _atkModelManager.currentSkillModel.targetingCount);
                enemySkillHittedMotion();
                isSkillBulletStart = true;

                if(skillUseEffect != null) {
                    Destroy(skillUseEffect);
                    skillUseEffect = null;
                }
            }
        }
    }

    /// <summary>
    /// Returns the list stored by the last aim or shot step; it stays null until one of them runs.
    /// </summary>
    protected override BetterList<UnitManager> getHitEnemyList() {
        return targetList;
    }

    protected override void shotSkill (int pileCount = 1, bool isSkillOn = true) {
        // Summoned copies never run the base shotSkill.
        if(commonModel.isSummonUnit) {
            return;
        }
        base.shotSkill(pileCount, isSkillOn);
    }

    protected override void SetStackAction (string path) {
        Debug.logger.Log("SetStackAction : " + name + " / " + path);
        base.SetStackAction(path);

        List<string> summonIdList = new List<string>();
        int summonCount = 2;
        for(int i=0; i<summonCount; i++) {
            summonIdList.Add(UnitId);
        }
        // Two summons that share this unit's own UnitId are called with this unit as both source
        // and owner.
        CallSummonUnit(this, this, 100f, summonIdList, true, true);
    }

    protected override void SetSummonUnitVari (UnitManager summoned) {
        // Summons are drawn at half alpha on both the skeleton and the unit.
        summoned.getMainAni().skeleton.A = 0.5f;
        summoned.Alpha = 0.5f;

        if(summoned.passiveManager.passive2 != null) {
            float levelUpCount = passiveManager.passive2.bufLevel - 1;
            float baseDuration = passiveManager.passive2.duration;
            float durationUp = passiveManager.passive2.durationUp;
            // Lifetime grows with the caster's passive2 level: duration 5, durationUp 1 and
            // bufLevel 3 give 5 + 2 * 1 = 7.
            float summonTime = baseDuration + levelUpCount * durationUp;
            summoned.SetSummonTime(summonTime);
        }
        // The summon's own passive2 is cleared whether or not it existed.
        summoned.passiveManager.passive2 = null;
    }
}
