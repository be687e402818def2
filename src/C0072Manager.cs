/*
 * Gives a unit a self-buff skill with no enemy hit. When the hit time is reached, skillAction
 * shakes the camera and applies the skill's buff or debuff to the unit itself. Allies first wait
 * for the resume step, and they also release the skill pause; enemies apply the buff as soon as
 * the time is reached.
 */
using UnityEngine;
using Spine;
using JsonFx.Json;

public class C0072Manager : UnitManager
{
	protected override void checkSkillActionOnFrame ()
	{
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				isResumeSkill = true;
				resumeAfterSkillStart ();
			}

			// Clearing isResumeSkill and isSkillStart here keeps later frames from reapplying the
			// buff.
			if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
				skillAction ();

				releaseSkillPause ();

				isResumeSkill = false;
				isSkillStart = false;
			}
		} else {
			//cancel 쿨타임 체크
			if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}

			// Enemies have no resume step, so the buff applies as soon as the hit time is reached.
			if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
				skillAction ();

				isResumeSkill = false;
				isSkillStart = false;
			}
		}
	}

	private void skillAction ()
	{
		parentBattle.shakeCamera (_atkModelManager.currentSkillModel.cameraShakeType);
		//자신에게 건다
		calculateBufOrDebuf (this, _atkModelManager.currentSkillModel, this);
	}
}
