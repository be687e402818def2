/*
 * Runs a unit that switches between a human form and a bear form by rewriting its unit id,
 * reloading stat and attack models and rescaling its sprite. setChangeUnitInfo performs the switch
 * while keeping the HP percentage. It is called when the skill reaches hit time, when a skill is
 * cancelled, and at battle end to return to human form. Entering bear form saves the human mana
 * and fills mana to max, and leaving it restores the saved value. In bear form the normal attack
 * is a melee hit that players pay a fixed 750 mana for.
 */
using UnityEngine;

public class C0053Manager : UnitToggleManager {

    #region Field

    // 人型
    private const string FORM_HUMAN = "53";

    // 熊型
    private const string FORM_BEAR = "54";

    //現在のHPのパーセンテージ
    private int currentHpPer;

    /// <summary>
    /// Set when the skill ends by leaving bear form; the skill then stays started until its
    /// animation time reaches 0.4 s, covering the back-step.
    /// </summary>
    private bool isBackStep;

    private Vector2 humanScale = Vector2.one;

    // バトル直前の現在MP
    private int humanMana;

    #endregion

    #region Function

    public C0053Manager() { }

    public override void setUnitInfo(AbstractBattleManager battle, UnitCommonModel model, UnitBaseStatModel statModel, AttackModelManager atkManager, PassiveBufModel pasModel, bool isEnemy = false, bool isTransform = false) {
        base.setUnitInfo(battle, model, statModel, atkManager, pasModel, isEnemy, false);

        humanScale = OriginalScale;

        // MP消費タイプの設定
        isSkillTypeToggleUseManaPerAtt = true;

        // バトル直前の現在MPを取得
        humanMana = commonModel.currentMana;
    }

    public override void setBattleFinish() {
        // Reverts to human form, restoring human models, scale and the pre-toggle mana, before the
        // base finish runs.
        setChangeUnitInfo(false);

        base.setBattleFinish();
    }

    protected override void shotBullet(bool isDeco = false, int damageDevide = 1) {
        // Ignores its arguments and always fires one full-damage 3D bullet with a Y delay and the
        // default X offset range.
        shot3DBullet(0f, damageDevide: 1, xOffsetRange: defaultBulletXOffsetRange, isYDelay: true);
    }

    /// <summary>
    /// ユニットを変身させる
    /// </summary>
    private void transformUnitStat(UnitCommonModel model, UnitBaseStatModel statModel, AttackModelManager atkManager) {
        // Swaps in the new form's models and recalculates stats. isMeleeUnit keeps its old value
        // when the loaded model has no type.
        _commonModel = model;
        _baseStatModel = statModel;
        _atkModelManager = atkManager;

        _commonModel.calculateUnitStat(statModel, _atkModelManager, false);
        UnitFactory.setRangeDefaultProperty(_commonModel);

        if (_commonModel.type != null) {
            if (_commonModel.type.CompareTo("tanker") == 0 || _commonModel.type.CompareTo("short") == 0) {
                // The flag follows the type of the form just loaded.
                isMeleeUnit = true;
            } else {
                isMeleeUnit = false;
            }
        }

        // Reads the isToggleOn field, so setChangeUnitInfo must set it before calling here. A
        // human scale of (1, 1) becomes (1.25, 1.25) in bear form.
        OriginalScale = isToggleOn ? humanScale * 1.25f : humanScale;
        mainAni.transform.localScale = OriginalScale;
    }

    private void setChangeUnitInfo(bool isToggleOn) {
        // An integer percentage taken before the reload and truncated: 333 of 1000 HP gives 33.
        currentHpPer = commonModel.currentHp * 100 / commonModel.calculatedUnitMaxHp;
        this.isToggleOn = isToggleOn;

        if (isToggleOn) {
            isTransformUnit = true;

            // string.Replace swaps every "53" in the id for "54"; the stat key is the new id
            // followed by the grade.
            commonModel.unitId = commonModel.unitId.Replace(FORM_HUMAN, FORM_BEAR);
            string statUnitId = commonModel.unitId + commonModel.grade;

            string atkUnitid = null;
            // Only enemies outside PvP, relay PvP and guild war battles get a rewritten attack
            // model id; in every other case atkUnitid is passed as null.
            if (isEnemy &&  !(parentBattle is PvpBattleManager) && !(parentBattle is RelayPvpBattleManager) && !(parentBattle is GuildWarBattleManager)) {
                commonModel.enemyAttackModelUnitId = commonModel.enemyAttackModelUnitId.Replace(FORM_HUMAN, FORM_BEAR);
                atkUnitid = commonModel.enemyAttackModelUnitId + commonModel.grade;
            }

            UnitBaseStatModel statModel = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[statUnitId] as UnitBaseStatModel;
            AttackModelManager atkManager = new AttackModelManager(statUnitId, atkUnitid);

            transformUnitStat(commonModel, statModel, atkManager);

        } else {
            isTransformUnit = false;

            commonModel.unitId = commonModel.unitId.Replace(FORM_BEAR, FORM_HUMAN);
            string statUnitId = commonModel.unitId + commonModel.grade;

            string atkUnitid = null;
            if (isEnemy && !(parentBattle is PvpBattleManager) && !(parentBattle is RelayPvpBattleManager) && !(parentBattle is GuildWarBattleManager)) {
                commonModel.enemyAttackModelUnitId = commonModel.enemyAttackModelUnitId.Replace(FORM_BEAR, FORM_HUMAN);
                atkUnitid = commonModel.enemyAttackModelUnitId + commonModel.grade;
            }

            UnitBaseStatModel statModel = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[statUnitId] as UnitBaseStatModel;
            AttackModelManager atkManager = new AttackModelManager(statUnitId, atkUnitid);

            transformUnitStat(commonModel, statModel, atkManager);

            // バトル直前のMPに戻す
            commonModel.currentMana = humanMana;
            // Resets the button's mana display with a zero delta and turns its colour back to
            // white from the bear-form blue.
            if (toggleButtonManager != null) {
                toggleButtonManager.updateMana(_commonModel.currentMana, 0);
                toggleButtonManager.updateManaColor(Color.white);
            }
        }

        // Rescales whatever currentHp holds after the reload by the saved percentage: at 30%, a
        // currentHp of 1200 becomes 360.
        commonModel.currentHp = commonModel.currentHp * currentHpPer / 100;
        refreshSkillButtonHp();
        refreshSkillButtonRage();
    }

    #region Skill

    protected override void cancelSkillAttack(string skillCancelStr = null, bool isForce = false) {
        base.cancelSkillAttack(skillCancelStr, isForce);
        // Re-applies the form that matches isToggleOn, so the models and scale agree with the
        // toggle after a cancel.
        setChangeUnitInfo(isToggleOn);
    }

    protected override void startSkillAni() {
        base.startSkillAni();
        // Clears the back-step flag left by a previous skill. In bear form, starting a skill also
        // spends getNeedMana (750) and updates the button.
        isBackStep = false;

        if (isToggleOn) {
            int needMana = getNeedMana();
            addMana(-needMana);

            if (toggleButtonManager != null) {
                toggleButtonManager.updateMana(_commonModel.currentMana, -needMana);
            }
        }
    }

    protected override void toggleOn() {
        base.toggleOn();

        // MPをMAX状態に変更する
        humanMana = commonModel.currentMana;
        // humanMana is captured just before this, so leaving bear form can restore the pre-toggle
        // mana; the button turns blue to mark bear-form mana.
        commonModel.currentMana = commonModel.calculatedMaxMana;

        if (toggleButtonManager != null) {
            toggleButtonManager.updateMana(_commonModel.currentMana, 0);
            toggleButtonManager.updateManaColor(new Color(0f, 0.5f, 1f));
        }


    }

    protected override void toggleOff() {
        base.toggleOff();

        // Detaches the end handler and drops skillAniEntry before tweenBackStepMove(250, 0.4,
        // 0.25) starts.
        if (null != skillAniEntry) {
            skillAniEntry.End -= skillActionEndHandler;
            skillAniEntry = null;
        }
        tweenBackStepMove(250f, 0.4f, 0.25f);
    }

    /// <summary>
    /// For player units, hit time in bear form calls toggleOn and ends the skill, while in human
    /// form it calls toggleOff and starts the back-step. Either way, setChangeUnitInfo(isToggleOn)
    /// then switches models and the pause is released. Enemy units follow the same branches after
    /// their force-cancel window, without a resume step.
    /// </summary>
    protected override void checkSkillActionOnFrame() {
        if (isEnemy == false) {
            // スキル後隙直前
            if (isResumeSkill == false
            && skillAniEntry.Time >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart) {
                isResumeSkill = true;

                resumeAfterSkillStart();

            } else if (isResumeSkill && isBackStep == false && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
                if (isToggleOn) {
                    toggleOn();

                    isSkillStart = false;
                    isResumeSkill = false;

                } else {
                    toggleOff();

                    isBackStep = true;
                }

                setChangeUnitInfo(isToggleOn);
                releaseSkillPause();

            } else if (isBackStep && skillAniEntry.Time >= 0.4f) {
                // After a human-form ending, the skill stays started until 0.4 s so the back-step
                // can play.
                isSkillStart = false;
                isResumeSkill = false;
            }
        } else {
            if (isBackStep == false) {
                // スキル前キャンセル
                if (canForceCancel && skillAniEntry.Time >= _atkModelManager.currentSkillModel.forceCancelTimeAfterStart) {
                    canForceCancel = false;

                } else if (skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart) {
                    if (isToggleOn) {
                        toggleOn();
                        isSkillStart = false;

                    } else {
                        toggleOff();
                        isBackStep = true;
                    }

                    setChangeUnitInfo(isToggleOn);
                    releaseSkillPause();
                }
            } else if (skillAniEntry.Time >= 0.4f) {
                isSkillStart = false;
            }
        }
    }

    #endregion

    protected override void checkNormalAttackActionOnFrame() {

        if (isNormalAttackHitted == false) {
            if (isToggleOn) {
                // In bear form, a player leaves through the button before swinging when mana is
                // below the skill cost.
                if (isEnemy == false && _commonModel.currentMana < _atkModelManager.skillAttackModel1.needMana) {
                    toggleButtonManager.cancelSkill();
                    return;
                }

                if (_atkModelManager.normalAttackModel.needAttackTween == true && isNormalTweenGoStart == false
                && normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.tweenFowardAniTime) {
                    // The forward tween starts at most once per attack, and only when the normal
                    // model asks for one; isCheckApproachUnit stays on until the hit.
                    isNormalTweenGoStart = true;
                    isCheckApproachUnit = true;

                    tweenNormalAttackMove(true);
                }

                // 攻撃開始
                if (normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.hitTimeAfterAttackStart) {
                    isNormalAttackHitted = true;
                    isCheckApproachUnit = false;

                    hitEnemyAction(currentEnemyUnit);

                    if (isEnemy) {
                        // Enemies pay skillAttackModel1.needMana directly, with no button. Players
                        // pay getNeedMana (750) through addMana and the toggle button.
                        _commonModel.currentMana -= _atkModelManager.skillAttackModel1.needMana;

                    } else {
                        int needMana = getNeedMana();
                        addMana(-needMana);

                        toggleButtonManager.updateMana(_commonModel.currentMana, -needMana);
                    }
                }

            } else if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime) {
                isNormalAttackHitted = true;
                shotBullet(false, 1);
            }
        }
    }

    protected override string getAniName(string ani, AttackModel tmpCurrentModel = null, Spine.SkeletonData aniData = null) {
        // Bear form appends "1", so "att" becomes "att1"; human form keeps the name.
        return isTransformUnit && isToggleOn ? ani + "1" : ani;
    }

    protected override string getRangeObjPath() {
        // Bear form appends "T" to the normal attack's range object path.
        return isTransformUnit && isToggleOn ? (_atkModelManager.normalAttackModel.rangeObjPath + "T") : _atkModelManager.normalAttackModel.rangeObjPath;
    }

    protected override UnitCommonModel getCommonModel() {
        return _commonModel;
    }

    public override int getNeedMana() {
        return 750;
    }

    #endregion
}
