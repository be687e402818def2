/*
 * Runs an aimed skill for a battle unit as a small state machine keyed on aimStep. startSkillAim
 * plays the opening animation and sets step 1. tickProcessOnFrame then switches to the looping aim
 * animation and takes one of two paths: for manual use it creates an aim object and returns to
 * step 0, and for auto use it waits 1.5 seconds in step 2. shotSkill fires from the aim object's
 * position, from an AI-picked x or from the lead enemy's x, and stores the result in aimPos.
 * getHitEnemyList later collects targets around aimPos.x, while cancelSkillAttack removes the aim
 * object and resets the step and the loop flag.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;
using Spine;

[SkipAttribute]
public class UnitAimManager : UnitManager
{
    /// <summary>
    /// Set by setSkillButtonManager through an as-cast, so it holds null when the assigned button
    /// is not the aim kind.
    /// </summary>
    protected SkillButtonAimManager aimButtonManager;

    /// <summary>
    /// Aim marker created on the manual path; its local position becomes aimPos when the skill
    /// fires, and it is destroyed on firing or on cancel.
    /// </summary>
    protected GameObject aimObj;
    /// <summary>
    /// Centre of the hit area used by getHitEnemyList; when no aim object exists, y and z are set
    /// to -50 and -5.
    /// </summary>
    protected Vector3 aimPos;

    /// <summary>
    /// 1 means the opening animation is playing, 2 means the auto-shot countdown is running, and 0
    /// means idle or waiting for the manual shot.
    /// </summary>
    protected int aimStep;
    /// <summary>
    /// Copied from the first skill model when aiming starts; it is the radius for hits and for the
    /// AI position search.
    /// </summary>
    protected float skillAreaRange;
    /// <summary>
    /// Seconds counted in step 2; the auto shot resolves once it reaches 1.5.
    /// </summary>
    protected float autoPenaltyTime;
    /// <summary>
    /// Raised once the looping aim animation has taken over; shotSkill uses it to choose between
    /// starting an aim and firing.
    /// </summary>
    protected bool isNextLoopAniStarted;
    protected bool isShotAutoSkill;

    /**
     * スキルエイム開始.
     */

    public virtual void startSkillAim(bool isAuto = false)
    {
        // Returns while the opening animation is already running, so a repeated request cannot
        // replay it or subscribe nextLoopAimAni a second time.
        if (aimStep == 1) return;
        CCLog.Log("==start 1");

        isShotAutoSkill = isAuto;
        // This entry does not loop; its End event raises the loop flag, and the tick also checks
        // the entry's time, so whichever comes first moves the aim on.
        skillAniEntry = setMainAnimation(0, getAniName("skill", atkModelManager.skillAttackModel1), false, bufModel.slowRate);
        skillAniEntry.End += nextLoopAimAni;

        currentState = UNIT_STATE.SKILL_CHARGING;
        aimStep = 1;

        if (!isEnemy)
        {
            // Player units are enlarged to 1.2 times OriginalScale.x on every axis, and the tick
            // restores 1.0 times the same value. Example: an OriginalScale.x of 0.5 gives 0.6.
            mainAni.transform.localScale = new Vector3(1.0f * 1.2f * OriginalScale.x, 1.0f * 1.2f * OriginalScale.x, 1.0f * 1.2f * OriginalScale.x);
            parentBattle.changeLayerForSkill(this, true);
            parentBattle.registerSkillUsing(this, true);

            // The skill pause registered here for player units is released by the tick when the
            // loop animation starts, and both flags are cleared there.
            parentBattle.registerSkillPause(this);
            isSkillPauseRegister = true;
            isSkillPaused = true;
        }

        ServerData.playEffectSound(ResourceFactory.LoadFromResource("use_skill") as AudioClip);
        GameObject skillStartEffect = CommonPool.AddChild(aniObj, "prefabs/battle/skillstarteffectPrefab");
        skillStartEffect.transform.localPosition = new Vector3(0f, 0f, 0.1f);
        skillStartEffect.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
        SkeletonAnimation skillEffectAni = skillStartEffect.GetComponent<SkeletonAnimation>();
        skillEffectAni.ignoreTimeScale = true;
        skillEffectAni.Reset();


        // The skill name is wrapped in NGUI colour markup before it is shown.
        string unitColor = "[ffd000]";
        string skillName = unitColor + atkModelManager.skillAttackModel1.atkName + "[-]";
        string skillDesc = atkModelManager.skillAttackModel1.atkDesc;

        // スキル名とスキル説明文を表示
        showSkillDesc(!isEnemy, skillName, skillDesc, false);

        // Cleared here so that only the new opening animation can move the tick on.
        isNextLoopAniStarted = false;
        skillAreaRange = atkModelManager.skillAttackModel1.areaRange;
    }
    public virtual void cancelSkillAim()
    {
        // Passes isForce as true, so the super-armor check in cancelSkillAttack does not block
        // this cancel.
        cancelSkillAttack(Lang.getString("CL01352"), true);
    }

    protected void nextLoopAimAni(AnimationState state, int trackIndex)
    {
        // Spine End callback for the opening entry; it only raises the flag, and the animation
        // switch happens on the next tick.
        isNextLoopAniStarted = true;
    }

    protected override void tickProcessOnFrame()
    {
        if (aimStep == 1)
        {
            // The switch happens on the End callback or once 0.40 seconds of the opening entry
            // have played, whichever is first.
            if (isNextLoopAniStarted || (skillAniEntry != null && skillAniEntry.Time >= 0.40f))
            {
                CCLog.Log("==tick called 2");
                isNextLoopAniStarted = true;
                if (skillAniEntry != null)
                {
                    // Detaches the handler before the entry is replaced, so the old entry's End
                    // event cannot call it again.
                    skillAniEntry.End -= nextLoopAimAni;
                    skillAniEntry = null;
                }

                // This looping aim animation keeps playing until startSkillAni replaces it with
                // skill2.
                skillAniEntry = setMainAnimation(0, getAniName("skill1"), true, bufModel.slowRate);

                if (!isEnemy)
                {
                    mainAni.transform.localScale = new Vector3(1.0f * OriginalScale.x, 1.0f * OriginalScale.x, 1.0f * OriginalScale.x);

                    parentBattle.registerSkillUsing(this, false);

                    releaseSkillPause();
                    isSkillPauseRegister = false;
                    isSkillPaused = false;
                }

                // Manual use hands control to the player: the step returns to 0, the aim object is
                // created under this unit's parent, and the button effect is lit. The next
                // shotSkill then fires from the marker.
                if (!isShotAutoSkill)
                {
                    CCLog.Log("==tick called 4");
                    aimStep = 0;
                    aimObj = NGUITools.AddChild(myTransform.parent.gameObject, ResourceFactory.Load(UnitFactory.getAimPrefabPath(_commonModel.unitId)) as GameObject);
                    AimEffectManager aimEffectManager = aimObj.GetComponent<AimEffectManager>();
                    aimEffectManager.init(this, aniContainerObj.transform.localScale.x, _commonModel);

                    aimButtonManager.setButtonEffect(true);
                }
                else
                {
                    // Auto use starts the 1.5-second countdown instead of showing a marker.
                    aimStep = 2;
                    autoPenaltyTime = 0.0f;
                }
                // Returning here keeps the step 2 block from running in the same frame.
                return;
            }
        }

        if (aimStep == 2)
        {
			autoPenaltyTime += Time.deltaTime;
			if (autoPenaltyTime >= 1.5f)
			{
				aimStep = 0;
				UnitManager enemy = getLeadEnemy();
				if (enemy != null)
				{
					float enemyPos = enemy.MyTransform.localPosition.x;
					// Distance is measured toward the enemy side: positive x for player units and
					// negative x for enemy units. Example: a player unit at 100 with the lead
					// enemy at 900 gets 800 and fires; an enemy at 1300 gives 1200, which cancels
					// with a 1-second cool delay.
					float distance = (isEnemy == false) ? enemyPos - myTransform.localPosition.x : myTransform.localPosition.x - enemyPos;
					if (distance <= 1000)
					{
						shotSkill();
					}
					else
					{
						cancelSkillAim();
						skillController.setCoolDelay(1.0f);
					}
				}
				else
				{
					// With no lead enemy, the aim is cancelled the same way.
					cancelSkillAim();
					skillController.setCoolDelay(1.0f);
				}
			}
		}
    }

    protected override void startSkillAni()
    {
        // Drops the loop entry and its handler, then plays skill2, whose End event calls
        // skillActionEndHandler.
        if (skillAniEntry != null)
        {
            skillAniEntry.End -= nextLoopAimAni;
            skillAniEntry = null;
        }

        skillAniEntry = setMainAnimation(0, getAniName("skill2"), false, bufModel.slowRate);
        skillAniEntry.End += skillActionEndHandler;
    }

    public bool canShotSkill()
    {
        // True only after the opening animation has handed over to the loop.
        return isNextLoopAniStarted;
    }

    protected override void shotSkill(int pileCount = 1, bool isSkillOn = true)
    {
        // スキル使用
        if (!isNextLoopAniStarted)
        {
            // With no aim loop running, this call starts an auto aim instead of firing; the tick
            // later calls shotSkill again once the loop is running.
            CCLog.Log("==start 2");
            startSkillAim(true);
            return;
        }

        // Cleared so that the following shotSkill starts a fresh aim.
        isNextLoopAniStarted = false;

        if (skillAniEntry != null)
        {
            skillAniEntry.End -= skillActionEndHandler;
            skillAniEntry = null;
        }

        if (currentState != UNIT_STATE.DEAD && _atkModelManager.skillAttackModel1 != null)
        {
            currentEnemyUnit = getLeadEnemy();
            if (currentEnemyUnit != null)
            {
                // エイム座標取得
                if (aimObj != null)
                {
                    aimPos = aimObj.transform.localPosition;
                    // When the lead enemy is itself in a skill attack and has a hit-position
                    // object, that object's local x is added to the aim x.
                    if (currentEnemyUnit.GetHittedPosObj() != null && currentEnemyUnit.currentState == UNIT_STATE.SKILL_ATTACKING) aimPos.x += currentEnemyUnit.GetHittedPosObj().transform.localPosition.x;

                    AimEffectManager aimEffectManager = aimObj.GetComponent<AimEffectManager>();
                    // The marker is handed to stopMoveAndDestroy and the reference is dropped, so
                    // cancelSkillAttack will not destroy it a second time.
                    aimEffectManager.stopMoveAndDestroy();
                    aimObj = null;
                }
                else if (_commonModel.isUpgradeAimAI)
                {
                    // Units flagged for upgraded aim AI target the x that covers the most enemies;
                    // other units aim at the lead enemy.
                    aimPos = new Vector3(getAITargetPositionX(), -50.0f, -5.0f);
                }
                else
                {
                    aimPos = new Vector3(getLeadEnemy().getLocalPosition().x, -50.0f, -5.0f);
                }

                // pileCount picks the first, second or third skill model; any other count, or a
                // missing model, returns without firing.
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

                isSkillTweenGoStart = false;
                isSkillTweenBackStart = false;
                isTweenWait = false;
                ragePile = pileCount;

                currentState = UNIT_STATE.SKILL_ATTACKING;
                startSkillAni();
                // Stops a shot sound that is still playing before the skill sounds start.
                if (shotAudioSource != null && shotAudioSource.isPlaying) { shotAudioSource.Stop(); shotAudioSource = null; }
                playUnitSound(_atkModelManager.skillAttackModel1, SOUND_TYPE.SHOTSOUND);
                playUnitSound(_atkModelManager.skillAttackModel1, SOUND_TYPE.SHOTVOICE);

                isTriedDebuf = false;

                if (mainAni.GetComponent<iTween>() != null) iTween.Stop(mainAni.gameObject);

                // Spends the mana given by getNeedMana and passes the new total and the change to
                // the button.
                int needMana = getNeedMana();
                addMana(-needMana);
                if (skillButtonManager != null) skillButtonManager.updateMana(_commonModel.currentMana, -needMana);


				// Enemy units outside PvP, relay PvP, guild war and god jail modes are refilled to
				// maximum mana right after spending.
				if (isEnemy && !parentBattle.getIsPvpMode() && !parentBattle.getIsRelayPvpMode() && !parentBattle.getIsGuildwarMode() && !parentBattle.getIsGodJailMode()) _commonModel.currentMana = getMaxMana();

                isSkillStart = true;
                isSkillBulletStart = false;
                isResumeSkill = false;
                isNormalAttackStart = false;
                canForceCancel = true;

                passiveManager.passiveOnImSkillUse();
                currentSkillNum = parentBattle.addSkillCount(isEnemy);

                // Every ally except this unit gets the ally-skill passive hook, and each enemy
                // gets the enemy-skill hook.
                BetterList<UnitManager> allMineList = getAllMine(this);
                foreach (UnitManager mine in allMineList)
                {
                    if (mine != this) mine.passiveManager.passiveOnMineSkillUse(this);
                }
                allMineList.Clear();

                BetterList<UnitManager> allEnemyList = getAllEnemy(this);
                foreach (UnitManager enemy in allEnemyList)
                {
                    enemy.passiveManager.passiveOnEnemySkillUse();
                }

                _skillController.setCoolDelayToMax();

                if (aimButtonManager != null)
                {
                    aimButtonManager.showSkillImgEnabled(false);
                    aimButtonManager.showUseSkill();
                }
            }
        }
    }

    protected override void cancelSkillAttack(string skillCancelStr = null, bool isForce = false)
    {
        // Does nothing once the battle has finished, or when a non-forced cancel meets super
        // armor.
        if (currentState == UNIT_STATE.BATTLE_FINISH || (!isForce && isSuperArmor(false))) return;

        base.cancelSkillAttack(skillCancelStr, isForce);

        if (aimObj != null)
        {
            Object.Destroy(aimObj);
            aimObj = null;
        }

        isSkillStart = false;
        isResumeSkill = false;
        isNextLoopAniStarted = false;
        if (aimButtonManager != null) aimButtonManager.cancelSkill();

        // Setting step 0 stops the tick from advancing a cancelled aim.
        aimStep = 0;
    }

    public override void setSkillButtonManager(SkillButtonManager buttonManager, int unitNum)
    {
        base.setSkillButtonManager(buttonManager, unitNum);
        aimButtonManager = buttonManager as SkillButtonAimManager;
    }

    public override void forceEndSkill()
    {
        // Only tells the aim button to cancel a late skill; the base method is not called.
        aimButtonManager.cancelTooLateSkill();
    }

    protected override void makeSkillController()
    {
        _skillController = new SkillAimController();
    }

    protected override void preLoadEffect()
    {
        base.preLoadEffect();
        // Loads the unit's aim prefab ahead of use when a path is configured for its unit id.
        if (!string.IsNullOrEmpty(UnitFactory.getAimPrefabPath(_commonModel.unitId))) ResourceFactory.Load(UnitFactory.getAimPrefabPath(_commonModel.unitId));
    }

    protected override BetterList<UnitManager> getHitEnemyList()
    {
        // A power normal attack with a positive stacked area uses that area; otherwise the skill's
        // area range applies, with targets taken from the opposing side around aimPos.x.
        float hitRange = (isPowerNormalAttackActionStarted && nextStackHitArea > 0) ? nextStackHitArea : skillAreaRange;
        if (!isEnemy) return parentBattle.getAllEnemyInsideRange(aimPos.x, hitRange);
        else return parentBattle.getAllMineInsideRange(aimPos.x, hitRange);
    }
    protected float getAITargetPositionX()
    {
        // A blinded unit skips the search and aims at the lead enemy.
        if (bufModel.isBlind) return getLeadEnemy().getLocalPosition().x;                           // 暗闇
        float aimX = 0;
        float maxCount = 0;
        if (isEnemy == false)
        {
            // Player units sample x every 50 units, from the lead enemy up to their own x plus
            // attack range, and count enemies within skillAreaRange of each sample. The strict
            // greater-than comparison keeps the first best sample. Example: a unit at 0 with range
            // 500 and the lead enemy at 300 tries 300, 350, 400 and 450.
            float lastPos = getLeadEnemy().MyTransform.localPosition.x;
            float lastX = myTransform.localPosition.x + atkModelManager.skillAttackModel1.attackRange;

            for (float tryX = lastPos; tryX < lastX; tryX += 50)
            {
                float testAimX = tryX;
                if (tryX > lastX) testAimX = lastX;

                float count = parentBattle.getAllEnemyInsideRange(testAimX, skillAreaRange).size;
                if (count > maxCount)
                {
                    maxCount = count;
                    aimX = testAimX;
                }
            }
        }
        else
        {
            // Enemy units mirror the search: they step by -50 down to their own x minus the attack
            // range and count player units.
            float lastPos = getLeadEnemy().MyTransform.localPosition.x;
            float lastX = myTransform.localPosition.x - atkModelManager.skillAttackModel1.attackRange;

            for (float tryX = lastPos; tryX > lastX; tryX -= 50)
            {
                float testAimX = tryX;
                if (tryX < lastX) testAimX = lastX;

                float count = parentBattle.getAllMineInsideRange(testAimX, skillAreaRange).size;
                if (count > maxCount)
                {
                    maxCount = count;
                    aimX = testAimX;
                }
            }
        }

        return aimX;
    }
}
