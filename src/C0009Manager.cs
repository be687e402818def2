/*
 * Gives a unit a skill that lands several evenly spaced hits in a short window after shot time and
 * splits the damage among them. The window is 0.4s long with a hit every 0.12s, giving
 * (int)(0.4/0.12) = 3 hits. The first call works these values out; later frames fire hits as they
 * fall due, or all remaining hits once the window is over. On the player side the dark layer is
 * hidden and the camera zooms out 0.3s before the first hit. A skill-use particle effect is added
 * on each cast, and its speed follows the skill animation timescale.
 */
using UnityEngine;

public class C0009Manager : UnitManager
{
	private float continueHitDelay = 0.12f;
	private float continueStartTime,continueEndTime;
	private int currentHitCount ;
	private int maxContinueHitCount;
	private bool isFirstCall;

	private GameObject skillUseEffectObj;
	protected override void startSkillAni()
	{
		base.startSkillAni();
		// Each cast starts counting hits from the first.
		currentHitCount =0;

		skillUseEffectObj = CommonPool.AddChild(aniObj,UnitFactory.getSkillUseEffectPrefabPath(baseStatModel.prefabs) );
		// Placed at a fixed offset under aniObj; a new effect is added on every cast.
		skillUseEffectObj.transform.localPosition = new Vector3(400,150 ,-1);
	}

	protected override void changeSkillAniTimescale(float timescale)
	{
		base.changeSkillAniTimescale(timescale);
		
		if(skillUseEffectObj!= null && !isEnemy)
		{
			ParticleSystem[] allParticleSystem = skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem p in allParticleSystem)
			{
				p.playbackSpeed = timescale;
			}
		}
	}

	protected override void checkSkillActionOnFrame()
	{
		// isFirstCall is not cleared in this class, so the window and hit count are computed once
		// per unit and reused.
		if(!isFirstCall)
		{
			continueStartTime = _atkModelManager.currentSkillModel.shotTimeAfterSkillStart;
			continueEndTime = _atkModelManager.currentSkillModel.shotTimeAfterSkillStart+0.4f;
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
				
				parentBattle.changeLayerForSkill(this, false);
				resumeAfterSkillStart();
			}

			if(isResumeSkill)
			{
				// With continueStartTime 1.0 this fires at 0.7s, once per skill because of
				// isPerfectCancelZoomOuted.
				if(!isPerfectCancelZoomOuted && skillAniEntry.Time>= (continueStartTime-0.3f))
				{
					parentBattle.showSkillDarkLayer(false);
					parentBattle.perfectCancelZoomOut();
					isPerfectCancelZoomOuted =true;
				}

				if(currentTime>= continueEndTime)
				{
					// A frame at or past the window's end fires every remaining hit at once, so
					// all 3 land even on a slow frame.
					while(currentHitCount<maxContinueHitCount)
					{
						enemySkillHittedMotion();
						currentHitCount++;
						if(currentHitCount ==1)
						{
							// The skill pause is released after the first hit only.
							releaseSkillPause();
						}
					}
					
					isSkillStart = false;
					isResumeSkill =false;
				}
				else if(currentTime>= continueStartTime && currentTime <continueEndTime)
				{
					// Hit n is due at continueStartTime + 0.12 * n; with a start of 1.0 the three
					// hits come at 1.0, 1.12 and 1.24.
					if(currentHitCount<maxContinueHitCount && currentTime>= continueHitDelay* currentHitCount + continueStartTime)
					{
						enemySkillHittedMotion();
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
					enemySkillHittedMotion();
					currentHitCount++;
				}
				
				isSkillStart = false;
			}
			else if(currentTime>= continueStartTime && currentTime <continueEndTime)
			{
				if(currentHitCount<maxContinueHitCount && currentTime>= continueHitDelay* currentHitCount + continueStartTime)
				{
					enemySkillHittedMotion();
					currentHitCount++;
				}
			}
		}
	}
	
	protected override void enemySkillHittedMotion(bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false)
	{
		playUnitSound(_atkModelManager.currentSkillModel,SOUND_TYPE.BOOMSOUND); 
		
		// While the unit is dead or isShowPerfectCancelEffect is set, the sound plays but no
		// damage is dealt.
		if(currentState != UNIT_STATE.DEAD && !isShowPerfectCancelEffect)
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

							// The damage is divided by the hit count rather than by damageDevide;
							// 100 becomes 33 per hit through integer division.
							damage /= maxContinueHitCount;
							doVamp(this, enemy, _atkModelManager.currentSkillModel,damage);
							
							// Only the first hit (currentHitCount 0) passes true for the fifth
							// argument and triggers the attack passives.
							if(currentHitCount ==0)
							{
								enemy.hittedMotion(this,_atkModelManager.currentSkillModel, damage , 
								                   isCritical,true,
								                   true);
								passiveManager.passiveOnAllAttack(enemy);
								
								if(isSpecial)
								{
									passiveManager.passiveOnSpecialTimingAttack(enemy);
								}
							}
							else
							{
								enemy.hittedMotion(this,_atkModelManager.currentSkillModel, 
								                   damage , 
								                   isCritical,false,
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
