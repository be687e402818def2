/*
 * Runs this unit's attack timing each frame. Each check compares the elapsed time of the current
 * Spine animation entry with thresholds from the attack models, and flags make each effect fire
 * once. Normal attacks act only for melee units. A powered attack runs an area hit, and any other
 * attack hits the current enemy directly. On the player side the skill waits for a resume point,
 * zooms out early, then spawns the skill effect to the right of the unit and applies damage. On
 * the enemy side it spawns the effect to the left at the hit time.
 */
using UnityEngine;

public class C0132Manager : UnitManager
{
    public C0132Manager()
    {
    }

    protected override void checkNormalAttackActionOnFrame()
    {
        // Non-melee units fall through and do nothing here. isNormalAttackHitted keeps the hit to
        // one per attack once the time threshold is reached.
        if( !isNormalAttackHitted && this._atkModelManager.normalAttackModel.isMeleeUnit )
        {
        
            if( this.normalAttackAniEntry.Time >= this._atkModelManager.normalAttackModel.hitTimeAfterAttackStart )
            {
                this.isNormalAttackHitted = true;
                this.isCheckApproachUnit = false;  
                if( this.isPowerNormalAttackActionStarted )
                {
                    if( passiveManager.currentStackData != null )
                    {
                        // nextStackHitArea is stored before the area hit runs. When there is no
                        // stack data, the previous value is kept.
                        this.nextStackHitArea = passiveManager.currentStackData.value2;   
                    }
                    this.enemyNormalAreaHittedMotion();          
                }
                else
                {
                    this.hitEnemyAction( this.currentEnemyUnit );
                }
            }
        
        
        }
    }

    protected override void checkSkillActionOnFrame()
    {
        if( !this.isEnemy)
        {   //pc
            // The resume fires once, when the skill time first reaches resumeTimeAfterSkillStart.
            // The isResumeSkill flag it sets is what lets the hit step below run at all.
            if(!this.isResumeSkill && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.resumeTimeAfterSkillStart)
            {
                this.isResumeSkill = true;
                this.resumeAfterSkillStart();
            }
            
            // perfectCancelZoomOut 은 위치와 크기로 판단하여 hit 시점보다 0.3 이른 시간대에 작동
            if( !this.isPerfectCancelZoomOuted && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.hitTimeAfterAttackStart - 0.3f )
            {
                parentBattle.showSkillDarkLayer( false );
                parentBattle.perfectCancelZoomOut();
                this.isPerfectCancelZoomOuted = true;
            }

            // The hit step needs isResumeSkill, so it waits for the resume even if the hit time is
            // already past. Clearing the flag makes this block run only once per skill.
            if(this.isResumeSkill && 
            this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.hitTimeAfterAttackStart )
            {
                this.isResumeSkill = false;
                GameObject bulletObj = CommonPool.AddChild( this.parentBattle.getUnitContainer(),
                                                            UnitFactory.getSkillUseEffectPrefabPath( this.UnitId ) );          
                Vector3 pos = myTransform.localPosition;
                // The effect is placed half the attack range to the right, 83 units up. For
                // example, a unit at x = 100 with attackRange 400 gets the effect at x = 300.
                bulletObj.transform.localPosition = new Vector3( pos.x + this.atkModelManager.skillAttackModel1.attackRange/2,
                                                                 pos.y + 83f,
                                                                 0 );
                SkeletonAnimation spine = bulletObj.GetComponentInChildren<SkeletonAnimation>();
                // Sbullet plays once on track 0. The boom animation, named with the variation
                // number appended, is queued to follow it on the same track.
                spine.state.SetAnimation( 0 , this.getAniName( "Sbullet", this.atkModelManager.skillAttackModel1, spine.Skeleton.Data ), false );
                spine.state.AddAnimation( 0 , this.getAniName( "Sboom_" + this.baseStatModel.variationAniNum , null, null), false , 0);
                
                // Damage is applied right after the effect spawns, with no airborne check and a
                // divisor of 1. After that the skill pause is released.
                this.enemySkillHittedMotion( false, 1, false );
                this.releaseSkillPause();
                this.isSkillStart = false;
            }
        }
        else
        {
            // The enemy side has no resume or zoom step. It takes its hit time from
            // currentSkillModel, but its range and bullet animation come from skillAttackModel1.
            // The only state this branch changes is isSkillStart.
            if( this.skillAniEntry.Time >= this._atkModelManager.currentSkillModel.hitTimeAfterAttackStart )
            {
                this.isSkillStart = false;
                GameObject bulletObj = CommonPool.AddChild( this.parentBattle.getUnitContainer(),
                                                            UnitFactory.getSkillUseEffectPrefabPath( this.UnitId ) );          
                Vector3 pos = myTransform.localPosition;
                // This mirrors the player placement: half the range to the left. For example, x =
                // 100 with attackRange 400 puts the effect at x = -100.
                bulletObj.transform.localPosition = new Vector3( pos.x - this.atkModelManager.skillAttackModel1.attackRange/2,
                                                                 pos.y + 83f,
                                                                 0 );
                SkeletonAnimation spine = bulletObj.GetComponentInChildren<SkeletonAnimation>();
                spine.state.SetAnimation( 0 , this.getAniName( "Sbullet", this.atkModelManager.skillAttackModel1, spine.Skeleton.Data ), false );
                spine.state.AddAnimation( 0 , this.getAniName( "Sboom_" + this.baseStatModel.variationAniNum , null, null), false , 0);
                
                this.enemySkillHittedMotion( false, 1, false );
            }
        }        
    }
}
