/*
 * An aiming unit. Its normal attack fires one 3D bullet at the range object's appear time. Its
 * skill places a skill bullet object at the aim x position, then applies the skill hit. The player
 * side spawns the object at the resume point and hits at the shot time. The enemy side does both
 * at the shot time, after clearing force cancel once its time passes. isSkillBulletStart limits
 * the hit to once per skill.
 */
using UnityEngine;


public class C0144Manager : UnitAimManager
{
    
    public C0144Manager()    //생성자1
    {
    }

    protected override void checkNormalAttackActionOnFrame()
    {
        if( !isNormalAttackHitted )
        {        
            if( this.normalAttackAniEntry.Time >= this._commonModel.rangeObjAppearTime )
            {
                this.isNormalAttackHitted = true;
                // The hit flag is set before the bullet is fired, so a single bullet goes out per
                // attack.
                this.shot3DBullet( 0, false, false, 1, 0, 0, true );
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

                GameObject bulletObj = CommonPool.AddChild( myTransform.parent.gameObject,
                                                        UnitFactory.getSkillBulletPrefabPath( this._commonModel.unitId, 1f ));
                float axisX = aimPos.x;
                // Only x follows the aim. y is fixed at -150 and z at -30 on both sides.
                bulletObj.transform.localPosition = new Vector3( axisX, -150f, -30f );
            }
            
            if( this.isResumeSkill && 
                this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart &&
                !this.isSkillBulletStart)
            {
                // This branch only sets isSkillBulletStart. It neither releases the skill pause
                // nor clears isSkillStart.
                this.enemySkillHittedMotion();
                this.isSkillBulletStart = true;
            }

        }
        else
        {
            if( this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart )
            {
                this.canForceCancel = false;
            }
            
            
            if( this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart &&
                !this.isSkillBulletStart)
            {
                // Unlike the player side, the enemy side spawns the object and hits in the same
                // frame.
                GameObject bulletObj = CommonPool.AddChild( myTransform.parent.gameObject,
                                                            UnitFactory.getSkillBulletPrefabPath( this._commonModel.unitId, 1f ));
                float axisX = aimPos.x;
                bulletObj.transform.localPosition = new Vector3( axisX, -150f, -30f );
                
                this.enemySkillHittedMotion();
                this.isSkillBulletStart = true;
            }
        }
    }
}
