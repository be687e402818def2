/*
 * Gives a charging unit a normal attack and a skill that both fire 3D bullets at points in the
 * animation time. The normal attack fires once when the time reaches rangeObjAppearTime. The skill
 * fires a skill bullet with its shot sound and voice at the shot time. On the player side this
 * follows the resume step, and the skill fires only while isSkillBulletStart is false.
 */
using UnityEngine;

public class C0044Manager : UnitChargingManager 
{

    public C0044Manager()
    {

    }

    
    protected override void chargingAction()
    {
        base.chargingAction();
        // The charging effect is added after the base charging logic has run.
        makeChargingEffect(-125, 80);
    }


    protected override void checkNormalAttackActionOnFrame()
    {
        // 일반 공격 시 맞는지 틀리는지 체크하는 동작
        if(!isNormalAttackHitted)
        {
            if(normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime)
            {
                isNormalAttackHitted = true;
                
                shot3DBullet(0);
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
                // While isSkillBulletStart is true nothing here runs, not even the flag resets, so
                // the check repeats on later frames.
                if(!isSkillBulletStart)
                {
                    // A dead unit fires nothing, but the flags are still cleared and the pause
                    // released, so the skill sequence still ends.
                    if(currentState != UNIT_STATE.DEAD)
                    {
                        shot3DBullet(0, false, true);
                        playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTSOUND);
                        playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTVOICE);
                    }
                    releaseSkillPause();
                    isSkillStart = false;
                    isResumeSkill = false;
                }
            }
        }
        else
        {
            if(canForceCancel && skillAniEntry.Time >= _atkModelManager.skillAttackModel1.forceCancelTimeAfterStart)
            {
                canForceCancel = false;
            }

            // The enemy side has no resume step and releases no pause; it fires once the shot time
            // is reached.
            if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
            {
                if(!isSkillBulletStart)
                {
                    if(currentState != UNIT_STATE.DEAD)
                    {
                        shot3DBullet(0, false, true);
                        playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTSOUND);
                        playUnitSound(_atkModelManager.currentSkillModel, SOUND_TYPE.SHOTVOICE);
                    }
                    
                    isSkillStart = false;
                }
            }
        }
    }

}
