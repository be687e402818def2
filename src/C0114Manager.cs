/*
 * Drives one charging unit. It adds a charging effect, fires a parabola arrow on normal attacks,
 * and fires a parabola skill bullet at the shot time.
 */
using UnityEngine;

public class C0114Manager : UnitChargingManager
{
	protected override void chargingAction ()
	{
		base.chargingAction ();
		makeChargingEffect (-210, 225);
	}

	protected override void checkNormalAttackActionOnFrame ()
	{
		// Uses the normal attack model's shot time as the release moment; the flag keeps it to one
		// arrow per attack.
		if (!this.isNormalAttackHitted  && this.normalAttackAniEntry.Time >= this._atkModelManager.normalAttackModel.shotTimeAfterSkillStart) {
			this.isNormalAttackHitted = true;
			this.shotBulletParabolaArrow (false, false, 1);
		}
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!this.isEnemy) {
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				this.isResumeSkill = true;
				this.resumeAfterSkillStart ();
			} else if (this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
				this.shotBulletParabola (false, true);
				this.releaseSkillPause ();

				this.isSkillStart = false;
				this.isResumeSkill = false;
			}
		} else {
			if (this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				this.canForceCancel = false;
			}
			
			if (this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
				this.shotBulletParabola (false, true);
				this.isSkillStart = false;
			}
		}
	}
}
