/*
 * Builds one unit's skill, which plays in two stages. When the skill animation starts, a use
 * effect is attached above the unit. At 0.1 s into the animation, a skill bullet is placed at the
 * farthest target position, and the enemies in range at that moment are stored. At the shot time,
 * the hit is applied to those stored enemies. The bullet and effect references are shared by the
 * start, cancel and per-frame steps, so each of them returns or drops the pooled objects.
 */
using UnityEngine;

public class C0092Manager : UnitManager
{
	/// <summary>
	/// Snapshot of the enemies in skill range, taken when the bullet is spawned; getHitEnemyList
	/// hands back this same list at hit time.
	/// </summary>
	private BetterList<UnitManager> targetList;
	private GameObject skillUseEffectObj;
	private GameObject skillBulletObj;
	/// <summary>
	/// Guards the one-time bullet spawn in each skill cast; startSkillAni clears it.
	/// </summary>
	private bool isMakeSkillBullet = false;

	protected override void startSkillAni ()
	{
		base.startSkillAni ();
		isMakeSkillBullet = false;

		// A bullet left over from an earlier cast goes back to the pool before the new cast
		// starts, so only one bullet exists per unit.
		if (skillBulletObj != null) {
			CommonPool.returnToPool (skillBulletObj);
			skillBulletObj = null;
		}
		
		skillUseEffectObj = CommonPool.AddChild (aniObj, UnitFactory.getSkillUseEffectPrefabPath (commonModel.unitId));
		// Places the use effect 125 units above the animation root, in aniObj's local space.
		skillUseEffectObj.transform.localPosition = new Vector3 (0, 125, 0);
	}

	protected override void shotBullet (bool isDeco = false, int damageDevide = 1)
	{
		shot3DBullet (0, isDeco, false, damageDevide);
	}

	protected override void changeSkillAniTimescale (float timescale)
	{
		base.changeSkillAniTimescale (timescale);
		
		// Only this side's units get their particle speed matched to the skill timescale; enemy
		// effects keep their own speed.
		if (skillUseEffectObj != null && !isEnemy) {
			ParticleSystem[] particleArr = skillUseEffectObj.GetComponentsInChildren<ParticleSystem> ();
			foreach (ParticleSystem particle in particleArr) {
				particle.playbackSpeed = timescale;
			}
		}
	}

	protected override void cancelSkillAttack (string skillCancelStr = null, bool isForce = false)
	{
		// Both pooled objects are returned before the base cancel runs, so no effect is left
		// showing after a cancel.
		if (skillBulletObj != null) {
			CommonPool.returnToPool (skillBulletObj);
			skillBulletObj = null;
		}
		
		if (skillUseEffectObj != null) {
			CommonPool.returnToPool (skillUseEffectObj);
			skillUseEffectObj = null;
		}
		
		base.cancelSkillAttack (skillCancelStr, isForce);
	}

	/// <summary>
	/// Maps grade to a suffix for the bullet prefab name: 5 gives "1", 6 gives "2". Any other grade
	/// gives an empty string, so the unit id is used on its own.
	/// </summary>
	private string getUnitGrade (int grade)
	{
		string unitGrade = string.Empty;
		
		switch (grade) {
		case 5:
			unitGrade = "1";
			break;
		case 6:
			unitGrade = "2";
			break;
		}
		
		return unitGrade;
	}

	protected override void checkSkillActionOnFrame ()
	{
		if (!this.isEnemy) {
			// The else-if chain does at most one step per frame, in this order: first the resume
			// flag, then the bullet spawn at 0.1 s, then the hit once resumed.
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
				this.isResumeSkill = true;
			} else if (!isMakeSkillBullet && this.skillAniEntry.Time >= 0.1f) {
				isMakeSkillBullet = true;
				this.releaseSkillPause ();
				// The bullet is parented to the unit's parent rather than to the unit, so it stays
				// where it is placed instead of moving with the unit.
				skillBulletObj = CommonPool.AddChild (myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath (this._commonModel.unitId + getUnitGrade (this._commonModel.grade), 1));
				skillBulletObj.GetComponent<SkeletonAnimation> ().Reset ();
				targetList = getAllEnemyInsideRange (this, this.atkModelManager.skillAttackModel1.attackRange);
				// The bullet sits at x of the farthest target found within attackRange and
				// areaRange, 150 below the line and 30 forward in z.
				float maximumTargetPosX = getMaximumTargetPositionX (this.atkModelManager.skillAttackModel1.attackRange, this.atkModelManager.skillAttackModel1.areaRange, 100);
				skillBulletObj.transform.localPosition = new Vector3 (maximumTargetPosX, -150, -30);
			} else if (this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
				this.enemySkillHittedMotion (false, 1, false);

				if (skillUseEffectObj != null) {
					CommonPool.returnToPool (skillUseEffectObj);
					skillUseEffectObj = null;
				}

				// The reference is dropped without a pool return, so a later cancel or cast start
				// does not recycle this bullet.
				skillBulletObj = null;

				this.isSkillStart = false;
				this.isResumeSkill = false;
			}
		} else {
			// For enemies, the force-cancel window closes once the animation passes
			// forceCancelTimeAfterStart.
			if (this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
				this.canForceCancel = false;
			}
			
			if (!isMakeSkillBullet && this.skillAniEntry.Time >= 0.1f) {
				isMakeSkillBullet = true;
				this.releaseSkillPause ();
				skillBulletObj = CommonPool.AddChild (myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath (this._commonModel.unitId + getUnitGrade (this._commonModel.grade), 1));
				skillBulletObj.GetComponent<SkeletonAnimation> ().Reset ();
				targetList = getAllEnemyInsideRange (this, this.atkModelManager.skillAttackModel1.attackRange);
				float maximumTargetPosX = getMaximumTargetPositionX (this.atkModelManager.skillAttackModel1.attackRange, this.atkModelManager.skillAttackModel1.areaRange, 100);
				skillBulletObj.transform.localPosition = new Vector3 (maximumTargetPosX, -150, -30);
				// The enemy-side bullet gets a quaternion with a 180 y component, so it is laid
				// out for the opposite facing.
				skillBulletObj.transform.localRotation = new Quaternion (0, 180, 0, 0);
			} else if (this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
				this.enemySkillHittedMotion (false, 1, false);

				if (skillUseEffectObj != null) {
					CommonPool.returnToPool (skillUseEffectObj);
					skillUseEffectObj = null;
				}

				skillBulletObj = null;
				this.isSkillStart = false;
			}
		}
	}

	protected override BetterList<UnitManager> getHitEnemyList ()
	{
		return targetList;
	}

	protected override string getAniName (string ani, AttackModel tmpCurrentModel, Spine.SkeletonData aniData)
	{
		
		// Only an exact "skill" request is redirected to the "skill2" animation; all other names
		// use the base lookup.
		if (ani != null && ani.CompareTo ("skill") == 0) {
			return "skill2";
		}
		else {
			return base.getAniName (ani, tmpCurrentModel, aniData);
		}
	}
}
