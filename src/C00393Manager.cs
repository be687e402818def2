/*
 * One 3D bullet is fired per normal swing once it passes rangeObjAppearTime. The skill applies
 * calculateBufOrDebuf with skill model 1 on the current enemy at the hit time. The player side
 * restores the battle layer at resume time and releases the pause at the hit; the enemy side only
 * closes its force-cancel window.
 */
using UnityEngine;

public class C00393Manager : UnitManager
{
      protected override void checkNormalAttackActionOnFrame()
    {
        if (!isNormalAttackHitted && normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime)
        {
            isNormalAttackHitted = true;
            shot3DBullet(0, false, false, 1, 0, 0, true);
        }
    }
    protected override void checkSkillActionOnFrame()
    {
        if (!isEnemy)
        {
            if (!isResumeSkill)
            {
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
                {
                    isResumeSkill = true;
                    parentBattle.changeLayerForSkill(this, false);
                    resumeAfterSkillStart();
                }
            }

            if (isResumeSkill)
            {
                // A single hit: the effect is applied and isSkillStart is cleared together once
                // the hit time is reached.
                if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart)
                {
                    skillAction();
                    releaseSkillPause();
                    isSkillStart = false;
                }
            }
        }
        else
        {
            if (canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart) {
                canForceCancel = false;
            }
            if (skillAniEntry.Time >= _atkModelManager.skillAttackModel1.hitTimeAfterAttackStart)
            {
                skillAction();
                isSkillStart = false;
            }
        }
    }

    private void skillAction()
    {
        calculateBufOrDebuf(this, _atkModelManager.skillAttackModel1, currentEnemyUnit);
    }
}
