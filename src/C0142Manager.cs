/*
 * Times this unit's normal attack to its hit time. A powered attack picks one random enemy found
 * within range 4000 and hits it through hittedByBullet; any other attack hits the current enemy.
 * getRangeObjPath builds the bullet prefab path from the unit's prefabs or the model path, adds an
 * "ST" suffix for powered stack bullets, and swaps in the costume id when the costume changes
 * bullets.
 */
using UnityEngine;
using System;

public class C0142Manager : UnitManager
{
    public C0142Manager()
    {
    }

    protected override void checkNormalAttackActionOnFrame()
    {
        if( !isNormalAttackHitted )
        {
            if( normalAttackAniEntry.Time >= this._atkModelManager.normalAttackModel.hitTimeAfterAttackStart )
            {
                // The flag is set first, so a powered attack that finds no list still counts as
                // done.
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
            // The suffix goes on the end of the path. For example, a path ending in Bullet becomes
            // BulletST.
            path = path + "ST";
        }

        if( this.costumeModel != null && this.costumeModel.modelData.isBulletCostume )
        {
            // Replace swaps every occurrence of the unit id in the path for the costume id,
            // including inside an already suffixed path.
            path = path.Replace( commonModel.unitId , costumeModel.costume_id );
        }

        return path;
    }
}
