/*
 * Runs an aiming unit whose normal attack fires bullets at fixed steps after the range object's
 * appearance time. Once the powered attack has started, the burst is twelve bullets at a twelfth
 * of the damage each; otherwise it is four quarter-damage bullets. Its skill fires one parabola
 * bullet at aimPos once the shot time passes, unless the unit is dead.
 */
using UnityEngine;

public class C0057Manager : UnitAimManager {
    #region Field

    private int shotedBulletCount;

    #endregion

    #region Function

    public C0057Manager() { }

    protected override void attackEnemy() {
        // Reset before base.attackEnemy so each attack's burst starts from its first bullet.
        shotedBulletCount = 0;

        base.attackEnemy();
    }

    protected override void checkNormalAttackActionOnFrame() {
        if (isNormalAttackHitted == false) {

            // トグルON状態
            if (isPowerNormalAttackActionStarted) {
                // Bullet n (counting from 0) is due at rangeObjAppearTime + n × 0.067 s, so the
                // twelfth comes 0.737 s after the first. At most one fires per frame, so a slow
                // frame delays the rest.
                if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime + shotedBulletCount * 0.067f && shotedBulletCount < 12) {
                    shot3DBullet(damageDevide: 12, targetOffsetY: 0.0f, xOffsetRange: defaultBulletXOffsetRange, isYDelay: false);
                    shotedBulletCount++;

                    // The stack sounds play with the first bullet, and the twelfth ends the
                    // attack.
                    if (shotedBulletCount == 1) {
                        playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.STACK_SHOTSOUND);
                        playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.STACK_SHOTVOICE);
                    } else if (shotedBulletCount == 12) {
                        isNormalAttackHitted = true;
                    }

                }

                // トグルOFF
            } else {
                // Four bullets, due at +0, +0.2, +0.4 and +0.6 s.
                if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime + shotedBulletCount * 0.2f && shotedBulletCount < 4) {
                    shot3DBullet(damageDevide: 4, targetOffsetY: 0.0f, xOffsetRange: defaultBulletXOffsetRange, isYDelay: true);
                    shotedBulletCount++;

                    if (shotedBulletCount == 4) {
                        isNormalAttackHitted = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// スキル時のEFFECTをスキルBULLETにして利用
    /// </summary>
    protected override void checkSkillActionOnFrame() {
        // Player units must pass resume time before firing. The shot step then ends the skill and
        // releases the pause even if the unit is dead and no bullet spawned. The enemy branch does
        // not release the pause here.
        if (isEnemy == false) {
            // 通常移動からスキル突撃移動へボール投げ
            if (isResumeSkill == false
            && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
                isResumeSkill = true;
                parentBattle.changeLayerForSkill(this, false);

                resumeAfterSkillStart();
            }

            // ボール発射
            if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                if (currentState != UNIT_STATE.DEAD) {
                    GameObject bullet = CommonPool.AddChild(myTransform.parent.gameObject, getSkillBulletObjPath());
                    BulletParabolaPosTargetManager bulletMan = bullet.GetComponent<BulletParabolaPosTargetManager>();
                    // The bullet is given aniObj's X scale and the unit's common model, and it
                    // targets the aimPos position rather than a unit.
                    bulletMan.init(this, aniObj.transform.localScale.x, getCommonModel(), aimPos, isDeco: false, isSkill: true);
                }

                isSkillStart = false;
                isResumeSkill = false;
                releaseSkillPause();
            }
        } else {
            // 通常キャンセル可能
            if(canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                canForceCancel = false;
            }

            // ボール発射
            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                if (currentState != UNIT_STATE.DEAD) {
                    GameObject bullet = CommonPool.AddChild(myTransform.parent.gameObject, getSkillBulletObjPath());
                    BulletParabolaPosTargetManager bulletMan = bullet.GetComponent<BulletParabolaPosTargetManager>();
                    bulletMan.init(this, aniObj.transform.localScale.x, getCommonModel(), aimPos, isDeco: false, isSkill: true);
                }

                isSkillStart = false;
            }
        }
    }

    #endregion
}
