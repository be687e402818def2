/*
 * Gives a charging unit a 3D bullet normal attack and a single-hit skill. The skill gathers
 * opponents with a 1500 range measured from where the unit stood when the skill started.
 * checkSkillActionOnFrame counts the hits, and laserHittedMotion rebuilds the target list that
 * getHitEnemyList returns. The first hit ends the skill.
 */
using UnityEngine;

public class L015Manager : UnitChargingManager
{
	protected override void chargingAction()
	{
		base.chargingAction();
		
		makeChargingEffect(130f,250);
	}

	protected override void checkNormalAttackActionOnFrame()
	{
		if (isNormalAttackHitted == false && normalAttackAniEntry.Time >= atkModelManager.normalAttackModel.shotTimeAfterSkillStart)
		{
			shot3DBullet(0, false,false,1);
			isNormalAttackHitted = true;
		}
	}

	#region skill

	/// <summary>
	/// Multiplier on each hit's range band; with 1, the bands are consecutive tmpRange widths.
	/// </summary>
	private const int MAX_COUNT = 1;

	private BetterList<UnitManager> boomTargetList;
	
	private Vector3 targetPosition;
	
	private int currentHitCount;
	
	#region overide
	
	protected override void checkSkillActionOnFrame()
	{
		if (isEnemy == false)
		{
			
			if(isResumeSkill == false && skillAniEntry.Time >= atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
			{
				isResumeSkill = true;
				
				parentBattle.changeLayerForSkill(this, false);
				
				resumeAfterSkillStart();
			}
			
			// The player hit waits until 0.2 seconds past the shot time; the counter reaching 1
			// releases the pause and ends the skill, so only one hit fires.
			if(isResumeSkill == true && skillAniEntry.Time >= atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + 0.2f && isSkillBulletStart == false)
			{
				currentHitCount++;
				
				laserHittedMotion();
				
				if (currentHitCount == 1)
				{
					releaseSkillPause();
				}

				if (currentHitCount == 1)
				{
					isSkillStart = false;
					isResumeSkill = false;
				}
				
			}
		}
		else
		{
			if(canForceCancel == true && skillAniEntry.Time >= atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
			{
				canForceCancel = false;
			}

			// The enemy side adds 0.16 per hit already counted, so its single hit fires exactly at
			// the shot time.
			if(skillAniEntry.Time >= atkModelManager.skillAttackModel1.shotTimeAfterSkillStart + (0.16f * currentHitCount) && isSkillBulletStart == false)
			{
				currentHitCount++;
				
				laserHittedMotion();

				if (currentHitCount == 1)
				{
					isSkillStart = false;
				}
				
			}
		}
	}
		
	protected override BetterList<UnitManager> getHitEnemyList()
	{
		return boomTargetList;
	}

	protected override void startSkillAni()
	{
		base.startSkillAni();
		
		currentHitCount = 0;
		
		// Fixes the start point, so the hit measures from here even if the unit has moved since.
		targetPosition = myTransform.localPosition;
	}

	#endregion

	private void laserHittedMotion()
	{
		float tmpRange = 1500;

		// Blind shortens the range only for skill models, to the normal attack range plus
		// blindRange; otherwise the range stays 1500.
		if (atkModelManager.currentSkillModel.isSkill == true)
		{
			if (bufModel.isBlind == true)
			{
				tmpRange = atkModelManager.normalAttackModel.attackRange + bufModel.blindRange;
			}
		}

		// The band for hit n starts at tmpRange*(n-1) with range tmpRange*n; for the first hit at
		// 1500 that gives start 0 and range 1500.
		float startRange = (tmpRange * ((currentHitCount-1) * MAX_COUNT));
		float attackRange = (tmpRange * (currentHitCount * MAX_COUNT));

		if (isEnemy == false)
		{
			boomTargetList = parentBattle.getAllEnemyInsideRange(targetPosition.x + startRange, attackRange);		
		}
		else
		{
			// The enemy side measures its start offset toward -x.
			boomTargetList = parentBattle.getAllMineInsideRange(targetPosition.x - startRange, attackRange);		
		}

		CCLog.Log("L015 / time["+skillAniEntry.Time+"] / targetPosX["+targetPosition.x+"] / startX["+startRange+"] / rangeX["+attackRange+"]");

		for (int i = 0; i < boomTargetList.size; i++)
		{
			CCLog.Log("boomList / target["+boomTargetList[i].UnitId+"] / pos["+boomTargetList[i].MyTransform.localPosition+"]");
		}

		enemySkillHittedMotion(false, 1, false);
	}

	#endregion
}
