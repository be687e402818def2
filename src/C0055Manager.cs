/*
 * Runs a toggle unit whose skill, while the toggle is on, spawns three supporter objects 0.2 s
 * apart. While on, mana drains by getNeedMana about once a second, and the toggle is cancelled
 * when the remainder cannot pay the next tick. Turning the toggle off dismisses and drops the
 * supporters. With the toggle on, the normal attack fires one laser at the first enemy in skill
 * range; with it off, four quarter-damage bullets 0.2 s apart.
 */
using UnityEngine;

public class C0055Manager : UnitToggleManager {

    #region Field

    private BetterList<C0055SupporterManager> supporterList;
    /// <summary>
    /// How many of the three supporters the current skill has spawned; startSkillAni resets it.
    /// </summary>
    private int addSupporterCount;
    private int shotedBulletCount;

    /// <summary>
    /// トグルON中のMP消費ディレイ用
    /// </summary>
    private float tickUseManaTime;

    #endregion

    #region Function

    public C0055Manager() { }

    public override void setUnitInfo(AbstractBattleManager battle, UnitCommonModel model, UnitBaseStatModel statModel, AttackModelManager atkManager, PassiveBufModel pasModel, bool isEnemy = false, bool isTransform = false) {
        base.setUnitInfo(battle, model, statModel, atkManager, pasModel, isEnemy, false);

        // MP消費タイプの設定
        isSkillTypeToggleUseManaPerSec = true;
    }

    protected override void startSkillAni() {
        base.startSkillAni();

        // A fresh list for each skill, which addSupporter needs; toggleOff sets it back to null.
        supporterList = new BetterList<C0055SupporterManager>();
        addSupporterCount = 0;
    }

    protected override void checkSkillActionOnFrame() {
        // スキルアクションの中で特定の時間になったらアクションをするチェック。
        if (isEnemy == false) {
            // Player units release the skill pause at resume time, before any supporter appears.
            if (isResumeSkill == false && skillAniEntry.Time >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
                isResumeSkill = true;

                resumeAfterSkillStart();
                releaseSkillPause();
            } else if (isResumeSkill && isToggleOn) {
                // Each supporter has its own time and count gate, and the else-if chain spawns at
                // most one per frame. With a shot time of 1.0 s they appear at 1.0, 1.2 and 1.4 s,
                // and the third ends the skill. Nothing spawns while the toggle is off.
                if (addSupporterCount < 1 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart) {
                    addSupporter(-150f, 380f, 0f - 1f);
                    addSupporterCount++;

                } else if (addSupporterCount < 2 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart + 0.2f) {
                    addSupporter(-50f, 460f, 0f);
                    addSupporterCount++;

                } else if (addSupporterCount < 3 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart + 0.4f) {
                    addSupporter(100f, 420f, 0f- 1f);
                    addSupporterCount++;
                    isSkillStart = false;
                    isResumeSkill = false;
                }
            }
        } else {
            // For enemy units, the frame that closes the force-cancel window spawns nothing,
            // because the supporter checks sit in the else branch.
            if(canForceCancel && skillAniEntry.Time >= _atkModelManager.currentSkillModel.forceCancelTimeAfterStart) {
                canForceCancel = false;

            } else if (isToggleOn) {
                if (addSupporterCount < 1 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart) {
                    addSupporter(-150f, 380f, 0f-1f);
                    addSupporterCount++;

                } else if (addSupporterCount < 2 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart + 0.2f) {
                    addSupporter(-50f, 460f, 0f);
                    addSupporterCount++;

                } else if (addSupporterCount < 3 && skillAniEntry.Time >= _atkModelManager.currentSkillModel.shotTimeAfterSkillStart + 0.4f) {
                    addSupporter(100f, 420f, 0f - 1f);
                    addSupporterCount++;
                    isSkillStart = false;
                }
            }
        }
    }

    protected override void checkUnitSkillStatus() {
        if (isToggleOn) {
            // Accumulates frame time. Once it passes 1 s the timer resets to 0 instead of carrying
            // the excess, so a tick at 1.016 s drops 0.016 s.
            tickUseManaTime += Time.deltaTime;
            if (tickUseManaTime > 1.0f) {
                tickUseManaTime = 0.0f;

                // ゆっくり減らすユニットなのでトグルボタン両方対応
                int manaAmount = getNeedMana();
                addMana(-manaAmount);

                // needMana holds the mana left after the deduction. With a cost of 100, starting
                // at 250 leaves 150 and keeps the toggle, while starting at 180 leaves 80 and
                // cancels it. Without a button, changeToggleState(false, false) turns it off
                // directly.
                int needMana = commonModel.currentMana;
                if (needMana < manaAmount) {
                    if (toggleButtonManager != null) {
                        toggleButtonManager.cancelSkill();
                    } else {
                        changeToggleState(false, false);
                    }
                }
            }
        }
    }

    protected override void toggleOff() {
        // Logs the mana and enemy cooldown state, then tells each supporter to disappear; this
        // override does not call the base toggleOff.
        CCLog.Log("C0055 toggleOff() / currentMp[" + commonModel.currentMana + " / " + commonModel.calculatedMaxMana + "] / needMana[" + getNeedMana() + "] / enemyDelta[" + enemySkillShotDelta + "] / enemyCoolTime[" + commonModel.enemySkillCoolTime + "]");

        if (supporterList != null && supporterList.size > 0) {
            for (int i = 0; i < supporterList.size; i++) {
                supporterList[i].disappearAction();
            }

            supporterList.Clear();
        }

        supporterList = null;
    }

    /// <summary>
    /// Marks the call as automatic when it did not come from the skill button. Turning on starts
    /// skill 1 through the base useSkill and sets the cool delay to 2. Turning off removes the
    /// supporters and sets the delay to max.
    /// </summary>
    public override void changeToggleState(bool on, bool isCallFromSkillButton) {
        isCurrentSkillAutoCall = isCallFromSkillButton == false;

        isToggleOn = on;
        if (on) {
            base.useSkill(1);
        } else {
            toggleOff();
        }

        if (on) {
            _skillController.setCoolDelayTo2();
        } else {
            _skillController.setCoolDelayToMax();
        }
    }

    protected override void attackEnemy() {
        base.attackEnemy();

        // Reset after base.attackEnemy, so the bullet counter starts at 0 for the new attack.
        shotedBulletCount = 0;
    }

    protected override void checkNormalAttackActionOnFrame() {

        if (isNormalAttackHitted == false) {
            if (isToggleOn) {
                if (normalAttackAniEntry.Time >= atkModelManager.normalAttackModel.shotTimeAfterSkillStart) {
                    // Toggle-on attack: one beam at the normal model's shot time, firing the
                    // normal-attack passive with no target.
                    _passiveManager.passiveOnNormalAttack(null);

                    // トグルON中は特殊ビーム
                    BetterList<UnitManager> enemyList = getAllEnemyInsideRange(this, atkModelManager.skillAttackModel1.attackRange);

                    // The beam starts offset from the unit by skillRangeStartX scaled by aniObj's
                    // X scale, forward for players and backward for enemies. In Y it is offset by
                    // skillRangeStartY scaled the same way, minus 83, and in Z by -0.1.
                    float xStart = MyTransform.localPosition.x;
                    float enemyScale = aniObj.transform.localScale.x;

                    if (IsEnemy == false) {
                        xStart += _commonModel.skillRangeStartX * enemyScale;
                    } else {
                        xStart -= _commonModel.skillRangeStartX * enemyScale;
                    }

                    float yStart = MyTransform.localPosition.y + _commonModel.skillRangeStartY * enemyScale - 83f;
                    float zStart = MyTransform.localPosition.z - 0.1f;
                    Vector3 startPoint = new Vector3(xStart, yStart, zStart);

                    // The beam is created only when an enemy is in range, and it targets the first
                    // one. The sounds and the attack-done flag still apply when no enemy is in
                    // range.
                    if (enemyList != null && enemyList.size > 0) {
                        string prefabPath = _atkModelManager.normalAttackModel.rangeObjPath + "T";
                        GameObject objProjectile = CommonPool.AddChild(myTransform.parent.gameObject, prefabPath);
                        Bullet3DLaserManager projectile = objProjectile.GetComponent<Bullet3DLaserManager>();
                        // 射撃位置は仕様上ターゲットのY座標で固定したいが、ちょいずれくさいので補正
                        projectile.init(this, enemyList[0], startPoint, 0.0f, 0.3f);
                    }

                    playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTSOUND);
                    playUnitSound(_atkModelManager.normalAttackModel, SOUND_TYPE.SHOTVOICE);

                    isNormalAttackHitted = true;
                    shotedBulletCount = 0;

                    playSoundOnPath("C0055_5");
                }

            } else if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime && shotedBulletCount < 1) {
                // Toggle-off bullets use the same four-volley schedule, at most one per frame,
                // each a quarter of the damage and with a Y delay.
                shot3DBullet(damageDevide: 4, targetOffsetY: 0.0f, xOffsetRange: defaultBulletXOffsetRange, isYDelay: true);
                shotedBulletCount++;

            } else if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime + 0.2f && shotedBulletCount < 2) {
                shot3DBullet(damageDevide: 4, targetOffsetY: 0.0f, xOffsetRange: defaultBulletXOffsetRange, isYDelay: true);
                shotedBulletCount++;

            } else if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime + 0.4f && shotedBulletCount < 3) {
                shot3DBullet(damageDevide: 4, targetOffsetY: 0.0f, xOffsetRange: defaultBulletXOffsetRange, isYDelay: true);
                shotedBulletCount++;

            } else if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime + 0.6f && shotedBulletCount < 4) {
                shot3DBullet(damageDevide: 4, targetOffsetY: 0.0f, xOffsetRange: defaultBulletXOffsetRange, isYDelay: true);
                isNormalAttackHitted = true;
                shotedBulletCount = 0;
            }
        }
    }

    /// <summary>
    /// トグルON時はノーマル攻撃用アニメを利用。
    /// </summary>
    protected override string getAniName(string ani, AttackModel tmpCurrentModel = null, Spine.SkeletonData aniData = null) {
        // Only "att" becomes "att1" while the toggle is on; other names are unchanged.
        return isToggleOn && ani.CompareTo("att") == 0 ? ani + "1" : ani;
    }

    private void addSupporter(float x, float y, float z) {
        GameObject supporterPre = ResourceFactory.Load(UnitFactory.getSupporterPrefabPath(baseStatModel.prefabs)) as GameObject;
        GameObject supporter = aniObj.AddChild(supporterPre);
        // Each supporter starts at a fixed local point in aniObj, then moves to (x, y, z) through
        // startAppearAction, using the current skill model.
        supporter.transform.localPosition = new Vector3(-54f, 393f, -15f);

        C0055SupporterManager supporterManager = supporter.GetComponent<C0055SupporterManager>();
        supporterManager.init(this, atkModelManager.currentSkillModel);
        supporterManager.startAppearAction(x, y, z);

        supporterList.Add(supporterManager);
    }

    protected override void showSkillWarning() {
        if (isToggleOn) {
            base.showSkillWarning();
        }
    }

    /// <summary>
    /// バトル終了検知
    /// </summary>
    protected override void checkBattleFinished() {
        // At battle end this only removes supporters while the toggle is on; the base check is not
        // called.
        if (isToggleOn) {
            toggleOff();
        }
    }

    #endregion
}
