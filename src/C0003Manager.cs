/*
 * Gives a unit a normal attack that fires one bullet, and a skill that plays one bullet animation
 * at a point and then damages the units stored for that point. On the player side the skill first
 * resumes from its pause. If any enemy is inside attack range it then gathers the enemies within
 * areaRange of aimPos.x, and it spawns the bullet at aimPos.x. On the enemy side it centres on the
 * last unit in the attack-range list. The chosen units are kept in targetList, which
 * getHitEnemyList hands to enemySkillHittedMotion when the hit is applied. The flags isResumeSkill
 * and isSkillBulletStart stop each step from repeating on later frames.
 */
using UnityEngine;

public class C0003Manager : UnitAimManager
{
	/// <summary>
	/// Filled during checkSkillActionOnFrame and read back through getHitEnemyList. It is null
	/// until the first skill. When no enemy is inside attack range it is created empty or cleared,
	/// so a later hit finds no targets instead of stale ones.
	/// </summary>
	private BetterList<UnitManager> targetList;
	protected override void checkNormalAttackActionOnFrame()
	{
		// isNormalAttackHitted limits the shot to the first frame at or past rangeObjAppearTime,
		// not every frame after it.
		if(!isNormalAttackHitted && normalAttackAniEntry.Time>= _commonModel.rangeObjAppearTime)
		{
			shotBullet(false,1);
			isNormalAttackHitted = true;
		}
	}

	protected override void checkSkillActionOnFrame()
	{
		if(!isEnemy)
		{
			if(!isResumeSkill && skillAniEntry.Time>=_atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
			{
				isResumeSkill = true;
				parentBattle.changeLayerForSkill(this, false);
				resumeAfterSkillStart();
				// This list only decides whether any enemy is inside attack range; the units
				// actually stored are those within areaRange of aimPos.x.
				BetterList<UnitManager> actualTargets = getAllEnemyInsideRange(this,_atkModelManager.currentSkillModel.attackRange);
				
				if(actualTargets.size>0)
				{
					targetList = parentBattle.getAllEnemyInsideRange(aimPos.x,_atkModelManager.currentSkillModel.areaRange );
				}
				else if(targetList== null)
				{
					targetList = new BetterList<UnitManager>();
				}
				else
				{
					targetList.Clear();
				}
			}
	
			// Requiring isResumeSkill keeps the bullet from spawning before the resume step has
			// run, and isSkillBulletStart blocks a second spawn.
			if(isResumeSkill && skillAniEntry.Time>=_atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart)
			{
				releaseSkillPause();
				
				GameObject skillObj = CommonPool.AddChild(myTransform.parent.gameObject,UnitFactory.getSkillBulletPrefabPath(_commonModel.unitId,1));
				skillObj.transform.localPosition = new Vector3(aimPos.x ,-150,0);
				SkeletonAnimation skeletonAni = skillObj.GetComponent<SkeletonAnimation>();
				skillBulletAniEntry = skeletonAni.state.SetAnimation(0,getAniName("Sbullet"), false);
				isSkillBulletStart =true;
			}
		}
		else
		{
			if(canForceCancel && skillAniEntry.Time>= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
			{
				canForceCancel = false;
			}

			if(skillAniEntry.Time>=_atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart)
			{
				// The enemy-side bullet goes under the battle's skill effect parent and is turned
				// 180 degrees about Y.
				GameObject skillObj = CommonPool.AddChild(parentBattle.getSkillEffectParent().gameObject,UnitFactory.getSkillBulletPrefabPath(_commonModel.unitId,1));
				skillObj.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
		
				BetterList<UnitManager> actualTargets = getAllEnemyInsideRange(this,_atkModelManager.currentSkillModel.attackRange);
				float x = 0;
				if(actualTargets.size>0)
				{
					// The centre is the x of the last unit in the attack-range list. With no unit
					// in range, x stays 0 and the list is emptied, so the bullet still plays at x
					// 0 but finds nobody to hit.
					x = actualTargets[actualTargets.size-1].MyTransform.localPosition.x;	
					targetList = parentBattle.getAllMineInsideRange(x,_atkModelManager.currentSkillModel.areaRange );
				}
				else if(targetList == null)
				{
					targetList = new BetterList<UnitManager>();
				}
				else
				{
					targetList.Clear();
				}
				skillObj.transform.localPosition = new Vector3(x,-150,0);
				SkeletonAnimation skeletonAni = skillObj.GetComponent<SkeletonAnimation>();
				skillBulletAniEntry = skeletonAni.state.SetAnimation(0,getAniName("Sbullet"), false);
				isSkillBulletStart =true;
			}
		}
	}

	protected override BetterList<UnitManager> getHitEnemyList()
	{
		return targetList;
	}

	/// <summary>
	/// damageDevide is not read here, so skill damage is never split.
	/// </summary>
	protected override void enemySkillHittedMotion(bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false)
	{
		bool realHit = true;
		
		// With isAirboneCheck the sound, the camera shake and all hits are skipped unless
		// isAirboneNow reports true.
		if(realHit && isAirboneCheck)
		{
			realHit = isAirboneNow();
		}

		bool isShakeCamera = false;
		
		if(realHit)
		{
			playUnitSound(_atkModelManager.currentSkillModel,SOUND_TYPE.BOOMSOUND); 

			//카메라 이펙트 
			parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);

			BetterList<UnitManager> enemyList = getHitEnemyList();
			if( enemyList != null)
			{
				UnitManager enemy = null;
				// Only the first targetingCount entries are processed; with 5 units listed and
				// targetingCount 3, indexes 0 to 2 are tried.
				for (int ii =0; ii < enemyList.size && ii< _atkModelManager.currentSkillModel.targetingCount; ii++) 
				{
					enemy = enemyList[ii];
					if(enemy != null && enemy.CurrentState != UNIT_STATE.DEAD)
					{
						// Results above 0 are hits, and 2 means a critical. -2 is a perfect guard,
						// -1 is immune, and any other value plays an evade.
						int resultType = 	UnitFactory.isHitAndCritical(this,_atkModelManager.currentSkillModel,enemy);
						if(resultType >0)
						{
							enemy.passiveManager.passiveOnHitted(this);
							enemy.passiveManager.passiveOnImSkillHitted();

							bool isCritical = (resultType == 2);
							if(isCritical)
							{
								_passiveManager.passiveOnAttackCri();
							}
							
							int damage = UnitFactory.calculateDamage(this ,_atkModelManager.currentSkillModel, 
							                                         	enemy,isCritical,UnitFactory.ATTACK_TYPE.NONE); 
							
							
							doVamp(this, enemy, _atkModelManager.currentSkillModel,damage);
							
							doSkillOptionOnHitted(this, _atkModelManager.currentSkillModel,damage);
							
							enemy.hittedMotion(this,_atkModelManager.currentSkillModel, damage,isCritical,true,
							                   true,forceVectorX,forceVectorY);

							passiveManager.passiveOnAllAttack(enemy);

							if(isSpecial)
							{
								passiveManager.passiveOnSpecialTimingAttack(enemy);
							}

							releaseSkillPause();

							isShakeCamera = true;
						}
						else if(resultType == -2)
						{
							enemy.perfectGuardMotion();
						}
						else if(resultType == -1)
						{
							enemy.immuneMotion();
						}
						else
						{
							enemy.evadeMotion( true);
						}
					}

				}
			}
		}

		// Reached when nothing landed or the airborne check failed, so the skill pause is released
		// in every case.
		if(!isShakeCamera)
		{
			releaseSkillPause();
		}
	}
}
