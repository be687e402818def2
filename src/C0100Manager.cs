/*
 * Drives one melee unit's normal attack on each frame. It starts the forward tween, then applies
 * the hit, either as an area hit or as a single-target hit. On a powered attack it also launches a
 * stack projectile. After the hit it starts the tween back.
 */
using UnityEngine;

public class C0100Manager : UnitManager
{
	protected override void checkNormalAttackActionOnFrame ()
	{
		if (!this.isNormalAttackHitted) {
			if (this._atkModelManager.normalAttackModel.isMeleeUnit) {
				if (this._atkModelManager.normalAttackModel.needAttackTween && !this.isNormalTweenGoStart && this.normalAttackAniEntry.Time >= this._atkModelManager.normalAttackModel.tweenFowardAniTime) {
					this.isNormalTweenGoStart = true;
					this.isCheckApproachUnit = true;
					this.tweenNormalAttackMove (true);
				}
				
				// The hit lands once per attack; isNormalAttackHitted switches the method to its
				// tween-back branch.
				if (this.normalAttackAniEntry.Time >= this._atkModelManager.normalAttackModel.hitTimeAfterAttackStart) {
					this.isNormalAttackHitted = true;
					this.isCheckApproachUnit = false;
					
					// A positive nextStackHitArea makes the attack an area hit instead of a hit on
					// currentEnemyUnit.
					if (this.nextStackHitArea > 0) {
						this.enemyNormalAreaHittedMotion ();
					} else {
						this.hitEnemyAction (this.currentEnemyUnit);
					}
					if (this.isPowerNormalAttackActionStarted) {

						GameObject bulletObj = CommonPool.AddChild (myTransform.parent.gameObject, "prefabs/battle/stackEffect/C0100StackPrefab");
						float bulletXPos = myTransform.localPosition.x;
						float aniScale = aniObj.transform.localScale.x; 
						if (!IsEnemy) {
							// The projectile starts 100 units, scaled by the animation scale, in
							// front of the unit. For example, a scale of 1 at x 0 gives x 100 on
							// this side and -100 for enemies.
							bulletXPos += 100 * aniScale;
						} else {
							bulletXPos -= 100 * aniScale;
						}

						// Example: at y 0 with a scale of 1, y is 0 + 200 - 83 = 117. The z is 0.1
						// less than the unit's z.
						float bulletYPos = myTransform.localPosition.y + 200 * aniScale - 83;
						float bulletZPos = myTransform.localPosition.z - 0.1f;
						bulletObj.transform.localPosition = new Vector3 (bulletXPos, bulletYPos, bulletZPos);

						SkeletonAnimation ani = bulletObj.GetComponentInChildren<SkeletonAnimation>();

						ani.state.SetAnimation(0, "Sbullet", false);

						// Travels 400 units in the facing direction over 1 s, in local space.
						iTween.MoveTo(bulletObj, iTween.Hash("x", (IsEnemy ? bulletXPos - 400 : bulletXPos + 400), "islocal", true,  "time", 1f));
		
						// "Sboom" is queued on track 1 with a delay of 1, to line up with the end
						// of the 1 s move.
						ani.state.AddAnimation(1, "Sboom", false, 1);
					}
				}
			}
		} else {
			if (this._atkModelManager.normalAttackModel.isMeleeUnit && this._atkModelManager.normalAttackModel.needAttackTween && !this.isNormalTweenBackStart && this.normalAttackAniEntry.Time >= this._atkModelManager.normalAttackModel.tweenBackAniTime) {
				this.isNormalTweenBackStart = true;
				this.tweenNormalAttackMove (false);
			}
		}
	}
}
