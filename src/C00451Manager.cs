/*
 * Gives a charging unit a skill that plays a use effect, gathers the enemies in skill range at
 * skill start and fires its skill bullet at the shot time. On the player side the effect's
 * particles follow the skill animation timescale. Normal attacks fire the standard bullet at
 * rangeObjAppearTime. bulletArriveCallback releases the skill pause, and the player-side skill
 * path also releases it right after firing.
 */
using UnityEngine;

public class C00451Manager : UnitChargingManager 
{
    /// <summary>
    /// Rebuilt at every skill start from the enemies inside the skill's attack range.
    /// </summary>
    private BetterList<UnitManager> enemyList;
    private GameObject skillUseEffectObj;
    

    public C00451Manager()
    {

    }
    
    protected override void chargingAction()
    {
        base.chargingAction();
        makeChargingEffect(-100, 90);
    }

    protected override void startSkillAni()
    {
        base.startSkillAni();
        
        string path = UnitFactory.getSkillUseEffectPrefabPath(commonModel.unitId);
        // The use effect is parented to the animation object and kept so its particle speed can be
        // changed later.
        skillUseEffectObj = CommonPool.AddChild(aniObj, path);
        if(enemyList != null)
        {
            // The previous list is emptied and dropped before a new one is fetched.
            enemyList.Clear();
            enemyList = null;
        }
        enemyList = getAllEnemyInsideRange(_atkModelManager.skillAttackModel1.attackRange);
    }


    protected override void changeSkillAniTimescale(float timescale)
    {
        base.changeSkillAniTimescale(timescale);
        
        if(skillUseEffectObj != null && !isEnemy)
        {
            // Particle playback speed is set to the animation timescale so the effect keeps pace
            // with the skill animation; this is done only on the player side.
            ParticleSystem[] array = skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();
            foreach(ParticleSystem ps in array)
            {
                ps.playbackSpeed = timescale;
            }
        }
    }


    protected override void checkNormalAttackActionOnFrame()
    {
        // 일반 공격 시 맞는지 틀리는지 체크하는 동작
        if(!isNormalAttackHitted)
        {
            if(normalAttackAniEntry.Time >= _commonModel.rangeObjAppearTime)
            {
                isNormalAttackHitted = true;
                
                shotBullet();
            }
        }
    }


    public void bulletArriveCallback()
    {
        releaseSkillPause();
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
                // If the unit is dead when the shot time arrives, no flag is reset, so this block
                // is checked again on each later frame.
                if(currentState != UNIT_STATE.DEAD)
                {
                    shotSkillBullet();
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

            // The enemy side has no resume step or pause release; it only clears isSkillStart
            // after firing.
            if(skillAniEntry.Time >= _atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
            {
                if(currentState != UNIT_STATE.DEAD)
                {
                    shotSkillBullet();
                    
                    isSkillStart = false;
                }
            }
        }
    }

}
