/*
 * Plays one charging unit's multi-shot skill. After the shot time, it fires single-target parabola
 * bullets at the rearmost enemy, one every skillIntervalTime seconds. hitCount tracks how many
 * have been fired, and its cap is set from the unit's grade when the animation starts. The final
 * shot ends the skill.
 */
using UnityEngine;

public class C0110Manager : UnitChargingManager
{

	private int hitCount;
	private int maxHitCount = 4;
	/// <summary>
	/// Seconds between consecutive skill shots.
	/// </summary>
	private float skillIntervalTime = 0.2f;

	protected override void chargingAction ()
	{
		base.chargingAction ();
		makeChargingEffect (-205, 130);
	}

	private void shotSkillBullet (float customVectorX = 0, float curtomVectorY = 0)
	{
		bool isDeco = false;

		GameObject bulletObj = null;

		bulletObj = CommonPool.AddChild (myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath (this.UnitId, 1));

		// The target is picked again for each shot, so later shots can follow a new rearmost
		// enemy.
		currentEnemyUnit = getRearEnemy ();

		BulletParabolaOneTargetManager bulletScript = bulletObj.GetComponent<BulletParabolaOneTargetManager> ();
		
		// maxHitCount is passed to the bullet along with the custom vector offsets.
		bulletScript.init (this, aniObj.transform.localScale.x
                        , getCommonModel ()
		                   , this.currentEnemyUnit, isDeco
		                   , maxHitCount
		                   , customVectorX, curtomVectorY);
		
		this.playUnitSound (this._atkModelManager.currentSkillModel, SOUND_TYPE.SHOTSOUND);
		this.playUnitSound (this._atkModelManager.currentSkillModel, SOUND_TYPE.SHOTVOICE);
	}

	protected override void shotBullet (bool isDeco = false, int damageDevide = 1)
	{
		shotBulletParabolaArrow (isDeco, false, damageDevide);
	}

	protected override void startSkillAni ()
	{
		base.startSkillAni ();
		this.hitCount = 0;
		// Grade 2 fires 4 shots; any other grade fires 3.
		this.maxHitCount = this.commonModel.grade == 2 ? 4 : 3;
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!this.isEnemy) {
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				this.isResumeSkill = true;
				this.parentBattle.changeLayerForSkill (this, false);
				this.resumeAfterSkillStart ();
				this.releaseSkillPause ();
			}

			// Example: shotTime 1.0 and maxHitCount 3 fire at 1.0, 1.2 and 1.4 s.
			if (this.isResumeSkill && this.hitCount < this.maxHitCount && 
				this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + (this.hitCount * this.skillIntervalTime)) {

				this.hitCount++;
				
				if (this.hitCount < this.maxHitCount) {
					// Shots before the last use offset vector (1, 1); the last uses (0, 0).
					this.shotSkillBullet (1, 1);
				} else {
					this.shotSkillBullet (0, 0);
					this.isSkillStart = false;
					this.isResumeSkill = false;

					// The extra increment puts hitCount above maxHitCount, so the guard stays
					// false until startSkillAni resets it.
					this.hitCount++;
				}
			}
		} else {
			if (this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				this.canForceCancel = false;
			}
			
			if (this.hitCount < this.maxHitCount && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + (this.hitCount * this.skillIntervalTime)) {
				
				this.hitCount++;

				if (this.hitCount < this.maxHitCount) {
					this.shotSkillBullet (1, 1);
				} else {
					this.shotSkillBullet (0, 0);
					this.isSkillStart = false;
					this.hitCount++;
				}
			}
		}
	}
}
