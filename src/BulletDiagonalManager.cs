/*
 * Drops a projectile from a point beside and above a target position, along a straight diagonal,
 * until it reaches the target's height. On landing it deals damage, plays a hit effect and returns
 * itself to the pool. init must run first, because Update does nothing until init sets isInit.
 * init fixes the start point, speed, slope and facing. Update then counts down the stay delay and
 * calls moveBullet each frame until bulletArriveOnGround sets isBoom.
 */
using UnityEngine;

public class BulletDiagonalManager : MonoBehaviour {

	UnitManager attacker;
	float defaultY;
	AttackModel attackModel;
	Transform myTransform;
	bool isMoveStart;
	float delayStay;
	bool isDeco;
	bool isBoom;
	bool isInit;
	bool isShakeCamera;
	private int SPEED = 1; //초당 스피드
	/// <summary>
	/// Set in init; for example, a start 500 to the side of the target and 300 above it gives 0.6.
	/// </summary>
	private float movePerY;  //총 이동거리의 X에서 1당 Y의 이동거리
	private float targetX;
	private float targetY;
	private int damageDevide;

	public void init(UnitManager attacker, float attackerScale, UnitCommonModel attackerModel, Vector3 targetPos, bool isDeco = false, bool isDirectStart = false, bool isShakeCamera  = false, int bulletSpeed = 0, bool isRePosition = true, int damageDevide = 1) {
		this.isMoveStart = false;
		this.isBoom = false;

		myTransform = this.transform;
		this.attacker = attacker;
		this.isDeco = isDeco;
		this.isShakeCamera = isShakeCamera;
		this.damageDevide = damageDevide;
		this.attackModel = attacker.atkModelManager.currentSkillModel;
		this.targetX = targetPos.x;
		this.targetY = targetPos.y;


		//시작 포지션셋팅
		float targetPosX = 0;
		float targetPosY = 0;

		// With repositioning, the start x is 500 short of the target on the attacker's side, and
		// the start y is the attacker's y plus the scaled skill start y plus 200; for example,
		// attacker y 0, skillRangeStartY 100 and scale 1 give 300. Otherwise the current position
		// is kept.
		if(isRePosition) {
			targetPosX = this.attacker.MyTransform.localPosition.x;

			if(!this.attacker.IsEnemy) {
				targetPosX = targetPos.x - 500;
			} else {
				targetPosX = targetPos.x + 500;
			}

			targetPosY = this.attacker.MyTransform.localPosition.y + attackerModel.skillRangeStartY * attackerScale + 200;
		} else {
			targetPosX = myTransform.localPosition.x;
			targetPosY = myTransform.localPosition.y;
		}

		float targetPosZ = this.attacker.MyTransform.localPosition.z - 0.1f;

		defaultY = targetPos.y;

		this.delayStay = attackerModel.skillObjStayDelay;
		if(delayStay <= 0 || isDirectStart) {
			this.isMoveStart = true;
		}

		float moveX = targetPos.x > targetPosX ? targetPos.x - targetPosX : targetPosX - targetPos.x;
		float moveY = targetPosY - targetPos.y;

		myTransform.localPosition = new Vector3(targetPosX, targetPosY, targetPosZ);


		this.SPEED = bulletSpeed > 0 ? bulletSpeed : attackerModel.skillRangeObjSpeed;

		// A zero horizontal distance would divide by zero, so the slope falls back to 1.
		if(moveX > 0) {
			this.movePerY = moveY / moveX;
		} else {
			this.movePerY = 1;
		}

		Vector3 newBulletScale = Vector3.one;
		if(attackerModel.rangeScale != 1.0f) {
			newBulletScale = new Vector3(attackerModel.rangeScale, attackerModel.rangeScale, attackerModel.rangeScale);
		}
		myTransform.localScale = newBulletScale;


		ParticleSystem[] particles = gameObject.GetComponentsInChildren<ParticleSystem>();


		float deltaTime = Time.deltaTime;
		float moveOneTimeX = SPEED * deltaTime;
		float moveOneTimeY = moveOneTimeX * movePerY;

		//라디안을 도로  각도로 
		float isTangent = Mathf.Atan2(moveOneTimeY, moveOneTimeX) * Mathf.Rad2Deg;
		
		// Particle systems, except on unit "L010", take the tilt as a start rotation in radians
		// instead of the transform taking it.
		if(attacker.IsEnemy) {//적일 경우 좌우반전
			if(particles == null || particles.Length == 0 || attacker.commonModel.unitId.Equals("L010")) {
				myTransform.localRotation    = Quaternion.Euler(new Vector3(0,180,isTangent));			
			} else {
				for(int i = 0 ; i < particles.Length ; i++) {
					particles[i].startRotation = isTangent * Mathf.Deg2Rad;			
				}
			}
		} else {
			if(particles == null || particles.Length == 0 || attacker.commonModel.unitId.Equals("L010")) {
				myTransform.localRotation    = Quaternion.Euler(new Vector3(0,0,-isTangent));		
			} else {
				for(int i = 0 ; i < particles.Length ; i++) {
					particles[i].startRotation = -isTangent * Mathf.Deg2Rad;			
				}
			}
		}
		
		this.isInit = true;
	}

	void moveBullet() {
		float deltaTime = Time.deltaTime;
		Vector3 nowPos = myTransform.localPosition;

		float moveOneTimeX = SPEED * deltaTime;
		float moveOneTimeY = moveOneTimeX * movePerY;


		// Each axis stops stepping once it passes its target, so x can halt while y keeps falling.
		if(!attacker.IsEnemy) {
			if(nowPos.x < targetX) {
				nowPos.x += moveOneTimeX;
			}
		} else {
			if(nowPos.x > targetX) {
				nowPos.x -= moveOneTimeX;
			}
		}

		if(nowPos.y > targetY) {
			nowPos.y -= moveOneTimeY;
		}
		myTransform.localPosition = nowPos;


		// Landing is judged by height alone, against the target y kept in defaultY.
		if(!isBoom && (nowPos.y - defaultY) <= 0) { 
			bulletArriveOnGround(nowPos.x);
		}
	}


	void bulletArriveOnGround(float boomX) {
		isBoom = true; 

		if(!this.attacker.UnitId.StartsWith("L010")) {
			attacker.playUnitSound(attackModel, UnitManager.SOUND_TYPE.BOOMSOUND);		
		}

		if(isShakeCamera) {
			attacker.getBattle().shakeCamera(AttackModel.CAMERA_SHAKE.LONG_DOWN);
		}

		// Decorative bullets only make sound, shake and effects. Area attacks hit every opposing
		// unit within areaRange of the landing x. Single attacks hit the attacker's current enemy
		// wherever it stands, or nothing if it is null.
		if(!isDeco) {
			//hitter에게 공격을 때린다.

			//범위공격일 경우
			if(attackModel.isAreaAttack) {
				BetterList<UnitManager> hitterList = null;

				if(!attacker.IsEnemy) {
					hitterList = attacker.getBattle().getAllEnemyInsideRange(boomX, attackModel.areaRange); 
				} else {
					hitterList = attacker.getBattle().getAllMineInsideRange(boomX, attackModel.areaRange);
				}

				foreach(UnitManager hitter in hitterList) {
					hitter.hittedByBullet(attacker, attackModel, damageDevide);
				}
			} else {
				UnitManager hitter = attacker.CurrentEnemy;
				if(hitter != null) {
					hitter.hittedByBullet(attacker, attackModel, damageDevide);
				}

			}
		}

		//히트효과
		if(attackModel.hitEffectType != AttackModel.HITEFFECT_TYPE.NONE) {
			string hitPrefabPath = UnitFactory.getHitEffectPrefabPath(attackModel.hitEffectType);

			if(hitPrefabPath != null) {
				// The effect becomes a sibling at the landing point, shifted 50 along the flight
				// direction for "L010", and the bullet returns itself to the pool. Without an
				// effect type or path, boomAndDestroyObj does the same return.
				GameObject effectObj = CommonPool.AddChild(myTransform.parent.gameObject, hitPrefabPath);
				Vector3 effectPosition = myTransform.localPosition;

				
				if(attacker.commonModel.unitId.CompareTo("L010") == 0){
					float offestPosX = !attacker.IsEnemy ? 50f : -50f;
					effectPosition = new Vector3(effectPosition.x + offestPosX, effectPosition.y, effectPosition.z);
				}
				effectObj.transform.localPosition = effectPosition;

				CommonPool.returnToPool(this.gameObject);
			} else {
				boomAndDestroyObj();	
			}
		} else {
			boomAndDestroyObj();
		}
	}

	void boomAndDestroyObj() {
		//화살이 떡실신 시키면 터졌다가..터질데 없으면.. 그냥삭제

		CommonPool.returnToPool(this.gameObject);
	}

	void Update() {
		if(this.isInit) {
			if(!this.isMoveStart) {
				delayStay -= Time.deltaTime;

				if(delayStay <= 0) {
					this.isMoveStart = true;
				}
			} else if(!isBoom) {
				this.moveBullet();
			}
		}
	}
}
