/*
 * Drives an aiming unit whose skill drops a bullet object at the aimed x and then deals six timed
 * hits from it. During a power normal attack, its normal hits are split six ways.
 * checkSkillActionOnFrame spawns the bullet and stores its animation entry.
 * checkSkillBulletOnFrame then polls that entry and uses skillHitCount to fire each hit when the
 * bullet animation passes that hit's slot. The skill state is closed by the last bullet hit and by
 * skillActionEndHandler when the main skill animation ends. cancelSkillAttack removes the bullet
 * only if it has not begun hitting.
 */
using UnityEngine;
using Spine;

public class L006Manager : UnitAimManager
{
	/// <summary>
	/// Index of the next bullet hit, reset to 0 each time a bullet is spawned.
	/// </summary>
	private int skillHitCount;
	/// <summary>
	/// Divisor applied to each normal hit's damage while a power normal attack runs.
	/// </summary>
	private int maxPowerNormalHit = 6;
	protected TrackEntry normalBulletAniEntry;
	private GameObject skillBulletObj;

	public L006Manager ()
	{
	}
	
	protected override void checkSkillBulletOnFrame ()
	{
		// Hit n (counting from 0) fires once the bullet animation reaches 0.23 + n*0.15 seconds:
		// 0.23, 0.38, 0.53, 0.68, 0.83 and 0.98. At most one hit is handled per frame, so after a
		// long frame the remaining hits catch up on later frames.
		if(isSkillBulletStart && skillBulletAniEntry != null && skillBulletAniEntry.Time >= 0.23f+skillHitCount*0.15f)
		{
			// The first five hits push targets with force (1, 10); the sixth has no push and ends
			// the skill and bullet state.
			if(skillHitCount < 5)
			{
				this.forceVectorX = 1.0f;
				this.forceVectorY = 10.0f;						
				enemySkillHittedMotion(false, 6, false);
			}
			else
			{
				forceVectorX = 0.0f;
				forceVectorY = 0.0f;
				enemySkillHittedMotion(false, 6, false);
				this.isSkillStart = false;
				if(!isEnemy)
				{
					this.isResumeSkill = false;
				}
				this.isSkillBulletStart = false;
				skillBulletAniEntry = null;
				this.skillBulletObj = null;
			}
			skillHitCount++;
		}
	}
	
	protected override void checkNormalAttackActionOnFrame ()
	{
		if (!this.isNormalAttackHitted)
		{
			if (this.normalAttackAniEntry.Time >= this._commonModel.rangeObjAppearTime)
			{
				this.isNormalAttackHitted = true;
				this.shot3DBullet(0.0f, false, false, 1, 0f, 0f, true);
			}
		}
	}
	
		
	protected override void checkSkillActionOnFrame(){
		if(!this.isEnemy)
		{
			if (!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
			{
				this.isResumeSkill = true;
				this.parentBattle.changeLayerForSkill(this, false);
				this.resumeAfterSkillStart();				
			}
			// The player side fires only after the resume step; isSkillBulletStart keeps the
			// bullet from being spawned twice.
			if(this.isResumeSkill && !this.isSkillBulletStart && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
			{
				this.skillHitCount = 0;
				this.skillBulletObj = CommonPool.AddChild(this.myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(this._commonModel.unitId, 1.0f));

				// The bullet is placed at the aimed x at a fixed height and depth.
				this.skillBulletObj.transform.localPosition = new Vector3(this.aimPos.x, -150.0f, -30.0f);
				
				SkeletonAnimation bulletAni = this.skillBulletObj.GetComponentInChildren<SkeletonAnimation>();
				bulletAni.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
				bulletAni.state.SetAnimation(0, getAniName("Sbullet", this.atkModelManager.skillAttackModel1, bulletAni.skeleton.Data), false);
				bulletAni.Reset();
				// This stored entry is the clock that checkSkillBulletOnFrame times its six hits
				// against.
				this.skillBulletAniEntry = bulletAni.state.GetCurrent(0);
				this.isSkillBulletStart = true;
				
				this.releaseSkillPause();
			}
		}
		else
		{
			if(this.canForceCancel && !this.isSkillBulletStart && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
			{
				this.canForceCancel = false;
			}
			if(!this.isSkillBulletStart && !this.isSkillBulletStart && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
			{
				this.skillHitCount = 0;
				this.skillBulletObj = CommonPool.AddChild(this.myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(this._commonModel.unitId, 1.0f));

				this.skillBulletObj.transform.localPosition = new Vector3(this.aimPos.x, -150.0f, -30.0f);
				
				SkeletonAnimation bulletAni = this.skillBulletObj.GetComponentInChildren<SkeletonAnimation>();
				bulletAni.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
				bulletAni.state.SetAnimation(0, getAniName("Sbullet", this.atkModelManager.skillAttackModel1, bulletAni.skeleton.Data), false);
				bulletAni.Reset();
				this.skillBulletAniEntry = bulletAni.state.GetCurrent(0);
				this.isSkillBulletStart = true;
			}
		}
	}
	
	protected override void skillActionEndHandler(Spine.AnimationState state, int trackIndex)
	{
		if(this.skillAniEntry != null)
		{
			// The End handler is detached before the entry is cleared, so it does not run again
			// for the same animation.
			this.skillAniEntry.End -= new Spine.AnimationState.StartEndDelegate(this.skillActionEndHandler);
			skillAniEntry = null;
		}
		if(this.mainAni.transform.localScale.x != this.OriginalScale.x)
		{
			// The scale tween uses the original x scale for all three axes and runs for 0.5
			// seconds.
			iTween.ScaleTo(this.mainAni.gameObject, iTween.Hash(new object[]{"x", this.OriginalScale.x, "y", this.OriginalScale.x, "z", this.OriginalScale.x, "islocal", true, "time", 0.5f}));
		}
		if(!this.isEnemy)
		{
			this.parentBattle.changeLayerForSkill(this, false);
			this.parentBattle.registerSkillUsing(this, false);
		}
		// A dead unit keeps its DEAD state; any other state becomes FINISH_ATTACK_ACTION.
		if(this.currentState != UnitManager.UNIT_STATE.DEAD)
		{
			this.currentState = UnitManager.UNIT_STATE.FINISH_ATTACK_ACTION;
		}
		this.destroyEnemySkillWarning();
		this.skillActionEndNotify();
	}
	
	protected override void hitEnemyAction(UnitManager enemy)
	{
		// Normal hits are ignored while this unit is dead or in the middle of a skill.
		if(currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.SKILL_ATTACKING)
		{
			if(enemy != null && enemy.CurrentState != UNIT_STATE.DEAD)
			{
				this._passiveManager.passiveOnNormalAttack(enemy);
				int result = UnitFactory.isHitAndCritical(this, this._atkModelManager.currentSkillModel, enemy);
				this.passiveManager.passiveCountDownCri();
				
				if(result > 0)
				{
					enemy.passiveManager.passiveOnHitted(this);
					bool isCritical = false;
					// Criticals are suppressed during a power normal attack.
					if(result == 2 && isPowerNormalAttackActionStarted == false)
					{
						this.passiveManager.passiveOnAttackCri();
						isCritical = true;
					}
					
					int damage = UnitFactory.calculateDamage(this, this._atkModelManager.currentSkillModel, enemy, isCritical, UnitFactory.ATTACK_TYPE.NONE);
					if(this.isPowerNormalAttackActionStarted == true)
					{
						// Integer division: during a power normal attack, 1000 damage becomes 166
						// per hit.
						damage = damage / maxPowerNormalHit;
					}
					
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
				
				if(isPowerNormalAttackActionStarted == true)
				{
					showStackAttackEffectOnHit();
				}
			}
			else if(enemy != null && enemy.CurrentState == UNIT_STATE.DEAD)
			{
				// A target found dead resets the wait before the next normal attack.
				initializeNormalAttackWaitingDelta();
			}
		}
	}
	
	protected override int calculateHitterPassive(int damage)
	{

		// Caps the incoming value at 30% of max HP, floored. With max HP 1234 the cap is 370, so
		// 500 becomes 370 and 200 stays 200.
		int tempResult = Mathf.FloorToInt(commonModel.calculatedUnitMaxHp * 0.3f);

		int result = ((damage > tempResult) ? tempResult : damage);

		return result;
	}
	
	protected override void cancelSkillAttack (string skillCancelStr, bool isForce = false)
	{
		// 전투 끝나면 취소 불가능
		if(this.currentState == UnitManager.UNIT_STATE.BATTLE_FINISH){
			return;
		}
		
		// A non-forced cancel is ignored while super armor is active.
		if(!isForce && this.isSuperArmor()){
			return;
		}
		
		base.cancelSkillAttack(skillCancelStr, isForce);

		//화염구 비주얼 제거.
		if(!this.isSkillBulletStart && this.skillBulletObj != null){
			CommonPool.returnToPool(this.skillBulletObj);
			this.skillBulletObj = null;
		}
	}
}
