/*
 * Caps the damage passed through this hook at 20% of the unit's max HP, rounded down; with max HP
 * 5000, damage 1500 becomes 1000.
 */
using UnityEngine;
using Spine;
using Com.Ansca.Corona;
using SBS;

public class C0067Manager : UnitManager
{
    protected override int calculateHitterPassive(int damage)
    {
        int maxDamage = Mathf.FloorToInt(commonModel.calculatedUnitMaxHp * 0.2f);

        int finalDamage = (damage > maxDamage) ? maxDamage : damage;

        return finalDamage;
    }
}
