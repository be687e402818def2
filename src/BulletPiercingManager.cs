/*
 * Moves a piercing bullet each frame and damages each enemy it touches at most once, until its hit
 * budget runs out. init loads that budget from the current skill's targetingCount and resets the
 * hit list. moveBullet calls bulletArrive on each overlap; bulletArrive records the hit, lowers
 * the budget and, at zero, moves onto the last target and plays an explosion.
 */
using UnityEngine;
using Spine;

public class BulletPiercingManager : BulletManager {
	protected int piercingCount;
	protected BetterList<UnitManager> hittedList;

	protected bool isStraightBullet;

	public override void init (UnitManager attacker, float attackerScale, UnitCommonModel attackerCommonModel, BetterList<UnitManager> hitterList, bool isDeco = false, int damageDevide = 1, bool isStack = false) {
		isStraightBullet = attacker.atkModelManager.currentSkillModel.isStraightBullet;
		base.init (attacker, attackerScale, attackerCommonModel, hitterList, isDeco, damageDevide, isStack);

		this.piercingCount = attacker.atkModelManager.currentSkillModel.targetingCount;
		if (this.hittedList == null) {
			this.hittedList = new BetterList<UnitManager> ();
		} else {
			// Cleared rather than reallocated, so a pooled bullet does not skip units it hit on
			// its previous flight.
			this.hittedList.Clear ();
		}
	}

	protected override void moveBullet () {
		// 화면 밖 총알 처리
		if(myTransform.position.x > 3f || myTransform.position.x < -3f) {
			CommonPool.returnToPool(this.gameObject);
			return;
		}

		UnitManager target;

		float initDeltaTime = Time.deltaTime;
		var deltaPosX = initDeltaTime * speedX;
		var deltaPosY = initDeltaTime * speedY;
		var deltaPosZ = initDeltaTime * speedZ;

		Vector3 bulletPos = myTransform.localPosition;
		bulletPos.x += deltaPosX;

		if (!isStraightBullet) {
			bulletPos.y += deltaPosY;
		}

		bulletPos.z += deltaPosZ;
		myTransform.localPosition = bulletPos;

		target = null;
		float enemyHeight = 120f;

		if (attacker != null) {
			// The target list is refreshed every frame from the attacker's range; without an
			// attacker, the list given to init is kept.
			hitterList = attacker.getAllEnemyInsideRange (4000f);
		}

		// The loop also ends once the budget reaches zero. Outside the overlap check, one frame
		// can hit several units: with a budget of 2 and three overlapping units, only the first
		// two are hit.
		for (int i = 0; i < hitterList.size && piercingCount > 0; i++) {
			target = hitterList[i];

			if (target != null && target.MyTransform != null && !hittedList.Contains(target)) {
				if(target.AniScale > 0f) {
					enemyHeight = target.baseStatModel.unitHeight * target.AniScale;
				}

				if (target.CurrentState != UnitManager.UNIT_STATE.DEAD && !target.commonModel.isIllusion) {
					Vector3 enemyPos = target.getLocalPosition ();
					// A skill-attacking unit with a hit-position object stops the bullet at once:
					// the budget is zeroed, so bulletArrive takes it below zero and explodes.
					if(target.GetHittedPosObj() != null && target.currentState == UnitManager.UNIT_STATE.SKILL_ATTACKING) {
						enemyPos.x += target.GetHittedPosObj().transform.localPosition.x;
						piercingCount = 0;
						bulletArrive(target);
						break;
					}

					if (isCheckOverlapEnemy) {
						bool isEnemy = attacker.IsEnemy;
						// Counts as arriving once the bullet reaches or passes the unit's x,
						// mirrored for enemy attackers; one hit ends the loop.
						bool checkMid = isEnemy ? (bulletPos.x <= enemyPos.x) : (bulletPos.x >= enemyPos.x);
						if(checkMid) {
							if(target != null) {
								bulletArrive(target);
								break;
							}
						}
					} else if (!isStraightBullet) {
						if (!attacker.IsEnemy) {
							// With the default height of 120, the y window runs from enemy y - 83
							// to y + 87.
							if(bulletPos.x >= enemyPos.x - 70f && bulletPos.x <= enemyPos.x + 140f
								&& bulletPos.y >= enemyPos.y - 83f && bulletPos.y <= enemyPos.y  + enemyHeight - 83f + 50f
							) {
								if(target != null) {
									bulletArrive(target);
								}
							}
						} else {
							if(bulletPos.x >= enemyPos.x - 140f && bulletPos.x <= enemyPos.x + 70f
								&& bulletPos.y >= enemyPos.y - 83f && bulletPos.y <= enemyPos.y  + enemyHeight - 83f + 50f
							) {
								if(target != null) {
									bulletArrive(target);
								}
							}
						}
					} else {
						if (!attacker.IsEnemy) {
							if(bulletPos.x >= enemyPos.x - 70f && bulletPos.x <= enemyPos.x + 140f) {
								if(target != null) {
									bulletArrive(target);
								}
							}
						} else {
							if(bulletPos.x >= enemyPos.x - 140f && bulletPos.x <= enemyPos.x + 70f) {
								if(target != null) {
									bulletArrive(target);
								}
							}
						}
					}
				}
			}
		}

		// Reset after one pass, so the reached-or-passed test applies to a single frame.
		isCheckOverlapEnemy = false;
	}

	protected override void bulletArrive(UnitManager hitter) {
		hittedList.Add (hitter);
		--piercingCount;

		if (!isDeco) {
			hitter.hittedByBullet (attacker, attackerAttackModel, damageDevide, 0f, 0f, 1f, false, false);
		}

		if (piercingCount <= 0) {

			Vector3 hitterPos = hitter.getAniContainer().transform.position;
			Vector3 myPos = myTransform.position;
			myPos.x = hitterPos.x;
			myPos.z = hitterPos.z - 2.777778e-05f;
			myTransform.position = myPos;

			// For example, a skill hit with isVariationBoom and variation number 2 plays
			// "Sboom_2".
			string aniName = attackerAttackModel.isSkill ? (attackerAttackModel.isVariationMaxBullet ? "PSboom" : "Sboom") : "boom";
			if(attackerAttackModel.isVariationBoom) {
				aniName += "_" + attacker.baseStatModel.variationAniNum; 
			}

			TrackEntry track = bulletAni.state.SetAnimation(0, aniName, false);
			track.End += HandleEnd;
			
			isBoom = true;
		}
	}

	protected override void rotateBullet () {
		if (!isStraightBullet) {
			base.rotateBullet();
		}
	}
}
