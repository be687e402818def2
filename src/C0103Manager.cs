/*
 * Fires one 3D bullet per normal attack, once the animation reaches the ranged object appear time.
 */
using UnityEngine;

public class C0103Manager : UnitManager
{
	protected override void checkNormalAttackActionOnFrame ()
	{
		if (!this.isNormalAttackHitted) { 
			if (this.normalAttackAniEntry.Time >= this._commonModel.rangeObjAppearTime) {
				this.isNormalAttackHitted = true;
				// bullet만들기
				shot3DBullet ();
			}
		}
	}
}
