/*
 * Gives a charging unit 3D bullets for both its normal attack and its skill. A normal attack fires
 * once when the animation time reaches rangeObjAppearTime, unless the unit is using its skill. The
 * skill fires a skill bullet at the shot time while isSkillBulletStart is false. On the player
 * side this follows the resume step, and the pause is released once the bullet is fired.
 */
using UnityEngine;

public class C0048Manager : UnitChargingManager 
{

    public C0048Manager()
    {

    }

    
    protected override void chargingAction()
    {
        base.chargingAction();
        makeChargingEffect(-230, 80);
    }


    protected override void checkNormalAttackActionOnFrame()
    {
        // 일반 공격 시 맞는지 틀리는지 체크하는 동작
        if(!isNormalAttackHitted && currentState != UNIT_STATE.SKILL_ATTACKING)
        {
            if(normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime)
            {
                isNormalAttackHitted = true;
                
                shot3DBullet(0, false, false);
            }
        }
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
                // There is no death check here, so the bullet fires whatever currentState is.
                // While isSkillBulletStart is true the flags stay set and the check repeats on
                // later frames.
                if(!isSkillBulletStart)
                {
                    shot3DBullet(0, false, true);
                    isSkillStart = false;
                    isResumeSkill = false;
                    releaseSkillPause();
                }
            }
        }
        else
        {
            // On the enemy side the force-cancel window closes once its time has passed.
            if(canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
            {
                canForceCancel = false;
            }

            // The enemy side has no resume step and releases no pause.
            if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
            {
                if(!isSkillBulletStart)
                {
                    shot3DBullet(0, false, true);
                    
                    isSkillStart = false;
                }
            }
        }
    }

}
