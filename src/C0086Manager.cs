using UnityEngine;

/// <summary>
/// Unit whose skill lands as a run of small hits on a 0.2 second rhythm and ends with one
/// full-damage finishing hit.
/// </summary>
public class C0086Manager : UnitManager
{
	/**
	 * 스킬 발동시 연출되는 동작의 총 횟수. - 설계자 지정.
	 */
	private int SKILL_MAXCOUNT = 8;

	// 스킬 판정 횟수에 따른 처리를 별도로 하기 위해 사용하는 변수.
	private int currentHitCount = 0;

	public C0086Manager() : base()
	{
	}

	/***********/
	// 사망.
	/***********/
	// base.dieAction()를 그대로 호출함. 

	/***************/
	// 이동.
	/***************/
	// base.moveARandomPoint()를 그대로 호출함.
	
	/***************/
	// 공격 - 대기 모션.
	/***************/
	// base.enableNormalAttack() 및 base.enableNormalAttackInverse() 그대로 호출함.

	/***************/
	// 공격 - 시작.
	/***************/
	// override 없음.
	
	/***************/
	// 공격 - 마무리.
	/***************/
	// base.finishAttack()를 그대로 호출함.

	/***************/
	// 공격 - 강제 종료처리.
	/***************/
	// base.forceEndAttack()를 그대로 호출함.
	
	/***************/
	// 적 공격에 맞을경우.
	/***************/
	// base.playHittedMotion()를 그대로 호출함.
	
	/***************/
	// 적의 공격이 회피됬을 경우.
	/***************/
	// base.playEvadeMotion()를 그대로 호출함.
	
	/***************/
	// 적의 공격이 즉사 면역된 경우.
	/***************/
	// base.playImmuneMotion()를 그대로 호출함.

	protected override void checkNormalAttackActionOnFrame()
	{
		if( !isNormalAttackHitted )
		{
			// Fires once per normal attack; isNormalAttackHitted blocks a second shot on later
			// frames of the same animation.
			if( normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime )
			{
				shot3DBullet(0f);
				isNormalAttackHitted = true;
			}
		}
	}

	/***************/
	// 스킬 애니 시작.
	/***************/
	protected override void startSkillAni()
	{
		base.startSkillAni();
		
		// 변형에 따라 스킬 타격 횟수 지정.
		switch( baseStatModel.variationAniNum )
		{
		// Variation 4 gives 6 hits, 5 gives 7 and 6 gives 8; any other variation keeps whatever
		// SKILL_MAXCOUNT held before, which starts at 8.
		case 4:
			SKILL_MAXCOUNT = 6;
			break;
		case 5:
			SKILL_MAXCOUNT = 7;
			break;
		case 6:
			SKILL_MAXCOUNT = 8;
			break;
		}
		
		currentHitCount = 0;
		// Knockback vector used by every skill hit until the finishing hit zeroes it.
		forceVectorX = 1;
		forceVectorY = 100;
	}

	/***************/
	// (유닛 지속) 스킬 시작
	/***************/
	protected override void checkSkillActionOnFrame()
	{
		if (!isEnemy) 
		{
			if (!isResumeSkill) 
			{
				if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) 
				{
					isResumeSkill = true;
					//released slow motion
					resumeAfterSkillStart();
					parentBattle.shakeCamera(_atkModelManager.skillAttackModel1.cameraShakeType);
				}			
			}
			
			if (isResumeSkill) 
			{
				if (!isPerfectCancelZoomOuted) 
				{
					// Zoom-out and dark-layer removal happen 0.3 seconds before the first hit so
					// the view is back to normal when damage starts.
					if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f) 
					{					
						// ui process
						parentBattle.showSkillDarkLayer(false);
						parentBattle.perfectCancelZoomOut();
						isPerfectCancelZoomOuted = true;						
					}
				}
				
				// All hits but the last deal a quarter of normal damage. With 8 hits and a hit
				// time of 1.0, they land at 1.0, 1.2, ... 2.2.
				if (currentHitCount < SKILL_MAXCOUNT - 1) 
				{
					// effect.
					if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + (currentHitCount * 0.2f)) 
					{
						currentHitCount ++;
						enemySkillHittedMotion(false, 4);
					}					
				} 
				else if (currentHitCount < SKILL_MAXCOUNT) 
				{
					// ending.
					if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + ((SKILL_MAXCOUNT -1) * 0.2f) + 0.7f) 
					{
						// Zeroing the force vector before the call makes the finishing hit land
						// without knockback.
						forceVectorX = 0;
						forceVectorY = 0;
						isSkillStart = false;
						isResumeSkill = false;
						// Raising the count to SKILL_MAXCOUNT stops further hits and makes the
						// finishing hit trigger passiveOnAllAttack.
						currentHitCount ++; // for ignore such as this.
						enemySkillHittedMotion(false, 1);
					}
				}
			} 
		} 
		else 
		{
			// force cancel time check.
			if( canForceCancel )
			{
				if( skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart )
				{
					canForceCancel = false;
				}
			}
			
			// Enemy-side copy of the hit schedule; it has no resume or zoom step and leaves
			// isResumeSkill untouched.
			if (currentHitCount < SKILL_MAXCOUNT - 1) 
			{
				//  effect.
				if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + (currentHitCount * 0.2f)) 
				{
					currentHitCount ++;
					enemySkillHittedMotion(false, 4);
				}					
			} 
			else if (currentHitCount < SKILL_MAXCOUNT) 
			{
				// ending.
				if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart + ((SKILL_MAXCOUNT -1) * 0.2f) + 0.7f) 
				{
					forceVectorX = 0;
					forceVectorY = 0;
					isSkillStart = false;
					currentHitCount ++; // for ignore such as this.
					enemySkillHittedMotion(false, 1);
				}
			}
		}
	}
	// for skill processes.
	protected virtual void enemySkillHittedMotion(bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false)
	{
		// Applies one skill hit to up to targetingCount living enemies from getHitEnemyList,
		// dividing the damage by damageDevide.
		bool canStart = true;
		
		if( canStart && isAirboneCheck )
		{
			canStart = isAirboneNow();
		}
		
		bool isSkillSuccess = false;
		// A dead unit, or one showing the perfect-cancel effect, deals no damage, but the pause is
		// still released below.
		if( currentState != UNIT_STATE.DEAD && canStart && !isShowPerfectCancelEffect ) // 즉시ps용 추가
		{
			// play sound
			playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.BOOMSOUND);
			
			// camera shake
			parentBattle.shakeCamera(_atkModelManager.currentSkillModel.cameraShakeType);
			
			BetterList<UnitManager> hitEnemyList = getHitEnemyList();
			if( hitEnemyList != null )
			{
				UnitManager itemHitter = null;
				for( int i = 0 ; i < hitEnemyList.size && i < _atkModelManager.currentSkillModel.targetingCount ; ++i )
				{	
					itemHitter = hitEnemyList[i];
					
					if( itemHitter != null && itemHitter.CurrentState != UNIT_STATE.DEAD )
					{
						// isHitAndCritical returns 2 for a critical, other positive values for a
						// hit, -2 for guard, -1 for immune and anything else for a miss.
						int isSkillHitted = UnitFactory.isHitAndCritical(this, _atkModelManager.currentSkillModel, itemHitter);
						if( isSkillHitted > 0 )
						{
							// initialize passive invoke.
							itemHitter.passiveManager.passiveOnHitted(this);
							itemHitter.passiveManager.passiveOnImSkillHitted();
							
							bool isCri = isSkillHitted == 2;
							if( isCri )
							{
								_passiveManager.passiveOnAttackCri();
							}						
							
							int realDamage = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, itemHitter, isCri);
							if( damageDevide > 1 )
							{
								// Integer division, so small damage can round down to 0; for
								// example 10 / 4 = 2.
								realDamage = realDamage / damageDevide;
							}					
							
							//passive vamp works
							doVamp(this, itemHitter, _atkModelManager.currentSkillModel, realDamage);
							
							doSkillOptionOnHitted(this,_atkModelManager.currentSkillModel, realDamage);
							
							// do some motion of hitter
							itemHitter.hittedMotion(this,_atkModelManager.currentSkillModel, realDamage, isCri, true, true, forceVectorX, forceVectorY );						
							
							// 스킬이 끝나는 종료 모션에서는 애초에 currentHitCount가 SKILL_MAXCOUNT가 되므로 아래 IF문이 true가 됨.
							if( currentHitCount == SKILL_MAXCOUNT )
							{
								// invoke passive all attack.
								passiveManager.passiveOnAllAttack(itemHitter);
							}
							
							if( isSpecial )
							{
								// invoke passive all attack.
								passiveManager.passiveOnSpecialTimingAttack(itemHitter);
							}
							
							// 다음거 할 수 있도록 풀슬로다운 바로 실행시킴.
							releaseSkillPause();	
							
							// to know hitted.
							isSkillSuccess = true;
						}
						else if( isSkillHitted == -2 )
						{
							// enemy is guard.
							itemHitter.perfectGuardMotion();
						}
						else if( isSkillHitted == -1 )
						{
							// enemy is immune.
							itemHitter.immuneMotion();
						}
						else
						{
							// enemy is miss.
							itemHitter.evadeMotion(true);
						}
					}
				}
			}
		}
		
		// Releases the skill pause even when every target missed, so the skill never stays paused.
		if( !isSkillSuccess )
		{
			releaseSkillPause();
		}
	}
}
