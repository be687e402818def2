/*
 * Gives a charging unit its timings. The charge effect sits at an offset, the normal attack fires
 * one arcing arrow at the model's shot time, and the skill fires one parabola bullet.
 * isSkillBulletStart keeps the skill shot to a single frame, and only allies release the skill
 * pause after firing.
 */
using UnityEngine;

public class C0074Manager : UnitChargingManager
{
	protected override void chargingAction ()
	{
		base.chargingAction ();

		// Puts the charge effect at (-210, 225) relative to the unit.
		makeChargingEffect (-210f, 225f);
	}

	protected override void checkNormalAttackActionOnFrame ()
	{
		// Reads shotTimeAfterSkillStart from the normal-attack model, not a hit time.
		if (!isNormalAttackHitted && normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.shotTimeAfterSkillStart) {
			isNormalAttackHitted = true;
			shotBulletParabolaArrow (false, false, 1);
		}
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				isResumeSkill = true;
				resumeAfterSkillStart ();
			} else if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart) {
				shotBulletParabola (false, true, 1);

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


			// Enemies have no resume step and do not release the pause here.
			if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart) {
				shotBulletParabola (false, true, 1);

				isSkillBulletStart = true;
				isSkillStart = false;
				isResumeSkill = false;
			}
		}
	}
}
