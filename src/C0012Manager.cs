/*
 * Handles an aiming unit's skill. At the shot time it spawns a skill-bullet animation offset from
 * aimPos and picks random targets in the skill's area around aimPos.x. The chosen targets are
 * stored in targetList, and getHitEnemyList returns that stored list. Hits applied later therefore
 * use the units picked at shot time. The player side resumes from the skill pause first; the enemy
 * side mirrors the bullet and picks from the player's units.
 */
using UnityEngine;

public class C0012Manager : UnitAimManager {

    /// <summary>
    /// Holds the targets chosen at the last skill shot; it stays null until a skill has fired.
    /// </summary>
    private BetterList<UnitManager> targetList;

    protected override void checkSkillActionOnFrame() {
        if (isEnemy == false) {
            if (isResumeSkill == false) {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
                    isResumeSkill = true;

                    parentBattle.changeLayerForSkill(this, false);

                    resumeAfterSkillStart();
                }
            }

            if (isResumeSkill == true) {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                    if (isSkillBulletStart == false) {
                        // The pause is released first, and the bullet is spawned in the same
                        // frame.
                        releaseSkillPause();

                        GameObject skill_bullet = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(_commonModel.unitId));
                        SkeletonAnimation skAni = skill_bullet.GetComponent<SkeletonAnimation>();
                        skillBulletAniEntry = skAni.state.SetAnimation(0, "Sbullet", false);
                        // On both sides the bullet sits 35 left of and 60 above aimPos.
                        skill_bullet.transform.localPosition = new Vector3(aimPos.x - 35, aimPos.y + 60, 0);

                        BetterList<UnitManager> enemyList = parentBattle.getAllEnemyInsideRange(aimPos.x, _atkModelManager.currentSkillModel.areaRange);
                        // pickRandomUnit limits the hit set to targetingCount random units drawn
                        // from those in range.
                        targetList = pickRandomUnit(enemyList, _atkModelManager.currentSkillModel.targetingCount);

                        isSkillBulletStart = true;
                    }
                }
            }
        }
        else {
            if (canForceCancel == true) {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                    canForceCancel = false;
                }
            }

            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                if (isSkillBulletStart == false) {
                    GameObject skill_bullet = CommonPool.AddChild(parentBattle.getSkillEffectParent().gameObject, UnitFactory.getSkillBulletPrefabPath(_commonModel.unitId));
                    // A 180-degree Y rotation mirrors the bullet for the enemy side.
                    skill_bullet.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    skill_bullet.transform.localPosition = new Vector3(aimPos.x - 35, aimPos.y + 60, 0);

                    // Enemy skills draw their targets from the player's side through
                    // getAllMineInsideRange.
                    BetterList<UnitManager> enemyList = parentBattle.getAllMineInsideRange(aimPos.x, _atkModelManager.currentSkillModel.areaRange);
                    targetList = pickRandomUnit(enemyList, _atkModelManager.currentSkillModel.targetingCount);

                    SkeletonAnimation skAni = skill_bullet.GetComponent<SkeletonAnimation>();
                    skillBulletAniEntry = skAni.state.SetAnimation(0, "Sbullet", false);

                    isSkillBulletStart = true;
                }
            }
        }
    }

    protected override BetterList<UnitManager> getHitEnemyList() {
        // Returns whatever was picked at the last shot rather than running a fresh range query.
        return targetList;
    }
}
