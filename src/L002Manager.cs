/*
 * This unit's skill plays "skill" once and then loops "skill1", and the skill's end is timed on
 * the looping entry. startSkillAni sets both entries at the buff slow rate and does not call
 * base.startSkillAni. At the hit time the skill ends through skillActionEndHandler. The player
 * side also waits for the resume and then releases the pause; the enemy side clears every track
 * instead.
 */
using UnityEngine;


public class L002Manager : UnitManager
{
    public L002Manager()    //생성자1
    {
        
    }

    protected override void startSkillAni()
    {        
        skillAniEntry = this.setMainAnimation(0, "skill", false, this.bufModel.slowRate);
        skillAniLoopEntry = this.mainAni.state.AddAnimation(0, "skill1", true, 0);
    }

    protected override void checkSkillActionOnFrame()
    {
        if( !this.isEnemy)
        {   //pc
            if(!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.resumeTimeAfterSkillStart)
            {
                this.isResumeSkill = true;
                this.parentBattle.changeLayerForSkill( this , false );
                this.resumeAfterSkillStart();
            }
            
            if( this.isResumeSkill && 
            this.skillAniLoopEntry.Time >= this._atkModelManager.currentSkillModel.hitTimeAfterAttackStart )
            {
                this.isSkillStart = false;
                this.isResumeSkill = false;
            
                this.skillActionEndHandler( null , 0 );
                
                this.releaseSkillPause();
            }
        }
        else
        {
            // canForceCancel is cleared once the force-cancel time of the first entry passes.
            if( this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.forceCancelTimeAfterStart )
            {
                this.canForceCancel = false;
            }
            if( this.skillAniLoopEntry.Time >= this._atkModelManager.currentSkillModel.hitTimeAfterAttackStart )
            {
                // 빔 끝나면 cancel
                this.isSkillStart = false;
                this.skillActionEndHandler( null , 0 );
                // This stops every animation track on mainAni, including the looping one.
                this.mainAni.state.ClearTracks();
            }
        }        
        
    }
}
