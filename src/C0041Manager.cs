/*
 * Gives a unit a normal attack that strikes one random enemy within 4000 units and fills its rage,
 * and a skin and attack buff that change as HP falls. Once the normal-attack animation passes the
 * hit time, it picks a target, spawns the hit effect above that target and resolves the hit
 * through hitEnemyAction. hitEnemyAction rolls hit and critical, then applies damage or plays the
 * defensive motion that matches the result. refreshSkillButtonHp fires the one-time HP-threshold
 * passives and advances skinCount from 0 to 1 to 2 as HP falls below 50% and then 30%.
 */
using UnityEngine;

public class C0041Manager : UnitManager {

    /// <summary>
    /// Number of HP skin changes applied so far: 0 is the base skin, 1 after Dress2, 2 after
    /// Dress3. Its value is also built into each buff's parentUnique.
    /// </summary>
    private int skinCount = 0;


    public C0041Manager()
    {
        
    }

    protected override void checkNormalAttackActionOnFrame()
    {
        // The latch makes the hit resolve once per attack, even though this check runs every
        // frame.
        if(!isNormalAttackHitted)
        {
            if(normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.hitTimeAfterAttackStart)
            {
                isNormalAttackHitted = true;
                BetterList<UnitManager> enemyAllList = getAllEnemyInsideRange(this, 4000f);
                // Rage is added before any target is chosen, so it is gained even when no enemy is
                // in range.
                addRage(_commonModel.calculatedMaxMana + _bufModel.rageGain);
                refreshSkillButtonRage();

                // With int bounds Random.Range excludes the upper bound, so the index runs from 0
                // to size-1. An empty list gives null, and then no effect or hit follows.
                UnitManager enemy = enemyAllList.size > 0 ? enemyAllList[Random.Range(0, enemyAllList.size)] : null;
				if(enemy != null)
                {
                    string path = UnitFactory.get3DEffectPrefabPath(UnitId, UnitManager.EFFECT3D_TYPE.NORMAL_ATTACK);
                    GameObject obj = CommonPool.AddChild(parentBattle.getUnitContainer(), path);
					Vector3 enemyLocalPos = enemy.transform.localPosition;
					// The hit effect sits at the target's local position, raised 40 on y.
					obj.transform.localPosition = new Vector3(enemyLocalPos.x, enemyLocalPos.y + 40f, enemyLocalPos.z);

                    hitEnemyAction(enemy);
				}
			}
        }
    }

	protected override void hitEnemyAction(UnitManager enemy)
	{
		// Nothing happens if this unit is dead or using its skill, or if the target is null or
		// dead.
		if(currentState != UnitManager.UNIT_STATE.DEAD && currentState != UnitManager.UNIT_STATE.SKILL_ATTACKING && enemy != null && enemy.CurrentState != UnitManager.UNIT_STATE.DEAD)
		{
			_passiveManager.passiveOnNormalAttack(enemy);

			int hitValue = UnitFactory.isHitAndCritical(this, 
			                                            _atkModelManager.currentSkillModel, 
			                                            enemy);
			
			passiveManager.passiveCountDownCri();
			// hitValue as read here: above 0 is a hit (2 means critical), -2 is a perfect guard,
			// -1 is immunity, and any other value, such as 0, is an evade.
			if(hitValue > 0)
            {
				// 타격 성공 시 패시브
				enemy.passiveManager.passiveOnHitted(this);

				bool isCritical = hitValue == 2;
				if(isCritical)
                {
					// 치명타 시 패시브
					passiveManager.passiveOnAttackCri();
				}
				// 데미지 계산
				int damage = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, enemy, 
				                                         isCritical,
				                                         UnitFactory.ATTACK_TYPE.NONE);
				
				// The drain is based on the final damage computed just above.
				doVamp(this, enemy, _atkModelManager.currentSkillModel, damage);

				enemy.hittedMotion(this, _atkModelManager.currentSkillModel, damage, isCritical, true, true);
				passiveManager.passiveOnAllAttack(enemy);
			}
			else if(hitValue == -2)
			{
				// 완전방어
				enemy.perfectGuardMotion();
			}
			else if(hitValue == -1)
			{
				// 적 무적 상태
				enemy.immuneMotion();
			}
			else
			{
				// 적 회피
				enemy.evadeMotion(true);
            }
		}
	}

    protected override void checkSkillActionOnFrame()
    {
        if(!isEnemy)
        {
            if(!isResumeSkill && skillAniEntry.Time >= _atkModelManager.currentSkillModel.resumeTimeAfterSkillStart)
            {
                isResumeSkill = true;
                parentBattle.changeLayerForSkill(this, false);
                resumeAfterSkillStart();
            }

            if(isResumeSkill && skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
            {
                // 스킬 공격 모션
                isSkillStart = false;
                isResumeSkill = false;
                enemySkillHittedMotion(false, 1, false);
                releaseSkillPause();
            }
        }
        else
        {
            // On the enemy side the force-cancel window closes once its time has passed.
            if(canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
            {
                canForceCancel = false;
            }

            if(skillAniEntry.Time >= _atkModelManager.currentSkillModel.hitTimeAfterAttackStart)
            {
                // 스킬 공격 모션
                isSkillStart = false;
                enemySkillHittedMotion(false, 1, false);
            }
        }
    }


    public override void refreshSkillButtonHp(int previousDamage)
    {
        // The HP rate divides by calculated max HP plus the buff's max HP. The shield rate also
        // adds the passive buff's max HP. For example, currentHp 400 with max 1000 and no buff
        // gives 0.4.
        float unitHpRate = _commonModel.currentHp / (float)(_commonModel.calculatedUnitMaxHp + _bufModel.unitMaxHp);
        float shieldHpRate = _bufModel.shieldVal / (float)(_commonModel.calculatedUnitMaxHp + _pasBufModel.unitMaxHp + _bufModel.unitMaxHp);

        // Each flag latches, so its passive fires once even if HP later rises and falls again.
        if(!isHpUnder50Detected)
        {
            if(unitHpRate <= 0.5f)
            {
                isHpUnder50Detected = true;
                _passiveManager.passiveOnUnderHp50();
            }
        }
        
        if(!isHpUnder30Detected)
        {
            if(unitHpRate <= 0.3f)
            {
                isHpUnder30Detected = true;
                _passiveManager.passiveOnUnderHp30();
            }
        }
        
        if(!isHpUnder10Detected)
        {
            if(unitHpRate <= 0.1f)
            {
                isHpUnder10Detected = true;
                _passiveManager.passiveOnUnderHp10();
            }   
        }

        // The 30% branch is tested first but requires skinCount 1. At rate 0.25 with skinCount 0,
        // that branch fails and the 50% branch applies Dress2, setting skinCount to 1. Dress3
        // comes on a later refresh while HP is still at or below 30%.
        if(unitHpRate <= 0.3f && skinCount == 1)
        {
            BufFactory.addBufComponent(this, null, setBuffData());
            mainAni.skeleton.SetSkin("Dress3");
            skinCount++;
        }
        else if(unitHpRate <= 0.5f && skinCount == 0)
        {
            BufFactory.addBufComponent(this, null, setBuffData());
            mainAni.skeleton.SetSkin("Dress2");
            skinCount++;
        }
            
        refreshHpIndicator(unitHpRate, shieldHpRate);
    }   

    /// <summary>
    /// Builds an attack-up buff with value 0.1, duration 86400 and success rate 1. parentUnique
    /// uses skinCount before it is incremented, giving "c0041atk_up0" and then "c0041atk_up1".
    /// </summary>
    private BufCompnentData setBuffData()
    {
        BufCompnentData data = new BufCompnentData();
        data.bufId = "atk_up";
        data.parentUnique = "c0041atk_up" + skinCount;
        data.isBuf = true;
        data.value1 = 0.1f;
        data.duration = 86400;
        data.successRate = 1f;
        return data;
    }

}
