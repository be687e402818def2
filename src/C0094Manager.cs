/*
 * Plays one charging unit's skill: it adds a charging effect, then fires the skill bullet at the
 * shot time. This side's units must first pass the resume time; enemies fire at the shot time
 * directly.
 */
using UnityEngine;

public class C0094Manager : UnitChargingManager
{
	protected override void chargingAction ()
	{
		base.chargingAction ();
		// The effect is offset -280 in x and 300 in y.
		makeChargingEffect (-280, 300);
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!this.isEnemy) {
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				this.isResumeSkill = true;
				this.resumeAfterSkillStart ();
			}

			// This is a plain if, not an else-if, so resume and shot can both run on the same
			// frame when shotTime is not later than resumeTime.
			if (this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
				this.shotSkillBullet ();
				this.releaseSkillPause ();

				this.isSkillStart = false;
				this.isResumeSkill = false;
			}
		} else {
			if (this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				this.canForceCancel = false;
			}

			if (this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
				this.shotSkillBullet ();
				this.isSkillStart = false;
			}
		}
	}
}
