/*
 * Runs an eight-hit skill that spawns a bullet animation under the current target and then deals
 * repeated area hits. Between 1.3 seconds of skill animation and the model's hit time, the first
 * frame spawns the effect once. After that, a 0.15 second timer counts down by frame time and
 * calls enemySkillHittedMotion each time it runs out, until eight hits are dealt. Player units
 * must first pass the resume time, and they also release the skill pause and trigger the zoom out.
 * enemySkillHittedMotion strikes up to targetingCount enemies within range 4000, dividing each
 * damage by eight. Reaching the hit time ends the skill and clears the bullet animation entry.
 */
using UnityEngine;
using EVNEREN;

public class C0035Manager : UnitManager
{
    /// <summary>
    /// Countdown in seconds until the next hit; zero or below means a hit is due on this frame.
    /// </summary>
    float continueHitTime = 0f;
    /// <summary>
    /// Hits dealt in this skill, capped at eight by the frame check; enemySkillHittedMotion reads
    /// it to treat the first hit differently.
    /// </summary>
    int hitCount = 0;
    /// <summary>
    /// Set on the first frame of the hit window so the bullet effect is spawned only once per
    /// skill.
    /// </summary>
    bool isEffect = false;


    protected override void startSkillAni()
    {
        base.startSkillAni();
        // Enemy units rely on this reset because they skip the resume branch, which is the other
        // place hitCount is cleared.
        hitCount = 0;
        isEffect = false;
    }

    protected override void checkSkillActionOnFrame()
    {
        if (!isEnemy)
        {
            if (!isResumeSkill)
            {
                if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart)
                {
                    isResumeSkill = true;
                    parentBattle.changeLayerForSkill(this, false);
                    resumeAfterSkillStart();
                    // A zero timer makes the first hit fire on the first frame inside the hit
                    // window.
                    continueHitTime = 0f;
                    hitCount = 0;
                }
            }

            if (isResumeSkill)
            {
                // Reaching the hit time ends the skill even if fewer than eight hits landed, and
                // it sets the force vectors back to 1 after the second hit zeroed them.
                if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
                {
                    isSkillStart = false;
                    isResumeSkill = false;
                    skillBulletAniEntry = null;
                    forceVectorX = 1f;
                    forceVectorY = 1f;
                }
                else if (skillAniEntry.Time >= 1.3f && skillAniEntry.Time < _atkModelManager.currentSkillModel.hitTimeAfterAttackStart && hitCount < 8)
                {
                    // 이펙트가 없으면 이펙트 추가
                    if (!isEffect)
                    {
                        isEffect = true;
                        // The prefab id is the equipped costume id if one exists. Otherwise grade
                        // 6 uses UnitId with the character 2 appended by string concatenation, and
                        // other grades use UnitId as is.
                        string unitId = null;
                        playerCostume costume = ServerData.getUseCostume(this.commonModel.serverId);
                        if (costume != null)
                        {
                            unitId = costume.costume_id;
                        }
                        if (unitId == null)
                        {
                            if (this.commonModel.grade == 6)
                            {
                                unitId = this.UnitId + 2;
                            }
                            else
                            {
                                unitId = this.UnitId;
                            }
                        }
                        GameObject obj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(unitId, 1f));

                        // Retargets to the lead enemy when the target is missing or dead. If none
                        // remains, the prefab is still created but stays unpositioned and no
                        // bullet animation starts.
                        if ( currentEnemyUnit == null || currentEnemyUnit.CurrentState == UNIT_STATE.DEAD)
                        {
                            currentEnemyUnit = this.parentBattle.getLeadEnemy();
                        }

                        if (currentEnemyUnit != null)
                        {
                            float xPos = currentEnemyUnit.MyTransform.localPosition.x;
                            // The effect takes the target's x and a fixed y of -150 in the
                            // parent's local space.
                            obj.transform.localPosition = new Vector3(xPos, -150f, 0f);

                            SkeletonAnimation ani = obj.GetComponent<SkeletonAnimation>();
                            skillBulletAniEntry = ani.state.SetAnimation(0, getAniName("Sbullet",null,null), false);

                            isSkillBulletStart = true;
                        }

                        // The dark layer and zoom out happen once per skill, guarded by
                        // isPerfectCancelZoomOuted.
                        if (!isPerfectCancelZoomOuted)
                        {
                            parentBattle.showSkillDarkLayer(false);
                            parentBattle.perfectCancelZoomOut();
                            isPerfectCancelZoomOuted = true;
                        }
                    }

                    // 타이밍 체크
                    if (continueHitTime <= 0f)
                    {

                        // hitCount is logged before the increment, so the first hit logs 0.
                        CCLog.Log("C0035 / hitCount[" + hitCount  + "]");

                        // 타이밍이 되면 타격 모션 발동
                        enemySkillHittedMotion(false, 1, false);
                        hitCount++;
                        // The countdown and the hit happen on separate frames, so the gap between
                        // hits is 0.15 seconds plus up to one frame.
                        continueHitTime = 0.15f; 

                        // The first hit releases the skill pause. From the second hit on,
                        // forceVectorX and forceVectorY are zero, so later hittedMotion calls
                        // carry no push.
                        if(hitCount == 1)
                        {
                            releaseSkillPause();

                        }else if(hitCount == 2)
                        {
                            forceVectorX = 0f;
                            forceVectorY = 0f;
                        }
                    }
                    else
                    {
                        CCLog.Log("C0035 / continueHitTime["+ continueHitTime + "] / skillAniEntry["+ skillAniEntry.Time + "] / skillBulletAniEntry[" + (skillBulletAniEntry != null ? skillBulletAniEntry.Time.ToString() : "null") + "]");

                        // The timer only runs down on frames that do not hit.
                        continueHitTime -= Time.deltaTime;
                    }
                }
            }
        }
        else
        {
            // Enemy units leave the force vectors unchanged and skip the pause release and zoom
            // steps.
            if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
            {
                isSkillStart = false;
                isResumeSkill = false;
                skillBulletAniEntry = null;
            }
            else if (skillAniEntry.Time >= 1.3f && skillAniEntry.Time < _atkModelManager.currentSkillModel.hitTimeAfterAttackStart && hitCount < 8)
            {
                // 이펙트가 없으면 이펙트 추가
                if (!isEffect)
                {
                    isEffect = true;
                    string unitId = null;
                    playerCostume costume = ServerData.getUseCostume(this.commonModel.serverId);
                    if (costume != null)
                    {
                        unitId = costume.costume_id;
                    }
                    if (unitId == null)
                    {
                        if (this.commonModel.grade == 6)
                        {
                            unitId = this.UnitId + 2;
                        }
                        else
                        {
                            unitId = this.UnitId;
                        }
                    }
                    GameObject obj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(unitId, 1f));

                    if (currentEnemyUnit == null || currentEnemyUnit.CurrentState == UNIT_STATE.DEAD)
                    {
                        currentEnemyUnit = this.parentBattle.getLeadEnemy();
                    }

                    if (currentEnemyUnit != null)
                    {
                        float xPos = currentEnemyUnit.MyTransform.localPosition.x;
                        obj.transform.localPosition = new Vector3(xPos, -150f, 0f);

                        SkeletonAnimation ani = obj.GetComponent<SkeletonAnimation>();
                        skillBulletAniEntry = ani.state.SetAnimation(0, getAniName("Sbullet", null, null), false);

                        isSkillBulletStart = true;
                    }
                }

                // 타이밍 체크
                if (continueHitTime <= 0f)
                {
                    // 타이밍이 되면 타격 모션 발동
                    enemySkillHittedMotion(false, 1, false);
                    hitCount++;

                    continueHitTime = 0.15f;
                }
                else
                {
                    continueHitTime -= Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Applies one hit of the skill. The boom sound plays on every call, but damage is dealt only
    /// while this unit is alive and no perfect-cancel effect is showing.
    /// </summary>
    protected override void enemySkillHittedMotion(bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false)
    {
        playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.BOOMSOUND);

        if (currentState != UNIT_STATE.DEAD && !isShowPerfectCancelEffect)
        {
            BetterList<UnitManager> cacheEnemyList = getAllEnemyInsideRange(4000f);

            if (cacheEnemyList != null)
            {
                UnitManager enemy = null;

                // Takes enemies in list order up to targetingCount; null or dead entries still use
                // up a slot.
                for (int i = 0; i < cacheEnemyList.size && i < _atkModelManager.currentSkillModel.targetingCount; ++i)
                {
                    enemy = cacheEnemyList[i];

                    if (enemy != null && enemy.CurrentState != UNIT_STATE.DEAD)
                    {

                        // Result codes: above zero is a hit (2 is critical), -2 is a perfect
                        // guard, -1 is immune, and anything else is an evade.
                        int isHitAndCriIntType = UnitFactory.isHitAndCritical(this, _atkModelManager.currentSkillModel, enemy);

                        if (isHitAndCriIntType > 0)
                        {
                            enemy.passiveManager.passiveOnHitted(this);
                            enemy.passiveManager.passiveOnImSkillHitted();
                            bool isCritical = (isHitAndCriIntType == 2);

                            if (isCritical)
                            {
                                passiveManager.passiveOnAttackCri();
                            }

                            int finalDamage = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, enemy,
                                isCritical, UnitFactory.ATTACK_TYPE.NONE);
                            // Integer division spreads the damage across the eight hits: a
                            // calculated 1000 becomes 125 per hit, and values under 8 round to
                            // zero.
                            finalDamage = finalDamage / 8;
                            doVamp(this, enemy, _atkModelManager.currentSkillModel, finalDamage);

                            // The caller increments hitCount only after this call, so the first
                            // hit sees 0. That hit passes true as hittedMotion's fifth argument
                            // and fires the all-attack passive; later hits pass false.
                            if (hitCount == 0)
                            {
                                enemy.hittedMotion(this, _atkModelManager.currentSkillModel, finalDamage, isCritical, true, true, forceVectorX, forceVectorY, 1f);
                                passiveManager.passiveOnAllAttack(enemy);
                            }
                            else
                            {
                                enemy.hittedMotion(this, _atkModelManager.currentSkillModel, finalDamage, isCritical, false, true, forceVectorX, forceVectorY, 1f);
                            }

                            if (isSpecial)
                            {
                                passiveManager.passiveOnSpecialTimingAttack(enemy);
                            }
                        }
                        else if (isHitAndCriIntType == -2)
                        {
                            enemy.perfectGuardMotion();
                        }
                        else if (isHitAndCriIntType == -1)
                        {
                            enemy.immuneMotion();
                        }
                        else
                        {
                            enemy.evadeMotion(true);
                        }
                    }
                }
            }

        }
    }
}
