/*
 * Drives a charging sniper unit whose ranged normal attack fires once per swing and whose skill
 * picks the enemy with the lowest maximum HP and resolves a single hit on it.
 * checkSkillActionOnFrame is polled while the skill animation plays. Once the animation passes the
 * model's shot time, it gathers candidates, lets selectSnipeTarget choose one and stores it in
 * snipeTarget. snipeHittedMotion then reads that field to play the flash and apply a hit,
 * critical, guard, immune or evade result. The player and enemy paths differ only in the pause and
 * resume step and the force-cancel window.
 */
using UnityEngine;
using Spine;

public class L005Manager : UnitChargingManager
{
	/// <summary>
	/// Set at shot time by checkSkillActionOnFrame and read by snipeHittedMotion; it is null when
	/// the candidate list was empty.
	/// </summary>
	private UnitManager snipeTarget;

	public L005Manager ()
	{
	}
	
	// 차징 지속
	protected override void chargingAction()
	{
		base.chargingAction ();
		
		// Adds the charging visual on each charging tick, after the base bookkeeping.
		makeChargingEffect(0.0f, 80.0f);
	}	
	
	protected override void checkNormalAttackActionOnFrame ()
	{
		// isNormalAttackHitted limits the bullet to one shot per normal attack, fired once the
		// animation passes rangeObjAppearTime.
		if (!this.isNormalAttackHitted) {
			if (this.normalAttackAniEntry.Time >= this._commonModel.rangeObjAppearTime) {
				this.isNormalAttackHitted = true;
				this.shot3DBullet (0.1f, false, false, 1, 0f, 0f, true);
			}
		}		
	}
	
	/// <summary>
	/// Scans for the smallest calculatedUnitMaxHp; the strict less-than keeps the earliest unit on
	/// ties, so max HPs 900, 500, 500 pick index 1. An empty list returns null.
	/// </summary>
	private UnitManager selectSnipeTarget(BetterList<UnitManager> list)
	{		
		UnitManager target = null;
		int min = int.MaxValue;		
		for(int i=0; i<list.size; i++)
		{					
			if(list[i].commonModel.calculatedUnitMaxHp < min){
				target = list[i];
				min = list[i].commonModel.calculatedUnitMaxHp;
			}
		}
		
		Debug.LogWarning("===select snipe");
		return target;
	}
	
	// 스킬 작동 시 호출되는 메서드
	protected override void checkSkillActionOnFrame ()
	{
		if(!this.isEnemy)
		{
			// Player side only: at resume time the unit leaves the skill layer and the battle
			// resumes.
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
				this.isResumeSkill = true;
				this.parentBattle.changeLayerForSkill(this, false);
				this.resumeAfterSkillStart ();
			}
			if (this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.shotTimeAfterSkillStart) {				
				BetterList<UnitManager> li = null;
				// While blinded, candidates are limited to normal attack range plus blindRange
				// instead of every enemy.
				if(atkModelManager.currentSkillModel.isSkill && bufModel.isBlind)
				{
					li = getAllEnemyInsideRange(_atkModelManager.normalAttackModel.attackRange + bufModel.blindRange);
				}
				else
				{
					li = getAllEnemy(this);
				}
				snipeTarget = selectSnipeTarget(li);
				this.isSkillStart = false;
				// Clearing isResumeSkill here lets the next skill use go through the resume step
				// again.
				this.isResumeSkill = false;
				this.releaseSkillPause();
				snipeHittedMotion();
				
				// The hit effect is placed at the target's position only when a target and its
				// transform exist.
				if(snipeTarget != null && snipeTarget.MyTransform != null)
				{
					GameObject snipeEffect = CommonPool.AddChild(this.parentBattle.getSkillEffectParent().gameObject, UnitFactory.getHitEffectPrefabPath(AttackModel.HITEFFECT_TYPE.L005SKILL));
					snipeEffect.transform.localPosition = snipeTarget.MyTransform.localPosition;
				}
			}
		}
		else
		{
			// Enemy side: after forceCancelTimeAfterStart the skill can no longer be
			// force-cancelled.
			if(this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.forceCancelTimeAfterStart)
			{
				this.canForceCancel = false;
			}
			if (this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.shotTimeAfterSkillStart) {
				BetterList<UnitManager> li = null;
				if(atkModelManager.currentSkillModel.isSkill && bufModel.isBlind)
				{
					li = getAllEnemyInsideRange(_atkModelManager.normalAttackModel.attackRange + bufModel.blindRange);
				}
				else
				{
					li = getAllEnemy(this);
				}
				snipeTarget = selectSnipeTarget(li);
				this.isSkillStart = false;
				this.releaseSkillPause();		
				snipeHittedMotion();
				if(snipeTarget != null && snipeTarget.MyTransform != null)
				{
					GameObject snipeEffect = CommonPool.AddChild(this.parentBattle.getSkillEffectParent().gameObject, UnitFactory.getHitEffectPrefabPath(AttackModel.HITEFFECT_TYPE.L005SKILL));
					snipeEffect.transform.localPosition = snipeTarget.MyTransform.localPosition;
				}
			}
		}
	}
	
	private void snipeHittedMotion()
	{
		playUnitSound(_atkModelManager.skillAttackModel1, SOUND_TYPE.BOOMSOUND);
		parentBattle.shakeCamera(_atkModelManager.skillAttackModel1.cameraShakeType);
		
		GameObject hitObj = CommonPool.AddChild(this.aniContainerObj, "prefabs/battle/skillhitflashPrefab");

		if (!isEnemy)
		{
			// The flash sits 400 units ahead of the unit in its animation container, mirrored for
			// the enemy side.
			hitObj.transform.localPosition = new Vector3(400.0f, 0.0f, -10.0f);
		}
		else
		{
			hitObj.transform.localPosition = new Vector3(-400.0f, 0.0f, -10.0f);
		}

		SkeletonAnimation hitAni = hitObj.GetComponent<SkeletonAnimation>();
		hitAni.state.SetAnimation(0, "2", false);

		// Damage is only resolved while this unit is alive and the chosen target is not dead.
		if (this.currentState != UNIT_STATE.DEAD && snipeTarget != null)
		{
			UnitManager enemy = snipeTarget;

			if(enemy != null && enemy.CurrentState != UNIT_STATE.DEAD)
			{
				int result = UnitFactory.isHitAndCritical(this, this._atkModelManager.currentSkillModel, enemy);
				this.passiveManager.passiveCountDownCri();
				// A positive result is a hit, with 2 meaning critical; -2 is a perfect guard, -1
				// is immune, and anything else is an evade.
				if(result > 0)
				{
					enemy.passiveManager.passiveOnHitted(this);
					enemy.passiveManager.passiveOnImSkillHitted();
					
					bool isCritical = false;
					if(result == 2)
					{
						this.passiveManager.passiveOnAttackCri();
						isCritical = true;
					}
					
					int damage = UnitFactory.calculateDamage(this, this._atkModelManager.currentSkillModel, enemy, isCritical, UnitFactory.ATTACK_TYPE.NONE);
					
					// Vampiric healing uses the final damage, after the critical decision.
					this.doVamp(this, enemy, this._atkModelManager.currentSkillModel, damage);
					
					enemy.hittedMotion(this, this._atkModelManager.currentSkillModel, damage, isCritical, true, true, 0f, 0f, 1f, false, false, false);
					
					this.passiveManager.passiveOnAllAttack(enemy);
				}
				else if(result == -2)
				{
					enemy.perfectGuardMotion();
				}
				else if(result == -1)
				{
					enemy.immuneMotion();
				}
				else
				{
					enemy.evadeMotion();
				}
			}
		}
	}
	
}
