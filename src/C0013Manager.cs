/*
 * Drives a unit whose skill applies a buff or debuff instead of a projectile; its normal attack
 * fires a 3D bullet at the configured appear time. Starting the skill animation adds a skill-use
 * particle effect under the animation container. On the player side, a change to the skill
 * animation's timescale is copied to each of that effect's particle systems. At
 * hitTimeAfterAttackStart the skill shakes the camera and applies calculateBufOrDebuf against the
 * current enemy.
 */
using UnityEngine;

public class C0013Manager : UnitManager {

    private GameObject skillUseEffectObj = null;

    protected override void startSkillAni() {
        base.startSkillAni();

        // The effect is kept in a field so changeSkillAniTimescale can reach its particles later.
        skillUseEffectObj = CommonPool.AddChild(aniContainerObj, UnitFactory.getSkillUseEffectPrefabPath(_baseStatModel.prefabs));
    }

    protected override void changeSkillAniTimescale(float timescale) {
        base.changeSkillAniTimescale(timescale);

        if (skillUseEffectObj != null && isEnemy == false) {
            ParticleSystem[] particleList = skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();
            
            for( int i=0; i<particleList.Length; ++i )
            {
            ParticleSystem ps = particleList[i];
                // Keeps the particles in step with the skill animation; a timescale of 0.5 plays
                // them at half speed.
                ps.playbackSpeed = timescale;
            }
        }
    }

    protected override void checkNormalAttackActionOnFrame() {
        if (isNormalAttackHitted == false) {
            if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime) {
                isNormalAttackHitted = true;

                shot3DBullet();
            }
        }
    }

    protected override void checkSkillActionOnFrame() {
        // The time is read once so both branches compare the same value this frame.
        float deltaTime = skillAniEntry.Time;

        if (isEnemy == false) {
            if (isResumeSkill == false) {
                if (deltaTime >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
                    isResumeSkill = true;
                    resumeAfterSkillStart();
                }
            }

            if (isResumeSkill == true) {
                if (deltaTime >= atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
                    isSkillStart = false;
                    // Flags are cleared before skillAction so the hit does not repeat next frame.
                    isResumeSkill = false;
                    skillAction();
                    releaseSkillPause();
                }
            }
        }
        else {
            if (deltaTime >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
                isSkillStart = false;
                skillAction();
            }
        }
    }

    private void skillAction() {

        parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);

        calculateBufOrDebuf(this, _atkModelManager.currentSkillModel, currentEnemyUnit);
    }
}
