/*
 * Runs one unit's skill. Per-frame checks on the skill animation time resume the skill, zoom the
 * camera out and, at hit time, run a custom hit routine. That routine rolls each target, up to the
 * skill's targeting count, and applies damage. It removes 15% of each hit target's max mana and
 * sends a tweened manaball from that target to this unit. Each arriving manaball shows a drain
 * effect and heals this unit by 15% of its max HP.
 */
using UnityEngine;

/// <summary>
/// C0049電撃姫
/// </summary>
[Beebyte.Obfuscator.Skip]
public class C0049Manager : UnitManager {

    #region Function

    public C0049Manager() { }

    protected override void checkSkillActionOnFrame() {
        if (isEnemy == false) {
            // Player steps run in order each frame. The hit step needs isResumeSkill, so it can
            // only follow the resume step, and clearing that flag stops a second hit.
            if (isResumeSkill == false
            && skillAniEntry.Time >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
                isResumeSkill = true;
                parentBattle.changeLayerForSkill(this, false);
                resumeAfterSkillStart();
            }

            // 全体畳み中
            if (isPerfectCancelZoomOuted == false
            && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f) {
                // Fires 0.3 s before skillAttackModel1's hit time, e.g. at 0.9 s for a hit at 1.2
                // s; the flag limits it to once.
                parentBattle.showSkillDarkLayer(false);
                parentBattle.perfectCancelZoomOut();
                isPerfectCancelZoomOuted = true;
            }

            // スキル爆発直前
            if (isResumeSkill
            && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
                    enemySkillHittedMotion(false, 1, false);
                    isResumeSkill = false;
                isSkillStart = false;
            }
        } else {
            // 通常キャンセル可能
            if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                // Enemy units skip the resume and zoom steps. This window check and the hit check
                // below are independent, so both can pass in the same frame.
                canForceCancel = false;
            }
            // スキル爆発
            if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
                enemySkillHittedMotion(false, 1, false);
                isSkillStart = false;
            }
        }
    }

    /// <summary>
    /// Nothing lands while this unit is dead or while the perfect-cancel effect is showing. In that
    /// case, as when no target is hit, the fallback at the end still releases the skill pause.
    /// </summary>
    protected override void enemySkillHittedMotion(bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false) {
        bool isAttackAble = true;
        if (isAttackAble == true && isAirboneCheck == true) isAttackAble = isAirboneNow();

        bool isManaStealSuccess = false;
        if (currentState != UNIT_STATE.DEAD && isAttackAble == true && isShowPerfectCancelEffect == false) {
            // 炸裂音
            playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.BOOMSOUND);
            // 爆発ビリビリくお
            parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);

            BetterList<UnitManager> enemyUnitList = getHitEnemyList();

            if (enemyUnitList != null) {
                UnitManager enemyUnit = null;

                // Targets are taken in list order up to targetingCount, and null or dead entries
                // still use up a slot: a count of 3 over [dead, A, B, C] hits only A and B.
                for (int i = 0; i < enemyUnitList.size && i < _atkModelManager.currentSkillModel.targetingCount; i++) {
                    enemyUnit = enemyUnitList[i];

                    if (enemyUnit != null && enemyUnit.CurrentState != UNIT_STATE.DEAD) {

                            // 2 means critical and any other positive value a plain hit; -2 is a
                            // perfect guard, -1 immunity, and anything else an evade.
                            int ret = UnitFactory.isHitAndCritical(this, _atkModelManager.currentSkillModel, enemyUnit);
                            if (ret > 0) {
                                enemyUnit.passiveManager.passiveOnHitted(this);
                                enemyUnit.passiveManager.passiveOnImSkillHitted();

                                bool isCritical = (ret == 2);

                                if (isCritical == true) {
                                    _passiveManager.passiveOnAttackCri();
                                }

                                int resultDamage = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, enemyUnit, isCritical, UnitFactory.ATTACK_TYPE.NONE);

                                // ぶち抜いた
                                int manaStealAmout = Mathf.CeilToInt(enemyUnit.getMaxMana() * 0.15f);
                                // 15% of the target's max mana, rounded up and capped at its
                                // current mana: a max of 1000 gives 150, but a target holding 90
                                // loses only 90.
                                if (manaStealAmout > enemyUnit.commonModel.currentMana) manaStealAmout = enemyUnit.commonModel.currentMana;
                                enemyUnit.manaMotion(-manaStealAmout);

                                doVamp(this, enemyUnit, _atkModelManager.currentSkillModel, resultDamage);
                                doSkillOptionOnHitted(this, _atkModelManager.currentSkillModel, resultDamage);

                                enemyUnit.hittedMotion(this, _atkModelManager.currentSkillModel, resultDamage, isCritical, true, true, forceVectorX, forceVectorY, 1f);

                                passiveManager.passiveOnAllAttack(enemyUnit);
                                if (isSpecial == true) {
                                    passiveManager.passiveOnSpecialTimingAttack(enemyUnit);
                                }

                                // The pause is released once per hit target; isManaStealSuccess
                                // only decides whether the fallback below must release it.
                                releaseSkillPause();

                                isManaStealSuccess = true;

                                Vector3 pos = myTransform.position;
                                // The ball rises 400 units over 0.3 s, then after a 0.3 s delay
                                // moves in 0.5 s to 120 units above this unit's hit-time position.
                                // On completion iTween calls arriveManaballCallback on this
                                // gameObject with the ball.
                                GameObject manaball = CommonPool.AddChild(aniObj, "prefabs/battle/effect3D/" + baseStatModel.prefabs + "ManaballPrefab");
                                manaball.transform.position = enemyUnit.transform.position;
                                iTween.MoveTo(manaball, iTween.Hash("y", enemyUnit.transform.position.y + 400f, "time", 0.3f, "easetype", iTween.EaseType.easeOutSine, "islocal", true));
                                iTween.MoveTo(manaball, iTween.Hash("x", pos.x, "y", pos.y + 120f , "delay", 0.3f, "time", 0.5f, "easetype", iTween.EaseType.easeOutSine, "islocal", true, "oncomplete", "arriveManaballCallback", "oncompletetarget", gameObject, "oncompleteparams", manaball));
                            } else if (ret == -2) { // 受け流し
                                enemyUnit.perfectGuardMotion();
                            } else if (ret == -1) { // 被弾無効
                                enemyUnit.immuneMotion();
                            } else { // 回避
                                enemyUnit.evadeMotion(true);
                            }
                    }
                } // end of for()
            }
        }

        if (!isManaStealSuccess) releaseSkillPause();
    }

    /// <summary>
    /// The position is read before the ball returns to the pool. The heal is 15% of max HP rounded
    /// up, e.g. 1001 max HP heals 151.
    /// </summary>
    private void arriveManaballCallback(GameObject manaball) {
        Vector3 pos = manaball.transform.position;
        CommonPool.returnToPool(manaball);
        manaball = null;

        GameObject hitAni = CommonPool.AddChild(aniObj, UnitFactory.get3DEffectPrefabPath(UnitId, EFFECT3D_TYPE.DRAIN_MANA));
        hitAni.transform.position = new Vector3(pos.x , pos.y , -0.1f);

        int healAmt = Mathf.CeilToInt(commonModel.calculatedUnitMaxHp * 0.15f);
        dotHealMotion(healAmt);
    }

    #endregion
}
