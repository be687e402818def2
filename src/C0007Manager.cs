/*
 * Gives a unit a skill that strikes up to three times, each strike dealing a third of the
 * calculated damage. On the player side the strikes come at hitTimeAfterAttackStart, 1.45s and
 * 2.4s, tracked by hitCount. Below grade 4, maxHitCount is 1, so the first strike ends the skill.
 * Only a strike made with hitCount 0 triggers the attack passives. startSkillAni sets the
 * knockback values, and the final strike runs with them zeroed. The player side also hides the
 * dark layer and zooms out at 0.7s.
 */
using UnityEngine;
public class C0007Manager : UnitManager
{
	private int hitCount ;
	/// <summary>
	/// Set per cast by startSkillAni: 3 at grade 4 and up, otherwise 1.
	/// </summary>
	private int maxHitCount = 3;
	protected override void startSkillAni()
	{
		base.startSkillAni();
		hitCount = 0;
		// Knockback used by strikes before the final one, which zeroes these first.
		forceVectorX = 1f;
		forceVectorY = 100f;

		if(commonModel.grade>=4)
		{
			maxHitCount = 3;
		}
		else 
		{
			maxHitCount = 1;
		}
	}

	protected override void checkSkillActionOnFrame()
	{
		if(!isEnemy)
		{
			if(!isResumeSkill && skillAniEntry.Time>=_atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
			{
				isResumeSkill = true;		
				resumeAfterSkillStart();

				hitCount = 0;
			}

			if(isResumeSkill)
			{
				// Each branch needs an exact hitCount, so a frame gives at most one strike. A
				// frame past 2.4s with hitCount 1 takes the second strike, and the third follows
				// on a later frame.
				if(skillAniEntry.Time>=2.4f && hitCount ==2)
				{
					isSkillStart = false;
					isResumeSkill =false;
					forceVectorX = 0;
					forceVectorY = 0;
					enemySkillHittedMotion();
					hitCount++;
				}
				else if(skillAniEntry.Time>=1.45f && hitCount==1)
				{
					enemySkillHittedMotion();
					hitCount++;
				}
				else if(skillAniEntry.Time>=_atkModelManager.skillAttackModel1.hitTimeAfterAttackStart&& hitCount <1)
				{
					// hitCount goes up after the hit, so the damage code sees 0 and takes the
					// knockback branch.
					if(hitCount + 1>= maxHitCount)
					{
						isSkillStart = false;
						isResumeSkill =false;
						forceVectorX = 0;
						forceVectorY = 0;
					}

					enemySkillHittedMotion();
					hitCount++;
					releaseSkillPause();
				}

				// isPerfectCancelZoomOuted limits the zoom-out to once per skill.
				if(!isPerfectCancelZoomOuted && skillAniEntry.Time>=0.7f)
				{
					parentBattle.showSkillDarkLayer(false);
					parentBattle.perfectCancelZoomOut();
					isPerfectCancelZoomOuted =true;
				}
			}
		}
		else
		{
			if(canForceCancel && skillAniEntry.Time>= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
			{
				canForceCancel = false;
			}

			if(skillAniEntry.Time>=2.4f && hitCount <3)
			{
				isSkillStart = false;
				forceVectorX = 0;
				forceVectorY = 0;
				enemySkillHittedMotion();
				// The enemy side resets hitCount to 0 after the last strike instead of counting
				// it.
				hitCount=0;
			}
			else if(skillAniEntry.Time>=1.45f && hitCount<2)
			{
				enemySkillHittedMotion();
				hitCount++;
			}
			else if(skillAniEntry.Time>=_atkModelManager.skillAttackModel1.hitTimeAfterAttackStart&& hitCount<1)
			{
				if(hitCount + 1>= maxHitCount)
				{
					isSkillStart = false;
					forceVectorX = 0;
					forceVectorY = 0;
				}
				enemySkillHittedMotion();
				hitCount++;
			}
		}
	}

	protected override void enemySkillHittedMotion(bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false)
	{
			playUnitSound(_atkModelManager.currentSkillModel,SOUND_TYPE.BOOMSOUND); 
			
			// While the unit is dead or isShowPerfectCancelEffect is set, the sound still plays
			// but nobody is hit.
			if(currentState != UNIT_STATE.DEAD && !isShowPerfectCancelEffect)
			{
				BetterList<UnitManager> enemyList = getHitEnemyList();
				if( enemyList != null)
				{
					//카메라 이펙트 
					parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);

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
								// A calculated 300 gives 100 per strike. Below grade 4 only one
								// strike lands, so the total is a third.
								damage /= 3;
								doVamp(this, enemy, _atkModelManager.currentSkillModel,damage);
								
								// Only the strike made with hitCount 0 triggers the attack
								// passives.
								if(hitCount == 0)
								{
									enemy.hittedMotion(this,_atkModelManager.currentSkillModel, damage ,isCritical,
									                   true,true,forceVectorX,forceVectorY);

									passiveManager.passiveOnAllAttack(enemy);
									
									if(isSpecial)
									{
										passiveManager.passiveOnSpecialTimingAttack(enemy);
									}
								}
								else
								{
									enemy.hittedMotion(this,_atkModelManager.currentSkillModel, damage ,isCritical,
									                   false,true,forceVectorX,forceVectorY);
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
