/*
 * Sets timings for a charging unit that fires projectiles. The normal attack shoots one 3D bullet
 * at the model's hit time. The skill fires one particle bullet at the shot time, after the resume
 * step for allies, and isSkillBulletStart keeps that shot to a single frame.
 */
using UnityEngine;

public class C0079Manager : UnitChargingManager
{
	protected override void chargingAction ()
	{
		base.chargingAction ();

		// The charge effect is offset to (-90, 105) from the unit.
		makeChargingEffect (-90f, 105f);
	}

	protected override void checkNormalAttackActionOnFrame ()
	{
		// isNormalAttackHitted limits the bullet to one per normal attack.
		if (!isNormalAttackHitted && normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.hitTimeAfterAttackStart) {
			isNormalAttackHitted = true;
			shot3DBullet (0f, false, false, 1, 0f, 0f, true);
		}
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				isResumeSkill = true;
				resumeAfterSkillStart ();
			}

			// This is a separate check, so it can fire on the same frame as the resume when the
			// shot time comes first.
			if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart) {
				shotParticleBullet (false);

				releaseSkillPause ();
				isSkillBulletStart = true;
				isSkillStart = false;
				isResumeSkill = false;
			}
		} else {
			//cancel 쿨타임 체크
			if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}

			// Enemies skip the resume step and do not release the skill pause.
			if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart) {
				shotParticleBullet (false);

				isSkillBulletStart = true;
				isSkillStart = false;
				isResumeSkill = false;
			}
		}
	}
}
