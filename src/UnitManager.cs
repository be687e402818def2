/*
 * Declares the shared fields and properties of a battle unit's MonoBehaviour, along with several
 * pieces of combat logic. A coroutine runs two seconds after it is started and queues effect,
 * hit-effect and sound assets for preloading. Skill assets are queued only for player units,
 * bosses, champions and units in PvP-type battles. hitEnemyAction resolves one normal hit: it runs
 * the passive hooks, rolls hit or critical, computes damage and vamp, then plays the reaction on
 * the enemy. calculateOne picks buff or debuff targets through getBufTargetUnitList and rolls
 * success for each before applying the effect. calculateAddDamage and calculateStackAddDamage add
 * extra damage from passive slots and stack buffs through setExtraDamage and related setters.
 */
using System;
using System.Collections.Generic;

using Spine;

using UnityEngine;
using System.Collections;

public partial class UnitManager : MonoBehaviour
{
	protected const int MAXLINE = 10;
    protected const float LINE_Y_GAP = 10f;

    protected const float HITTING_INITTIME = 3f;

    /// <summary>
    /// Not const, unlike the neighbouring limits, so a derived class or other code can change the
    /// cap on continuous hits per unit.
    /// </summary>
    protected int MAX_CONTINUE_HIT_COUNT = 7;
    
    /// <summary>
    /// regenDelta is the timer kept next to this regen step.
    /// </summary>
    private const float REGEN_TIME = 0.1f; // 마나 피 . 초당 --> 0.1 초당 1/10 * 초당회복량
    private float regenDelta = 0;

    protected GameObject bulletPrefab;
    protected GameObject skillBulletPrefab;
    
    protected AudioClip blundHitClip;
    protected AudioClip swordHitClip;
    protected AudioClip evadeSoundClip;
    protected AudioClip guardSoundClip;

    protected GameObject hitPrefab;
    
    protected AudioSource shotAudioSource;
    
    protected UILabel unitNameLabel;

    protected bool isOnceSkillOn = true;

    protected float continueHittingCount = 0;
    protected float continueHittingTime = 0;

    protected float previousHpPer = 1;

    protected bool isGoldDroped = false;

    protected bool isNextInitializeStack;

    protected AbstractBattleManager parentBattle;

    protected SkillButtonManager skillButtonManager;

    protected SkillController _skillController;
    
    protected SkeletonAnimation mainAni;
    protected GameObject aniContainerObj;
    protected GameObject aniObj;
    
    protected Transform myTransform;
    protected Transform aniContainerTran;

    protected TrackEntry normalAttackAniEntry;
    protected TrackEntry skillAniEntry;
    protected TrackEntry skillAniLoopEntry;
    protected TrackEntry skillBulletAniEntry;

    protected GameObject bossEffectObj;
    protected GameObject skillCancelImmunEffectObj;
    protected GameObject hittedPosObj;

    private bool _isShowSkillWarning = true;

    private Vector3 _originalScale;

    protected bool isEnemy;
    protected bool isGodJailBattle;
    protected bool isUsingPassive = false;

    /// <summary>
    /// SPEED is private and fixed at 250, separate from the protected SPEEDX further down.
    /// </summary>
    private int SPEED = 250;

    private float _alpha = 1f;

    /// <summary>
    /// Default detection distance; setEnemyDetectingRange overwrites it.
    /// </summary>
    protected float enemyDetectRange = 1100;
    
    private int arrangement = -100;
    private float DeadTimer = 0;
    private int isCurrentCritical = 0;
    private float previousAttackTime = 0;

    protected bool isTriedDebuf = false;

    protected UnitManager currentEnemyUnit;
    protected UnitManager summonCaster;
    protected List<UnitManager> summonUnits;
    protected float summonLiveTime;

    private int _targetIndex = 100;

    /// <summary>
    /// Paired death flags: one records that death handling was entered, the other that the fade-out
    /// alpha change is running.
    /// </summary>
    private bool isDieCalled;
    private bool isDeadAlphaChanging;

    /// <summary>
    /// Flags that track the phases of normal attacks, skills and their tweens. They are protected
    /// so partial parts and subclasses can share them as state.
    /// </summary>
    protected bool isNormalAttackStart;
    protected bool isNormalAttackHitted = false;
    protected bool isNormalTweenGoStart;
    protected bool isNormalTweenBackStart;
    protected bool isSkillTweenGoStart;
    protected bool isSkillTweenBackStart;
    protected bool isSkillStart;
    protected bool isResumeSkill;
    protected bool isTweenWait;
    protected bool isSkillBulletStart;
    protected bool canForceCancel;
    protected bool isSkillPaused;
    private float downDelay = 1f;
    private float standupDelay = .5f;

    protected float hitMovingFirstY = 1000;
    private float hitMovingReg = 1800f;
    protected float hitMovingVy = 300;
    
    protected float hitMovingVx = 40;
    
    protected float forceVectorX;
    protected float forceVectorY;
    
    protected int ragePile;
    protected int beforeDieActionCount;
    
    protected EnemyHpIndicatorManager currentHpIndicator;

    private bool _isRaidBoss = false;
    private bool _isStageBoss = false;
    private bool _isStageChampion = false;

    protected UnitCommonModel _commonModel;
    protected UnitBaseStatModel _baseStatModel;
    protected AttackModelManager _atkModelManager;
    protected UnitPassiveManager _passiveManager;
    protected bool hasStackPassive = false;
    protected UnitBufModel _bufModel;
    protected UnitBufModel _pasBufModel;
    
    protected Color currentColor = Color.white;
    
    protected UnitBattleResultModel resultModel;

	/// <summary>
	/// Public backing field of DuplicateTargetY; writing it directly skips the setter's checks and
	/// does not set isDuplicateMoveReserve.
	/// </summary>
	public float _duplicateTargetY = 0f;
	/// <summary>
	/// Set by the DuplicateTargetY setter when a new vertical target is stored; the move itself is
	/// handled elsewhere.
	/// </summary>
	protected bool isDuplicateMoveReserve = false;

    protected int SPEEDX;

    /// <summary>
    /// Read-only access to the unit's skill controller; getBufTargetUnitList reads CoolDelay
    /// through it for the cooltime_back ordering.
    /// </summary>
    public SkillController skillController
    {
        get
        {
            return _skillController;
        }
    }

    private bool isDelayAimShotSkill;
    protected float normalAttackWaitingDelta;
    public bool IsRaidBoss
    {
        get
        {
            return _isRaidBoss;
        }
        set
        {
            _isRaidBoss = value;
        }
    }
    public bool IsStageBoss
    {
        get
        {
            return _isStageBoss;
        }
        set
        {
            _isStageBoss = value;
        }
    }
    public bool isStageChampion
    {
        get
        {
            return _isStageChampion;
        }
        set
        {
            _isStageChampion = value;
        }
    }
    
    /// <summary>
    /// Defaults to 100 through _targetIndex until a caller assigns an index.
    /// </summary>
    public int TargetIndex
    {
        get
        {
            return _targetIndex;
        }
        set
        {
            _targetIndex = value;
        }
    }

    /// <summary>
    /// Only the over-50 HP flag starts true; every under-threshold HP and MP flag starts false.
    /// </summary>
    private bool isHPOver50Detected = true;
    protected bool isHpUnder50Detected = false;
    protected bool isHpUnder30Detected = false;
    protected bool isHpUnder10Detected = false;

    protected bool isMpUnder50Detected = false;
    protected bool isMpUnder30Detected = false;
    protected bool isMpUnder10Detected = false;
    
	private bool isNotInCamera = false;
    public bool IsNotInCamera
	{
		get
		{
			return this.isNotInCamera;
		}
		set
		{
            this.isNotInCamera = value;
		}
	}
    // isNextStackBufAction
    private bool _isNextStackBufAction = false;
    /// <summary>
    /// Flags for the stacked "power" normal attack. While isPowerNormalAttackActionStarted is true,
    /// hitEnemyAction suppresses critical hits and applies SetTargetBuf plus the stack hit effect.
    /// </summary>
    private bool _isNextPowerNormalAttackAction = false;
    private bool _isPowerNormalAttackActionStarted = false;
    private float _nextStackHitArea = 0f;
    public bool isNextStackBufAction
    {
        get
        {
            return _isNextStackBufAction;
        }
        set
        {
            _isNextStackBufAction = value;
        }
    }
    // isNextPowerNormalAttackAction
    public bool isNextPowerNormalAttackAction
    {
        get
        {
            return _isNextPowerNormalAttackAction;
        }
        set
        {
            _isNextPowerNormalAttackAction = value;
        }
    }
    // isPowerNormalAttackActionStarted
    public bool isPowerNormalAttackActionStarted
    {
        get
        {
            return _isPowerNormalAttackActionStarted;
        }
        set
        {
            _isPowerNormalAttackActionStarted = value;
        }
    }
    /// <summary>
    /// Virtual, so a subclass can give its own hit area for the next stack attack instead of the
    /// stored value.
    /// </summary>
    public virtual float nextStackHitArea
    {
        get
        {
            return _nextStackHitArea;
        }
        set
        {
            _nextStackHitArea = value;
        }
    }

    /// <summary>
    /// Returns only the y component of the stored original scale, not the transform's live scale.
    /// </summary>
    public float AniScale
	{
		get
		{
			return _originalScale.y;
		}
	}

    public Vector3 OriginalScale
    {
        get
        {
            return _originalScale;
        }
        set
        {
            _originalScale = value;
        }
    }

    /// <summary>
    /// The setter writes straight into the Spine skeleton's alpha, so mainAni must already be
    /// assigned or the assignment throws. The HP indicator, if one is attached, gets the same alpha
    /// so bar and body fade together.
    /// </summary>
    public float Alpha
    {
        get
        {
            return _alpha;
        }
        set
        {
            _alpha = value;
            mainAni.skeleton.A = _alpha;
            if(currentHpIndicator != null)
            {
                currentHpIndicator.changeAlpha(_alpha);
            }
        }
    }

    // # remote_push 에 사용되는 값
    public float DuplicateTargetY // 해당 값을 이용하여 remote_push
    {
        get
        {
            return _duplicateTargetY;
        }
        // Dead units and units awaiting resurrection log an error and keep the old target. A value
        // within 1 of the current local y is ignored. While a move is already reserved, only a
        // target more than 1 away from the reserved one replaces it. Example: y is 100 with no
        // reservation; 100.5 is ignored, 120 is stored and reserved, and a later 120.8 is dropped.
        set
        {
            if(currentState == UNIT_STATE.DEAD || currentState == UNIT_STATE.WAITING_RESURRECTION )
            {
                CCLog.LogError("unit dead but call " + _commonModel.unitId);
            }else if(Mathf.Abs(myTransform.localPosition.y - value) > 1.0f)
            {
                if(!isDuplicateMoveReserve || Mathf.Abs(value - _duplicateTargetY) > 1.0f )
                {
					_duplicateTargetY = value;
					isDuplicateMoveReserve = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns Vector3.zero when myTransform is not yet set. _atkModelManager must be non-null
    /// whenever myTransform is.
    /// </summary>
    public Vector3 getLocalPosition()
    {
        Vector3 pos = Vector3.zero;

        if(myTransform != null)
        {
            pos = myTransform.localPosition;
            // For attacks that tween, the animation container's local x is added so the returned x
            // includes the container's current offset from the root.
            if(_atkModelManager.normalAttackModel.needAttackTween)
            {
                pos.x += aniContainerObj.transform.localPosition.x;
            }
        }
        
        return pos;
    }

    public UnitBattleResultModel ResultModel
    {
        get
        {
            return resultModel;
        }
    }
    
    public UNIT_STATE CurrentState
    {
        get
        {
            return currentState;
        }
        set
        {
            currentState = value;
        }
    }

    public UnitCommonModel commonModel
    {
        get
        {
            return _commonModel;
        }
    }

    public UnitBufModel bufModel
    {
        get
        {
            return _bufModel;
        }
    }

    public UnitBufModel pasBufModel
    {
        get
        {
            return _pasBufModel;
        }
    }

    public UnitBaseStatModel baseStatModel
    {
        get
        {
            return _baseStatModel;
        }
    }

    public AttackModelManager atkModelManager
    {
        get
        {
            return _atkModelManager;
        }
    }

    public UnitPassiveManager passiveManager
    {
        get
        {
            return _passiveManager;
        }
    }

    public Transform MyTransform
    {
        get
        {
            return myTransform;
        }
    }

    public bool IsEnemy
    {
        get 
        {
            return isEnemy;
        }
    }
    
    public bool IsUsingPassive
    {
        get
        {
        	return isUsingPassive;
        }
    }

    public UnitManager CurrentEnemy
    {
        get
        {
            return currentEnemyUnit;
        }
    }

    public GameObject getAniObj()
    {
        return aniObj;
    }

    public SkeletonAnimation getMainAni()
    {
        return mainAni;
    }

    public GameObject getAniContainer()
    {
        return aniContainerObj;
    }

    public AbstractBattleManager getBattle()
    {
        return parentBattle;
    }



    /// <summary>
    /// Returns null until _commonModel is assigned, so callers comparing ids must handle null.
    /// </summary>
    public string UnitId
    {
        get
        {
            if(_commonModel != null)
            {
                return _commonModel.unitId;
            }else
            {
                return null;
            }
        }
    }
    
    public int getLogMaxDamage()
    {
        return _logMaxDamage;
    }
    
    public int getLogMaxAtk()
    {
        return _logMaxAtk;
    }
    
    public int getLogDef()
    {
        return _logDef;
    }
    
    /// <summary>
    /// Virtual entry point; the actual loading is deferred by the coroutine below.
    /// </summary>
    protected virtual void preLoadEffect()
    {
        StartCoroutine(delayPreLoadEffect());
    }
    
    /// <summary>
    /// Waits 2 seconds, then only queues loads (preLoadAsync or battlePreload); nothing here waits
    /// for them to finish. Normal-attack assets are queued for every unit; skill assets only when
    /// isNeedSkillPreload is set.
    /// </summary>
    private IEnumerator delayPreLoadEffect()
    {
        yield return new WaitForSeconds(2f);

        // getRangeObjPath may return an empty string, meaning there is no range object; that case
        // is skipped.
        string rangeObjPath = getRangeObjPath();
        if(rangeObjPath.Length > 0)
        {
            ResourceFactory.preLoadAsync(rangeObjPath);
        }
        
        bool isNeedSkillPreload = false;
        // Player units always need skill assets. Enemies need them only as raid boss, stage
        // champion or stage boss, or when the battle is PvP, relay PvP or guild war; ordinary
        // stage enemies skip them.
        if(!isEnemy)
        {
            // PLAYER UNIT
            isNeedSkillPreload = true;
        }else
        {
            // ENEMY UNIT
            if(_isRaidBoss || _isStageChampion || _isStageBoss)
            {
                // 스킬 이펙트만 로드해놓는다
                isNeedSkillPreload = true;
            }else if(parentBattle is PvpBattleManager || (parentBattle as RelayPvpBattleManager) != null || (parentBattle as GuildWarBattleManager) != null)
            {
                // 스킬 이펙트만 로드해놓는다
                isNeedSkillPreload = true;
            }else
            {
                isNeedSkillPreload = false;
            }
        }

        // 스킬 이펙트 미리 로드해놓기
        if(isNeedSkillPreload && _atkModelManager.skillAttackModel1 != null && _atkModelManager.skillAttackModel1.isSkillBullet)
        {
            // bullet 스킬이라면
            ResourceFactory.preLoadAsync(getSkillBulletObjPath(1.0f));
            
            // Charging units also get the bullet variant requested with 1.5f besides the 1.0f one.
            if(commonModel.isChargingUnit)
            {
                ResourceFactory.preLoadAsync(getSkillBulletObjPath(1.5f));
            }

            // 이펙트 프리로드 끝
        }
        
        if(isNeedSkillPreload && _atkModelManager.skillAttackModel1.hitEffectType != AttackModel.HITEFFECT_TYPE.NONE)
        {
            // hit effect preload
            ResourceFactory.preLoadAsync(UnitFactory.getHitEffectPrefabPath(_atkModelManager.skillAttackModel1.hitEffectType));
        }

        // A costume hit effect path takes precedence; the normal attack's own hit effect type is
        // loaded only when the costume gives none.
        if(this.costumeModel != null && this.costumeModel.modelData.hitEffectPath != null)
        {
            ResourceFactory.preLoadAsync(this.costumeModel.modelData.hitEffectPath);
        }else if(_atkModelManager.normalAttackModel.hitEffectType != AttackModel.HITEFFECT_TYPE.NONE)
        {
            ResourceFactory.preLoadAsync(UnitFactory.getHitEffectPrefabPath(_atkModelManager.normalAttackModel.hitEffectType));
        }

        // The extra hit effect is loaded independently of the branch above.
        if(_atkModelManager.normalAttackModel.hitExtraEffectType != AttackModel.HITEFFECT_TYPE.NONE)
        {
            ResourceFactory.preLoadAsync(UnitFactory.getHitEffectPrefabPath(_atkModelManager.normalAttackModel.hitExtraEffectType));
        }


        if(!string.IsNullOrEmpty(_atkModelManager.normalAttackModel.addEffectObjPath))
        {
            ResourceFactory.preLoadAsync(_atkModelManager.normalAttackModel.addEffectObjPath);
        }

        if(isNeedSkillPreload && _atkModelManager.skillAttackModel1.isSkillUseEffect)
        {
            // battle skill preload
            ResourceFactory.battlePreload(UnitFactory.getSkillUseEffectPrefabPath(_commonModel.unitId));
        }
        
        if(isNeedSkillPreload && _atkModelManager.skillAttackModel1.isRangeHitEffect)
        {
            // The path is a fixed folder plus the unit id, so the prefab must be named after the
            // unit.
            ResourceFactory.battlePreload("prefabs/battle/RangeHittedEffect/" + _commonModel.unitId);
        }

        // Only the values of the hashtable are used as paths; the keys are ignored.
        if(_atkModelManager.normalAttackModel.addEffectPathHash != null)
        {
            Hashtable effectHash = _atkModelManager.normalAttackModel.addEffectPathHash;
            IDictionaryEnumerator effectEnumerator = effectHash.GetEnumerator();
            while(effectEnumerator.MoveNext())
            {
                ResourceFactory.battlePreload(effectEnumerator.Value.ToString());
            }
        }



        // 사운드 프리로드

        // 일반 공격 소리
        if(!string.IsNullOrEmpty(_atkModelManager.normalAttackModel.soundBoomPath))
        {
            // Sound paths are stored relative to the effect sound folder, so the prefix is added
            // here; null or empty paths are skipped.
            ResourceFactory.preLoadAsync("sound/effectsound/" + _atkModelManager.normalAttackModel.soundBoomPath);
        }

        if(!string.IsNullOrEmpty(_atkModelManager.normalAttackModel.soundHitPath))
        {
            ResourceFactory.preLoadAsync("sound/effectsound/" + _atkModelManager.normalAttackModel.soundHitPath);
        }

        if(!string.IsNullOrEmpty(_atkModelManager.normalAttackModel.soundShotPath))
        {
            ResourceFactory.preLoadAsync("sound/effectsound/" + _atkModelManager.normalAttackModel.soundShotPath);
        }

        // 스킬 소리
        if(isNeedSkillPreload &&!string.IsNullOrEmpty(_atkModelManager.skillAttackModel1.soundBoomPath))
        {
            // The same three sound slots for the first skill, gated by isNeedSkillPreload.
            ResourceFactory.preLoadAsync("sound/effectsound/" + _atkModelManager.skillAttackModel1.soundBoomPath);
        }

        if(isNeedSkillPreload && !string.IsNullOrEmpty(_atkModelManager.skillAttackModel1.soundHitPath))
        {
            ResourceFactory.preLoadAsync("sound/effectsound/" + _atkModelManager.skillAttackModel1.soundHitPath);
        }

        if(isNeedSkillPreload && !string.IsNullOrEmpty(_atkModelManager.skillAttackModel1.soundShotPath))
        {
            ResourceFactory.preLoadAsync("sound/effectsound/" + _atkModelManager.skillAttackModel1.soundShotPath);
        }
    }

    public void setEnemyDetectingRange(float range)
    {
        enemyDetectRange = range;
    }

    /// <summary>
    /// Runs only while the attacker is not dead, skill attacking or waiting for resurrection, and
    /// only against a live target. Step order is passive normal-attack hook, hit roll, critical
    /// countdown, then the outcome branch. rs above 0 is a hit, with 2 meaning critical; -2 is a
    /// perfect guard; -1 is immunity; anything else is an evade.
    /// </summary>
    protected virtual void hitEnemyAction(UnitManager enemy)
    {
        if(currentState != UNIT_STATE.DEAD && currentState != UNIT_STATE.SKILL_ATTACKING && currentState != UNIT_STATE.WAITING_RESURRECTION)
        {
            //// # 명중 하나 확인
            int rs;
            if(enemy != null && enemy.CurrentState != UNIT_STATE.DEAD && enemy.CurrentState != UNIT_STATE.WAITING_RESURRECTION)
            {
                // 일반공격에는 passive계산을 수행해주기 한다.
                _passiveManager.passiveOnNormalAttack(enemy);

                // 스킬과 일반공격과 따로 체크하지 않고 체크하도록 바꿈
                rs = UnitFactory.isHitAndCritical(this, _atkModelManager.currentSkillModel, enemy);

                // Counts down on every resolved attack, whether it hits, misses or is guarded.
                this.passiveManager.passiveCountDownCri();

                if(rs > 0)
                {   
                    //명중
                    enemy.passiveManager.passiveOnHitted(this);

                    // A critical roll is downgraded during a power normal attack. Example: rs is 2
                    // and isPowerNormalAttackActionStarted is true, so isCritical is false: no
                    // critical passive fires and damage is computed as non-critical.
                    bool isCritical = (rs == 2) && !isPowerNormalAttackActionStarted;
                    if(isCritical)
                    {
                        this.passiveManager.passiveOnAttackCri();
                    }

                    // Damage is computed once and the same hitDamage feeds both doVamp and the
                    // enemy's hit reaction, so the drain matches the damage shown.
                    int hitDamage = UnitFactory.calculateDamage(this, _atkModelManager.currentSkillModel, enemy, isCritical);

                    doVamp(this, enemy, _atkModelManager.currentSkillModel, hitDamage);

                    enemy.hittedMotion(this, _atkModelManager.currentSkillModel, hitDamage, isCritical, true);
                    this.passiveManager.passiveOnAllAttack(enemy);
                }else if(rs == -2)
                {
                    // perfect guard
                    enemy.perfectGuardMotion();
                }else if(rs == -1)
                {
                    enemy.immuneMotion();
                }
                else
                {
                    // 빗나감
                    enemy.evadeMotion(true);
                }

                // Applied whatever the roll result, so the stack buff and effect land even on an
                // evade or guard.
                if(isPowerNormalAttackActionStarted)
                {
                    SetTargetBuf(enemy);
                    showStackAttackEffectOnHit();
                }
            }else if(enemy != null)
            {
                if(enemy.CurrentState == UNIT_STATE.DEAD || enemy.CurrentState != UNIT_STATE.WAITING_RESURRECTION)
                {
                    initializeNormalAttackWaitingDelta();
                }
            }
        }
    }

    

    public bool isMeleeUnit = false;

    /// <summary>
    /// value4 truncated to int is the target count. Buffs pick from the caster's allies and debuffs
    /// from its enemies. A count of 0 or less gives a single target: the caster for buffs, the
    /// given target for debuffs; if that unit is null the list is empty.
    /// </summary>
    public virtual BetterList<UnitManager> getBufTargetUnitList(UnitManager caster, BufCompnentData debuf, UnitManager target)
    {
        BetterList<UnitManager> retunList = new BetterList<UnitManager>();
        if(debuf.isBuf)
        {
            // The cast truncates; for example value4 of 2.9 gives 2 targets.
            int maxTarget = (int)debuf.value4;
            if(maxTarget > 0)
            {
                // 공생의 서약
                BetterList<UnitManager> ownUnits = null;
                ownUnits = getAllMine(caster);

                // With 6 or more, or at least as many as there are allies, the whole list is
                // returned as is. Because of this branch, the later branches always have maxTarget
                // below the list size, so indexes 0 to maxTarget - 1 exist.
                if(maxTarget >= 6 || maxTarget >= ownUnits.size)
                {
                    retunList = ownUnits;
                }else if(debuf.bufId.Contains("heal") && !debuf.bufId.Contains("mp"))
                {
                    // 피가 낮은 순으로 정렬하여 타겟을 선택한다
                    for(int i = 0; i < ownUnits.size; i++)
                    {
                        // Pairwise swap sort by current/max HP. After each outer pass, position i
                        // holds the lowest ratio left. Example: ratios 0.8, 0.3, 0.5 become 0.3,
                        // 0.8, 0.5 after i=0 and 0.3, 0.5, 0.8 after i=1.
                        for(int j = i + 1; j < ownUnits.size; j++)
                        {
                            float hp0 = ownUnits[i].commonModel.currentHp/ (float)ownUnits[i].commonModel.calculatedUnitMaxHp;
                            float hp1 = ownUnits[j].commonModel.currentHp/ (float)ownUnits[j].commonModel.calculatedUnitMaxHp;

                            if(hp0 > hp1)
                            {
                                // swap
                                UnitManager tempUnit = ownUnits[i];
                                UnitManager tempUnit2 = ownUnits[j];
                                // Since i < j, removing and reinserting at i leaves the j-th unit
                                // at j. The second pair then overwrites j with the old i-th unit,
                                // so the net effect is a swap.
                                ownUnits.RemoveAt(i);
                                ownUnits.Insert(i, tempUnit2);
                                ownUnits.RemoveAt(j);
                                ownUnits.Insert(j, tempUnit);
                            }
                        }
                    }

                    // Takes the maxTarget lowest-ratio allies from the front of the sorted list.
                    for(int i = 0; i < maxTarget; i++)
                    {
                        retunList.Add(ownUnits[i]);
                    }
                }else if(debuf.bufId.CompareTo("resurrection") == 0)
                {
                    // 사망자 부활
                    if(target != null)
                    {
                        // Resurrection goes only to the passed target, regardless of maxTarget; a
                        // null target gives an empty list.
                        retunList.Add(target);
                    }
                }else
                {
                    // Random pick without repeats. Example with 4 allies and maxTarget 2: the
                    // first index is drawn from bounds 0 and 3, that unit is removed, and the
                    // second draw uses bounds 0 and 2.
                    for(int i = 0; i < maxTarget; i++)
                    {
                        int count = ownUnits.size;
                        
                        int targetIndex = EVNEREN.ServerData.randomRange(0, count - 1);
                        
                        retunList.Add(ownUnits[targetIndex]);
                        
                        
                        
                        // 범위내의 유닛리스트에 삽입한 타겟을 제거하여 다시 뽑을때 겹치지 않게 만든다.
                        ownUnits.RemoveAt(targetIndex);
                    }   
                }
            }else
            {
                if(caster != null)
                {
                    // A count of 0 or less makes a buff self-targeted.
                    retunList.Add(caster);
                }
            }
        }else
        {
            int maxTarget = (int)debuf.value4;
            if(maxTarget > 0)
            {
                //  전체 공격
                BetterList<UnitManager> enemyTarget = getAllEnemy(caster);

                if(maxTarget >= 6 || maxTarget >= enemyTarget.size)
                {
                    retunList = enemyTarget;
                }else if(debuf.bufId.CompareTo("cooltime_back") == 0)
                {
                    // 액티브 스킬 우선  정렬
                    for(int i = 0; i < enemyTarget.size; i++)
                    {
                        for(int j = i + 1; j < enemyTarget.size; j++)
                        {
                            float ct0 = enemyTarget[i].skillController.CoolDelay;
                            float ct1 = enemyTarget[j].skillController.CoolDelay;

                            if((ct0 < ct1) || (!enemyTarget[i].IsUsingPassive && enemyTarget[j].IsUsingPassive))
                            {
                                // swap
                                UnitManager tempUnit = enemyTarget[i];
                                UnitManager tempUnit2 = enemyTarget[j];
                                enemyTarget.RemoveAt(i);
                                enemyTarget.Insert(i, tempUnit2);
                                enemyTarget.RemoveAt(j);
                                enemyTarget.Insert(j, tempUnit);

                                CCLog.Log("getBufTargetUnitList / order by list / i(" + enemyTarget[i].UnitId + " / " + ct0 + " / " + enemyTarget[i].IsUsingPassive + ") / j(" + enemyTarget[j].UnitId + " / " + ct1 + " / " + enemyTarget[j].IsUsingPassive + ")");
                            }
                        }
                    }

                    for(int i = 0; i < enemyTarget.size; i++)
                    {
                        CCLog.Log("getBufTargetUnitList / " + i + " / unit[" + enemyTarget[i].UnitId + "] / isUsingPassive[" + enemyTarget[i].IsUsingPassive + "]");
                    }

                    for(int i = 0; i < maxTarget; i++)
                    {
                        retunList.Add(enemyTarget[i]);
                    }
                }else
                {
                    for(int i = 0; i < maxTarget; i++)
                    {
                        int count = enemyTarget.size;
                        
                        // Same draw-and-remove scheme as the buff side, so no enemy is picked
                        // twice.
                        int targetIndex = EVNEREN.ServerData.randomRange(0, count - 1);
                        
                        retunList.Add(enemyTarget[targetIndex]);
                        
                        // 범위내의 유닛리스트에 삽입한 타겟을 제거하여 다시 뽑을때 겹치지 않게 만든다.
                        enemyTarget.RemoveAt(targetIndex);
                    }   
                }
            }else
            {
                if(target != null)
                {
                    // A single-target debuff hits only the given target; a null target gives an
                    // empty list.
                    retunList.Add(target);
                }   
            }
        }

        return retunList;
    }

    /// <summary>
    /// A null debuf does nothing. For each unit from getBufTargetUnitList, buffs roll with
    /// isBufSuccess(target, debuf) and debuffs with isDebufSuccess(caster, debuf, target), so only
    /// debuffs take the caster into account.
    /// </summary>
    protected void calculateOne(UnitManager caster, BufCompnentData debuf, UnitManager target)
    {
        if(debuf != null)
        {
            BetterList<UnitManager> targetUnitList = getBufTargetUnitList(caster, debuf, target);

            for(int i = 0; i < targetUnitList.size; i++)
            {
                UnitManager temp = targetUnitList[i];

                bool rs = false;
                if(debuf.isBuf)
                {
                    rs = UnitFactory.isBufSuccess(temp, debuf);
                }else
                {
                    rs = UnitFactory.isDebufSuccess(caster, debuf, temp);
                }
                
    
                // The state check comes after the roll, so dead or resurrection-pending units
                // still get rolled for but never receive the effect.
                if(rs == true && temp.currentState != UNIT_STATE.DEAD && temp.currentState != UNIT_STATE.WAITING_RESURRECTION)
                {
                    temp.bufOrDebufMotion(caster, debuf, false);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing for dead or resurrection-pending targets. Skills use the caster's three passive
    /// skill slots; normal attacks use the three normal slots. Each slot gets its matching hit
    /// effect path and creation effect path from the attack model.
    /// </summary>
    protected virtual void calculateAddDamage(UnitManager caster, AttackModel atkModel, UnitManager target)
    {
        if(target.currentState != UNIT_STATE.DEAD && target.currentState != UNIT_STATE.WAITING_RESURRECTION)
        {
            if(atkModel.isSkill)
            {
                // dobaek_skill
                string skill1addEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.SKILL_HIT1);
                string skill2addEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.SKILL_HIT2);
                string skill3addEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.SKILL_HIT3);
                
                string skill1AddCreateEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.SKILL1);
                string skill2AddCreateEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.SKILL2);
                string skill3AddCreateEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.SKILL3);
                
                calculateOneAddDamage(caster, caster.passiveManager.skillAttack1, target, atkModel, skill1addEffectPath, skill1AddCreateEffectPath);
                calculateOneAddDamage(caster, caster.passiveManager.skillAttack2, target, atkModel, skill2addEffectPath, skill2AddCreateEffectPath);
                calculateOneAddDamage(caster, caster.passiveManager.skillAttack3, target, atkModel, skill3addEffectPath, skill3AddCreateEffectPath);
                

                // Diagnostic logging only, for unit ids starting with "C0036"; it does not change
                // damage.
                if(caster.UnitId.StartsWith("C0036"))
                {
                    CCLog.Log("C0036 / active add damage / count[" + caster.pasBufModel.queenActiveDamageCount + "] / val[" + caster.pasBufModel.queenActiveDamageRate + "]");
                }

                // C0036 처리
                //패시브 스킬 액티브 추가 공격력
                if(caster.pasBufModel.queenActiveDamageCount > 0 && caster.pasBufModel.queenActiveDamageRate > 0)
                {
                    float addDamagePer = caster.pasBufModel.queenActiveDamageCount * caster.pasBufModel.queenActiveDamageRate;
                    
                    setExtraDamage(addDamagePer, BufCompnentData.INVOKE.NONE, null, null);

                    CCLog.Log("C0036 / active add damage / count[" + caster.pasBufModel.queenActiveDamageCount + "] * val[" + caster.pasBufModel.queenActiveDamageRate + "] = add[" + addDamagePer + "]");
                }
            }else
            {
                // dobaek_normal
                string normal1addEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.NORMAL_HIT1);
                string normal2addEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.NORMAL_HIT2);
                string normal3addEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.NORMAL_HIT3);
                
                string normal1AddCreateEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.NORMAL1);
                string normal2AddCreateEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.NORMAL2);
                string normal3AddCreateEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.NORMAL3);

                calculateOneAddDamage(caster, caster.passiveManager.normalAttack1, target, atkModel, normal1addEffectPath, normal1AddCreateEffectPath);
                calculateOneAddDamage(caster, caster.passiveManager.normalAttack2, target, atkModel, normal2addEffectPath, normal2AddCreateEffectPath);
                calculateOneAddDamage(caster, caster.passiveManager.normalAttack3, target, atkModel, normal3addEffectPath, normal3AddCreateEffectPath);
            }
        }   
    }
    
    private bool isManaRegen = false;
    protected bool isExtraDamageLabel = false;
    
    /// <summary>
    /// Pending extra-hit values filled by setExtraDamage, setHpPerDamage and setVampDamage.
    /// </summary>
    private float extraDamagePer = 0;
    private int extraTrueDamage = 0;
    
    private float aniPerDamage;
    private float aniPerDamageBonusTime;
    private float extraVampPer;
    private BufCompnentData.INVOKE extraDamageInvoke;
    
    private string extraHitEffect;
    private string extraAddEffectPath;

    private EnemySkillWarningManager enemySkillWarningManager;
    
    private int shotSkillNum;

    /// <summary>
    /// Turns one stack buff into an extra-damage setting by its bufId; a null data does nothing.
    /// Scaled values use value + valueUp * (bufLevel - 1).
    /// </summary>
    protected void calculateStackAddDamage(BufCompnentData data, AttackModel atkModel)
    {
        if(data != null)
        {
            string addEffectPath = null;
            switch (data.bufId)
            {
                // stack_ignore_rate and stack_alma pass a zero percentage to the three-argument
                // setExtraDamage, and only when value1 is positive.
                case "stack_ignore_rate":
                    {
                        if (data.value1 > 0)
                        {
                            setExtraDamage(0, BufCompnentData.INVOKE.NONE, null);
                        }
                        break;
                    }
                case "stack_ani_per_damage":
                    {
                        // Example: value1 0.2, valueUp1 0.05, bufLevel 3 gives 0.2 + 0.05 * 2 =
                        // 0.3. Duration scales the same way with durationUp.
                        float damagePer = data.value1 + data.valueUp1 * (data.bufLevel - 1);
                        float time = data.duration + data.durationUp * (data.bufLevel - 1);
                        setHpPerDamage(damagePer, time, BufCompnentData.INVOKE.NONE, null);
                        break;
                    }
                case "stack_vamp":
                    {
                        float vamp = data.value1 + data.valueUp1 * (data.bufLevel - 1);
                        // The vamp setting gets the stack hit effect path so the drain hit shows
                        // that effect.
                        setVampDamage(vamp, BufCompnentData.INVOKE.NONE, atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.STACK_HIT));
                        break;
                    }
                case "stack_alma":
                    {
                        if (data.value1 > 0)
                        {
                            setExtraDamage(0, BufCompnentData.INVOKE.NONE, null);
                        }
                        break;
                    }
                default :
                    {
                        if (data.value1 > 0)
                        {
                            // Same level scaling as above. The stack hit effect is used as the hit
                            // effect, and the stack creation effect (the only use of
                            // addEffectPath) is passed alongside it.
                            float addDamagePer = data.value1 + (data.bufLevel -1) * data.valueUp1;
                            string stackHitEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.STACK_HIT);
                            addEffectPath = atkModel.getAddEffectPath(AttackModel.ADD_EFFECT_TYPE.STACK);
                            setExtraDamage(addDamagePer, BufCompnentData.INVOKE.NONE, stackHitEffectPath, addEffectPath);
                        }
                        break;
                    }
            }
        }
    }

    private GameObject transcendanceAuraObj;

    protected bool isSkillTypeShield = false;

    protected bool isSkillTypeHeal = false;
    protected bool isSkillTypeDotHeal = false;
    protected int healValue = 0;
    
    protected int manaHealValue = 0;

    protected bool isSkillTypeManaHeal = false;
    protected bool isSkillTypeManaDotHeal = false;
    
    protected bool isSkillTypeCoolTimeReduce = false;
    protected bool isSkillTypeToggleUseManaPerSec = false;
    protected bool isSkillTypeToggleUseManaPerAtt = false;

    /// <summary>
    /// Public field behind CurrentState; code reads and writes it both directly and through the
    /// property.
    /// </summary>
    public UNIT_STATE currentState;

    protected bool isEnemyShotSkill = false;
    protected bool enemyCanUseSkillOnNextFrame = false;

    protected int enemySkillShotCount;
    protected float enemySkillShotDelta = 10f;

    protected bool isPvpUnit = false;
    
    protected int _logMaxDamage = 0;
    
    private int _logMaxAtk = 0;
    private int _logDef = 0;

    protected playerCostume costumeModel = null;

    protected GameObject countDownCriEffectObj;

    protected GameObject skillCancelImmuneEffectObj; // 스킬 캔슬 저항 이펙트

    // 쿨타임 버프 이펙트
    protected int cooltimeDiminishedCount = 0;
    private GameObject cooltimeBufEffectObj;

    protected int currentSkillNum = 0;
    private SuperArmorEffectManager superArmorMgr;

    protected GameObject shieldEffectObj;

    protected BetterList<GameObject> speedUpEffectList;
    protected BetterList<GameObject> atkUpEffectList;
    protected BetterList<GameObject> atkDownEffectList;

    protected GameObject invincibleEffectObj;

    protected GameObject charmEffectObj;

    protected GameObject destoryDebufEffectObj;

    protected GameObject evadeupEffectObj;

    /// <summary>
    /// Created at construction, so it is never null; keyed lookups of buff effect objects go
    /// through it.
    /// </summary>
    System.Collections.Hashtable bufEffectObjHash = new System.Collections.Hashtable();

    protected bool isHitMovingInAirNow = false;
    protected bool isHitMoving = false;

    private bool isPerfectCancelPause = false;
    protected bool isShowPerfectCancelEffect = false;
    private float perfectCancelStartTime = 0f;

    private UnitManager perfectCancelEnemy;
    protected bool isPerfectCancelZoomOuted = true;

    protected bool isSkillPauseRegister = false;

    protected Vector3 previousPos;
    protected bool isCheckApproachUnit = false;

    private GameObject queenBufObj;

    protected int pauseFrameCounter = 0;

    /// <summary>
    /// Start at -1, a value no current-to-max ratio of non-negative amounts can take.
    /// </summary>
    private float prevHPRatio = -1f;
    private float prevManaRatio = -1f;

    private Spine.TrackEntry resurrectionAni;
}
