/*
 * Gives a unit a normal attack that fires 3D bullets and a skill that summons one helper unit
 * beside itself. The skill also runs its hit when the lead enemy is within the skill's area range.
 * To summon, it builds the helper's models from this unit's grade, level, enchant level and enemy
 * multipliers. It then looks up the helper's stat and passive data in ServerData, creates its
 * prefab and registers it on this unit's side. The helper is kept in summonUnit, so the next
 * summon kills the previous one first.
 */
using UnityEngine;
using EVNEREN;

public class C0042Manager : UnitManager 
{
    private bool isEffect;
    /// <summary>
    /// The helper from the most recent summon; the next skill forces it to die before a new one is
    /// made.
    /// </summary>
    private UnitManager summonUnit;

    public C0042Manager()
    {

    }

    protected override void shotBullet(bool isDeco = false, int damageDevide = 1)
    {
        shot3DBullet(0, isDeco, false, damageDevide);
    }

    protected override void checkSkillActionOnFrame()
    {
        if(!isEnemy)
        {
            if(!isResumeSkill && skillAniEntry.Time >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart)
            {
                isResumeSkill = true;
                resumeAfterSkillStart();
            }
            else if(isResumeSkill && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
            {
                releaseSkillPause();
                isSkillStart = false;
                isResumeSkill = false;
                summonMonster();

                UnitManager enemy = getLeadEnemy();
                if(enemy != null)
                {
                    // Distance is measured in the facing direction. For an enemy at x 300 and this
                    // unit at x 100 the distance is 200, so the hit runs if areaRange is at least
                    // 200.
                    float distanceX = enemy.MyTransform.localPosition.x - MyTransform.localPosition.x;
                    
                    if(distanceX <= _atkModelManager.currentSkillModel.areaRange)
                    {
                        enemySkillHittedMotion(false, 1, false);   
                    }
                }
            }
        }
        else
        {
            // This is also an else-if, so in the frame the force-cancel window closes the shot
            // waits until a later frame.
            if(canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
            {
                canForceCancel = false;
            }
            else if(skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
            {
                isSkillStart = false;
                isResumeSkill = false;
                releaseSkillPause();
                summonMonster();

                UnitManager enemy = getLeadEnemy();
                if(enemy != null)
                {
                    // The enemy side subtracts the other way, because it faces the opposite
                    // direction.
                    float distanceX = MyTransform.localPosition.x - enemy.MyTransform.localPosition.x;
                    
                    if(distanceX <= _atkModelManager.currentSkillModel.areaRange)
                    {
                        enemySkillHittedMotion(false, 1, false);
                    }
                }
            }
        }

    }


    private void summonMonster()
    {
        if(summonUnit != null)
        {
            summonUnit.forcedDie();
        }

        string unitId = null;

        // With int arguments Random.Range returns 1 to 99 as a whole number. Values 1 to 60 pick
        // the first id, 61 to 90 the second and 91 to 99 the third.
        float rand = Random.Range(1, 100);
        if(rand <= 60f)
        {
            unitId = "C0056";
        }
        else if(rand <= 90f)
        {
            unitId = "C0074";
        }
        else
        {
            unitId = "C0049";
        }

        // This local shadows the field; this.commonModel below refers to the caster's own model.
        UnitCommonModel commonModel = new UnitCommonModel();
        float secondLevel = this.commonModel.getSecondLevel();
        float enemyHpMultiple = this.commonModel.getEnemyHpMultiple();
        float atkMultiple = this.commonModel.getEnemyAttackMultiple();
        
        commonModel.setSummonMonsterInfo(unitId, this.commonModel.grade, this.commonModel.level, this.commonModel.weapon_enchantLevel, 
                                          isEnemy, secondLevel, enemyHpMultiple, atkMultiple);
        
        // The stat table key joins unitId and grade directly, while the passive table key puts an
        // underscore between them.
        unitId = commonModel.unitId + commonModel.grade;
        UnitBaseStatModel baseStatModel = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitId];
        AttackModelManager atkModelManager = new AttackModelManager(unitId, null);
        string bufId = commonModel.unitId + "_" + commonModel.grade;
        PassiveBufModel passiveBufModel = (PassiveBufModel)ServerData.unitid2PassiveBufModelHash[bufId];
        
        string prefabPath = UnitFactory.getUnitPrefabPath(baseStatModel.prefabs);
        GameObject unitObj = NGUITools.AddChild(parentBattle.getUnitContainer(), 
                                                ResourceFactory.Load(prefabPath) as GameObject);
        
        // Registration happens only when creation returned an object; otherwise summonUnit keeps
        // its previous value.
        if(unitObj != null)
        {
            UnitManager mng = unitObj.GetComponent<UnitManager>();
            mng.setUnitInfo(parentBattle, commonModel, baseStatModel, atkModelManager, passiveBufModel, isEnemy);
            mng.setSummonUnit(this);
            if(!isEnemy)
            {
                parentBattle.MyUnitList.Add(mng);
            }
            else
            {
                parentBattle.EnemyList.Add(mng);
            }

            Vector3 localPos = myTransform.localPosition;
            // The helper is placed 150 units along x in front: +150 for the player side, -150 for
            // the enemy side.
            mng.MyTransform.localPosition = new Vector3(localPos.x + (isEnemy ? -150 : 150), localPos.y, localPos.z);
            parentBattle.addSummonUnit(mng);
            summonUnit = mng;
        }
    }

}
