/*
 * Flies a pooled projectile along a gravity arc from a launch point in front of the attacking unit
 * toward a target unit. It hits the first unit it passes over, or is removed when it drops below a
 * ground line. init places the object, derives the horizontal speed from the target's x distance
 * and a height-adjusted flight time, and resets per-shot state. Update waits out a stay delay,
 * then calls moveBullet each frame. moveBullet advances the position under gravity, tilts the
 * sprite along its velocity and, after 0.3 s, tests for hits through isArrowHitted. A hit parents
 * the projectile to the struck unit, plays its boom animation and returns it to the pool after
 * half a second; reaching the ground returns it at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletParabolaArrowManager : MonoBehaviour
{
#region 정적 변수

    /// <summary>
    /// vx is recomputed by init for every shot. vy is reset to 1000 by init and lowered by g each
    /// frame. g is the downward acceleration in local units per second squared.
    /// </summary>
    float vx = 500f;
    float vy = 1000f;
    float g = 2000f;
    /// <summary>
    /// Base flight time in seconds, stretched in init according to how high the launch point sits
    /// above the ground line.
    /// </summary>
    const float DURATION = 0.98f;

    private int damageDevide = 1;

    UnitManager attacker;
    SkeletonAnimation bulletAni;

    /// <summary>
    /// Ground line in local y. It is the target's local z times 10, and the projectile counts as
    /// landed once it falls below it.
    /// </summary>
    float defaultY;

    AttackModel attackModel;

    Transform myTransform;

    bool isMoveStart;
    /// <summary>
    /// Seconds left before the projectile starts moving, counted down in Update.
    /// </summary>
    float delayStay;
    UnitManager target;
    // 데코여부
    bool isDeco;
    bool isBoom;

    /// <summary>
    /// Seconds since movement began. Hit and ground tests are skipped until this passes 0.3, so
    /// they cannot fire in the first frames after launch.
    /// </summary>
    float arrowStartDelta;

    private bool isStack = false; // 중첩되는 스킬인지
#endregion
#region 기본세팅
	
	void Awake () {
        myTransform = transform;
        bulletAni = gameObject.GetComponent<SkeletonAnimation>();
	}
    /// <summary>
    /// Unity calls OnEnable before Start on first activation. Because this flag is still false
    /// then, that first call does nothing, and Start sets the flag and repeats the call. Later
    /// re-enables from the pool run OnEnable normally.
    /// </summary>
    bool canAniRun = false;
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
            // Loops "bullet" when the skeleton has it. Otherwise a variation bullet builds the
            // name from a prefix plus the attacker's variationAniNum, for example a skill with
            // number 2 plays "Sbullet_2".
            if (bulletAni.skeleton.Data.FindAnimation("bullet") != null)
            {
                bulletAni.state.SetAnimation(0, "bullet", true);
            }
            else if (attacker != null)
            {
                // bullet 애니가 없으면 변형 애니를 출력한다.
                AttackModel attackModel = attacker.atkModelManager.currentSkillModel;
                if (attackModel.isVariationBullet)
                {
                    string aniSkillName = attackModel.isSkill ? "Sbullet_" : "bullet_";
                    bulletAni.state.SetAnimation(0, aniSkillName + attacker.baseStatModel.variationAniNum, true);
                }
            }
        }
    }
#endregion
	/// <summary>
	/// Resets per-shot state and copies the arguments. Positioning, speed, scale and facing are set
	/// only when targetUnit is non-null, while rotateBullet always runs at the end.
	/// </summary>
	public void init(UnitManager attacker, float attackerScale, UnitCommonModel attackerModel, UnitManager targetUnit, bool isDeco = false, int damageDevide = 1, bool isStack = false)
    {
        isMoveStart = false;
        isBoom = false;
        this.isStack = isStack;

        vy = 1000f;
        arrowStartDelta = 0.0f;

        this.attacker = attacker;
        this.target = targetUnit;
        this.isDeco = isDeco;
        this.damageDevide = damageDevide;

        if (targetUnit != null)
        {
            // 몬스터 위치
            attackModel = attacker.atkModelManager.currentSkillModel;
            float xPos = attacker.MyTransform.localPosition.x;
            // The launch offset is applied toward the attacker's facing side: added for a
            // non-enemy and subtracted for an enemy.
            if (!attacker.IsEnemy)
            {
                xPos += attackerModel.rangeStartX * attackerScale;
            }
            else
            {
                xPos -= attackerModel.rangeStartX * attackerScale;
            }
            float yPos = attacker.MyTransform.localPosition.y + (attackerModel.rangeStartY * attackerScale);
            float zPos = attacker.MyTransform.localPosition.z + 0.1f;

            defaultY = target.MyTransform.localPosition.z * 10f;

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

            // When the target is mid skill attack and has a hit-position object, aim at that
            // object's local x added to the target's x. Otherwise aim at the target's own x.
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
      
            // Worked example: yPos 300 and defaultY 100 give heightDelta 200, so constDuration is
            // 0.98 × 1.16 = 1.1368. A targetXPos of 600 then gives vx ≈ 527.8.
            float constDuration = DURATION * (1f + (heightDelta * 0.0008f));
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
        // Sets localRotation from the velocity angle. A target to the left makes vx negative, so
        // Atan2 gives an angle pointing left.
        rotateBullet();
	}

    /// <summary>
    /// Each frame, velocity is lowered before the position moves. At 60 fps (dt ≈ 0.0167), vy drops
    /// by about 33.3 per frame.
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

        // Collision and ground tests run only after 0.3 s of flight and before the projectile has
        // exploded. Otherwise it only re-tilts.
        if (!isBoom && arrowStartDelta > 0.3f)
        {
            if (!isArrowHitted(myPosInfo))
            {
                // A miss that has fallen below the ground line ends the shot.
                if (myPosInfo.y < defaultY)
                {
                    bulletArriveOnGround(myPosInfo.x);
                }
                else
                {
                    rotateBullet();
                }
            }
        }
        else
        {
            rotateBullet();
        }
    }

    /// <summary>
    /// A unit counts as hit when it is within 40 on x and the projectile is below the unit's y plus
    /// half its scaled height. The first match in list order wins.
    /// </summary>
    bool isArrowHitted(Vector3 now)
    {
        // 적들 데이타 타격테스트 해야함.
        BetterList<UnitManager> alliesArray = attacker.getAllEnemyInsideRange(4000f);
        UnitManager unit = null;

        float xPos = myTransform.localPosition.x;
        float yPos = myTransform.localPosition.y;

        for (int i = 0; i < alliesArray.size; i++)
        {
            unit = alliesArray[i];
            // For example, a unitHeight of 200 and an AniScale of 1 give a hit zone reaching up to
            // the unit's y plus 100.
            if (Mathf.Abs(xPos - unit.MyTransform.localPosition.x) < 40)
            {
                if (yPos < unit.MyTransform.localPosition.y + (unit.baseStatModel.unitHeight * unit.AniScale * 0.5f))
                {
                    bulletArriveToTarget(unit);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Sets isBoom first so Update stops moving the projectile. A deco shot skips damage but still
    /// plays the sound, effect and animation.
    /// </summary>
    void bulletArriveToTarget(UnitManager hittedUnit)
    {
        isBoom = true;

        attacker.playUnitSound(attackModel, UnitManager.SOUND_TYPE.HITSOUND);

        if (!isDeco)
        {
            hittedUnit.hittedByBullet(attacker, attackModel, damageDevide, 0f, 0f, 1f, false, isStack);
        }

        // Parenting to the hit unit's animation container makes the stuck projectile follow that
        // unit.
        transform.parent = hittedUnit.getAniContainer().transform;

        Vector3 pos = myTransform.localPosition;
        pos.x = hittedUnit.MyTransform.localPosition.x;
        pos.z = hittedUnit.MyTransform.localPosition.z - 0.1f;

        if (attackModel.hitEffectType != AttackModel.HITEFFECT_TYPE.NONE)
        {
            string hitEffectPath = UnitFactory.getHitEffectPrefabPath(attackModel.hitEffectType);
            if (hitEffectPath != null)
            {
                // The hit effect is placed under the new parent, at the projectile's world
                // position.
                GameObject bullet2 = CommonPool.AddChild(myTransform.parent.gameObject, hitEffectPath);
                Vector3 posB = myTransform.position;
                bullet2.transform.position = posB;

                StartCoroutine(delayReturnToPool());
            }
        }
        if (bulletAni != null)
        {
            // The boom animation does not loop: "Sboom" when the current attack is a skill, "boom"
            // otherwise.
            bulletAni.state.SetAnimation(0, attacker.atkModelManager.currentSkillModel.isSkill ? "Sboom" : "boom", false);
        }
        StartCoroutine(delayReturnToPool());
    }
    void bulletArriveOnGround(float boomX)
    {
        isBoom = true;

        CommonPool.returnToPool(gameObject);
    }

    /// <summary>
    /// Gives the boom animation half a second before the object goes back to the pool.
    /// </summary>
    IEnumerator delayReturnToPool()
    {
        yield return new WaitForSeconds(.5f);
        CommonPool.returnToPool(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        // During the countdown nothing moves. The frame that reaches zero only sets the flag, so
        // movement begins on the next frame.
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
        // The tilt follows the velocity direction, for example vx 500 and vy 500 give 45°.
        float rotDegree = Mathf.Atan2(vy, vx) * Mathf.Rad2Deg;
        myTransform.localRotation = Quaternion.AngleAxis(rotDegree, Vector3.forward);
    }
}
