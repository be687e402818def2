/*
 * A charging unit whose skill spawns an effect near a target point, then deals its damage in five
 * ticks driven by that effect's animation clock. checkSkillActionOnFrame spawns the effect and
 * arms isDevideSkillBulletRun. checkSkillBulletOnFrame then hits every 0.3 of effect time, passing
 * MAX_HITCOUNT as the damage divisor. On the player side the effect's timescale is set against the
 * skill pause, and releaseSkillPause resets it to the battle timescale. startSkillAni clears the
 * tick state and restores the knockback vectors for each skill.
 */
using UnityEngine;
using System;

public class C0146Manager : UnitChargingManager
{
    private GameObject skillEffectObj;
    /// <summary>
    /// The spawned effect's track entry. Its Time drives the ticks, and setting it to null stops
    /// them.
    /// </summary>
    private Spine.TrackEntry skillUseAniEntry;
    /// <summary>
    /// True while the ticks are still due; it is set when the effect spawns.
    /// </summary>
    private bool isDevideSkillBulletRun = false;
    private int hitCount = 0;
    /// <summary>
    /// The tick count, also passed as the damage divisor on each tick.
    /// </summary>
    private int MAX_HITCOUNT = 5;
    public C0146Manager()
    {
    }

    protected override void chargingAction()
    {
        base.chargingAction();
        
        //MotionRange160_190_Level_2_cha_01  출력부분 좌표
        this.makeChargingEffect( -43, 408 );
    }

    protected override void startSkillAni()
    {
        base.startSkillAni();
        this.isDevideSkillBulletRun = false;
        hitCount = 0;
        // Knockback for the ticks before the last. The final tick zeroes both vectors.
        forceVectorX = 1f;
        forceVectorY = 100f;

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
            
            if( !this.isPerfectCancelZoomOuted && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart - 0.3f )
            {
                parentBattle.showSkillDarkLayer( false );
                parentBattle.perfectCancelZoomOut();
                this.isPerfectCancelZoomOuted = true;
            }
            
            if( this.isResumeSkill && 
                this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart)
            {
                this.isResumeSkill = false;
                this.skillEffectObj = CommonPool.AddChild( myTransform.parent.gameObject,
                                                           UnitFactory.getSkillUseEffectPrefabPath( this.UnitId ) );
                
                SkeletonAnimation spine = skillEffectObj.GetComponentInChildren<SkeletonAnimation>();
                if( spine != null )
                {
                    var skillBulletAniEntry = this.getAniName("Sbullet",this.atkModelManager.skillAttackModel1, spine.skeleton.Data);
                    skillUseAniEntry = spine.state.SetAnimation( 0, skillBulletAniEntry, false );
                    // On the player side the effect runs at the inverse of SKILL_PAUSE_TIMESCALE
                    // until releaseSkillPause sets it to the battle timescale.
                    skillUseAniEntry.TimeScale = 1/AbstractBattleManager.SKILL_PAUSE_TIMESCALE; 

                    // When no target position is found (the call returns 0), the effect goes 500
                    // to the right of the unit. For example, a unit at x = 200 places it at 700.
                    float targetPositionX = this.getMaximumTargetPositionX( this.atkModelManager.skillAttackModel1.attackRange - 500, 500 , 100);
                    if( targetPositionX == 0 )
                    {
                        targetPositionX = myTransform.localPosition.x + 500;
                    }
                    
                    skillEffectObj.transform.localPosition = new Vector3( targetPositionX, 83f );
                }
            
                isDevideSkillBulletRun = true;
                
                this.releaseSkillPause();
                this.isSkillStart = false;
            }
        }
        else
        {
            if( this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart )
            {
                this.skillEffectObj = CommonPool.AddChild( myTransform.parent.gameObject,
                                                           UnitFactory.getSkillUseEffectPrefabPath( this.UnitId ) );
                
                SkeletonAnimation spine = skillEffectObj.GetComponentInChildren<SkeletonAnimation>();
                if( spine != null )
                {
                    var skillBulletAniEntry = this.getAniName("Sbullet",this.atkModelManager.skillAttackModel1, spine.skeleton.Data);
                    skillUseAniEntry = spine.state.SetAnimation( 0, skillBulletAniEntry, false );

                    // The enemy side searches with the range plus 500 instead of minus 500, and
                    // falls back to 500 to the left of the unit.
                    float targetPositionX = this.getMaximumTargetPositionX( this.atkModelManager.skillAttackModel1.attackRange + 500 , 500 , 100);
                    
                    if( targetPositionX == 0 )
                    {
                        targetPositionX = myTransform.localPosition.x - 500;
                    }

                    skillEffectObj.transform.localPosition = new Vector3( targetPositionX, 83f );
                
                    // The effect is rotated about the y axis on the enemy side only.
                    skillEffectObj.transform.localRotation = new Quaternion( 0, 180f, 0, 0 );
                }
            
                isDevideSkillBulletRun = true;

                this.isSkillStart = false;
            }
        }        
    }

    protected override void checkSkillBulletOnFrame()
    {
        // A tick fires when the effect time reaches 0.3 × hitCount, that is at 0, 0.3, 0.6, 0.9
        // and 1.2. At most one tick fires per frame, even if the time jumps past several
        // thresholds.
        if( isDevideSkillBulletRun && skillUseAniEntry != null  && skillUseAniEntry.Time >= 0.3f * hitCount )
        {
            hitCount++;
            // The vectors are zeroed before the fifth hit (hitCount becomes 5), so only the last
            // tick has no knockback.
            if( MAX_HITCOUNT <= hitCount )
            {
                forceVectorX = 0f;
                forceVectorY = 0f;
            }
            enemySkillHittedMotion( false, MAX_HITCOUNT , false );
            
            // After the fifth tick both flags are cleared, so this method does nothing until the
            // next skill.
            if( MAX_HITCOUNT <= hitCount )
            {
                isDevideSkillBulletRun = false;
                skillUseAniEntry = null;
            }
        }
    }


    public override void releaseSkillPause()
    {
        base.releaseSkillPause();

        if( this.skillUseAniEntry != null )
        {
            // The effect leaves pause speed only if it has already spawned and is still ticking.
            this.skillUseAniEntry.TimeScale = this.parentBattle.getTimescale();  
        }
    }

    protected override string getRangeObjPath()
    {
        // rangeObjPath is read first. The prefab-based path replaces it only when the variation
        // flag and prefabs are both present.
        string path = this._atkModelManager.normalAttackModel.rangeObjPath;
            
        if( this._atkModelManager != null && this._atkModelManager.normalAttackModel != null 
            && this._atkModelManager.normalAttackModel.isVariationBullet && this.baseStatModel != null && this.baseStatModel.prefabs != null )
        {
            path = UnitFactory.getBulletPrefabPath( this.baseStatModel.prefabs );
        }

        if( this.isPowerNormalAttackActionStarted && this._atkModelManager.normalAttackModel.isStackBullet )
        {
            path = path + "ST";
        }

        if( this.costumeModel != null && this.costumeModel.modelData.isBulletCostume )
        {
            path = path.Replace( commonModel.unitId , costumeModel.costume_id );
        }

        return path;
    }
}
