/*
 * Attaches an extra effect object to the animation container when the skill starts. On the player
 * side it keeps that effect's particle and Animator speeds in step with the skill timescale.
 * preLoadEffect preloads the same prefab path that startSkillAni later loads.
 */
using UnityEngine;


public class L003Manager : UnitManager
{
    private GameObject skillUseEffectObj;
    
    public L003Manager()    //생성자1
    {
    }

    protected override void startSkillAni()
    {
        base.startSkillAni();
        // A new effect object is added under aniContainerObj on every skill start.
        this.skillUseEffectObj = NGUITools.AddChild( aniContainerObj, ResourceFactory.Load( UnitFactory.getSkillUseEffectPrefabPath(this.baseStatModel.prefabs)) as GameObject );
        if( !this.isEnemy)
        {
            // The x offset is 200 for the player and -450 for the enemy, both at z -1.
            skillUseEffectObj.transform.localPosition = new Vector3( 200, 0, -1 );
        }
        else
        {
            skillUseEffectObj.transform.localPosition = new Vector3( - 450, 0, -1 );
        }
    }

    protected override void preLoadEffect()
    {
        base.preLoadEffect();
        ResourceFactory.battlePreload( UnitFactory.getSkillUseEffectPrefabPath( this.baseStatModel.prefabs ) );
    }
    
    protected override void changeSkillAniTimescale( float timescale )
    {
        base.changeSkillAniTimescale( timescale );
        // Enemy-side effects are left at their own speed.
        if( skillUseEffectObj != null && !this.isEnemy )
        {
            ParticleSystem[] pcs = skillUseEffectObj.GetComponentsInChildren<ParticleSystem>();
            for( int i = 0 ; i < pcs.Length ; i++ )
            {
                // Every ParticleSystem and Animator under the effect receives the same timescale.
                pcs[ i ].playbackSpeed = timescale;
            }
            
            Animator[] ans = skillUseEffectObj.GetComponentsInChildren<Animator>();
            for( int i = 0 ; i < ans.Length ; i++ )
            {
                ans[ i ].speed = timescale;
            }
        }                
    }
}
