/*
 * Flies a pooled projectile along a gravity arc to a fixed local position rather than a unit, and
 * lands on that position's y. init takes an explicit isSkill flag to pick launch offsets and
 * scale, and derives the horizontal speed from the x distance and a height-adjusted flight time.
 * Update waits out the stay delay, then moveBullet advances the arc until bulletArriveOnGround
 * fires. Damage goes either to every opposing unit within areaRange plus addAttackArea, or to the
 * single unit nearest the target x within 50. isStack switches the bullet and boom animations to
 * their "P" variants.
 */
using UnityEngine;

public class BulletParabolaPosTargetManager : MonoBehaviour
{
#region 정적 변수

    float vx = 500f;
    float vy = 800f;
    float g = 1800f;
    float DURATION = 0.884f;

    private int damageDevide = 1;

    UnitManager attacker;
    SkeletonAnimation bulletAni;

    float defaultY;

    AttackModel attackModel;

    Transform myTransform;

    bool isMoveStart;
    float delayStay;
    Vector3 targetPos;
    // 데코여부
    bool isDeco;
    bool isBoom;
    /// <summary>
    /// The attacker's side is cached at init and decides which side's units the landing can damage.
    /// </summary>
    private bool isAttackerEnemy;
    float arrowStartDelta;

	/// <summary>
	/// Extra radius added to attackModel.areaRange. A positive value also turns a single-target
	/// attack into an area attack.
	/// </summary>
	float addAttackArea;
    // 스택용
		private bool isStack = false;

    /// <summary>
    /// Stays false through the OnEnable call Unity makes before Start, so the first animation set
    /// happens from Start.
    /// </summary>
    bool canAniRun = false;
    #endregion
    #region 기본세팅
	
	void Awake () {
        myTransform = transform;
        bulletAni = gameObject.GetComponent<SkeletonAnimation>();
	}
    
	// Use this for initialization
	void Start () {
        canAniRun = true;
        OnEnable();
    }

    void OnEnable()
    {
        if (!canAniRun)
        {
            return;
        }

        if (bulletAni != null)
        {
						// Uses whatever isStack value the component holds when OnEnable runs.
						string aniName = isStack ? "Pbullet" : "bullet";
						
						bulletAni.state.SetAnimation(0, aniName, true);
        }
    }
#endregion
    /// <summary>
    /// 목표 위치로 발사 초기화
    /// </summary>
    public void init(UnitManager attacker, float attackerScale, UnitCommonModel attackerModel, Vector3 targetPos, bool isDeco = false, bool isSkill = false, int damageDevide = 1, float addAttackArea = 0, bool isStack = false)
    {
			isMoveStart = false;
			isBoom = false;

			vy = 800f;

			arrowStartDelta = 0.0f;

      this.attacker = attacker;
			this.targetPos = targetPos;
			this.isDeco = isDeco;
      this.damageDevide = damageDevide;
	   isAttackerEnemy = attacker.IsEnemy;
			this.addAttackArea = addAttackArea;
			this.isStack = isStack;

        // 몬스터 위치
        attackModel = attacker.atkModelManager.currentSkillModel;
        float xPos = attacker.MyTransform.localPosition.x;

		float rangeStartX = isSkill ? attackerModel.skillRangeStartX : attackerModel.rangeStartX;
		float rangeStartY = isSkill ? attackerModel.skillRangeStartY : attackerModel.rangeStartY;

		if (!isAttackerEnemy)
		{
            xPos += ((isSkill ? attackerModel.skillRangeStartX : rangeStartX) * attackerScale);
		}
		else
		{
			xPos -= ((isSkill ? attackerModel.skillRangeStartX : rangeStartX) * attackerScale);
		}
            float yPos = attacker.MyTransform.localPosition.y + ((isSkill ? attackerModel.skillRangeStartY : rangeStartY) * attackerScale);
			float zPos = attacker.MyTransform.localPosition.z + 0.1f;

        // The landing line is the target position's own y, so the projectile comes down at that
        // height.
        defaultY = targetPos.y;

        delayStay = attackerModel.rangeObjStayDelay;

        if (delayStay <= 0)
        {
            isMoveStart = true;
        }
       

        float targetXPos = targetPos.x - xPos;

        
        transform.localPosition = new Vector3(xPos, yPos, zPos);

        float heightDelta = yPos - defaultY;

        // Worked example: heightDelta 200 gives 0.884 × 1.22 = 1.07848 s, so a targetXPos of -540
        // gives vx ≈ -500.7 for a leftward shot.
        float constDuration = 0.884f * (1f + (heightDelta * 0.0011f));
        vx = targetXPos / constDuration;

        Vector3 tempScale = Vector3.one;

        // A scale of exactly 1 leaves Vector3.one. Any other value is applied uniformly on all
        // three axes.
        if ((isSkill && attackerModel.skillRangeScale != 1f) ||
            !isSkill && attackerModel.rangeScale != 1f)
        {
            tempScale = new Vector3(
                isSkill ? attackerModel.skillRangeScale : attackerModel.rangeScale,
                isSkill ? attackerModel.skillRangeScale : attackerModel.rangeScale,
                isSkill ? attackerModel.skillRangeScale : attackerModel.rangeScale);
        }
        myTransform.localScale = tempScale;

        if (isAttackerEnemy)
        {
            myTransform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        }
        else
        {
            myTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        }
        rotateBullet();
	}

    void moveBullet()
    {
        // get current time
        float currTime = Time.deltaTime;

        arrowStartDelta += currTime;

        // x = vx * t;
        Vector3 myPosInfo = myTransform.localPosition;
        float xDelta = vx * currTime;

        // vy = vy - g * t;
        vy = vy - (g * currTime);

        // y = vy * t;
        float yDelta = vy * currTime;

        myPosInfo.x += xDelta;
        myPosInfo.y += yDelta;

        myTransform.localPosition = myPosInfo;

        // Landing needs 0.3 s of flight and the projectile at or below targetPos.y.
        if (!isBoom && arrowStartDelta > 0.3f && myPosInfo.y - defaultY <= 0)
        {
            bulletArriveOnGround(myPosInfo.x);
        }
        else
        {
            rotateBullet();
        }
    }

    void bulletArriveOnGround(float boomX)
    {
        isBoom = true;

        attacker.playUnitSound(attackModel, UnitManager.SOUND_TYPE.BOOMSOUND);

        if (!isDeco)
        {
			// The radius is areaRange plus addAttackArea, for example 150 + 50 = 200 around the
			// landing x. Null entries in the list are skipped.
			if(attackModel.isAreaAttack || addAttackArea > 0)
			{
                BetterList<UnitManager> alliesArray = null;
                if (!isAttackerEnemy)
                {
					alliesArray = attacker.getBattle().getAllEnemyInsideRange(boomX, attackModel.areaRange + addAttackArea);
				}
				else
				{
					alliesArray = attacker.getBattle().getAllMineInsideRange(boomX, attackModel.areaRange + addAttackArea);
				}
                foreach (UnitManager x in alliesArray)
				{
					if (x != null)
                    {
						x.hittedByBullet(attacker, attackModel, damageDevide, 0f, 0f, 1f, false, isStack);
					}
				}
			}
			else
			{
                // The single-target path searches around the target x, not the landing x, and hits
                // at most one unit.
                BetterList<UnitManager> alliesArray = null;
                if (!isAttackerEnemy)
                {
					alliesArray = attacker.getBattle().getAllEnemyInsideRange(targetPos.x, 50f);
				}
				else
				{
					alliesArray = attacker.getBattle().getAllMineInsideRange(targetPos.x, 50f);
				}
				
				UnitManager min = null;
				UnitManager unitOne = null;
				float minArea = 50f;
				float distance = 0f;
				for (int i = 0; i < alliesArray.size; i++)
                {
                    unitOne = alliesArray[i];
                    if (unitOne != null)
                    {
                        distance = Mathf.Abs(unitOne.MyTransform.localPosition.x - targetPos.x);
						// The comparison is strict, so a unit exactly 50 away is never chosen, and
						// on a tie the earlier unit in the list wins. For example, units at
						// distances 30 and 10 give the one at 10.
						if(distance < minArea)
						{
							minArea = distance;
							min = unitOne;
						}
					}
                }
                if (min != null)
                {
                    min.hittedByBullet(attacker, attackModel, damageDevide, 0f, 0f, 1f, false, isStack);
                }
			}
        }
        if (attackModel.hitEffectType != AttackModel.HITEFFECT_TYPE.NONE)
        {
						string hitEffectPath = UnitFactory.getHitEffectPrefabPath(attackModel.hitEffectType);
						if(hitEffectPath != null)
						{
								GameObject bullet2 = CommonPool.AddChild(myTransform.parent.gameObject, hitEffectPath);
								Vector3 posB = myTransform.position;
								bullet2.transform.position = posB;

								// With an effect prefab, the projectile returns to the pool at
								// once and the method ends early.
								CommonPool.returnToPool(gameObject);

								return;
						}
						else
						{
								// A stacking shot plays "Pboom" and others play "boom". The object
								// stays until that animation ends and HandleEnd returns it.
								string resName = isStack ? "Pboom" : "boom";
								Spine.TrackEntry trackEntry = bulletAni.state.SetAnimation(0, resName, false);
								trackEntry.End += HandleEnd;
						}
        }
        else
        {
									string resName = isStack ? "Pboom" : "boom";
            Spine.TrackEntry trackEntry = bulletAni.state.SetAnimation(0, resName, false);
            trackEntry.End += HandleEnd;
        }
    }

    /// <summary>
    /// End-of-animation callback that hands the projectile back to the pool.
    /// </summary>
    void HandleEnd(Spine.AnimationState state, int trackIndex)
    {
        CommonPool.returnToPool(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // The frame that reaches zero only sets the flag, and flight begins on the next frame.
        if (!isMoveStart)
        {
            delayStay -= Time.deltaTime;
            if (delayStay <= 0)
            {
                isMoveStart = true;
            }
            return;
        }

        if (!isBoom)
        {
            moveBullet();
        }
    }

    void rotateBullet()
    {
        // Tilts the sprite along the current velocity, for example vx 500 and vy -500 give -45°.
        float rotDegree = Mathf.Atan2(vy, vx) * Mathf.Rad2Deg;
        myTransform.localRotation = Quaternion.AngleAxis(rotDegree, Vector3.forward);
    }
}
