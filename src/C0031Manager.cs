/*
 * Makes a charging unit whose skill fires a single 3D bullet when the skill animation reaches its
 * shot time; charged normal shots use the same call but keep the caller's isDeco and damageDevide.
 */
using UnityEngine;

public class C0031Manager : UnitChargingManager {
    private GameObject lightingPrefab;

    public C0031Manager (){}

    protected override void chargingAction() {
        base.chargingAction();
        makeChargingEffect(-210f, 340f);
    }

    protected override void startSkillAni () {
        base.startSkillAni();
	}

    protected override void shotBullet (bool isDeco = false, int damageDevide=1) {
        shot3DBullet(0f, isDeco, false, damageDevide, 0f, 0f, true);
    }

	protected override void checkSkillActionOnFrame () {
        float aniTime = skillAniEntry.Time;

        if(!isEnemy) {
            if (!isResumeSkill && aniTime >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
                isResumeSkill = true;
                parentBattle.changeLayerForSkill(this, false);
                resumeAfterSkillStart();
            }
            
            // The player side fires only after the resume step has switched the layer back, and
            // releases the skill pause as it fires.
            if (isResumeSkill && aniTime >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart) {
                releaseSkillPause();
                shot3DBullet(0f, false, true, 1, 0f, 0f, true);
                isSkillStart = false;
                isResumeSkill = false;
            }
        } else {
            // Enemy casts can no longer be force-cancelled once that time has passed.
            if(canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                canForceCancel = false;
            }
            
            // The enemy side has no resume step, but it too releases the pause and clears both
            // flags when it fires.
            if (aniTime >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart) {
                releaseSkillPause();
                shot3DBullet(0f, false, true, 1, 0f, 0f, true);
                isSkillStart = false;
                isResumeSkill = false;
            }
        }
	}


}
