/*
 * Gives a unit a skill rider that heals the attacker by 10% of the damage dealt, rounded to the
 * nearest integer, e.g. 1234 damage heals 123.
 */
using UnityEngine;

public class C0051Manager : UnitManager {

    #region Function

    public C0051Manager() { }

    protected override void startSkillAni() {
        base.startSkillAni();
    }

    /// <summary>
    /// スキル効果スナッチ
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="atkModel"></param>
    /// <param name="damage"></param>
    protected override void doSkillOptionOnHitted(UnitManager attacker, AttackModel atkModel, int damage) {
        float per = 0.1f;
        int plusHp = Mathf.RoundToInt(damage * per);

        attacker.vampMotion(plusHp);
    }

    #endregion
}
