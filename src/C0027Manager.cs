/*
 * Fires an aimed skill as one diagonal bullet. When the skill animation passes its shot time, a
 * pooled bullet object is placed under the unit's parent at a fixed local position. It is then
 * initialised with this unit, the container's x scale, the common model and the aim position. The
 * player side first waits for the resume time to switch layers and resume, and releases the skill
 * pause when it fires. The enemy side only drops the force-cancel option once that time has
 * passed.
 */
using UnityEngine;

public class C0027Manager : UnitAimManager {
    private BetterList<UnitManager> targetList;

    public C0027Manager (){}

    protected override void checkSkillActionOnFrame () {
        if(!isEnemy) {
            if (!isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart) {
                isResumeSkill = true;
                parentBattle.changeLayerForSkill(this, false);
                resumeAfterSkillStart();
            }
            
            // The shot check has no once-only flag of its own; the skill flags are cleared right
            // after firing.
            if (isResumeSkill && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                releaseSkillPause();
                GameObject finalObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(baseStatModel.prefabs, 1f));
                finalObj.transform.localPosition = new Vector3(-497f, 1337f, -1f);
                BulletDiagonalManager finalBullet = finalObj.GetComponent<BulletDiagonalManager>();
                finalBullet.init(this, aniContainerObj.transform.localScale.x, _commonModel, aimPos, false, true, true);
                finalBullet = null;

                isSkillStart = false;
                isResumeSkill = false;
            }
        } else {
            // Enemy casts can no longer be force-cancelled once forceCancelTimeAfterStart has
            // passed.
            if(canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                canForceCancel = false;
            }
            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart) {
                GameObject finalObj = CommonPool.AddChild(myTransform.parent.gameObject, UnitFactory.getSkillBulletPrefabPath(baseStatModel.prefabs, 1f));
                finalObj.transform.localPosition = new Vector3(-497f, 1337f, -1f);
                BulletDiagonalManager finalBullet = finalObj.GetComponent<BulletDiagonalManager>();
                finalBullet.init(this, aniContainerObj.transform.localScale.x, _commonModel, aimPos, false, true, true);
                finalBullet = null;

                isSkillStart = false;
            }
        }
	}

    protected override BetterList<UnitManager> getHitEnemyList() {
        return targetList;
    }
}
