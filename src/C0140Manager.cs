/*
 * A charging unit. Its normal attack either fires two bullets 0.33 apart or makes a single area
 * hit, and its skill fires one skill bullet at the shot time. hitCount tracks how many bullets the
 * current normal attack has fired; attackEnemy resets it for each new attack. The area hit also
 * spawns the stack effect at the current enemy's position.
 */
using UnityEngine;


public class C0140Manager : UnitChargingManager
{
    /// <summary>
    /// Bullet count for the current normal attack: 0 none, 1 first bullet fired, 2 both fired.
    /// </summary>
    private int hitCount = 0;

    public C0140Manager()    //생성자1
    {
    }

    protected override void chargingAction()
    {
        base.chargingAction();
        
        this.makeChargingEffect( 235 , 190 );
    }

    protected override void attackEnemy()
    {
        base.attackEnemy();
        // The counter is reset after the base call, so every new attack starts in the first-bullet
        // branch.
        this.hitCount = 0;
    }

    protected override void checkNormalAttackActionOnFrame()
    {
        if( !this.isNormalAttackHitted)
        {        
            if( this.normalAttackAniEntry.Time >= this._commonModel.rangeObjAppearTime )
            {
                // isNormalAttackHitted stays false between the two bullets, which keeps this check
                // running. Example with rangeObjAppearTime 0.5: at 0.5 the first bullet fires and
                // hitCount becomes 1; at 0.83 the second fires, the attack is marked hit, and
                // hitCount becomes 2.
                if( this.hitCount == 0 )
                {
                    // An area hit is chosen when a stack area is pending or the attack targets
                    // more than one unit. It ends the attack at once with no second bullet.
                    if( this.nextStackHitArea > 0 || this._atkModelManager.normalAttackModel.targetingCount > 1)
                    {
                        this.enemyNormalAreaHittedMotion();
                        this.isNormalAttackHitted = true;
                    }
                    else
                    {
                        this.shotBullet( false, 1);
                        this.hitCount++;
                    }
                }
                else if( this.normalAttackAniEntry.Time >= this._commonModel.rangeObjAppearTime + 0.33f && this.hitCount == 1 )
                {
                    this.isNormalAttackHitted = true;
                    this.shotBullet( false, 1);
                    this.hitCount++;
                }
            }
        }
    }

    protected override void enemyNormalAreaHittedMotion()
    {
        base.enemyNormalAreaHittedMotion();
        
        // 광역일때 이펙트 출력
        string path = this.atkModelManager.normalAttackModel.getAddEffectPath( AttackModel.ADD_EFFECT_TYPE.STACK );
            
        // The effect spawns only when a stack effect path is set and a current enemy exists. It is
        // placed at that enemy's local position.
        if( path != null && this.currentEnemyUnit != null )
        {     
            GameObject eObj =  CommonPool.AddChild(  this.parentBattle.getUnitContainer(), path );
            
            UnitManager target = this.currentEnemyUnit;
            eObj.transform.localPosition = target.MyTransform.localPosition;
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

            // isSkillBulletStart keeps the skill bullet to one per skill. The isResumeSkill check
            // makes the player side wait for the resume.
            if( this.isResumeSkill && 
                this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart &&
                !this.isSkillBulletStart )
            {
                this.shotSkillBullet( false, 1 );
                this.releaseSkillPause();
                this.isSkillBulletStart = true;
                this.isSkillStart = false;
            }
        }
        else
        {
            // On the enemy side, canForceCancel is cleared once the force-cancel time passes.
            if( this.canForceCancel && this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.forceCancelTimeAfterStart )
            {
                this.canForceCancel = false;
            }                
            if( this.skillAniEntry.Time >= this._atkModelManager.skillAttackModel1.shotTimeAfterSkillStart &&
                !this.isSkillBulletStart )
            {
                this.shotSkillBullet( false, 1 );
                this.isSkillBulletStart = true;
                this.isSkillStart = false;
            }
        }
    }
}
