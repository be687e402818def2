/*
 * Handles one unit's invincibility hit effect and its buff skill. When the invincible unit is
 * struck by an attack that is not magic, a hit effect plays. At the hit time, the skill shakes the
 * camera and applies buffs or debuffs through skillAction.
 */
using UnityEngine;

public class C0102Manager : UnitManager
{
	protected override void showInvincibleBufEffect (UnitManager attacker)
	{
		base.showInvincibleBufEffect (attacker);
		// The effect is shown only when the attacker's current skill model is not a magic attack.
		if(!attacker.atkModelManager.currentSkillModel.isMagicAttack){
			GameObject bulletObj = CommonPool.AddChild (aniContainerObj, "prefabs/battle/hiteffect/C0102skillhittedeffectPrefab");
			bulletObj.transform.localPosition = new Vector3(0, 0, 0);
			SkeletonAnimation ani = bulletObj.GetComponentInChildren<SkeletonAnimation>();
			ani.state.SetAnimation(0, "Sbullet", false);
		}
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!this.isEnemy) {
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
				this.isResumeSkill = true;
				// Gives up the unit's skill layer when it resumes, before the buff is applied.
				this.parentBattle.changeLayerForSkill (this, false);
				this.resumeAfterSkillStart ();
			}

			// The flags are cleared before skillAction runs, so the skill does not fire a second
			// time on later frames.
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
		this.parentBattle.shakeCamera (this._atkModelManager.currentSkillModel.cameraShakeType);
		this.calculateBufOrDebuf (this, this._atkModelManager.currentSkillModel, this.currentEnemyUnit);
	}
}
