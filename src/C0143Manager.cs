/*
 * Handles this unit's attacks. A powered normal attack lobs a parabola bullet toward a computed
 * point, an ordinary one shoots a bullet, and the skill applies a buff or debuff. On the player
 * side the resume also moves the unit out of the skill layer. Then, at the hit time, the skill
 * effect is applied and the pause is released. The enemy side applies the effect at the hit time
 * only.
 */
using UnityEngine;

public class C0143Manager : UnitManager
{
    public C0143Manager()
    {
    }

    protected override void checkNormalAttackActionOnFrame()
    {
        if( !isNormalAttackHitted )
        {        
            if( this.normalAttackAniEntry.Time >= this._commonModel.rangeObjAppearTime )
            {
                this.isNormalAttackHitted = true;
                if( this.isPowerNormalAttackActionStarted )
                {
                    // A unit that is already DEAD spends the powered attack without firing.
                    if( currentState != UNIT_STATE.DEAD )
                    {
                        // The x target is searched with the attack range widened by 100. The
                        // landing point uses that x with a fixed y of -83.
                        float targetXPos = this.getMaximumTargetPositionX( this.atkModelManager.normalAttackModel.attackRange + 100 , 350 , 100 );
                        Vector3 pos = new Vector3( targetXPos , -83 , 0);
                                             
                        // The bullet is added under the unit's parent, not under the unit itself,
                        // and its path comes from getSkillBulletObjPath.
                        GameObject bulletObj = CommonPool.AddChild( myTransform.parent.gameObject,
                                                                    getSkillBulletObjPath( 1f) );
                        BulletParabolaPosTargetManager bm = bulletObj.GetComponent< BulletParabolaPosTargetManager >();
                                
                        bm.init( this, this.aniObj.transform.localScale.x, this.getCommonModel(), pos, false, false , 1, 350f, true );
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
            if(!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.resumeTimeAfterSkillStart)
            {
                this.isResumeSkill = true;
                this.parentBattle.changeLayerForSkill( this , false );
                this.resumeAfterSkillStart();
            }
            
            // This waits for the resume. Clearing isResumeSkill makes the skill apply only once.
            if(this.isResumeSkill && 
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
