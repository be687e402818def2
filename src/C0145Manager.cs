/*
 * Times this unit's normal attack to its hit time. A powered attack hits one random enemy found
 * within range 4000 through hittedByBullet; any other attack hits the current enemy.
 * getRangeObjPath picks the bullet path from the unit's prefabs or the model path, adds "ST" for
 * powered stack bullets, and replaces the unit id with the costume id for bullet costumes.
 */
using UnityEngine;
using System;

public class C0145Manager : UnitManager
{
    public C0145Manager()
    {
    }
    protected override void checkNormalAttackActionOnFrame()
    {
        if( !isNormalAttackHitted )
        {
            if( normalAttackAniEntry.Time >= this._atkModelManager.normalAttackModel.hitTimeAfterAttackStart )
            {
                // Marking the attack as hit first means it ends even when no list is returned.
                isNormalAttackHitted = true;
                if( this.isPowerNormalAttackActionStarted )
                {
                    BetterList< UnitManager > list = getAllEnemyInsideRange( 4000f ); // 전체에서 찾기
                    if( list != null )
                    {
                        UnitManager eu = pickRandomUnit( list, 1)[ 0 ]; // 1만 뽑기
                        eu.hittedByBullet( this, this._atkModelManager.normalAttackModel, 1, 0, 0 , 1, true, true);
                    }                  
                }
                else
                {
                    this.hitEnemyAction( currentEnemyUnit );
                }
            }
        }
    }

    protected override string getRangeObjPath()
    {
        string path;
        if( this._atkModelManager.normalAttackModel.isVariationBullet)
        {
            path = UnitFactory.getBulletPrefabPath( this.baseStatModel.prefabs );
        }
        else
        {
            path = this._atkModelManager.normalAttackModel.rangeObjPath;
        }

        if( this.isPowerNormalAttackActionStarted && this._atkModelManager.normalAttackModel.isStackBullet )
        {
            // For example, a path ending in Bullet becomes BulletST when a powered attack uses a
            // stack bullet.
            path = path + "ST";
        }

        if( this.costumeModel != null && this.costumeModel.modelData.isBulletCostume )
        {
            // The costume swap runs after the suffix, so every occurrence of the unit id in the
            // final path is replaced.
            path = path.Replace( commonModel.unitId , costumeModel.costume_id );
        }
        return path;
    }
}
