/*
 * Applies one unit's buff or debuff skill at the hit time, with this side's units first passing
 * the resume time. It also picks skill animation names, adding a variation suffix to skill2
 * animations.
 */
using UnityEngine;

public class C0120Manager : UnitManager
{
	protected override void checkSkillActionOnFrame ()
	{
		if (!this.isEnemy) {
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
				this.isResumeSkill = true;
				this.parentBattle.changeLayerForSkill (this, false);
				this.resumeAfterSkillStart ();
			}
			
			if (this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
				this.isSkillStart = false;
				this.isResumeSkill = false;
				this.skillAction ();
				this.releaseSkillPause ();
			}
		} else {
			if (this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
				this.isSkillStart = false;
				this.skillAction ();
			}
		}
	}

	private void skillAction ()
	{
		// Uses skillAttackModel1 for the buff, while the timing checks read currentSkillModel.
		this.calculateBufOrDebuf (this, this._atkModelManager.skillAttackModel1, this.currentEnemyUnit);
	}

	protected override string getAniName (string ani, AttackModel tmpCurrentModel = null, Spine.SkeletonData aniData = null)
	{
		// If no model is passed in, the current skill model is used.
		if (tmpCurrentModel == null) {
			tmpCurrentModel = this.atkModelManager.currentSkillModel;
		}

		if (ani.StartsWith ("skill2")) {
			// Example: "skill2" with variationAniNum 3 becomes "skill2_3".
			ani = ani + "_" + this.baseStatModel.variationAniNum;
		}

		// The base call always gets a null aniData, whatever the caller passed in.
		return base.getAniName (ani, tmpCurrentModel, null);
	}
}
