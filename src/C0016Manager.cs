/*
 * Drives a unit whose normal attack fires one 3D bullet and whose skill fires a volley of six
 * bullets 0.1 seconds apart, each with its own offset. shotC0016Bullet builds every bullet: it
 * picks the normal or skill prefab, passes all enemies within 4000 as candidates, plays shot
 * sounds and refreshes the skill button. skillShotCount is reset in startSkillAni and counts shots
 * across frames. The player volley uses left-side offsets, and the enemy volley mirrors them to
 * the right. LateUpdate counts down a summed attack-up buff and clears its ratio when the timer
 * expires.
 */
using UnityEngine;

public class C0016Manager : UnitManager {

    /// <summary>
    /// Skill bullets also receive this value as damageDevide.
    /// </summary>
    private const int maxSkillShotCount = 6;

    /// <summary>
    /// The number of skill bullets fired so far in the current skill; it also sets the time of the
    /// next shot.
    /// </summary>
    private int skillShotCount = 0;

    private bool isStartAction = true;

    protected override void startSkillAni() {
        base.startSkillAni();

        // Reset here so each skill starts its volley from the first shot.
        skillShotCount = 0;
    }

    protected void shotC0016Bullet(float destoryDelay, bool isDeco = false, bool isSkill = false, int damageDevide = 1, float forceVectorX = 0, float forceVectorY = 0, float addX = 0, float addY = 0) {
        if (currentState != UNIT_STATE.DEAD) {
            _passiveManager.passiveOnNormalAttack();
            

            // The charge rate is read on every shot but only affects the skill prefab path.
            float chargingRateInt = getChargingRate();

            string bullet_path = isSkill ? UnitFactory.getSkillBulletPrefabPath(UnitId, chargingRateInt) : getRangeObjPath();

            GameObject bullet_obj = null;

            bullet_obj = CommonPool.AddChild(myTransform.parent.gameObject, bullet_path);

            Bullet3DManager script = bullet_obj.GetComponent<Bullet3DManager>();
            BetterList<UnitManager> hittedEnemyList = null;
            // Candidate targets are all enemies within 4000 of this unit, passed on to the bullet
            // script.
            hittedEnemyList = getAllEnemyInsideRange(this , 4000);

            // The horizontal scale of aniObj is passed along with the delay, deco flag, damage
            // divisor, force vector and position offset.
            script.init( this, aniObj.transform.localScale.x , getCommonModel(), hittedEnemyList, destoryDelay, isDeco, damageDevide, forceVectorX, forceVectorY, addX, addY);

            if (isSkill == false) {
                playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTSOUND);
                playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTVOICE);
            }
            else {
                playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTSOUND);
                playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTVOICE);
            }

            // Every shot, normal or skill, refreshes the skill button rage.
            refreshSkillButtonRage();
        }
    }

    protected override void attackEnemy() {
        base.attackEnemy();
    }

    protected override void checkNormalAttackActionOnFrame() {
            if (isNormalAttackHitted == false) {
                if (normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.shotTimeAfterSkillStart) {
                    shotC0016Bullet(0f);
                    isNormalAttackHitted = true;
            }
        }
    }

    void LateUpdate() {
        // The timer counts down by frame time. On reaching zero, duration and ratio are reset
        // together, so the bonus stops with the timer.
        if (bufModel.sumAtkUpDuration > 0) {
            bufModel.sumAtkUpDuration -= Time.deltaTime;

            if (bufModel.sumAtkUpDuration <= 0) {
                bufModel.sumAtkUpDuration = 0;
                bufModel.sumAtkUpRatio = 0;
            }
        }
    }

    protected override void checkSkillActionOnFrame() {
        if (isEnemy == false) {
            if (isResumeSkill == false) {
                if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
                    isResumeSkill = true;

                    parentBattle.changeLayerForSkill(this, false);

                    resumeAfterSkillStart();
                }
            }

            if (isResumeSkill == true) {
                if (skillShotCount < maxSkillShotCount) { //6번 샷을 해야한다.
                    // Shot n fires once the time reaches shotTimeAfterSkillStart + 0.1·(n-1); with
                    // a shot time of 0.5, the shots fire at 0.5, 0.6 … 1.0. At most one shot fires
                    // per frame, so a long frame delays the later shots.
                    if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart + (skillShotCount * 0.1f)) {
                        skillShotCount += 1;

                        switch (skillShotCount) {
                            case 1:
                                shotC0016Bullet(0f, false, true, maxSkillShotCount,1f,1f,-150f,250f);
                                // The pause is released after the first shot, and the rest of the
                                // volley fires while play continues.
                                releaseSkillPause();
                                break;
                            case 2:
                                shotC0016Bullet(0f, false, true, maxSkillShotCount, 1f, 1f,-250f,190f);
                                break;
                            case 3:
                                shotC0016Bullet(0f, false, true, maxSkillShotCount, 1f, 1f,-350f,120f);
                                break;
                            case 4:
                                shotC0016Bullet(0f, false, true, maxSkillShotCount, 1f, 1f, -350f, 50f);
                                break;
                            case 5:
                                shotC0016Bullet(0f, false, true, maxSkillShotCount, 1f, 1f, -400f, -20f);
                                break;
                            case 6:
                                // The last shot gets a zero force vector, while the first five use
                                // (1, 1).
                                shotC0016Bullet(0f, false, true, maxSkillShotCount, 0f,0f,-450f,-100f);
                                // After the sixth shot the skill is marked finished.
                                // skillShotCount stays at 6 until the next startSkillAni, which
                                // blocks further shots.
                                isResumeSkill = false;
                                isSkillStart = false;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
        else {
            if (canForceCancel == true) {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                    canForceCancel = false;
                }
            }

            if (skillShotCount < maxSkillShotCount) { //6번 샷을 해야한다.
                if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart + (skillShotCount * 0.1f)) {
                    skillShotCount += 1;

                    switch (skillShotCount) {
                        case 1:
                            // Enemy offsets mirror the player's, with the same magnitudes and
                            // positive X.
                            shotC0016Bullet(0f, false, true, maxSkillShotCount, 1f, 1f, 150f, 250f);
                            break;
                        case 2:
                            shotC0016Bullet(0f, false, true, maxSkillShotCount, 1f, 1f, 250f, 190f);
                            break;
                        case 3:
                            shotC0016Bullet(0f, false, true, maxSkillShotCount, 1f, 1f,350f,120f);
                            break;
                        case 4:
                            shotC0016Bullet(0f, false, true, maxSkillShotCount, 1f, 1f,350f,50f);
                            break;
                        case 5:
                            shotC0016Bullet(0f, false, true, maxSkillShotCount, 1f, 1f,400f,-20f);
                            break;
                        case 6:
                            shotC0016Bullet(0f, false, true, maxSkillShotCount, 0f, 0f,450f,-100f);
                            isResumeSkill = false;
                            isSkillStart = false;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
