/*
 * On skill start the unit shows a skill-use effect above itself. After setup it sets both enemy
 * skill first time and cool time to 10000. On death it calls bulletBoom on every
 * BulletC0037Manager found under its object.
 */
using UnityEngine;

public class C0037Manager : UnitManager
{
    protected override void startSkillAni()
    {
        base.startSkillAni();

        GameObject skillUseEffect = CommonPool.AddChild(aniObj, UnitFactory.getSkillUseEffectPrefabPath(_commonModel.unitId));
        skillUseEffect.transform.localPosition = new Vector3(0, 150, 0.1f);
    }

    public override void setUnitInfo(AbstractBattleManager battle, UnitCommonModel model, UnitBaseStatModel statModel, AttackModelManager atkManager, PassiveBufModel pasModel, bool isEnemy = false, bool isTransform = false)
    {
        base.setUnitInfo(battle, model, statModel, atkManager, pasModel, isEnemy, isTransform);

        commonModel.enemySkillFirstTime = 10000f;
        commonModel.enemySkillCoolTime = 10000f;
    }

    protected override void die()
    {
        base.die();

        BulletC0037Manager[] bulletList = GetComponentsInChildren<BulletC0037Manager>();

        // Bullets still attached under this unit when it dies explode along with it.
        for (int i = 0; i < bulletList.Length; ++i)
        {
            bulletList[i].bulletBoom();
        }
    }
}
