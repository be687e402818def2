/*
 * Runs a toggle unit whose normal attack has two modes. With the toggle off, it fires four
 * quarter-damage bullets 0.2 s apart, tracked by shotedBulletCount, which attackEnemy resets
 * first. With the toggle on, each attack spends mana and lobs one area parabola. A player's toggle
 * is cancelled through the button when mana drops below the skill's cost. Skill start adds a fire
 * effect above the unit.
 */
using UnityEngine;

public class C0052Manager : UnitToggleManager {

    #region Field

    private int shotedBulletCount;

    private Vector3 currentFirePos;

    #endregion

    #region Function

    public C0052Manager() { }

    /// <summary>
    /// The isTransform argument is replaced by false for the base setup, and
    /// setIsTransformUnit(true) runs afterwards.
    /// </summary>
    public override void setUnitInfo(AbstractBattleManager battle, UnitCommonModel model, UnitBaseStatModel statModel, AttackModelManager atkManager, PassiveBufModel pasModel, bool isEnemy = false, bool isTransform = false) {
        base.setUnitInfo(battle, model, statModel, atkManager, pasModel, isEnemy, false);

        setIsTransformUnit(true);

        // MP消費タイプの設定
        isSkillTypeToggleUseManaPerAtt = true;
    }

    protected override void attackEnemy() {
        // Reset before base.attackEnemy so a count left over from an interrupted attack cannot
        // skip volleys of the new one.
        shotedBulletCount = 0;

        base.attackEnemy();
    }

    protected override void startSkillAni() {
        base.startSkillAni();

        GameObject fire = aniObj.AddChild(ResourceFactory.Load(UnitFactory.getSkillUseEffectPrefabPath(_commonModel.unitId)) as GameObject);
        fire.transform.localPosition = new Vector3(0, 40, -0.1f);
    }

    protected override void checkNormalAttackActionOnFrame() {

        if (isNormalAttackHitted == false) {
            if (isToggleOn == false) {
                // Four volleys of damageDevide 4 fire at +0, +0.2, +0.4 and +0.6 s. The counter
                // keeps each volley to one shot, and the else-if chain allows at most one volley
                // per frame, so a late frame catches up one volley at a time.
                if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime && shotedBulletCount < 1) {
                    shot3DBullet(0.1f, false, false, damageDevide: 4, targetOffsetY: 0.0f, xOffsetRange: 0.0f, isYDelay: false);
                    playSoundOnPath("AS001");
                    shotedBulletCount++;
                } else if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime + 0.2f && shotedBulletCount < 2) {
                    shot3DBullet(0.1f, false, false, damageDevide: 4, targetOffsetY: 0.0f, xOffsetRange: 0.0f, isYDelay: false);
                    playSoundOnPath("AS001");
                    shotedBulletCount++;
                } else if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime + 0.4f && shotedBulletCount < 3) {
                    shot3DBullet(0.1f, false, false, damageDevide: 4, targetOffsetY: 0.0f, xOffsetRange: 0.0f, isYDelay: false);
                    playSoundOnPath("AS001");
                    shotedBulletCount++;
                } else if (normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime + 0.6f && shotedBulletCount < 4) {
                    shot3DBullet(0.1f, false, false, damageDevide: 4, targetOffsetY: 0.0f, xOffsetRange: 0.0f, isYDelay: false);
                    playSoundOnPath("AS001");
                    // The fourth volley does not increment the counter. It resets the counter to 0
                    // and sets isNormalAttackHitted, which stops further shots this attack.
                    isNormalAttackHitted = true;
                    shotedBulletCount = 0;
                }


            } else {
                // Checked before firing, so a player who cannot pay leaves toggle mode instead of
                // shooting; enemies skip this check.
                if (isEnemy == false && _commonModel.currentMana < _atkModelManager.skillAttackModel1.needMana) {
                    toggleButtonManager.cancelSkill();
                    return;
                }

                // 放射状に大爆発を投げる
                if (normalAttackAniEntry.Time >= commonModel4Transform.rangeObjAppearTime) {
                    // In toggle mode the shot time comes from commonModel4Transform, not
                    // _commonModel. Mana is spent via getNeedMana and sent to the button as a
                    // negative delta.
                    int needMana = getNeedMana();
                    addMana(-needMana);

                    if (toggleButtonManager != null) {
                        toggleButtonManager.updateMana(_commonModel.currentMana, -needMana);
                    }

                    shotBulletParabola(false, false, 1, _atkModelManager.skillAttackModel1.areaRange);

                    isNormalAttackHitted = true;
                    shotedBulletCount = 0;

                    // Re-checked after spending, so the toggle ends as soon as the remainder
                    // cannot pay. If both costs are 300 and 500 was left before firing, 200
                    // remains and the skill is cancelled.
                    if (isEnemy == false && _commonModel.currentMana < _atkModelManager.skillAttackModel1.needMana) {
                        toggleButtonManager.cancelSkill();
                    }
                }
            }
        }
    }

    #endregion
}
