/*
 * Fires this unit's bullets and its lightning shot. The skill frame check waits for the resume and
 * shot times, then raises isActionSkill and calls shot3DBullet. That method spawns a pooled
 * bullet, picks its animation, writes a hit effect onto the current skill model and clears the
 * flag. shotBullet sends a power normal attack to a lightning prefab, which a coroutine launches
 * 0.3 s later at the first enemy found; every other shot goes through shot3DBullet. The lightning
 * prefab and target are kept in fields between the call and the coroutine.
 */
using UnityEngine;
using System.Collections;

public class C0088Manager : UnitChargingManager
{
	/***************/
	// 차징.
	/***************/
	protected override void chargingAction()
	{
		base.chargingAction();
		
		makeChargingEffect(-210f, 340f);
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
	// (유닛 지속) 스킬 시작 프레임 관련.
	/***************/
	protected override void checkSkillActionOnFrame()
	{
		// Read once, so every time test in this frame compares against the same animation time.
		float aniTime = skillAniEntry.Time;

		if (!isEnemy) 
		{
			if (!isResumeSkill) 
			{
				// Player side only: until the resume time the skill stays in its paused start.
				// Once that time is reached, changeLayerForSkill is called with false and the
				// paused start is resumed.
				if( aniTime >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart )
				{
					isResumeSkill = true;
					
					parentBattle.changeLayerForSkill(this, false);
					resumeAfterSkillStart();
				}
			}			
			
			if (isResumeSkill) 
			{
				if (aniTime >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart) 
				{
					// The shot runs once the shot time passes. The pause is released first, and
					// isActionSkill is raised so shot3DBullet uses the Sbullet animation and the
					// skill hit effect, then clears the flag again.
					releaseSkillPause();
					
					// for process shot3DBullet -> shotBullet
					isActionSkill = true;
					
					shot3DBullet(0, false, true);
					
					// Both skill flags are cleared right after the single shot, ending the skill
					// state this method drives.
					isSkillStart = false;
					isResumeSkill = false;
				}
			} 			
		} 
		else 
		{
			// force cancel time check.
			if( canForceCancel )
			{
				// The enemy side has no resume step; its force-cancel window closes once the
				// animation passes forceCancelTimeAfterStart of the first skill model.
				if( skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart )
				{
					canForceCancel = false;
				}
			}
			
			// Same shot sequence as the player side, timed only by shotTimeAfterSkillStart.
			if (aniTime >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart) 
			{
				releaseSkillPause();
				
				// for process shot3DBullet -> shotBullet
				isActionSkill = true;
				
				shot3DBullet(0, false, true);
				
				isSkillStart = false;
				isResumeSkill = false;
			}		
		}
	}
	
	/***************/
	// (액션) 스킬 - 발사 관련 라인.
	/***************/
	// override shotBullet to special purpose lightning.
	protected override void shotBullet(bool isDeco = false, int damageDevide = 1)
	{
		// change attack type determine attackModel1 or attackModel2.
		if( isPowerNormalAttackActionStarted )
		{
			// A power normal attack replaces the bullet with lightning. The prefab is loaded into
			// lightingPrefab, enemies within 4000 of range are gathered, and only the first of
			// them is passed on for the delayed launch. With no enemy in range, nothing is
			// launched.
			BetterList<UnitManager> hitterList = null;
			string prefabPath = "prefabs/battle/RangeObject/C0088ST";
			
			hitterList = getAllEnemyInsideRange(this, 4000f );
			
			lightingPrefab = ResourceFactory.Load(prefabPath) as GameObject;
			
			// find first target.
			if( hitterList.size > 0 )
			{
				shotFirstLighting(hitterList[0]);
			}	
		}
		else
		{
			// Any other shot goes through this class's shot3DBullet with no destroy delay, passing
			// the caller's decoration flag and damage divisor.
			shot3DBullet(0, isDeco, false, damageDevide);
		}
	}
	
	protected void shot3DBullet(float destoryDelay, bool isDeco = false, bool isSkill = false, int damageDevide = 1, float customVectorX = 0, float customVectorY = 0, bool isPlaySound = true)
	{
		// Nothing is spawned or played for a dead unit.
		if( currentState != UNIT_STATE.DEAD )
		{
			// initialize passive invoke.
			_passiveManager.passiveOnNormalAttack(null);
			
			// make range object.
			float chargeRate = atkModelManager.currentSkillModel.isVariationMaxBullet ?  getChargingRate() : 1.0f;
			// The charge rate changes the skill bullet path only when the current skill model sets
			// isVariationMaxBullet; otherwise 1.0 is used. Normal shots use the range object path.
			string prefabPath = isSkill ? getSkillBulletObjPath(chargeRate) : getRangeObjPath();
			
			GameObject item = null;
			
			// A path shorter than ten characters is logged with the unit id, grade and object
			// name; the spawn below runs in either case.
			if( prefabPath.Length < 10 )
			{
				CCLog.LogError( "range obj path not found : " + UnitId + "," + prefabPath + "," + _commonModel.grade + "," + gameObject.name);
			}
			
			item = CommonPool.AddChild(myTransform.parent.gameObject, prefabPath);			
			
			// change animation. - for action skill process
			if( isActionSkill )
			{
				// isActionSkill is consumed here: the skill bullet animation and skill hit effect
				// are set, and the flag is reset so the next shot counts as normal.
				item.GetComponent<SkeletonAnimation>().AnimationName = getBulletAnimName("Sbullet");
				
				// rolling back
				isActionSkill = false;
				
				// hit effect setting.
				setHitEffectType(false);
			}
			else if( passiveManager.currentStackData != null )
			{
				// With stack data present, a power normal attack keeps the prefab's own animation
				// and leaves the hit effect as it was; other shots get the normal bullet animation
				// and hit effect.
				if( isPowerNormalAttackActionStarted )
				{
					// charging ani setting.
				}
				else
				{
					item.GetComponent<SkeletonAnimation>().AnimationName = getBulletAnimName("bullet");
					
					// hit effect setting.
					setHitEffectType(true);
				}
			}
			else
			{
				item.GetComponent<SkeletonAnimation>().AnimationName = getBulletAnimName("bullet");
				
				// hit effect setting.
				setHitEffectType(true);
			}	
			
			Bullet3DManager bullet = item.GetComponent<Bullet3DManager>();

			BetterList<UnitManager> hitterList = null;			
			
			// Every enemy inside 4000 of range goes to the bullet as its candidate list, along
			// with the animation object's x scale.
			hitterList = getAllEnemyInsideRange(this, 4000f );
			
			bullet.init(this, aniObj.transform.localScale.x, getCommonModel(), hitterList, destoryDelay, isDeco, damageDevide, customVectorX, customVectorY);		
			
			// Sounds play only for non-skill shots with isPlaySound set; a power normal attack
			// plays the stack variants instead.
			if (!isSkill && isPlaySound) 
			{
				if( !isPowerNormalAttackActionStarted )
				{	
					// play sound and voice
					playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTSOUND);
					playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTVOICE);
				}
				else
				{
					// play extra sound for stack skill
					playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.STACK_SHOTSOUND);
					playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.STACK_SHOTVOICE);
				}
			}
			
			refreshSkillButtonRage();
		}
	}	
	
	/// <summary>
	/// Writes the hit effect onto the shared current skill model, where it stays for later hits
	/// until the next call. Variation numbers other than 4, 5 and 6 leave it unchanged.
	/// </summary>
	private void setHitEffectType( bool isNormalAtk = false )
	{
		if( isNormalAtk )
		{
			if( baseStatModel.variationAniNum == 4 )
			{
				atkModelManager.currentSkillModel.hitEffectType = AttackModel.HITEFFECT_TYPE.C0088ATTACK;
			}
			else if( baseStatModel.variationAniNum == 5 )
			{
				atkModelManager.currentSkillModel.hitEffectType = AttackModel.HITEFFECT_TYPE.C00881ATTACK;
			}
			else if( baseStatModel.variationAniNum == 6 )
			{
				atkModelManager.currentSkillModel.hitEffectType = AttackModel.HITEFFECT_TYPE.C00882ATTACK;
			}
		}
		else
		{
			if( baseStatModel.variationAniNum == 4 )
			{
				atkModelManager.currentSkillModel.hitEffectType = AttackModel.HITEFFECT_TYPE.C0088SKILL;
			}
			else if( baseStatModel.variationAniNum == 5 )
			{
				atkModelManager.currentSkillModel.hitEffectType = AttackModel.HITEFFECT_TYPE.C00881SKILL;
			}
			else if( baseStatModel.variationAniNum == 6 )
			{
				atkModelManager.currentSkillModel.hitEffectType = AttackModel.HITEFFECT_TYPE.C00882SKILL;
			}
		}
	}
	
	//----------
	// util.
	//----------

	private string getBulletAnimName( string baseName )
	{
		// The variation suffix is added only when the normal attack model sets isVariationBullet,
		// even for the Sbullet name; with variation 5, "bullet" becomes "bullet_5".
		if( atkModelManager.normalAttackModel.isVariationBullet )
			return baseName + "_" + baseStatModel.variationAniNum;
		
		return baseName;
	}
	
	//**************** for chain lighting shot. ****************	
	private GameObject lightingPrefab;
	
	private bool isActionSkill = false;

	/// <summary>
	/// Stores the target for the coroutine, which reads tempEndUnit only after its wait, so it uses
	/// whichever target was stored last.
	/// </summary>
	private void shotFirstLighting( UnitManager endUnit )
	{
		// variation remain.
		tempEndUnit = endUnit;
		
		// invoke interval.
		StartCoroutine(stackSkillInterval());
	}
	
	private UnitManager tempEndUnit = null;
	
	private IEnumerator stackSkillInterval()
	{
		yield return new WaitForSeconds(0.3f);
		
		// The start point is the unit's position moved by rangeStartX scaled by the animation
		// object's x scale, added on the player side and subtracted for an enemy. With x 100,
		// rangeStartX 50 and scale 1, a player starts at 150 and an enemy at 50.
		float startX = MyTransform.localPosition.x;
		
		float attackerScale = aniObj.transform.localScale.x;
		
		if( !IsEnemy ) 
		{
			startX += this._commonModel.rangeStartX * attackerScale;
		}
		else 
		{
			startX -= this._commonModel.rangeStartX * attackerScale;
		}
		
		// Y uses the same scaled offset less 83, and z is lowered by 0.1 from the unit's own.
		float startY = MyTransform.localPosition.y + this._commonModel.rangeStartY * attackerScale - 83 ;
		float startZ = MyTransform.localPosition.z - 0.1f;
		
		// as an argument - vector3
		Vector3 beginPos = new Vector3(startX, startY, startZ);
		
		// The lightning is added under the unit's parent object and launched from beginPos to the
		// stored target with no delay.
		GameObject bullet = NGUITools.AddChild(myTransform.parent.gameObject, lightingPrefab );
		BulletLightingManager bulletManager = bullet.GetComponent<BulletLightingManager>();
		
		bulletManager.init(this, tempEndUnit, beginPos, 0 );
		bulletManager.setBulletName("extra");
		bulletManager.setBoomName("empty" );
			
		// play sound and voice
		playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTSOUND);
		playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTVOICE);
	}
	
	/// <summary>
	/// Starts a lightning link from one unit's position to another, with z lowered by 0.1 and the
	/// given delay forwarded to the lightning bullet; each link plays the normal shot sound and
	/// voice.
	/// </summary>
	private void shotChainLighting( UnitManager beginUnit, UnitManager endUnit, float delay )
	{		
		Vector3 beginPos = beginUnit.MyTransform.localPosition;
		beginPos.z -= 0.1f;
		
		GameObject bullet = NGUITools.AddChild(myTransform.parent.gameObject, lightingPrefab );
			
		BulletLightingManager bulletManager = bullet.GetComponent<BulletLightingManager>();
		
		bulletManager.init(this, endUnit, beginPos, delay );
		bulletManager.setBulletName("extra");
		bulletManager.setBoomName("empty");
		
		// play sound and voice
		playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTSOUND);
		playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTVOICE);
	}
}
