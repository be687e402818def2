/*
 * Part of the battle unit class: it computes bonus damage from passive and buff components, fires
 * caster passives based on the target's status, rolls forced-cancel chances, and cancels normal
 * attacks and skills. calculateOneAddDamage turns one component's level-scaled value into a call
 * on the target: setExtraDamage, setTrueDamage or setHpPerDamage. Every crowd-control setter goes
 * through cancelAttack, which force-cancels the skill and then the normal attack, and only then
 * sets currentState. setAllStunFinish is the shared way back to WAITING_ATTACK. The methods share
 * currentState, bufModel/pasBufModel, the Spine animation entries and the skill cooldown counters.
 */
using UnityEngine;
using SpineTest;
using Spine;
using EVNEREN;

public partial class UnitManager : MonoBehaviour {

    /// <summary>
    /// Handles one passive or buff component in two independent blocks. The first raises this
    /// unit's own extraDamagePer for "fire_strength". The second applies bonus, true or HP-percent
    /// damage to the target when the component's invoke condition matches the target's state. Both
    /// blocks roll UnitFactory.isPassiveSuccess on their own, so one component could pass either or
    /// both.
    /// </summary>
    protected void calculateOneAddDamage(UnitManager caster, BufCompnentData data, UnitManager target, AttackModel atkModel, string hitEffect = null, string addEffect = null) {
        // The bufId is tested against "fire_strength" here, so the switch below can only reach
        // that case. A value1 of zero or less skips the block.
        if(data != null && data.bufId != null && data.value1 > 0 && data.bufId.CompareTo("fire_strength") == 0)
        {
            if(UnitFactory.isPassiveSuccess(data))
            {
                // The level-scaled value. Level 1 gives value1 unchanged. With value1 0.1,
                // valueUp1 0.02 and bufLevel 3, the result is 0.1 + 0.02*2 = 0.14.
                float value = data.value1 + (data.valueUp1 * (data.bufLevel - 1));

                switch (data.bufId)
                {
                    case "fire_strength":
                        // Reads the caster's burn flag, not the target's, so this bonus depends on
                        // the caster itself burning.
                        if (caster.bufModel.isBurn)
                        {
                            // In PvP, relay PvP, god jail and guild war modes the bonus is halved,
                            // so 0.14 becomes 0.07.
                            if (parentBattle.getIsPvpMode() || parentBattle.getIsRelayPvpMode() || parentBattle.getIsGodJailMode() || parentBattle.getIsGuildwarMode())
                            {
                                value = value * 0.5f;
                            }

                            // Stacks the bonus multiplicatively onto this unit's existing
                            // extraDamagePer instead of adding it. With an existing 0.2 and a
                            // value of 0.3, the result is 1.2*1.3-1 = 0.56. When the existing
                            // value is exactly 0, the value is used as it is.
                            extraDamagePer = extraDamagePer != 0?((1+extraDamagePer)*(1+value)-1):value;
                        }
                        break;
                }
            }
		}

		// Entry rule: "adddamage" and "stack_ani_per_damage" need value1 > 0, while
		// "add_truedamage" needs value2 > 0. Any other bufId, or a null data/bufId, does nothing.
		if(data != null && data.bufId != null && ( (data.value1 > 0f && (data.bufId.CompareTo("adddamage") == 0 || data.bufId.CompareTo("stack_ani_per_damage") == 0)) || (data.value2 > 0f && data.bufId.CompareTo("add_truedamage") == 0) ) )
		{
			if(UnitFactory.isPassiveSuccess(data))
			{
                // Exactly one damage path runs per case: true damage when the id is
                // "add_truedamage", HP-percent damage for "stack_ani_per_damage", otherwise a
                // bonus damage rate built from value.
                bool isTrueDamage = data.bufId.CompareTo("add_truedamage") == 0;
                bool isStackAniPerDamage = data.bufId.CompareTo("stack_ani_per_damage") == 0;
				float value = data.value1 + (data.valueUp1 * (data.bufLevel - 1));
				// Same level scaling as value, applied to the second pair of values. True damage
				// uses only value2. The HP-percent path receives both values.
				float value2 = data.value2 + (data.valueUp2 * (data.bufLevel - 1));

				// Each status case fires only while the target has that status. When the status is
				// missing nothing happens, and there is no fall-through to the default case.
				switch(data.invoke)
				{
					case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_BLEED:
                        if (target.bufModel.isBleeding)
						{
							if (isTrueDamage)
							{
                                // The cast truncates toward zero, so a value2 of 12.7 deals 12
                                // true damage.
                                target.setTrueDamage((int)value2, data.invoke);
							}else if (isStackAniPerDamage){
                                target.setHpPerDamage(value, value2, data.invoke, null, null);
							}else{
								// The bonus rate adds the target's passive and buff bleed weakness
								// and the caster's passive bleed bonus. For example, 0.14 + 0.05 +
								// 0 + 0.01 = 0.2.
								value = value + target.pasBufModel.pasBleedAddDmgWeakRate + target.bufModel.pasBleedAddDmgWeakRate + caster.pasBufModel.pasBleedAddDmgRate;
                                if (target.pasBufModel.pasDecreaseBleedAddDmgRate > 0f)
                                {
                                    // A positive reduction on the target scales the rate by (1 -
                                    // reduction), so 0.2 with a reduction of 0.25 becomes 0.15. A
                                    // reduction at or above 0.9 uses the REGEN_TIME multiplier
                                    // instead. The burn, frozen, paralysis, poison, stun and fear
                                    // cases below repeat this pattern with their own fields.
                                    value = value * (target.pasBufModel.pasDecreaseBleedAddDmgRate >= 0.9f ? REGEN_TIME : (1f - target.pasBufModel.pasDecreaseBleedAddDmgRate));
                                }
                                // The status cases pass data.invoke through. The HP-threshold
                                // cases and the default case pass INVOKE.NONE on this path.
                                target.setExtraDamage(value, data.invoke);
							}
						}
						break;
					
					case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_BURN:
                        if (target.bufModel.isBurn)
						{
							if (isTrueDamage)
							{
                                target.setTrueDamage((int)value2, data.invoke);
							}else if (isStackAniPerDamage){
                                target.setHpPerDamage(value, value2, data.invoke, null, null);
							}else{
								value = value + target.pasBufModel.pasBurnAddDmgWeakRate + target.bufModel.pasBurnAddDmgWeakRate + caster.pasBufModel.pasBurnAddDmgRate;
                                if (target.pasBufModel.pasDecreaseBurnAddDmgRate > 0f)
                                {
                                    value = value * (target.pasBufModel.pasDecreaseBurnAddDmgRate >= 0.9f ? REGEN_TIME : (1f - target.pasBufModel.pasDecreaseBurnAddDmgRate));
                                }
                                target.setExtraDamage(value, data.invoke);
							}
						}
						break;

					case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_FROZEN:
                        if (target.bufModel.isFrozen)
						{
							if (isTrueDamage)
							{
                                target.setTrueDamage((int)value2, data.invoke);
							}else if (isStackAniPerDamage){
                                target.setHpPerDamage(value, value2, data.invoke, null, null);
							}else{
								value = value + target.pasBufModel.pasFrozenAddDmgWeakRate + target.bufModel.pasFrozenAddDmgWeakRate + caster.pasBufModel.pasFrozenAddDmgRate;
                                if (target.pasBufModel.pasDecreaseFrozenAddDmgRate > 0f)
                                {
                                    value = value * (target.pasBufModel.pasDecreaseFrozenAddDmgRate >= 0.9f ? REGEN_TIME : (1f - target.pasBufModel.pasDecreaseFrozenAddDmgRate));
                                }
                                target.setExtraDamage(value, data.invoke);
							}
						}
						break;

					case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_PARAL:
                        if (target.bufModel.isParalize)
						{
							if (isTrueDamage)
							{
                                target.setTrueDamage((int)value2, data.invoke);
							}else if (isStackAniPerDamage){
                                target.setHpPerDamage(value, value2, data.invoke, null, null);
							}else{
								value = value + target.pasBufModel.pasParalAddDmgWeakRate + target.bufModel.pasParalAddDmgWeakRate + caster.pasBufModel.pasParalAddDmgRate;
                                if (target.pasBufModel.pasDecreaseParalAddDmgRate > 0f)
                                {
                                    value = value * (target.pasBufModel.pasDecreaseParalAddDmgRate >= 0.9f ? REGEN_TIME : (1f - target.pasBufModel.pasDecreaseParalAddDmgRate));
                                }
                                target.setExtraDamage(value, data.invoke);
							}
						}
						break;

					case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_POISON:
                        if (target.bufModel.isPoison)
						{
							if (isTrueDamage)
							{
                                target.setTrueDamage((int)value2, data.invoke);
							}else if (isStackAniPerDamage){
                                target.setHpPerDamage(value, value2, data.invoke, null, null);
							}else{
								value = value + target.pasBufModel.pasPoisonAddDmgWeakRate + target.bufModel.pasPoisonAddDmgWeakRate + caster.pasBufModel.pasPoisonAddDmgRate;
                                if (target.pasBufModel.pasDecreasePoisonAddDmgRate > 0f)
                                {
                                    value = value * (target.pasBufModel.pasDecreasePoisonAddDmgRate >= 0.9f ? REGEN_TIME : (1f - target.pasBufModel.pasDecreasePoisonAddDmgRate));
                                }
                                target.setExtraDamage(value, data.invoke);
							}
						}
						break;

					case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_STUN:
                        if (target.bufModel.isStun)
						{
							if (isTrueDamage)
							{
                                target.setTrueDamage((int)value2, data.invoke);
							}else if (isStackAniPerDamage){
                                target.setHpPerDamage(value, value2, data.invoke, null, null);
							}else{
								value = value + target.pasBufModel.pasStunAddDmgWeakRate + target.bufModel.pasStunAddDmgWeakRate + caster.pasBufModel.pasStunAddDmgRate;

                                if (target.pasBufModel.pasDecreaseStunAddDmgRate > 0f)
                                {
                                    value = value * (target.pasBufModel.pasDecreaseStunAddDmgRate >= 0.9f ? REGEN_TIME : (1f - target.pasBufModel.pasDecreaseStunAddDmgRate));
                                }
                                target.setExtraDamage(value, data.invoke);
							}
						}
						break;

					case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_FEAR:
                        if (target.bufModel.isFear)
						{
							if (isTrueDamage)
							{
                                target.setTrueDamage((int)value2, data.invoke);
                            }
                            else if (isStackAniPerDamage)
                            {
                                target.setHpPerDamage(value, value2, data.invoke, null, null);
                            }
                            else
							{
                                value = value + target.pasBufModel.pasFearAddDmgWeakRate + target.bufModel.pasFearAddDmgWeakRate + caster.pasBufModel.pasFearAddDmgRate;
                                if (target.pasBufModel.pasDecreaseFearAddDmgRate > 0f)
                                {
                                    value = value * (target.pasBufModel.pasDecreaseFearAddDmgRate >= 0.9f ? REGEN_TIME : (1f - target.pasBufModel.pasDecreaseFearAddDmgRate));
                                }
                                target.setExtraDamage(value, data.invoke);
							}
						}
						break;

					case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_UNDER_HP30:
                        // Uses the target's HP-under-30 flag and the generic, non-status weakness,
                        // bonus and reduction fields.
                        if (target.isHpUnder30Detected)
						{
							if (isTrueDamage)
							{
                                target.setTrueDamage((int)value2, data.invoke);
							}
                            else if (isStackAniPerDamage)
                            {
                                target.setHpPerDamage(value, value2, data.invoke, null, null);
                            }
                            else
							{
                                // The extra-damage call below passes INVOKE.NONE, while the true
                                // and HP-percent calls in this case still forward data.invoke.
                                value = value + target.pasBufModel.pasAddDmgWeakRate + target.bufModel.pasAddDmgWeakRate + caster.pasBufModel.pasAddDmgRate;
                                if (target.pasBufModel.pasDecreaseAddDmgRate > 0f)
                                {
                                    value = value * (target.pasBufModel.pasDecreaseAddDmgRate >= 0.9f ? REGEN_TIME : (1f - target.pasBufModel.pasDecreaseAddDmgRate));
                                }
                                target.setExtraDamage(value, BufCompnentData.INVOKE.NONE);
							}
						}
						break;

					case BufCompnentData.INVOKE.ADD_DAMAGE_ENEMY_OVER_HP50:
                        // The branch runs only while target.isHPOver50Detected is false. It uses
                        // the same generic rate fields as the HP-30 case.
                        if (!target.isHPOver50Detected)
						{
							if (isTrueDamage)
							{
                                target.setTrueDamage((int)value2, data.invoke);
                            }
                            else if (isStackAniPerDamage)
                            {
                                target.setHpPerDamage(value, value2, data.invoke, null, null);
                            }
                            else
							{
                                value = value + target.pasBufModel.pasAddDmgWeakRate + target.bufModel.pasAddDmgWeakRate + caster.pasBufModel.pasAddDmgRate;
                                if (target.pasBufModel.pasDecreaseAddDmgRate > 0f)
                                {
                                    value = value * (target.pasBufModel.pasDecreaseAddDmgRate >= 0.9f ? REGEN_TIME : (1f - target.pasBufModel.pasDecreaseAddDmgRate));
                                }
                                target.setExtraDamage(value, BufCompnentData.INVOKE.NONE);
							}
						}
						break;

					// Any invoke value without its own case, NONE included, lands here
					// unconditionally. Only this path forwards hitEffect and addEffect to the
					// target.
					default:
						if (isTrueDamage)
						{
                            target.setTrueDamage((int)value2, BufCompnentData.INVOKE.NONE, hitEffect, addEffect);
                        }
                        else if (isStackAniPerDamage)
                        {
                            target.setHpPerDamage(value, value2, BufCompnentData.INVOKE.NONE, hitEffect, addEffect);
                        }
                        else
						{
                            value = value + target.pasBufModel.pasAddDmgWeakRate + target.bufModel.pasAddDmgWeakRate + caster.pasBufModel.pasAddDmgRate;
                            if (target.pasBufModel.pasDecreaseAddDmgRate > 0f)
                            {
                                value = value * (target.pasBufModel.pasDecreaseAddDmgRate >= 0.9f ? REGEN_TIME : (1f - target.pasBufModel.pasDecreaseAddDmgRate));
                            }
                            target.setExtraDamage(value, BufCompnentData.INVOKE.NONE, hitEffect, addEffect);
						}
						break;
				}
			}
		}


	}

    // normal attack or skill attack 의 패시브 & 버프 디버프 능력치 계산
    protected void calculateBufOrDebuf(UnitManager caster, AttackModel atkModel, UnitManager target)
    {
        // The attack kind picks which three passive slots of the caster are passed to
        // calculateOne, in order 1, 2, 3. Skill slots and normal slots are never mixed in one
        // call.
        if (atkModel.isSkill)
        {
            calculateOne(caster, caster.passiveManager.skillAttack1, target);
            calculateOne(caster, caster.passiveManager.skillAttack2, target);
            calculateOne(caster, caster.passiveManager.skillAttack3, target);
        }
        else
        {
            calculateOne(caster, caster.passiveManager.normalAttack1, target);
            calculateOne(caster, caster.passiveManager.normalAttack2, target);
            calculateOne(caster, caster.passiveManager.normalAttack3, target);
        }
    }


    // 디버프등 상태에 따른 Caster의 패시브들을 확인한다
    protected void calculatePassiveTargetState(UnitManager caster, UnitManager target, bool isSkill)
    {
		// The seven status checks are independent, so a target that both burns and bleeds fires
		// both caster hooks, always in the order burn, bleed, frozen, paralysis, poison, stun,
		// fear.
		if (isSkill)
		{
			if (target.bufModel.isBurn)
			{
				caster.passiveManager.passiveOnImSkillEnemyBurn();
			}

			if (target.bufModel.isBleeding)
			{
				// Of the skill hooks, only the bleed one receives the target.
				caster.passiveManager.passiveOnImSkillEnemyBleed(target);
			}

			if (target.bufModel.isFrozen)
			{
				caster.passiveManager.passiveOnImSkillEnemyFrozen();
			}

			if (target.bufModel.isParalize)
			{
				caster.passiveManager.passiveOnImSkillEnemyParal();
			}

			if (target.bufModel.isPoison)
			{
				caster.passiveManager.passiveOnImSkillEnemyPoison();
			}

			if (target.bufModel.isStun)
			{
				caster.passiveManager.passiveOnImSkillEnemyStun();
			}


			if (target.bufModel.isFear)
			{
				caster.passiveManager.passiveOnImSkillEnemyFear();
			}

		}
		else
		{
			if (target.bufModel.isBurn)
			{
				caster.passiveManager.passiveOnImAttackEnemyBurn();
			}

			if (target.bufModel.isBleeding)
			{
				caster.passiveManager.passiveOnImAttackEnemyBleed();
			}

			if (target.bufModel.isFrozen)
			{
				caster.passiveManager.passiveOnImAttackEnemyFrozen();
			}

			if (target.bufModel.isParalize)
			{
				caster.passiveManager.passiveOnImAttackEnemyParal();
			}

			if (target.bufModel.isPoison)
			{
				caster.passiveManager.passiveOnImAttackEnemyPoison();
			}

			if (target.bufModel.isStun)
			{
				caster.passiveManager.passiveOnImAttackEnemyStun();
			}

			if (target.bufModel.isFear)
			{
				caster.passiveManager.passiveOnImAttackEnemyFear();
			}
		}
	}

    
	// 강제행동 해제 계산 (필요한 데이터 : defender의 AP(cancelResist)값 , attacker AttackModel의 forceCancel%)

    //attackerAttackModel는 normalAttack 또는 skillAttack의 ModelData의 패시브 데이터를 포함한 AttackModel이다.
    private bool calculateForceCancel(AttackModel attackerAttackModel, AttackModel defenderAttackModel, UnitManager defender)
	{
        //공격자 강제행동 해제 수치
        float cancelPercAttacker = attackerAttackModel.forceCancel;
        //방어자 강제 행동 해제 저항값
        float cancelPercDefender = defenderAttackModel.cancelRegist + defender.commonModel.calculatedCancelRegist;

		//공격자 강제행동해제 수치 - 방어자 강제 행동 해제 저항값 = 확률계산
		float tempPerc = cancelPercAttacker - cancelPercDefender;

		//강제 행동 해제 판정
		if (Random.value <= tempPerc)
		{
			// The chance is the attacker's forceCancel minus the summed resistance of the
			// defender's attack model and common model. With a forceCancel of 0.6 and resistances
			// of 0.2 + 0.1, Random.value must be ≤ 0.3, which is about a 30% chance. A difference
			// of 1 or more always succeeds.
			return true;
		}else{

			return false;
		}
	}

    // 평타 음성 cancel
    private void cancelShotSound()
    {
        // The source is stopped and its reference dropped only while it is playing. A source that
        // has already finished keeps its reference.
        if (shotAudioSource != null) {
            if (shotAudioSource.isPlaying) {
                shotAudioSource.Stop();
                shotAudioSource = null;
            }
        }
    }

    // 평타 cancel
    private void cancelNormalAttack()
    {
        // Runs only while a normal attack animation entry exists. Without one, even the shot sound
        // is left alone.
        if (normalAttackAniEntry != null)
        {
            if (isNormalTweenGoStart)
            {
                // Clears both tween flags together, so a cancelled attack does not continue into
                // its return tween.
                isNormalTweenGoStart = false;
                isNormalTweenBackStart = false;
            }

			// Runs the attack-end handler before the state changes, so the attack is wrapped up
			// the same way a completed one would be.
			this.attackActionEndHandler(null ,0);

            // Leaves DEAD, skill attacking, skill charging and waiting-resurrection states alone,
            // so cancelling a normal attack cannot pull a unit out of a skill or revive it.
            if (currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.SKILL_ATTACKING && currentState != UNIT_STATE.SKILL_CHARGING && currentState != UNIT_STATE.WAITING_RESURRECTION)
            {
                currentState = UNIT_STATE.WAITING_ATTACK;

                // 총 딜레이에서 히트 모션 까지의 딜레이를 뺀 값
                float atkDelay = atkModelManager.normalAttackModel.atkFullDelay / (commonModel.calculatedAtkSpeed + pasBufModel.atkSpeed + bufModel.atkSpeed);
                float atkAniDelay = atkModelManager.normalAttackModel.atkAniDelay;

                // Slowing stretches both the full delay and the hit-motion delay. The unique
                // speed-down below stretches only the full delay.
                if (this.bufModel.slowRate < 1f)
                {
                    atkDelay *= 1f / this.bufModel.slowRate;
                    atkAniDelay *= 1f / this.bufModel.slowRate;
                }

                if (pasBufModel.pasUniqueAtkSpeedDown > 0)
                {
                    atkDelay = atkDelay * (1 + pasBufModel.pasUniqueAtkSpeedDown);
                }

                normalAttackWaitingDelta = atkDelay - atkAniDelay;
                // The wait never drops below 0.5, even when the hit motion is longer than the full
                // delay.
                if (normalAttackWaitingDelta < 0.5f)
                    normalAttackWaitingDelta = 0.5f;

                // Plays the hit reaction once at the slow rate, with a looping stand queued after
                // it on the same track.
                setMainAnimation(0, getAniName("hit"), false, this.bufModel.slowRate);

                mainAni.state.AddAnimation(0, getAniName("stand"), true, 0f);
            }

            // 평타 음성
            cancelShotSound();
        }
    }

    // skill cancel
    protected virtual void cancelSkillAttack(string skillCancelStr = null, bool isForce = false)
    {
        // Only this local copy of the PlayerPrefs counter is read here.
        int skillCancelCount = 0;

		// A finished battle is never interrupted. Super armor blocks the cancel unless isForce is
		// set, which cancelAttack always sets.
		if (currentState == UNIT_STATE.BATTLE_FINISH || (!isForce && isSuperArmor(true)))
        {
            return;
        }
		// Enemies drop their skill warning before anything else, even when no skill is active to
		// cancel.
		if (isEnemy) destroyEnemySkillWarning();

        // A skill counts as cancellable while its animation entry exists, during the bullet phase,
        // or for aim-control units while a skill or delayed aim shot is pending.
        if (skillAniEntry != null || ((isSkillBulletStart && skillBulletAniEntry != null) || ((isSkillStart || isDelayAimShotSkill) && commonModel.isAimControlUnit))) {

            if (isDelayAimShotSkill)
            {
                // A pending delayed aim shot is turned into a regular enemy shot timer that
                // restarts from the full enemy cooldown.
                isDelayAimShotSkill = false;
                isEnemyShotSkill = true;
                enemySkillShotDelta = _commonModel.enemySkillCoolTime;
                if (pasBufModel.isQueen)
                {
					// With isQueen the timer is cut by the reduce ratio. A cooldown of 10 with a
					// ratio of 0.2 gives 8.
					enemySkillShotDelta -= _commonModel.enemySkillCoolTime * bufModel.maxCoolTimeReduceRatio;
                }
            }
            // The end handler runs before the bullet state is cleared, so it still sees the bullet
            // phase as active.
            skillActionEndHandler(null, 0);


            isSkillBulletStart = false;
            skillBulletAniEntry = null;
            // Unlike the normal-attack cancel, only DEAD is excluded here, because the skill
            // states are the ones being left. The wait uses the normal attack model's timing,
            // clamped to at least 0.5.
            if (currentState != UNIT_STATE.DEAD) {
                currentState = UNIT_STATE.WAITING_ATTACK;

                // 총 딜레이에서 히트 모션 까지의 딜레이를 뺀 값

                float atkDelay = atkModelManager.normalAttackModel.atkFullDelay / (commonModel.calculatedAtkSpeed + pasBufModel.atkSpeed + bufModel.atkSpeed);
                float atkAniDelay = atkModelManager.normalAttackModel.atkAniDelay;

                if (this.bufModel.slowRate < 1f)
                {
                    atkDelay *= 1f / this.bufModel.slowRate;
                    atkAniDelay *= 1f / this.bufModel.slowRate;
                }

                if (pasBufModel.pasUniqueAtkSpeedDown > 0)
                {
                    atkDelay = atkDelay * (1 + pasBufModel.pasUniqueAtkSpeedDown);
                }

                normalAttackWaitingDelta = atkDelay - atkAniDelay;
                if (normalAttackWaitingDelta < 0.5f)
                    normalAttackWaitingDelta = 0.5f;


                // This hit animation is started without the slow rate, unlike the one in the
                // normal-attack cancel.
                setMainAnimation(0, getAniName("hit"), false);

                mainAni.state.AddAnimation(0, getAniName("stand"), true, 0);
            }

            // 스킬 음성 취소
            cancelShotSound();
            cancelSkillDesc();
        
            // The cancel effect and sound play for every cancel, perfect or not.
            showSkillCancelEffect();
            // 스킬 캔슬!
            if (isShowPerfectCancelEffect)
            {
       

                // A perfect cancel is counted only against enemies. Its flag is cleared
                // afterwards, so the next cancel is treated as a normal one unless the flag is set
                // again.
                if (isEnemy)
                {
					parentBattle.battleStarCheckManager.addPerfectCancelCount();
                }
                parentBattle.showPerfectCancelShotEffect();
                parentBattle.showPerfectCancelStr();
                isShowPerfectCancelEffect = false;
            }
            else
            {
                // Only enemy cancels are counted, both by the star checker and by the battle.
                if (isEnemy)
                {
                    parentBattle.battleStarCheckManager.addskillCancelCount();

                    parentBattle.addskillCancelCount();
                }

                if (skillCancelStr == null)
                {
                    // When the caller gives no text, a fixed language key is used as the label.
                    showSkillCancelLabel(EVNEREN.Lang.getString("CL00277"));
                }
                else
                {
                    showSkillCancelLabel(skillCancelStr);
                }

                // GetInt returns 0 when the per-user key does not exist, so a user with no stored
                // count can get the popup.
                skillCancelCount = PlayerPrefs.GetInt("SKILLCANCEL_" + EVNEREN.ServerData.uid);

				// The skill-cancel tutorial popup needs all four conditions: a stored count of
				// zero, player level below 7, an enemy caster, and a scene other than
				// "tutorialbattle".
				if (skillCancelCount == 0 && EVNEREN.ServerData.level < 7 && isEnemy && Application.loadedLevelName.CompareTo("tutorialbattle") != 0)
                {
                    EVNEREN.ServerData.battleTutorialPopUp(BattlePopUpTutorialManager.TUTORIALTYPE.SKILLCANCEL, this);
                }

            }

			// The cooldown is reset only when none is already running. A cancel that happens while
			// cooling down leaves the timer as it is.
			if (this._skillController.CoolDelay == 0f)
			{
				if (this.parentBattle is GuildWarBattleManager)
				{
					// In guild war each cancel raises a diminishing step capped at 3 (1, 2, 3, 3,
					// …), and that step is passed to the controller. Other modes jump to the
					// maximum cooldown.
					this.cooltimeDiminishedCount++;
					if (this.cooltimeDiminishedCount > 3)
						this.cooltimeDiminishedCount = 3;

                    this._skillController.setCoolDelayToDiminished(this.cooltimeDiminishedCount);
				}
				else
                    this._skillController.setCoolDelayToMax();
			}

            if (skillButtonManager != null)
            {
                skillButtonManager.showSkillImgEnabled(false);
                // The dark layer is removed and the zoom-out runs only once, until
                // isPerfectCancelZoomOuted is cleared again.
                if (!isPerfectCancelZoomOuted)
                {
                    parentBattle.showSkillDarkLayer(false);
                    parentBattle.perfectCancelZoomOut();
                    isPerfectCancelZoomOuted = true;
                }
            }

			// The cancel passive fires after the cooldown is set, so the check below sees any
			// cooldown it shortened or set.
			this.passiveManager.passiveOnImSkillCancel ();
            // The reduction notice appears only while a cooldown is still running.
            if (pasBufModel.pasPirelioCoolReduceRate > 0f && _skillController.CoolDelay > 0f)
            {
                showCauseCoolTimeReduce(true, pasBufModel.pasPirelioCoolReduceRate);
            }
        }

        //unpause
        if (isSkillPaused) {
            // The pause is released even when no skill was active, so a leftover pause is cleared
            // on every call that gets past the early return.
            releaseSkillPause();
        }
    }

    private void showSkillCancelEffect()
    {
		CommonPool.AddChild(aniContainerObj, "prefabs/battleInterface/skillcancelalert");
        EVNEREN.ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/glassbreak") as AudioClip);
    }

    protected void cancelAttack() {
        // The skill is cancelled first and always forced, ignoring super armor. The normal attack
        // is cancelled after it.
        cancelSkillAttack(null, true);
        cancelNormalAttack ();
    }

    public virtual void setBattleFinish() {
        // Setting BATTLE_FINISH first makes any later skill cancel return early.
        currentState = UNIT_STATE.BATTLE_FINISH;
        checkBattleFinished();
    }

    public void showImmuneEffect(string bufid)
    {
        string str = null;
        // Poison and scar_poison share one key. "pas_mezeffect_immune" passes a literal text to
        // Lang.getString, and unmatched ids pass null.
        switch (bufid)
        {
            case "silence":
                str = "CL01213";
                break;
            case "paralize":
                str = "CL01214";
                break;
            case "stun":
                str = "CL01215";
                break;
            case "frozen":
                str = "CL01216";
                break;
            case "poison":
            case "scar_poison":
                str = "CL01217";
                break;
            case "burn":
                str = "CL01219";
                break;
            case "bleeding":
                str = "CL01218";
                break;
            case "down":
                str = "CL01346";
                break;
            case "cancel":
                str = "CL01353";
                break;
            case "fear":
                str = "CL01707";
                break;
            case "pas_mezeffect_immune":
                str = "mezeimmune!";
                break;
            case "stonecurse":
                str = "CL02635";
                break;
        }

        string immuneStr = EVNEREN.Lang.getString(str);

        // The label is added under aniContainerObj, so it follows the unit. isEnemy is passed on
        // so the label can orient itself.
        GameObject immuneLabelObj = CommonPool.AddChild(aniContainerObj, "prefabs/battleInterface/immuneLabel");
        (immuneLabelObj.GetComponent<ImmuneLabel>()).init(immuneStr, isEnemy);
    }

    // stunAlert str과 EvadeLabel GameObject를 반환한다
    public GameObject showStunAlert(string alertStr)
    {
        // Reuses the evade label prefab for the alert and returns it, so the caller can keep and
        // remove it.
        GameObject evadeLabelObj = CommonPool.AddChild(aniContainerObj, "prefabs/battleInterface/evadeLabel");
        (evadeLabelObj.GetComponent<EvadeLabel>()).init(alertStr, isEnemy);

        return evadeLabelObj;
    }

    // 스턴 디버프!
    public void setParalize(UnitManager attacker) {

        // cancel all
        cancelAttack ();
        // After cancelAttack, the looping stand replaces the hit reaction that the cancel queued,
        // and it plays at the current slow rate.
        setMainAnimation(0, getAniName("stand"), true, this.bufModel.slowRate);
        currentState = UNIT_STATE.PARALIZE;
    }

    public void setStun(UnitManager attacker) {

        // cancel all
        cancelAttack ();

        setMainAnimation(0, getAniName("stand"), true, this.bufModel.slowRate);
        currentState = UNIT_STATE.STUN;
    }

    public void setFrozen()
    {
        try
        {
            cancelAttack();

            // Freezes whatever track 0 is playing after the cancel, often the hit reaction. If
            // anything in the block throws, the rest is skipped, and because currentState is set
            // last it may stay unchanged.
            mainAni.state.GetCurrent(0).TimeScale = 0;
            isNormalAttackStart = false;
            isSkillStart = false;

            currentState = UNIT_STATE.FROZEN;
        }
        catch
        {
            UnityEngine.Debug.Log("Error setFrozen");
        }
    }

    public void setFear()
    {
        cancelAttack();

        setMainAnimation(0, getAniName("stand"), true, this.bufModel.slowRate);

        currentState = UNIT_STATE.FEAR;
    }

    public void setSilence()
    {
        // Only cancels. It sets no state, so the unit's attack cycle goes on from WAITING_ATTACK.
        cancelAttack();
    }

    public void setStoneCurse()
    {
        try
        {
            cancelAttack();

            // The stand animation is set before freezing, so the statue pose is always stand,
            // unlike setFrozen.
            this.setMainAnimation(0, this.getAniName("stand"), true);
            mainAni.state.GetCurrent(0).TimeScale = 0;
            isNormalAttackStart = false;
            isSkillStart = false;

            currentState = UNIT_STATE.STONE_CURSE;
        }
        catch
        {
            UnityEngine.Debug.Log("Error setStoneCurse");
        }
    }

    public void setJulianaParalize()
    {
        try
        {   // 공격 , 스킬시전 모두 cancel
            cancelAttack();
            // Freezes the current track just like setFrozen, but into its own state, which
            // setAllStunFinish also releases.
            mainAni.state.GetCurrent(0).TimeScale = 0;
            isNormalAttackStart = false;
            isSkillStart = false;

            currentState = UNIT_STATE.JULIANA_PARALIZE;
        }
        catch
        {
            UnityEngine.Debug.Log("Error setJulianaParalize");
        }
    }

    public void setCountDownCriEffect(bool isPlus)
    {
        if (isPlus)
        {

            // Adding is idempotent: an existing object is kept, and nothing is created when the
            // attack model has no effect path.
            if (countDownCriEffectObj == null)
            {
                if (atkModelManager.normalAttackModel.addEffectObjPath != null)
                    countDownCriEffectObj = CommonPool.AddChild(aniContainerObj, atkModelManager.normalAttackModel.addEffectObjPath);
            }
        }
        else
        {
            // Removal destroys the object and clears the reference, so a later add creates a fresh
            // one.
            if (countDownCriEffectObj != null)
            {
                Destroy(countDownCriEffectObj);
                countDownCriEffectObj = null;
            }
        }
    }

    public void setCancelImmuneEffect(bool isPlus)
    {
        if (isPlus)
        {
			// The path comes from the normal attack model's skill-cancel effect entry. An empty or
			// null path means no effect is shown.
			string cancelImmunePath = this.atkModelManager.normalAttackModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.SKILLCANCEL);
			if (this.skillCancelImmuneEffectObj == null && !string.IsNullOrEmpty(cancelImmunePath))
			{
                skillCancelImmuneEffectObj = CommonPool.AddChild(aniContainerObj, cancelImmunePath);

                if (isEnemy)
                {
                    // Enemy units get the effect rotated 180 degrees around Y to match their
                    // facing.
                    skillCancelImmuneEffectObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                }
			}
        }
        else
        {
            if (skillCancelImmuneEffectObj != null)
            {
                Destroy(skillCancelImmuneEffectObj);
                skillCancelImmuneEffectObj = null;
            }
        }
    }


    public void setAllStunFinish()
    {
        // Only these six crowd-control states are released. Any other state, including one set by
        // setSilence, is left untouched.
        if (currentState == UNIT_STATE.STUN ||
            currentState == UNIT_STATE.FROZEN ||
            currentState == UNIT_STATE.PARALIZE ||
            currentState == UNIT_STATE.JULIANA_PARALIZE ||
            currentState == UNIT_STATE.FEAR ||
            currentState == UNIT_STATE.STONE_CURSE)
        {
            currentState = UNIT_STATE.WAITING_ATTACK;

            setMainAnimation(0, getAniName("stand"), true, this.bufModel.slowRate);
        }
    }

    public void bufOrDebufMotion(UnitManager caster, BufCompnentData bufData, bool isPassive = false, int damage = 0)
    {
        // Forwards the motion to this unit's own passive manager with the same arguments.
        this.passiveManager.bufOrDebufMotion(caster, bufData, isPassive, damage);
    }

    // 버프 이펙트
    public void showBufDebufEffect(bool isBuf)
    {
        if (isBuf)
        {
            // Loads the prefab through ResourceFactory on every call and adds it with NGUITools,
            // not through CommonPool like the labels above.
            NGUITools.AddChild (this.aniContainerObj, ResourceFactory.Load ("prefabs/battle/effect3D/bufeffect") as GameObject);
        } else {
			NGUITools.AddChild (this.aniContainerObj, ResourceFactory.Load ("prefabs/battle/effect3D/debufeffect") as GameObject);
		}
    }

    // 캐릭터별 글자, 지속시간 Desc가 다름
    public void showSkillDesc(bool isLeft, string title, string msg, bool isPassive = false)
    {
        // The battle manager draws the text, and this unit is passed so the text can be tied to
        // it.
        parentBattle.showBufText(this, isLeft, title, msg, isPassive);
    }

    public void cancelSkillDesc()
    {
        // Called from the skill cancel so the battle manager removes this unit's skill text.
        parentBattle.cancelSkillDesc(this);
    }

    public void doPassiveMotion()
    {
        // The one-shot "winer" motion plays only while waiting to attack, so it never interrupts
        // an attack, a skill or a crowd-control pose.
        if (currentState == UNIT_STATE.WAITING_ATTACK)
            setMainAnimation(0, getAniName("winer"), false, this.bufModel.slowRate);
    }
}
