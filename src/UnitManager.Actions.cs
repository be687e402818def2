/*
 * Runs a battle unit's per-frame behaviour and its reactions to being hit. decideNextActionOnFrame
 * is a state machine on currentState: it waits out the attack cooldown, walks toward the lead
 * enemy, attacks through checkCanAttack, stands back up after a knockdown, and calls parentBattle
 * when no enemy is left. hittedByBullet asks UnitFactory whether a hit lands and how much damage
 * it does, fires passive hooks on both units, and applies the result through hittedMotion or a
 * guard, immune or evade motion. forceUnitHit and ForceUnitPos turn knockback into hitMovingVx/Vy
 * unless skill-cancel immunity or knockback immunity blocks it. The set*Damage methods stack
 * skill-scroll bonuses onto shared fields, and the shot methods spawn pooled bullets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using Beebyte.Obfuscator;

public partial class UnitManager : MonoBehaviour {

	#region Add Buf For Skill Scroll

	/// <summary>
	/// Bonuses compound instead of adding. The invoke, hit effect and effect path are replaced by
	/// the latest call.
	/// </summary>
	public void setExtraDamage(float extraPer, BufCompnentData.INVOKE damgeInvoke = BufCompnentData.INVOKE.NONE, string hitEffect = null, string addEffectPath = null)
	{
		isExtraDamageLabel = true;
		// Worked example: an existing 0.2 combined with a new 0.3 gives (1.2 × 1.3) − 1 = 0.56.
		// When the field is still 0, the new value is stored as it is.
		extraDamagePer = extraDamagePer == 0 ? extraPer : (1f + extraDamagePer) * (1f + extraPer) - 1f;
		extraDamageInvoke = damgeInvoke;
		extraHitEffect = hitEffect;
		extraAddEffectPath = addEffectPath;
	}

	/// <summary>
	/// Unlike the percentage setters, the flat true damage replaces any earlier value rather than
	/// combining with it.
	/// </summary>
	public void setTrueDamage(int extraTrueDmg, BufCompnentData.INVOKE damgeInvoke = BufCompnentData.INVOKE.NONE, string hitEffect = null, string addEffectPath = null)
	{
		isExtraDamageLabel = true;
		extraTrueDamage = extraTrueDmg;
		extraDamageInvoke = damgeInvoke;
		extraHitEffect = hitEffect;
		extraAddEffectPath = addEffectPath;
	}

	public void setHpPerDamage(float hpPerDmg, float bonusTime, BufCompnentData.INVOKE damgeInvoke = BufCompnentData.INVOKE.NONE, string hitEffect = null, string addEffectPath = null)
	{
		isExtraDamageLabel = true;
		// Compounds the same way as extraDamagePer. bonusTime always replaces the earlier value.
		aniPerDamage = aniPerDamage == 0 ? hpPerDmg : (1f + aniPerDamage) * (1f + hpPerDmg) - 1f;
		aniPerDamageBonusTime = bonusTime;
		extraDamageInvoke = damgeInvoke;
		extraHitEffect = hitEffect;
		extraAddEffectPath = addEffectPath;
	}

	public void setVampDamage(float vampDmg, BufCompnentData.INVOKE damgeInvoke = BufCompnentData.INVOKE.NONE, string hitEffect = null, string addEffectPath = null)
	{
		isExtraDamageLabel = true;
		// Vampiric percentage compounds: two calls of 0.1 give 1.1 × 1.1 − 1 = 0.21.
		extraVampPer = extraVampPer == 0 ? vampDmg : (1f + extraVampPer) * (1f + vampDmg) - 1f;
		extraDamageInvoke = damgeInvoke;
		extraHitEffect = hitEffect;
		extraAddEffectPath = addEffectPath;
	}

	#endregion

	public void setMaxContinueHitCount(int value)
	{
		MAX_CONTINUE_HIT_COUNT = value;
	}

	virtual public void hittedByBullet(UnitManager attacker, AttackModel attackerAttackModel, int damageDevide = 1, float customVectorX = 0.0f, float curtomVectorY = 0.0f, float hitPoint = 1f, bool isShowHitEffect = true, bool isStack = false)
	{
		// Encoding of hitState: a value above 0 is a hit, and 2 means a critical hit. −2 is a
		// perfect guard, −1 is immunity, and anything else is an evade.
		int hitState = UnitFactory.isHitAndCritical(attacker, attackerAttackModel, this);
		
		// Runs on every attempt, including misses, guards and immunity.
		attacker.passiveManager.passiveCountDownCri();

		if(hitState > 0)
		{
			_passiveManager.passiveOnHitted(attacker);
			
			if(attackerAttackModel.isSkill)
				_passiveManager.passiveOnImSkillHitted();
			
			bool isCritical = hitState == 2;
			if(isCritical)
			{
				attacker.passiveManager.passiveOnAttackCri();
			}
			
			int totalDamage = 0;
			
			totalDamage = UnitFactory.calculateDamage(attacker, attackerAttackModel, this, isCritical);
			
			
			// Integer division, so 1000 split three ways gives 333 per hit. A divisor of 1 or less
			// leaves the damage whole.
			if(damageDevide > 1)
			    totalDamage /= damageDevide;
			
			// Life steal is taken from the damage after it has been split, and before hittedMotion
			// applies it.
			doVamp(attacker, this, attackerAttackModel, totalDamage);

			hittedMotion(attacker, attackerAttackModel, totalDamage, isCritical, true, isShowHitEffect, customVectorX, curtomVectorY, hitPoint, false, isStack);
			
			attacker.passiveManager.passiveOnAllAttack(this);

			// After hittedMotion, this checks whether a skill from the unit with this id has just
			// killed this unit. If so, it registers a skill pause and starts delayRelease.
			if(attackerAttackModel.isSkill && attacker.commonModel.unitId.CompareTo("C0011") == 0 && currentState == UNIT_STATE.DEAD)
			{
				isSkillPauseRegister = true;
				StartCoroutine(delayRelease());
			}
		}
		else if(hitState == -2)
		{
			perfectGuardMotion();
		}
		else if(hitState == -1)//면역일 경우
		{
			immuneMotion();
		}
		else
		{
			evadeMotion();
		}
	}

	IEnumerator recoverColor()
	{
		// WaitForSeconds already runs in scaled time, and the wait is also multiplied by
		// Time.timeScale. The colour is restored afterwards. Only red, green and blue are copied;
		// alpha is left as it is.
		yield return new WaitForSeconds(UnityEngine.Time.timeScale*0.4f);
		mainAni.skeleton.r = currentColor.r;
		mainAni.skeleton.g = currentColor.g;
		mainAni.skeleton.b = currentColor.b;
	}

	void Awake()
	{
		myTransform = transform;
		// Expects a child named "animMon" whose first child carries the SkeletonAnimation.
		// _originalScale records that object's starting local scale.
		aniContainerTran = myTransform.FindChild("animMon");
		aniContainerObj = aniContainerTran.gameObject;
		aniObj = myTransform.FindChild("animMon").GetChild(0).gameObject;
		mainAni = aniObj.GetComponent<SkeletonAnimation>();
		_originalScale = mainAni.transform.localScale;
		
		// HittedPos is optional. hittedPosObj stays unset when the child is missing.
		if(transform.FindChild("animMon/HittedPos") != null)
			hittedPosObj = transform.FindChild("animMon/HittedPos").gameObject;
	}

	public void setRunAction(bool isRun)
	{
		if(isRun) {
			//현재 상태가 스킬 어택킹이면 레이어를 다시 잡아준다.
			if(currentState == UNIT_STATE.SKILL_ATTACKING) {
				parentBattle.changeLayerForSkill(this, false);
			}
			
			setMainAniRun();
			// decideNextActionOnFrame returns early in FIRST_MOVING, so movement in this state is
			// driven elsewhere. Mana regeneration is switched off for the run.
			currentState = UNIT_STATE.FIRST_MOVING;
			isManaRegen = false;
		} else {
			// STAND is the state where decideNextActionOnFrame looks for a target.
			currentState = UNIT_STATE.STAND;
		}
	}
	
	public SkillButtonManager getSkillButtonManager()
	{
		return skillButtonManager;
	}

	virtual public void setSkillButtonManager(SkillButtonManager buttonManager, int unitNum)
	{
		// Only units with a first skill model get bound to a button. The button receives this unit
		// and its maximum cooldown.
		if (_atkModelManager.skillAttackModel1 != null) {
			skillButtonManager = buttonManager;
			skillButtonManager.setUnitManager(this, getSkillMaxCoolTime ());
		
			if(hasStackPassive)
			{
				skillButtonManager.addStackIndicator ();
			}
		}
		
		// Base rage is added for every non-enemy unit, whether or not it has a skill button.
		if(!isEnemy)
		{
			addBaseRage ();
		}
	}

	virtual public void useSkill(int pileCount = 1)
	{
		// The skill is refused while dead, already using a skill, under any crowd-control state,
		// waiting for resurrection, or when there is no skill model.
		if(currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.SKILL_ATTACKING && currentState != UNIT_STATE.STUN && currentState != UNIT_STATE.FROZEN && currentState != UNIT_STATE.FEAR && currentState != UNIT_STATE.STONE_CURSE && currentState != UNIT_STATE.JULIANA_PARALIZE &&
		   currentState != UNIT_STATE.WAITING_RESURRECTION && _atkModelManager.skillAttackModel1 != null)
		{
			currentEnemyUnit = getLeadEnemy();
			// A missing target is allowed for skills with range 0 and for charging units.
			if(currentEnemyUnit != null || _atkModelManager.skillAttackModel1.attackRange == 0 || commonModel.isChargingUnit)
		    {
				shotSkill();
		    }		
		}
	}
	
	void checkDuplicateMove()
	{
		if(isDuplicateMoveReserve)
		{
			doDuplicateMove();
		}
	}

	void doDuplicateMove()
	{
		// The frame loop returns early in DUPLICATE_MOVING, so the tweens alone move the unit
		// until duplicateTweenComplete runs.
		currentState = UNIT_STATE.DUPLICATE_MOVING;

		// Ping-pong z rotation that makes the unit wobble while it changes lane.
		iTween.RotateTo(gameObject, iTween.Hash("name", "duplicate", "z", -3, "islocal", true, "looptype", iTween.LoopType.pingPong, "time", 0.08f, "easetype", iTween.EaseType.linear));
		// Depth z is y / LINE_Y_GAP, the same rule the manual lane shift in BATTLE_MOVING uses. On
		// completion, iTween calls duplicateTweenComplete by name.
		iTween.MoveTo(gameObject, iTween.Hash("y", _duplicateTargetY, "z", _duplicateTargetY / LINE_Y_GAP, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.linear, "oncompletetarget", gameObject, "oncomplete","duplicateTweenComplete"));
	}
	
	/// <summary>
	/// iTween reaches this method through the "duplicateTweenComplete" string passed in
	/// doDuplicateMove, so the name must match that string.
	/// </summary>
	[SkipRename]
	private void duplicateTweenComplete()
	{
		// Stops the looping wobble and squares the rotation back to zero before the state is
		// changed.
		iTween.Stop(gameObject, "rotate");
		transform.localRotation = Quaternion.Euler(Vector3.zero);
		duplicateMoveFinished();
	}

	void duplicateMoveFinished()
	{
		// A skill charge or skill attack that started during the move is kept. Otherwise the unit
		// returns to waiting for its next attack.
		if(currentState != UNIT_STATE.SKILL_CHARGING && currentState != UNIT_STATE.SKILL_ATTACKING)
			currentState = UNIT_STATE.WAITING_ATTACK;
		
		isDuplicateMoveReserve = false;
	}
	
	void checkCanAttack()
	{
		//pvp가 아닐경우
		if(isEnemy && !isPvpUnit)
		{
			// Only non-PvP enemy units trigger skills on their own here. Player units and PvP
			// units always make a normal attack.
			if(enemyCanUseSkillOnNextFrame && !bufModel.isSilence)
			{
				//aimcontrol일 경우
				if(commonModel.isAimControlUnit)
				{
					//첫프레임엔 딜레이 준다.
					if(!isDelayAimShotSkill)
					{
						// Aim-control skills take two passes. The first sets a 1.5 s wait, which
						// WAITING_ATTACK counts down before calling back. The second pass then
						// fires the skill and clears the delay flag.
						normalAttackWaitingDelta = 1.5f;
						isDelayAimShotSkill = true;
						
						if(_isShowSkillWarning)
							showSkillWarning();
						
						passiveManager.passiveOnImSkillWarning();
					}
					else
					{
						shotSkill();
						enemyCanUseSkillOnNextFrame = false;
						isEnemyShotSkill = true;
		
						isDelayAimShotSkill = false;
					}
				}
				else
				{
					// Without aim control the skill fires at once, and the warning and passive
					// hook follow in the same call.
					shotSkill();
					enemyCanUseSkillOnNextFrame = false;

					if(_isShowSkillWarning)
						showSkillWarning();
					
					passiveManager.passiveOnImSkillWarning();
					isEnemyShotSkill = true;
				}
			}
			else
			{
				attackEnemy();
			}
		}
		else
		{
			attackEnemy();
		}	
	}

	void decideNextActionOnFrame()
	{
		// Forces track 0 to timescale 0 on every frame, so the unit holds its pose while frozen,
		// petrified or paralysed.
		if(currentState == UNIT_STATE.FROZEN || currentState == UNIT_STATE.STONE_CURSE || currentState == UNIT_STATE.JULIANA_PARALIZE)
		{
			if(mainAni != null && mainAni.state != null && mainAni.state.GetCurrent(0) != null && mainAni.state.GetCurrent(0).TimeScale != 0.0f)
			{
				mainAni.state.GetCurrent(0).TimeScale = 0.0f;
			}
		}

		// These states are driven by other code, such as tweens, knockback or death. The pause
		// above has already been applied before this return.
		if(currentState == UNIT_STATE.FIRST_MOVING || currentState == UNIT_STATE.DEAD || currentState == UNIT_STATE.FROZEN || currentState == UNIT_STATE.STUN || currentState == UNIT_STATE.FEAR || currentState == UNIT_STATE.DUPLICATE_MOVING || currentState == UNIT_STATE.BATTLE_FINISH ||
		   currentState == UNIT_STATE.HITTING || currentState == UNIT_STATE.STONE_CURSE || currentState == UNIT_STATE.WAITING_RESURRECTION || currentState == UNIT_STATE.JULIANA_PARALIZE)
			return;
		
	    if(currentState == UNIT_STATE.NORMAL_ATTACKING)
	    {
			//일반 공격중 currentEnemyUnit이 없거나 죽었을 때, 혹은 현재 부활 대기 상태일 때
			if(currentEnemyUnit == null || currentEnemyUnit.CurrentState == UNIT_STATE.DEAD || currentState == UNIT_STATE.WAITING_RESURRECTION)
			{
				// When the target is gone, a new lead enemy is taken if it is within range.
				UnitManager _tmpEnemy = getLeadEnemy();
				//맞은 유닛이 다른 유닛들이 공격할 수 있는 유닛이라면, 해당하는 유닛을 setting한다.
				if(_tmpEnemy != null && isInsideAttackRangeGivenEnemy(_tmpEnemy))
				{
					currentEnemyUnit = _tmpEnemy;
				}
				else if(!isNormalAttackHitted && !_atkModelManager.normalAttackModel.needAttackTween)
		    	{
		    		// Otherwise an attack that has not hit and needs no tween is dropped. Setting
		    		// the cooldown to 0 lets the next WAITING_ATTACK frame attack at once.
		    		isNormalAttackStart = false;
		    		normalAttackWaitingDelta = 0f;
		    		currentState = UNIT_STATE.WAITING_ATTACK;
		    		setMainAnimation(0, getAniName("stand"), true, bufModel.slowRate);
		    	}
			}			
	    }
	    else if(currentState == UNIT_STATE.WAITING_ATTACK) 
		{
			// The target is re-chosen on every frame, so the lead enemy can change between
			// attacks.
			currentEnemyUnit = getLeadEnemy();

			if(currentEnemyUnit != null && currentEnemyUnit.CurrentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.WAITING_RESURRECTION)
		    {
				//자기 attackrange 에 모든 것이 들어왔는가 
				if(isInsideAttackRange (0))
				{
					// normalAttackWaitingDelta is the attack cooldown. The unit attacks only once
					// it reaches 0; until then it counts down and may run a reserved lane change.
					if (normalAttackWaitingDelta <= 0) {
						checkCanAttack ();
					} else {
						normalAttackWaitingDelta -= Time.deltaTime;
						checkDuplicateMove ();
					}
				}
				else
				{
					// The cooldown keeps running while the unit walks back into range.
					normalAttackWaitingDelta -= Time.deltaTime;
					currentState = UNIT_STATE.BATTLE_MOVING;
					setMainAniRun();
				}
		    }
		    else
		    {
		       // No target is left. The unit reports to the battle, and only switches to
		       // BATTLE_FINISH if the battle confirms it is over.
		       parentBattle.battleFinishCallback();
				
		       //적이 죽었으면, 주자가 승리의 포즈를 취하고 다른 유닛들은 제자리에 없를 취하게..?
		       if(parentBattle.getIsBattleFinished())
		       {
		           currentState = UNIT_STATE.BATTLE_FINISH;
					StartCoroutine(delayShowWinAni());
		           checkBattleFinished();
		       }
		    }
	    }
		else if(currentState == UNIT_STATE.SKILL_ATTACKING) 
		{
			// The normal-attack cooldown keeps running during a skill, so the next attack can
			// follow the skill quickly.
			normalAttackWaitingDelta -= Time.deltaTime;

			if(parentBattle.getIsBattleFinished())
		    {
		       currentState = UNIT_STATE.FINISH_ATTACK_ACTION;
		    }
		}
		else if(currentState == UNIT_STATE.FINISH_ATTACK_ACTION)
		{
		    // One-frame bridge from a finished action back to WAITING_ATTACK.
		    currentState = UNIT_STATE.WAITING_ATTACK;
		    normalAttackWaitingDelta -= Time.deltaTime;
		    setMainAnimation(0, getAniName("stand"), true, bufModel.slowRate);
			checkDuplicateMove ();
		}
		else if(currentState == UNIT_STATE.BATTLE_MOVING)
	    {
			if (normalAttackWaitingDelta > 0) {
					normalAttackWaitingDelta -= Time.deltaTime;
			}

			currentEnemyUnit = getLeadEnemy();

			if(currentEnemyUnit != null)
		    {
				// Passes LINE_Y_GAP here, where WAITING_ATTACK passes 0.
				if(isInsideAttackRange(LINE_Y_GAP))
				{
					// The unit reached range, but the cooldown is still running, so it stands and
					// waits instead of attacking.
					if (normalAttackWaitingDelta > 0) {
						currentState = UNIT_STATE.WAITING_ATTACK;
		    			setMainAnimation(0, getAniName("stand"), true, bufModel.slowRate);
					} else {
						checkCanAttack();
					}
				}
				else
				{
					if(mainAni.state.GetCurrent(0).animation.Name.StartsWith("stand")) {
						setMainAniRun();
					}

					Vector3 currentPosition = myTransform.localPosition;

					if(isDuplicateMoveReserve)
					{
						// The lane change runs at a fifth of horizontal speed. With SPEEDX 100 and
						// both rates at 1, that is 20 units per second vertically.
						float calcSpeed = SPEEDX * bufModel.slowRate * bufModel.moveSpeedRate / 5;

						if(currentPosition.y < _duplicateTargetY)
						{
							// An enemy's SPEEDX is negative (setUnitInfo), so subtracting moves it up
							// toward the target as well.
							if(IsEnemy)
							{
								currentPosition.y -= Time.deltaTime * calcSpeed;
							}
							else
							{
								currentPosition.y += Time.deltaTime * calcSpeed;
							}
							
							// Snaps to the target so the unit cannot overshoot it, and ends the
							// reservation.
							if(currentPosition.y >= _duplicateTargetY)
							{
								currentPosition.y = _duplicateTargetY;
								isDuplicateMoveReserve = false;
							}
						}
						else
						{
							if(IsEnemy)
							{
								currentPosition.y += Time.deltaTime * calcSpeed;
							}
							else
							{
								currentPosition.y -= Time.deltaTime * calcSpeed;
							}

							if(currentPosition.y <= _duplicateTargetY)
							{
								currentPosition.y = _duplicateTargetY;
								isDuplicateMoveReserve = false;
							}
						}


						// Keeps depth matched to the lane, as in doDuplicateMove.
						currentPosition.z = currentPosition.y / LINE_Y_GAP;
					}

					// The sign of SPEEDX sets the walking direction, and slow and move-speed rates
					// scale the step.
					currentPosition.x += Time.deltaTime * (SPEEDX*bufModel.slowRate*bufModel.moveSpeedRate);
					myTransform.localPosition = currentPosition;
				}
		    }
		    else
		    {
		       parentBattle.battleFinishCallback();
		       if(parentBattle.getIsBattleFinished())
		       {
		           currentState = UNIT_STATE.BATTLE_FINISH;
					string winAniName = getAniName("winer");
					// Falls back to the stand animation when the unit has no win animation name.
					if(string.IsNullOrEmpty(winAniName)) {
						winAniName = getAniName("stand");
					}
		           setMainAnimation(0,winAniName, true, bufModel.slowRate);
		           checkBattleFinished();
		       }
		    }
	    }
	    else if(currentState == UNIT_STATE.STAND)
	    {
			//적음 찾음
			if(currentEnemyUnit == null)
			{
				// Enemy units only pick player units inside their detect range. Player units take
				// the lead enemy.
				if(isEnemy) currentEnemyUnit = getLeadMyUnitInDetectRange();
				else currentEnemyUnit = getLeadEnemy();
			}
			else if(currentEnemyUnit.CurrentState == UNIT_STATE.DEAD || currentEnemyUnit.CurrentState == UNIT_STATE.WAITING_RESURRECTION)
			{
				if(isEnemy) currentEnemyUnit = getLeadMyUnitInDetectRange();
				else currentEnemyUnit = getLeadEnemy();
			}

			if(currentEnemyUnit != null)
		    {
				if(isInsideAttackRange(0))
				{
	   				attackEnemy ();
				}
				else
				{
					currentState = UNIT_STATE.BATTLE_MOVING;
					setMainAniRun();
				}

				//적은 리브 디텍을 할 수 없는 애들이다. 그렇기에 콜 백이 아니라. 자기가 먼저 리브 디텍을 한다. 허헛..
				if(isEnemy)
				{
					// Calls the detection callback on whichever of the two battle manager types
					// owns this unit. An enemy that spawned off-camera clears isNotInCamera one
					// second later.
					if(parentBattle is BattleManager)
					{
						((BattleManager)parentBattle).enemyDetectMineCallback(this);

						//스폰 문제가 있어서. 나오면 원래대로...
						if(isNotInCamera) {
							StartCoroutine(delaySetInCamera());
						}
					}
					else if(parentBattle is TowerBattleManager)
					{
						((TowerBattleManager)parentBattle).enemyDetectMineCallback(this);

						//스폰 문제가 있어서. 나오면 원래대로...
						if(isNotInCamera) {
							StartCoroutine(delaySetInCamera());
						}
					}
				}
		    }
	    }
		else if(currentState == UNIT_STATE.DOWN)
		{
			// The unit stays down until downDelay runs out. The "up" animation plays only if the
			// skeleton has one, and the delay is reset to 1 s for the next knockdown.
			downDelay -= Time.deltaTime;

			if(downDelay <= 0)
			{
				currentState = UNIT_STATE.STANDUP_ING;

				if(mainAni.skeleton.Data.FindAnimation(getAniName("up")) != null)
				{
					setMainAnimation(0,getAniName("up"), false, 1f);
				}

				downDelay = 1f;
			}
		}
		else if(currentState == UNIT_STATE.STANDUP_ING)
		{
			// After 0.5 s of standing up, the unit goes back to moving and its consecutive-hit
			// count is cleared.
			standupDelay -= Time.deltaTime;

			if(standupDelay <= 0)
			{
				currentState = UNIT_STATE.BATTLE_MOVING;
				continueHittingCount = 0;
				setMainAnimation(0, getAniName("stand"), true, bufModel.slowRate);
				standupDelay = 0.5f;
			}
		}
	}

	IEnumerator delaySetInCamera()
	{
		yield return new WaitForSeconds(1);

		isNotInCamera = false;
		CCLog.LogWarning("detect my unit");
	}

	IEnumerator delayShowWinAni()
	{
		yield return new WaitForSeconds(1);

			// Looks for an animation literally named "winer" in the skeleton. If there is none,
			// the stand animation plays instead.
			if(mainAni.skeleton.data.animations.Find(x => x.name.Equals("winer")) != null)
			{
				setMainAnimation(0,getAniName("winer"), true, bufModel.slowRate);
			}
			else
			{
				setMainAnimation(0, getAniName("stand"), true, bufModel.slowRate);
			}
	}

	public bool isAirboneNow()
	{
		// True only while the unit has been launched into the air and is neither dead nor waiting
		// for resurrection.
		return currentState != UNIT_STATE.DEAD && isHitMovingInAirNow && currentState != UNIT_STATE.WAITING_RESURRECTION;
	}

	virtual protected void forceUnitHit(float x, float y, AttackModel atkModel, UnitManager attacker = null)
	{
		// isHit decides whether the knockback, hit animation and HITTING state are applied at the
		// end.
		bool isHit = true;

		//현재 스킬을 사용하려는 유닛이 넉백 무시 옵션이 있을 시 패스
		bool isAttackerHasIgnoreKnockbackImun = attacker != null && attacker.atkModelManager.currentSkillModel.isSkill && (attacker.pasBufModel.isIgnoreKnockbackImmune || attacker.bufModel.isIgnoreKnockbackImmune);

		// A unit charging or using a skill inside a protecting area buff ignores skill hits,
		// unless the attacker's skill ignores knockback immunity. Non-skill hits and
		// isStopSkillCancel hits still fall through with isHit true.
		if(!isAttackerHasIgnoreKnockbackImun && parentBattle.CheckAreaBuf(this, isEnemy) && (currentState == UNIT_STATE.SKILL_ATTACKING || currentState == UNIT_STATE.SKILL_CHARGING))
		{
			if(atkModel.isSkill && !atkModel.isStopSkillCancel)
			{
				if(skillCancelImmunEffectObj != null)
				{
					if(!skillCancelImmunEffectObj.activeInHierarchy)
						skillCancelImmunEffectObj.SetActive(true);
				}
				else
				{
					//특수업 캔슬 스킬로 이펙트 효과 발살	
					string prefabPath = "prefabs/battle/hiteffect/C0122skillhittedeffectPrefab";
					// The immunity effect is created once, then reactivated on later hits.
					skillCancelImmunEffectObj = NGUITools.AddChild(aniContainerObj, ResourceFactory.Load(prefabPath) as GameObject);
					
					//hittedPosObj가 있으면 위치 핸들
					if(GetHittedPosObj() != null)
					{
						Vector3 pos = GetHittedPos(true);
						// Placed at half the hit point's x and at its depth.
						skillCancelImmunEffectObj.transform.localPosition = new Vector3(pos.x / 2f, 0, pos.z);
					}
				}
				isHit = false;
			}
		}
		else
		{
			// isStopSkillCancel hits push the unit without cancelling its action or playing a hit
			// animation.
			if(atkModel.isStopSkillCancel)
			{
				isHit = false;
				ForceUnitPos(x, y, attacker);
			}
			else
			{
				//스킬 사용중 넉백 무시 패시브가 있을 경우 넉백 무시.
				if(!isAttackerHasIgnoreKnockbackImun && GetHittedPosObj() != null && currentState == UNIT_STATE.SKILL_ATTACKING)
				{
					isHit = false;
				}
				else
				{
					cancelAttack();
				}
			}
		}
		
		if(isHit)
		{
			ForceUnitPos(x, y, attacker);
			
			// A vertical force above LINE_Y_GAP counts as a launch: the unit plays the down
			// animation and becomes airborne. A crowd-controlled unit plays hit then stand instead
			// of down.
			if(hitMovingVy > LINE_Y_GAP)
			{
				if(currentState != UNIT_STATE.STUN && currentState != UNIT_STATE.FROZEN && currentState != UNIT_STATE.PARALIZE && currentState != UNIT_STATE.JULIANA_PARALIZE && currentState != UNIT_STATE.FEAR && currentState != UNIT_STATE.STONE_CURSE)
				{
					setMainAnimation(0, getAniName("down"), false, 1f);
				}
				else
				{
					setMainAnimation(0, getAniName("hit"), false, 1f);
					mainAni.state.AddAnimation(0, getAniName("stand"), true, 0);
				}
				
				isHitMovingInAirNow = true;
				
				continueHittingCount = 0;
			}
			else
			{
				setMainAnimation(0, getAniName("hit"), false, 1f);
				
				isHitMovingInAirNow = false;
			}
			
			// Crowd-control states are kept. Any other state becomes HITTING, which the frame loop
			// skips.
			if(currentState != UNIT_STATE.STUN && currentState != UNIT_STATE.FROZEN && currentState != UNIT_STATE.PARALIZE && currentState != UNIT_STATE.JULIANA_PARALIZE && currentState != UNIT_STATE.FEAR && currentState != UNIT_STATE.STONE_CURSE)
			{
				currentState = UNIT_STATE.HITTING;
			}
		}
	}

	protected void ForceUnitPos(float x, float y, UnitManager attacker = null)
	{
		if(isEnemy)
		{
			destroyEnemySkillWarning();
		}

		//스킬 사용하려는 넉백 무시 패시브 유닛
		bool isAttackerHasIgnoreKnockbackImun = attacker != null && attacker.atkModelManager.currentSkillModel.isSkill && (attacker.pasBufModel.isIgnoreKnockbackImmune || attacker.bufModel.isIgnoreKnockbackImmune);

		if(attacker != null)
		{
			CCLog.Log("UnitManager / ForceUnitPos / target[" + UnitId + "] / attacker[" + attacker.UnitId + "] / isAttackerIsIgnoreKnockback[" + isAttackerHasIgnoreKnockbackImun + "] / isSkill[" + attacker.atkModelManager.currentSkillModel.isSkill + "] / ignore[" + attacker.pasBufModel.isIgnoreKnockbackImmune + "]");
		}

		// Knockback immunity removes horizontal push and caps vertical push at 300, unless the
		// attacker's skill ignores immunity.
		if(isKnockbackImmune() && !isAttackerHasIgnoreKnockbackImun)
		{
			x = 0;
			
			//z축 강제 넉백은 무조건 허용한다.
			if(y > 300)
			{
				y = 300;
			}
		}
		
		Vector2 forceVector = new Vector2(x, y);
		
		// The starting height is recorded only on the first push, so chained hits keep the
		// original ground line.
		if(!isHitMoving)
		{
			hitMovingFirstY = myTransform.localPosition.y;
		}
		
		isHitMoving = true;

		if(isEnemy)
		{
			// Velocities only grow, never shrink. An enemy keeps the larger positive x, so 50
			// followed by a push of 30 stays 50.
			if(hitMovingVx < forceVector.x)
			{
				hitMovingVx = forceVector.x;
			}
		}
		else
		{
			// Player units are pushed the other way and store negative x. At −50, a force of 80
			// makes −80, while a force of 30 changes nothing.
			if(Mathf.Abs(hitMovingVx) < forceVector.x)
			{
				hitMovingVx = -forceVector.x;
			}
		}

		// Vertical velocity likewise keeps the larger of the current value and the new force.
		if(hitMovingVy < forceVector.y)
		{
			hitMovingVy = forceVector.y;
		}
	}

	// The spread of the start x of machine-gun shots; isYDelay spreads their height by as much.
	protected const float defaultBulletXOffsetRange = 20f;

	/// <summary>
	/// Used for both normal and skill bullets. The normal-attack passive hook fires in both cases.
	/// </summary>
	protected void shot3DBullet(float destoryDelay = 0f, bool isDeco = false, bool isSkill = false, int damageDevide = 1, float customVectorX = 0, float customVectorY = 0, bool isPlaySound = true, float targetOffsetY = 0f, float xOffsetRange = 0f, bool isYDelay = false)
	{
		if(this.currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.WAITING_RESURRECTION)
		{
			passiveManager.passiveOnNormalAttack (null);


			float chargingRate = 1f;
			// The charge rate selects the bullet prefab only for skills whose bullet varies with
			// charge.
			if(atkModelManager.currentSkillModel.isVariationMaxBullet) {
				chargingRate = getChargingRate();
			}

			string calcPath = isSkill ? getSkillBulletObjPath(chargingRate) : getRangeObjPath();

			GameObject bullet = null;
			if(calcPath.Length < MAXLINE)
			{
				CCLog.LogError("range obj path not found : " + UnitId + "," + calcPath + "," + _commonModel.grade + "," + gameObject.name);
			}


			// The bullet is taken from CommonPool and placed under this unit's parent.
			bullet = CommonPool.AddChild(myTransform.parent.gameObject, calcPath);

			Bullet3DManager bulletScript = bullet.GetComponent<Bullet3DManager>();

			BetterList<UnitManager> enemyList = null;
			// Every enemy within 4000 units is handed to the bullet as a possible target.
			enemyList = getAllEnemyInsideRange(this, 4000f);
			

			// The x offset is random within ±xOffsetRange, so a range of 20 gives −20 to 20. With
			// isYDelay, the y offset gets the same spread added to targetOffsetY.
			bulletScript.init(this, aniObj.transform.localScale.x, getCommonModel(), enemyList, destoryDelay, isDeco, damageDevide, customVectorX, customVectorY, Random.Range(-xOffsetRange, xOffsetRange), targetOffsetY + (isYDelay ? Random.Range(-xOffsetRange, xOffsetRange) : 0f), isPowerNormalAttackActionStarted);

			if(!isSkill && isPlaySound)
			{
				// Only normal attacks play sounds here. A powered normal attack uses the stack
				// variants.
				if(!isPowerNormalAttackActionStarted)
				{
					playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTSOUND);
					playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTVOICE);
				}
				else
				{
					playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.STACK_SHOTSOUND);
					playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.STACK_SHOTVOICE);
				}
			}

			refreshSkillButtonRage();
		}
	}

	protected void shotParticleBullet(bool isDeco = false)
	{
		AttackModel atkModel = atkModelManager.currentSkillModel; 

		// Variation bullets take their prefab code from the stat model. All others use the unit
		// id.
		string code = (atkModel.isVariationBullet ? baseStatModel.prefabs : UnitId);


		float chargingRate = 1f;
		if(atkModelManager.currentSkillModel.isVariationMaxBullet) {
			chargingRate = getChargingRate();
		}

		GameObject bullet = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(code, chargingRate));
		BulletSkillParticleManager bulletScript = bullet.GetComponent<BulletSkillParticleManager>();

		BetterList<UnitManager> enemyList = null;
		// Targets are limited to the current skill's attack range.
		enemyList = getAllEnemyInsideRange(this, _atkModelManager.currentSkillModel.attackRange);

		bulletScript.init(this, aniContainerTran.localScale.x, _commonModel, enemyList, false);
	}


	virtual protected void startSkillAni()
	{	
		// The entry is kept so a perfect cancel can freeze and resume this animation.
		// skillActionEndHandler runs when it ends.
		skillAniEntry = setMainAnimation(0, getAniName("skill", atkModelManager.skillAttackModel1), false, bufModel.slowRate);
		skillAniEntry.End += skillActionEndHandler;
	}

	public UnitManager getPerfectCancelEnemey()
	{
		return perfectCancelEnemy;
	}

	public void releasePerfectCancelPauseIfNotHitted()
	{
		// Resumes only an animation that pauseSkillForPerfectCancel froze, and never on a dead
		// unit.
		if(CurrentState != UNIT_STATE.DEAD && skillAniEntry != null && isShowPerfectCancelEffect)
		{
			skillAniEntry.TimeScale = 1;
			isShowPerfectCancelEffect = false;
		}
	}

	public void pauseSkillForPerfectCancel()
	{
		if(skillAniEntry != null)
		{
			skillAniEntry.TimeScale = 0;
			isShowPerfectCancelEffect = true;
		}
	}

	virtual protected void calculatePerfectCancel()
	{
		// Only melee units start a perfect cancel, and only when the battle returns an enemy to
		// cancel.
		if(isMeleeUnit)
		{
			perfectCancelEnemy = parentBattle.getPerfectCancelEnemy(this);
			
			if(perfectCancelEnemy != null)
			{
				parentBattle.showPerfectCancelPreEffect();
				
				parentBattle.setPerfectCancelTimescale(true);
				isPerfectCancelPause = true;
				
				// Real time is used because the battle timescale has just been changed.
				perfectCancelStartTime = Time.realtimeSinceStartup;

				parentBattle.showSkillDarkLayer(true);
				
				parentBattle.perfectCancelZoomIn(this);
				isPerfectCancelZoomOuted = false;

				// Freezes the enemy's skill animation for as long as the cancel window lasts.
				perfectCancelEnemy.pauseSkillForPerfectCancel();

				// GetInt returns 0 for a missing key. A player who has not seen the tutorial
				// therefore gets the pause stopped and the tutorial popup, except in the
				// "tutorialbattle" scene.
				int TutorialL = PlayerPrefs.GetInt("PERFECTCANCEL_" + EVNEREN.ServerData.uid);

				if(TutorialL == 0 && (Application.loadedLevelName.CompareTo("tutorialbattle") != 0))
				{
					stopPerfectCancel();
					EVNEREN.ServerData.battleTutorialPopUp(BattlePopUpTutorialManager.TUTORIALTYPE.PERFECTCANCEL, this);
				}

			}
		}
	}

	public void stopPerfectCancel()
	{
		GameObject preObj = getBattle().perfectcancelPreEffectObj;

		if(preObj != null)
		{
			// The pre-effect's UV animation follows the timescale again. resumePerfectCancel sets
			// it back to ignoring the timescale.
			preObj.GetComponentInChildren<NcUvAnimation>().m_bIgnoreTimeScale = false;
		}

		isPerfectCancelPause = false;
	}

	public void resumePerfectCancel()
	{
		GameObject preObj = getBattle().perfectcancelPreEffectObj;
		
		if(preObj != null)
		{
			preObj.GetComponentInChildren<NcUvAnimation>().m_bIgnoreTimeScale = true;
		}

		isPerfectCancelPause = true;
		// Restarts the window timer from the moment of resuming.
		perfectCancelStartTime = Time.realtimeSinceStartup;
	}
}
