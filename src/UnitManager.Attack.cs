/*
 * Runs a battle unit's attack cycle: skill casts, normal attacks, projectile spawning, movement
 * tweens and the Spine animation-end callbacks that close each action. shotSkill and attackEnemy
 * set currentState and start an animation whose End event is wired to skillActionEndHandler or
 * attackActionEndHandler. Those handlers unsubscribe themselves, clear the start flags and move
 * the unit to FINISH_ATTACK_ACTION unless it is in a state the handler leaves alone. Mana cost,
 * maximum mana, skill cooldown and attack delay all combine attack-model values with passive
 * (_pasBufModel) and active (_bufModel) buff values. Stack passives use the isNextStackBufAction,
 * isNextPowerNormalAttackAction and isNextInitializeStack flags across consecutive attackEnemy
 * calls, and the shot methods read isPowerNormalAttackActionStarted to choose stack sounds.
 */
using UnityEngine;
using EVNEREN;
using JsonFx.Json;
using Spine;

public partial class UnitManager : MonoBehaviour
{

    /// <summary>
    /// Starts a skill cast at the given pile level. It selects the model, resets skill flags, pays
    /// mana, applies player-only presentation and pausing, plays sounds and effects, restarts
    /// cooldown, and then notifies passives on both sides. isSkillOn false skips the enlargement,
    /// pause, start effect, cooldown restart and name popup, but still spends mana and sets the
    /// skill state.
    /// </summary>
    protected virtual void shotSkill(int pileCount = 1, bool isSkillOn = true)
    {
        // Only pile counts 1, 2 and 3 can select a model. Any other value, or a null model at that
        // level, returns before any state changes. For example, pileCount 2 with skillAttackModel2
        // null does nothing, even if skillAttackModel1 is set.
        if (pileCount == 1 && _atkModelManager.skillAttackModel1 != null)
        {
            _atkModelManager.currentSkillModel = _atkModelManager.skillAttackModel1;
        }
        else if (pileCount == 2 && _atkModelManager.skillAttackModel2 != null)
        {
            _atkModelManager.currentSkillModel = _atkModelManager.skillAttackModel2;
        }
        else if (pileCount == 3 && _atkModelManager.skillAttackModel3 != null)
        {
            _atkModelManager.currentSkillModel = _atkModelManager.skillAttackModel3;
        }
        else
        {
            return;
        }

        // The tween and debuff flags from the previous action are cleared for this cast, and
        // ragePile records the level that was actually chosen.
        isSkillTweenGoStart = false;
        isSkillTweenBackStart = false;
        isTweenWait = false;
        ragePile = pileCount;
        currentState = UNIT_STATE.SKILL_ATTACKING;
        startSkillAni();
        cancelShotSound();
        isTriedDebuf = false;
        // This is the enlarged uniform scale used during a manual skill. For example, an original
        // x scale of 0.5 becomes 0.6 on all three axes. skillActionEndHandler later tweens the
        // scale back to _originalScale.x.
        float mag = _originalScale.x * 1.2f;

        //스킬 모션중 tween예약을 시도한 이동 기능 캔슬
		if(mainAni.GetComponent<iTween>() != null)
		{
			iTween.Stop(mainAni.gameObject);
		}

        // Toggle-controlled and skill-toggle-controlled units pay no mana here. Other units
        // subtract getNeedMana through addMana with a negative amount, and the skill button
        // receives the new mana together with the delta.
        if (!commonModel.isToggleControlUnit &&
            !commonModel.isSkillToggleControlUnit)
        {
            int mpCost = getNeedMana();
            addMana(-mpCost);
            if (skillButtonManager != null)
            {
                skillButtonManager.updateMana(_commonModel.currentMana, -mpCost);
            }
        }

        // The first branch is the player's manual cast, which needs a skill button and is outside
        // PvP and auto battle. Every other case goes to the else branch.
        if (skillButtonManager != null && !isPvpUnit && !parentBattle.AutoBattle)
        { // SkillButtonManager가 아예 세팅되지 않은 경우 스킬로 판단 못함
            if (isSkillOn)
            {
                mainAni.transform.localScale = new Vector3(mag, mag, mag);
                // The enlargement, skill layer and skill-using registration set here are reversed
                // in skillActionEndHandler; the layer and registration are reversed only for
                // non-enemy units.
                parentBattle.changeLayerForSkill(this, true);

                parentBattle.registerSkillUsing(this, true);
                parentBattle.registerSkillPause(this, true);
                // Both flags are raised together with the battle's pause registration for this
                // unit.
                isSkillPauseRegister = true;
                isSkillPaused = true;

                // Perfect cancel is calculated only in BattleManager or TowerBattleManager
                // battles. It is skipped when the level-1 skill model is flagged
                // isMeleeButNotPerfectCancel.
                if(parentBattle is BattleManager || parentBattle is TowerBattleManager)
                {
                    if(!_atkModelManager.skillAttackModel1.isMeleeButNotPerfectCancel)
                        calculatePerfectCancel();
                }
            }
        }
        else
        {
            if (isEnemy &&
                !parentBattle.getIsPvpMode() &&
                !parentBattle.getIsRelayPvpMode() &&
                !parentBattle.getIsGuildwarMode() &&
                !parentBattle.getIsGodJailMode())
            {
                // Enemies outside PvP, relay PvP, guild war and god jail get their mana set back
                // to the maximum. This overwrites the deduction made above, so their casts cost
                // nothing.
                _commonModel.currentMana = getMaxMana();
            }
        }

        // While a perfect-cancel pause is active, the cast plays no shot sound and no voice. Both
        // sounds are taken from the level-1 skill model whatever the pile level.
        if (!isPerfectCancelPause)
        {
            playUnitSound(_atkModelManager.skillAttackModel1, SOUND_TYPE.SHOTSOUND);
            playUnitSound(_atkModelManager.skillAttackModel1, SOUND_TYPE.SHOTVOICE);
        }

        if (isSkillOn)
        {
            // 스킬시작이펙트 play
            ServerData.playEffectSound(ResourceFactory.LoadFromResource("use_skill") as AudioClip, 1f);
            // The start effect is a pooled child of the animation container, placed 83 units below
            // it at 0.7 scale. ignoreTimeScale lets it play independently of the time scale, and
            // Reset restarts its animation.
            GameObject startEffect = CommonPool.AddChild(aniContainerObj, "prefabs/battle/skillstarteffectPrefab");
            startEffect.transform.localPosition = new Vector3(0, -83, REGEN_TIME);
            startEffect.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            SkeletonAnimation startEft = startEffect.GetComponent<SkeletonAnimation>();
            startEft.ignoreTimeScale = true;
            startEft.Reset();

            // The cooldown restarts at its maximum only for units that are not hold, charging,
            // toggle or skill-toggle controlled. In guild war, the count of cooldown reductions is
            // also zeroed.
            if (!_commonModel.isHoldControlUnit &&
                !_commonModel.isChargingUnit &&
                !_commonModel.isToggleControlUnit &&
                !_commonModel.isSkillToggleControlUnit
                )
            {
                _skillController.setCoolDelayToMax();

                if (getBattle() is GuildWarBattleManager)
                {
                    cooltimeDiminishedCount = 0;
                }

                if (skillButtonManager != null)
                {
                    skillButtonManager.showSkillImgEnabled(false);
                }
            }
        }

        // isSkillStart stays set until skillActionEndHandler clears it. While it is set,
        // tweenNormalAttackMove does nothing.
        isSkillStart = true;
        isSkillBulletStart = false;
        isResumeSkill = false;
        isNormalAttackStart = false;
        canForceCancel = true;

        if (isSkillOn)
        {
            // The skill name is wrapped in an opening colour tag and the closing "[-]" tag for the
            // popup label. The first argument to showSkillDesc tells the popup whether the caster
            // is on the player's side.
            string tmp = "[ffd000]";
            string skillName = tmp + _atkModelManager.currentSkillModel.atkName + "[-]";
            string skillDesc = _atkModelManager.currentSkillModel.atkDesc;
            showSkillDesc(!isEnemy, skillName, skillDesc, false);
        }

        // Passive reactions fire in a fixed order: this unit's own passives, then every other ally
        // (this unit is skipped), then every enemy.
        passiveManager.passiveOnImSkillUse();

        if (!commonModel.isChargingUnit)
        {
            // Charging units do not increase the battle's per-side skill count. Other units store
            // the count that addSkillCount returns.
            currentSkillNum = parentBattle.addSkillCount(isEnemy);
        }

        var mineList = getAllMine(this);
        foreach (var m in mineList)
        {
            if (m != this)
                m.passiveManager.passiveOnMineSkillUse(this);
        }
        mineList.Clear();

        var enemyList = getAllEnemy(this);
        foreach (var m in enemyList)
        {
            m.passiveManager.passiveOnEnemySkillUse();
        }
    }

    /// <summary>
    /// Detaches skillActionEndHandler from the current skill animation entry. When that animation
    /// ends, no skill-end cleanup runs from that entry.
    /// </summary>
    public virtual void shotHoldingSkill(int pileCount = 1)
    {
        if (skillAniEntry != null)
        {
            skillAniEntry.End -= skillActionEndHandler;
            skillAniEntry = null; 
        }
        
    }

    /// <summary>
    /// Reduces the remaining skill cooldown and shows a floating label with the amount. Nothing
    /// happens unless isUsingPassive is set. A ratio value becomes seconds through MaxCoolTime; for
    /// example, 0.1 of a 20 second cooldown is 2 seconds.
    /// </summary>
    public void showCauseCoolTimeReduce(bool isRatio, float val)
    {
        if (!isUsingPassive)
        {
            return;
        }

        if (isRatio)
        {
            val *= _skillController.MaxCoolTime;
        }

        // For non-PvP enemies the reduction goes to enemySkillShotDelta. All other units go
        // through the skill controller.
        if (isEnemy && !isPvpUnit)
        {
            enemySkillShotDelta -= val;
        }
        else
        {
            _skillController.reduceCoolTime(val);
        }

        string message = Lang.getString("CL00276");
        // A positive value is shown with "-" and a non-positive value with "+" and its absolute
        // value, to one decimal place. For example, -1.5 is shown as "+1.5" and 0 as "+0.0".
        if (val > 0)
        {
            message += "-" + string.Format("{0:F1}", val);
        }
        else
        {
            message += "+" + string.Format("{0:F1}", Mathf.Abs(val));
        }

        // The label is pooled into the battle's unit container, 50 units above this unit's local
        // position.
        GameObject bullEffObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/buflabelPrefab");
        Vector3 tPos = myTransform.localPosition;
        bullEffObj.transform.localPosition = new Vector3(tPos.x, tPos.y + 50, 0);
        bullEffObj.GetComponent<BufLabelManager>().setLabelString(message);
    }

    /// <summary>
    /// Works like showCauseCoolTimeReduce, but has no isUsingPassive gate and always goes through
    /// the skill controller, even for enemies. It always prefixes "-". For example, a ratio of 0.25
    /// with MaxCoolTime 8 reduces the cooldown by 2 and shows "-2.0".
    /// </summary>
    public void battleCauseCompleteCallback(bool isRatio, float val)
    {
        if (isRatio)
        {
            val *= _skillController.MaxCoolTime;
        }
        _skillController.reduceCoolTime(val);
        string message = Lang.getString("CL00276") + "-" + string.Format("{0:F1}", val);
        GameObject bullEffObj = CommonPool.AddChild(parentBattle.getUnitContainer(), "prefabs/battleInterface/buflabelPrefab");
        Vector3 tPos = myTransform.localPosition;
        bullEffObj.transform.localPosition = new Vector3(tPos.x, tPos.y + 50, 0);
        bullEffObj.GetComponent<BufLabelManager>().setLabelString(message);
    }


    /// <summary>
    /// Mana cost is needMana, minus the truncated ratio reduction from passive buffs, active buffs
    /// and the common model, minus the flat reductions. For example, needMana 100 with ratios
    /// summing to 0.15 loses 15, and a flat 10 leaves 75. The base cost always comes from the
    /// level-1 skill model.
    /// </summary>
    public virtual int getNeedMana()
    {
        AttackModel model = _atkModelManager.skillAttackModel1;
        return model.needMana
            - (int)(model.needMana * (_pasBufModel.needMpRatioReduce + _bufModel.needMpRatioReduce + commonModel.calculatedNeedManaDown))
            - (_pasBufModel.needMpReduce + _bufModel.needMpReduce);
    }

    /// <summary>
    /// The ratio bonus is applied only to unitOnlyMaxMana, not to the whole calculated maximum. For
    /// example, calculated 200, unitOnly 100 and ratio 0.2 add 20; a flat bonus of 30 then gives
    /// 250.
    /// </summary>
    public int getMaxMana()
    {
        return _commonModel.calculatedMaxMana
            + (int)(_commonModel.unitOnlyMaxMana
                * (_pasBufModel.unitMaxManaRatio + _bufModel.unitMaxManaRatio))
            + (_pasBufModel.unitMaxMana + _bufModel.unitMaxMana);
    }

    /// <summary>
    /// Builds the maximum cooldown in this order: base time from the level-1 skill model, the god
    /// jail enemy multiplier, ratio and flat reductions, the summed cooldown seconds with its
    /// floor, and the unique delay increase.
    /// </summary>
    public float getSkillMaxCoolTime()
    {
        float originalCoolTime = atkModelManager.skillAttackModel1.coolTime;
        if (isGodJailBattle && isEnemy)
            originalCoolTime *= commonModel.godjailEnemySkillCoolMultiflier;

        // The ratio reduction is taken from the base after the god jail multiplier. For example, a
        // base of 20 with ratios summing to 0.25 becomes 15, and a flat 2 brings it to 13.
        float result = originalCoolTime -
            (_pasBufModel.maxCoolTimeReduceRatio + _bufModel.maxCoolTimeReduceRatio + commonModel.calculatedSkillCooltimeDown) * originalCoolTime
            - _pasBufModel.maxCoolTimeReduce - _bufModel.maxCoolTimeReduce;
        
        // sumCoolDownMin is a floor only when summed seconds are applied. Continuing the example,
        // 13 minus 5 is 8, which is raised to a minimum of 10.
        if(_bufModel.sumCoolDownSeconds > 0)
        {
            result = result - _bufModel.sumCoolDownSeconds;
            if(result < _bufModel.sumCoolDownMin)
            {
                result = _bufModel.sumCoolDownMin;
            }
        }

        //스킬 사용 후 다음공격이 돌아오는 연계공격 패시브 Ver1.29.8
        if (_pasBufModel.pasUniqueCoolDelayUp > 0)
        {
            // The unique passive stretches the final value. For example, 10 with 0.5 becomes 15,
            // and this can rise above the floor set just above.
            result = result * (1 + _pasBufModel.pasUniqueCoolDelayUp);
        }
        return result;
    }

    public void updateMaxCoolTime()
    {
        // Copies getSkillMaxCoolTime into the skill controller. The ratio conversions in the
        // cooldown-reduction methods multiply by the controller's MaxCoolTime.
        _skillController.setMaxCoolTime(getSkillMaxCoolTime());
    }

    public void updateSkillButtonManaStat()
    {
        if (skillButtonManager != null)
        {
            // Sends the current maximum mana and mana cost to the skill button, if there is one.
            skillButtonManager.updateManaStat(getMaxMana(), getNeedMana()); 
        }
    }

    public virtual void updateStackCount(int currentCount, int maxCount)
    {
        if (skillButtonManager != null)
        {
            // Forwards the passive stack counts to the skill button, if there is one.
            skillButtonManager.updateStackCount(currentCount, maxCount);
        }
    }

    /// <summary>
    /// Replaces a normal attack with a stack buff action. The unit waits, plays a buff animation
    /// and a stack effect, and resets the stack. The flags at the end make the next attackEnemy
    /// restart stack counting.
    /// </summary>
    private void setStackBufAction()
    {
        currentState = UNIT_STATE.WAITING_ATTACK;

        // 공격 딜레이 계산
        float standardDelay = _atkModelManager.normalAttackModel.atkFullDelay / (_commonModel.calculatedAtkSpeed + _pasBufModel.atkSpeed + _bufModel.atkSpeed);
        float aniDelay = _atkModelManager.normalAttackModel.atkAniDelay;
        // A slowRate below 1 stretches both delays by its reciprocal. For example, 0.5 turns 2
        // into 4, and an animation delay of 1 into 2. A rate of 1 or more leaves them unchanged.
        if (bufModel.slowRate < 1)
        {
            standardDelay = standardDelay * (1 / bufModel.slowRate);
            aniDelay = aniDelay * (1 / bufModel.slowRate);
        }

        if (pasBufModel.pasUniqueAtkSpeedDown > 0)
        {
            standardDelay *= (1 + pasBufModel.pasUniqueAtkSpeedDown);
        }

        // The wait is the full delay minus the animation delay, with a minimum of 0.5 seconds.
        // Continuing the example, a unique slow of 0.25 makes 4 into 5, giving a wait of 3.
        normalAttackWaitingDelta = standardDelay - aniDelay;
        if (normalAttackWaitingDelta < 0.5f)
        {
            normalAttackWaitingDelta = 0.5f;
        }

        string buffAniName = getAniName("buff", null, null);
        // The "buff" animation is used when the skeleton has one, otherwise "winer". A looping
        // "stand" is then queued behind it on the same track.
        if (mainAni.skeleton.data.FindAnimation(buffAniName) != null)
        {
            setMainAnimation(0, buffAniName, false, bufModel.slowRate);
        }
        else
        {
            setMainAnimation(0, getAniName("winer", null, null), false, bufModel.slowRate);
        }
        mainAni.state.AddAnimation(0, getAniName("stand", null, null), true, 0f);

        // The stack passive effect is played only when the passive manager returns a non-empty
        // path. It is read before initializeStack resets the stack.
        string path = _passiveManager.calculateStackPassive();
        if (!string.IsNullOrEmpty(path))
        {
            SetStackAction(path);
        }

        _passiveManager.initializeStack();

        isNextStackBufAction = false;
        isNextInitializeStack = true;

        GameObject startEffect = CommonPool.AddChild(aniContainerObj, "prefabs/battle/skillstarteffectPrefab");
        startEffect.transform.localPosition = new Vector3(0, -83, REGEN_TIME);
        startEffect.transform.localScale = new Vector3(0.7f, 0.7f, REGEN_TIME);
        startEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "Sskill2", false);

        playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.STACK_SHOTSOUND);
        playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.STACK_SHOTVOICE);
    }

    /// <summary>
    /// Starts one normal attack. In order, it restarts stack counting if due, diverts to the stack
    /// buff action if due, sets power-attack or ordinary timings, picks the animation, and sets the
    /// wait and animation speed from the attack delay.
    /// </summary>
    protected virtual void attackEnemy()
    {
        // isNextInitializeStack is set by the action that used the stack. Stack counting therefore
        // restarts at the start of the following attack, not during the action that consumed it.
        if (isNextInitializeStack)
        {
            isNextInitializeStack = false;
            _passiveManager.setStackCountStart();
        }

        // A pending stack buff action replaces this attack completely. None of the animation or
        // delay setup below runs.
        if (isNextStackBufAction)
        {
            setStackBufAction();
            return;
        }

        isPowerNormalAttackActionStarted = false;

        if (isNextPowerNormalAttackAction)
        {
            _passiveManager.initializeStack();
            isNextPowerNormalAttackAction = false;
            isNextInitializeStack = true;

			// A power attack copies the Extra hit, shot and range-object timings over the working
			// fields of the shared normal model. The else branch copies the Original values back,
			// so each attack sets the timings it uses.
			_atkModelManager.normalAttackModel.hitTimeAfterAttackStart = _atkModelManager.normalAttackModel.hitTimeAfterExtraAttackStart;
			_atkModelManager.normalAttackModel.shotTimeAfterSkillStart = _atkModelManager.normalAttackModel.shotTimeAfterExtraAttackStart;
			_commonModel.rangeObjAppearTime = _commonModel.rangeObjAppearTimeAfterExtraAttackStart;

            isPowerNormalAttackActionStarted = true;

            bool isStackDefault = commonModel.isDefaultStackEffect;

            // With the default stack effect, the path comes from the current stack's bufId.
            // Otherwise it comes from the unit's prefabs name.
            string path = UnitFactory.getStackEffectPath(
                    isStackDefault ? _passiveManager.currentStackData.bufId : baseStatModel.prefabs, isStackDefault);
            SetStackAction(path);

            _passiveManager.setStackPassiveDescBox();
        }
        else
        {
			_atkModelManager.normalAttackModel.hitTimeAfterAttackStart = _atkModelManager.normalAttackModel.hitTimeOriginal;
			_atkModelManager.normalAttackModel.shotTimeAfterSkillStart = _atkModelManager.normalAttackModel.shotTimeOriginal;
			_commonModel.rangeObjAppearTime = _commonModel.rangeObjAppearTimeOriginal;

            // Ordinary attacks clear nextStackHitArea.
            nextStackHitArea = 0;
        }

        currentState = UNIT_STATE.NORMAL_ATTACKING;
        string attName = getAniName("att", null, null);

        // A power attack uses the "extra" animation when the skeleton has one, otherwise "winer".
        // It also plays the stack start effect and the stack shot sound, but not the voice.
        if (isPowerNormalAttackActionStarted)
        {
            string extraAttName = getAniName("extra", null, null);
            if (mainAni.skeleton.data.FindAnimation(extraAttName) != null)
            {
                attName = extraAttName;
            }
            else
            {
                attName = getAniName("winer", null, null);
            }
            // power attack 스킬시작이펙트 play
            GameObject startEffect = CommonPool.AddChild(aniContainerObj, "prefabs/battle/skillstarteffectPrefab");
            startEffect.transform.localPosition = new Vector3(0, -83, REGEN_TIME);
            startEffect.transform.localScale = new Vector3(0.7f, 0.7f, REGEN_TIME);
            startEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "Sskill2", false);

            playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.STACK_SHOTSOUND);
        }

        // mag becomes the animation TimeScale. It stays at slowRate unless the attack delay is
        // shorter than the animation.
        float mag = bufModel.slowRate;
        if (_atkModelManager.normalAttackModel.atkAniDelay == 0)
        {
            // When atkAniDelay is still 0, it is filled from the animation's EndTime by starting
            // the animation at speed 1. The entry set at the end of this method then replaces it.
            _atkModelManager.normalAttackModel.atkAniDelay = setMainAnimation(0, attName, false, 1f).EndTime;
        }
        float standardDelay = _atkModelManager.normalAttackModel.atkFullDelay / (_commonModel.calculatedAtkSpeed + _pasBufModel.atkSpeed + _bufModel.atkSpeed);
        float aniDelay = _atkModelManager.normalAttackModel.atkAniDelay;

        if (_bufModel.atkSpeed != 0)
        {
            CCLog.Log("attackEnemy / unit[" + UnitId + "] / bufAtkSpeed[" + _bufModel.atkSpeed + "] / fullDelay[" + standardDelay + "] / sumSpeed[" + (_commonModel.calculatedAtkSpeed + _pasBufModel.atkSpeed + _bufModel.atkSpeed) + "] / calcSpeed[" + _commonModel.calculatedAtkSpeed + "] / baseDelay[" + _atkModelManager.normalAttackModel.atkFullDelay + "]");
        }

        if (bufModel.slowRate < 1)
        {
            standardDelay = standardDelay * (1 / bufModel.slowRate);
            aniDelay = aniDelay * (1 / bufModel.slowRate);
        }

        if (pasBufModel.pasUniqueAtkSpeedDown > 0)
        {
            standardDelay *= (1 + pasBufModel.pasUniqueAtkSpeedDown);
        }

        // When the full delay fits inside the animation, there is no wait and the animation is
        // sped up. For example, an animation delay of 1.2 with a full delay of 0.8 gives a time
        // scale of 1.5. Otherwise the wait is the difference and the speed stays at slowRate.
        if (standardDelay <= aniDelay)
        {
            normalAttackWaitingDelta = 0;
            mag = aniDelay / standardDelay;
        }
        else
        {
            normalAttackWaitingDelta = standardDelay - aniDelay;
        }

        normalAttackAniEntry = setMainAnimation(0, attName, false, bufModel.slowRate);
        normalAttackAniEntry.TimeScale = mag;
        // The End subscription is removed again in attackActionEndHandler, so one attack adds and
        // removes exactly one handler.
        normalAttackAniEntry.End += attackActionEndHandler;

        // currentSkillModel now points at the normal model, so code that reads the current model
        // during this attack sees the normal attack.
        _atkModelManager.currentSkillModel = _atkModelManager.normalAttackModel;

        isNormalAttackStart = true;
        isNormalAttackHitted = false;
        isNormalTweenGoStart = false;
        isNormalTweenBackStart = false;
        isCheckApproachUnit = false;

        // Extra damage bonuses apply to one attack only and are cleared each time an attack
        // starts.
        extraDamagePer = 0;
        extraTrueDamage = 0;
    }

    /// <summary>
    /// Moves only the animation container, not the unit's transform, so the unit's own position is
    /// unchanged. This does nothing while a skill is running.
    /// </summary>
    protected void tweenNormalAttackMove(bool isFoward)
    {
        if (isSkillStart)
        {
            return;
        }
        if (isFoward)
        {
            Vector3 pos = currentEnemyUnit.getLocalPosition();
            // The target x is the local offset to the enemy, minus 220 toward this unit's side.
            // For example, a player unit at 100 with an enemy at 500 tweens the container to 180.
            // Enemy units add 220 instead.
            float toX = pos.x - getLocalPosition().x;
            if (isEnemy)
                toX += 220;
            else
                toX -= 220;

            iTween.MoveTo(aniContainerObj, iTween.Hash(
                "x", toX,
                "time", _atkModelManager.normalAttackModel.tweenFowardDelay,
                "easetype", iTween.EaseType.easeOutSine,
                "islocal", true
                ));
        }
        else
        {
            // Returning to local x 0 puts the container back on the unit's own position.
            iTween.MoveTo(aniContainerObj, iTween.Hash(
                "x", 0,
                "time", _atkModelManager.normalAttackModel.tweenBackDelay,
                "easetype", iTween.EaseType.easeOutSine,
                "islocal", true
                ));
        }
    }

    /// <summary>
    /// Plays "dash" as the skill animation, so skillActionEndHandler runs when it ends. It then
    /// tweens the whole unit away from the opposing side: enemy units move +x and player units move
    /// -x by stepLengthX, after aniDelayTime.
    /// </summary>
    protected void tweenBackStepMove(float stepLengthX, float stepTime, float aniDelayTime = 0)
    {
        skillAniEntry = setMainAnimation(0, "dash", false, 1f);
        skillAniEntry.End += skillActionEndHandler;

        float toX = isEnemy ? myTransform.localPosition.x + stepLengthX : myTransform.localPosition.x - stepLengthX;
        iTween.MoveTo(this.gameObject, iTween.Hash(
            "x", toX,
            "time", stepTime,
            "easetype", iTween.EaseType.easeOutSine,
            "islocal", true,
            "delay", aniDelayTime
            ));
    }
    

    /// <summary>
    /// While the forward attack tween is running and before the hit, this stops the tween once the
    /// two animation containers are within 200 world units, scaled by WorldScale. It applies only
    /// when both units use attack tweens and the enemy is neither dead nor awaiting resurrection.
    /// </summary>
    private void checkApproachUnitPosition()
    {
        if (_atkModelManager.normalAttackModel.needAttackTween)
        {
            if (isNormalTweenGoStart && !isNormalTweenBackStart &&
                !isNormalAttackHitted &&
                CurrentEnemy != null &&
                CurrentEnemy.CurrentState != UNIT_STATE.DEAD &&
                CurrentEnemy.CurrentState != UNIT_STATE.WAITING_RESURRECTION &&
                CurrentEnemy.atkModelManager.normalAttackModel.needAttackTween)
            {
                if (isEnemy)
                {
                    // These are world positions, unlike the local offsets used to start the tween.
                    // The enemy side measures the distance from its own x down to the target's x.
                    if (aniContainerTran.position.x - CurrentEnemy.getAniContainer().transform.position.x <= (200 * ServerData.WorldScale))
                    {
                        iTween.Stop(aniContainerObj);
                    }
                }
                else
                {
                    if (CurrentEnemy.getAniContainer().transform.position.x - aniContainerTran.position.x <= (200 * ServerData.WorldScale))
                    {
                        iTween.Stop(aniContainerObj);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The skill version of the approach tween stops to 150 units short of the enemy and always
    /// takes 0.4 seconds. The forward move stops any running container tween and ignores the time
    /// scale. The return move does neither.
    /// </summary>
    protected void tweenSkillAttackMove(bool isFoward)
    {
        if (isFoward)
        {
            Vector3 pos = currentEnemyUnit.getLocalPosition();
            float toX = pos.x - getLocalPosition().x;

            if (isEnemy)
                toX += 150;
            else
                toX -= 150;

            iTween.Stop(aniContainerObj);
            iTween.MoveTo(aniContainerObj, iTween.Hash(
                "x", toX,
                "time", 0.4f,
                "easetype", iTween.EaseType.easeOutSine,
                "islocal", true,
                "ignoretimescale", true
                ));

        }
        else
        {
            iTween.MoveTo(aniContainerObj, iTween.Hash(
                "x", 0,
                "time", 0.4f,
                "easetype", iTween.EaseType.easeOutSine,
                "islocal", true
                ));
        }
    }

    /// <summary>
    /// Fires a normal-attack projectile. Nothing is fired while the unit is dead, casting or
    /// charging a skill, or awaiting resurrection. The on-attack passives run first. The pooled
    /// projectile is then created under the unit's parent and given this unit, its facing scale,
    /// the rear target list and the power-attack flag.
    /// </summary>
    protected virtual void shotBullet(bool isDeco = false, int damageDevide = 1)
    {
        if (currentState == UNIT_STATE.DEAD ||
            currentState == UNIT_STATE.SKILL_ATTACKING ||
            currentState == UNIT_STATE.SKILL_CHARGING ||
            currentState == UNIT_STATE.WAITING_RESURRECTION)
        {
            return;
        }

        _passiveManager.passiveOnNormalAttack(null);

        string prefabPath = getRangeObjPath();

        if (prefabPath == null || prefabPath.Length < MAXLINE)
        {
            CCLog.LogError("range obj path not found : " + getCommonModel().unitId + " / grade: " + getCommonModel().grade);
        }

        GameObject range = CommonPool.AddChild(myTransform.parent.gameObject, prefabPath);

        BetterList<UnitManager> rearTargetList = null;
        // All enemies within range 4000 of this unit are collected and handed to the projectile.
        rearTargetList = getAllEnemyInsideRange(this, 4000f);

        BulletManager bulletManager = range.GetComponent<BulletManager>();
        if (bulletManager != null)
        {
            bulletManager.init(this, aniObj.transform.localScale.x, getCommonModel(), rearTargetList, isDeco, damageDevide, isPowerNormalAttackActionStarted);
        }
        else
        {
            CCLog.LogError("range obj component not found : " + getCommonModel().unitId + " / grade: " + getCommonModel().grade);
        }

        // Power attacks play the stack shot sound and voice instead of the ordinary ones.
        if (!isPowerNormalAttackActionStarted)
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

    /// <summary>
    /// skill_1_module prefab에서 target animation 시작시 호출
    /// </summary>
    protected virtual void shotSkillBullet(bool isDeco = false, int damageDevide = 1)
    {
        // Unlike shotBullet, this also fires while in SKILL_ATTACKING or SKILL_CHARGING. Only dead
        // units and units awaiting resurrection are blocked.
        if (currentState == UNIT_STATE.DEAD ||
            currentState == UNIT_STATE.WAITING_RESURRECTION)
        {
            return;
        }

        _passiveManager.passiveOnNormalAttack(null);

        AttackModel currentSkillModel = atkModelManager.currentSkillModel;

        //스킬종류에 따라 프리팹을 다르게 불러온다(연쇄공격 가변 총알버전)

        string unitId = currentSkillModel.isVariationBullet ? baseStatModel.prefabs : UnitId; 
        // A variation-max bullet picks its prefab by the current charging rate. Other skills use
        // rate 1.
        float chargingRate =    currentSkillModel.isVariationMaxBullet ? getChargingRate() : 1f;

        // If nothing loads from the rate-specific path, the rate-1 path for the same unit id is
        // used instead.
        string prefabPath = UnitFactory.getSkillBulletPrefabPath(unitId, chargingRate);

        if (prefabPath == null || prefabPath.Length < MAXLINE)
        {
            CCLog.LogError("skill range obj path not found : " + getCommonModel().unitId);
        }

        //스킬 커스텀 프리팹이 없을 경우 원래 프리팹을 불러온다.
        if (ResourceFactory.LoadFromResource(prefabPath) == null)
            prefabPath = UnitFactory.getSkillBulletPrefabPath(unitId, 1);


        GameObject range = CommonPool.AddChild(myTransform.parent.gameObject, prefabPath);

        BulletManager bulletManager = range.GetComponent<BulletManager>();

        BetterList<UnitManager> rearTargetList = null;
        rearTargetList = getAllEnemyInsideRange(this, 4000f);

        // Skill projectiles are always created with the power-attack flag false. The sound choice
        // below still follows the normal model and isPowerNormalAttackActionStarted.
        bulletManager.init(this, aniObj.transform.localScale.x
            , getCommonModel(), rearTargetList, isDeco, damageDevide, false);

        if (!isPowerNormalAttackActionStarted)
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

    /// <summary>
    /// Fires an arcing projectile at getRearEnemy. isSkill allows firing during SKILL_ATTACKING and
    /// switches to the level-1 skill bullet prefab. The projectile uses BulletParabolaManager when
    /// the prefab has one. Otherwise it uses the one-target parabola manager, with its two extra
    /// values set to 0.
    /// </summary>
    protected void shotBulletParabola(
        bool isDeco = false,
        bool isSkill = false,
        int damageDevide = 1,
        float forceAreaRange = 0)
    {
        if (currentState == UNIT_STATE.DEAD ||
            (currentState == UNIT_STATE.SKILL_ATTACKING && !isSkill))
        {
            return;
        }

        if (currentState == UNIT_STATE.SKILL_CHARGING ||
            currentState == UNIT_STATE.WAITING_RESURRECTION)
            return;

        _passiveManager.passiveOnNormalAttack(null);

        string prefabPath = isSkill ? getSkillBulletObjPath(1) : getRangeObjPath();

        GameObject range = CommonPool.AddChild(myTransform.parent.gameObject, prefabPath);
        BulletParabolaManager bulletManager = range.GetComponent<BulletParabolaManager>();
        if (bulletManager != null)
        {
            // The target is stored in currentEnemyUnit, so the method changes the unit's current
            // enemy. Under provoke, getRearEnemy returns the lead unit instead of the rear one.
            currentEnemyUnit = getRearEnemy();

            bulletManager.init(this, aniObj.transform.localScale.x
                , getCommonModel(), currentEnemyUnit, isDeco, damageDevide, forceAreaRange
                , isPowerNormalAttackActionStarted);
        }
        else
        {
            // one target
            currentEnemyUnit = getRearEnemy();

            BulletParabolaOneTargetManager bullOneManager = range.GetComponent<BulletParabolaOneTargetManager>();

            bullOneManager.init(this, aniObj.transform.localScale.x
                , getCommonModel(), currentEnemyUnit, isDeco, damageDevide, 0f, 0f
                , isPowerNormalAttackActionStarted);
        }

        if (!isPowerNormalAttackActionStarted)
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

    /// <summary>
    /// Arrow version of the arc shot. It has the same state gates and targeting, and plays only the
    /// shot sound, not the voice.
    /// </summary>
    protected void shotBulletParabolaArrow(
        bool isDeco = false,
        bool isSkill = false,
        int damageDevide = 1)
    {
        if (currentState == UNIT_STATE.DEAD ||
            (currentState == UNIT_STATE.SKILL_ATTACKING && !isSkill))
        {
            return;
        }

        if (currentState == UNIT_STATE.SKILL_CHARGING ||
            currentState == UNIT_STATE.WAITING_RESURRECTION)
            return;

        _passiveManager.passiveOnNormalAttack(null);

        string prefabPath = isSkill ? getSkillBulletObjPath(1) : getRangeObjPath();

        GameObject range = CommonPool.AddChild(myTransform.parent.gameObject, prefabPath);
        BulletParabolaArrowManager bulletManager = range.GetComponent<BulletParabolaArrowManager>();
        currentEnemyUnit = getRearEnemy();

        bulletManager.init(this, aniObj.transform.localScale.x
            , getCommonModel(), currentEnemyUnit, isDeco, damageDevide, isPowerNormalAttackActionStarted);
        var soundType = 
            isPowerNormalAttackActionStarted 
            ? SOUND_TYPE.STACK_SHOTSOUND : SOUND_TYPE.SHOTSOUND;
        playUnitSound(_atkModelManager.normalAttackModel, soundType);
    }

    /// <summary>
    /// Runs when the normal attack animation ends. It clears the attack flags and detaches itself
    /// so the entry is not handled twice.
    /// </summary>
    private void attackActionEndHandler(Spine.AnimationState state, int trackIndex)
    {
        isNormalAttackStart = false;
        isCheckApproachUnit = false;

        if (normalAttackAniEntry != null)
        {
            normalAttackAniEntry.End -= attackActionEndHandler;
            normalAttackAniEntry = null;
        }

        // Dead, skill, charging, hit and resurrection states are kept. Only other states become
        // FINISH_ATTACK_ACTION.
        if (currentState != UNIT_STATE.DEAD &&
            currentState != UNIT_STATE.SKILL_ATTACKING &&
            currentState != UNIT_STATE.SKILL_CHARGING &&
            currentState != UNIT_STATE.HITTING &&
            currentState != UNIT_STATE.WAITING_RESURRECTION)
        {
            currentState = UNIT_STATE.FINISH_ATTACK_ACTION;
        }
    }

    /// <summary>
    /// Runs when the skill or dash animation ends. It releases a pending perfect cancel on the
    /// enemy and detaches itself. It restores the scale over 0.5 seconds if it was changed, and
    /// reverses the layer and skill-using registration for non-enemy units. It then sets the finish
    /// state, removes the enemy skill warning and calls the notify hook last.
    /// </summary>
    protected virtual void skillActionEndHandler(Spine.AnimationState state, int trackIndex)
    {
        isSkillStart = false;

        if (perfectCancelEnemy != null)
            perfectCancelEnemy.releasePerfectCancelPauseIfNotHitted();

        perfectCancelEnemy = null;

        if (skillAniEntry != null)
        {
            skillAniEntry.End -= skillActionEndHandler;
            skillAniEntry = null;
        }
        if (mainAni.transform.localScale.x != _originalScale.x)
        {
            iTween.ScaleTo(mainAni.gameObject, iTween.Hash(
                "x", _originalScale.x,
                "y", _originalScale.x,
                "z", _originalScale.x,
                "islocal", true,
                "time", 0.5f
                ));
        }

        if (!isEnemy)
        {
            parentBattle.changeLayerForSkill(this, false);
            parentBattle.registerSkillUsing(this, false);
        }

        if (currentState != UNIT_STATE.DEAD &&
            currentState != UNIT_STATE.WAITING_RESURRECTION)
        {
            currentState = UNIT_STATE.FINISH_ATTACK_ACTION;
        }

        destroyEnemySkillWarning();

        skillActionEndNotify();
    }

    /// <summary>
    /// Empty hook that derived units can override. It is called as the last step of
    /// skillActionEndHandler.
    /// </summary>
    protected virtual void skillActionEndNotify()
    {
    }

    /// <summary>
    /// Returns false for a missing, dead or resurrecting target, or one without a transform.
    /// innerDistance shortens the range. When the target is in a skill attack with a hit-position
    /// object, that object's local x is added to the target's x.
    /// </summary>
    private bool isInsideAttackRange(float innerDistance = 0)
    {
        if (currentEnemyUnit == null ||
            currentEnemyUnit.CurrentState == UNIT_STATE.DEAD ||
            currentEnemyUnit.MyTransform == null || 
            currentEnemyUnit.CurrentState == UNIT_STATE.WAITING_RESURRECTION)
        {
            return false;
        }

        float attackRange = _atkModelManager.normalAttackModel.attackRange - innerDistance;
        if (isEnemy)
        {
            Vector3 pos = this.myTransform.localPosition;
            Vector3 enemyPos = currentEnemyUnit.MyTransform.localPosition;

            if (currentEnemyUnit.GetHittedPosObj() != null &&
                    currentEnemyUnit.currentState == UNIT_STATE.SKILL_ATTACKING)
                enemyPos.x += currentEnemyUnit.GetHittedPosObj().transform.localPosition.x;

            // The check is one-sided. For example, an enemy unit at 600 with range 200 accepts any
            // target at x 400 or more, including a target that has already passed it.
            if ((pos.x - attackRange) <= enemyPos.x)
            {
                return true;
            }
            return false;
        }
        else
        {
            Vector3 pos = this.myTransform.localPosition;
            Vector3 enemyPos = currentEnemyUnit.MyTransform.localPosition;

            if (currentEnemyUnit.GetHittedPosObj() != null &&
                    currentEnemyUnit.currentState == UNIT_STATE.SKILL_ATTACKING)
                enemyPos.x += currentEnemyUnit.GetHittedPosObj().transform.localPosition.x;

            if ((pos.x + attackRange) >= enemyPos.x)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// currentEnemyUnit이 아니라 넘겨준 타겟을 기준으로 사정거리를 계산한다
    /// </summary>
    /// <param name="currentTarget"></param>
    /// <returns></returns>
    private bool isInsideAttackRangeGivenEnemy(UnitManager currentTarget)
    {
        // The same one-sided test as isInsideAttackRange, but with no target validity checks, no
        // innerDistance and no hit-position offset. currentTarget and its transform must be
        // non-null.
        float attackRange = _atkModelManager.normalAttackModel.attackRange;
        if (isEnemy)
        {
            Vector3 pos = this.myTransform.localPosition;
            Vector3 enemyPos = currentTarget.MyTransform.localPosition;

            if ((pos.x - attackRange) <= enemyPos.x)
            {
                return true;
            }
            return false;
        }
        else
        {
            Vector3 pos = this.myTransform.localPosition;
            Vector3 enemyPos = currentTarget.MyTransform.localPosition;

            if ((pos.x + attackRange) >= enemyPos.x)
            {
                return true;
            }
            return false;
        }
    }

    protected virtual UnitManager getLeadMyUnitInDetectRange()
    {
        // Asks the battle for the lead player-side unit detected from this unit's x within
        // enemyDetectRange.
        return parentBattle.getDetectedLeadMyUnit(myTransform.localPosition.x, enemyDetectRange);
    }

    protected virtual UnitManager getLeadEnemy()
    {
        // Returns the lead unit of the opposing side.
        if (isEnemy)
        {
            return parentBattle.getLeadMyUnit();
        }
        else
        {
            return parentBattle.getLeadEnemy();
        }
    }

    protected UnitManager getRearEnemy()
    {
        if (isEnemy)
        {
            // Provoke overrides rear targeting, so a provoked unit fires at the opposing lead
            // unit.
            if (bufModel.isProvoke)
            {
                return parentBattle.getLeadMyUnit();
            }
            else
            {
                return parentBattle.getRearMyUnit();
            }
        }
        else
        {
            if (bufModel.isProvoke)
            {
                return parentBattle.getLeadEnemy();
            }
            else
            {
                return parentBattle.getRearEnemy();
            }
        }
    }

    private float calculateMoveDuration(float distance)
    {
        // Duration grows as slowRate falls. For example, 300 units at SPEED 300 takes 1 second, or
        // 2 seconds at slowRate 0.5.
        return distance / (SPEED * bufModel.slowRate);
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    private void moveComplete()
    {
        // Ends a move by returning the unit to STAND and looping the stand animation at the
        // current slow rate.
        currentState = UNIT_STATE.STAND;
        setMainAnimation(0, getAniName("stand", null, null), true, bufModel.slowRate);
    }
}
