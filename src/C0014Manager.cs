/*
 * Adds visual effects to a charging unit: each charge action places a charging effect and a
 * skill-use effect under the animation object. For grade 5 and above, starting the skill replaces
 * any previous skill effect with a bullet prefab chosen by the charge rate. On the player side,
 * timescale changes are passed on to that effect's particles.
 */
using UnityEngine;

public class C0014Manager : UnitChargingManager {

    private GameObject skillUseEffectObj = null;

    protected override void chargingAction() {
        base.chargingAction();

        makeChargingEffect(116f, 253f);

        NGUITools.AddChild(aniObj, ResourceFactory.Load(UnitFactory.getSkillUseEffectPrefabPath(_commonModel.unitId)) as GameObject);
    }

    protected override void startSkillAni() {
        base.startSkillAni();
        
        // Units below grade 5 get no extra skill effect, so skillUseEffectObj keeps its previous
        // value.
        if (commonModel.grade >= 5) {
            // Any effect left from the previous skill is destroyed first, so at most one is
            // tracked.
            if (skillUseEffectObj != null) {
                Destroy(skillUseEffectObj);
                skillUseEffectObj = null;
            }
            AttackModel atkModel = _atkModelManager.currentSkillModel;
            string prefabsString = atkModel.isVariationBullet ? _baseStatModel.prefabs : UnitId;
            // With isVariationMaxBullet, the current charge rate picks the prefab variant;
            // otherwise 1 is used.
            float chargingRateInt = _atkModelManager.currentSkillModel.isVariationMaxBullet ? getChargingRate() : 1f;

            string skillPrefabPath = UnitFactory.getSkillBulletPrefabPath(prefabsString, chargingRateInt);
            skillUseEffectObj = NGUITools.AddChild(aniObj, ResourceFactory.Load(skillPrefabPath) as GameObject);
            // The effect is placed at a fixed local position under aniObj.
            skillUseEffectObj.transform.localPosition = new Vector3(465, 160, 0);
        }
    }

    protected override void changeSkillAniTimescale(float timescale) {
        base.changeSkillAniTimescale(timescale);

        if (skillUseEffectObj != null && isEnemy == false) {
            ParticleSystem[] particleList = skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < particleList.Length; ++i) {
                ParticleSystem ps = particleList[i];
                ps.playbackSpeed = timescale;
            }
        }
    }
}
