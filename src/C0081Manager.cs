/*
 * Adjusts a charging unit so that every normal shot is an arcing arrow, while the skill fires one
 * parabola bullet at its shot time. This skill override sets only isSkillBulletStart. It leaves
 * isSkillStart and isResumeSkill untouched, and both sides release the skill pause after firing.
 */
using UnityEngine;

public class C0081Manager : UnitChargingManager
{
	protected override void chargingAction ()
	{
		base.chargingAction ();

		// The charge effect is offset to (-180, 155) from the unit.
		makeChargingEffect (-180f, 155f);
	}

	protected override void shotBullet (bool isDeco = false, int damageDevide = 1)
	{
		// Ignores isDeco and damageDevide and always fires one arrow with fixed arguments.
		shotBulletParabolaArrow (false, false, 1);
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				isResumeSkill = true;
				resumeAfterSkillStart ();
			}

			// isSkillBulletStart alone keeps later frames from firing a second parabola bullet.
			if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart) {
				shotBulletParabola (false, true, 1, 0f);

				releaseSkillPause ();
				isSkillBulletStart = true;
			}
		} else {
			//cancel 쿨타임 체크
			if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}

			// Enemies also release the pause here, unlike most units.
			if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart) {
				shotBulletParabola (false, true, 1, 0f);

				releaseSkillPause ();
				isSkillBulletStart = true;
			}
		}
	}
}
