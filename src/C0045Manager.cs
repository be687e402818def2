/*
 * Gives a charging unit a skill that launches one parabolic bullet at each enemy captured at skill
 * start. startSkillAni spawns the use effect and records the enemies inside the skill's attack
 * range. At the shot time, checkSkillActionOnFrame walks that list, skips any enemy that has died
 * since, and starts a BulletParabolaManager aimed at each one left. Normal attacks fire a parabola
 * arrow once rangeObjAppearTime passes. On the player side the effect's particles follow the skill
 * animation timescale.
 */
using UnityEngine;

public class C0045Manager : UnitChargingManager 
{

    /// <summary>
    /// The skill's targets, captured when the skill starts and read when it fires.
    /// </summary>
    private BetterList<UnitManager> enemyList;
    private GameObject skillUseEffectObj;


    public C0045Manager()
    {

    }
    
    protected override void chargingAction()
    {
        base.chargingAction();
        makeChargingEffect(-190, 180);
    }


    protected override void startSkillAni()
    {
        base.startSkillAni();

        string path = UnitFactory.getSkillUseEffectPrefabPath(commonModel.unitId);
        skillUseEffectObj = CommonPool.AddChild(aniObj, path);
        // The list is created or cleared and then replaced by the list getAllEnemyInsideRange
        // returns, so only that call's result is kept.
        if(enemyList == null)
        {
            enemyList = new BetterList<UnitManager>();
        }
        else
        {
            enemyList.Clear();
        }
        enemyList = getAllEnemyInsideRange(_atkModelManager.skillAttackModel1.attackRange);
    }


    protected override void changeSkillAniTimescale(float timescale)
    {
        base.changeSkillAniTimescale(timescale);

        if(skillUseEffectObj != null && !isEnemy)
        {
            ParticleSystem[] array = skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();
            foreach(ParticleSystem ps in array)
            {
                ps.playbackSpeed = timescale;
            }
        }
    }
    

    protected override void checkNormalAttackActionOnFrame()
    {
        // 일반 공격 시 맞는지 틀리는지 체크하는 동작
        if(!isNormalAttackHitted)
        {
            if(normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime)
            {
                isNormalAttackHitted = true;
                
                shotBulletParabolaArrow(false);
            }
        }
    }


    protected override void checkSkillActionOnFrame()
    {
        if(!isEnemy)
        {
            if(!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
            {
                isResumeSkill = true;
                parentBattle.changeLayerForSkill(this, false);
                resumeAfterSkillStart();
            }
            
            if(isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
            {
                if(currentState != UNIT_STATE.DEAD)
                {
                    // This relies on startSkillAni having filled enemyList before the shot time.
                    // An empty list fires nothing but still ends the skill.
                    for(int i = 0; i < enemyList.size; i++)
                    {
                        if(enemyList[i].CurrentState != UNIT_STATE.DEAD)
                        {
                            // The bullet prefab uses the unit's prefab name when isVariationBullet
                            // is set, and otherwise its unitId.
                            string bulletId = _atkModelManager.skillAttackModel1.isVariationBullet ? baseStatModel.prefabs : commonModel.unitId;
                            // On the player side the scale is the charging rate when
                            // isVariationMaxBullet is set, and otherwise 1. The enemy side uses a
                            // fixed 1.5 instead.
                            float bulletScale = _atkModelManager.skillAttackModel1.isVariationMaxBullet ? getChargingRate() : 1f;
                            string prefabPath = UnitFactory.getSkillBulletPrefabPath(bulletId, bulletScale);
                            // Each bullet is attached to this unit's parent, not to the unit
                            // itself.
                            GameObject obj = CommonPool.AddChild(myTransform.parent.gameObject, prefabPath);
                            BulletParabolaManager mng = obj.GetComponent<BulletParabolaManager>();
                            mng.init(this, myTransform.localScale.x, commonModel, enemyList[i], false);
                        }
                    }
                    // The flags are reset and the pause released only when the unit is alive at
                    // the shot time; a dead unit repeats this check on later frames.
                    isSkillStart = false;
                    isResumeSkill = false;
                    releaseSkillPause();
                }
            }
        }
        else
        {
            if(canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
            {
                canForceCancel = false;
            }

            if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
            {
                if(currentState != UNIT_STATE.DEAD)
                {
                    for(int i = 0; i < enemyList.size; i++)
                    {
                        if(enemyList[i].CurrentState != UNIT_STATE.DEAD)
                        {
                            string bulletId = _atkModelManager.skillAttackModel1.isVariationBullet ? baseStatModel.prefabs : commonModel.unitId;
                            float bulletScale = _atkModelManager.skillAttackModel1.isVariationMaxBullet ? 1.5f : 1f;
                            string prefabPath = UnitFactory.getSkillBulletPrefabPath(bulletId, bulletScale);
                            GameObject obj = CommonPool.AddChild(myTransform.parent.gameObject, prefabPath);
                            BulletParabolaManager mng = obj.GetComponent<BulletParabolaManager>();
                            mng.init(this, myTransform.localScale.x, commonModel, enemyList[i], false);
                        }
                    }
                    
                    isSkillStart = false;
                }
            }
        }
    }

}
