/*
 * Times this unit's normal attack to the range object's appear time, and makes its skill apply a
 * buff or debuff instead of direct damage. A powered normal attack hits one random enemy inside
 * the normal attack range; any other attack shoots a bullet. The player skill waits for the resume
 * point, zooms out 0.3 before the hit time, then applies the skill and releases the pause. The
 * enemy skill applies it as soon as the hit time is reached.
 */
using UnityEngine;
using System;

public class C0133Manager : UnitManager
{
    public C0133Manager()
    {
    }
    protected override void checkNormalAttackActionOnFrame()
    {
        if( !isNormalAttackHitted )
        {        
            if( this.normalAttackAniEntry.Time >= this._commonModel.rangeObjAppearTime )
            {
                // The flag is set before the target search. If the powered attack finds no enemy,
                // this attack still ends without a hit.
                this.isNormalAttackHitted = true;
                if( this.isPowerNormalAttackActionStarted )
                {
                    BetterList<UnitManager> list = this.getAllEnemyInsideRange( this.atkModelManager.normalAttackModel.attackRange );

                    if( list != null && list.size > 0)
                    {
                        // The int overload of Random.Range excludes its upper bound, so the index
                        // stays in 0..size-1. For example, size 3 yields 0, 1 or 2.
                        UnitManager hittedEnemyUnit = list[ UnityEngine.Random.Range( 0, list.size ) ];
                        this.hitEnemyAction( hittedEnemyUnit );
                    }
                }
                else
                {
                    this.shotBullet( false, 1);
                }
            }
        }
    }

    protected override void checkSkillActionOnFrame()
    {
        if( !this.isEnemy)
        {   //pc
            if(!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
            {
                this.isResumeSkill = true;
                this.resumeAfterSkillStart();
            }
            
            if( !this.isPerfectCancelZoomOuted && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f )
            {
                parentBattle.showSkillDarkLayer( false );
                parentBattle.perfectCancelZoomOut();
                this.isPerfectCancelZoomOuted = true;
            }
            // This needs isResumeSkill, so the buff or debuff waits for the resume. Clearing the
            // flag makes it run once.
            if(this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.hitTimeAfterAttackStart )
            {
                this.isResumeSkill = false;
                
                this.skillAction();
                
                this.releaseSkillPause();
                this.isSkillStart = false;
            }
        }
        else
        {
            if( this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.hitTimeAfterAttackStart )
            {
                this.skillAction();
                this.isSkillStart = false;
            }
        }        
    }
    
    private void skillAction()
    {
        // The effect values come from currentSkillModel, even though the player-side timing above
        // reads skillAttackModel1.
        calculateBufOrDebuf( this, this._atkModelManager.currentSkillModel, this.currentEnemyUnit );
    }
}
