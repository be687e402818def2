/*
 * Drives an aiming unit whose skill throws one parabolic bullet at aimPos once the skill animation
 * reaches hitTimeAfterAttackStart. Both sides spawn the bullet under this unit's parent, using the
 * prefab from the base stat model. They initialise it with the stored aim position and play the
 * skill's shot sound and voice. The player side first resumes from the pause and changes the layer
 * for the skill. After shooting, it ends the skill and releases the pause. The enemy side ends the
 * skill after shooting and closes the force-cancel window when its time passes.
 */
using UnityEngine;

public class C0018Manager : UnitAimManager {

    protected override void startSkillAni() {
        base.startSkillAni();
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
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
                    // The prefab key always comes from the base stat model, not the unit id.
                    GameObject skill_bullet_obj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(_baseStatModel.prefabs));
                    
                    BulletParabolaPosTargetManager script = skill_bullet_obj.GetComponent<BulletParabolaPosTargetManager>();

                    // The bullet gets aimPos as its landing target and aniObj's horizontal scale.
                    script.init(this, aniObj.transform.localScale.x, getCommonModel(), aimPos, false, true, 1, 0f);

                    playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTSOUND);
                    playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTVOICE);

                    // Clearing isSkillStart and isResumeSkill marks the skill finished right after
                    // the shot and before the pause is released.
                    isSkillStart = false;
                    
                    isResumeSkill = false;

                    releaseSkillPause();
                }
            }
        }
        else {
            if (canForceCancel == true) {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart ) {
                    canForceCancel = false;
                }
            }
            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart ) {
                GameObject skill_bullet_obj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(_baseStatModel.prefabs));

                BulletParabolaPosTargetManager script = skill_bullet_obj.GetComponent<BulletParabolaPosTargetManager>();
                script.init(this, aniObj.transform.localScale.x, getCommonModel(), aimPos, false, true, 1, 0f);

                playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTSOUND);
                playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTVOICE);

                // The enemy side clears only isSkillStart, since it never sets isResumeSkill.
                isSkillStart = false;
            }
        }
    }
}
