/*
 * Drives a ranged unit whose shots are launched by a coroutine that reads its settings from
 * fields. shotC0090Bullet stores the delay, decoration flag, skill flag, damage divisor and
 * offsets, then starts startAttackAction; the frame checks set isNormalAtk beforehand to pick the
 * branch. A normal attack waits 0.25 s and gives a Bullet3DManager every enemy in range. Each
 * skill shot spawns a BulletC0090Manager, and checkRangeTarget hands it one enemy tagged with a
 * TargetIndex from 101 to 103. A skill fires three shots 0.1 s apart, and startSkillAni resets the
 * shot counter and bullet index before each skill.
 */
using UnityEngine;
using System.Collections;

/**
 * 이런 식으로 정리하는게 제일 낫겠다.
 * 1. bullet은 타겟을 담당하지 않고, manager가 타겟을 정한다.
 * 2. manager는 currentSkillModel의 targetCount보고 타겟을 정한다.
 * 3. manager는 탄 모델 소환전에 타겟의 targetIndex를 직접 채움(타겟 없으면 null).
 * 4. manager는 bullet에 index명령과 함께 타겟 정보를 전달.
 * 5. bullet는 그 타겟을 추적하다 타겟이 사라지지 않는 한, 타격, 또는 탄 소멸까지 수행.
 */
public class C0090Manager : UnitManager
{
	/// <summary>
	/// Number of bullets one skill fires; skillShotCount counts up to it.
	/// </summary>
	private const int maxSkillShotCount = 3;
	
	private int skillShotCount = 0;
	/// <summary>
	/// Position of the next skill bullet within the current skill, which checkRangeTarget uses to
	/// pick that bullet's enemy.
	/// </summary>
	private int bulletIndex = 0;
	private BetterList<UnitManager> tempOneUnitList;
	private Bullet3DManager normalAtkBullet;
	private BulletC0090Manager skillAtkBullet;
	/// <summary>
	/// Last spawned bullet object, shared by both branches of the coroutine.
	/// </summary>
	private GameObject item;
	
	/// <summary>
	/// Shot settings copied in by shotC0090Bullet and the frame checks and read later by the
	/// coroutine, so a new shot overwrites the values of one that is still waiting.
	/// </summary>
	private bool isNormalAtk;
	private bool isSkill;
	private float destoryDelay;
	private bool isDeco;
	private float addX ;
	private float addY ;
	
	/// <summary>
	/// Index handed to the skill bullet: 100 goes with the whole range list when no single target
	/// was chosen, and 101 to 103 mark the enemy picked for that bullet.
	/// </summary>
	private int shotTargetIndex = 100;	
	private int damageDevide = 1;	
	
	public C0090Manager() : base()
	{
		
	}
	
	protected override void startSkillAni()
	{
		base.startSkillAni();
		
		// Each skill starts from its first shot and first bullet slot.
		skillShotCount = 0;
		
		bulletIndex = 0;
	}
	
	//0090 only target unit set.
	private void checkRangeTarget(BetterList<UnitManager> rangeUnitList)
	{		
		if( this.isNormalAtk )
		{
			// Normal shots re-initialize the stored normal bullet with the full range list.
			normalAtkBullet.init(this, aniObj.transform.localScale.x, getCommonModel(), rangeUnitList, destoryDelay, isDeco, damageDevide, forceVectorX, forceVectorY, addX, addY );
		}
		else
		{
			// variation bullet only target unit set.
			tempOneUnitList = new BetterList<UnitManager>();
			
			// first of all, set the target unit.
			if( rangeUnitList.size == 1 )
			{
				// With one enemy in range, every skill bullet targets it as 101, and bulletIndex
				// is not advanced.
				UnitManager tempU = rangeUnitList[0];
				tempU.TargetIndex =  101;	
				shotTargetIndex = 101;
				
				tempOneUnitList.Add(tempU);
				skillAtkBullet.init(this, aniObj.transform.localScale.x, getCommonModel(), tempOneUnitList, destoryDelay, isDeco, damageDevide, forceVectorX, forceVectorY, addX, addY, shotTargetIndex );
			}
			else if( rangeUnitList.size == 2 ) 
			{
				// With two enemies, bullets 0 and 1 go to the first enemy as 101 and bullet 2 goes
				// to the second as 102.
				if( bulletIndex == 0 || bulletIndex == 1 )
				{
					UnitManager tempU = rangeUnitList[0];	
					tempU.TargetIndex =  101;	
					shotTargetIndex = 101;
					
					tempOneUnitList.Add(tempU);	
				}
				else if( bulletIndex == 2 )
				{
					UnitManager tempU = rangeUnitList[1];	
					tempU.TargetIndex =  102;	
					shotTargetIndex = 102;
					
					tempOneUnitList.Add(tempU);	
				}
				
				skillAtkBullet.init(this, aniObj.transform.localScale.x, getCommonModel(), tempOneUnitList, destoryDelay, isDeco, damageDevide, forceVectorX, forceVectorY, addX, addY, shotTargetIndex );
				bulletIndex += 1; 
			}		
			else if( rangeUnitList.size > 2 )
			{
				// With three or more enemies, bullet n targets enemy n with index 101 + n, so each
				// of the first three enemies takes one shot.
				if( bulletIndex == 0 )
				{
					UnitManager tempU = rangeUnitList[0];
					tempU.TargetIndex =  101;	
					shotTargetIndex = 101;
					
					tempOneUnitList.Add(tempU);
				}
				else if( bulletIndex == 1 )
				{
					UnitManager tempU = rangeUnitList[1];
					tempU.TargetIndex =  102;	
					shotTargetIndex = 102;
					
					tempOneUnitList.Add(tempU);
				}
				else if( bulletIndex == 2 )
				{
					UnitManager tempU = rangeUnitList[2];
					tempU.TargetIndex =  103;	
					shotTargetIndex = 103;
					
					tempOneUnitList.Add(tempU);
				}				
				
				// A bulletIndex past 2 leaves the one-unit list empty, so the bullet gets the
				// whole range list with index 100.
				if( tempOneUnitList.size == 0 )
				{
					skillAtkBullet.init(this, aniObj.transform.localScale.x, getCommonModel(), rangeUnitList, destoryDelay, isDeco, damageDevide, forceVectorX, forceVectorY, addX, addY, 100 );
				}
				else
				{
					skillAtkBullet.init(this, aniObj.transform.localScale.x, getCommonModel(), tempOneUnitList, destoryDelay, isDeco, damageDevide, forceVectorX, forceVectorY, addX, addY, shotTargetIndex );
				}
				
				bulletIndex += 1;
			}
			else
			{
				// With no enemy in range, the empty list goes through with index 100.
				skillAtkBullet.init(this, aniObj.transform.localScale.x, getCommonModel(), rangeUnitList, destoryDelay, isDeco, damageDevide, forceVectorX, forceVectorY, addX, addY, 100 );			
			}
		}
	}
	
	private string getBulletAnimName( string baseName )
	{
		// The variation suffix is always added: with variation 4, "Sbullet" becomes "Sbullet_4".
		return baseName + "_" + baseStatModel.variationAniNum;
	}
	
	private IEnumerator startAttackAction()
	{
		// A dead unit fires nothing; only the short final wait runs.
		if( currentState != UNIT_STATE.DEAD )
		{
			// initialize passive invoke.
			_passiveManager.passiveOnNormalAttack(null);
			
			// make range object.
			float chargeRate = getChargingRate();
			// The skill path picks its prefab from the unit id and charging rate, and normal shots
			// use the range object path. The branch below follows isNormalAtk, while the prefab
			// and sounds follow isSkill.
			string prefabPath = isSkill ? UnitFactory.getSkillBulletPrefabPath(UnitId, chargeRate) : getRangeObjPath();

			BetterList<UnitManager> hitterList = null;
			
			if( this.isNormalAtk )
			{
				// The normal bullet appears 0.25 s after the shot time, and the fields used for
				// its init are read after this wait.
				yield return new WaitForSeconds(0.25f);
				
				item = CommonPool.AddChild(myTransform.parent.gameObject, prefabPath);
				
				Bullet3DManager bullet = item.GetComponent<Bullet3DManager>();
				
				hitterList = getAllEnemyInsideRange(this, 4000f );
				
				normalAtkBullet = bullet;
				
				normalAtkBullet.init(this, aniObj.transform.localScale.x, getCommonModel(), hitterList, destoryDelay, isDeco, damageDevide, forceVectorX, forceVectorY, addX, addY );
			}
			else
			{
				item = CommonPool.AddChild(myTransform.parent.gameObject, prefabPath);
				// Skill bullets spawn at once with the variation animation, and checkRangeTarget
				// then picks their target and runs their init.
				item.GetComponent<SkeletonAnimation>().AnimationName = getBulletAnimName("Sbullet");
				
				BulletC0090Manager bullet = item.GetComponent<BulletC0090Manager>();
				
				hitterList = getAllEnemyInsideRange(this, 4000f );
				
				skillAtkBullet = bullet;
				
				checkRangeTarget(hitterList);		
			}
			
			if (!isSkill) 
			{		
				// Normal shots play the normal attack model's sounds; skill shots play the current
				// skill model's.
				playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTSOUND);
				playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTVOICE);
			}
			else
			{
				playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTSOUND);
				playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTVOICE);
			}
			
			this.refreshSkillButtonRage();
		}
		
		yield return new WaitForSeconds(0.01f);
	}
	
	protected void shotC0090Bullet(float destoryDelay, bool isDeco = false, bool isSkill = false, int damageDevide = 1, float forceVectorX = 0, float forceVectorY = 0, float addX = 0, float addY = 0  )
	{
		// isNormalAtk is not set here, so callers set it before calling.
		this.isSkill = isSkill;
		this.destoryDelay = destoryDelay; 
		this.isDeco = isDeco; 
		this.damageDevide = damageDevide;
		this.addX = addX; this.addY = addY;
		
		StartCoroutine( this.startAttackAction() );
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
	// base.attackEnemy()를 그대로 호출함.
	protected override void attackEnemy()
	{
		base.attackEnemy();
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
		// Fires once per normal attack, when the animation passes shotTimeAfterSkillStart of the
		// normal attack model; isNormalAtk is raised just before so the coroutine takes the normal
		// branch.
		if( !isNormalAttackHitted && 
			normalAttackAniEntry.Time >= atkModelManager.normalAttackModel.shotTimeAfterSkillStart )
		{
			// give normal param.
			this.isNormalAtk = true;
			
			shotC0090Bullet(0);
			isNormalAttackHitted = true;	
		}
	}	
	
	protected override void checkSkillActionOnFrame()
	{
		// Cleared on each skill frame, so skill shots take the skill branch of the coroutine.
		this.isNormalAtk = false;
		
		if (!isEnemy) 
		{
			if (!isResumeSkill) 
			{
				// Player side: at the resume time the layer is changed and the paused start is
				// resumed before any shot.
				if (skillAniEntry.Time >= atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) 
				{
					isResumeSkill = true;
					
					parentBattle.changeLayerForSkill(this, false);
					
					//released slow motion
					resumeAfterSkillStart();
				}			
			}			
				
			if (isResumeSkill && skillShotCount < maxSkillShotCount) 
			{
				// Each shot fires at shotTimeAfterSkillStart plus 0.1 s times the shots already
				// fired; with a shot time of 1.0, the three shots go at 1.0, 1.1 and 1.2. Each
				// shot divides damage by 3 and passes force 1, 1.
				if (skillAniEntry.Time >= atkModelManager.currentSkillModel.shotTimeAfterSkillStart + skillShotCount * 0.1f) 
				{
					skillShotCount++;
					
					switch( skillShotCount )
					{
					case 1:
						// The first shot also releases the skill pause; each shot passes its own
						// addX and addY pair.
						shotC0090Bullet(0, false, true, 3, 1, 1, -150, 250);
						releaseSkillPause();
						break;
					case 2:
						shotC0090Bullet(0, false, true, 3, 1, 1, -250, 190);
						break;
					case 3:
						shotC0090Bullet(0, false, true, 3, 1, 1, -350, 120);
						// The third shot ends the skill by clearing both flags.
						isResumeSkill = false;
						isSkillStart = false;
						break;
					}
				}										
			} 
		} 
		else 
		{
			// force cancel time check.
			if( canForceCancel )
			{
				// The enemy side skips the resume step; its force-cancel window closes after
				// forceCancelTimeAfterStart of the first skill model.
				if( skillAniEntry.Time >= atkModelManager.skillAttackModel1.forceCancelTimeAfterStart )
				{
					canForceCancel = false;
				}
			}
			
			if( skillShotCount < maxSkillShotCount ) 
			{
				if (skillAniEntry.Time >= atkModelManager.currentSkillModel.shotTimeAfterSkillStart + skillShotCount * 0.1f) 
				{
					skillShotCount++;
					
					switch( skillShotCount )
					{
					case 1:
						// Same three shots as the player side, with positive addX values instead
						// of negative ones.
						shotC0090Bullet(0, false, true, 3, 1, 1, 150, 250);
						releaseSkillPause();
						break;
					case 2:
						shotC0090Bullet(0, false, true, 3, 1, 1, 250, 190);
						break;
					case 3:
						shotC0090Bullet(0, false, true, 3, 1, 1, 350, 120);
						isResumeSkill = false;
						isSkillStart = false;
						break;
					}
				}					
			}
		}
	}
}
