/*
 * Sets attack timings for a unit whose power normal attack becomes an area hit, while its skill
 * hits enemies directly with no projectile. The normal attack fires at the common model's
 * range-object time.
 */
using UnityEngine;

public class C0084Manager : UnitManager
{
	protected override void checkNormalAttackActionOnFrame ()
	{
		// Uses rangeObjAppearTime from the common model instead of an attack-model time.
		if (!isNormalAttackHitted && normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime) {
			isNormalAttackHitted = true;

			//파워용 스택쌓는 스킬..
			if (isPowerNormalAttackActionStarted) {
				// Sets an area width of 840 just before the area hit, so the stacked attack always
				// uses that size.
				nextStackHitArea = 840f;
				enemyNormalAreaHittedMotion ();
			} else {
				shotBullet (false, 1);
			}
		}
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!isEnemy) {
			if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				isResumeSkill = true;
				resumeAfterSkillStart ();
			}

			// Calls enemySkillHittedMotion directly; no bullet object is spawned.
			if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
				enemySkillHittedMotion (false, 1, false);

				releaseSkillPause ();
				isSkillStart = false;
			}
		} else {
			//cancel 쿨타임 체크
			if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				canForceCancel = false;
			}

			// The enemy branch checks isSkillBulletStart but never sets it, so only isSkillStart
			// changes after the hit.
			if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart) {
				enemySkillHittedMotion (false, 1, false);

				isSkillStart = false;
			}
		}
	}
}
