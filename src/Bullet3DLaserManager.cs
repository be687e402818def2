/*
 * Drives one pooled laser strike from an attacker to a single target. init parks the object
 * off-screen, sizes and rotates it toward the target, and starts two timers that both count from
 * init: when delay runs out the laser jumps to its start point, and once destroyDelay has elapsed
 * bulletArrive hits the target, shows a hit effect and returns the object to the pool, so init
 * must run again before reuse.
 */
using UnityEngine;

/// <summary>
/// PVP 막돈스 3dBullet에서 Laser를 Stick하게 다루기 위한 전용매니저
/// </summary>
public class Bullet3DLaserManager : MonoBehaviour
{
    #region Variable
    UnitManager attacker;
    AttackModel attackerAttackModel;
    Transform myTransform;
    // 히트 연출 시작여부
    bool isBoom;

    protected BetterList<UnitManager> hitterList;
    UnitManager hitter;

    float delay; // 대기 시간
    bool isStart; // 대기 끝
    Vector3 startPos;

    /// <summary>
    /// destroyTime grows from zero after init; with the default destroyDelay of 0 the hit fires on
    /// the first Update.
    /// </summary>
    float destroyDelay;
    float destroyTime;
    /// <summary>
    /// Start-to-target distance at which the laser's x scale is 1; for example a 400-unit gap gives
    /// x scale 0.5.
    /// </summary>
    float defaultSize = 800f;
    #endregion

    #region Private Method
    void Awake()
    {
        myTransform = this.transform;
    }

    void startBullet()
    {
        myTransform.localPosition = startPos;
    }

    void Update()
    {
        // 대기 시간이 끝나면 시작 위치로 이동
        if (!isStart)
        {
            delay -= Time.deltaTime;
            if (delay <= 0)
            {
                startBullet();
                isStart = true;
            }
        }

        // 유지 시간이 끝나면 피격 처리
        if (!isBoom)
        {
            // This timer runs alongside the start delay rather than after it, and isBoom keeps
            // bulletArrive from firing twice.
            destroyTime += Time.deltaTime;
            if (destroyTime >= destroyDelay)
            {
                bulletArrive();
            }
        }
    }
    #endregion

    #region Public Method
    /// <summary>
    /// 3D Bullet 매니저 초기화
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="hitter"></param>
    /// <param name="beginPos"></param>
    /// <param name="delay"></param>
    /// <param name="destroyDelay"></param>
    public void init(UnitManager attacker, UnitManager hitter, Vector3 beginPos, float delay, float destroyDelay = 0)
    {
        isStart = false;
        isBoom = false;
        this.destroyTime = 0;

        this.attacker = attacker;
        this.hitter = hitter;
        this.delay = delay;
        this.destroyDelay = destroyDelay;

        this.attackerAttackModel = attacker.atkModelManager.currentSkillModel;

        // 이펙트 사이즈 조절
        Vector3 hitterPos = hitter.MyTransform.localPosition;
        // Only x and y count, so a depth difference between start and target does not lengthen the
        // laser.
        float dis = Vector2.Distance(new Vector2(beginPos.x, beginPos.y), new Vector2(hitterPos.x, hitterPos.y));
        
        // 예외처리 (실제 거리가 비율의 기준보다 짧을때 Z 이펙트가 늘어나는 버그가 있음)
        float scale = dis / defaultSize;
        Vector3 laserScale = Vector3.one;
        laserScale.z = scale;
        laserScale.y = 0.6f;
        laserScale.x = scale;
        laserScale.z = beginPos.z;

        if(attacker.IsRaidBoss || attacker.isStageChampion)
        {
            // Enemy scales below 1 are raised to 1.25 rather than to 1: 0.8 gives 1.25 while 2
            // stays 2; z is left unscaled.
            float adjustScale = attacker.commonModel.enemyScale < 1f ? 1.25f : attacker.commonModel.enemyScale;
            laserScale = new Vector3(laserScale.x * adjustScale, laserScale.y * adjustScale, laserScale.z);
        }

        myTransform.localScale = laserScale;   

        // 총구 방향을 히트 위치로 회전 시키기
        myTransform.localPosition = new Vector3(0, 3000f, 0);
        startPos = beginPos;
        
        // 2차원 회전
        float angle = Mathf.Atan2(hitterPos.y - beginPos.y, hitterPos.x - beginPos.x) * Mathf.Rad2Deg;
        // Rotation about z by the atan2 angle from start to target; a target 100 right and 100 up
        // of the start gives 45 degrees.
        myTransform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    void bulletArrive()
    {
        isBoom = true;
			
        // 적을 피격했다는 설정을 한다.
        this.hitter.hittedByBullet(attacker, attackerAttackModel, 1, 0f, 0f, 1f, false, false);  

        Vector3 objPos = hitter.MyTransform.localPosition;
        objPos.z -= 0.1f;
        myTransform.localPosition = objPos;
        myTransform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

        // 오브젝트의 위치값을 체크
        Vector3 myPos = myTransform.position;
        Vector3 hitterPos = hitter.MyTransform.position;

        AttackModel.HITEFFECT_TYPE type = attackerAttackModel.hitEffectType;
        switch(type)
        {
            case AttackModel.HITEFFECT_TYPE.NONE:
                {
                    // The per-unit effect is loaded by the attacker's UnitId and placed at the
                    // laser's world-space offset from the target.
                    GameObject effect = NGUITools.AddChild(hitter.gameObject, ResourceFactory.Load("prefabs/battle/RangeHittedEffect/" + attacker.UnitId) as GameObject);
                    effect.transform.localPosition = new Vector3(myPos.x - hitterPos.x, myPos.y - hitterPos.y, hitterPos.z - 10f);
                }
                break;
			default:
                {
                    // Other types use the pooled effect for that type, centred on the target's
                    // animation container.
                    GameObject effect = CommonPool.AddChild(hitter.getAniContainer(), UnitFactory.getHitEffectPrefabPath(type));
                    effect.transform.localPosition = new Vector3(0, 0, -0.05f);
                }
                break;
        }        
         
        // pool 초기화
        CommonPool.returnToPool(gameObject);
    }
    #endregion
}
