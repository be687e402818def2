/*
 * Copies a unit's combined buff state into public fields, which Unity shows in the Inspector while
 * the game runs. Start finds the UnitManager on the same GameObject and takes a first snapshot.
 * refreshAllBufValue merges the unit's pasBufModel and bufModel into these fields and then arms a
 * one-second countdown. Update runs that countdown and calls refreshAllBufValue again when it
 * expires, and that call re-arms it. The fields are copies, not live links: a change in either
 * model appears here only at the next refresh, and any value edited in the Inspector is
 * overwritten then.
 */
using UnityEngine;

public class DevAllBufInspector : MonoBehaviour
{
    /// <summary>
    /// Set by refreshAllBufValue and cleared by Update just before the next refresh; while it is
    /// false, Update does nothing, so no refresh happens until Start has run once.
    /// </summary>
    private bool isUpdateValue =false;
    /// <summary>
    /// Seconds left until the next refresh; refreshAllBufValue resets it to 1 and Update subtracts
    /// each frame's Time.deltaTime from it.
    /// </summary>
    private float deltaTime =0;
    /// <summary>
    /// Found once in Start and not reassigned here; when it is null, refreshAllBufValue leaves
    /// every public field at its previous value but still re-arms the timer.
    /// </summary>
    private UnitManager parentUnit;

    /// <summary>
    /// Each public field below is written by refreshAllBufValue; unless noted there, a number is
    /// the sum of the matching value in the passive and the current buff model, and a bool is true
    /// when either model has it set.
    /// </summary>
    public int unitMaxHp; public float unitMaxHpRatio;	public int unitMaxMana;	public float unitMaxManaRatio;
    public int rageGain; public int maxAtk;	public int minAtk;	public int mDef;	public int pDef;	public float skillDamageUpRatio;	public float instantSkillDamageUpRatio;
    /// <summary>
    /// atkSpeed also adds the unit's calculatedAtkSpeed. atkSpeedDown copies only the passive
    /// model's pasUniqueAtkSpeedDown, so it can differ from the pasUniqueAtkSpeedDown field further
    /// down, which sums both models.
    /// </summary>
    public float criRate;	public float ignoreRate;	public float atkSpeed;	public float atkSpeedDown;
    public float vamp;	public float vampOnce;	public int hpGen;	public float hpRatioGen;
    public int manaGen;	public float manaRatioGen;	public int needMpReduce;	public float needMpRatioReduce;
    public float maxCoolTimeReduceRatio;	public float maxCoolTimeReduce;
    /// <summary>
    /// pasSkillDamageDownRatio is filled from the models' skillDamageDownRatio, not from a field
    /// with its own name.
    /// </summary>
    public float normalDamageUpRatio;	public float instantNormalDamageUpRatio;	public float pasNormalDamageDownRatio;	public float pasSkillDamageDownRatio; public float pasNormalDamageUpRatio;
public float pasAllDamageDownRatio;	public float normalDamageDownRatio;	public float allDamageDownRatio;	public float berserkDamageUpRatio;	public float berserkDefDownRatio; public float pDamageDownRatio;	public float mDamageDownRatio;	public float pasPDamageDownRatio;	public float pasMDamageDownRatio;
public float pasHitRatio;	public float pasRecvHealRatio; public float sumAtkUpRatio;	public float sumAtkUpDuration;	public float sumAtkUpSuccessRate;
    public float pasSumAtkRatio;	public bool isStartNormalAtk; public float sumCoolDownSeconds;	public float sumCoolDownMin;	public float manaPerCriUpRate;
    public float sumHitRatioDown;	public int atkPerEnemyCount;	public int speedPerEnemyCount;	public float weakRate;
    /// <summary>
    /// healUpRatio is copied from the current buff model alone; the passive model's value is not
    /// added.
    /// </summary>
    public float pasHealUpRatio;	public float healUpRatio;	public float evadeUpRatio;	public float pasTrueDamage;
    public float pasSkillIgnoreRate;	public float pasAllEffectTimeDownRate; public float pasStunAddDmgWeakRate; public float pasParalAddDmgWeakRate;
    public float pasFrozenAddDmgWeakRate; public float pasPoisonAddDmgWeakRate;
    public float pasBurnAddDmgWeakRate; public float pasBleedAddDmgWeakRate;public float pasFearAddDmgWeakRate;	public float pasAddDmgWeakRate ;
    public float pasDecreaseStunAddDmgRate ; public float pasDecreaseParalAddDmgRate ;
    public float pasDecreaseFrozenAddDmgRate; public float pasDecreasePoisonAddDmgRate ;
    public float pasDecreaseBurnAddDmgRate ; public float pasDecreaseBleedAddDmgRate;public float pasDecreaseFearAddDmgRate;	public float pasDecreaseAddDmgRate ;
    public float pasStunAddDmgRate ; public float pasParalAddDmgRate ;
    public float pasFrozenAddDmgRate; public float pasPoisonAddDmgRate ;
    public float pasBurnAddDmgRate ; public float pasBleedAddDmgRate;public float pasFearAddDmgRate;	public float pasAddDmgRate ;
    public int resurrectionHp;	public int pasResurrectionCount;	public float debufSecondUp;
    public float pasCriDamageDown;	public int hpBumpUpVal;	public float normalFrozenRate;	public float normalFrozenDuration;	public bool isFoundNormalFrozenAttack;
    public float skillStunDuration;	public float coldWaveRate;	public float frozenSecondUp;	public int queenPoisonCount;
    public float queenDamageDown;	public float queenDamageUp;	public float pasUniqueCriRateDown;	public float pasUniqueIgnoreRateDown;
    public float pasUniqueAtkSpeedDown;	public float pasDotDamageUpRate;	public float pasUniqueDotImmuneDownRate;	public float pasUniqueShieldDownRate;
    public float blindRange;	public float decreaseIgnoreRate;	public float skillPerfectGuardRate;	public float pasBleedingImmuneDownVal;
    /// <summary>
    /// moveSpeedRate and slowRate, with coolTimeSlowRate below, come from getter methods on the
    /// current buff model rather than from a sum, so they show whatever those getters compute.
    /// </summary>
    public float pasPirelioCoolReduceRate;	public float electricShockRate;	public float moveSpeedRate;	public float slowRate;
    public float coolTimeSlowRate;
    public bool isReplaceHeal;	public float replaceHealRate;	public float replaceHealSuccessRate;	public float armorBreakRate;
    public int shieldVal;
    /// <summary>
    /// Immunity flags are ORed: pass false with cont true gives true here, and only both false
    /// gives false.
    /// </summary>
    public bool isAllImmune;	public bool isStunImmune;	public bool isParalImmune;	public bool isFrozenImmune;	public bool isSilenceImmune;	public bool isPoisonImmune;
    public bool isBurnImmune;	public bool isBleedImmune;	public bool isDownImmune;	public bool isCancelImmune;	public bool isKnockbackImmune;	public bool isFearImmune;
    public bool isMezeImmune;	public bool isStoneCurseImmune;	public bool isSuperArmor;	public bool isIgnoreParalImmune;	public bool isProvoke; public float allImmuneSuccessRate;
/// <summary>
/// Per-effect success rates are plain sums of both models, and nothing here clamps them, so two 0.6
/// entries show as 1.2.
/// </summary>
public float stunImmuneSuccessRate ;
public float paralImmuneSuccessRate ;
public float frozenImmuneSuccessRate ;
public float silenceImmuneSuccessRate ;
public float poisonImmuneSuccessRate ;
public float burnImmuneSuccessRate ;
public float bleedImmuneSuccessRate ;
public float downImmuneSuccessRate ;
public float cancelImmuneSuccessRate ;
public float knockbackImmuneSuccessRate ;
public float fearImmuneSuccessRate ;
public float stoneCurseImmuneSuccessRate ;

    /// <summary>
    /// Like the rates above, each sum...Val field adds the passive and current values with no
    /// clamping.
    /// </summary>
    public float sumAllImmuneSuccessVal; public float sumStunImmuneSuccessVal; public float sumParalImmuneSuccessVal; public float sumFrozenImmuneSuccessVal; public float sumSilenceImmuneSuccessVal; public float sumPoisonImmuneSuccessVal;
    public float sumBurnImmuneSuccessVal; public float sumBleedImmuneSuccessVal; public float sumDownImmuneSuccessVal; public float sumCancelImmuneSuccessVal; public float sumKnockbackImmuneSuccessVal; public float sumFearImmuneSuccessVal;
    public float sumStoneCurseImmuneSuccessVal;
    /// <summary>
    /// Status flags ORed across both models, except the two noted at the end of refreshAllBufValue.
    /// </summary>
    public bool	isSilence;	public bool	isParalize;	public bool	isStun;	public bool	isFrozen;	public bool	isBurn;	public bool	isDotExplosion;	public bool	isPoison;	public bool	isScarPoison;	public bool	isBleeding;
public bool	isInvincible;	public bool	isFear;	public bool	isStoneCurse;	public bool	isWeak;	public bool	isForceSkillCancel;
public bool	isSlow;	public bool	isCoolTimeSlow;	public bool	isAniPerDamage;	public bool	isJulianaParalize;	public bool	isBlind;


    // Use this for initialization
    void Start () {
        // GetComponent looks only on this GameObject, so this component must sit beside the
        // UnitManager; the first refresh here is also what arms the timer that Update waits on.
        parentUnit = GetComponent<UnitManager>();
        refreshAllBufValue();
    }

    /// <summary>
    /// Counts down once armed and refreshes when the remainder drops below zero. With a steady 0.25
    /// s frame, the first four frames take it to 0.75, 0.5, 0.25 and 0 without firing, because 0 is
    /// not below 0, and the fifth frame reaches -0.25 and refreshes.
    /// </summary>
    void Update()
    {
        if (isUpdateValue)
        {
            deltaTime -= Time.deltaTime;
            if (deltaTime < 0)
            {
                // The flag must be cleared before the call, because refreshAllBufValue sets it
                // back to true; clearing it afterwards would stop all later refreshes.
                isUpdateValue = false;
                refreshAllBufValue();
            }
        }
    }

    /// <summary>
    /// Rebuilds every public field from the two models on each call, so values never accumulate
    /// across refreshes; the only state it carries forward is the timer it arms at the end.
    /// </summary>
    void refreshAllBufValue()
    {
        // Without a UnitManager nothing is read, but control still falls through to the timer
        // reset.
        if (parentUnit != null)
        {
            // Both models are read on each call instead of being cached, so a model object
            // replaced on the UnitManager is picked up at the next refresh.
            UnitBufModel pass = parentUnit.pasBufModel;
            // pass and cont are the two inputs to every line below; most values are pass plus
            // cont, so pass.maxAtk 30 and cont.maxAtk 12 show as maxAtk 42.
            UnitBufModel cont = parentUnit.bufModel;

            unitMaxHp = pass.unitMaxHp + cont.unitMaxHp;unitMaxHpRatio = pass.unitMaxHpRatio + cont.unitMaxHpRatio;unitMaxMana = pass.unitMaxMana + cont.unitMaxMana;unitMaxManaRatio = pass.unitMaxManaRatio + cont.unitMaxManaRatio;
    rageGain = pass.rageGain + cont.rageGain; maxAtk = pass.maxAtk + cont.maxAtk;minAtk = pass.minAtk + cont.minAtk;mDef = pass.mDef + cont.mDef;pDef = pass.pDef + cont.pDef;skillDamageUpRatio = pass.skillDamageUpRatio + cont.skillDamageUpRatio;instantSkillDamageUpRatio = pass.instantSkillDamageUpRatio + cont.instantSkillDamageUpRatio;
    // atkSpeed is a three-way total: the base calculatedAtkSpeed from commonModel plus both buff
    // models' atkSpeed, so a base of 1.0 with 0.2 and 0.1 shows 1.3.
    criRate = pass.criRate + cont.criRate;	ignoreRate = pass.ignoreRate + cont.ignoreRate;	atkSpeed = parentUnit.commonModel.calculatedAtkSpeed + pass.atkSpeed + cont.atkSpeed; atkSpeedDown = pass.pasUniqueAtkSpeedDown;
    vamp = pass.vamp + cont.vamp;	vampOnce = pass.vampOnce + cont.vampOnce;	hpGen = pass.hpGen + cont.hpGen;	hpRatioGen = pass.hpRatioGen + cont.hpRatioGen;
    manaGen = pass.manaGen + cont.manaGen;	manaRatioGen = pass.manaRatioGen + cont.manaRatioGen;	needMpReduce = pass.needMpReduce + cont.needMpReduce;	needMpRatioReduce = pass.needMpRatioReduce + cont.needMpRatioReduce;
    maxCoolTimeReduceRatio = pass.maxCoolTimeReduceRatio + cont.maxCoolTimeReduceRatio;	maxCoolTimeReduce = pass.maxCoolTimeReduce + cont.maxCoolTimeReduce;
    // The fourth assignment reads skillDamageDownRatio from both models into
    // pasSkillDamageDownRatio, so that inspector field does not track any pasSkillDamageDownRatio
    // the models may hold.
    normalDamageUpRatio = pass.normalDamageUpRatio + cont.normalDamageUpRatio;	instantNormalDamageUpRatio = pass.instantNormalDamageUpRatio + cont.instantNormalDamageUpRatio;	pasNormalDamageDownRatio = pass.pasNormalDamageDownRatio + cont.pasNormalDamageDownRatio;	pasSkillDamageDownRatio = pass.skillDamageDownRatio + cont.skillDamageDownRatio; pasNormalDamageUpRatio = pass.pasNormalDamageUpRatio + cont.pasNormalDamageUpRatio;
    pasAllDamageDownRatio = pass.pasAllDamageDownRatio + cont.pasAllDamageDownRatio;	normalDamageDownRatio = pass.normalDamageDownRatio + cont.normalDamageDownRatio;	allDamageDownRatio = pass.allDamageDownRatio + cont.allDamageDownRatio;	berserkDamageUpRatio = pass.berserkDamageUpRatio + cont.berserkDamageUpRatio;	berserkDefDownRatio = pass.berserkDefDownRatio + cont.berserkDefDownRatio; pDamageDownRatio = pass.pDamageDownRatio + cont.pDamageDownRatio;	mDamageDownRatio = pass.mDamageDownRatio + cont.mDamageDownRatio;	pasPDamageDownRatio = pass.pasPDamageDownRatio + cont.pasPDamageDownRatio;	pasMDamageDownRatio = pass.pasMDamageDownRatio + cont.pasMDamageDownRatio;
    pasHitRatio = pass.pasHitRatio + cont.pasHitRatio;	pasRecvHealRatio = pass.pasRecvHealRatio + cont.pasRecvHealRatio; sumAtkUpRatio = pass.sumAtkUpRatio + cont.sumAtkUpRatio;	sumAtkUpDuration = pass.sumAtkUpDuration + cont.sumAtkUpDuration;	sumAtkUpSuccessRate = pass.sumAtkUpSuccessRate + cont.sumAtkUpSuccessRate;
    // isStartNormalAtk is ORed like the other bools on this and later lines, while its neighbours
    // are summed.
    pasSumAtkRatio = pass.pasSumAtkRatio + cont.pasSumAtkRatio;	isStartNormalAtk = pass.isStartNormalAtk || cont.isStartNormalAtk; sumCoolDownSeconds = pass.sumCoolDownSeconds + cont.sumCoolDownSeconds;	sumCoolDownMin = pass.sumCoolDownMin + cont.sumCoolDownMin;	manaPerCriUpRate = pass.manaPerCriUpRate + cont.manaPerCriUpRate;
    sumHitRatioDown = pass.sumHitRatioDown + cont.sumHitRatioDown;	atkPerEnemyCount = pass.atkPerEnemyCount + cont.atkPerEnemyCount;	speedPerEnemyCount = pass.speedPerEnemyCount + cont.speedPerEnemyCount;	weakRate = pass.weakRate + cont.weakRate;
    pasHealUpRatio = pass.pasHealUpRatio + cont.pasHealUpRatio;	healUpRatio = cont.healUpRatio;	evadeUpRatio = pass.evadeUpRatio + cont.evadeUpRatio;	pasTrueDamage = pass.pasTrueDamage + cont.pasTrueDamage;	
        // The WeakRate group that starts at the end of this line sums both models field by field
        // in a fixed status order: Stun, Paral, Frozen, Poison, Burn, Bleed, Fear, then the
        // unprefixed total.
        pasSkillIgnoreRate = pass.pasSkillIgnoreRate + cont.pasSkillIgnoreRate;	pasAllEffectTimeDownRate = pass.pasAllEffectTimeDownRate + cont.pasAllEffectTimeDownRate; pasStunAddDmgWeakRate = pass.pasStunAddDmgWeakRate + cont.pasStunAddDmgWeakRate ;
pasParalAddDmgWeakRate = pass.pasParalAddDmgWeakRate + cont.pasParalAddDmgWeakRate ;
pasFrozenAddDmgWeakRate = pass.pasFrozenAddDmgWeakRate + cont.pasFrozenAddDmgWeakRate ;
                pasPoisonAddDmgWeakRate = pass.pasPoisonAddDmgWeakRate + cont.pasPoisonAddDmgWeakRate;
pasBurnAddDmgWeakRate = pass.pasBurnAddDmgWeakRate + cont.pasBurnAddDmgWeakRate ;
pasBleedAddDmgWeakRate = pass.pasBleedAddDmgWeakRate + cont.pasBleedAddDmgWeakRate ;
pasFearAddDmgWeakRate = pass.pasFearAddDmgWeakRate + cont.pasFearAddDmgWeakRate ;
pasAddDmgWeakRate = pass.pasAddDmgWeakRate + cont.pasAddDmgWeakRate ;
// The Decrease group follows the same order; it is summed on its own and is not subtracted from
// the group above or the one below.
pasDecreaseStunAddDmgRate = pass.pasDecreaseStunAddDmgRate + cont.pasDecreaseStunAddDmgRate ;
pasDecreaseParalAddDmgRate = pass.pasDecreaseParalAddDmgRate + cont.pasDecreaseParalAddDmgRate ;
pasDecreaseFrozenAddDmgRate = pass.pasDecreaseFrozenAddDmgRate + cont.pasDecreaseFrozenAddDmgRate ;
pasDecreasePoisonAddDmgRate = pass.pasDecreasePoisonAddDmgRate + cont.pasDecreasePoisonAddDmgRate ;
pasDecreaseBurnAddDmgRate = pass.pasDecreaseBurnAddDmgRate + cont.pasDecreaseBurnAddDmgRate ;
pasDecreaseBleedAddDmgRate = pass.pasDecreaseBleedAddDmgRate + cont.pasDecreaseBleedAddDmgRate ;
pasDecreaseFearAddDmgRate = pass.pasDecreaseFearAddDmgRate + cont.pasDecreaseFearAddDmgRate ;
pasDecreaseAddDmgRate = pass.pasDecreaseAddDmgRate + cont.pasDecreaseAddDmgRate ;
// The plain AddDmgRate group repeats the same order again and is likewise independent of the two
// groups before it.
pasStunAddDmgRate = pass.pasStunAddDmgRate + cont.pasStunAddDmgRate ;
pasParalAddDmgRate = pass.pasParalAddDmgRate + cont.pasParalAddDmgRate ;
pasFrozenAddDmgRate = pass.pasFrozenAddDmgRate + cont.pasFrozenAddDmgRate ;
                pasPoisonAddDmgRate = pass.pasPoisonAddDmgRate + cont.pasPoisonAddDmgRate;
pasBurnAddDmgRate = pass.pasBurnAddDmgRate + cont.pasBurnAddDmgRate ;
pasBleedAddDmgRate = pass.pasBleedAddDmgRate + cont.pasBleedAddDmgRate ;
pasFearAddDmgRate = pass.pasFearAddDmgRate + cont.pasFearAddDmgRate ;
pasAddDmgRate = pass.pasAddDmgRate + cont.pasAddDmgRate ;


        resurrectionHp = pass.resurrectionHp + cont.resurrectionHp;	pasResurrectionCount = pass.pasResurrectionCount + cont.pasResurrectionCount;	debufSecondUp = pass.debufSecondUp + cont.debufSecondUp;
    pasCriDamageDown = pass.pasCriDamageDown + cont.pasCriDamageDown;	hpBumpUpVal = pass.hpBumpUpVal + cont.hpBumpUpVal;	normalFrozenRate = pass.normalFrozenRate + cont.normalFrozenRate;	normalFrozenDuration = pass.normalFrozenDuration + cont.normalFrozenDuration;	isFoundNormalFrozenAttack = pass.isFoundNormalFrozenAttack || cont.isFoundNormalFrozenAttack;
    skillStunDuration = pass.skillStunDuration + cont.skillStunDuration;	coldWaveRate = pass.coldWaveRate + cont.coldWaveRate;	frozenSecondUp = pass.frozenSecondUp + cont.frozenSecondUp;	queenPoisonCount = pass.queenPoisonCount + cont.queenPoisonCount;
    queenDamageDown = pass.queenDamageDown + cont.queenDamageDown;	queenDamageUp = pass.queenDamageUp + cont.queenDamageUp;	pasUniqueCriRateDown = pass.pasUniqueCriRateDown + cont.pasUniqueCriRateDown;	pasUniqueIgnoreRateDown = pass.pasUniqueIgnoreRateDown + cont.pasUniqueIgnoreRateDown;
    // The last two assignments on this line ignore the current buff model, as do
    // pasBleedingImmuneDownVal and pasPirelioCoolReduceRate on the next two lines, so a value set
    // only in bufModel never shows in them.
    pasUniqueAtkSpeedDown = pass.pasUniqueAtkSpeedDown + cont.pasUniqueAtkSpeedDown;	pasDotDamageUpRate = pass.pasDotDamageUpRate + cont.pasDotDamageUpRate;	pasUniqueDotImmuneDownRate = pass.pasUniqueDotImmuneDownRate;	pasUniqueShieldDownRate = pass.pasUniqueShieldDownRate;
    blindRange = pass.blindRange + cont.blindRange;	decreaseIgnoreRate = pass.decreaseIgnoreRate + cont.decreaseIgnoreRate;	skillPerfectGuardRate = pass.skillPerfectGuardRate + cont.skillPerfectGuardRate;	pasBleedingImmuneDownVal = pass.pasBleedingImmuneDownVal;
    // These getters on cont are called again on every refresh, so whatever work they do runs about
    // once a second while this component is active.
    pasPirelioCoolReduceRate = pass.pasPirelioCoolReduceRate;	electricShockRate = pass.electricShockRate + cont.electricShockRate;	moveSpeedRate = cont.getMoveSpeedRate();	slowRate = cont.getSlowRate();	
    coolTimeSlowRate = cont.getCoolTimeSlowRate();
    // isReplaceHeal is ORed, while its rate and success rate are added, so one model can turn the
    // flag on while both contribute to the numbers.
    isReplaceHeal = pass.isReplaceHeal || cont.isReplaceHeal;	replaceHealRate = pass.replaceHealRate + cont.replaceHealRate;	replaceHealSuccessRate = pass.replaceHealSuccessRate + cont.replaceHealSuccessRate;	armorBreakRate = pass.armorBreakRate + cont.armorBreakRate;	
        shieldVal = pass.shieldVal + cont.shieldVal;
        isAllImmune= pass.isAllImmune|| cont.isAllImmune; isStunImmune= pass.isStunImmune|| cont.isStunImmune; isParalImmune= pass.isParalImmune|| cont.isParalImmune; isFrozenImmune= pass.isFrozenImmune|| cont.isFrozenImmune; isSilenceImmune= pass.isSilenceImmune|| cont.isSilenceImmune; isPoisonImmune= pass.isPoisonImmune|| cont.isPoisonImmune;
    isBurnImmune= pass.isBurnImmune|| cont.isBurnImmune; isBleedImmune= pass.isBleedImmune|| cont.isBleedImmune; isDownImmune= pass.isDownImmune|| cont.isDownImmune; isCancelImmune= pass.isCancelImmune|| cont.isCancelImmune; isKnockbackImmune= pass.isKnockbackImmune|| cont.isKnockbackImmune; isFearImmune= pass.isFearImmune|| cont.isFearImmune;
    isMezeImmune= pass.isMezeImmune|| cont.isMezeImmune; isStoneCurseImmune= pass.isStoneCurseImmune|| cont.isStoneCurseImmune; isSuperArmor= pass.isSuperArmor|| cont.isSuperArmor; isIgnoreParalImmune= pass.isIgnoreParalImmune|| cont.isIgnoreParalImmune; isProvoke= pass.isProvoke|| cont.isProvoke;
            // Success rates are summed separately from the immunity flags above, so a rate can be
            // nonzero while the matching flag is false.
            allImmuneSuccessRate = pass.allImmuneSuccessRate + cont.allImmuneSuccessRate;
stunImmuneSuccessRate = pass.stunImmuneSuccessRate + cont.stunImmuneSuccessRate;
paralImmuneSuccessRate = pass.paralImmuneSuccessRate + cont.paralImmuneSuccessRate;
frozenImmuneSuccessRate = pass.frozenImmuneSuccessRate + cont.frozenImmuneSuccessRate;
silenceImmuneSuccessRate = pass.silenceImmuneSuccessRate + cont.silenceImmuneSuccessRate;
                poisonImmuneSuccessRate = pass.poisonImmuneSuccessRate + cont.poisonImmuneSuccessRate;
burnImmuneSuccessRate = pass.burnImmuneSuccessRate + cont.burnImmuneSuccessRate;
bleedImmuneSuccessRate = pass.bleedImmuneSuccessRate + cont.bleedImmuneSuccessRate;
downImmuneSuccessRate = pass.downImmuneSuccessRate + cont.downImmuneSuccessRate;
cancelImmuneSuccessRate = pass.cancelImmuneSuccessRate + cont.cancelImmuneSuccessRate;
knockbackImmuneSuccessRate = pass.knockbackImmuneSuccessRate + cont.knockbackImmuneSuccessRate;
fearImmuneSuccessRate = pass.fearImmuneSuccessRate + cont.fearImmuneSuccessRate;
            stoneCurseImmuneSuccessRate = pass.stoneCurseImmuneSuccessRate + cont.stoneCurseImmuneSuccessRate;

            sumAllImmuneSuccessVal= pass.sumAllImmuneSuccessVal+ cont.sumAllImmuneSuccessVal; sumStunImmuneSuccessVal= pass.sumStunImmuneSuccessVal+ cont.sumStunImmuneSuccessVal; sumParalImmuneSuccessVal= pass.sumParalImmuneSuccessVal+ cont.sumParalImmuneSuccessVal; sumFrozenImmuneSuccessVal= pass.sumFrozenImmuneSuccessVal+ cont.sumFrozenImmuneSuccessVal;
    sumSilenceImmuneSuccessVal= pass.sumSilenceImmuneSuccessVal+ cont.sumSilenceImmuneSuccessVal; sumPoisonImmuneSuccessVal= pass.sumPoisonImmuneSuccessVal+ cont.sumPoisonImmuneSuccessVal; sumBurnImmuneSuccessVal= pass.sumBurnImmuneSuccessVal+ cont.sumBurnImmuneSuccessVal;sumBleedImmuneSuccessVal= pass.sumBleedImmuneSuccessVal+ cont.sumBleedImmuneSuccessVal;
    sumDownImmuneSuccessVal= pass.sumDownImmuneSuccessVal+ cont.sumDownImmuneSuccessVal; sumCancelImmuneSuccessVal= pass.sumCancelImmuneSuccessVal+ cont.sumCancelImmuneSuccessVal; sumKnockbackImmuneSuccessVal= pass.sumKnockbackImmuneSuccessVal+ cont.sumKnockbackImmuneSuccessVal; sumFearImmuneSuccessVal= pass.sumFearImmuneSuccessVal+ cont.sumFearImmuneSuccessVal;
            sumStoneCurseImmuneSuccessVal = pass.sumStoneCurseImmuneSuccessVal + cont.sumStoneCurseImmuneSuccessVal;
isSilence = pass.isSilence || cont.isSilence;
isParalize = pass.isParalize || cont.isParalize;
isStun = pass.isStun || cont.isStun;
            isFrozen = pass.isFrozen || cont.isFrozen;
            isBurn = pass.isBurn || cont.isBurn;
            isDotExplosion = pass.isDotExplosion || cont.isDotExplosion;
isPoison = pass.isPoison || cont.isPoison;
isScarPoison = pass.isScarPoison || cont.isScarPoison;
isBleeding = pass.isBleeding || cont.isBleeding;
isInvincible = pass.isInvincible || cont.isInvincible;
isFear = pass.isFear || cont.isFear;
isStoneCurse = pass.isStoneCurse || cont.isStoneCurse;
isWeak = pass.isWeak || cont.isWeak;
isForceSkillCancel = pass.isForceSkillCancel || cont.isForceSkillCancel;
isSlow = pass.isSlow || cont.isSlow;
isCoolTimeSlow = pass.isCoolTimeSlow || cont.isCoolTimeSlow;
isAniPerDamage = pass.isAniPerDamage || cont.isAniPerDamage;
            // These two read cont only, so a passive model that sets either one has no effect on
            // this view.
            isJulianaParalize = cont.isJulianaParalize;
            isBlind = cont.isBlind;



        }

        // Re-armed on every call, including when parentUnit is null, so the component keeps
        // polling about once a second for as long as it is enabled.
        deltaTime = 1;
        isUpdateValue = true;



    }

}
