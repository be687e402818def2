/*
 * Drives an aiming unit whose skill marks an area at the aimed x, records the units inside it and
 * hits that recorded list once. startSkillAim attaches a use effect. On the player side that
 * effect follows the skill's timescale, and it is returned to the pool when the hit fires or the
 * skill is cancelled. The player side captures the area and target list at resume time and hits at
 * shot time. The enemy side does both at shot time, and getHitEnemyList supplies the captured
 * targetList.
 */
using UnityEngine;
using Spine;

public class L008Manager : UnitAimManager
{
	/// <summary>
	/// Pooled effect shown while aiming; null once returned to the pool.
	/// </summary>
	private GameObject skillUseEffectObj;
	/// <summary>
	/// Units inside the skill area at capture time; the list is not refreshed at hit time.
	/// </summary>
	private BetterList<UnitManager> targetList;
	
	public L008Manager ()
	{
	}
	
	public override void startSkillAim(bool isAuto = false)
	{
		base.startSkillAim(isAuto);
		
		this.skillUseEffectObj = CommonPool.AddChild(this.aniObj, UnitFactory.getSkillUseEffectPrefabPath(commonModel.unitId));
		// Placed 125 units up in aniObj's local space.
		this.skillUseEffectObj.transform.localPosition = new Vector3(0f, 125f, 0f);
	}
	

	
	protected override void shotBullet(bool isDeco = false, int damageDevide = 1)
	{
		this.shot3DBullet(0.0f, isDeco, false, damageDevide, 0.0f, 0f, true);
	}
	
	protected override void changeSkillAniTimescale(float timescale)
	{
		base.changeSkillAniTimescale(timescale);
		
		if (this.skillUseEffectObj != null)
		{
			// Only the player side matches particle speed to the skill animation timescale.
			if (!this.isEnemy)
			{
				ParticleSystem[] particleSystems = this.skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();
				foreach (ParticleSystem ps in particleSystems)
				{
					ps.playbackSpeed = timescale;
				}
			}
		}		
	}
	
	protected override void cancelSkillAttack (string skillCancelStr = null, bool isForce = false)
	{
		base.cancelSkillAttack(skillCancelStr, isForce);
		
		if (this.skillUseEffectObj != null)
		{
			CommonPool.returnToPool(this.skillUseEffectObj);
			this.skillUseEffectObj = null;
		}
	}
	
	protected override void checkSkillActionOnFrame ()
	{
		if(!this.isEnemy)
		{
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
			{
				this.isResumeSkill = true;
				this.resumeAfterSkillStart();
				GameObject skillRangeObj = CommonPool.AddChild(this.myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(this._commonModel.unitId, 1.0f));
				float realStartX = this.aimPos.x;
				// Enemies within areaRange of the aimed x are captured here, before the shot time.
				this.targetList = getBattle().getAllEnemyInsideRange(realStartX, atkModelManager.skillAttackModel1.areaRange);
				skillRangeObj.transform.localPosition = new Vector3(realStartX, -150.0f, -30.0f);
			}
			// isSkillBulletStart makes the hit fire once per skill.
			if (isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && this.isSkillBulletStart == false)
			{
				enemySkillHittedMotion(false, 1, false);
				this.isSkillBulletStart = true;
				if (this.skillUseEffectObj != null)
				{
					CommonPool.returnToPool(this.skillUseEffectObj);
					this.skillUseEffectObj = null;
				}
			}
		}
		else
		{
			if(this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
			{
				this.canForceCancel = false;
			}
			if (skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && this.isSkillBulletStart == false)
			{
				GameObject skillRangeObj = CommonPool.AddChild(this.myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(this._commonModel.unitId, 1.0f));
				float realStartX = this.aimPos.x;
				// The enemy side targets the player's units around its aimed x.
				this.targetList = getBattle().getAllMineInsideRange(realStartX, atkModelManager.skillAttackModel1.areaRange);
				skillRangeObj.transform.localPosition = new Vector3(realStartX, -150.0f, -30.0f);
				enemySkillHittedMotion(false, 1, false);
				this.isSkillBulletStart = true;
				if (this.skillUseEffectObj != null)
				{
					CommonPool.returnToPool(this.skillUseEffectObj);
					this.skillUseEffectObj = null;
				}
			}
		}
		
	}
	
	/// <summary>
	/// Returns the list from the last capture rather than a fresh query, and null before any
	/// capture.
	/// </summary>
	protected override BetterList<UnitManager> getHitEnemyList ()
	{
		return this.targetList;
	}

}//End of class
