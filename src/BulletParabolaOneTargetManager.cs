/*
 * Flies a pooled projectile along a gravity arc aimed at a target unit, and applies damage when it
 * lands on a ground line taken from the attacker's own depth. init computes the launch point and
 * horizontal speed and remembers the attacker's current enemy. Update waits out the stay delay,
 * then moveBullet advances the arc until bulletArriveOnGround fires. An area attack hits every
 * unit in range of the landing x. Otherwise only the remembered enemy is hit, and only if the
 * projectile landed within 50 of it on x. The custom X and Y values are passed through to
 * hittedByBullet. The object then returns to the pool either right after spawning a hit effect or
 * when its "boom" animation ends.
 */
using UnityEngine;

public class BulletParabolaOneTargetManager : MonoBehaviour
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

    // 내가 쏠때까지 기다리는 시간
    bool isMoveStart;
    float delayStay;
    // 데코여부
    bool isDeco;
    // 폭발여부
    bool isBoom;
    // 중첩되는 스킬인지
    private bool isStack = false;
    // 공격타겟
    UnitManager enemy;
    // 보정값
    float customVectorX;
    /// <summary>
    /// Passed unchanged into hittedByBullet for every unit this projectile damages.
    /// </summary>
    float customVectorY;
    // 날아가는 타이밍을 잡기위한 시간체크
    float arrowStartDelta;

    /// <summary>
    /// Stays false through the OnEnable call Unity makes before Start, so the first "bullet"
    /// animation is set from Start.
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
            bulletAni.state.SetAnimation(0, "bullet", true);
		}
    }
#endregion
    /// <summary>
    /// 초기화
    /// </summary>
    /// <param name="attacker">총쏜 근원지 유닛</param>
    /// <param name="attackerScale">근원지 유닛 크기</param>
    /// <param name="attackerModel">근원지 유닛 모델값</param>
    /// <param name="targetUnit">타겟 유닛</param>
    /// <param name="isDeco">실제 공격 타입을 보여주기용인지</param>
    /// <param name="damageDevide">데미지 나누기수</param>
    /// <param name="customVectorX">X 보정값</param>
    /// <param name="customVectorY">Y 보정값</param>
    public void init(UnitManager attacker, float attackerScale, UnitCommonModel attackerModel, UnitManager targetUnit, bool isDeco = false, int damageDevide = 1, float customVectorX = 0, float customVectorY = 0, bool isStack = false)
    {
        isMoveStart = false;
        isBoom = false;
        this.isStack = isStack;

        arrowStartDelta = 0.0f;

        this.attacker = attacker;
        this.isDeco = isDeco;
        this.damageDevide = damageDevide;
        this.customVectorX = customVectorX;
        this.customVectorY = customVectorY;
        

        vy = 800f;
        if (attacker.UnitId.CompareTo("C0039") == 0)
        {
            vy = 600f;
        }
        
        // The enemy is captured at init time and is the only unit a non-area landing can damage.
        // targetUnit is used only for aiming.
        this.enemy = attacker.CurrentEnemy;
        attackModel = attacker.atkModelManager.currentSkillModel;
        float xPos = attacker.MyTransform.localPosition.x;

        bool isActiveSkill = attacker.atkModelManager.currentSkillModel.isSkill;
        float rangeStartX = isActiveSkill ? attackerModel.skillRangeStartX : attackerModel.rangeStartX;
        float rangeStartY = isActiveSkill ? attackerModel.skillRangeStartY : attackerModel.rangeStartY;

        if (!attacker.IsEnemy)
        {
            xPos += rangeStartX * attackerScale;
        }
        else
        {
            xPos -= rangeStartX * attackerScale;
        }
        float yPos = attacker.MyTransform.localPosition.y + (rangeStartY * attackerScale);
        float zPos = attacker.MyTransform.localPosition.z + 0.1f;

        // The ground line comes from the attacker's local z times 10, not the target's.
        defaultY = attacker.MyTransform.localPosition.z * 10f;

        delayStay = attackerModel.rangeObjStayDelay;

        if (delayStay <= 0)
        {
            isMoveStart = true;
        }

        // 데코인경우 캐릭터 위치를 보정해준다.
        if (attacker.commonModel.unitId.CompareTo("C0004") == 0 && isDeco)
        {
            if (!attacker.IsEnemy)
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
        
        // targetUnit must be non-null here, since it is dereferenced with no check.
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

        // Worked example: "C0039" with heightDelta 0 gives 0.884 × 0.75 = 0.663 s, so a targetXPos
        // of 663 gives vx 1000. Other units with heightDelta 200 get 0.884 × 1.22 = 1.07848 s.
        float constDuration = 0.884f * (vy / 800f) * (1f + (heightDelta * 0.0011f));
        vx = targetXPos / constDuration;

        Vector3 tempScale = Vector3.one;
        if (attackerModel.rangeScale != 1f)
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

    /// <summary>
    /// 이동처리
    /// </summary>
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

        // Landing needs 0.3 s of flight and the projectile at or below the ground line.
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
    /// 도착처리, 이동종료
    /// </summary>
    /// <param name="boomX"></param>
    void bulletArriveOnGround(float boomX)
    {
        // Setting isBoom first stops Update from moving the projectile again.
        isBoom = true;

        attacker.playUnitSound(attackModel, UnitManager.SOUND_TYPE.BOOMSOUND);

        if (!isDeco)
        {
            // 광역공격인지 체크
            if (attackModel.isAreaAttack)
            {
                BetterList<UnitManager> alliesArray = null;
                if (!attacker.IsEnemy)
                {
                    alliesArray = attacker.getBattle().getAllEnemyInsideRange(boomX, attackModel.areaRange);
                }
                else
                {
                    alliesArray = attacker.getBattle().getAllMineInsideRange(boomX, attackModel.areaRange);
                }
                foreach (UnitManager x in alliesArray)
                {
                    x.hittedByBullet(attacker, attackModel, damageDevide, customVectorX, customVectorY, 1, true, isStack);
                }
            }
            else
            {
                // 타겟 근처에 떨어졌을 때만 가격
                if (enemy != null)
                {
                    // For example, landing at x 530 beside an enemy at 500 gives a gap of 30,
                    // which hits. Landing at 560 gives 60, which misses.
                    if (Mathf.Abs(myTransform.localPosition.x - enemy.MyTransform.localPosition.x) < 50f)
                    {
                        enemy.hittedByBullet(attacker, attackModel, damageDevide, customVectorX, customVectorY, 1, true, isStack);
                    }
                }
            }
        }
        if (attackModel.hitEffectType != AttackModel.HITEFFECT_TYPE.NONE)
        {
            string hitEffectPath = UnitFactory.getHitEffectPrefabPath(attackModel.hitEffectType);
            if (hitEffectPath != null)
            {
                // With an effect prefab, the projectile returns to the pool at once and the method
                // returns early.
                GameObject bullet2 = CommonPool.AddChild(myTransform.parent.gameObject, hitEffectPath);
                Vector3 posB = myTransform.position;
                bullet2.transform.position = posB;

                CommonPool.returnToPool(gameObject);

                return;
            }
            else
            {
                Vector3 posB = myTransform.position;
                myTransform.position = posB;
                // This path requires a SkeletonAnimation on the object, because bulletAni is used
                // without a null test.
                Spine.TrackEntry trackEntry = bulletAni.state.SetAnimation(0, "boom", false);
                // The object stays in the scene until the "boom" track entry ends, and then
                // HandleEnd returns it to the pool.
                trackEntry.End += HandleEnd;
			}
        }
        else
        {
            Vector3 posB = myTransform.position;
            myTransform.position = posB;
            Spine.TrackEntry trackEntry = bulletAni.state.SetAnimation(0, "boom", false);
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
        // Tilts the sprite to match the current velocity direction.
        float rotDegree = Mathf.Atan2(vy, vx) * Mathf.Rad2Deg;
        myTransform.localRotation = Quaternion.AngleAxis(rotDegree, Vector3.forward);
    }
}
