/*
 * Holds one unit's server data and works out its combat stats from it. setUnitInfo (or the
 * narrower setItemInfoOnly, setEnemyInfo and setSummonMonsterInfo) fills the identity, weapon row,
 * trained equipment, accessories, zodiac and runes from a JSON entry and the tables in ServerData.
 * calculateUnitStat then builds the unitOnly values from the stat table row, the weapon row and
 * the worn weapon items, adds the accessory, rune, statup and costume parts, applies the enemy
 * multipliers and the guild war penalty, and writes the calculated values, battlePoint and full hp
 * and mana. The statup sums are reset only by equipItemStatSet, so that call must come before
 * calculateUnitStat; setUnitInfo makes it. The other per-source sums are rebuilt on each
 * calculateUnitStat.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// One unit as the player (or an enemy) holds it: what the server sends about it (id, grade, level,
/// equipment, runes, accessories, zodiac) and the stats that calculateUnitStat works out from that
/// and the data tables. The values that matter to the game are kept through
/// ServerData.xorOperateFunc like the other models, so they are only written through their
/// properties; the constructor stores every one of them once.
/// </summary>
public class UnitCommonModel
{
	#region guarded values
	/// <summary>
	/// Every guarded value uses this pattern: the field holds what xorOperateFunc returned for the
	/// value, and the getter passes the field through the same function again. The casts are
	/// unboxings, so the call must hand back a boxed value of the field's own type, or the cast
	/// throws InvalidCastException.
	/// </summary>
	private long _serverId;
	public long serverId { get { return (long)ServerData.xorOperateFunc(_serverId); } set { _serverId = (long)ServerData.xorOperateFunc(value); } }
	private string _unitId;
	public string unitId {
		// The string property differs from the others only in its null handling: a null result
		// stays null instead of being turned into text.
		get { object decoded = ServerData.xorOperateFunc(_unitId); return decoded != null ? decoded.ToString() : null; }
		set { object encoded = ServerData.xorOperateFunc(value); _unitId = encoded != null ? encoded.ToString() : null; }
	}
	private int _grade;
	public int grade { get { return (int)ServerData.xorOperateFunc(_grade); } set { _grade = (int)ServerData.xorOperateFunc(value); } }
	/// <summary>
	/// setUnitInfo raises this to grade when the server sends a lower value, so maxGrade is never
	/// below grade after that call.
	/// </summary>
	private int _maxGrade;
	public int maxGrade { get { return (int)ServerData.xorOperateFunc(_maxGrade); } set { _maxGrade = (int)ServerData.xorOperateFunc(value); } }
	private int _level;
	/// <summary>
	/// calculateUnitStat grows the four base stats by level - 1 (plus secondLevel), so level 1
	/// means no growth.
	/// </summary>
	public int level { get { return (int)ServerData.xorOperateFunc(_level); } set { _level = (int)ServerData.xorOperateFunc(value); } }
	private int _transcendance;
	/// <summary>
	/// Read as text and parsed; a missing or non-numeric value stores 0.
	/// </summary>
	public int transcendance { get { return (int)ServerData.xorOperateFunc(_transcendance); } set { _transcendance = (int)ServerData.xorOperateFunc(value); } }
	private int _weapon_enchantLevel;
	/// <summary>
	/// Together with unitId this forms the key of the weapon row in setMarkModel, so it must be set
	/// before that call.
	/// </summary>
	public int weapon_enchantLevel { get { return (int)ServerData.xorOperateFunc(_weapon_enchantLevel); } set { _weapon_enchantLevel = (int)ServerData.xorOperateFunc(value); } }
	private long _currentExp;
	public long currentExp { get { return (long)ServerData.xorOperateFunc(_currentExp); } set { _currentExp = (long)ServerData.xorOperateFunc(value); } }
	private long _maxExp;
	/// <summary>
	/// Looked up in ServerData.expTable by getMaxExpOf; 0 when grade or level falls outside the
	/// table.
	/// </summary>
	public long maxExp { get { return (long)ServerData.xorOperateFunc(_maxExp); } set { _maxExp = (long)ServerData.xorOperateFunc(value); } }
	private int _skillLevel;
	public int skillLevel { get { return (int)ServerData.xorOperateFunc(_skillLevel); } set { _skillLevel = (int)ServerData.xorOperateFunc(value); } }
	private int _passiveLevel1;
	public int passiveLevel1 { get { return (int)ServerData.xorOperateFunc(_passiveLevel1); } set { _passiveLevel1 = (int)ServerData.xorOperateFunc(value); } }
	private int _passiveLevel2;
	public int passiveLevel2 { get { return (int)ServerData.xorOperateFunc(_passiveLevel2); } set { _passiveLevel2 = (int)ServerData.xorOperateFunc(value); } }
	private int _passiveLevel3;
	public int passiveLevel3 { get { return (int)ServerData.xorOperateFunc(_passiveLevel3); } set { _passiveLevel3 = (int)ServerData.xorOperateFunc(value); } }
	private int _currentHp;
	/// <summary>
	/// calculateUnitStat overwrites this with calculatedUnitMaxHp, as it does currentMana with
	/// calculatedMaxMana.
	/// </summary>
	public int currentHp { get { return (int)ServerData.xorOperateFunc(_currentHp); } set { _currentHp = (int)ServerData.xorOperateFunc(value); } }
	private int _currentMana;
	public int currentMana { get { return (int)ServerData.xorOperateFunc(_currentMana); } set { _currentMana = (int)ServerData.xorOperateFunc(value); } }

	/// <summary>
	/// The results of calculateUnitStat; they stay 0 until it runs with a non-null stat row.
	/// </summary>
	private int _calculatedUnitMaxHp;
	public int calculatedUnitMaxHp { get { return (int)ServerData.xorOperateFunc(_calculatedUnitMaxHp); } set { _calculatedUnitMaxHp = (int)ServerData.xorOperateFunc(value); } }
	private int _calculatedUnitAtk;
	public int calculatedUnitAtk { get { return (int)ServerData.xorOperateFunc(_calculatedUnitAtk); } set { _calculatedUnitAtk = (int)ServerData.xorOperateFunc(value); } }
	private int _calculatedMaxAtk;
	public int calculatedMaxAtk { get { return (int)ServerData.xorOperateFunc(_calculatedMaxAtk); } set { _calculatedMaxAtk = (int)ServerData.xorOperateFunc(value); } }
	private int _calculatedMinAtk;
	public int calculatedMinAtk { get { return (int)ServerData.xorOperateFunc(_calculatedMinAtk); } set { _calculatedMinAtk = (int)ServerData.xorOperateFunc(value); } }
	private int _calculatedUnitPDef;
	public int calculatedUnitPDef { get { return (int)ServerData.xorOperateFunc(_calculatedUnitPDef); } set { _calculatedUnitPDef = (int)ServerData.xorOperateFunc(value); } }
	private int _calculatedUnitMDef;
	public int calculatedUnitMDef { get { return (int)ServerData.xorOperateFunc(_calculatedUnitMDef); } set { _calculatedUnitMDef = (int)ServerData.xorOperateFunc(value); } }
	private int _calculatedMaxMana;
	public int calculatedMaxMana { get { return (int)ServerData.xorOperateFunc(_calculatedMaxMana); } set { _calculatedMaxMana = (int)ServerData.xorOperateFunc(value); } }
	/// <summary>
	/// The float values go through the same function and are unboxed as float.
	/// </summary>
	private float _calculatedAtkSpeed;
	public float calculatedAtkSpeed { get { return (float)ServerData.xorOperateFunc(_calculatedAtkSpeed); } set { _calculatedAtkSpeed = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedCriRate;
	public float calculatedCriRate { get { return (float)ServerData.xorOperateFunc(_calculatedCriRate); } set { _calculatedCriRate = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedCriDamRate;
	public float calculatedCriDamRate { get { return (float)ServerData.xorOperateFunc(_calculatedCriDamRate); } set { _calculatedCriDamRate = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedHitRate;
	public float calculatedHitRate { get { return (float)ServerData.xorOperateFunc(_calculatedHitRate); } set { _calculatedHitRate = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedEvadeRate;
	public float calculatedEvadeRate { get { return (float)ServerData.xorOperateFunc(_calculatedEvadeRate); } set { _calculatedEvadeRate = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedIgnoreRate;
	public float calculatedIgnoreRate { get { return (float)ServerData.xorOperateFunc(_calculatedIgnoreRate); } set { _calculatedIgnoreRate = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedWeakRate;
	public float calculatedWeakRate { get { return (float)ServerData.xorOperateFunc(_calculatedWeakRate); } set { _calculatedWeakRate = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedDotRegist;
	public float calculatedDotRegist { get { return (float)ServerData.xorOperateFunc(_calculatedDotRegist); } set { _calculatedDotRegist = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedStunRegist;
	public float calculatedStunRegist { get { return (float)ServerData.xorOperateFunc(_calculatedStunRegist); } set { _calculatedStunRegist = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedDebufRegist;
	public float calculatedDebufRegist { get { return (float)ServerData.xorOperateFunc(_calculatedDebufRegist); } set { _calculatedDebufRegist = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedRegistIgnore;
	public float calculatedRegistIgnore { get { return (float)ServerData.xorOperateFunc(_calculatedRegistIgnore); } set { _calculatedRegistIgnore = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedPierceRegist;
	public float calculatedPierceRegist { get { return (float)ServerData.xorOperateFunc(_calculatedPierceRegist); } set { _calculatedPierceRegist = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedCancelRegist;
	public float calculatedCancelRegist { get { return (float)ServerData.xorOperateFunc(_calculatedCancelRegist); } set { _calculatedCancelRegist = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedVamp;
	public float calculatedVamp { get { return (float)ServerData.xorOperateFunc(_calculatedVamp); } set { _calculatedVamp = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedHpGen;
	public float calculatedHpGen { get { return (float)ServerData.xorOperateFunc(_calculatedHpGen); } set { _calculatedHpGen = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedManaGen;
	public float calculatedManaGen { get { return (float)ServerData.xorOperateFunc(_calculatedManaGen); } set { _calculatedManaGen = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedNeedManaDown;
	public float calculatedNeedManaDown { get { return (float)ServerData.xorOperateFunc(_calculatedNeedManaDown); } set { _calculatedNeedManaDown = (float)ServerData.xorOperateFunc(value); } }
	private float _calculatedSkillCooltimeDown;
	public float calculatedSkillCooltimeDown { get { return (float)ServerData.xorOperateFunc(_calculatedSkillCooltimeDown); } set { _calculatedSkillCooltimeDown = (float)ServerData.xorOperateFunc(value); } }
	private int _battlePoint;
	/// <summary>
	/// The power figure of calculateUnitStat, built from the values after multipliers and penalty.
	/// </summary>
	public int battlePoint { get { return (int)ServerData.xorOperateFunc(_battlePoint); } set { _battlePoint = (int)ServerData.xorOperateFunc(value); } }
	#endregion

	#region plain values
	/// <summary>The server entry the model was read from.</summary>
	public JToken token;
	public long previousMaxExp;
	/// <summary>Unit type from the stat table ("tanker", "short", ...), set by calculateUnitStat.</summary>
	public string type;
	/// <summary>
	/// Copied from the stat table row by setTableInfo and again by calculateUnitStat.
	/// </summary>
	public int weaponType;
	/// <summary>"STAGE", "TRAINING", "GUILDWARDEFENSE" or null: what the unit is busy with.</summary>
	public string currentTeam;
	public bool isLock;
	public bool isMercenery;
	public bool isEventUnit;
	public bool isIllusion;
	public bool isSummonUnit;
	public int summonUnitIndex;
	/// <summary>
	/// Set from the entry's "limit": a limit of 2 opens the first two and leaves the third closed;
	/// 0 or a missing key closes all three.
	/// </summary>
	public bool isAccOpen1;
	public bool isAccOpen2;
	public bool isAccOpen3;
	public int transcendanceStuffLevel;
	public int transcendanceStuffGrade;

	// Ranged attack settings, written by UnitFactory.setRangeDefaultProperty.
	public float rangeObjAppearTime;
	public float rangeObjAppearTimeOriginal;
	public float rangeObjAppearTimeAfterExtraAttackStart;
	public float rangeObjStayDelay;
	public int rangeObjSpeed;
	public int skillRangeObjSpeed;
	public int skillAimObjSpeed;
	public float rangeStartX;
	public float rangeStartY;
	public float rangeStartZ;
	public float skillRangeStartX;
	public float skillRangeStartY;
	public float extraAttackStartX;
	public float extraAttackStartY;
	/// <summary>
	/// Defaults of 1 so a unit with no ranged settings keeps its normal scale.
	/// </summary>
	public float rangeScale = 1f;
	public float skillRangeScale = 1f;
	public float bulletHeight;
	public float skillObjStayDelay;
	public float maxAimTime;
	public bool isChargingUnit;
	public bool isAimControlUnit;
	public bool isUpgradeAimAI;
	public bool isToggleControlUnit;
	public bool isSkillToggleControlUnit;
	public bool isToggleCancelNoEffectUnit;
	public bool isHoldControlUnit;
	public bool isShowBossSkillWarning;
	public bool isDefaultStackEffect;

	// Enemy entries of a stage or raid.
	public string enemyRole;
	public float appearSec;
	public float appearX;
	public float appearY;
	/// <summary>
	/// setUnitInfo keeps 1 when the entry's scale is missing, zero or negative.
	/// </summary>
	public float enemyScale = 1f;
	/// <summary>
	/// Every reader sets this to unitId; an enemy entry with a non-empty "atkunitid" replaces it.
	/// </summary>
	public string enemyAttackModelUnitId;
	public float enemySkillCoolTime;
	public float enemySkillFirstTime;
	/// <summary>
	/// Added to level - 1 as extra growth in calculateUnitStat, so it may be fractional.
	/// </summary>
	private float secondLevel;
	/// <summary>
	/// These two multipliers apply only when above 0, so the default 0 means unscaled stats.
	/// </summary>
	private float enemyHpMultiple;
	private float enemyAttackMultiple;
	/// <summary>The guild war "debuff" in percent handed to setUnitInfo.</summary>
	private int statPenalty;

	// God jail: what is left of the unit from the last fight (-1: nothing saved) and the enemy
	// multipliers of the floor.
	public int godjailSavedHp = -1;
	public int godjailSavedMana = -1;
	public float godjailSavedSkillCoolTime = -1f;
	public float godjailEnemyHpMultiflier = 1f;
	public float godjailEnemyMpMultiflier = 1f;
	public float godjailEnemyAtkSpeedMultiflier = 1f;
	public float godjailEnemyDamageMultiflier = 1f;
	public float godjailEnemyDefMultiflier = 1f;
	public float godjailEnemySkillCoolMultiflier = 1f;
	public float godjailEnemyDotRegistMultiflier = 1f;
	public float godjailEnemyCCRegistMultiflier = 1f;

	// Equipment.
	/// <summary>The weapon row of the unit's enchant level, with its own copies of the six items.</summary>
	public MarkItemModel markModel;
	/// <summary>
	/// The constructor creates all four, but setUnitInfo only calls init on them (from
	/// "equipitem1", "equipitem2", "equipitem3" and "equipitem5") when the stat table has a row for
	/// the unit and grade.
	/// </summary>
	public UnitStatUpModel statupAtkModel;
	public UnitStatUpModel statupDefModel;
	public UnitStatUpModel statupMdefModel;
	public UnitStatUpModel statupHpModel;
	/// <summary>
	/// Null when the slot's entry is missing or is not a JSON object.
	/// </summary>
	public InvenAccessoryModel accessory_item1;
	public InvenAccessoryModel accessory_item2;
	public InvenAccessoryModel accessory_item3;
	public InvenAccessoryModel accessory_item4;
	public InvenAccessoryModel accessory_item5;
	public InvenAccessoryModel accessory_item6;
	/// <summary>The server id of the accessory worn in each slot, 0 for none.</summary>
	public long accessory_id1 { get { return accessoryId(accessory_item1); } }
	public long accessory_id2 { get { return accessoryId(accessory_item2); } }
	public long accessory_id3 { get { return accessoryId(accessory_item3); } }
	public long accessory_id4 { get { return accessoryId(accessory_item4); } }
	public long accessory_id5 { get { return accessoryId(accessory_item5); } }
	public long accessory_id6 { get { return accessoryId(accessory_item6); } }

	// Zodiac and runes.
	public string zodiacId;
	public string zodiacName;
	public string zodiacBgName;
	public string zodiacSlot1, zodiacSlot2, zodiacSlot3, zodiacSlot4, zodiacSlot5, zodiacSlot6, zodiacSlot7;
	public string zodiacSlot8, zodiacSlot9, zodiacSlot10, zodiacSlot11, zodiacSlot12, zodiacSlot13, zodiacSlot14;
	/// <summary>
	/// Kept as the raw array of the entry, with no further reading here.
	/// </summary>
	public JArray zodiacList;
	/// <summary>
	/// Filled by setRuneModel from each rune's own slotNum; a slot named twice keeps the later
	/// rune.
	/// </summary>
	public RuneModel runeModel1, runeModel2, runeModel3, runeModel4, runeModel5, runeModel6, runeModel7;
	public RuneModel runeModel8, runeModel9, runeModel10, runeModel11, runeModel12, runeModel13, runeModel14;
	/// <summary>
	/// The set bonuses are the starting values of every rune sum in sumRunes.
	/// </summary>
	public RuneSetOptionModel runeSetModel;
	#endregion

	#region stat parts (filled by calculateUnitStat)
	/// <summary>Growth per level of the four base stats for the current grade.</summary>
	public float calculatedIncUnitMaxHp, calculatedIncUnitAtk, calculatedIncUnitPDef, calculatedIncUnitMDef;

	/// <summary>
	/// The unit's own stats: the stat table at its level, the weapon row and the weapon items. The
	/// mark_item part is the weapon items alone, so unitOnly - mark_item is what the level and weapon
	/// give.
	/// </summary>
	public int unitOnlyMaxHp, unitOnlyAtk, unitOnlyMaxAtk, unitOnlyMinAtk, unitOnlyPDef, unitOnlyMDef, unitOnlyMaxMana;
	public float unitOnlyCriRate, unitOnlyCriDamRate, unitOnlyHitRate, unitOnlyEvadeRate, unitOnlyIgnoreRate, unitOnlyWeakRate;
	public float unitOnlyDotRegist, unitOnlyStunRegist, unitOnlyDebufRegist, unitOnlyRegistIgnore, unitOnlyPierceRegist, unitOnlyCancelRegist;
	public float unitOnlyAtkSpeed, unitOnlyVamp, unitOnlyHpGen, unitOnlyManaGen;

	/// <summary>
	/// Only the equipped weapon items, rebuilt by sumMarkItems at the start of each
	/// calculateUnitStat.
	/// </summary>
	public int mark_itemUnitMaxHp, mark_itemUnitAtk, mark_itemMaxAtk, mark_itemMinAtk, mark_itemUnitPDef, mark_itemUnitMDef, mark_itemMaxMana;
	public float mark_itemCriRate, mark_itemCriDamRate, mark_itemHitRate, mark_itemEvadeRate, mark_itemIgnoreRate, mark_itemWeakRate;
	public float mark_itemDotRegist, mark_itemStunRegist, mark_itemDebufRegist, mark_itemRegistIgnore, mark_itemPierceRegist, mark_itemCancelRegist;
	public float mark_itemAtkSpeed, mark_itemVamp, mark_itemHpGen, mark_itemManaGen;

	/// <summary>
	/// All six worn accessories, rebuilt by sumAccessories inside calculateUnitStat.
	/// </summary>
	public int accessory_itemUnitMaxHp, accessory_itemUnitAtk, accessory_itemMaxAtk, accessory_itemMinAtk, accessory_itemUnitPDef, accessory_itemUnitMDef, accessory_itemMaxMana;
	public float accessory_itemCriRate, accessory_itemCriDamRate, accessory_itemHitRate, accessory_itemEvadeRate, accessory_itemIgnoreRate, accessory_itemWeakRate;
	public float accessory_itemDotRegist, accessory_itemStunRegist, accessory_itemDebufRegist, accessory_itemRegistIgnore, accessory_itemPierceRegist, accessory_itemCancelRegist;
	public float accessory_itemAtkSpeed, accessory_itemVamp, accessory_itemHpGen, accessory_itemManaGen;
	/// <summary>
	/// Private because only calculatedNeedManaDown and calculatedSkillCooltimeDown read them.
	/// </summary>
	private float accessory_itemNeedManaDown, accessory_itemSkillCooltimeDown;

	/// <summary>Runes in the zodiac slots plus the rune set bonuses.</summary>
	public int rune_itemUnitMaxHp, rune_itemUnitAtk, rune_itemMaxAtk, rune_itemMinAtk, rune_itemUnitPDef, rune_itemUnitMDef, rune_itemMaxMana;
	public float rune_itemCriRate, rune_itemCriDamRate, rune_itemHitRate, rune_itemEvadeRate, rune_itemIgnoreRate, rune_itemWeakRate;
	public float rune_itemDotRegist, rune_itemStunRegist, rune_itemDebufRegist, rune_itemRegistIgnore, rune_itemPierceRegist, rune_itemCancelRegist;
	public float rune_itemAtkSpeed, rune_itemVamp, rune_itemHpGen, rune_itemManaGen, rune_itemNeedManaDown, rune_itemSkillCooltimeDown, rune_itemSkillDamage;

	/// <summary>The four trained equipment slots (statup models), summed by equipItemStatSet.</summary>
	public int statupUnitPDef;
	/// <summary>
	/// Kept between calls and zeroed only by equipItemStatSet, so calculateUnitStat reuses the last
	/// sums.
	/// </summary>
	private int statupUnitMaxHp, statupUnitAtk, statupUnitMDef, statupMaxMana;
	private float statupCriRate, statupCriDamRate, statupHitRate, statupEvadeRate, statupAtkSpeed;
	#endregion

	/// <summary>
	/// Writes every guarded value through its property, so each backing field holds something the
	/// setter produced and each getter reads back the intended default. The weapon row, statup
	/// models and rune set are made non-null here so the readers and sums can use them at once.
	/// </summary>
	public UnitCommonModel()
	{
		serverId = 0;
		unitId = string.Empty;
		grade = 1;
		maxGrade = 1;
		level = 1;
		transcendance = 0;
		weapon_enchantLevel = 0;
		currentExp = 0;
		maxExp = 0;
		skillLevel = 0;
		passiveLevel1 = 0;
		passiveLevel2 = 0;
		passiveLevel3 = 0;
		currentHp = 0;
		currentMana = 0;
		calculatedUnitMaxHp = 0;
		calculatedUnitAtk = 0;
		calculatedMaxAtk = 0;
		calculatedMinAtk = 0;
		calculatedUnitPDef = 0;
		calculatedUnitMDef = 0;
		calculatedMaxMana = 0;
		calculatedAtkSpeed = 0;
		calculatedCriRate = 0;
		calculatedCriDamRate = 0;
		calculatedHitRate = 0;
		calculatedEvadeRate = 0;
		calculatedIgnoreRate = 0;
		calculatedWeakRate = 0;
		calculatedDotRegist = 0;
		calculatedStunRegist = 0;
		calculatedDebufRegist = 0;
		calculatedRegistIgnore = 0;
		calculatedPierceRegist = 0;
		calculatedCancelRegist = 0;
		calculatedVamp = 0;
		calculatedHpGen = 0;
		calculatedManaGen = 0;
		calculatedNeedManaDown = 0;
		calculatedSkillCooltimeDown = 0;
		battlePoint = 0;
		// A blank row rather than null, so sumMarkItems and equipCheck start from an object with
		// nothing equipped.
		markModel = blankMarkModel();
		statupAtkModel = new UnitStatUpModel();
		statupDefModel = new UnitStatUpModel();
		statupMdefModel = new UnitStatUpModel();
		statupHpModel = new UnitStatUpModel();
		runeSetModel = new RuneSetOptionModel(null);
	}

	#region reading server data
	/// <summary>
	/// Reads one unit entry of the server. isEnemy also reads the stage fields of an enemy entry
	/// (role, appearance, skill timing, multipliers); statPenalty is the guild war debuff in percent
	/// that lowers the unit's stats.
	/// </summary>
	public void setUnitInfo(JToken token, bool isEnemy = false, int statPenalty = 0)
	{
		// Both are stored before the null check, so a null token still records the penalty and
		// clears the old token while leaving every other value as it was.
		this.token = token;
		this.statPenalty = statPenalty;
		if (token == null) {
			return;
		}
		// Json.NET's Value returns the type's default for a missing key, so an absent field reads
		// as 0, false or null.
		serverId = token.Value<long>("id");
		unitId = token.Value<string>("unitid");
		grade = token.Value<int>("grade");
		maxGrade = token.Value<int>("maxgrade");
		if (maxGrade < grade) {
			maxGrade = grade;
		}
		level = token.Value<int>("level");
		currentExp = token.Value<long>("exp");
		int tempInt;
		// Parsed from text so both a number and a numeric string work; "3" gives 3, anything
		// unparsable gives 0.
		int.TryParse(token.Value<string>("transcendance"), out tempInt);
		transcendance = tempInt;
		weapon_enchantLevel = token.Value<int>("weaponenlev");
		skillLevel = token.Value<int>("skilllevel");
		passiveLevel1 = token.Value<int>("passivelevel1");
		passiveLevel2 = token.Value<int>("passivelevel2");
		passiveLevel3 = token.Value<int>("passivelevel3");
		// Only the exact text "true" locks the unit; CompareTo is case-sensitive, so other
		// spellings leave it unlocked.
		isLock = token.Value<string>("islock") != null && token.Value<string>("islock").CompareTo("true") == 0;
		currentTeam = token.Value<string>("contents");
		isMercenery = token.Value<bool>("mercenary");
		isEventUnit = token.Value<int>("isevent") == 1;
		int limit = token.Value<int>("limit");
		isAccOpen1 = limit >= 1;
		isAccOpen2 = limit >= 2;
		isAccOpen3 = limit >= 3;
		transcendanceStuffLevel = token.Value<int>("tstufflevel");
		transcendanceStuffGrade = token.Value<int>("tstuffgrade");
		// Uses the grade and level read just above; setMarkModel below likewise needs unitId and
		// weapon_enchantLevel already in place.
		maxExp = getMaxExpOf(grade, level);
		setTableInfo();
		setMarkModel(token);

		// The stat table key is unitId followed by grade, e.g. "u1" and grade 3 give "u13";
		// without a row the statup models keep their earlier state.
		if (!string.IsNullOrEmpty(unitId) && ServerData.unitidGrade2UnitBaseStatModelHash[unitId + grade] != null) {
			statupAtkModel.init(token.Value<JToken>("equipitem1"), this);
			statupDefModel.init(token.Value<JToken>("equipitem2"), this);
			statupMdefModel.init(token.Value<JToken>("equipitem3"), this);
			statupHpModel.init(token.Value<JToken>("equipitem5"), this);
		}
		// Run here so the statup sums match the models just read, ready for calculateUnitStat.
		equipItemStatSet();

		// Each slot is replaced on every call, so a slot the server now sends empty becomes null.
		accessory_item1 = readAccessory(token, 1);
		accessory_item2 = readAccessory(token, 2);
		accessory_item3 = readAccessory(token, 3);
		accessory_item4 = readAccessory(token, 4);
		accessory_item5 = readAccessory(token, 5);
		accessory_item6 = readAccessory(token, 6);

		// setZodiac returns early when the entry has no zodiac object, leaving the earlier zodiac
		// values.
		setZodiac(token.Value<JToken>("zodiac"));
		zodiacList = token.Value<JArray>("zodiaclist");
		// Runes are placed by the slot each one names; slots not named in the list are left as
		// they were.
		JArray runeList = token.Value<JArray>("runelist");
		if (runeList != null) {
			for (int i = 0; i < runeList.Count; i++) {
				RuneModel rune = new RuneModel(runeList[i]);
				setRuneModel(rune.slotNum, rune);
			}
		}
		runeSetModel = new RuneSetOptionModel(token.Value<JArray>("runeset"));

		// Set for every unit before the enemy branch, so own units point at their own id.
		enemyAttackModelUnitId = unitId;
		if (isEnemy) {
			enemyRole = token.Value<string>("role");
			appearSec = token.Value<float>("appearsec");
			appearX = token.Value<float>("appearx");
			appearY = token.Value<float>("appeary");
			float scale = token.Value<float>("scale");
			// A scale of 0.8 is used as is; 0 or a missing value falls back to 1.
			enemyScale = scale > 0 ? scale : 1f;
			string atkUnitId = token.Value<string>("atkunitid");
			if (!string.IsNullOrEmpty(atkUnitId)) {
				enemyAttackModelUnitId = atkUnitId;
			}
			enemySkillCoolTime = token.Value<float>("skillcooltime");
			enemySkillFirstTime = token.Value<float>("skillfirsttime");
			// Read only for enemy entries; for other units these keep their earlier values, which
			// start at 0 and so mean no scaling.
			secondLevel = token.Value<float>("secondlevel");
			enemyHpMultiple = token.Value<float>("hpmultiple");
			enemyAttackMultiple = token.Value<float>("atkmultiple");
		}
	}

	/// <summary>
	/// Reads only what the weapon items need (unit id, enchant level and which of the six items are
	/// equipped), for screens that check every unit for a free item slot.
	/// </summary>
	public void setItemInfoOnly(JToken token)
	{
		// Does not check for a null token and does not touch maxExp, accessories or runes.
		this.token = token;
		unitId = token.Value<string>("unitid");
		grade = token.Value<int>("grade");
		level = token.Value<int>("level");
		weapon_enchantLevel = token.Value<int>("weaponenlev");
		setMarkModel(token);
	}

	/// <summary>
	/// A unit that is not owned (encyclopedia, shop, drop preview): id, grade as text and level,
	/// with nothing equipped.
	/// </summary>
	public void setEnemyInfo(string unitId, string grade, int level)
	{
		int tempGrade;
		// A grade that does not parse becomes 0, which then gives maxExp 0 and looks up the stat
		// row under grade 0.
		int.TryParse(grade, out tempGrade);
		this.unitId = unitId;
		this.grade = tempGrade;
		this.maxGrade = tempGrade;
		this.level = level;
		enemyAttackModelUnitId = unitId;
		maxExp = getMaxExpOf(tempGrade, level);
		setTableInfo();
		// A null token marks every weapon item as not equipped.
		setMarkModel(null);
	}

	/// <summary>
	/// A unit called up in battle by another one: it takes the caster's grade, level and weapon and
	/// the caster's enemy multipliers.
	/// </summary>
	public void setSummonMonsterInfo(string unitId, int grade, int level, int weaponEnchantLevel, bool isEnemy,
	                                 float secondLevel, float hpMultiple, float attackMultiple, bool isIllusion = false)
	{
		// The summoned unit copies the caster's grade, level, weapon and multipliers; type and
		// weaponType come later from calculateUnitStat.
		this.unitId = unitId;
		this.grade = grade;
		this.maxGrade = grade;
		this.level = level;
		this.weapon_enchantLevel = weaponEnchantLevel;
		this.secondLevel = secondLevel;
		this.enemyHpMultiple = hpMultiple;
		this.enemyAttackMultiple = attackMultiple;
		this.isIllusion = isIllusion;
		this.isSummonUnit = true;
		enemyAttackModelUnitId = unitId;
		setMarkModel(null);
	}

	private long getMaxExpOf(int grade, int level)
	{
		// The table is indexed [grade - 1, level]: grade 2 and level 10 read row 1, column 10. Any
		// index outside the table, or no table, gives 0.
		long[,] table = ServerData.expTable;
		if (table != null && grade >= 1 && grade <= table.GetLength(0) && level >= 0 && level < table.GetLength(1)) {
			return table[grade - 1, level];
		}
		return 0;
	}

	/// <summary>
	/// Copies the weapon row of the unit's enchant level and its six items, so that each unit keeps
	/// its own equipped flags ("item1".."item6" of the entry, 1 when worn).
	/// </summary>
	private void setMarkModel(JToken token)
	{
		// The key is unitId followed by the enchant level, e.g. "u1" and level 2 give "u12"; no
		// row falls back to a blank one.
		MarkItemModel row = ServerData.unitidEnchantLevel2MarkItemModelHash[unitId + weapon_enchantLevel] as MarkItemModel;
		if (row == null) {
			markModel = blankMarkModel();
			return;
		}
		// Each item is cloned before its isEquip flag is written, so the flag is set on objects
		// this unit owns and not on the table's row.
		markModel = row.createCloneItemModel(row);
		markModel.item1 = copyItem(row.item1, token, "item1");
		markModel.item2 = copyItem(row.item2, token, "item2");
		markModel.item3 = copyItem(row.item3, token, "item3");
		markModel.item4 = copyItem(row.item4, token, "item4");
		markModel.item5 = copyItem(row.item5, token, "item5");
		markModel.item6 = copyItem(row.item6, token, "item6");
	}

	/// <summary>A weapon row with nothing in it, stored through its properties.</summary>
	private static MarkItemModel blankMarkModel()
	{
		// Every guarded property of the row is written, for the same reason as in the constructor.
		MarkItemModel m = new MarkItemModel();
		m.unitId = string.Empty;
		m.enchantLevel = 0;
		m.maxMana = 0; m.baseMaxHp = 0; m.baseAtk = 0; m.maxAtk = 0; m.minAtk = 0; m.basePDef = 0; m.baseMDef = 0;
		m.criRate = 0; m.criDamRate = 0; m.hitRate = 0; m.evadeRate = 0; m.ignoreRate = 0; m.weakRate = 0;
		m.dotRegist = 0; m.stunRegist = 0; m.debufRegist = 0; m.registIgnore = 0; m.pierceRegist = 0; m.cancelRegist = 0;
		m.atkSpeed = 0; m.vamp = 0; m.hpGen = 0; m.manaGen = 0;
		m.itemid1 = string.Empty; m.itemid2 = string.Empty; m.itemid3 = string.Empty;
		m.itemid4 = string.Empty; m.itemid5 = string.Empty; m.itemid6 = string.Empty;
		return m;
	}

	/// <summary>Type and weapon type of the unit's row in the stat table, when there is one.</summary>
	private void setTableInfo()
	{
		// A unit with no row keeps the type and weaponType it had.
		UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[unitId + grade] as UnitBaseStatModel;
		if (stat != null) {
			type = stat.type;
			weaponType = stat.weaponType;
		}
	}

	private BaseItemModel copyItem(BaseItemModel item, JToken token, string key)
	{
		// A missing item in the row stays missing in the copy.
		if (item == null) {
			return null;
		}
		BaseItemModel copy = item.createCloneItemModel(item);
		// Equipped only when the entry's value under that key is exactly 1; a null token gives
		// false.
		copy.isEquip = token != null && token.Value<int>(key) == 1;
		return copy;
	}

	private static long accessoryId(InvenAccessoryModel acc)
	{
		return acc != null ? acc.serverid : 0;
	}

	private InvenAccessoryModel readAccessory(JToken token, int slot)
	{
		JToken acc = token.Value<JToken>("accessory" + slot);
		// A slot holding a number, text or null counts as empty.
		if (acc == null || acc.Type != JTokenType.Object) {
			return null;
		}
		return new InvenAccessoryModel(acc);
	}

	private void setZodiac(JToken zodiac)
	{
		if (zodiac == null || zodiac.Type != JTokenType.Object) {
			return;
		}
		zodiacId = zodiac.Value<string>("zodiacId");
		// The zodiac name is stored already translated through Lang.
		zodiacName = Lang.getString(zodiac.Value<string>("name"), false);
		zodiacBgName = zodiac.Value<string>("bg");
		zodiacSlot1 = zodiac.Value<string>("slot1");
		zodiacSlot2 = zodiac.Value<string>("slot2");
		zodiacSlot3 = zodiac.Value<string>("slot3");
		zodiacSlot4 = zodiac.Value<string>("slot4");
		zodiacSlot5 = zodiac.Value<string>("slot5");
		zodiacSlot6 = zodiac.Value<string>("slot6");
		zodiacSlot7 = zodiac.Value<string>("slot7");
		zodiacSlot8 = zodiac.Value<string>("slot8");
		zodiacSlot9 = zodiac.Value<string>("slot9");
		zodiacSlot10 = zodiac.Value<string>("slot10");
		zodiacSlot11 = zodiac.Value<string>("slot11");
		zodiacSlot12 = zodiac.Value<string>("slot12");
		zodiacSlot13 = zodiac.Value<string>("slot13");
		zodiacSlot14 = zodiac.Value<string>("slot14");
	}

	private void setRuneModel(int slot, RuneModel rune)
	{
		// A slot outside 1 to 14 drops the rune without an error.
		switch (slot) {
		case 1: runeModel1 = rune; break;
		case 2: runeModel2 = rune; break;
		case 3: runeModel3 = rune; break;
		case 4: runeModel4 = rune; break;
		case 5: runeModel5 = rune; break;
		case 6: runeModel6 = rune; break;
		case 7: runeModel7 = rune; break;
		case 8: runeModel8 = rune; break;
		case 9: runeModel9 = rune; break;
		case 10: runeModel10 = rune; break;
		case 11: runeModel11 = rune; break;
		case 12: runeModel12 = rune; break;
		case 13: runeModel13 = rune; break;
		case 14: runeModel14 = rune; break;
		}
	}
	#endregion

	#region checks and enemy values
	/// <summary>True when a weapon item slot is empty and the unit's level is high enough to fill it.</summary>
	public bool equipCheck()
	{
		// A null row counts as no free slot.
		if (markModel == null) {
			return false;
		}
		return canEquip(markModel.item1) || canEquip(markModel.item2) || canEquip(markModel.item3)
			|| canEquip(markModel.item4) || canEquip(markModel.item5) || canEquip(markModel.item6);
	}

	private bool canEquip(BaseItemModel item)
	{
		// Example: an unequipped item with needLevel 30 on a level 25 unit gives false; at level
		// 30 it gives true.
		return item != null && !item.isEquip && item.needLevel <= level;
	}

	public float getSecondLevel()
	{
		return secondLevel;
	}

	public float getEnemyHpMultiple()
	{
		return enemyHpMultiple;
	}

	public float getEnemyAttackMultiple()
	{
		return enemyAttackMultiple;
	}

	/// <summary>The share of its stats that a unit keeps under the guild war debuff, 0 when there is none.</summary>
	public float getGuildwarStatPenalty()
	{
		// Returns the kept share: a penalty of 20 gives 0.8. A penalty of 0 or less returns 0,
		// which calculateUnitStat reads as no penalty.
		if (statPenalty <= 0) {
			return 0f;
		}
		return (100 - statPenalty) / 100f;
	}
	#endregion

	#region calculations
	/// <summary>
	/// Sums the bonuses of the four trained equipment slots; calculateUnitStat adds them.
	/// </summary>
	public void equipItemStatSet()
	{
		// Zeroed first so repeated calls do not add the same bonuses twice.
		statupUnitMaxHp = 0; statupUnitAtk = 0; statupUnitPDef = 0; statupUnitMDef = 0; statupMaxMana = 0;
		statupCriRate = 0; statupCriDamRate = 0; statupHitRate = 0; statupEvadeRate = 0; statupAtkSpeed = 0;
		// Four slots in a fixed order; a null model is skipped.
		UnitStatUpModel[] models = { statupAtkModel, statupDefModel, statupMdefModel, statupHpModel };
		for (int i = 0; i < models.Length; i++) {
			UnitStatUpModel m = models[i];
			if (m == null) {
				continue;
			}
			statupUnitMaxHp += m.equipItemUnitMaxHp;
			statupUnitAtk += m.equipItemUnitAtk;
			statupUnitPDef += m.equipItemUnitPDef;
			statupUnitMDef += m.equipItemUnitMDef;
			statupMaxMana += m.equipItemMaxMana;
			statupCriRate += m.equipItemCriRate;
			statupCriDamRate += m.equipItemCriDamRate;
			statupHitRate += m.equipItemHitRate;
			statupEvadeRate += m.equipItemEvadeRate;
			statupAtkSpeed += m.equipItemAtkSpeed;
		}
	}

	/// <summary>
	/// Works out every stat of the unit: the stat table row of its grade grown to its level, the
	/// weapon row of its enchant level and the worn weapon items (together the unitOnly values),
	/// then the accessories, the runes with their set bonuses, the trained equipment and the costume
	/// (isEnemy picks the enemy's costume). An enemy's hp and attack multipliers and the guild war
	/// debuff apply last. Sets the unit to full hp and mana.
	/// </summary>
	public void calculateUnitStat(UnitBaseStatModel stat, AttackModelManager atkManager, bool isEnemy = false)
	{
		// With no stat row nothing is changed, so earlier calculated values stay.
		if (stat == null) {
			return;
		}
		type = stat.type;
		weaponType = stat.weaponType;
		// Level 30 with secondLevel 0 grows 29 steps; with secondLevel 0.5 it grows 29.5. Level 0
		// or below counts as 0 steps.
		float growth = Mathf.Max(0, level - 1) + secondLevel;

		calculatedIncUnitMaxHp = stat.incMaxHp;
		calculatedIncUnitAtk = stat.incAtk;
		calculatedIncUnitPDef = stat.incPDef;
		calculatedIncUnitMDef = stat.incMDef;

		sumMarkItems();
		MarkItemModel mark = markModel ?? blankMarkModel();
		// Example: baseMaxHp 1000, incMaxHp 50 and level 11 give 1000 + 500; with a weapon row
		// baseMaxHp of 200 and worn items adding 150, unitOnlyMaxHp is 1850.
		unitOnlyMaxHp = stat.baseMaxHp + Mathf.RoundToInt(stat.incMaxHp * growth) + mark.baseMaxHp + mark_itemUnitMaxHp;
		unitOnlyAtk = stat.baseAtk + Mathf.RoundToInt(stat.incAtk * growth) + mark.baseAtk + mark_itemUnitAtk;
		unitOnlyPDef = stat.basePDef + Mathf.RoundToInt(stat.incPDef * growth) + mark.basePDef + mark_itemUnitPDef;
		unitOnlyMDef = stat.baseMDef + Mathf.RoundToInt(stat.incMDef * growth) + mark.baseMDef + mark_itemUnitMDef;
		// Mana does not grow with level.
		unitOnlyMaxMana = stat.maxMana + mark.maxMana + mark_itemMaxMana;
		// Max and min attack are offsets on top of unitOnlyAtk: 300 + 40 from the table + 10 from
		// the row + 5 from items gives 355.
		unitOnlyMaxAtk = unitOnlyAtk + stat.maxAtk + mark.maxAtk + mark_itemMaxAtk;
		unitOnlyMinAtk = unitOnlyAtk + stat.minAtk + mark.minAtk + mark_itemMinAtk;
		unitOnlyCriRate = stat.criRate + mark.criRate + mark_itemCriRate;
		unitOnlyCriDamRate = stat.criDamRate + mark.criDamRate + mark_itemCriDamRate;
		unitOnlyHitRate = stat.hitRate + mark.hitRate + mark_itemHitRate;
		unitOnlyEvadeRate = stat.evadeRate + mark.evadeRate + mark_itemEvadeRate;
		unitOnlyIgnoreRate = stat.ignoreRate + mark.ignoreRate + mark_itemIgnoreRate;
		unitOnlyWeakRate = stat.weakRate + mark.weakRate + mark_itemWeakRate;
		unitOnlyDotRegist = stat.dotRegist + mark.dotRegist + mark_itemDotRegist;
		unitOnlyStunRegist = stat.stunRegist + mark.stunRegist + mark_itemStunRegist;
		unitOnlyDebufRegist = stat.debufRegist + mark.debufRegist + mark_itemDebufRegist;
		unitOnlyRegistIgnore = stat.registIgnore + mark.registIgnore + mark_itemRegistIgnore;
		unitOnlyPierceRegist = stat.pierceRegist + mark.pierceRegist + mark_itemPierceRegist;
		unitOnlyCancelRegist = stat.cancelRegist + mark.cancelRegist + mark_itemCancelRegist;
		// Only the stat table and worn items feed attack speed here.
		unitOnlyAtkSpeed = stat.atkSpeed + mark_itemAtkSpeed;
		unitOnlyVamp = stat.vamp + mark.vamp + mark_itemVamp;
		unitOnlyHpGen = stat.hpGen + mark.hpGen + mark_itemHpGen;
		unitOnlyManaGen = stat.manaGen + mark.manaGen + mark_itemManaGen;

		// These rebuild the accessory and rune sums; the statup sums are taken as equipItemStatSet
		// last left them.
		sumAccessories();
		sumRunes();
		costumeModel costume = null;
		// Costumes are found by the unit's serverId; an enemy uses the enemy costume list, and no
		// costume adds 0 to each stat.
		playerCostume worn = isEnemy ? ServerData.getUseEnemyCostume(serverId) : ServerData.getUseCostume(serverId);
		if (worn != null) {
			costume = worn.modelData;
		}
		int cosHp = costume != null ? costume.hp : 0;
		int cosAtk = costume != null ? costume.attack : 0;
		int cosPDef = costume != null ? costume.pDef : 0;
		int cosMDef = costume != null ? costume.mDef : 0;
		int cosMana = costume != null ? costume.mana : 0;
		int cosEvade = costume != null ? costume.evade : 0;
		int cosManaRegen = costume != null ? costume.manaRegen : 0;
		float cosAtkSpeed = costume != null ? costume.attackSpeed : 0f;

		int maxHp = unitOnlyMaxHp + accessory_itemUnitMaxHp + rune_itemUnitMaxHp + statupUnitMaxHp + cosHp;
		int atk = unitOnlyAtk + accessory_itemUnitAtk + rune_itemUnitAtk + statupUnitAtk + cosAtk;
		// The flat attack added by accessories, runes, statup and costume also raises max and min
		// attack: unitOnlyAtk 300 and atk 420 give a bonus of 120, so unitOnlyMaxAtk 355 becomes
		// 475 before accessory and rune max attack.
		int bonusAtk = atk - unitOnlyAtk;
		int maxAtk = unitOnlyMaxAtk + bonusAtk + accessory_itemMaxAtk + rune_itemMaxAtk;
		int minAtk = unitOnlyMinAtk + bonusAtk + accessory_itemMinAtk + rune_itemMinAtk;
		int pDef = unitOnlyPDef + accessory_itemUnitPDef + rune_itemUnitPDef + statupUnitPDef + cosPDef;
		int mDef = unitOnlyMDef + accessory_itemUnitMDef + rune_itemUnitMDef + statupUnitMDef + cosMDef;

		// Example: maxHp 2000 with a multiplier of 1.5 becomes 3000; the attack multiplier scales
		// all three attack values alike.
		if (enemyHpMultiple > 0f) {
			maxHp = Mathf.RoundToInt(maxHp * enemyHpMultiple);
		}
		if (enemyAttackMultiple > 0f) {
			atk = Mathf.RoundToInt(atk * enemyAttackMultiple);
			maxAtk = Mathf.RoundToInt(maxAtk * enemyAttackMultiple);
			minAtk = Mathf.RoundToInt(minAtk * enemyAttackMultiple);
		}
		// The penalty applies after the multipliers: atk 500 with statPenalty 20 becomes 400. Mana
		// and the rates are not reduced.
		float penalty = getGuildwarStatPenalty();
		if (penalty > 0f) {
			maxHp = Mathf.RoundToInt(maxHp * penalty);
			atk = Mathf.RoundToInt(atk * penalty);
			maxAtk = Mathf.RoundToInt(maxAtk * penalty);
			minAtk = Mathf.RoundToInt(minAtk * penalty);
			pDef = Mathf.RoundToInt(pDef * penalty);
			mDef = Mathf.RoundToInt(mDef * penalty);
		}

		calculatedUnitMaxHp = maxHp;
		calculatedUnitAtk = atk;
		calculatedMaxAtk = maxAtk;
		calculatedMinAtk = minAtk;
		calculatedUnitPDef = pDef;
		calculatedUnitMDef = mDef;
		calculatedMaxMana = unitOnlyMaxMana + accessory_itemMaxMana + rune_itemMaxMana + statupMaxMana + cosMana;
		// Crit, hit and evade take the statup sums; the later rates and regists take only the
		// unit, accessories and runes.
		calculatedCriRate = unitOnlyCriRate + accessory_itemCriRate + rune_itemCriRate + statupCriRate;
		calculatedCriDamRate = unitOnlyCriDamRate + accessory_itemCriDamRate + rune_itemCriDamRate + statupCriDamRate;
		calculatedHitRate = unitOnlyHitRate + accessory_itemHitRate + rune_itemHitRate + statupHitRate;
		calculatedEvadeRate = unitOnlyEvadeRate + accessory_itemEvadeRate + rune_itemEvadeRate + statupEvadeRate + cosEvade;
		calculatedIgnoreRate = unitOnlyIgnoreRate + accessory_itemIgnoreRate + rune_itemIgnoreRate;
		calculatedWeakRate = unitOnlyWeakRate + accessory_itemWeakRate + rune_itemWeakRate;
		calculatedDotRegist = unitOnlyDotRegist + accessory_itemDotRegist + rune_itemDotRegist;
		calculatedStunRegist = unitOnlyStunRegist + accessory_itemStunRegist + rune_itemStunRegist;
		calculatedDebufRegist = unitOnlyDebufRegist + accessory_itemDebufRegist + rune_itemDebufRegist;
		calculatedRegistIgnore = unitOnlyRegistIgnore + accessory_itemRegistIgnore + rune_itemRegistIgnore;
		calculatedPierceRegist = unitOnlyPierceRegist + accessory_itemPierceRegist + rune_itemPierceRegist;
		calculatedCancelRegist = unitOnlyCancelRegist + accessory_itemCancelRegist + rune_itemCancelRegist;
		calculatedAtkSpeed = unitOnlyAtkSpeed + accessory_itemAtkSpeed + rune_itemAtkSpeed + statupAtkSpeed + cosAtkSpeed;
		calculatedVamp = unitOnlyVamp + accessory_itemVamp + rune_itemVamp;
		calculatedHpGen = unitOnlyHpGen + accessory_itemHpGen + rune_itemHpGen;
		calculatedManaGen = unitOnlyManaGen + accessory_itemManaGen + rune_itemManaGen + cosManaRegen;
		// Only accessories and runes lower mana need and skill cooldown.
		calculatedNeedManaDown = accessory_itemNeedManaDown + rune_itemNeedManaDown;
		calculatedSkillCooltimeDown = accessory_itemSkillCooltimeDown + rune_itemSkillCooltimeDown;

		// Power shown on team and match screens: the mean attack scaled by the normal attack's rate,
		// plus a tenth of the hp and both defences.
		float atkRate = 1f;
		// A missing attack model or a rate of 0 or less keeps the rate at 1.
		if (atkManager != null && atkManager.normalAttackModel != null && atkManager.normalAttackModel.incRate > 0f) {
			atkRate = atkManager.normalAttackModel.incRate;
		}
		// Example: max 475, min 425, rate 1 and attack speed 0.8 (raised to 1) give 450; maxHp
		// 3005 adds 300 by integer division, and pDef 100 and mDef 80 bring the total to 930.
		battlePoint = Mathf.RoundToInt((maxAtk + minAtk) / 2f * atkRate * Mathf.Max(calculatedAtkSpeed, 1f)) + maxHp / 10 + pDef + mDef;

		// Each call ends with the unit at full hp and mana, replacing whatever was there.
		currentHp = calculatedUnitMaxHp;
		currentMana = calculatedMaxMana;
	}

	/// <summary>
	/// Zeroed first, then only items with isEquip set are added; a null row leaves every sum at 0.
	/// </summary>
	private void sumMarkItems()
	{
		mark_itemUnitMaxHp = 0; mark_itemUnitAtk = 0; mark_itemMaxAtk = 0; mark_itemMinAtk = 0;
		mark_itemUnitPDef = 0; mark_itemUnitMDef = 0; mark_itemMaxMana = 0;
		mark_itemCriRate = 0; mark_itemCriDamRate = 0; mark_itemHitRate = 0; mark_itemEvadeRate = 0;
		mark_itemIgnoreRate = 0; mark_itemWeakRate = 0; mark_itemDotRegist = 0; mark_itemStunRegist = 0;
		mark_itemDebufRegist = 0; mark_itemRegistIgnore = 0; mark_itemPierceRegist = 0; mark_itemCancelRegist = 0;
		mark_itemAtkSpeed = 0; mark_itemVamp = 0; mark_itemHpGen = 0; mark_itemManaGen = 0;
		if (markModel == null) {
			return;
		}
		BaseItemModel[] items = { markModel.item1, markModel.item2, markModel.item3, markModel.item4, markModel.item5, markModel.item6 };
		for (int i = 0; i < items.Length; i++) {
			BaseItemModel item = items[i];
			// An item in the row but not worn adds nothing.
			if (item == null || !item.isEquip) {
				continue;
			}
			mark_itemUnitMaxHp += item.baseMaxHp;
			mark_itemUnitAtk += item.baseAtk;
			mark_itemMaxAtk += item.maxAtk;
			mark_itemMinAtk += item.minAtk;
			mark_itemUnitPDef += item.basePDef;
			mark_itemUnitMDef += item.baseMDef;
			mark_itemMaxMana += item.maxMana;
			mark_itemCriRate += item.criRate;
			mark_itemCriDamRate += item.criDamRate;
			mark_itemHitRate += item.hitRate;
			mark_itemEvadeRate += item.evadeRate;
			mark_itemIgnoreRate += item.ignoreRate;
			mark_itemWeakRate += item.weakRate;
			mark_itemDotRegist += item.dotRegist;
			mark_itemStunRegist += item.stunRegist;
			mark_itemDebufRegist += item.debufRegist;
			mark_itemRegistIgnore += item.registIgnore;
			mark_itemPierceRegist += item.pierceRegist;
			mark_itemCancelRegist += item.cancelRegist;
			mark_itemAtkSpeed += item.atkSpeed;
			mark_itemVamp += item.vamp;
			mark_itemHpGen += item.hpGen;
			mark_itemManaGen += item.manaGen;
		}
	}

	private void sumAccessories()
	{
		accessory_itemUnitMaxHp = 0; accessory_itemUnitAtk = 0; accessory_itemMaxAtk = 0; accessory_itemMinAtk = 0;
		accessory_itemUnitPDef = 0; accessory_itemUnitMDef = 0; accessory_itemMaxMana = 0;
		accessory_itemCriRate = 0; accessory_itemCriDamRate = 0; accessory_itemHitRate = 0; accessory_itemEvadeRate = 0;
		accessory_itemIgnoreRate = 0; accessory_itemWeakRate = 0; accessory_itemDotRegist = 0; accessory_itemStunRegist = 0;
		accessory_itemDebufRegist = 0; accessory_itemRegistIgnore = 0; accessory_itemPierceRegist = 0; accessory_itemCancelRegist = 0;
		accessory_itemAtkSpeed = 0; accessory_itemVamp = 0; accessory_itemHpGen = 0; accessory_itemManaGen = 0;
		accessory_itemNeedManaDown = 0; accessory_itemSkillCooltimeDown = 0;
		// Every non-null accessory counts; there is no equipped flag for them.
		InvenAccessoryModel[] items = { accessory_item1, accessory_item2, accessory_item3, accessory_item4, accessory_item5, accessory_item6 };
		for (int i = 0; i < items.Length; i++) {
			InvenAccessoryModel acc = items[i];
			if (acc == null) {
				continue;
			}
			accessory_itemUnitMaxHp += acc.hp;
			accessory_itemUnitAtk += acc.atk;
			accessory_itemMaxAtk += acc.maxAtk;
			accessory_itemMinAtk += acc.minAtk;
			accessory_itemUnitPDef += acc.pDef;
			accessory_itemUnitMDef += acc.mDef;
			accessory_itemMaxMana += acc.mana;
			accessory_itemCriRate += acc.criRate;
			accessory_itemCriDamRate += acc.criDamRate;
			accessory_itemHitRate += acc.hitRate;
			accessory_itemEvadeRate += acc.evadeRate;
			accessory_itemIgnoreRate += acc.ignoreRate;
			accessory_itemWeakRate += acc.weakRate;
			accessory_itemDotRegist += acc.dotRegist;
			accessory_itemStunRegist += acc.stunRegist;
			accessory_itemDebufRegist += acc.debufRegist;
			accessory_itemRegistIgnore += acc.registIgnore;
			accessory_itemPierceRegist += acc.pierceRegist;
			accessory_itemCancelRegist += acc.cancelRegist;
			accessory_itemAtkSpeed += acc.atkSpeed;
			accessory_itemVamp += acc.vamp;
			accessory_itemHpGen += acc.hpGen;
			accessory_itemManaGen += acc.manaGen;
			accessory_itemNeedManaDown += acc.needManaDown;
			accessory_itemSkillCooltimeDown += acc.skillCooltimeDown;
		}
	}

	private void sumRunes()
	{
		// Starts from the set bonuses rather than 0, so runes add on top of them; with no set
		// model an empty one built from null is used.
		RuneSetOptionModel set = runeSetModel ?? new RuneSetOptionModel(null);
		rune_itemUnitMaxHp = set.hp; rune_itemUnitAtk = set.atk; rune_itemMaxAtk = set.maxAtk; rune_itemMinAtk = set.minAtk;
		rune_itemUnitPDef = set.pDef; rune_itemUnitMDef = set.mDef; rune_itemMaxMana = set.mana;
		rune_itemCriRate = set.criRate; rune_itemCriDamRate = set.criDamRate; rune_itemHitRate = set.hitRate;
		rune_itemEvadeRate = set.evadeRate; rune_itemIgnoreRate = set.ignoreRate; rune_itemWeakRate = set.weakRate;
		rune_itemDotRegist = set.dotRegist; rune_itemStunRegist = set.stunRegist; rune_itemDebufRegist = set.debufRegist;
		rune_itemRegistIgnore = set.registIgnore; rune_itemPierceRegist = set.pierceRegist; rune_itemCancelRegist = set.cancelRegist;
		rune_itemAtkSpeed = set.atkSpeed; rune_itemVamp = set.vamp; rune_itemHpGen = set.hpGen; rune_itemManaGen = set.manaGen;
		rune_itemNeedManaDown = set.needManaDown; rune_itemSkillCooltimeDown = set.skillCooltimeDown; rune_itemSkillDamage = set.skillDamage;
		RuneModel[] runes = { runeModel1, runeModel2, runeModel3, runeModel4, runeModel5, runeModel6, runeModel7,
			runeModel8, runeModel9, runeModel10, runeModel11, runeModel12, runeModel13, runeModel14 };
		for (int i = 0; i < runes.Length; i++) {
			RuneModel rune = runes[i];
			// A rune with an empty runeId adds nothing, like an empty slot.
			if (rune == null || string.IsNullOrEmpty(rune.runeId)) {
				continue;
			}
			rune_itemUnitMaxHp += rune.hp;
			rune_itemUnitAtk += rune.atk;
			rune_itemMaxAtk += rune.maxAtk;
			rune_itemMinAtk += rune.minAtk;
			rune_itemUnitPDef += rune.pDef;
			rune_itemUnitMDef += rune.mDef;
			rune_itemMaxMana += rune.mana;
			rune_itemCriRate += rune.criRate;
			rune_itemCriDamRate += rune.criDamRate;
			rune_itemHitRate += rune.hitRate;
			rune_itemEvadeRate += rune.evadeRate;
			rune_itemIgnoreRate += rune.ignoreRate;
			rune_itemWeakRate += rune.weakRate;
			rune_itemDotRegist += rune.dotRegist;
			rune_itemStunRegist += rune.stunRegist;
			rune_itemDebufRegist += rune.debufRegist;
			rune_itemRegistIgnore += rune.registIgnore;
			rune_itemPierceRegist += rune.pierceRegist;
			rune_itemCancelRegist += rune.cancelRegist;
			rune_itemAtkSpeed += rune.atkSpeed;
			rune_itemVamp += rune.vamp;
			rune_itemHpGen += rune.hpGen;
			rune_itemManaGen += rune.manaGen;
			rune_itemNeedManaDown += rune.needManaDown;
			rune_itemSkillCooltimeDown += rune.skillCooltimeDown;
			// Skill damage comes only from runes and their set; calculateUnitStat does not carry
			// it into a calculated value.
			rune_itemSkillDamage += rune.skillDamage;
		}
	}
	#endregion
}
