/*
 * Charging unit whose skill fires a volley of 3D bullets, one every 0.2 seconds from the skill's
 * hit time, four per volley or three when grade is 2 or lower. chargingAction resets the bullet
 * count and sets the cap. checkSkillActionOnFrame fires at most one bullet per frame, releasing
 * the skill pause after the first bullet and ending the skill after the last.
 */
using UnityEngine;

public class C0022Manager : UnitChargingManager {

    int skillBulletCount;
    int maxBulletCount = 4;

    protected override void chargingAction() {
        base.chargingAction();

        makeChargingEffect(-270.0f, 260.0f);

        skillBulletCount = 0;

        if (commonModel.grade <= 2) {
            maxBulletCount = 3;
        }
    }

    /// <summary>
    /// Normal shots pass damageDevide into the same slot the skill volley fills with the bullet
    /// cap.
    /// </summary>
    protected override void shotBullet(bool isDeco = false, int damageDevide = 1) {
        shot3DBullet(0, isDeco, false, damageDevide);
    }

    protected override void checkSkillActionOnFrame() {
        if (!isEnemy) {
            if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
                isResumeSkill = true;
                parentBattle.changeLayerForSkill(this, false);

                resumeAfterSkillStart();
            }

            // 여러발 연속 발사
            if (isResumeSkill && skillBulletCount < maxBulletCount && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + (skillBulletCount * 0.2f)) {
                // With a cap of 4, bullets fire at hitTime, +0.2, +0.4 and +0.6 s, each passing 4
                // as the divisor.
                shot3DBullet(0, false, true, maxBulletCount);

                skillBulletCount++;

                if(skillBulletCount == 1) {
                    releaseSkillPause();
                } else if (skillBulletCount == maxBulletCount) {
                    isSkillStart = false;
                    isResumeSkill = false;
                }
            }
        } else {
            // The enemy side drops its force-cancel chance once the model's force-cancel time
            // passes.
            if(canForceCancel && skillAniEntry.Time >= _atkModelManager.currentSkillModel.forceCancelTimeAfterStart) {
                canForceCancel = false;
            }

            if (skillBulletCount < maxBulletCount && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + (skillBulletCount * 0.2f)) {
                shot3DBullet(0, false, true, maxBulletCount);

                skillBulletCount++;

                if(skillBulletCount == 1) {
                    releaseSkillPause();
                } else if (skillBulletCount == maxBulletCount) {
                    isSkillStart = false;
                }
            }
        }
    }

    void skillAction() {
        parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);

        calculateBufOrDebuf(this, _atkModelManager.currentSkillModel, currentEnemyUnit);
    }
}
