/*
 * Handles a unit's death, its per-frame update, and the HP and mana refreshes that trigger
 * passives. checkDead runs the passive hooks for the victim, the attacker and the victim's allies,
 * then either resurrects the unit or calls die. die and forcedDie mark the unit DEAD, notify the
 * battle manager and start a death animation whose End event sets isDeadAlphaChanging. Update then
 * fades the corpse out and destroys it, and each frame it also advances knockback physics, skill
 * and normal-attack timing, the enemy skill cooldown and the summon lifetime. The refresh methods
 * turn HP and mana ratios into passive triggers, most of them one-shot, and into indicator
 * updates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Spine;
using Spine.Unity;
using JsonFx.Json;
using DG.Tweening;
using EVNEREN;
using Carrot;

public partial class UnitManager : MonoBehaviour {
    /// <summary>
    /// Acts only when HP is at or below zero, die has not been called yet and the unit is not
    /// waiting for resurrection. The order is fixed: the victim's own passive, then the attacker's
    /// kill rage and final-hit passives, then the allies' on-ally-dead passives, and last
    /// resurrection or death. die sets isDieCalled, so later calls for the same unit do nothing
    /// here.
    /// </summary>
    protected virtual void checkDead(UnitManager attacker)
    {
        // Like the other death checks, this guard depends on isDieCalled and currentState.
        if (_commonModel.currentHp <= 0 && !isDieCalled && currentState != UNIT_STATE.WAITING_RESURRECTION) {
            if (!isEnemy) {
                // A friendly unit that dies in the middle of its skill has its skill layer
                // switched back before anything else runs.
                if (isSkillStart)
                    parentBattle.changeLayerForSkill(this, false);
            }
            
            passiveManager.passiveOnImDead (attacker);
            // Kill rewards go only to an attacker that exists and is still alive. The extra skill
            // final-hit passive fires only when the attacker's current skill model is a skill.
            if (attacker != null && attacker.CurrentState != UNIT_STATE.DEAD) {
                attacker.addRageEnemyKill();
                attacker.passiveManager.passiveOnFinalHit();
                if (attacker.atkModelManager.currentSkillModel.isSkill)
                    attacker.passiveManager.passiveOnFinalHitSkill ();
            }
            BetterList<UnitManager> units = null;
            // Takes the list for this unit's own side. The loop below skips null entries, dead
            // units and the dying unit itself.
            if (!isEnemy)
                units = parentBattle.getAllMine ();
            else
                units = parentBattle.getAllEnemy ();
            foreach (UnitManager unit in units) {
                if (unit != null && unit.CurrentState != UnitManager.UNIT_STATE.DEAD && unit != this)
                    unit.passiveManager.passiveOnMineDead (this);
            }

            // A positive resurrectionHp buff sends the unit to resurrection instead of die.
            if(bufModel.resurrectionHp > 0) {
                resurrection();
            }
            else {
                die();
            }
            
        }
    }

    /// <summary>
    /// Each call made while beforeDieActionCount is positive uses up one count and runs
    /// SetBeforeDieAction instead of dying. For example, with a count of 2 the first two calls only
    /// trigger the action and the third one goes on. After that, calls for a unit already DEAD or
    /// WAITING_RESURRECTION return at once.
    /// </summary>
    protected virtual void die(){
        if(beforeDieActionCount > 0) {
            beforeDieActionCount--;
            SetBeforeDieAction();
            return;
        }

        if (currentState == UNIT_STATE.DEAD || currentState == UNIT_STATE.WAITING_RESURRECTION) {
            return;
        }
	CCLog.Log("call die()");
        // Tower battle bonus: while the isAniPerDamage buff is active and aniPerDamageBonusTime is
        // positive, that many seconds are added to the battle's time limit and a label such as "5
        // Sec" is shown. The buff flag is cleared first, so the bonus is granted once.
        if(bufModel.isAniPerDamage && aniPerDamageBonusTime > 0 && getBattle() is TowerBattleManager) {
            bufModel.setAniPerDamage(false);
            getBattle().getBattleInterface().addLimitTime(aniPerDamageBonusTime);
            GameObject aniPerDamageEffectObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/timedamagelabelPrefab");
            aniPerDamageEffectObj.GetComponent<BufDamageLabel>().init(aniContainerTran.position, aniPerDamageBonusTime + " Sec");
        }

        // Summoned units skip unregistering the skill pause.
        if (!commonModel.isSummonUnit) {
            parentBattle.registerSkillPause (this, false);
        }
        // The buff model is told about the death, then every AbstractBufComponent on this
        // GameObject is destroyed with false.
        _bufModel.unitDead ();
        AbstractBufComponent[] bufWorkers = this.GetComponents<AbstractBufComponent> ();
        foreach (AbstractBufComponent bufWorker in bufWorkers) {
            bufWorker.destroyBuf(false);
        }

        // Enemy-only cleanup: the skill warning goes back to the pool and any boss effect is
        // destroyed.
        if (isEnemy) {
            destroyEnemySkillWarning();
            if (bossEffectObj != null) {
                Destroy(bossEffectObj);
            }
        }
        if (transcendanceAuraObj != null) {
            Destroy (transcendanceAuraObj);
        }

        isDieCalled = true;
        // Tweens on the object are stopped unless the unit is in one of the listed crowd-control
        // states.
        if (currentState != UNIT_STATE.STUN && currentState != UNIT_STATE.FROZEN && currentState != UNIT_STATE.PARALIZE && currentState != UNIT_STATE.JULIANA_PARALIZE && currentState != UNIT_STATE.FEAR && currentState != UNIT_STATE.STONE_CURSE) {
            iTween.Stop (gameObject);
        }
        currentState = UNIT_STATE.DEAD;
        isManaRegen = false;

	cancelShotSound();

        // If the unit is not being knocked back already, its current y is stored as
        // hitMovingFirstY. Update's airborne physics uses that value as the floor.
        if(!isHitMoving) {
            if(myTransform != null)
                hitMovingFirstY = myTransform.localPosition.y;
        }

        // 죽은 캐릭터가 제자리에서 오른 쪽으로 살짝 미끄러지게
        if (!isHitMovingInAirNow || hitMovingVy < 350f) {
            if (isEnemy) {
                hitMovingVx = 400f;
            }
            else {
                hitMovingVx = -400f;
            }
            hitMovingVy = 350f;
       }
        // Forcing both flags makes sure Update runs the full death arc: up, down to
        // hitMovingFirstY, then sliding.
        isHitMoving = true; // 무조건 밀리게
        isHitMovingInAirNow = true;
        if (isEnemy) {
            // 적이 죽을 시 처리
            parentBattle.enemyDeadCallback(this);
        }
        else {
            // Own units get their alpha reset to 1, because setAlphaWithoutSkillUsing may have
            // dimmed them to 0.4.
            Alpha = 1f;
            // 내가 죽을 시 처리
            parentBattle.myUnitDeadCallback(this);
            if (skillButtonManager != null)
                skillButtonManager.deadCallback();
        }
        currentEnemyUnit = null;
        // A dying summon removes itself from its caster's summonUnits list and then notifies the
        // battle.
        if(commonModel.isSummonUnit) {
            if(summonCaster != null) {
                summonCaster.summonUnits.Remove(this);
            }
            parentBattle.dieSummonUnitCallback(this);
        }
        // A unit that owns live summons passes its new DEAD state on through SetSummonUnitAction.
        if(summonUnits != null && summonUnits.Count > 0) {
            SetSummonUnitAction(currentState);
        }

        StartCoroutine (delayDeadAlphaChangingBackup ());

        // The "down" animation is preferred, with a fallback to "die" when the skeleton has no
        // "down". deadActionComplete on the track's End event starts the fade. An exception is
        // only logged, and the death state set above stays in place.
        string aniName = getAniName ("down");
        if (mainAni != null) {
            try {
                if (mainAni.state.Data.SkeletonData.FindAnimation(aniName) == null) {
                    aniName = getAniName ("die");
                }

                TrackEntry entry = setMainAnimation(0, aniName);
                entry.End += deadActionComplete;
            }
            catch (System.Exception e) {
                CCLog.LogError (e.ToString());
            }
        }
    }

    /// <summary>
    /// Called from Update when HP drops below 1 or a summon's lifetime runs out, and it is public.
    /// Compared with die, it also skips own units once all enemies are dead and forces HP to 0 on
    /// the indicator. It does not destroy buff components, the enemy warning, the boss or aura
    /// effects, does not unregister the skill pause and applies no knockback slide. It plays a
    /// death animation only when the current animation name is not exactly "die" or "down".
    /// </summary>
    public virtual void forcedDie(){
        if(beforeDieActionCount > 0) {
            beforeDieActionCount--;
            SetBeforeDieAction();
            return;
        }
		
        // Once every enemy is dead, own units are not force-killed.
        if (!isEnemy && parentBattle.isEnemyAllDead) {
            return;
        }

        if (currentState == UNIT_STATE.DEAD || currentState == UNIT_STATE.WAITING_RESURRECTION) {
            return;
        }
	CCLog.Log("call forcedDie()");
        if(bufModel.isAniPerDamage && aniPerDamageBonusTime > 0 && getBattle() is TowerBattleManager) {
            bufModel.setAniPerDamage(false);
            getBattle().getBattleInterface().addLimitTime(aniPerDamageBonusTime);
            GameObject aniPerDamageEffectObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/timedamagelabelPrefab");
            aniPerDamageEffectObj.GetComponent<BufDamageLabel>().init(aniContainerTran.position, aniPerDamageBonusTime + " Sec");
        }

        currentEnemyUnit = null;

        _bufModel.unitDead ();

        isDieCalled = true;
        if (currentState != UNIT_STATE.STUN && currentState != UNIT_STATE.FROZEN && currentState != UNIT_STATE.PARALIZE && currentState != UNIT_STATE.JULIANA_PARALIZE && currentState != UNIT_STATE.FEAR && currentState != UNIT_STATE.STONE_CURSE) {
            iTween.Stop (gameObject);
        }
        // HP is set to 0 and the indicator is emptied, so the display matches even when the unit
        // died from summon timeout with HP left.
        _commonModel.currentHp = 0;
        refreshHpIndicator (0f, 0f);
        currentState = UNIT_STATE.DEAD;
        if (isEnemy) {
            // 적이 죽을 시 처리
            parentBattle.enemyDeadCallback(this);
        }
        else {
            Alpha = 1f;
            // 내가 죽을 시 처리
            parentBattle.myUnitDeadCallback(this);
            if (skillButtonManager != null)
                skillButtonManager.deadCallback();
        }
        if(commonModel.isSummonUnit) {
            if(summonCaster != null) {
                summonCaster.summonUnits.Remove(this);
            }
            parentBattle.dieSummonUnitCallback(this);
        }
        if(summonUnits != null && summonUnits.Count > 0) {
            SetSummonUnitAction(currentState);
        }

        StartCoroutine (delayDeadAlphaChangingBackup ());

        string aniName = getAniName ("down");
        // Skips replaying the death animation when the current animation name is "die" or "down".
        // In that case no End handler is attached here.
        if (mainAni != null && mainAni.AnimationName != null && mainAni.AnimationName.CompareTo ("die") != 0 && mainAni.AnimationName.CompareTo ("down") != 0) {
            try {
                if (mainAni.state.Data.SkeletonData.FindAnimation (aniName) == null) {
                    aniName = getAniName ("die");
                }
                TrackEntry entry = setMainAnimation (0, aniName);
                entry.End += deadActionComplete;
            }
            catch (Exception e) {
                CCLog.LogError(e.ToString());
            }
        }
    }

    /// <summary>
    /// Spine End callback. Update then lowers alpha by 1.2 per second, so a corpse at alpha 1
    /// disappears after about 0.83 s.
    /// </summary>
    void deadActionComplete(AnimationState state, int trackIndex){
        isDeadAlphaChanging = true;
    }

    /// <summary>
    /// Has no effect on dead units. true dims the unit to 0.4 and false restores full alpha.
    /// </summary>
    public void setAlphaWithoutSkillUsing(bool isAlpha){
        if (currentState == UNIT_STATE.DEAD) {
            return;
        }
        if (!isAlpha) {
            Alpha = 1f;
        } else {
            Alpha = 0.4f;
        }
    }

    /// <summary>
    /// Changes the list it is given and returns that same list, removing random indices until
    /// targetCount entries remain. For example, 5 units with a target of 2 take three removals. A
    /// list at or below the target comes back untouched.
    /// </summary>
    protected BetterList<UnitManager> pickRandomUnit(BetterList<UnitManager> totalList, int targetCount){
        if(totalList.size <= targetCount) {
            return totalList;
        }
        while(totalList.size > targetCount) {
            int count = totalList.size;
            int pickNum = ServerData.randomRange(0, count);
            totalList.RemoveAt(pickNum);
        }

        return totalList;
    }

    /// <summary>
    /// Looks at enemies within 4000. With none it returns 0, and with one it returns that unit's x.
    /// Otherwise it picks a uniform x between the first and last list entries: x values 300 and
    /// −100 are swapped to give Random.Range(−100, 300). Entries in between are not looked at.
    /// </summary>
    protected float getRandomSkillPosition(){
        BetterList<UnitManager> units = null;
        units = getAllEnemyInsideRange (this, 4000f);

        if (units.size == 0)
        {
            return 0f;
        }

        if (units.size < 2)
        {
            return units[0].MyTransform.localPosition.x;
        }

        float min = units [0].MyTransform.localPosition.x;
        float max = units [units.size - 1].MyTransform.localPosition.x;

        if (min > max)
        {
            float temp = min;
            min = max;
            max = temp;
        }

        float posX = UnityEngine.Random.Range(min, max);

        return posX;
    }

    /// <summary>
    /// Called from Update for own units while a skill pause is registered. The first call only
    /// moves the counter from 0 to 1. The second call clears the registration, resets the counter
    /// and scales the skill animation by 1/SKILL_PAUSE_TIMESCALE.
    /// </summary>
    protected void skillPauseActionOnFrame(){
        if (pauseFrameCounter == 1) {
            isSkillPauseRegister = false;
            pauseFrameCounter = 0;
            changeSkillAniTimescale (1f / AbstractBattleManager.SKILL_PAUSE_TIMESCALE);
        }
        else {
            pauseFrameCounter++;
        }
    }

    /// <summary>
    /// Empty hook that Update calls every frame.
    /// </summary>
    protected virtual void checkUnitSkillStatus(){
        
    }

    /// <summary>
    /// Besides pooling the warning object, this also clears enemyCanUseSkillOnNextFrame.
    /// </summary>
    protected void destroyEnemySkillWarning(){
        if(enemySkillWarningManager!=null){
            CommonPool.returnToPool(enemySkillWarningManager.gameObject);
            enemySkillWarningManager = null;
            enemyCanUseSkillOnNextFrame = false;
        }
    }

    /// <summary>
    /// The warning is placed at y = (unitHeight − 83) × mainAni's x scale, so a height of 200 at
    /// scale 0.5 gives 58.5. z is −0.2.
    /// </summary>
    protected virtual void showSkillWarning(){
        // 적의 필살기사용 경고 ! 인디게이터
        string path = "prefabs/battle/enemyskillwarningPrefab";
        if(path != null){
            GameObject skillWarningObj  = CommonPool.AddChild( aniContainerObj, path);
            skillWarningObj.transform.localPosition = new Vector3(0, (_baseStatModel.unitHeight-83)*mainAni.transform.localScale.x, -0.2f);
            enemySkillWarningManager = skillWarningObj.GetComponent<EnemySkillWarningManager>();
        }
    }

    /// <summary>
    /// While a perfect-cancel pause is running, the rest of Update is skipped. The 0.7 s wait is
    /// measured with realtimeSinceStartup, so Time.timeScale does not affect it. When it ends, the
    /// timescale is restored and the skill's shot sound and voice play.
    /// </summary>
    private void Update() {
        if(isPerfectCancelPause) {
            if (Time.realtimeSinceStartup >= perfectCancelStartTime + 0.7f) {
                isPerfectCancelPause = false;
                parentBattle.setPerfectCancelTimescale(false);

                playUnitSound(_atkModelManager.skillAttackModel1, SOUND_TYPE.SHOTSOUND);
                playUnitSound(_atkModelManager.skillAttackModel1, SOUND_TYPE.SHOTVOICE);
            }
            return;
        }
        float deltaTime = Time.deltaTime;
        if(_skillController != null)
            _skillController.updateOnFrame(deltaTime);

        // continueHittingTime grows every frame that is not paused, with no condition.
        continueHittingTime += deltaTime;

        // 적 필살기 쿨타임 진행 & 필살기 사용
        if(isEnemyShotSkill&&currentEnemyUnit!=null){
            // The cooldown is frozen under JULIANA_PARALIZE. Under cool-time slow it drops by
            // deltaTime × coolTimeSlowRate, so a rate of 0.5 makes it tick at half speed.
            if(currentState != UnitManager.UNIT_STATE.JULIANA_PARALIZE) {
                if(bufModel.isCoolTimeSlow) {
                    enemySkillShotDelta = enemySkillShotDelta - deltaTime * (bufModel.coolTimeSlowRate);
                    CCLog.Log("unitmanager / cooltime_slow / enemySkillShotDelta["+ enemySkillShotDelta + "] / baseDelta[" + deltaTime+ "] / calcDelta[" + deltaTime * bufModel.coolTimeSlowRate+ "] / slowRate[" + bufModel.coolTimeSlowRate+ "]");
                }
                else {
                    enemySkillShotDelta = enemySkillShotDelta - deltaTime;
                }
            }
            // When the cooldown expires, the skill is flagged for the next frame, the countdown
            // stops and the delta is reset to the full cooldown. The Queen passive shortens it by
            // the ratio: a cooldown of 10 with a ratio of 0.2 gives 8.
            if(enemySkillShotDelta <= 0){
                enemyCanUseSkillOnNextFrame = true;
                isEnemyShotSkill = false;
                enemySkillShotDelta = _commonModel.enemySkillCoolTime;
                if(pasBufModel.isQueen) {
                    enemySkillShotDelta -= _commonModel.enemySkillCoolTime * _bufModel.maxCoolTimeReduceRatio;
                }
            }
        }
        if(isCheckApproachUnit) {
            checkApproachUnitPosition();
        }

        checkUnitSkillStatus();

        regenOnFrame ();

        // 스킬사용시 일시조정
        if(!isEnemy && isSkillPauseRegister){
            skillPauseActionOnFrame();
        }

        // 유닛의 다음 프레임 액션 결정
        decideNextActionOnFrame ();

        // 죽는 애니메이션 진행
        if(isDeadAlphaChanging) {
            // Once alpha reaches 0, the battle gets the corpse callback. Gold drops only for
            // enemies in a BattleManager battle, and then the GameObject is destroyed.
            Alpha = Alpha - deltaTime * 1.2f;
            if(Alpha <= 0) {
                Alpha = 0;

                parentBattle.corpseDisapearCallback (this);
                if(parentBattle is BattleManager && isEnemy) {
                    parentBattle.dropGold(getLocalPosition());
                }
                Destroy (gameObject);
            }
        }
        
        // 유닛이 피해서 밀림
        // 부드럽게 밀리도록 * deltatime
        if (isHitMoving) {
            Vector3 pos = myTransform.localPosition;

			// hitMovingReg works as gravity here and as friction below. Landing faster than −800
			// bounces back at 30% of that speed, so −1000 becomes 300 upward. A slower landing
			// ends the airborne phase.
			if (isHitMovingInAirNow) {
				// 공중에 있는 동안에는 중력 가속도로 인하여 계속 가속된다.
				hitMovingVy = hitMovingVy - hitMovingReg * deltaTime;
				float tempHitMovingVy = hitMovingVy * deltaTime;
				pos.y += tempHitMovingVy;
				if (pos.y <= hitMovingFirstY) {
					pos.y = hitMovingFirstY;
					if(hitMovingVy < -800f) {
                        hitMovingVy = hitMovingVy * -0.3f;
					}
					else {
						isHitMovingInAirNow = false;
					}
				}
			}

			// On the ground, vx moves toward 0 by hitMovingReg per second and is clamped so it
			// never changes sign.
			if (!isHitMovingInAirNow) {
				// 등속 운동으로 마찰력에 의한 감속
				if (hitMovingVx >= 0) {
					hitMovingVx = hitMovingVx - hitMovingReg * deltaTime;
					if (hitMovingVx < 0) {
						hitMovingVx = 0;
					}
				}
				else {
					hitMovingVx = hitMovingVx + hitMovingReg * deltaTime;
					if (hitMovingVx > 0) {
						hitMovingVx = 0;
					}
				}
			}

			float tempHitMovingVx = hitMovingVx * deltaTime;
			pos.x += tempHitMovingVx;


			// 마찰력에 의해 정지하거나 죽어서 밀릴때 반대방향으로 간 경우 밀림을 모두 멈추고, 평소상태로 되돌린다.
			if (tempHitMovingVx <= 0 && isEnemy || tempHitMovingVx >= 0 && !isEnemy) {
				if (!isHitMovingInAirNow) {
					if(currentState == UNIT_STATE.HITTING) {
						currentState = UNIT_STATE.DOWN;
					}
					downDelay = 1f; // 맞은 후 1초간 대기
					isHitMoving = false; 
				}
			}

			myTransform.localPosition = pos;

			// Any x offset on the animation container is eased back to 0 by 7 units per frame, not
			// per second. It is clamped so it does not overshoot.
			float tempMovingX = aniContainerTran.localPosition.x;
			if (tempMovingX != 0) {
				float reg = 7f;
				Vector3 aniPos = aniContainerTran.localPosition;

				if (tempMovingX > 0) {
					tempMovingX -= reg;
					if (tempMovingX < 0) {
						tempMovingX = 0;
					}
					aniPos.x = tempMovingX;
				}
				else {
					tempMovingX += reg;
					if (tempMovingX > 0) {
						tempMovingX = 0;
					}
					aniPos.x = tempMovingX;
				}
				aniContainerTran.localPosition = aniPos;
			}
        }

        // 필살기 또는 일반공격 모션 진행중에 유닛이 죽을 경우 경우 처리
        if (isSkillStart)
        {
            // A unit that died during its skill releases the skill pause and ends the skill.
            if (currentState == UNIT_STATE.DEAD || currentState == UNIT_STATE.WAITING_RESURRECTION)
            {
                releaseSkillPause();
                isSkillStart = false;
            }
            else {
                // 스킬사용 개시시간부터 hitAngleTime 까지를 잰다.
                checkSkillActionOnFrame();
            }
        }
        else if (isNormalAttackStart)
        {
            // 일반공격 타격시점까지 잰다.
            checkNormalAttackActionOnFrame();
        }
        // The skill bullet is checked every frame, whether or not a skill or attack is in
        // progress.
        checkSkillBulletOnFrame();

        // 티끌 주는 액션
        if (currentState == UNIT_STATE.SKILL_CHARGING) {
            // Tick processing runs only while the unit is in SKILL_CHARGING.
            tickProcessOnFrame();
        }

        // HP below 1 on a unit that is neither DEAD nor waiting for resurrection forces death
        // here.
        if (commonModel.currentHp < 1 && 
            currentState != UNIT_STATE.DEAD && 
            currentState != UNIT_STATE.WAITING_RESURRECTION) {
            forcedDie();
        }

        // Only summons with a positive lifetime count down, so a lifetime of 0 never expires here.
        // Going below 0 clamps it to 0 and calls forcedDie.
        if (commonModel.isSummonUnit && summonLiveTime > 0) {
		    summonLiveTime -= Time.deltaTime;
            if(summonLiveTime < 0) {
                summonLiveTime = 0f;
                forcedDie();
            }
        }
    }

    /// <summary>
    /// Once the bullet animation reaches hitTimeAfterAttackStart, the skill hit is applied and the
    /// skill ends. Own units also reset isResumeSkill, and the bullet entry is dropped so the hit
    /// lands once.
    /// </summary>
    protected virtual void checkSkillBulletOnFrame() {
        if (isSkillBulletStart &&
            skillBulletAniEntry != null &&
            skillBulletAniEntry.Time >= atkModelManager.skillAttackModel1.hitTimeAfterAttackStart)
        {
            // hit
            enemySkillHittedMotion(false, 1, false);

            // 스킬 종료
            isSkillStart = false;
            if (!isEnemy) {
                isResumeSkill = false;
            }
            isSkillBulletStart = false;
            skillBulletAniEntry = null;
        }
    }

    /// <summary>
    /// Melee: the forward tween starts once at tweenFowardAniTime, with approach checking on. The
    /// hit lands at hitTimeAfterAttackStart, as an area hit when nextStackHitArea is positive or
    /// targetingCount is above 1, otherwise on currentEnemyUnit. Ranged units fire a bullet at
    /// rangeObjAppearTime instead. After the hit, melee units tween back once at tweenBackAniTime.
    /// </summary>
    protected virtual void checkNormalAttackActionOnFrame() {
        if (!isNormalAttackHitted) {
            if(_atkModelManager.normalAttackModel.isMeleeUnit) {
                if(_atkModelManager.normalAttackModel.needAttackTween && !isNormalTweenGoStart && normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.tweenFowardAniTime) {
                    isNormalTweenGoStart = true;
                    isCheckApproachUnit = true;
                    tweenNormalAttackMove(true);
                }
                if (normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.hitTimeAfterAttackStart) {
                    // 일반 공격 타격.
                    isNormalAttackHitted = true;
                    isCheckApproachUnit=false;
                    if(nextStackHitArea > 0 || _atkModelManager.normalAttackModel.targetingCount > 1)
                        enemyNormalAreaHittedMotion();
                    else hitEnemyAction(currentEnemyUnit);
                }
            }
            else {
                if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime) {
                    // 일반 공격 탄환.
                    isNormalAttackHitted = true;

                    shotBullet (false, 1);
                }
            }
        } else {
            // 돌아감 모션 처리.

            if(_atkModelManager.normalAttackModel.isMeleeUnit) { 
                if(_atkModelManager.normalAttackModel.needAttackTween && !isNormalTweenBackStart && normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.tweenBackAniTime) {
                    isNormalTweenBackStart = true;
                    tweenNormalAttackMove(false);
                }
            }
        }
    }

    /// <summary>
    /// Returns true from timeLimit before perfectCancelTime onward. With perfectCancelTime 1.2 and
    /// a limit of 0.2, it is true from 1.0.
    /// </summary>
    public bool isSkillAniPerfectCancel(float timeLimit) {
        if(isSkillStart && skillAniEntry != null){
            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.perfectCancelTime - timeLimit) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each stage is guarded by its own flag, so every action fires once per skill however many
    /// frames pass the time threshold.
    /// </summary>
    protected virtual void checkSkillActionOnFrame(){
        if (!isEnemy)
        { // 내 유닛
            if (_atkModelManager.skillAttackModel1.isMeleeUnit)
            { // 근접
                if (_atkModelManager.skillAttackModel1.needAttackTween)
                { // 공격하러 뛰어나감
                    if (!isSkillTweenGoStart && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.tweenFowardAniTime)
                    {
                        isSkillTweenGoStart = true;
                        tweenSkillAttackMove(true);
                    }
                    // 0.3 s before the hit, the dark layer is hidden and the camera zooms out.
                    if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f) {
                        parentBattle.showSkillDarkLayer(false);
                        parentBattle.perfectCancelZoomOut();
                        isPerfectCancelZoomOuted = true;
                    }
                    // isTweenWait records that the hit has landed. Reaching the tween-back time
                    // ends the skill.
                    if (!isTweenWait && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
                        isTweenWait = true;
                        enemySkillHittedMotion(false, 1, false);
                    }

                    if (!isSkillTweenBackStart &&
                        skillAniEntry.Time >= _atkModelManager.skillAttackModel1.tweenBackAniTime) {
                        isSkillTweenBackStart = true;
                        isSkillStart = false;
                        tweenSkillAttackMove(false);
                    }
                }
                else { // 뛰어나가지 않고 그자리에서
                    // Stationary melee: the battle resumes at resumeTimeAfterSkillStart. The hit
                    // is applied only after that resume, and isResumeSkill is reset when it lands.
                    if (!isResumeSkill &&
                        skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
                    {
                        isResumeSkill = true;
                        
                        resumeAfterSkillStart();
                    }

                    if (!isPerfectCancelZoomOuted && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f) {
                        parentBattle.showSkillDarkLayer(false);
                        parentBattle.perfectCancelZoomOut();
                        isPerfectCancelZoomOuted = true;
                    }

                    if (isResumeSkill &&
                        skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart) {
                        isResumeSkill = false;
                        enemySkillHittedMotion(false, 1, false);
                        isSkillStart = false;
                    }
                }
            }
            else
            { // 원거리
                if (!isResumeSkill &&
                    skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
                {
                    isResumeSkill = true;

                    resumeAfterSkillStart();
                }

                if (isResumeSkill &&
                    skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart)
                { // 탄환 발사 되는 시점
                    AttackModel attackModel = atkModelManager.skillAttackModel1;

                    // Variation bullets use the prefabs id from the base stats. Otherwise the
                    // unit's own id is used.
                    string variationBulletId = attackModel.isVariationBullet ? baseStatModel.prefabs : UnitId;

                    // 탄환 발사
                    GameObject shootingIndicatorObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(variationBulletId, 1f));
                    shootingIndicatorObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    // The bullet is placed at the lead enemy's x + 50, y −150, z −15. Its
                    // animation runs at 1/SKILL_PAUSE_TIMESCALE, and checkSkillBulletOnFrame
                    // watches it for the hit.
                    UnitManager enemyUnit = parentBattle.getLeadEnemy();
                    if (enemyUnit != null) {
                        shootingIndicatorObj.transform.localPosition = new Vector3(enemyUnit.MyTransform.localPosition.x + 50, -150, -15);

                        SkeletonAnimation shootingIndicatorAniComp = shootingIndicatorObj.GetComponent<SkeletonAnimation>();
                        if (shootingIndicatorAniComp != null)
                        {
                            skillBulletAniEntry = shootingIndicatorAniComp.state.SetAnimation(0, getAniName("Sbullet"), false);
                            skillBulletAniEntry.TimeScale = 1f / AbstractBattleManager.SKILL_PAUSE_TIMESCALE;
                        }
                    }

                    isSkillBulletStart = true;
                }
            }
        }
        else { // 적 유닛
            // For enemies, the melee check and hit time come from currentSkillModel, while the
            // tween times come from skillAttackModel1.
            if (_atkModelManager.currentSkillModel.isMeleeUnit)
            { // 근접
                if (_atkModelManager.skillAttackModel1.needAttackTween)
                {
                    if (!isSkillTweenGoStart && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.tweenFowardAniTime)
                    {
                        isSkillTweenGoStart = true;
                        tweenSkillAttackMove(true);
                    }

                    if (!isTweenWait &&
                        skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
                    {
                        isTweenWait = true;

                        // hit
                        enemySkillHittedMotion(false, 1, false);
                    }
                    if (!isSkillTweenBackStart &&
                        skillAniEntry.Time >= _atkModelManager.skillAttackModel1.tweenBackAniTime)
                    {
                        isSkillTweenBackStart = true;
                        isSkillStart = false;
                        tweenSkillAttackMove(false);
                    }
                }
                else
                {
                    if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
                    {
                        isSkillStart = false;
                        enemySkillHittedMotion(false, 1, false);
                    }
                }
            }
            else
            { // 원거리
                // canForceCancel is cleared once forceCancelTimeAfterStart has passed.
                if (canForceCancel)
                {
                    if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
                    {
                        canForceCancel = false;
                    }
                }

                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart && !isSkillBulletStart)
                { // 탄환 발사 되는 시점
                    // The enemy bullet is created under the skill effect parent, turned 180°
                    // around y and placed at the lead own unit's x − 150.
                    GameObject shootingIndicatorObj = CommonPool.AddChild(parentBattle.getSkillEffectParent().gameObject, UnitFactory.getSkillBulletPrefabPath(_commonModel.unitId, 1f));
                    shootingIndicatorObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    UnitManager myUnit = parentBattle.getLeadMyUnit();
                    if (myUnit != null)
                    {
                        shootingIndicatorObj.transform.localPosition = new Vector3(myUnit.MyTransform.localPosition.x - 150, -150, -15);
                        SkeletonAnimation shootingIndicatorAniComp = shootingIndicatorObj.GetComponent<SkeletonAnimation>();
                        if (shootingIndicatorAniComp != null)
                        {
                            skillBulletAniEntry = shootingIndicatorAniComp.state.SetAnimation(0, getAniName("Sbullet"), false);
                        }
                    }

                    isSkillBulletStart = true;

                    // The wait before the next normal attack is the full delay divided by total
                    // attack speed, minus the animation time, both stretched by slow. Example:
                    // delay 2 at speed 1 gives 2 and animation 0.8; slowRate 0.5 makes these 4 and
                    // 1.6; pasUniqueAtkSpeedDown 0.25 raises only the delay to 5; the wait is 3.4,
                    // with a floor of 0.5.
                    float tempSkillWaitingDelaty = _atkModelManager.normalAttackModel.atkFullDelay / (_commonModel.calculatedAtkSpeed + _pasBufModel.atkSpeed + _bufModel.atkSpeed);
                    float tempNormalAniDuration = _atkModelManager.normalAttackModel.atkAniDelay;
                    if (bufModel.slowRate < 1f) {
                        tempSkillWaitingDelaty = tempSkillWaitingDelaty * (1f / bufModel.slowRate);
                        tempNormalAniDuration = tempNormalAniDuration * (1f / bufModel.slowRate);
                    }
                    if(pasBufModel.pasUniqueAtkSpeedDown > 0f) {
                        tempSkillWaitingDelaty *= (1f + pasBufModel.pasUniqueAtkSpeedDown);
                    }
                    normalAttackWaitingDelta = tempSkillWaitingDelaty - tempNormalAniDuration;
                    if(normalAttackWaitingDelta < 0.5f) {
                        normalAttackWaitingDelta = 0.5f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A negative argument keeps the current value. Values are stored unclamped, and
    /// checkGodJailSavedHpMpOverMaxValue caps them afterwards.
    /// </summary>
    public void setGodJailSavedHpMp(int hp, int mp) {
        if(hp >= 0)
            _commonModel.currentHp = hp;
        if(mp >= 0)
            _commonModel.currentMana = mp;
    }

    public void checkGodJailSavedHpMpOverMaxValue() {
        int maxHp = (int)getCurrentUnitMaxHp();
        if (_commonModel.currentHp > maxHp) {
            _commonModel.currentHp = maxHp;
        }

        int maxMp = getMaxMana();
        if (_commonModel.currentMana > maxMp) {
            _commonModel.currentMana = maxMp;
        }
    }

    /// <summary>
    /// Max HP is the calculated base plus the passive buff bonus plus the active buff bonus. The HP
    /// ratio code divides by this float.
    /// </summary>
    protected float getCurrentUnitMaxHp() {
        return _commonModel.calculatedUnitMaxHp + _pasBufModel.unitMaxHp + _bufModel.unitMaxHp;
    }

    /// <summary>
    /// Called when max HP drops, so current HP never stays above the new maximum.
    /// </summary>
    public void calculateCurrentHpAfterHpDownDebuf() { // 실시간 체력 감소 디버프 처리 위함.
        int maxHp = (int)getCurrentUnitMaxHp();
        if (_commonModel.currentHp > maxHp) {
            _commonModel.currentHp = maxHp;
        }
    }

    /// <summary>
    /// Shield is also taken as a share of max HP: 500 of 2000 gives 0.25. The ratio-based passives
    /// fire only when the ratio differs from prevHPRatio. The 50%, 30% and REGEN_TIME triggers fire
    /// once, because this method never resets their flags.
    /// </summary>
    public virtual void refreshSkillButtonHp(int previousDamage = 0) {
        float ratio;
        float shieldRatio;
        ratio = _commonModel.currentHp / getCurrentUnitMaxHp();
        shieldRatio = _bufModel.shieldVal / getCurrentUnitMaxHp();

        isHPOver50Detected = ratio >= 0.5f;
        if(prevHPRatio != ratio) {
            prevHPRatio = ratio;
            _passiveManager.passiveOnOverHp70(ratio >= 0.7f);
            _passiveManager.passiveOnConditionUnderHp30(ratio <= 0.3f);
            
            _passiveManager.passiveOnConditionUnderHp(ratio);
        }

        if (!isHpUnder50Detected && ratio <= 0.5f) {
            isHpUnder50Detected = true;

            _passiveManager.passiveOnUnderHp50();
        }

        if (!isHpUnder30Detected && ratio <= 0.3f) {
            isHpUnder30Detected = true;

            _passiveManager.passiveOnUnderHp30();
        }

        if (!isHpUnder10Detected && ratio <= REGEN_TIME) {
            isHpUnder10Detected = true;

            passiveManager.passiveOnUnderHp10();
        }
        refreshHpIndicator (ratio, shieldRatio);
    }

	/// <summary>
	/// The indicator is fetched lazily from the battle's pool for this side, and on first use it is
	/// started from previousHpPer. removeHpIndicator drops the reference, so the next refresh
	/// fetches a new one.
	/// </summary>
	protected void refreshHpIndicator (float per, float shieldPer)	{
		if (currentHpIndicator == null) {
            if (isEnemy) {
                currentHpIndicator = parentBattle.getEffectPool ().getEnemyHpIndicator ();
            }
            else {
                currentHpIndicator = parentBattle.getEffectPool ().getMyHpIndicator();
            }
            currentHpIndicator.init(this, isEnemy, _baseStatModel.unitHeight, previousHpPer);
            currentHpIndicator.changeHp(per, shieldPer);
            previousHpPer = per;
        }
        else {
            currentHpIndicator.changeHp(per, shieldPer);
            previousHpPer = per;
        }
        
	}

    public PassiveDescBox getPassiveDescBoxFromPool()
    {
        return parentBattle.getEffectPool().getPassiveBoxDesc();
    }

    /// <summary>
    /// reviseRatio subtracts 0.005 and rounds to two decimals, so 0.347 becomes 0.34.
    /// passiveOnChangeMp therefore fires only when that rounded value changes, but it receives the
    /// unrounded ratio. The mana thresholds fire once, like the HP ones.
    /// </summary>
    public virtual void refreshSkillButtonMana(int previousDamage = 0) {

        float ratio = _commonModel.currentMana / (float)getMaxMana();
        float reviseRatio = (float)System.Math.Round(ratio - 0.005f, 2);
        if (prevManaRatio != reviseRatio) {
            prevManaRatio = reviseRatio;
            _passiveManager.passiveOnChangeMp(ratio);
        }

        if (!isMpUnder50Detected && ratio <= 0.5f) {
            isMpUnder50Detected = true;

            _passiveManager.passiveOnUnderMp50();

        }

        if (!isMpUnder30Detected && ratio <= 0.3f) {
            isMpUnder30Detected = true;

            _passiveManager.passiveOnUnderMp30();
        }

        if(!isMpUnder10Detected && ratio <= REGEN_TIME) {
            isMpUnder10Detected = true;

            passiveManager.passiveOnUnderMp10();
        }

        if (skillButtonManager != null)
            skillButtonManager.updateMana (_commonModel.currentMana, previousDamage);

    }

    public void removeHpIndicator() {
        currentHpIndicator = null;
    }

    /// <summary>
    /// Pushes the current mana to the skill button with 0 as the previous damage and runs no
    /// passives.
    /// </summary>
    public void refreshSkillButtonRage() {
        if (skillButtonManager != null)
            skillButtonManager.updateMana (_commonModel.currentMana, 0);
    }

    /// <summary>
    /// Does nothing for dead units or units waiting for resurrection. Guild war halves the heal:
    /// 100 becomes 100 − 50 = 50. recvSpecialHeal adjusts the amount unless isDontHealUpPassive is
    /// set. The final amount is what is added, shown and added to resultModel.healValue.
    /// </summary>
    public void healMotion(int heal, bool isDontHealUpPassive = false) {
        if ( currentState != UNIT_STATE.DEAD && 
            currentState != UNIT_STATE.WAITING_RESURRECTION) {
            if(getBattle() is GuildWarBattleManager) {
                int beforeHeal = heal;
                heal -= Mathf.RoundToInt(heal * 0.5f);
                heal = heal >= 0 ? heal : 0;
                CCLog.Log("unitF / guildwar / before["+ beforeHeal+ "] / after[" + heal+ "]");
            }

            int healC = isDontHealUpPassive ? heal : recvSpecialHeal(heal);
		    addHp(healC);
            // 체력의 숫자는 스킬 버튼 베이스에서 가져옴.
            refreshSkillButtonHp(healC);

            resultModel.healValue += healC;
            CCLog.Log("Heal Value is : " + resultModel.healValue.ToString() + ", unit is : " + Lang.getString(UnitId));
            GameObject healEffectObj  = CommonPool.AddChild( aniObj, "prefabs/battle/effect3D/healeffectPrefab");
            healEffectObj.transform.localPosition = new Vector3(0,120,-0.1f);

            GameObject temp = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/healdamagelabelPrefab");
            temp.GetComponent<BufDamageLabel>().init(aniContainerTran.position, healC.ToString());

            passiveManager.passiveOnHeal();
        }
	}

    /// <summary>
    /// HP recovers a fraction of calculatedUnitMaxHp, which leaves out buff max HP, truncated to
    /// int: 0.3 of 1234 gives 370. Mana uses a fraction of calculatedMaxMana. Neither the guild-war
    /// cut nor recvSpecialHeal applies here.
    /// </summary>
    public void godjailRecoverMotion(float hpPer, float mpPer) {
        if ( currentState != UNIT_STATE.DEAD && 
            currentState != UNIT_STATE.WAITING_RESURRECTION) {
            
            int hpRecover = (int)(commonModel.calculatedUnitMaxHp * hpPer);
		    addHp(hpRecover);
            // 체력의 숫자는 스킬 버튼 베이스에서 가져옴.
            refreshSkillButtonHp(hpRecover);

            GameObject healEffectObj  = CommonPool.AddChild( aniObj, "prefabs/battle/effect3D/healeffectPrefab");
            healEffectObj.transform.localPosition = new Vector3(0,120,-0.1f);

            int mpRecover = (int)(commonModel.calculatedMaxMana * mpPer);
            // Unlike the heal effect, the mana effect is instantiated through NGUITools from a
            // loaded resource, not taken from CommonPool.
            GameObject manaEffectObj = NGUITools.AddChild(aniContainerObj, ResourceFactory.Load("prefabs/battle/effect3D/manaeffectPrefab") as GameObject);
            manaEffectObj.transform.localPosition = new Vector3(0, 150, -0.1f);
            addMana (mpRecover);
            refreshSkillButtonRage();
        }
	}
}
