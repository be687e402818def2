/*
 * Gives a charging unit 3D bullets for both normal shots and its skill. The shotBullet override
 * routes normal shots through shot3DBullet with index 0, passing on isDeco and the damage divisor.
 * At the shot time the skill fires a skill 3D bullet, provided isSkillBulletStart is false. The
 * skill flags are cleared (and the pause released on the player side) even if the unit has died.
 */
using UnityEngine;

public class C0046Manager : UnitChargingManager 
{
    public C0046Manager()
    {

    }

    protected override void shotBullet(bool isDeco = false, int damageDevide = 1)
    {
        shot3DBullet(0, isDeco, false, damageDevide);
    }

    protected override void chargingAction()
    {
        base.chargingAction();
        // The charging effect is added after the base charging logic has run.
        makeChargingEffect(-70, 115);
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
                // While isSkillBulletStart is true nothing here runs, not even the flag resets, so
                // the check repeats on later frames.
                if(!isSkillBulletStart)
                {
                    // Death only skips the bullet; the skill still finishes below.
                    if(currentState != UNIT_STATE.DEAD)
                    {
                        shot3DBullet(0, false, true);
                    }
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

            // The enemy side has no resume step and releases no pause.
            if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
            {
                if(!isSkillBulletStart)
                {
                    if(currentState != UNIT_STATE.DEAD)
                    {
                        shot3DBullet(0, false, true);
                    }
                    
                    isSkillStart = false;
                }
            }
        }
    }

}
