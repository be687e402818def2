/*
 * Drives a charging unit whose skill drops five explosions and meteor bullets around one target
 * point chosen when the skill starts. startSkillAni fixes targetPosition and spawns the cast and
 * circle effects. checkSkillActionOnFrame then fires one boom every 0.15 seconds, and each boom
 * replaces the list that getHitEnemyList returns. The unit also plays a reflect effect on counter
 * hits. At grade 6 or more it strikes every living enemy once when it dies and uses a separate
 * down animation.
 */
using UnityEngine;

public class L014Manager : UnitChargingManager
{
	protected override void chargingAction()
	{
		base.chargingAction();
		
		makeChargingEffect(-225,340);
	}

	#region skill

	/// <summary>
	/// Units caught by the latest boom; rebuilt by every boomEffect call and returned by
	/// getHitEnemyList.
	/// </summary>
	private BetterList<UnitManager> boomTargetList;

	/// <summary>
	/// Cast and circle effects of the current skill, kept so their particle speed can follow the
	/// skill timescale.
	/// </summary>
	private BetterList<GameObject> effectList;

	/// <summary>
	/// Booms fired so far in this skill, from 0 to 5; it also sets the delay before the next boom.
	/// </summary>
	private int skillBoomCount;
	private Vector3 targetPosition;
	
	#region overide
	protected override void startSkillAni()
	{
		base.startSkillAni();

		// Targets a random enemy inside the skill range; when there is none, it aims 800 units
		// along +x from the unit, whichever side the unit is on.
		BetterList<UnitManager> allEnemycList = getAllEnemyInsideRange(this, atkModelManager.currentSkillModel.attackRange);
		if (allEnemycList != null && allEnemycList.size > 0)
		{
			// Integer Random.Range excludes its upper bound, so any index from 0 to size-1 can be
			// chosen.
			UnitManager enemy = allEnemycList[Random.Range(0,allEnemycList.size)];
			targetPosition = enemy.MyTransform.localPosition;
		}
		else
		{
			Vector3 myPos = myTransform.localPosition;
			targetPosition = new Vector3(myPos.x + 800f, myPos.y, myPos.z);
		}

		// The list is reused across casts and cleared, so only this cast's effects get their speed
		// scaled.
		if (effectList != null)
		{
			effectList.Clear();
		}
		else if (effectList == null)
		{
			effectList = new BetterList<GameObject>();
		}

		GameObject effect1 	= CommonPool.AddChild(aniObj, UnitFactory.getSkillUseEffectPrefabPath(UnitId));
		GameObject effect2 	= CommonPool.AddChild(parentBattle.getUnitContainer(), UnitFactory.get3DEffectPrefabPath(UnitId, EFFECT3D_TYPE.SKILL_CIRCLE));

		// The circle takes the target's x, with y set to 0 and z to -0.1.
		effect2.transform.localPosition = new Vector3(targetPosition.x, 0f, -0.1f);

		effectList.Add(effect1);
		effectList.Add(effect2);

		skillBoomCount = 0;
	}

	protected override void changeSkillAniTimescale(float timescale)
	{
		base.changeSkillAniTimescale(timescale);

		// Only the player side scales its effects' particles; with a timescale of 0.5, every
		// particle in both effects plays at half speed.
		if (isEnemy == false && effectList != null && effectList.size > 0)
		{
			foreach (GameObject effectObj in effectList)
			{
				ParticleSystem[] particleArr = effectObj.GetComponentsInChildren<ParticleSystem>();
				foreach(ParticleSystem particle in particleArr)
				{
					particle.playbackSpeed = timescale;
				}
			}
		}
	}

	protected override void checkNormalAttackActionOnFrame()
	{
		if (isNormalAttackHitted == false && normalAttackAniEntry.Time >= atkModelManager.normalAttackModel.shotTimeAfterSkillStart)
		{
			isNormalAttackHitted = true;
			shot3DBullet(0.3f, false,false,1);
		}
	}

	protected override void checkSkillActionOnFrame()
	{
		if (isEnemy == false)
		{
			if(isResumeSkill == false && skillAniEntry.Time >= atkModelManager.currentSkillModel.resumeTimeAfterSkillStart)
			{
				isResumeSkill = true;
				
				resumeAfterSkillStart();
			}
			
			// Boom n fires at hitTimeAfterAttackStart plus (n-1)*0.15, so the five booms land at
			// +0, 0.15, 0.30, 0.45 and 0.60 seconds.
			if(isResumeSkill == true && skillAniEntry.Time >= atkModelManager.currentSkillModel.hitTimeAfterAttackStart + (skillBoomCount * 0.15f))
			{
				skillBoomCount++;

				switch(skillBoomCount)
				{
				// Each case offsets the boom from the target point; the first case also releases
				// the skill pause and the fifth ends the skill.
				case 1:
					boomEffect(0,112);
					shotMeteo();
					releaseSkillPause();
					break;
				case 2:
					boomEffect(-188,40);
					shotMeteo();
					break;
				case 3:
					boomEffect(-100,-65);
					shotMeteo();
					break;
				case 4:
					boomEffect(130,-65);
					shotMeteo();
					break;
				case 5:
					boomEffect(240,25);
					shotMeteo();
					isSkillStart = false;
					isResumeSkill = false;
					break;
				}
			}
		}
		else
		{
			// Force cancel closes at skillAttackModel1's time, while the boom timing reads
			// currentSkillModel.
			if(canForceCancel == true && skillAniEntry.Time >= atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
			{
				canForceCancel = false;
			}

			if(skillAniEntry.Time >= atkModelManager.currentSkillModel.hitTimeAfterAttackStart + (skillBoomCount * 0.15f))
			{
				skillBoomCount++;
				
				switch(skillBoomCount)
				{
				case 1:
					boomEffect(0,112);
					shotMeteo();
					releaseSkillPause();
					break;
				case 2:
					boomEffect(-188,40);
					shotMeteo();
					break;
				case 3:
					boomEffect(-100,-65);
					shotMeteo();
					break;
				case 4:
					boomEffect(130,-65);
					shotMeteo();				
					break;
				case 5:
					boomEffect(240,25);
					shotMeteo();
					isSkillStart = false;
					break;
				}
			}
		}
	}

	protected override BetterList<UnitManager> getHitEnemyList()
	{
		return boomTargetList;
	}

	#endregion

	private void boomEffect(float x, float y)
	{
		GameObject effectObj = CommonPool.AddChild(parentBattle.getUnitContainer(), UnitFactory.get3DEffectPrefabPath(UnitId, EFFECT3D_TYPE.SKILL_BOOM));
		// Placed at the target plus this case's x and y offset, with z one less than the target's.
		effectObj.transform.localPosition = new Vector3(targetPosition.x + x, targetPosition.y + y, targetPosition.z + -1);

		// The previous boom's list is cleared and dropped so that each boom holds only its own
		// targets.
		if (boomTargetList != null)
		{
			boomTargetList.Clear();
			boomTargetList = null;
		}
		
		if (isEnemy == false)
		{
			// The hit area takes only the x offset, so the y offset moves the effect but not the
			// targets.
			boomTargetList = parentBattle.getAllEnemyInsideRange(targetPosition.x + x, 150);
		}
		else
		{
			boomTargetList = parentBattle.getAllMineInsideRange(targetPosition.x + x, 150);
		}

		enemySkillHittedMotion(false, 10, false);
	}

	private void shotMeteo()
	{
		// Integer Random.Range excludes its max, so the landing point is -100 to 149 in x and 25
		// to 111 in y from the target.
		Vector3 targetPos = new Vector3(targetPosition.x + Random.Range(-100,150), targetPosition.y + Random.Range(25,112), targetPosition.z);

		GameObject meteoObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(UnitId, 1));

		// Spawned 2000 units up at x 0; targetPos goes to the bullet's init.
		meteoObj.transform.localPosition	= new Vector3(0,2000f,-1f);

		BulletDiagonalManager meteoBullet = meteoObj.GetComponent<BulletDiagonalManager>();
		meteoBullet.init(this, aniContainerObj.transform.localScale.x, _commonModel, targetPos, false, false, true, 0, true, 10);
	}

	#endregion

	#region passive

	protected override void passiveOnCounterHit(UnitManager attacker, int damage, AttackModel attackerAttackModel = null)
	{
		// The reflect effect sits 80 units above the animation container's origin and plays once
		// before the base counter logic runs.
		GameObject counterMotionObj = CommonPool.AddChild(aniContainerObj, "prefabs/battle/hiteffect/L014ReflectHittedEffectPrefab");
		counterMotionObj.transform.localPosition = new Vector3(0,80,0);
		counterMotionObj.GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "Sbullet1", false);

		base.passiveOnCounterHit(attacker, damage, attackerAttackModel);
	}

	#endregion

	protected override void die()
	{
		base.die();

		// One-time death strike at grade 6 or more; clearing isOnceSkillOn first stops it from
		// running again.
		if (isOnceSkillOn == true && commonModel.grade >= 6)
		{
			isOnceSkillOn = false;

			AttackModel tmpModel = atkModelManager.normalAttackModel;
			// The normal attack model is flagged as a skill for this strike and set back to false
			// at the end.
			tmpModel.isSkill = true;

			playUnitSound(tmpModel, SOUND_TYPE.BOOMSOUND);
			parentBattle.shakeCamera(tmpModel.cameraShakeType);

			BetterList<UnitManager> tmpEnemyList = getAllEnemy(this);
			if (tmpEnemyList != null)
			{
				UnitManager target = null;
				
				for (int i=0; i< tmpEnemyList.size; i++)
				{
					target = tmpEnemyList[i];

					if (target != null && target.CurrentState != UNIT_STATE.DEAD)
					{
						// A result of 2 is a critical hit and any other positive value a plain
						// hit; -2 is a perfect guard, -1 immunity, and anything else, such as 0,
						// an evade.
						int isCritical = UnitFactory.isHitAndCritical(this, tmpModel, target);
						if (isCritical > 0)
						{
							target.passiveManager.passiveOnHitted(this);
							
							bool isRealCri = false;
							if (isCritical == 2)
							{
								isRealCri = true;
								_passiveManager.passiveOnAttackCri();
							}
							
							// Damage is doubled: a calculated 120 becomes 240 before vamp, skill
							// options and the hit motion use it.
							int damage = UnitFactory.calculateDamage(this, tmpModel, target, isRealCri, UnitFactory.ATTACK_TYPE.NONE) * 2;
							doVamp(this, target, tmpModel, damage);
							doSkillOptionOnHitted(this, tmpModel, damage);

							target.hittedMotion(this, tmpModel, damage, isRealCri, true,true, forceVectorX, forceVectorY);
							
							passiveManager.passiveOnAllAttack(target);
							
							releaseSkillPause();

						}
						else if (isCritical == -2)
						{
							target.perfectGuardMotion();
						}
						else if (isCritical == -1)
						{
							target.immuneMotion();
						}
						else
						{
							target.evadeMotion(true);
						}
					}
				}
			}

			tmpModel.isSkill = false;
		}
	}

	protected override string getAniName(string ani, AttackModel tmpCurrentModel, Spine.SkeletonData aniData)
	{
		if (commonModel.grade >= 6)
		{
			// Only a dead unit's down animation becomes down1; every other name goes through the
			// base logic.
			if (ani.CompareTo("down") == 0 && currentState == UNIT_STATE.DEAD)
			{
				return "down1";
			}
			else
			{
				return base.getAniName(ani, tmpCurrentModel, aniData);	
			}
		}
		else
		{
			return base.getAniName(ani, tmpCurrentModel, aniData);	
		}
	}

}
