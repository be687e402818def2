/*
 * Controls a charging unit whose normal and skill attacks both fire 3D bullets. Normal shots go
 * through the shotBullet override, and the skill fires one skill bullet at
 * shotTimeAfterSkillStart. The player side first resumes from the pause and changes the layer for
 * the skill. It then shoots, ends the skill and releases the pause. The enemy side shoots without
 * a pause and also closes the force-cancel window.
 */
using UnityEngine;

public class C0017Manager : UnitChargingManager {

    protected override void chargingAction() {
        base.chargingAction();

        makeChargingEffect(-190f, 310f);
    }

    protected override void shotBullet(bool isDeco = false , int damageDevide = 1) {
        // Routes every normal shot to a 3D bullet with no delay and a zero force vector, passing
        // the deco flag and damage divisor through.
        shot3DBullet(0f, isDeco, false, damageDevide, 0f, 0f);
    }


    protected override void checkSkillActionOnFrame() {
        if (isEnemy == false) {
            if (isResumeSkill == false) {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
                    isResumeSkill = true;

                    parentBattle.changeLayerForSkill(this, false);

                    resumeAfterSkillStart();
                }
            }

            if (isResumeSkill == true) {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                    if (isSkillBulletStart == false) {

                        shot3DBullet(0f, false, true);
                                                
                        // Ending the skill in the same frame as the shot clears the flags this
                        // branch tests.
                        isSkillStart = false;
                        isResumeSkill = false;

                        releaseSkillPause();
                    }
                }
            }
        }
        else {
            if (canForceCancel == true) {
                // The enemy side reads timings from currentSkillModel, while the player side reads
                // skillAttackModel1.
                if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.forceCancelTimeAfterStart) {
                    canForceCancel = false;
                }
            }
            if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart) {
                if (isSkillBulletStart == false) {
                    shot3DBullet(0f, false, true);
                    isSkillStart = false;
                }
            }
        }
    }

}
