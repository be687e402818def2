/*
 * Gives a charging unit a normal attack that lobs two parabolic bullets 0.1 seconds apart, and a
 * skill that drops a fixed number of bombs at random points around the enemies. On the first skill
 * frame the hit window and bomb count are worked out from shotTimeAfterSkillStart. Each later
 * frame inside the window fires at most one bomb every continueHitDelay seconds, and once the
 * window has passed, all remaining bombs fire at once. fireRandomBomb stores each bomb's position
 * in currentFirePos. getHitEnemyList reads that x to find the units hit, and
 * enemySkillHittedMotion splits the damage across the bomb count.
 */
using UnityEngine;
using EVNEREN;

public class C0004Manager : UnitChargingManager
{
	/// <summary>
	/// Counts the bullets of the current normal attack; attackEnemy sets it to 0 before each
	/// attack.
	/// </summary>
	private int shotedBulletCount;
	protected override void chargingAction()
	{
		base.chargingAction();
		makeChargingEffect(-250, 100);
	}

	protected override void startSkillAni()
	{
		base.startSkillAni();
		GameObject skillUseEffectObj = NGUITools.AddChild(aniContainerObj,ResourceFactory.Load(UnitFactory.getSkillUseEffectPrefabPath(_commonModel.unitId)) as GameObject);
		skillUseEffectObj.transform.localPosition = new Vector3(0,-50 ,-0.1f);
		// Starting each cast from its first bomb relies on this reset of the hit count.
		currentHitCount = 0;
		isEnemyPosInited = false;
	}

	protected override void attackEnemy()
	{
		shotedBulletCount = 0;
		base.attackEnemy();
	}
	
	protected override void checkNormalAttackActionOnFrame()
	{
		if(!isNormalAttackHitted && normalAttackAniEntry.Time>= _commonModel.rangeObjAppearTime)
		{
			// The first frame past rangeObjAppearTime fires bullet one. The second bullet waits
			// until the time is at least 0.1s later, then the attack is marked hit and the count
			// goes back to 0.
			if(shotedBulletCount <1)	{ 	shotBulletParabola(false,false,2,0);	shotedBulletCount++; 	}
			else if(normalAttackAniEntry.Time>= _commonModel.rangeObjAppearTime+0.1f && shotedBulletCount <2)
			{
				shotBulletParabola(false,false,2,0);
				shotedBulletCount++;
				isNormalAttackHitted = true;
				shotedBulletCount =0;
			}
		}
	}


	/// <summary>
	/// Bounds of the enemies' local positions, used by fireRandomBomb to pick bomb points.
	/// </summary>
	private float enemyMaxX,enemyMinX,enemyMaxY,enemyMinY;
	private Vector3 currentFirePos;
	private bool isEnemyPosInited;

	/// <summary>
	/// Seeds the bounds from the first enemy and widens them over the rest. With no enemies the
	/// fields keep their previous values.
	/// </summary>
	private void initEnemyPosition()
	{
		BetterList<UnitManager> enemys = getAllEnemy(this);
		
		if(enemys.size>0)
		{
			UnitManager enemy = enemys[0];
			enemyMaxX= enemy.MyTransform.localPosition.x;
			enemyMinX= enemyMaxX;
			
			enemyMaxY = enemy.MyTransform.localPosition.y;
			enemyMinY = enemyMaxY;
			
			for(int ii =0; ii < enemys.size;ii++)
			{
				enemy = enemys[ii];
				Vector3 position = enemy.MyTransform.localPosition;
				
				if(position.x>enemyMaxX)	enemyMaxX = position.x;
				if(position.x<enemyMinX)	enemyMinX = position.x;
				
				if(position.y>enemyMaxY)	enemyMaxY = position.y;
				if(position.y<enemyMinY)	enemyMinY = position.y;
			}
		}
	}

	private float continueHitDelay = 0.2f;
	private float continueStartTime,continueEndTime;
	private int currentHitCount ;
	private int maxContinueHitCount;
	private bool isFirstCall;
	
	protected override void checkSkillActionOnFrame()
	{
		// isFirstCall is not cleared anywhere in this class, so these values are worked out once
		// and reused by later casts.
		if(!isFirstCall)
		{
			continueStartTime = _atkModelManager.currentSkillModel.shotTimeAfterSkillStart;

			continueEndTime = _atkModelManager.currentSkillModel.shotTimeAfterSkillStart + 1.21f;
			
			if(commonModel.grade < 4)
			{
				continueEndTime-=(continueHitDelay*2f); 
			}
			
			// For grade 4 and up the window is 1.21s, giving (int)(1.21/0.2) = 6 bombs. Below
			// grade 4 it shrinks by 0.4s to 0.81s, giving (int)(4.05) = 4 bombs.
			maxContinueHitCount =  (int)((continueEndTime - continueStartTime)/continueHitDelay);
			isFirstCall = true;
		}

		float currentTime = skillAniEntry.Time;

		if(!isEnemy)
		{
			if(!isResumeSkill && currentTime >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart)
			{
				isResumeSkill = true;
				currentHitCount = 0;

				resumeAfterSkillStart();
			}

			if(isResumeSkill)
			{
				if(currentTime>= continueEndTime)
				{
					// A frame that lands at or past the window's end fires every remaining bomb at
					// once, so the bomb count is reached even when frames are slow.
					while(currentHitCount<maxContinueHitCount)
					{
						currentFirePos = fireRandomBomb();
						enemySkillHittedMotion(false,maxContinueHitCount);
						currentHitCount++;
						if(currentHitCount ==1)
						{
							releaseSkillPause();
						}
					}

					isSkillStart = false;
					isResumeSkill =false;
				}
				else if(currentTime>= continueStartTime && currentTime <continueEndTime)
				{
					// Bomb n is due at continueStartTime + 0.2 * n; with a start of 1.0, the third
					// bomb (currentHitCount 2) waits until time 1.4.
					if(currentHitCount<maxContinueHitCount && currentTime>= continueHitDelay* currentHitCount + continueStartTime)
					{
						currentFirePos = fireRandomBomb();
						enemySkillHittedMotion(false,maxContinueHitCount);
						currentHitCount++;
						if(currentHitCount ==1)
						{
							releaseSkillPause();
						}
					}
				}
			}
		}
		else
		{
			if(currentTime>= continueEndTime)
			{
				while(currentHitCount<maxContinueHitCount)
				{
					currentFirePos = fireRandomBomb();
					enemySkillHittedMotion(false, maxContinueHitCount);
					currentHitCount++;
				}
				
				isSkillStart = false;
			}
			else if(currentTime>= continueStartTime && currentTime <continueEndTime)
			{
				if(currentHitCount<maxContinueHitCount && currentTime>= continueHitDelay* currentHitCount + continueStartTime)
				{
					currentFirePos = fireRandomBomb();
					enemySkillHittedMotion(false,maxContinueHitCount);
					currentHitCount++;
				}
			}
		}
	}

	private Vector3 fireRandomBomb()
	{
		if(!isEnemyPosInited)
		{
			initEnemyPosition();
		}
		
		GameObject bomb = CommonPool.AddChild(myTransform.parent.gameObject,UnitFactory.getSkillBulletPrefabPath(_commonModel.unitId ,1)); 
		// Points are drawn from the enemy bounds widened by 100 on each side in x and 50 in y.
		int randomX = ServerData.randomRange((int)enemyMinX-100, (int)enemyMaxX+100);
		int randomY = ServerData.randomRange((int)enemyMinY-50, (int)enemyMaxY+50);
		// y is lowered by 83, and z is y/10 minus 0.1; a randomY of 200 gives y 117 and z 19.9, so
		// lower bombs get a smaller z.
		Vector3 pos = new Vector3(randomX,randomY-83 ,randomY/10f-0.1f);
		bomb.transform.localPosition = pos;
		bomb.transform.localScale = new Vector3(0.4f,0.4f,0.4f);
		SkeletonAnimation skeletonAni = bomb.GetComponent<SkeletonAnimation>();
		skillBulletAniEntry = skeletonAni.state.SetAnimation(0,getAniName("Sbullet"), false);
		skillBulletAniEntry.TimeScale = 0.7f;
		return pos;
	}


	/// <summary>
	/// Searches around the last bomb's x with skillAttackModel1.areaRange: enemies for a player
	/// unit, the unit's own side for an enemy unit.
	/// </summary>
	protected override BetterList<UnitManager> getHitEnemyList()
	{
		BetterList<UnitManager> result = null;
		
		if(!isEnemy)
		{
			result = parentBattle.getAllEnemyInsideRange(currentFirePos.x,_atkModelManager.skillAttackModel1.areaRange );
		}
		else
		{
			result =parentBattle.getAllMineInsideRange(currentFirePos.x,_atkModelManager.skillAttackModel1.areaRange );
		}

		return result;
	}

	protected override void enemySkillHittedMotion(bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false)
	{
		// The boom sound plays only for the first bomb, but the camera shakes for every bomb.
		if(currentHitCount ==0)
		{
			playUnitSound(_atkModelManager.currentSkillModel,SOUND_TYPE.BOOMSOUND); 
		}

		//카메라 이펙트 
		parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);
		
		if(currentState != UNIT_STATE.DEAD)
		{
			BetterList<UnitManager> enemyList = getHitEnemyList();
			if( enemyList != null)
			{
				UnitManager enemy = null;
				for (int ii =0; ii < enemyList.size && ii< _atkModelManager.currentSkillModel.targetingCount; ii++) 
				{
					enemy = enemyList[ii];
					if(enemy != null && enemy.CurrentState != UNIT_STATE.DEAD)
					{
						int resultType = 	UnitFactory.isHitAndCritical(this,_atkModelManager.currentSkillModel,enemy);
						if(resultType >0)
						{
							enemy.passiveManager.passiveOnHitted(this);
							enemy.passiveManager.passiveOnImSkillHitted();
							
							bool isCritical = (resultType == 2);
							if(isCritical)
							{
								passiveManager.passiveOnAttackCri();
							}
							
							int damage = UnitFactory.calculateDamage(this ,_atkModelManager.currentSkillModel, 
							                                         	enemy,isCritical,UnitFactory.ATTACK_TYPE.NONE); 
							// Integer division, so 100 damage over 6 bombs gives 16 per bomb.
							damage/= damageDevide;

							doVamp(this, enemy, _atkModelManager.currentSkillModel,damage);

							// Only a landed hit while isTriedDebuf is false also triggers
							// passiveOnAllAttack and the special-timing passive.
							if(!isTriedDebuf)
							{
								enemy.hittedMotion(this,_atkModelManager.currentSkillModel, damage ,isCritical,true,
								                   true);
								passiveManager.passiveOnAllAttack(enemy);
								if(isSpecial)
								{
									passiveManager.passiveOnSpecialTimingAttack(enemy);
								}

								isTriedDebuf = true;
							}
							else
							{
								enemy.hittedMotion(this,_atkModelManager.currentSkillModel, damage ,isCritical,true,
								                   true);
							}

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
	}

}
