/*
 * Plays one charging unit's skill: it fires one parabola bullet at each enemy found in range when
 * the skill animation starts. The enemy list and the use effect are set up in startSkillAni and
 * read at the shot time. Only targets that are still alive get a bullet, and only while this unit
 * itself is alive.
 */
using UnityEngine;

public class C0115Manager : UnitChargingManager
{
	/// <summary>
	/// Enemies within skill range at cast start; it is not refreshed before the shot.
	/// </summary>
	BetterList<UnitManager> enemyList;
	private GameObject skillUseEffectObj;

	protected override void chargingAction ()
	{
		base.chargingAction ();
		makeChargingEffect (-190, 180);
	}

	protected override void startSkillAni ()
	{
		base.startSkillAni ();
		
		var path = UnitFactory.getSkillUseEffectPrefabPath (this.commonModel.unitId);
		skillUseEffectObj = CommonPool.AddChild (aniObj, path);

		if (enemyList == null) {
			enemyList = new BetterList<UnitManager> ();
		} else {
			enemyList.Clear ();
		}
		
		// This replaces the list made or cleared above with the range query result.
		enemyList = this.getAllEnemyInsideRange (_atkModelManager.skillAttackModel1.attackRange);
	}
	
	
	protected override void changeSkillAniTimescale (float timescale)
	{
		base.changeSkillAniTimescale (timescale);
		
		// Particle speed follows the skill timescale only for this side's units.
		if (skillUseEffectObj != null && !isEnemy) {
			ParticleSystem[] particleArr = skillUseEffectObj.GetComponentsInChildren<ParticleSystem> ();
			foreach (ParticleSystem particle in particleArr) {
				particle.playbackSpeed = timescale;
			}
		}
	}

	protected override void checkNormalAttackActionOnFrame ()
	{
		if (!this.isNormalAttackHitted) { 
			if (this.normalAttackAniEntry.Time >= this._commonModel.rangeObjAppearTime) {
				this.isNormalAttackHitted = true;
				this.shotBulletParabolaArrow (false, false, 1);
			}
		}
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!this.isEnemy) {
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				this.isResumeSkill = true;
				this.parentBattle.changeLayerForSkill(this, false);
				this.resumeAfterSkillStart ();
			}
			
			if (this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && 
                this.currentState != UNIT_STATE.DEAD) {

				for (int i = 0; i < this.enemyList.size; i++) {
					// Targets that died between the cast start and the shot are skipped.
					if (this.enemyList [i].CurrentState != UNIT_STATE.DEAD) {
						// isVariationBullet switches the prefab name from the unit id to the base
						// stat prefab name.
						var bName = this._atkModelManager.skillAttackModel1.isVariationBullet ? this.baseStatModel.prefabs : this.commonModel.unitId;
						// On this side, the bullet prefab is sized by the current charging rate
						// when isVariationMaxBullet is set; otherwise it uses 1.
						var rate = this._atkModelManager.skillAttackModel1.isVariationMaxBullet ? this.getChargingRate () : 1;
						string bulletPath = UnitFactory.getSkillBulletPrefabPath (bName, rate);
						GameObject bulletObj = CommonPool.AddChild (myTransform.parent.gameObject, bulletPath);
						
						BulletParabolaManager mBulletParabola = bulletObj.GetComponent<BulletParabolaManager> ();

						mBulletParabola.init (this, myTransform.localScale.x, this.commonModel
						                      , enemyList [i], false, 1);	
					}
				}

				this.isSkillStart = false;
				this.isResumeSkill = false;

				this.releaseSkillPause ();
			}
		} else {
			if (this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				this.canForceCancel = false;
			}
			
			if (this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart &&
			    this.currentState != UNIT_STATE.DEAD) {
				for (int i = 0; i < this.enemyList.size; i++) {
					if (this.enemyList [i].CurrentState != UNIT_STATE.DEAD) {
						var bName = this._atkModelManager.skillAttackModel1.isVariationBullet ? this.baseStatModel.prefabs : this.commonModel.unitId;
						// Enemies have no charging rate here, so they use a fixed 1.5 in its
						// place.
						var rate = this._atkModelManager.skillAttackModel1.isVariationMaxBullet ? 1.5f : 1;
						string bulletPath = UnitFactory.getSkillBulletPrefabPath (bName, rate);
						GameObject bulletObj = CommonPool.AddChild (myTransform.parent.gameObject, bulletPath);
						
						BulletParabolaManager mBulletParabola = bulletObj.GetComponent<BulletParabolaManager> ();
						
						mBulletParabola.init (this, myTransform.localScale.x, this.commonModel
						                      , enemyList [i], false, 1);
					}
				}

				this.isSkillStart = false;
			}
		}
	}
}
