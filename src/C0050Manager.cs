/*
 * Sets up a unit whose before-death action count depends on its third passive, and spawns a
 * stack-attack effect under the animation container when that action runs.
 */
using UnityEngine;

public class C0050Manager : UnitManager {

    #region Function

    public C0050Manager() { }

    public override void setUnitInfo(AbstractBattleManager battle, UnitCommonModel model, UnitBaseStatModel statModel, AttackModelManager atkManager, PassiveBufModel pasModel, bool isEnemy = false, bool isTransform = false) {
        base.setUnitInfo(battle, model, statModel, atkManager, pasModel, isEnemy, false);
        // One before-death action when passive3 exists, none otherwise.
        beforeDieActionCount = (passiveManager.passive3 != null) ? 1 : 0;
    }

    protected override void SetBeforeDieAction() {
        base.SetBeforeDieAction();

        GameObject beforeDieAni = CommonPool.AddChild(aniContainerObj, UnitFactory.getStackAttackEffectPath(UnitId));
    }

    #endregion
}
