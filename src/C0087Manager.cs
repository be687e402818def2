using UnityEngine;

/// <summary>
/// Charging unit: its normal attack fires three bullets and its skill is 10 equal hits at a tenth
/// of normal damage each.
/// </summary>
public class C0087Manager : UnitChargingManager
{
	/**
	 * 스킬 발동시 연출되는 동작의 총 횟수. - 설계자 지정.
	 */
	private const int SKILL_MAXCOUNT = 10;

	/**
	 * 일반 공격 시 발사된 탄의 수.
	 */
	private int shotedBulletCount = 0;

	// 스킬 판정 횟수에 따른 처리를 별도로 하기 위해 사용하는 변수.
	private int currentHitCount = 0;

	public C0087Manager() : base()
	{
	}

	/***************/
	// 차징.
	/***************/
	protected override void chargingAction()
	{
		base.chargingAction();
		
		// Skill state is reset here because a charge starts the skill.
		currentHitCount = 0;
		forceVectorX = 1;
		forceVectorY = 100;
		
		makeChargingEffect(-27f, 0f);
	}

	/***************/
	// 공격 - 대기 모션.
	/***************/
	// base.enableNormalAttack() 및 base.enableNormalAttackInverse() 그대로 호출함.

	/***************/
	// 공격 - 시작.
	/***************/
	// override 없음.
	
	/***************/
	// 공격 - 공격 명중 시.
	/***************/
	protected override void attackEnemy()
	{
		base.attackEnemy();
		
		shotedBulletCount = 0;
	}
	
	/***************/
	// 공격 - 마무리.
	/***************/
	// base.finishAttack()를 그대로 호출함.

	/***************/
	// 공격 - 강제 종료처리.
	/***********/
	// base.dieAction()를 그대로 호출함.
	
	/***************/
	// 공격 - 대기 모션.
	/***************/
	// base.enableNormalAttack()를 그대로 호출함.
	
	/***************/
	// 공격 - 시작.
	/***************/
	// override 없음.
	
	/***************/
	// 공격 - 마무리.
	/***************/
	// base.finishAttack()를 그대로 호출함.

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
	
	/***************/
	// 기(유닛) 지속 볼.
	/***************/
	protected override void checkNormalAttackActionOnFrame()
	{
		if( !isNormalAttackHitted )
		{
			// 연속기 상태여부에 따라 다르게 작동해야 함.
			if( isPowerNormalAttackActionStarted )
			{
				if( normalAttackAniEntry.Time >= atkModelManager.normalAttackModel.shotTimeAfterSkillStart )
				{
					// 연속기 탄 발사.
					shotBulletParabola();
					isNormalAttackHitted = true;	
				}	
			}
			else
			{
				// Shots fire at shot time, +0.2 and +0.4; shotedBulletCount allows at most one
				// shot per frame, so a frame-rate stall delays the next shot instead of firing
				// several together.
				if( normalAttackAniEntry.Time >= atkModelManager.normalAttackModel.shotTimeAfterSkillStart && shotedBulletCount < 1 )
				{
					// 본격적인 발사.
					shot3DBullet(0.1f, false, false, 3);
					shotedBulletCount ++;
				}
				else if( normalAttackAniEntry.Time >= atkModelManager.normalAttackModel.shotTimeAfterSkillStart + 0.2f && shotedBulletCount < 2 )
				{
					// 본격적인 발사.
					shot3DBullet(0.1f, false, false, 3);
					shotedBulletCount ++;
				}
				else if( normalAttackAniEntry.Time >= atkModelManager.normalAttackModel.shotTimeAfterSkillStart + 0.4f && shotedBulletCount < 3 )
				{
					// 본격적인 발사.
					shot3DBullet(0.1f, false, false, 3);
					isNormalAttackHitted = true;
					// The counter is reset on the last shot so the next normal attack starts from
					// the first bullet again.
					shotedBulletCount = 0;
				}
			}
		}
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
				if( !isPerfectCancelZoomOuted )
				{
					if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f) 
					{					
						// ui process
						parentBattle.showSkillDarkLayer(false);
						parentBattle.perfectCancelZoomOut();
						isPerfectCancelZoomOuted = true;					
					}
				}
				
				if (currentHitCount < SKILL_MAXCOUNT) 
				{
					// Hit n lands at hitTime + (n-1) * 0.2, so 10 hits span 1.8 seconds; the
					// comparison is done in double because 0.2 is a double literal.
					if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart  + currentHitCount * 0.2) 
					{
						currentHitCount ++;
						
						// Finishing state is set before the tenth hit is applied, so that hit
						// carries no knockback.
						if( currentHitCount == SKILL_MAXCOUNT )
						{
							forceVectorX = 0;
							forceVectorY = 0;
							isSkillStart = false;
							isResumeSkill = false;
						}
						enemySkillHittedMotion(false, SKILL_MAXCOUNT);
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
			
			// This outer check is implied by the inner one for the first hit; later hits are
			// limited by the inner check alone.
			if( skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart )
			{
				if (currentHitCount < SKILL_MAXCOUNT) 
				{
					if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart  + currentHitCount * 0.2) 
					{
						currentHitCount ++;
						
						if( currentHitCount == SKILL_MAXCOUNT )
						{
							forceVectorX = 0;
							forceVectorY = 0;
							isSkillStart = false;
							isResumeSkill = false;
						}
						enemySkillHittedMotion(false, SKILL_MAXCOUNT);
					}							
				}
			}
		}
	}
	
	/***************/
	// 변칙 aniName 가공.
	/***************/
	protected override string getAniName( string ani, AttackModel tmpCurrentModel = null, Spine.SkeletonData aniData = null )
	{
		if( tmpCurrentModel == null )
		{
			tmpCurrentModel = atkModelManager.currentSkillModel;
		}
		
		// Only skill2 animations get a variation suffix; for example skill2 with variation 5
		// becomes skill2_5.
		if( ani.StartsWith("skill2") )
			ani += "_" + baseStatModel.variationAniNum;
		
		string aniName = base.getAniName(ani, tmpCurrentModel);
		
		return aniName;
	}
}
