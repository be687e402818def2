/*
 * This unit's normal attack fires one 3D bullet at the range object's appear time. Its skill
 * applies a buff or debuff from currentSkillModel at the hit time. On the player side the resume
 * also moves the unit out of the skill layer, and the pause is released right after the skill is
 * applied. The enemy side applies it at the hit time only.
 */
using UnityEngine;


public class L004Manager : UnitManager
{
    

    public L004Manager()    //생성자1
    {
    }

    protected override void checkNormalAttackActionOnFrame()
    {
        if( !isNormalAttackHitted )
        {        
            if( this.normalAttackAniEntry.Time >= this._commonModel.rangeObjAppearTime )
            {
                // The bullet fires before the flag is set. The flag then keeps it to one per
                // attack.
                this.shot3DBullet( 0, false, false, 1, 0, 0, true );
                this.isNormalAttackHitted = true;
            }
        }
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

            // isResumeSkill makes the player-side effect wait for the resume. Clearing it makes
            // the effect apply only once.
            if( this.isResumeSkill && 
            this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.hitTimeAfterAttackStart )
            {
                this.isSkillStart = false;
                this.isResumeSkill = false;

                this.skillAction();

                this.releaseSkillPause();                
            }
        }
        else
        {
            if( this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.hitTimeAfterAttackStart )
            {
                this.isSkillStart = false;

                this.skillAction();                
            }
        }        
    }

    private void skillAction()
    {
        // The buff or debuff comes from currentSkillModel and targets the current enemy.
        calculateBufOrDebuf( this, this._atkModelManager.currentSkillModel, this.currentEnemyUnit );
    }
}
