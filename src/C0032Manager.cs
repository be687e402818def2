/*
 * Resets continueHittingCount to zero whenever the skill button's HP display is refreshed.
 */
using UnityEngine;

public class C0032Manager : UnitManager {
    public C0032Manager (){}

    public override void refreshSkillButtonHp (int previousDamage) {
        base.refreshSkillButtonHp(previousDamage);
        continueHittingCount = 0f;
    }
}
