/*
 * Drives a unit whose power normal attack summons a helper unit near the lead enemy and waits for
 * it before dealing an area hit around that enemy. Its skill applies a buff or debuff to the
 * current enemy. SetStackAction clears isStackSummoned and requests the summon. SetSummonUnitVari
 * sets the flag once the summoned unit is configured, which releases the WaitForBullet coroutine
 * started from checkNormalAttackActionOnFrame. ManagerStart switches the summon to its stand loop
 * when its entrance animation ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;

public class L011Manager : UnitManager
{
	/// <summary>
	/// Handshake flag between SetSummonUnitVari, which sets it, and WaitForBullet, which waits on
	/// it.
	/// </summary>
	private bool isStackSummoned;

	public L011Manager ()
	{
	}
	
	protected override string getRangeObjPath ()
	{
		string path = _atkModelManager.normalAttackModel.rangeObjPath;
		
		// A power normal attack with a stack bullet uses a separate range object.
		if (isPowerNormalAttackActionStarted == true && _atkModelManager.normalAttackModel.isStackBullet)
		{
			path = "prefabs/battle/RangeObject/L011ST";
		}
		
		return path;
	}
	
	protected override void checkNormalAttackActionOnFrame ()
	{
		if (!this.isNormalAttackHitted)
		{
			if (this.normalAttackAniEntry.Time >= this._commonModel.rangeObjAppearTime)
			{
				this.isNormalAttackHitted = true;
				
				if(isPowerNormalAttackActionStarted)
				{
					// The power attack's area hit is deferred until the summon exists; a plain
					// attack shoots at once.
					StartCoroutine(WaitForBullet());
				}
				else
				{
					this.shotBullet();
				}
			}
		}
		else if (_atkModelManager.normalAttackModel.isMeleeUnit && _atkModelManager.normalAttackModel.needAttackTween && this.isNormalTweenBackStart == false && this.normalAttackAniEntry.Time >= this._atkModelManager.normalAttackModel.tweenBackAniTime)
		{
			// The melee tween back runs once per attack, after the hit and after tweenBackAniTime.
			this.isNormalTweenBackStart = true;
			this.tweenNormalAttackMove(false);
		}
	}
	
	protected override void checkSkillActionOnFrame ()
	{
		if(!this.isEnemy)
		{
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
			{
				this.isResumeSkill = true;
				this.resumeAfterSkillStart();
			}
			
			if (this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
			{
				this.isSkillStart = false;
				this.isResumeSkill = false;
				// Applies the skill's buff or debuff with the current enemy as the target.
				this.calculateBufOrDebuf(this, this._atkModelManager.skillAttackModel1, this.currentEnemyUnit);
				this.releaseSkillPause();
			}
		}
		else
		{
			if(this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
			{
				this.canForceCancel = false;
			}
			
			if(this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && this.isSkillBulletStart == false)
			{
				this.isSkillStart = false;
				this.calculateBufOrDebuf(this, this._atkModelManager.skillAttackModel1, this.currentEnemyUnit);
			}
		}
	}
	
	protected override void SetStackAction (string path)
	{
		UnityEngine.Debug.logger.Log("SetStackAction : "+this.name+" / "+path);
		isStackSummoned = false;
		base.SetStackAction (path);
		List<string> ids = new List<string> ();
		ids.Add ("C0126");
		UnitManager target = parentBattle.getLeadEnemy ();
		// Summons the helper unit with a -100 offset from the lead enemy.
		CallSummonUnit (this, target, -100.0f, ids, true, false);
	}
	
	//Summon되는 유닛에 대한 값을 설정
	protected override void SetSummonUnitVari (UnitManager summoned)
	{
		summoned.getMainAni ().state.SetAnimation (0, "Sbullet", false);
		// ManagerStart runs when the summon's Sbullet animation ends.
		summoned.getMainAni ().state.End += ManagerStart;
		summoned.SetSummonTime (10f);
		isStackSummoned = true;
	}
	
	public override void SetTargetBuf (UnitManager target)
	{
		BufCompnentData bufComponent = new BufCompnentData ();
		// A one-second stun with a success rate of 1.0, so it always applies.
		bufComponent.bufId = "stun";
		bufComponent.parentUnique = "L011stun";
		bufComponent.isBuf = true;
		bufComponent.duration = 1.0f;
		bufComponent.successRate = 1.0f;
		BufFactory.addBufComponent (target, this, bufComponent, false, true, 0);
	}
	
	protected override BetterList<UnitManager>getHitEnemyList()
	{
		BetterList<UnitManager> tempReturn = null;
		
		// Only power normal attacks with a positive nextStackHitArea use the area around the lead
		// enemy; every other case uses the base list.
		if(this.isPowerNormalAttackActionStarted == true && nextStackHitArea > 0 && atkModelManager.currentSkillModel.isSkill == false)
		{
			UnitManager target = parentBattle.getLeadEnemy ();
			tempReturn = getAllEnemyTargetInsideRange(target, nextStackHitArea);
		}
		else
		{
			tempReturn = base.getHitEnemyList();
		}

		return tempReturn;
	}
	
	private void ManagerStart(Spine.AnimationState state, int val)
	{
		// The summon is looked up by id because the End callback receives no unit.
		UnitManager target = summonUnits.Find(x => x.UnitId.Equals("C0126"));
		if(target != null)
		{
			target.getMainAni().state.End -= ManagerStart;
			target.getMainAni().state.SetAnimation(0, "stand", true);
			target.currentState = UNIT_STATE.WAITING_ATTACK;
		}
	}
	
	IEnumerator WaitForBullet()
	{
		// Polls once per frame until the summon is configured.
		while(!isStackSummoned)
		{
			yield return null;	
		}
		
		if(this.nextStackHitArea > 0)
		{
			enemyNormalAreaHittedMotion();
		}
	}
}//end of class
