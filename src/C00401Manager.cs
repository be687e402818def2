/*
 * The normal attack lands two hits 0.5 seconds apart, then on a later call adds rage equal to the
 * max mana plus the buff rage gain and ends the swing. Each hit takes hit, critical and damage
 * from the current skill model and boosts damage at low health before halving it.
 */
using UnityEngine;

public class C00401Manager : UnitManager
{
    int hitCount = 0;
    float hitTimeAfterAttackStart = 0;


    protected override void checkNormalAttackActionOnFrame()
    {
        if (!isNormalAttackHitted)
        {
            // With hitTime 0.4, hits land at 0.4 and 0.9. The rage grant comes on the call after
            // hitCount reaches 2.
            if (hitCount < 2 && normalAttackAniEntry.Time >= _atkModelManager.normalAttackModel.hitTimeAfterAttackStart + (hitCount * 0.5f))
            {
                hitEnemyAction(currentEnemyUnit);
                hitCount++;
            }
            else if (hitCount > 1)
            {
                addRage(_commonModel.calculatedMaxMana + _bufModel.rageGain);
                refreshSkillButtonRage();
                isNormalAttackHitted = true;
                // Resetting here makes the next swing start again from the first hit.
                hitCount = 0;
            }
        }
    }

    protected override void hitEnemyAction(UnitManager enemy)
    {
        if (currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.SKILL_ATTACKING)
        {
            if (enemy != null && enemy.CurrentState != UNIT_STATE.DEAD)
            {
                _passiveManager.passiveOnNormalAttack(enemy);
                int hitOrCri = UnitFactory.isHitAndCritical(this, _atkModelManager.currentSkillModel, enemy);
                passiveManager.passiveCountDownCri();
                if (hitOrCri > 0)
                {
                    enemy.passiveManager.passiveOnHitted(this);
                    bool isCrit = (hitOrCri == 2);
                    if (isCrit == true)
                    {
                        passiveManager.passiveOnAttackCri();
                    }

                    int finalDmg = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, enemy, isCrit);

                    // The health ratio uses max HP including the buff bonus.
                    float currenHpRatio = (float)_commonModel.currentHp / (_commonModel.calculatedUnitMaxHp + _bufModel.unitMaxHp);
                    if (currenHpRatio <= 0.15f)
                    {
                        // Example: 100 becomes 150 at or below 15 percent health and 130 at or
                        // below 30 percent, then is halved to 75 or 65; above 30 percent it is
                        // just halved to 50.
                        finalDmg = finalDmg + (finalDmg / 2);
                    }
                    else if (currenHpRatio <= 0.3f)
                    {
                        finalDmg = finalDmg + ((finalDmg * 3) / 10);
                    }

                    finalDmg = finalDmg / 2;

                    doVamp(this, enemy, _atkModelManager.currentSkillModel, finalDmg);
                    enemy.hittedMotion(this, _atkModelManager.currentSkillModel, finalDmg, isCrit);
                    passiveManager.passiveOnAllAttack(enemy);
                }
                else if (hitOrCri == -2)
                {
                    enemy.perfectGuardMotion();
                }
                else if (hitOrCri == -1)
                {
                    enemy.immuneMotion();
                }
                else
                {
                    enemy.evadeMotion(true);
                }
            }
        }
    }
}
