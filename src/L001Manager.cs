/*
 * This unit's skill deals up to seven multi-hits starting at 0.8 of the skill animation, 0.13
 * apart, then one final hit at the model's hit time. Each hit deals one seventh of the calculated
 * damage. The player side also waits for the resume point, zooms out at 0.5, and releases the
 * skill pause on the first multi-hit. Both hit methods walk getHitEnemyList up to the skill's
 * targeting count and branch on the isHitAndCritical result: positive means hit, -2 perfect guard,
 * -1 immune, anything else evade. The final hit adds skill-hit passives and a camera shake.
 */
using UnityEngine;


public class L001Manager : UnitManager
{
    /// <summary>
    /// The number of multi-hits done in the current skill. It is reset at skill start and again at
    /// the resume.
    /// </summary>
    private int hitCount;
    
    public L001Manager()    //생성자1
    {
    }

    protected override void startSkillAni()
    {
        base.startSkillAni();
        
        this.hitCount = 0;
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
                // Reset again so the multi-hits on the player side are counted from the resume.
                this.hitCount = 0;
            }
            
            if( this.isResumeSkill)
            {
                if( !this.isPerfectCancelZoomOuted && this.skillAniEntry.Time >= 0.5 )
                {
                    parentBattle.showSkillDarkLayer( false );
                    parentBattle.perfectCancelZoomOut();
                    this.isPerfectCancelZoomOuted = true;
                }
                
                // The final hit is checked first, so no multi-hit fires once the hit time is
                // reached. Clearing isResumeSkill ends this branch.
                if( this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.hitTimeAfterAttackStart )
                {
                    this.isSkillStart = false;
                    this.isResumeSkill = false;
                    forceVectorX = 0;
                    forceVectorY = 0;
                    this.enemySkillHittedMotion(false, 1, false);
                }
                else if( this.skillAniEntry.Time >= 0.8f && this.skillAniEntry.Time < 2.0f && this.hitCount < 7 && this.skillAniEntry.Time >= 0.8f + this.hitCount * 0.13f )
                {
                    //여기서부터 단발은 아님
                    forceVectorX = 1f;
                    // Player-side multi-hits use a y force of 100, while the enemy side below uses
                    // 1.
                    forceVectorY = 100f;
                    this.enemySkillHitted();
                    this.hitCount++;
                    if(this.hitCount == 1)
                    {
                        // The pause is released on the first multi-hit rather than at the resume.
                        this.releaseSkillPause();
                    }
                }
            }
        }
        else
        {
            if( this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.hitTimeAfterAttackStart )
            {
                this.isSkillStart = false;
                forceVectorX = 0;
                forceVectorY = 0;
                this.enemySkillHittedMotion(false, 1, false);
            }
            else if( this.skillAniEntry.Time >= 0.8f && this.skillAniEntry.Time < 2.0f && this.hitCount < 7 && this.skillAniEntry.Time >= 0.8f + this.hitCount * 0.13f )
            {
                //여기서부터 단발은 아님
                forceVectorX = 1f;
                // Enemy-side multi-hits use forceVectorY 1.
                forceVectorY = 1f;
                this.enemySkillHitted();
                this.hitCount++;
            }
        }        
    }

    protected override void enemySkillHittedMotion( bool isAirboneCheck = false, int damageDevide = 1, bool isSpecial = false )
    {
        // The boom sound plays even when the hit is skipped below.
        playUnitSound( this._atkModelManager.currentSkillModel , SOUND_TYPE.BOOMSOUND);
        // No damage is dealt while the unit is dead or the perfect cancel effect is showing.
        if( currentState != UNIT_STATE.DEAD && !isShowPerfectCancelEffect )
        {
            BetterList< UnitManager > list =  getHitEnemyList();

            if( list != null )
            {
                UnitManager target = null;
                // Both bounds apply. For example, with five listed enemies and targetingCount 3,
                // only the first three are hit.
                for( int i = 0 ; i < list.size && i < this._atkModelManager.currentSkillModel.targetingCount ; i++ )
                {
                    target = list[ i ];   
                    if( target != null && target.CurrentState != UNIT_STATE.DEAD)
                    {
                        int isHit = UnitFactory.isHitAndCritical( this, this._atkModelManager.currentSkillModel, target );

                        if( isHit > 0 )
                        {
                            target.passiveManager.passiveOnHitted( this );
                            target.passiveManager.passiveOnImSkillHitted();

                            bool isCritical = isHit == 2;
                            if( isCritical)
                            { // critical
                                this.passiveManager.passiveOnAttackCri();

                            }
                            // Integer division by 7 rounds down. For example, 100 becomes 14 per
                            // hit.
                            int damage = UnitFactory.calculateDamage( this , this._atkModelManager.currentSkillModel, target, isCritical , UnitFactory.ATTACK_TYPE.NONE);
                            damage = damage / 7;
                            doVamp( this, target, this._atkModelManager.currentSkillModel, damage );
                            passiveManager.passiveOnAllAttack( target );
                            if( isSpecial )
                            {
                                passiveManager.passiveOnSpecialTimingAttack( target );
                            }
                            
                            target.hittedMotion( this , this._atkModelManager.currentSkillModel, damage, isCritical, true);
                            

                            parentBattle.shakeCamera( this._atkModelManager.currentSkillModel.cameraShakeType );
                        }
                        else if( isHit == -2 )
                        {//퍼펙트 가드
                            target.perfectGuardMotion();
                        }
                        else if( isHit == -1 )
                        {// 무시
                            target.immuneMotion();
                        }
                        else
                        {// 회피

                            target.evadeMotion(true);
                        }
                    }
                }
            }
        }
    }

    private void enemySkillHitted()
    {
        if( currentState != UNIT_STATE.DEAD )
        {
            // A null list is skipped here, as in the final-hit method.
            BetterList< UnitManager > list =  getHitEnemyList();
            UnitManager target = null;
            for( int i = 0 ; list != null && i < list.size && i < this._atkModelManager.currentSkillModel.targetingCount ; i++ )
            {
                target = list[ i ];
                if( target != null && target.CurrentState != UNIT_STATE.DEAD)
                {      
                    int isHit = UnitFactory.isHitAndCritical( this, this._atkModelManager.currentSkillModel, target );

                    if( isHit > 0 )
                    {
                        bool isCritical = isHit == 2;
                        if( isCritical)
                        { // critical
                            this.passiveManager.passiveOnAttackCri();
                        }
                        int damage = UnitFactory.calculateDamage( this , this._atkModelManager.currentSkillModel, target, isCritical , UnitFactory.ATTACK_TYPE.NONE);
                        damage = damage / 7;

                        doVamp( this, target, this._atkModelManager.currentSkillModel, damage );
                        target.hittedMotion( this , this._atkModelManager.currentSkillModel, damage, isCritical, false, true, forceVectorX, forceVectorY);
                    
                        // hitCount is raised only after this method returns, so the all-attack
                        // passive fires only on the first multi-hit of each skill.
                        if( this.hitCount == 0 )
                        {
                            passiveManager.passiveOnAllAttack( target );
                        }
                    }
                    else if( isHit == -2 )
                    {//퍼펙트 가드
                        target.perfectGuardMotion();
                    }
                    else if( isHit == -1 )
                    {// 무시
                        target.immuneMotion();
                    }
                    else
                    {// 회피

                        target.evadeMotion(true);
                    }
                }
            }
        }
    }
}
