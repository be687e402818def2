/*
 * Runs a charging unit's attacks: a charging effect with fixed arguments, a normal attack that
 * fires one bullet at the model's appear time, and a skill that lands eight hits spaced 0.13
 * seconds apart. startSkillAni resets the hit counter that checkSkillActionOnFrame advances frame
 * by frame. The first hit spawns a pooled skill bullet animation and the eighth ends the skill.
 * cancelSkillAttack returns that pooled object to the pool if the skill is cut short.
 */
using UnityEngine;

public class L012Manager : UnitChargingManager
{
	protected override void chargingAction()
	{
		base.chargingAction();

		makeChargingEffect(-160f,350);
	}

	#region skill

	private GameObject skillBulletObj;

	/// <summary>
	/// Total hits per skill; every hit passes it to enemySkillHittedMotion, and the hit whose count
	/// equals it ends the skill.
	/// </summary>
	private int MAX_SKILLCOUNT = 8;
	private int skillHitCount;
	/// <summary>
	/// Animation time after shotTimeAfterSkillStart at which the next hit fires; it is always
	/// skillHitCount times 0.13.
	/// </summary>
	private float nextAddTime;

	protected override void startSkillAni()
	{
		base.startSkillAni();

		skillHitCount = 0;
		// With the counter at zero this is 0, so the first hit fires exactly at the shot time.
		nextAddTime = skillHitCount *0.13f;
	}

	
	#region overide

	/// <summary>
	/// Declared override, so this method replaces the base one when called through the base
	/// type.
	/// </summary>
	protected override void checkNormalAttackActionOnFrame()
	{
		if (isNormalAttackHitted == false && normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime)
		{
			isNormalAttackHitted = true;
			shotBullet(false, 1);
		}
	}
	
	protected override void checkSkillActionOnFrame()
	{
		if (isEnemy == false)
		{
			// The player side must pass the resume time first, calling changeLayerForSkill with
			// false and resuming play, before any hit can fire.
			if(isResumeSkill == false && skillAniEntry.Time >= atkModelManager.currentSkillModel.resumeTimeAfterSkillStart)
			{
				isResumeSkill = true;
				
				parentBattle.changeLayerForSkill(this, false);
				
				resumeAfterSkillStart();
			}
			
			// At most one hit per check: hits fire at shot time plus 0, 0.13, 0.26 and so on, so
			// the eighth lands 0.91 seconds after the shot time.
			if(isResumeSkill == true && skillAniEntry.Time >= atkModelManager.currentSkillModel.shotTimeAfterSkillStart + nextAddTime)
			{
                skillHitCount++;
				nextAddTime = skillHitCount *0.13f;
				
				enemySkillHittedMotion(false, MAX_SKILLCOUNT, false);
				if (skillHitCount == 1)
				{
					releaseSkillPause();

					string skillStr = "Sbullet_" + baseStatModel.variationAniNum;
					// Exact float comparison: only a charging rate of exactly 1.5 selects the _M
					// variant of the bullet animation.
					if (getChargingRate() == 1.5f)
					{
						skillStr = skillStr + "_M";
					}

					skillBulletObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(UnitId, 1));
					skillBulletObj.GetComponent<SkeletonAnimation>().state.SetAnimation(0, skillStr, false);
					// Placed 500 units along x from the unit at its y and z; on this branch
					// isEnemy is false, so the offset is +500.
					skillBulletObj.transform.localPosition = new Vector3(myTransform.localPosition.x + (!isEnemy? 500 : -500), myTransform.localPosition.y, myTransform.localPosition.z);

				}
				else if (skillHitCount == MAX_SKILLCOUNT)
				{
					skillBulletObj = null;
					isSkillStart = false;
					isResumeSkill = false;
				}
            }
		}
		else
		{
			if(canForceCancel == true && skillAniEntry.Time >= atkModelManager.currentSkillModel.forceCancelTimeAfterStart)
			{
				canForceCancel = false;
			}
			// The enemy side has no resume step, so hits are timed from the shot time alone, and
			// the force-cancel window closes at its own model time.
			if(skillAniEntry.Time >= atkModelManager.currentSkillModel.shotTimeAfterSkillStart + nextAddTime)
			{
                skillHitCount++;
				nextAddTime = skillHitCount *0.13f;
				
				enemySkillHittedMotion(false, MAX_SKILLCOUNT, false);
				if (skillHitCount == 1)
				{
					releaseSkillPause();
					
					string skillStr = "Sbullet_" + baseStatModel.variationAniNum;
					if (getChargingRate() == 1.5f)
					{
						skillStr = skillStr + "_M";
					}
					
					skillBulletObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(UnitId, 1));
					skillBulletObj.GetComponent<SkeletonAnimation>().state.SetAnimation(0, skillStr, false);
					skillBulletObj.transform.localPosition = new Vector3(myTransform.localPosition.x + (!isEnemy? 500 : -500), myTransform.localPosition.y, myTransform.localPosition.z);
					
				}
				else if (skillHitCount == MAX_SKILLCOUNT)
				{
					skillBulletObj = null;
					isSkillStart = false;
				}
			}
		}
	}
	
	protected override void cancelSkillAttack(string skillCancelStr, bool isForce = false)
	{
		// Only a skill between its first and last hit holds an object here; it goes back to the
		// pool before the base cancel runs.
		if (skillBulletObj != null)
		{
			CommonPool.returnToPool(skillBulletObj);
			skillBulletObj = null;
		}

		base.cancelSkillAttack(skillCancelStr, isForce);

	}

	#endregion

	#endregion
}
