/*
 * Applies one unit's buff or debuff skill at the shot time, from skillAttackModel1, on
 * currentEnemyUnit. This side's units first pass the resume time.
 */
using UnityEngine;

public class C0112Manager : UnitManager
{
	protected override void checkSkillActionOnFrame ()
	{
		if (!this.isEnemy) {
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				this.isResumeSkill = true;
				this.resumeAfterSkillStart ();
			}
			
			if (this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
				// The flags are cleared before the buff is applied, so it is applied only once per
				// cast.
				this.isSkillStart = false;
				this.isResumeSkill = false;
				this.calculateBufOrDebuf (this, this._atkModelManager.skillAttackModel1, this.currentEnemyUnit);
				this.releaseSkillPause ();
			}
		} else {
			if (this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				this.canForceCancel = false;
			}
			
			if (this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart &&
			    !isSkillBulletStart) {

				this.isSkillStart = false;
				this.calculateBufOrDebuf (this, this._atkModelManager.skillAttackModel1, this.currentEnemyUnit);
			}
		}
	}
}
