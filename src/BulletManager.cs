/*
 * Base pooled projectile that flies from the attacker's range start point toward enemies. Its y
 * and z speeds are chosen so it reaches the first listed hitter's height and depth as it covers
 * the x distance. Awake caches components, and OnEnable picks the flight animation. init must set
 * up each shot. Update waits out the stay delay, then calls moveBullet each frame until a hit sets
 * isBoom. bulletArrive deals damage and plays a boom animation, and that animation's end returns
 * the object to the pool. Subclasses override the arrival, end, move and rotate steps.
 */
using UnityEngine;

public class BulletManager : MonoBehaviour {
		
	protected UnitManager attacker;
	protected SkeletonAnimation bulletAni;
	protected AttackModel attackerAttackModel;
	protected float speedX;
	protected float speedY;
	protected float speedZ;
	protected Transform myTransform;
	protected bool isMoveStart;
	protected float delayStay;
	protected BetterList<UnitManager> hitterList;
	protected bool isDeco;
	protected bool isBoom;
	protected bool isStack;
	protected int damageDevide = 1; //데미지 나누기	

	protected bool isCheckOverlapEnemy = true;		//리팩토링 전까지 임시
	protected Vector3 startPos = Vector3.zero;
	bool canAniRun = false;
	void Awake() {
		myTransform = this.transform;
		bulletAni = this.gameObject.GetComponent<SkeletonAnimation>();
	}

	// 처음에는 실행되지 않는 경우가 있어서 Start에서 다시 실행시킴
	void Start() {
		canAniRun = true;
		OnEnable();
	}

	// 활성화 될 때 마다 활성화시킴
	void OnEnable() {
		// canAniRun stays false until Start, so the OnEnable that runs before Start is skipped and
		// Start replays it. Later reactivations from the pool run it directly.
		if(!canAniRun)
			return;
		
		if(bulletAni == null) {
			return;
		}
		// animation없을 경우 대비 (강화효과 : 분산) AttackModel(m308)로 변경  
		if(bulletAni.skeleton.Data.FindAnimation("bullet") != null) {
			bulletAni.state.SetAnimation(0, "bullet", true);
		} else if(attacker != null) { //(강화효과 : 강화) AttackModel(m308)으로 변경  

			AttackModel _model = attacker.atkModelManager.currentSkillModel;
			string ani = null;

			// Without a plain "bullet" animation, the name is built from the model; for example, a
			// skill with variation number 2 gives "Sbullet_2", and a charge rate of at least 1.5
			// with "_M" present gives "Sbullet_2_M".
			if(_model.isVariationBullet){ //include : 강화, 분산(m308)
				ani = _model.isSkill ? "Sbullet_" : "bullet_";
				ani += attacker.baseStatModel.variationAniNum;
			} else {
				ani = _model.isSkill ? "Sbullet" : "bullet";
			}

			//체항 차지 mode
			if(_model.isVariationMaxBullet && attacker.getChargingRate() >= 1.5f) {
				if(bulletAni.skeleton.Data.FindAnimation(ani+"_M") != null) {
					ani += "_M";
				}
			}

			bulletAni.state.SetAnimation(0, ani, true);	
			Debug.logger.Log("attacker.baseStatModel.variationAniNum : " + attacker.baseStatModel.variationAniNum);
		}
	}

	public virtual void init(UnitManager attacker, float attackerScale, UnitCommonModel attackerCommonModel, BetterList<UnitManager> hitterList, bool isDeco = false, int damageDevide = 1, bool isStack = false) {
		this.isMoveStart = false;
		this.isBoom = false;
		this.isStack = isStack;
		this.isCheckOverlapEnemy = true;

		this.attacker = attacker;
		this.hitterList = hitterList;
		this.isDeco = isDeco;
		this.damageDevide = damageDevide;
		this.attackerAttackModel = attacker.atkModelManager.currentSkillModel;

		//시작 포지션셋팅
		float targetPosX = attacker.MyTransform.localPosition.x;

		float addBulletPosX = 0;
		float addBulletPosY = 0;

		// Skill offsets apply only to skills whose skillRangeStartX is nonzero; the x offset is
		// mirrored for enemies.
		if(!attackerAttackModel.isSkill || attackerCommonModel.skillRangeStartX == 0) {
			addBulletPosX = attackerCommonModel.rangeStartX;
			addBulletPosY = attackerCommonModel.rangeStartY;
		} else {
			addBulletPosX = attackerCommonModel.skillRangeStartX;
			addBulletPosY = attackerCommonModel.skillRangeStartY;
		}

		if(!attacker.IsEnemy) {
			targetPosX += addBulletPosX * attackerScale;
		} else {
			targetPosX -= addBulletPosX * attackerScale;
		}


		float targetPosY = attacker.MyTransform.localPosition.y + addBulletPosY * attackerScale - 83f;

		float targetPosZ = attacker.MyTransform.localPosition.z - 0.1f;

		float speedValue = attackerAttackModel.isSkill ? attackerCommonModel.skillRangeObjSpeed : attackerCommonModel.rangeObjSpeed;

		if(attacker.IsEnemy) {
			speedX = -1 * speedValue;
		} else {
			speedX = 1 * speedValue;
		}

		this.delayStay = attackerCommonModel.rangeObjStayDelay;
		(base.transform).localPosition = new Vector3(targetPosX, targetPosY, targetPosZ);
		if(this.delayStay <= 0) {
			this.isMoveStart = true;
		}

		float targetPosStartY = 0;
		float targetPosStartZ = 0;

		speedY = 0;
		speedZ = 0;

		// Example: a start at x 100, y 67, z -0.1 and speed 500, with a hitter at x 600, z 2,
		// gives a travel time of 1 second. That yields speedY = 2*10+30-67 = -17 and speedZ = 2.
		// With no hitters the flight stays level.
		if(hitterList.size > 0) {
			targetPosStartY = (hitterList[0].MyTransform.localPosition.z * 10.0f) + 30 - targetPosY;

			//시간
			float ttt = Mathf.Abs((targetPosX - hitterList[0].MyTransform.localPosition.x) / speedX);


			this.speedY = targetPosStartY / ttt;



			targetPosStartZ = hitterList[0].MyTransform.localPosition.z - 0.1f - targetPosZ;
			this.speedZ = targetPosStartZ / ttt;
		}

		Vector3 newBulletScale = Vector3.one;
		if(attackerCommonModel.rangeScale != 1.0f) {
			newBulletScale = new Vector3(attackerCommonModel.rangeScale, attackerCommonModel.rangeScale, attackerCommonModel.rangeScale);
		}
		myTransform.localScale = newBulletScale;

		//선제적으로 보스 하이라이트 처리
		if(attacker.IsRaidBoss || attacker.IsStageBoss || attacker.isStageChampion){
			float sizeFactor = attackerCommonModel.enemyScale < 1 ?  1.25f : attackerCommonModel.enemyScale ;
			newBulletScale = new Vector3( newBulletScale.x * sizeFactor, newBulletScale.y * sizeFactor, newBulletScale.z);
		}

		// rotateBullet, skipped for unit "C0005", assigns localRotation again from the speed
		// angle.
		if(attacker.IsEnemy) {
			myTransform.localRotation    = Quaternion.Euler(new Vector3(0,180,0));
		} else {
			myTransform.localRotation    = Quaternion.Euler(new Vector3(0,0,0));
		}

		if(attacker.commonModel.unitId.CompareTo("C0005") != 0 )
			rotateBullet();
	}
	protected virtual void moveBullet() {

		// Leaving the world x range of -3 to 3 returns the bullet to the pool without a hit.
		if((this.myTransform.position.x > 3.0f) || (this.myTransform.position.x < -3.0f)) {
			CommonPool.returnToPool(this.gameObject);
			return;
		}

		float deltaTime = Time.deltaTime;
		float moveOneTimeX = this.speedX * deltaTime;
		float moveOneTimeY = this.speedY * deltaTime;
		float moveOneTimeZ = this.speedZ * deltaTime;

		Vector3 nowPos = myTransform.localPosition;

		nowPos.x += moveOneTimeX;
		nowPos.y += moveOneTimeY;
		nowPos.z += moveOneTimeZ;

		myTransform.localPosition = nowPos;


		//이펙트는 Atkdefence에서 참조 해야함.
		UnitManager hitter = null;

		float unitHeight = 120;

		if(this.attacker != null) {
			// Targets are re-queried each frame, which replaces the list given to init.
			hitterList = this.attacker.getAllEnemyInsideRange(4000.0f);
		}

		for(int i = 0; i < hitterList.size; i++) {
			//Hitter에 근접하면 
			hitter = hitterList[i];
			if(hitter != null && hitter.MyTransform != null) {
				if(hitter.AniScale > 0) {
					unitHeight = hitter.baseStatModel.unitHeight * hitter.AniScale;
				}

				if(hitter.CurrentState != UnitManager.UNIT_STATE.DEAD && !hitter.commonModel.isIllusion) {

					Vector3 hitterPos = hitter.getLocalPosition();
					if(hitter.GetHittedPosObj() != null && hitter.currentState == UnitManager.UNIT_STATE.SKILL_ATTACKING ) {
						hitterPos.x += hitter.GetHittedPosObj().transform.localPosition.x;
					}
					
					//겹치는 몬스터 위치 비교
					if(isCheckOverlapEnemy) {
						
						bool isEnemy = attacker.IsEnemy;	
						if((!isEnemy && nowPos.x >= hitterPos.x) || ( isEnemy && nowPos.x <= hitterPos.x )) {
							
							if(hitter != null) {
								bulletArrive(hitter);
								break;
							}
						}
					}
					else if(!attacker.IsEnemy) {
						// For a player bullet and a hitter at y 0 with height 120, the box spans x
						// from -70 to +140 around the hitter and y from -83 to 37. Enemy bullets
						// mirror the x range. The first match in list order wins.
						if(nowPos.x >= hitterPos.x - 70f && nowPos.x <= hitterPos.x + 140 // 투사체 범위는 70 ~ 140 특수한 경우는 프리팹에서 숫자 보고 수정해야함
						   && nowPos.y >= hitterPos.y - 83f && nowPos.y <= hitterPos.y + unitHeight - 83f + 50f) {
							if(hitter != null) {
								bulletArrive(hitter);
								break;
							}
						}
					} else {
						if(nowPos.x >= hitterPos.x - 140f && nowPos.x <= hitterPos.x + 70f 
						   && nowPos.y >= hitterPos.y - 83f && nowPos.y <= hitterPos.y + unitHeight - 83f + 50f) {
							if(hitter != null) {
								bulletArrive(hitter);
								break;
							}
						}

					}
				}

			}
		}
		isCheckOverlapEnemy = false; //리팩토링 전까지 임시
	}		

	protected virtual void bulletArrive(UnitManager hitter) {
		
		if(!isDeco) {
			//hitter에게 공격을 때린다.
			hitter.hittedByBullet(attacker, attackerAttackModel, damageDevide, 0, 0, 1.0f, false, isStack);					
		}

		if(bulletAni == null) {
			isBoom = true;
			CommonPool.returnToPool(this.gameObject);
			return;
		}	

		// The bullet snaps to the hitter's x and to a depth just in front of it, keeping its own
		// y.
		Vector3 startPos = hitter.getAniContainer().transform.position;
		if(hitter.GetHittedPosObj() != null && hitter.currentState == UnitManager.UNIT_STATE.SKILL_ATTACKING ) {
			startPos = hitter.GetHittedPosObj().transform.position;
		}

		Vector3 currentPos = myTransform.position;
		currentPos.x = startPos.x;
		currentPos.z = startPos.z - (0.05f/1800);
		myTransform.position =  currentPos;

		string boomName = attackerAttackModel.isSkill ? "Sboom" : "boom";

		// For example, a skill that is not max-variation gives "Sboom", which becomes "Sboom_3"
		// with variation boom and number 3.
		if(attackerAttackModel.isSkill) {
			if(attackerAttackModel.isVariationMaxBullet){
				boomName = "PSboom";
			} else {
				boomName = "Sboom";
			}
		} else {
			boomName = "boom";
		}

		//(강화효과 : 강화) Attack Model 로 이동
		if(attackerAttackModel.isVariationBoom) {
			boomName = boomName + "_" + attacker.baseStatModel.variationAniNum;
		}

		Spine.TrackEntry trackEntry;
		trackEntry = bulletAni.state.SetAnimation(0, boomName, false);
		trackEntry.End += this.HandleEnd;

		isBoom = true;
	}

	protected virtual void HandleEnd(Spine.AnimationState state, int trackIndex) {
		//spine이 끝나면 CommonPool에 refund한다.
		CommonPool.returnToPool(this.gameObject);
	}

	void Update() {
		// While waiting out delayStay, the bullet neither moves nor checks for hits.
		if(!isMoveStart) {
			delayStay -= Time.deltaTime;

			if(delayStay <= 0) {
				this.isMoveStart = true;
			}
		} else if(!isBoom) {
			this.moveBullet();
		}
	}

	protected virtual void rotateBullet() {
		//라디안을 도로  각도로 
		float isTangent = Mathf.Atan2(speedY, speedX) * Mathf.Rad2Deg;
		myTransform.localRotation    = Quaternion.AngleAxis(isTangent, Vector3.forward);
	}

	public virtual void SetStartPos(Vector3 pos) {
		startPos = pos;
	}
}
