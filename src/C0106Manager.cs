/*
 * Drives one unit's normal attack and skill on each frame. The normal attack fires a 3D bullet
 * once per attack. The skill launches one parabola bullet, using C0076's bullet prefab, at the
 * rearmost enemy, and isSkillBulletStart keeps it to a single shot. On the enemy side, the skill
 * shot also resets the wait before the next normal attack, which is derived from attack speed,
 * slows and passive speed penalties.
 */
using UnityEngine;

public class C0106Manager : UnitManager
{
	protected override void checkNormalAttackActionOnFrame ()
	{
		if (!this.isNormalAttackHitted) {
			if (this.normalAttackAniEntry.Time >= this._atkModelManager.normalAttackModel.hitTimeAfterAttackStart) {
				// Logs the animation time and the hit time on each normal-attack hit.
				Debug.Log (normalAttackAniEntry.Time + " / " + this._atkModelManager.normalAttackModel.hitTimeAfterAttackStart);
				this.isNormalAttackHitted = true;
				
				// bullet만들기
				shot3DBullet ();
			}
		}
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!this.isEnemy) {
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				this.isResumeSkill = true;
				this.resumeAfterSkillStart ();
			}

			if (this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart &&
				!isSkillBulletStart) {
				
				AttackModel attackModel = this.atkModelManager.skillAttackModel1;

				string bulletPath = UnitFactory.getSkillBulletPrefabPath ("C0076", 1);
				GameObject bulletObj = CommonPool.AddChild (myTransform.parent.gameObject, bulletPath);
				
				BulletParabolaManager mBulletParabola = bulletObj.GetComponent<BulletParabolaManager> ();
				
				// Adds the parabola component at runtime if the pooled prefab lacks one, so init
				// always has a target.
				if (mBulletParabola == null) {
					mBulletParabola = bulletObj.AddComponent<BulletParabolaManager> ();
				}
				
				// Passes the unit's x scale, which gives the facing, and the rearmost enemy from
				// getRearEnemy as the bullet's target.
				mBulletParabola.init (this, this.myTransform.localScale.x, commonModel
				                      , this.getRearEnemy (), false, 1);
				
				isSkillBulletStart = true;
				// This side's units release the skill pause only after the bullet exists.
				this.releaseSkillPause ();
			}
		} else {
			if (this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				this.canForceCancel = false;
			}
			
			if (this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart &&
				!isSkillBulletStart) {
				
				AttackModel attackModel = this.atkModelManager.skillAttackModel1;
				
				string bulletPath = UnitFactory.getSkillBulletPrefabPath ("C0076", 1);
				GameObject bulletObj = CommonPool.AddChild (myTransform.parent.gameObject, bulletPath);
				
				BulletParabolaManager mBulletParabola = bulletObj.GetComponent<BulletParabolaManager> ();
				
				if (mBulletParabola == null) {
					mBulletParabola = bulletObj.AddComponent<BulletParabolaManager> ();
				}
				
				mBulletParabola.init (this, this.myTransform.localScale.x, commonModel
				                      , this.getRearEnemy (), false, 1);
				isSkillBulletStart = true;

				// Wait time is the full delay divided by the summed attack speeds. For example,
				// atkFullDelay 2 with speeds summing to 1 gives 2.
				float waitingAni = this._atkModelManager.normalAttackModel.atkFullDelay / (this._commonModel.calculatedAtkSpeed + 
				                                                                           this._pasBufModel.atkSpeed + 
				                                                                           this._bufModel.atkSpeed);
				float attackAni = this._atkModelManager.normalAttackModel.atkAniDelay;

				// A slowRate below 1 stretches both durations by 1/slowRate. For example, 0.5
				// doubles 2 to 4, and an animation delay of 0.6 to 1.2.
				if (bufModel.slowRate < 1) {
					waitingAni = waitingAni * (1 / bufModel.slowRate);
					attackAni = attackAni * (1 / bufModel.slowRate);
				}
				
				if (pasBufModel.pasUniqueAtkSpeedDown > 0) {
					// A passive attack-speed penalty of 0.2 multiplies only the wait, by 1.2.
					waitingAni = waitingAni * (1 + pasBufModel.pasUniqueAtkSpeedDown);
				}
				
				// The remaining idle time is the wait minus the attack animation, for example 4 -
				// 1.2 = 2.8 s.
				this.normalAttackWaitingDelta = waitingAni - attackAni;

				// Floors the gap at 0.5 s, so 0.3 becomes 0.5.
				if (this.normalAttackWaitingDelta < 0.5f) {
					this.normalAttackWaitingDelta = 0.5f;
				}
			}
		}
	}
}
