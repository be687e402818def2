/*
 * Unit with a toggle skill: while the toggle is on, each normal attack lands 0.2 seconds later in
 * its animation and, if it connects, deals doubled damage, calls vampMotion with half of that,
 * spends mana and spawns a vamp effect. toggleOn and toggleOff move the hit time and add or return
 * a looping keep effect. checkSkillActionOnFrame-style timing lives in
 * checkNormalAttackActionOnFrame, which fires the hit once per swing at that time. attackEnemy
 * turns the toggle off instead of attacking when mana falls below the skill's cost, and getAniName
 * swaps the plain attack animation for its toggle variant.
 */
using UnityEngine;

public class C0019Manager : UnitToggleManager {

    /// <summary>
    /// Animation time at which the normal attack lands, taken from the attack model at setup and
    /// moved by toggleOn and toggleOff; a 0.5 s base hit becomes 0.7 s while toggled on.
    /// </summary>
    float currentHitTimeAfterAttackStart;

    GameObject toggleKeepEffectObj;

    public override void setUnitInfo(AbstractBattleManager battle, UnitCommonModel model, UnitBaseStatModel statModel, AttackModelManager atkManager, PassiveBufModel pasModel, bool isEnemy = false, bool isTransform = false) {
        // The transform flag is passed to the base as false whatever the caller gives.
        base.setUnitInfo(battle, model, statModel, atkManager, pasModel, isEnemy, false);

        currentHitTimeAfterAttackStart = _atkModelManager.normalAttackModel.hitTimeAfterAttackStart;

        isSkillTypeToggleUseManaPerAtt = true;
    }

    protected override void checkNormalAttackActionOnFrame() {
        // isNormalAttackHitted limits this to one hit per swing, and the threshold is the
        // toggle-adjusted time rather than the model's raw hit time.
        if (!isNormalAttackHitted && normalAttackAniEntry.Time >= currentHitTimeAfterAttackStart) {
            isNormalAttackHitted = true;
            isCheckApproachUnit = false;

            hitEnemyAction(currentEnemyUnit);
        }
    }

    protected override void toggleOn() {
        if(toggleButtonManager != null) {
            toggleButtonManager.setButtonEffect(true);
        }

        currentHitTimeAfterAttackStart = _atkModelManager.normalAttackModel.hitTimeAfterAttackStart + 0.2f;

        // The null check keeps a repeated toggleOn from spawning a second keep effect.
        if(toggleKeepEffectObj == null) {
            toggleKeepEffectObj = CommonPool.AddChild(aniContainerObj, UnitFactory.get3DEffectPrefabPath(UnitId, UnitManager.EFFECT3D_TYPE.KEEP));
            toggleKeepEffectObj.transform.localPosition = new Vector3(0, 0, 1);
        }
    }

    protected override void toggleOff() {
        if (toggleButtonManager != null) {
            toggleButtonManager.setButtonEffect(false);
        }

        currentHitTimeAfterAttackStart = _atkModelManager.normalAttackModel.hitTimeAfterAttackStart;

        if(toggleKeepEffectObj != null) {
            CommonPool.returnToPool(toggleKeepEffectObj);
            // Cleared so the next toggleOn creates a fresh effect rather than touching the pooled
            // one.
            toggleKeepEffectObj = null;
        }
    }

    protected override void attackEnemy() {
        // 마나가 없으면 강제로 스킬 해제
        if(isToggleOn && commonModel.currentMana < _atkModelManager.skillAttackModel1.needMana) {
            if (toggleButtonManager != null) {
                toggleButtonManager.cancelSkill();
            }else {
                changeToggleState(false, false);
            }
        } else {
            base.attackEnemy();
        }
    }

    protected override void hitEnemyAction(UnitManager enemy) {
        if (!(currentState == UNIT_STATE.DEAD || currentState == UNIT_STATE.SKILL_ATTACKING)) {
            if (enemy != null && enemy.CurrentState != UNIT_STATE.DEAD) {
                _passiveManager.passiveOnNormalAttack(enemy);

                // Result codes used below: 2 is a critical hit, other positive values a hit, -2 a
                // perfect guard, -1 immune, anything else an evade.
                int isCriticalAndHit = UnitFactory.isHitAndCritical(this, this._atkModelManager.currentSkillModel, enemy);

                passiveManager.passiveCountDownCri();

                if (isCriticalAndHit > 0) {
                    enemy.passiveManager.passiveOnHitted(this);

                    bool isCritical = (isCriticalAndHit == 2);

                    if (isCritical) {
                        passiveManager.passiveOnAttackCri();
                    }

                    int realDamageInt = UnitFactory.calculateDamage(this, this._atkModelManager.currentSkillModel, enemy, isCritical);

                    // toggle on이면 2번 타격
                    if(isToggleOn) {
                        // Doubling happens before vamp and hittedMotion, so both see it: a 150
                        // roll becomes 300, vampMotion gets 150 and doVamp and hittedMotion get
                        // 300.
                        realDamageInt *= 2;

                        vampMotion(Mathf.CeilToInt(realDamageInt * 0.5f));

                        // Mana is charged per toggled hit, and only when the hit connects.
                        int needMana = getNeedMana();

                        addMana(-needMana);

                        GameObject vamp3DObj = CommonPool.AddChild(aniObj, UnitFactory.get3DEffectPrefabPath(UnitId, UnitManager.EFFECT3D_TYPE.VAMP));
                        vamp3DObj.transform.localPosition = new Vector3(0, 120, -0.1f);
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
                // A dead target only resets the normal-attack waiting time; no damage or passives
                // run.
                initializeNormalAttackWaitingDelta();
            }
        }
    }

    protected override string getAniName(string ani, AttackModel tmpCurrentModel = null, Spine.SkeletonData aniData = null) {
        if(isToggleOn && ani.Equals("att")) {
            // With variation animations enabled the unit's variation number is appended, as in
            // att1_2; any name other than att passes through unchanged.
            return atkModelManager.normalAttackModel.isVariationAnim[0] ? ("att1_" + baseStatModel.variationAniNum) : "att1";
        }
        return ani;
    }
}
