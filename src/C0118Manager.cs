/*
 * Runs one aimed unit's area skill. At the shot time, it drops a skill bullet at the aim position
 * and randomly picks up to targetingCount units within areaRange around that x. Those picks are
 * kept in targetList, and getHitEnemyList returns them. isSkillBulletStart keeps it to one bullet
 * per cast.
 */
using UnityEngine;

public class C0118Manager : UnitAimManager
{
	private BetterList<UnitManager> targetList;
	
	protected override void checkSkillActionOnFrame ()
	{
		if (!this.isEnemy) {
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				this.isResumeSkill = true;
				this.parentBattle.changeLayerForSkill (this, false);
				this.resumeAfterSkillStart ();
			}

			if (this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart &&
				!isSkillBulletStart) {
				
				this.releaseSkillPause ();
				GameObject bulletObj = CommonPool.AddChild (myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath (this._commonModel.unitId, 1));
				// The bullet is placed 35 left of and 60 above the aim position.
				bulletObj.transform.localPosition = new Vector3 (this.aimPos.x - 35f, this.aimPos.y + 60, 0);
				
				BetterList<UnitManager> targetBetterList = this.parentBattle.getAllEnemyInsideRange (this.aimPos.x, this._atkModelManager.currentSkillModel.areaRange);
				
				// The random pick is stored so the later hit uses the same units the bullet was
				// aimed at.
				targetList = this.pickRandomUnit (targetBetterList, this._atkModelManager.currentSkillModel.targetingCount);
				
				SkeletonAnimation ani = bulletObj.GetComponent<SkeletonAnimation> ();
				// The animation entry is kept in skillBulletAniEntry for the shared skill code.
				skillBulletAniEntry = ani.state.SetAnimation (0, "Sbullet", false);
				
				this.isSkillBulletStart = true;
			}
		} else {
			if (this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				this.canForceCancel = false;
			}
			
			if (this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart &&
			    !isSkillBulletStart) {
				
				// Enemy bullets go under the battle's skill effect parent and are turned 180°
				// about y to face the other way.
				GameObject bulletObj = CommonPool.AddChild (this.parentBattle.getSkillEffectParent ().gameObject, UnitFactory.getSkillBulletPrefabPath (this._commonModel.unitId, 1));
				bulletObj.transform.localRotation = Quaternion.Euler (new Vector3 (0, 180, 0));				
				bulletObj.transform.localPosition = new Vector3 (this.aimPos.x - 35f, this.aimPos.y + 60, 0);
				
				// An enemy caster's targets are this side's units, found by getAllMineInsideRange.
				BetterList<UnitManager> targetBetterList = this.parentBattle.getAllMineInsideRange (this.aimPos.x, this._atkModelManager.currentSkillModel.areaRange);
				
				targetList = this.pickRandomUnit (targetBetterList, this._atkModelManager.currentSkillModel.targetingCount);
				
				SkeletonAnimation ani = bulletObj.GetComponent<SkeletonAnimation> ();
				skillBulletAniEntry = ani.state.SetAnimation (0, "Sbullet", false);
				this.isSkillBulletStart = true;
			}
		}
	}
	
	protected override BetterList<UnitManager> getHitEnemyList ()
	{
		return targetList;
	}
}
