/*
 * Moves a pooled projectile from the attacker toward opposing units and resolves its hits. init
 * sets the start point and per-axis speeds so the bullet reaches the first listed target's x at a
 * height and depth derived from that target's z. Update waits out the stay delay and then calls
 * moveBullet each frame, which advances the bullet and tests the refreshed enemy list. On contact
 * bulletArrive applies single or area damage, spawns a hit effect and uses up piercing; once
 * piercing is exhausted, movement stops and the destroy coroutine returns the object to the pool
 * after destoryDelay.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

/// <summary>
/// 원거리 관련 불릿 처리를 해주는 매니저
/// </summary>
public class Bullet3DManager : MonoBehaviour
{
    #region Variable
    protected UnitManager attacker;
    protected AttackModel attackerAttackModel;

    protected float speedX;
    protected float speedY;
    protected float speedZ;
    protected float bulletHeight;

    protected float attackerScale;

    protected Transform myTransform;
    protected Transform attackerTransform;

    protected bool isMoveStart;
    protected float delayStay;

    protected BetterList<UnitManager> hitterList;

    protected bool isDeco;
    protected bool isBoom;
    protected float destoryDelay;

    protected string unitid;
    protected float bulletAreaRange;

    /// <summary>
    /// Passed to every hittedByBullet call unchanged; the value 1 is the default from init.
    /// </summary>
    protected int damageDevide = 1;

    /// <summary>
    /// Seeded from the skill's targetingCount; for example 3 lets the bullet pass through three
    /// distinct units before it is destroyed.
    /// </summary>
    int piercingCount;

    float customVectorX;
    float customVectorY;

    /// <summary>
    /// Units already hit by this bullet, so piercing shots never damage the same unit twice; it is
    /// rebuilt on every init and nulled by destroy.
    /// </summary>
    BetterList<UnitManager> hittedList;

    /// <summary>
    /// True only for the first moveBullet frame, when the looser pass-the-target test is used.
    /// </summary>
    bool isCheckOverlapEnemy = true;

    // 다단 히트 여부
    protected bool isStack = false;
    #endregion

    #region Private Method
    void Awake()
	{
		myTransform = this.transform;
	}
    #endregion

    #region Public Method
    /// <summary>
    /// 3D Bullet 매니저 초기화
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="attackerScale"></param>
    /// <param name="attackerCommonModel"></param>
    public void init(UnitManager attacker, float attackerScale, UnitCommonModel attackerCommonModel, BetterList<UnitManager> hitterList, float destoryDelay, bool isDeco = false, int damageDevide = 1, float customVectorX = 0, float customVectorY = 0, float addStartX = 0, float addStartY = 0, bool isStack = false)
    {
        // 플래그 설정
        isMoveStart = false;
        // Every flag and list is reset here because pooled objects reuse this component between
        // shots.
        isBoom = false;
        this.isStack = isStack; // 추가 타격 (Bullet3DMagicianShotManager 에서 사용됨)
        isCheckOverlapEnemy = true;

        unitid = attacker.UnitId;
        this.hittedList = new BetterList<UnitManager>();

        this.attacker = attacker;
        this.hitterList = hitterList;
        this.isDeco = isDeco;
        this.attackerScale = attackerScale;
        this.destoryDelay = destoryDelay;
        this.damageDevide = damageDevide;
        this.customVectorX = customVectorX;
        this.customVectorY = customVectorY;
        this.attackerAttackModel = attacker.atkModelManager.currentSkillModel;
        this.bulletAreaRange = attackerAttackModel.areaRange;
        this.bulletHeight = attackerCommonModel.bulletHeight;

        this.piercingCount = attacker.atkModelManager.currentSkillModel.targetingCount;


        // 불릿 x, y, z 값 세팅 ( N등분을 하여 값을 세팅 한다.)
        float startX = attacker.MyTransform.localPosition.x + addStartX;

        // rangeStartX is mirrored for enemies, so the muzzle offset lies in front of the attacker
        // whichever way it faces.
        if (!attacker.IsEnemy)
            startX += (attackerCommonModel.rangeStartX * attackerScale);
        else
            startX -= (attackerCommonModel.rangeStartX * attackerScale);

        // The fixed 83 matches the vertical offset used in the hit box tests in moveBullet.
        float startY = attacker.MyTransform.localPosition.y + addStartY + (attackerCommonModel.rangeStartY * attackerScale) - 83;
        float startZ = attacker.MyTransform.localPosition.z - 0.1f;

        // speedX carries the facing: positive for the player's side, negative for enemies.
        float speed = (attackerAttackModel.isSkill) ? attackerCommonModel.skillRangeObjSpeed : attackerCommonModel.rangeObjSpeed;
        if (attacker.IsEnemy)
            speedX = -speed;
        else
            speedX = speed;
        delayStay = attackerCommonModel.rangeObjStayDelay;
        this.gameObject.transform.localPosition = new Vector3(startX, startY, startZ);
        attackerTransform = attacker.MyTransform;

        // 대기 시간이 없으면 대기하지 않는다.
        if (delayStay <= 0)
        {
            isMoveStart = true;
        }

        float endY = 0f;
        float endZ = 0f;
        speedY = 0;
        speedZ = 0;

        // With no target, speedY and speedZ stay 0 and the bullet flies straight along x.
        if (hitterList.size > 0)
        {
            // Target height is taken as z*10+30; for example startY 50 and a target at z 5 give
            // endY = 80 - 50 = 30.
            endY = (hitterList[0].MyTransform.localPosition.z * 10 + 30) - startY;

            // Seconds needed to cover the x gap; startX 0, target x 600 and speedX 1200 give 0.5
            // s, so the example endY of 30 yields speedY 60 per second.
            float interval = Mathf.Abs((startX - hitterList[0].MyTransform.localPosition.x) / speedX);

            speedY = endY / interval;

            endZ = hitterList[0].MyTransform.localPosition.z - 0.1f;
            speedZ = (endZ - startZ) / interval;
        }

        Vector3 bulletScale = Vector3.one;
        if (attackerCommonModel.rangeScale != 1f)
            bulletScale = new Vector3(attackerCommonModel.rangeScale, attackerCommonModel.rangeScale, attackerCommonModel.rangeScale);

        // Boss-type attackers scale x and y as in the laser: scales below 1 become 1.25, larger
        // ones are kept.
        if (attacker.IsRaidBoss || attacker.IsStageBoss || attacker.isStageChampion)
        {
            float adjustScale = attackerCommonModel.enemyScale < 1f ? 1.25f : attackerCommonModel.enemyScale;
            bulletScale = new Vector3(bulletScale.x * adjustScale, bulletScale.y * adjustScale, bulletScale.z);
        }

        myTransform.localScale = bulletScale;

        if (attacker.IsEnemy)
            myTransform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        else
            myTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        // rotateBullet sets localRotation from the velocity, replacing the rotation set just
        // above.
        rotateBullet();
    }

    /// <summary>
    /// Advances the bullet by speed times deltaTime on each axis, then checks for at most one hit
    /// per frame.
    /// </summary>
    void moveBullet()
    {
        // 총알이 화면 밖으로 나간다면 풀로 반환 후 중지
        if (myTransform.position.x > 3.0f || myTransform.position.x < -3.0f)
        {
            // Leaving the world x range of -3 to 3 ends the bullet without any hit effect.
            CommonPool.returnToPool(gameObject);
            return;
        }

        // 현재 위치 설정
        float delta = Time.deltaTime;
        float currentDistanceX = delta * speedX;
        float currentDistanceY = delta * speedY;
        float currentDistanceZ = delta * this.speedZ;

        Vector3 currentPos = myTransform.localPosition;
        currentPos.x += currentDistanceX;
        currentPos.y += currentDistanceY;
        currentPos.z += currentDistanceZ;
        myTransform.localPosition = currentPos;

        UnitManager hitter = null;
        float hitterHeight=120f;

        if (attacker != null)
        {
            // The targets are reread every frame from the attacker, so units that arrive or move
            // after init are still tested.
            hitterList = attacker.getAllEnemyInsideRange(4000);
        }

        // 타격할 타겟 몬스터가 남아 있는 경우
        for (int i = 0; i < hitterList.size; i++)
        {
            hitter = hitterList[i];
            // hitterHeight falls back to 120 until a unit with a positive AniScale supplies its
            // own height.
            if(hitter.AniScale > 0f)
            {
                hitterHeight= hitter.baseStatModel.unitHeight * hitter.AniScale;
            }
            if (hitter.CurrentState == UnitManager.UNIT_STATE.DEAD || hitter.commonModel.isIllusion)
                continue;;
            // 공격 범위의 x, y, z의 시작 길이 값을 구함 화면에 심도 체크  먼저 추출
            Vector3 hitterPos = hitter.getLocalPosition();
            //피격자의 위치값 보정
            if(hitter.GetHittedPosObj() != null){
                // While the target is in SKILL_ATTACKING, its hit x is shifted by its hit-position
                // object's local x.
                if(hitter.currentState == UnitManager.UNIT_STATE.SKILL_ATTACKING){
                    hitterPos.x += hitter.GetHittedPosObj().transform.localPosition.x;
                }
            }

            if (isCheckOverlapEnemy)
            {
                bool isEnemy = attacker.IsEnemy;
                
                // On the first frame any target the bullet has already reached or passed along x
                // counts as hit, whatever the y gap.
                if ((!isEnemy && (currentPos.x >= hitterPos.x)) || (isEnemy && (currentPos.x <= hitterPos.x)))
                {
                    if (hitter != null)
                    {
                        if (hittedList == null || !hittedList.Contains(hitter))
                        {
                            bulletArrive(hitter);
                            break;
                        }
                    }
                }
            }
            else
            {
                
                // Afterwards a box test applies; for a player bullet x must lie within 70 behind
                // to 140 ahead of the target, and with height 120 y must lie between the target's
                // y minus 83 and plus 87. Enemy bullets use the mirrored x range.
                if (!attacker.IsEnemy && currentPos.x >= hitterPos.x-70f && currentPos.x <= hitterPos.x+140 &&
                    currentPos.y >= hitterPos.y -83 && currentPos.y <= hitterPos.y + hitterHeight-83+50 )
                {
                    if (hitter != null)
                    {
                        if (hittedList == null || !hittedList.Contains(hitter))
                        {
                            bulletArrive(hitter);
                            break;
                        }
                    }
                }
                else if (attacker.IsEnemy && currentPos.x >= hitterPos.x - 140 && currentPos.x <= hitterPos.x + 70 &&
                    currentPos.y >= hitterPos.y - 83 && currentPos.y <= hitterPos.y + hitterHeight - 83 + 50)
                {
                    if (hitter != null)
                    {
                        if (hittedList == null || !hittedList.Contains(hitter))
                        {
                            bulletArrive(hitter);
                            break;
                        }
                    }
                }
            }
        }

        // Not reached after an off-screen return, which exits before this line.
        isCheckOverlapEnemy = false;
    }

    /// <summary>
    /// Virtual so that derived bullet managers can replace the arrival behaviour.
    /// </summary>
    protected virtual void bulletArrive(UnitManager hitter)
    {
        hittedList.Add(hitter);
        piercingCount--;
        // Decorative bullets deal no damage but still play the hit effect and use up piercing.
        if (!this.isDeco)
        {
             if (this.bulletAreaRange > 0)
            {
                //	불릿 위치를 파악해 광역 피격 대상자를 파악합니다.
                 float centerX = this.myTransform.localPosition.x;

                // 적을 피격했다는 설정을 한다
                // 광역 공격이면 광역 범위만큼 추가로 데미지를 준다.
                 BetterList<UnitManager> hitters = null;
                 if (!this.attacker.IsEnemy)
                {
                    // Area hits are centred on the bullet's current x and collect the side
                    // opposite the attacker.
                    hitters = attacker.getBattle().getAllEnemyInsideRange(centerX, this.bulletAreaRange);

                }
                else
                {
                    hitters = attacker.getBattle().getAllMineInsideRange(centerX, this.bulletAreaRange);
                }

                for (int i = 0; i < hitters.size; i++)
                {
                    hitter = hitters[i];
                    if (hitter != null && hitter.CurrentState != UnitManager.UNIT_STATE.DEAD && !hitter.commonModel.isIllusion)
                    {
                        hitter.hittedByBullet(attacker, this.attackerAttackModel, this.damageDevide, this.customVectorX, this.customVectorY, 1f, false, this.isStack);
                    }
                    // After this loop hitter refers to the last unit in the area list, or the
                    // original target if the list was empty, and that unit receives the hit effect
                    // below.
                    if(hitter.GetHittedPosObj() != null){
                        if(hitter.currentState == UnitManager.UNIT_STATE.SKILL_ATTACKING){
                            piercingCount = 0;
                        }
                    }
                }
                // An area burst always ends the bullet after one impact, whatever piercing
                // remained.
                piercingCount = 0;
            }
            else
            {
                // 적을 피격했다는 설정을 한다.
                hitter.hittedByBullet(this.attacker, this.attackerAttackModel, this.damageDevide, this.customVectorX, this.customVectorY, 1f, false, this.isStack);
            }
        }

        // 히트 연출
        #region 히팅 연출
        AttackModel.HITEFFECT_TYPE type = attackerAttackModel.hitEffectType;

        // 총알에 대한 이펙트 실행
        // 코스튬 이펙트 처리도 함께 처리해 준다.
        string costumeEffectPath = null;
        // A costume's hit effect path, when present, takes priority over the attack model's effect
        // type.
        playerCostume costume = attacker.getCostume();
        if (costume != null)
        {
            if (this.attackerAttackModel.isSkill)
                costumeEffectPath = costume.modelData.skillHitEffectPath;
            else
                costumeEffectPath = costume.modelData.hitEffectPath;
        }

        if (costumeEffectPath != null)
        {
            GameObject costumeEffect = CommonPool.AddChild(hitter.getAniContainer(), costumeEffectPath);
            Vector3 costumeEffectPos = myTransform.position;
            costumeEffectPos.z = hitter.getAniContainer().transform.position.z - 0.00002777778f;
            costumeEffect.transform.position = costumeEffectPos;
        }
        else
        {
            switch (type)
            {
                case AttackModel.HITEFFECT_TYPE.NONE:
                    {
                        // Variation attacks choose the effect by the base prefab name instead of
                        // by unit id.
                        if(attackerAttackModel.isVariationHittedEffect) {
                            // 진화 캐릭일때 히트 이펙트 분기가 필요해서 추가함
                            string unitBaseId = attacker.baseStatModel.prefabs;

                            GameObject effect = CommonPool.AddChild(hitter.getAniContainer(), "prefabs/battle/RangeHittedEffect/" + unitBaseId);
                            Vector3 efPos = myTransform.position;
                            efPos.z = hitter.getAniContainer().transform.position.z - 0.00002777778f;
                            effect.transform.position = efPos;
                        }
                        else {
                            GameObject effect = CommonPool.AddChild(hitter.getAniContainer(), "prefabs/battle/RangeHittedEffect/"+this.unitid);
                            Vector3 efPos = myTransform.position;
                            efPos.z = hitter.getAniContainer().transform.position.z - 0.00002777778f;
                            effect.transform.position = efPos;
                        }
                    }
                    break;
                default:
                    {
                        GameObject effect = CommonPool.AddChild(hitter.getAniContainer(), UnitFactory.getHitEffectPrefabPath(type));
                        Vector3 efPos = myTransform.position;
                        // Each effect appears at the bullet's world position, with z placed
                        // slightly in front of the target's animation container.
                        efPos.z = hitter.getAniContainer().transform.position.z - 0.00002777778f;
                        effect.transform.position = efPos;
                    }
                    break;
            }
        }
        #endregion

        // 불릿 파괴
        if (piercingCount <= 0)
        {
            // isBoom stops Update from moving the bullet during the destroy wait.
            isBoom = true;
            StartCoroutine(destroy());
        }

    }

    /// <summary>
    /// Clearing hittedList first is harmless to moveBullet, which treats a null list as nothing hit
    /// yet.
    /// </summary>
    protected IEnumerator destroy()
    {
        if (hittedList != null)
        {
            hittedList.Clear();
            hittedList = null;
        }

        yield return new WaitForSeconds(destoryDelay);

        // pool 초기화
        CommonPool.returnToPool(gameObject);
    }

    #endregion

    #region Override Method
    // Update is called once per frame
    void Update()
    {
        // 다음 공격까지 대기 시간을 처리한다.
        if (isMoveStart == false)
        {
            // The stay delay counts down before any movement; the frame on which it ends still
            // returns without moving.
            delayStay -= Time.deltaTime;

            if (delayStay <= 0)
            {
                isMoveStart = true;
            }
            return;
        }

        if (isBoom)
            return;

        moveBullet();
    }
    #endregion

    // 방향대로 탄을 회전 시키기
    protected void rotateBullet()
    {
        // 2차원 회전
        float angle = Mathf.Atan2(speedY, speedX) * Mathf.Rad2Deg;
        // Pointing along the velocity: an enemy bullet with speedX -1200 and speedY 0 gets 180
        // degrees, and the y speed adds tilt.
        myTransform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }
}
