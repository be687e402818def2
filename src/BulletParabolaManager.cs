/*
 * Flies a pooled projectile along a gravity arc toward a target unit and resolves its damage when
 * it lands on the ground line, not on contact. init chooses the launch offset for a skill, a
 * powered normal attack or a plain attack, then derives the horizontal speed from the distance and
 * a height-adjusted flight time. Update waits out a stay delay, then calls moveBullet, which
 * advances the arc and calls bulletArriveOnGround once the projectile has fallen to the ground
 * line after 0.3 s. Landing applies area or single-target damage unless the shot is deco. The
 * object then either spawns a hit effect and returns to the pool immediately, or plays "boom" and
 * returns through HandleEnd when that animation ends.
 */
using UnityEngine;

public class BulletParabolaManager : MonoBehaviour
{
#region 정적 변수

    float vx = 500f;
    float vy = 800f;
    float g = 1800f;
    float DURATION = 1f;

    private int damageDevide = 1;

    UnitManager attacker;
    SkeletonAnimation bulletAni;

    float defaultY;

    AttackModel attackModel;

    Transform myTransform;

    bool isMoveStart;
    float delayStay;
    UnitManager target;
    // 데코여부
    bool isDeco;
    bool isBoom;
    
    private bool isStack = false; // 중첩되는 스킬인지
    /// <summary>
    /// When positive, this forces area damage with this radius in place of attackModel.areaRange.
    /// </summary>
    float forceAreaRange;
#endregion
#region 기본세팅
	
	void Awake () {
        myTransform = transform;
        bulletAni = gameObject.GetComponent<SkeletonAnimation>();
	}
    /// <summary>
    /// Stays false through the OnEnable call Unity makes before Start, so the first animation set
    /// happens from Start.
    /// </summary>
    bool canAniRun = false;
	// Use this for initialization
	void Start () {
        canAniRun = true;
        OnEnable();
    }

    /// <summary>
    /// Seconds of flight, used to hold off the landing test for the first 0.3 s.
    /// </summary>
    float arrowStartDelta;
    void OnEnable()
    {
        if (!canAniRun)
        {
            return;
        }

        if (bulletAni != null)
        {
            bulletAni.state.SetAnimation(0, "bullet", true);
        }
    }
#endregion
	/// <summary>
	/// Resets per-shot state. Positioning and speed are set only when targetUnit is non-null, and
	/// rotateBullet always runs.
	/// </summary>
	public void init(UnitManager attacker, float attackerScale, UnitCommonModel attackerModel, UnitManager targetUnit, bool isDeco = false, int damageDevide = 1, float forceAreaRange = 0, bool isStack = false)
    {
			isMoveStart = false;
			isBoom = false;
        this.isStack = isStack;

			vy = 800f;
			
      arrowStartDelta = 0.0f;
      
			this.attacker = attacker;
        this.target = targetUnit;
			this.isDeco = isDeco;
        this.damageDevide = damageDevide;
        this.forceAreaRange = forceAreaRange;

			if(targetUnit != null)
			{
					// 몬스터 위치
						attackModel = attacker.atkModelManager.currentSkillModel;
						float xPos = attacker.MyTransform.localPosition.x;

                    
                    bool isActiveSkill = attacker.atkModelManager.currentSkillModel.isSkill;
                    // The offset priority is skill first, then a powered normal attack, then a
                    // plain attack. A skill uses skillRangeStartX even if a powered attack has
                    // started.
                    float rangeStartX = isActiveSkill ? attackerModel.skillRangeStartX : (attacker.isPowerNormalAttackActionStarted ? attackerModel.extraAttackStartX : attackerModel.rangeStartX);
                    float rangeStartY = isActiveSkill ? attackerModel.skillRangeStartY : (attacker.isPowerNormalAttackActionStarted ? attackerModel.extraAttackStartY : attackerModel.rangeStartY);

						if(!attacker.IsEnemy)
						{
							xPos += rangeStartX * attackerScale;
						}
						else
						{
							xPos -= rangeStartX * attackerScale;
						}
						float yPos = attacker.MyTransform.localPosition.y + (rangeStartY * attackerScale);
						float zPos = attacker.MyTransform.localPosition.z + 0.1f;

            // The ground line is the target's local z times 10.
            defaultY = target.MyTransform.localPosition.z * 10f;

						delayStay = attackerModel.rangeObjStayDelay;

						if(delayStay <= 0)
						{
							isMoveStart = true;
						}
						
						// 데코인경우 캐릭터 위치를 보정해준다.
						if(attacker.commonModel.unitId.CompareTo("C0004") == 0 && isDeco)
						{
							if(!attacker.IsEnemy)
							{
								xPos -= 165f * attackerScale;
							}
							else
							{
								xPos += 165f * attackerScale;
							}
						}
						
            // 사거리 계산
            float targetXPos = 0f;

            if (targetUnit.GetHittedPosObj() != null && targetUnit.currentState == UnitManager.UNIT_STATE.SKILL_ATTACKING)
            {
                targetXPos = (targetUnit.MyTransform.localPosition.x + targetUnit.GetHittedPosObj().transform.localPosition.x) - xPos;
            }
            else
            {
                targetXPos = targetUnit.MyTransform.localPosition.x - xPos;
            }
			

            transform.localPosition = new Vector3(xPos, yPos, zPos);

            float heightDelta = yPos - defaultY;
						
            // Worked example: heightDelta 200 gives 0.884 × 1.22 = 1.07848 s, so a targetXPos of
            // 540 gives vx ≈ 500.7.
            float constDuration = 0.884f * (1f + (heightDelta * 0.0011f));
            vx = targetXPos / constDuration;

            Vector3 tempScale = Vector3.one;
						if(attackerModel.rangeScale != 1f)
						{
						tempScale = new Vector3(attackerModel.rangeScale, attackerModel.rangeScale, attackerModel.rangeScale);
						}
						myTransform.localScale = tempScale;

            if (attacker.IsEnemy)
            {
                myTransform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            }
            else
            {
                myTransform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            }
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
        
        // Landing needs 0.3 s of flight and the projectile at or below the ground line. isBoom
        // keeps bulletArriveOnGround to a single call.
        if (!isBoom && arrowStartDelta > 0.3f && myPosInfo.y - defaultY <= 0)
        {
            bulletArriveOnGround(myPosInfo.x);
        }
        else
        {
            rotateBullet();
        }
    }

    /// <summary>
    /// Marks the shot exploded, plays the boom sound, applies damage, then chooses how the object
    /// leaves the scene.
    /// </summary>
    void bulletArriveOnGround(float boomX)
    {
        isBoom = true;

        attacker.playUnitSound(attackModel, UnitManager.SOUND_TYPE.BOOMSOUND);

				if(!isDeco)
				{
            // Area damage hits every unit that getAllEnemyInsideRange or getAllMineInsideRange
            // returns around the landing x, chosen by the attacker's side. For example, a
            // forceAreaRange of 120 uses 120 even when areaRange is 200.
            if (attackModel.isAreaAttack || forceAreaRange > 0)
					{
                float areaRange = forceAreaRange > 0 ? forceAreaRange : attackModel.areaRange;
                BetterList<UnitManager> alliesArray = null;
						if(!attacker.IsEnemy)
						{
                    alliesArray = attacker.getBattle().getAllEnemyInsideRange(boomX, areaRange);
						}
						else
						{
                    alliesArray = attacker.getBattle().getAllMineInsideRange(boomX, areaRange);
						}
                foreach (UnitManager x in alliesArray)
						{
							x.hittedByBullet(attacker, attackModel, damageDevide, 0f, 0f, 1f, true, isStack);
						}
					}
					else
					{
                        // The single-target path hits the stored target wherever the projectile
                        // landed, with no distance check.
                        UnitManager battleTarget = target;
                        if (battleTarget != null)
                        {
							battleTarget.hittedByBullet(attacker, attackModel, damageDevide, 0f, 0f, 1f, true, isStack);
						}
					}
				}

        AttackModel.HITEFFECT_TYPE hitEffectType = attackModel.hitEffectType;

				// While a powered normal attack is running, a non-NONE hitExtraEffectType replaces
				// the normal hit effect.
				if (attacker.isPowerNormalAttackActionStarted && attackModel.hitExtraEffectType != AttackModel.HITEFFECT_TYPE.NONE)
				{
					hitEffectType = attackModel.hitExtraEffectType;
				}
				
				if(hitEffectType != AttackModel.HITEFFECT_TYPE.NONE)
				{

					string hitEffectPath = UnitFactory.getHitEffectPrefabPath(hitEffectType);
					if(hitEffectPath != null)
					{
						GameObject bullet2 = CommonPool.AddChild(myTransform.parent.gameObject, hitEffectPath);
						Vector3 posB = myTransform.position;
						bullet2.transform.position = posB;

                        // With an effect prefab, the projectile is returned at once and the
                        // spawned effect carries the visuals.
                        CommonPool.returnToPool(gameObject);
                    }
					else
					{
	                    if (bulletAni != null)
	                    {
	                        Spine.TrackEntry trackEntry = bulletAni.state.SetAnimation(0, "boom", false);
	                        // With no effect prefab, the object stays until the "boom" track entry
	                        // ends, and then HandleEnd returns it to the pool.
	                        trackEntry.End += HandleEnd;
	                    }
					}
					
					
				}
				else if (bulletAni != null)
				{
                    Spine.TrackEntry trackEntry = bulletAni.state.SetAnimation(0, "boom", false);
                    trackEntry.End += HandleEnd;
				}
    }

    /// <summary>
    /// Callback for the end of the boom animation, which sends the projectile back to the pool.
    /// </summary>
    void HandleEnd(Spine.AnimationState state, int trackIndex)
    {
        CommonPool.returnToPool(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // The countdown frame only sets the flag, and movement starts on the following frame.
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
        // Tilts the sprite to match the current velocity angle.
        float rotDegree = Mathf.Atan2(vy, vx) * Mathf.Rad2Deg;
        myTransform.localRotation = Quaternion.AngleAxis(rotDegree, Vector3.forward);
    }
}
