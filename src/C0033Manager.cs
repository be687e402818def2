/*
 * Makes a unit whose normal attack fires a 3D bullet at the range object's appear time, and whose
 * skill applies buffs or debuffs with a camera shake and a pooled use effect. skillAction does the
 * skill work. The player side runs it after the resume step, at shot time plus hit time, and the
 * enemy side runs it at hit time alone. On the player side the use effect's particles follow the
 * skill timescale.
 */
using UnityEngine;

public class C0033Manager : UnitManager {
    private GameObject skillUseEffectObj;

    public C0033Manager (){}

    protected override void checkNormalAttackActionOnFrame() {
        if(!isNormalAttackHitted && normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime) {
            // The flag keeps the bullet from firing again while it stays set during the attack.
            isNormalAttackHitted = true;
            shot3DBullet();
        }
	}

    protected override void checkSkillActionOnFrame () {
        if(!isEnemy) {
            if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
                isResumeSkill = true;
                parentBattle.changeLayerForSkill(this, false);
                resumeAfterSkillStart();
            }

            if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart + _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
                // Flags are cleared before skillAction runs, and the pause is released after it.
                isSkillStart = false;
                isResumeSkill = false;
                skillAction();
                releaseSkillPause();
            }
        } else {
            if(skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
                isSkillStart = false;
                skillAction();
            }
        }
	}

    private void skillAction() {
        parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);
        // Buffs or debuffs are worked out against currentEnemyUnit with the current skill model.
        calculateBufOrDebuf(this, _atkModelManager.currentSkillModel, currentEnemyUnit);
        skillUseEffectObj = CommonPool.AddChild(aniObj, UnitFactory.getSkillUseEffectPrefabPath(baseStatModel.prefabs));
    }

    protected override void changeSkillAniTimescale (float timescale) {
        base.changeSkillAniTimescale(timescale);
        if(skillUseEffectObj != null) {
            if(!isEnemy) {
                ParticleSystem[] skillUseEffect = skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();
                foreach(ParticleSystem effect in skillUseEffect) {
                    effect.playbackSpeed = timescale;
                }
            }
        }
    }
}
