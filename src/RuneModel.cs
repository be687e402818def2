/*
 * Builds an in-memory rune from a server JSON token and turns its option entries into summed stat
 * values. The constructor first resets every field through initializeValues, then copies the
 * token's fields and fills the per-level experience table from ServerData.runeExpTable. It then
 * feeds the main option and up to four random options into settingOption, which adds each one to
 * the matching stat with +=. Option ids, option values and all stats sit behind properties that
 * pass each value through ServerData.xorOperateFunc on write and again on read, so the private
 * fields hold that function's output rather than the assigned value. getMaxExp later reads the
 * experience table with a clamped level.
 */
using JsonFx.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The fields in the value region are plain public fields written by the constructor. The
/// underscore-prefixed ints and floats are reached only through the properties of the same name
/// without the underscore.
/// </summary>
public class RuneModel
{
    //기본은 db에서 가져온 값
    #region value
    public long serverid = -1;
    public long equipPlayerunitId = -1;
    public int slotNum = 1;
    public string runeId = string.Empty;
    public int grade = 0;
    public int runeLevel = 0;
    public int runeExp = 0;
    /// <summary>
    /// Indexed by level. The constructor always allocates ServerData.RUNE_MAX_LEVEL entries, which
    /// stay zero unless both grade and rare are positive.
    /// </summary>
    public int[] needExpTable { get; set; }
    public int rare = 1; //1필 2파 3매 4전 5렌 (PlayunitModel과 같이 사용)
    public string runeType = string.Empty; //etc,attack,shield,support,print
    public string runeName = string.Empty; //심볼 유니코드 포함임 
    public int price = 0;
    /// <summary>
    /// The constructor sets this to ServerData.RUNE_MAX_LEVEL for every rune, whatever its grade or
    /// rare.
    /// </summary>
    public int maxLevel = 0;
    public int upgradePoint = 0;


    /// <summary>
    /// Read from sid1 to sid3 and stored as given, without passing through
    /// ServerData.xorOperateFunc like the option ids do.
    /// </summary>
    public string runeId1;
    public string runeId2;
    public string runeId3;
    //사본 설정된 값
    private int _mana = 0;
    private int _hp = 0;
    private int _atk = 0;
    private int _maxAtk = 0;
    private int _minAtk = 0;
    private int _pDef = 0;
    private int _mDef = 0;
    private float _criRate = 0f;
    private float _criDamRate = 0f;
    private float _hitRate = 0f;
    private float _evadeRate = 0f;
    private float _ignoreRate = 0f;
    private float _weakRate = 0f;
    private float _dotRegist = 0f;
    private float _stunRegist = 0f;
    private float _debufRegist = 0f;
    private float _registIgnore = 0f;
    private float _pierceRegist = 0f;
    private float _cancelRegist = 0f;
    private float _atkSpeed = 0f;
    private float _vamp = 0f;
    private float _hpGen = 0f;
    private float _manaGen = 0f;
    private float _skillCooltimeDown = 0f;
    private float _needManaDown = 0f;
    private float _skillDamage = 0f;
    #endregion

    //생성자
    public RuneModel(JToken obj)
    {
        // This must run before any settingOption call. settingOption adds with +=, so every stat
        // needs a known zero, written through its property setter, first.
        initializeValues();
        this.saveObj = obj;
        serverid = obj.Value<long>("serverid");
        equipPlayerunitId = obj.Value<long>("eqid");
        slotNum = obj.Value<int>("slotNum");
        runeId = obj.Value<string>("runeId");

        // An empty rune id means the slot holds no rune, so both ids are reset to -1 to match. The
        // remaining fields are still read from the token.
        if (string.IsNullOrEmpty(runeId))
        {
            equipPlayerunitId = -1;
            serverid = -1;
        }

        grade = obj.Value<int>("grade");
        runeLevel = obj.Value<int>("runeLevel");
        runeExp = obj.Value<int>("runeExp");
        upgradePoint = obj.Value<int>("upgradePoint");
        rare = obj.Value<int>("rare");
        runeType = obj.Value<string>("runeType");
        // The token's runeName goes through Lang.getString with false before it is stored, so
        // runeName holds that call's result rather than the raw token text.
        runeName = Lang.getString(obj.Value<string>("runeName"), false);
        price = obj.Value<int>("price");

        //나중을 위한 테이블 설정
        needExpTable = new int[ServerData.RUNE_MAX_LEVEL];
        // grade and rare are 1-based here, and the lookup subtracts 1 from each. When either is
        // zero or negative the table is left all zeros, and getMaxExp then returns 0 for every
        // level.
        if(grade > 0 && rare > 0)
        {
            for (int i = 0; i < ServerData.RUNE_MAX_LEVEL; ++i)
            {
                // Example: grade 2 and rare 3 copy row [1, 2, i], one entry per level from 0 to
                // RUNE_MAX_LEVEL - 1.
                needExpTable[i] = ServerData.runeExpTable[grade - 1, rare - 1, i];
            }
        }

        maxLevel = ServerData.RUNE_MAX_LEVEL;
        optionId = obj.Value<string>("optionId");
        optionValue = obj.Value<float>("optionValue");
        // The main option grows with level: the per-level increment olvv is multiplied by
        // runeLevel. For example, olvv 2.5 at level 4 gives 10, the same product getIncValue
        // computes.
        optionIncValue = obj.Value<float>("olvv") * runeLevel;
        if (!string.IsNullOrEmpty(optionId))
        {
            // Adds optionValue plus the level bonus into one stat. With optionValue 30 on "atk"
            // and a bonus of 10, atk rises by 40. An id not in the switch changes nothing.
            settingOption(optionId, optionValue, optionIncValue);
        }

        // Keeps only the per-level increment, unlike optionIncValue, which already holds it
        // multiplied by runeLevel.
        optionIncBaseValue = obj.Value<float>("olvv");

        randomOption1 = obj.Value<string>("rid1");
        randomOptionValue1 = obj.Value<float>("rv1");
        if (!string.IsNullOrEmpty(randomOption1))
        {
            // Random options get no level bonus, so only their stored value is added. Two options
            // with the same id stack, because settingOption adds rather than assigns.
            settingOption(randomOption1, randomOptionValue1, 0);
        }

        randomOption2 = obj.Value<string>("rid2");
        randomOptionValue2 = obj.Value<float>("rv2");
        if (!string.IsNullOrEmpty(randomOption2))
        {
            settingOption(randomOption2, randomOptionValue2, 0);
        }

        randomOption3 = obj.Value<string>("rid3");
        randomOptionValue3 = obj.Value<float>("rv3");
        if (!string.IsNullOrEmpty(randomOption3))
        {
            settingOption(randomOption3, randomOptionValue3, 0);
        }

        randomOption4 = obj.Value<string>("rid4");
        randomOptionValue4 = obj.Value<float>("rv4");
        if (!string.IsNullOrEmpty(randomOption4))
        {
            settingOption(randomOption4, randomOptionValue4, 0);
        }

        // The set option id and value are stored, but the constructor does not apply them to any
        // stat.
        setOptionId = obj.Value<string>("soid");
        setOptionValue = obj.Value<float>("sov");

        runeId1 = obj.Value<string>("sid1");
        runeId2 = obj.Value<string>("sid2");
        runeId3 = obj.Value<string>("sid3");
        // Copied from the token's "desc" entry as given.
        descCode = obj.Value<string>("desc");
    }

    #region 옵션
    /// <summary>
    /// The setter stores the function's result as a string, and the getter applies the same
    /// function again to the stored text. A round trip therefore returns the assigned id only if
    /// ServerData.xorOperateFunc undoes itself. A null result is stored or returned as null.
    /// </summary>
    private string _optionId;
    public string optionId
    {
        set
        {
            var value2 = ServerData.xorOperateFunc(value);
            _optionId = value2 != null ? value2.ToString() : null;
        }
        get
        {
            var value2 = ServerData.xorOperateFunc(_optionId);
            return value2 != null ? value2.ToString() : null;
		}
    }

    /// <summary>
    /// Same pattern for floats: the result of ServerData.xorOperateFunc is cast to float both when
    /// storing and when reading.
    /// </summary>
    private float _optionValue;
    public float optionValue
    {
        set { _optionValue = (float)ServerData.xorOperateFunc(value); }
        get { return (float)ServerData.xorOperateFunc(_optionValue); }
    }

    private float _optionIncValue;
    public float optionIncValue
    {
        set { _optionIncValue = (float)ServerData.xorOperateFunc(value); }
        get { return (float)ServerData.xorOperateFunc(_optionIncValue); }
    }

    /// <summary>
    /// Holds the raw per-level increment. Nothing in this class multiplies it by runeLevel after
    /// the constructor has computed optionIncValue.
    /// </summary>
    private float _optionIncBaseValue;
    public float optionIncBaseValue
    {
        set { _optionIncBaseValue = (float)ServerData.xorOperateFunc(value); }
        get { return (float)ServerData.xorOperateFunc(_optionIncBaseValue); }
    }

    /// <summary>
    /// Same string round trip as optionId. randomOption2 to 4 and setOptionId below repeat it
    /// unchanged.
    /// </summary>
    private string _randomOption1;
    public string randomOption1
    {
        set
        {
            var value2 = ServerData.xorOperateFunc(value);
            _randomOption1 = value2 != null ? value2.ToString() : null;
        }
        get
        {
            var value2 = ServerData.xorOperateFunc(_randomOption1);
            return value2 != null ? value2.ToString() : null;
		}
    }

    /// <summary>
    /// Paired value for randomOption1. The constructor adds it to a stat with no level bonus.
    /// </summary>
    private float _randomOptionValue1;
    public float randomOptionValue1
    {
        set { _randomOptionValue1 = (float)ServerData.xorOperateFunc(value); }
        get { return (float)ServerData.xorOperateFunc(_randomOptionValue1); }
    }

    private string _randomOption2;
    public string randomOption2
    {
        set
        {
            var value2 = ServerData.xorOperateFunc(value);
            _randomOption2 = value2 != null ? value2.ToString() : null;
        }
        get
        {
            var value2 = ServerData.xorOperateFunc(_randomOption2);
            return value2 != null ? value2.ToString() : null;
		}
    }

    private float _randomOptionValue2;
    public float randomOptionValue2
    {
        set { _randomOptionValue2 = (float)ServerData.xorOperateFunc(value); }
        get { return (float)ServerData.xorOperateFunc(_randomOptionValue2); }
    }

    private string _randomOption3;
    public string randomOption3
    {
        set
        {
            var value2 = ServerData.xorOperateFunc(value);
            _randomOption3 = value2 != null ? value2.ToString() : null;
        }
        get
        {
            var value2 = ServerData.xorOperateFunc(_randomOption3);
            return value2 != null ? value2.ToString() : null;
		}
    }

    private float _randomOptionValue3;
    public float randomOptionValue3
    {
        set { _randomOptionValue3 = (float)ServerData.xorOperateFunc(value); }
        get { return (float)ServerData.xorOperateFunc(_randomOptionValue3); }
    }

    private string _randomOption4;
    public string randomOption4
    {
        set
        {
            var value2 = ServerData.xorOperateFunc(value);
            _randomOption4 = value2 != null ? value2.ToString() : null;
        }
        get
        {
            var value2 = ServerData.xorOperateFunc(_randomOption4);
            return value2 != null ? value2.ToString() : null;
		}
    }

    private float _randomOptionValue4;
    public float randomOptionValue4
    {
        set { _randomOptionValue4 = (float)ServerData.xorOperateFunc(value); }
        get { return (float)ServerData.xorOperateFunc(_randomOptionValue4); }
    }

    private string _setOptionId;
    public string setOptionId
    {
        set
        {
            var value2 = ServerData.xorOperateFunc(value);
            _setOptionId = value2 != null ? value2.ToString() : null;
        }
        get
        {
            var value2 = ServerData.xorOperateFunc(_setOptionId);
            return value2 != null ? value2.ToString() : null;
		}
    }

    private float _setOptionValue;
    public float setOptionValue
    {
        set { _setOptionValue = (float)ServerData.xorOperateFunc(value); }
        get { return (float)ServerData.xorOperateFunc(_setOptionValue); }
    }
    #endregion
    #region 보호함수
    /// <summary>
    /// Every stat property follows one pattern: the setter stores ServerData.xorOperateFunc(value)
    /// cast to the property's type, and the getter casts the function's result on the stored field.
    /// A compound update such as hp += 5 reads through the getter, adds, and writes back through
    /// the setter.
    /// </summary>
    public int mana { set { _mana = (int)ServerData.xorOperateFunc(value); } get { return (int)ServerData.xorOperateFunc(_mana); } }
    public int hp { set { _hp = (int)ServerData.xorOperateFunc(value); } get { return (int)ServerData.xorOperateFunc(_hp); } }

    public int atk { set { _atk = (int)ServerData.xorOperateFunc(value); } get { return (int)ServerData.xorOperateFunc(_atk); } }
    public int maxAtk { set { _maxAtk = (int)ServerData.xorOperateFunc(value); } get { return (int)ServerData.xorOperateFunc(_maxAtk); } }
    public int minAtk { set { _minAtk = (int)ServerData.xorOperateFunc(value); } get { return (int)ServerData.xorOperateFunc(_minAtk); } }

    public int pDef { set { _pDef = (int)ServerData.xorOperateFunc(value); } get { return (int)ServerData.xorOperateFunc(_pDef); } }
    public int mDef { set { _mDef = (int)ServerData.xorOperateFunc(value); } get { return (int)ServerData.xorOperateFunc(_mDef); } }
    public float criRate { set { _criRate = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_criRate); } }
    public float criDamRate { set { _criDamRate = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_criDamRate); } }
    public float hitRate { set { _hitRate = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_hitRate); } }
    public float evadeRate { set { _evadeRate = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_evadeRate); } }
    public float ignoreRate { set { _ignoreRate = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_ignoreRate); } }

    public float weakRate { set { _weakRate = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_weakRate); } }
    public float dotRegist { set { _dotRegist = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_dotRegist); } }
    public float stunRegist { set { _stunRegist = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_stunRegist); } }
    public float debufRegist { set { _debufRegist = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_debufRegist); } }
    public float registIgnore { set { _registIgnore = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_registIgnore); } }
    public float pierceRegist { set { _pierceRegist = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_pierceRegist); } }
    public float cancelRegist { set { _cancelRegist = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_cancelRegist); } }

    public float atkSpeed { set { _atkSpeed = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_atkSpeed); } }
    public float vamp { set { _vamp = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_vamp); } }
    public float hpGen { set { _hpGen = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_hpGen); } }
    public float manaGen { set { _manaGen = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_manaGen); } }
    public float skillCooltimeDown { set { _skillCooltimeDown = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_skillCooltimeDown); } }
    public float needManaDown { set { _needManaDown = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_needManaDown); } }
    public float skillDamage { set { _skillDamage = (float)ServerData.xorOperateFunc(value); } get { return (float)ServerData.xorOperateFunc(_skillDamage); } }
    #endregion
    //저장하기용
    public JToken saveObj;

    #region initialize

    public string descCode = string.Empty;
    static Dictionary<string, int> codeTable;

    /// <summary>
    /// Resets every option id, option value, database field and stat through its property, so the
    /// backing fields end up holding ServerData.xorOperateFunc of the zero or empty value.
    /// needExpTable, optionIncBaseValue, saveObj, descCode and runeId1 to 3 are not touched here.
    /// </summary>
    void initializeValues()
    {
        serverid = -1;
        equipPlayerunitId = -1;
        optionId = string.Empty;
        optionValue = 0;
        optionIncValue = 0;
        randomOption1 = string.Empty;
        randomOptionValue1 = 0;
        randomOption2 = string.Empty;
        randomOptionValue2 = 0;
        randomOption3 = string.Empty;
        randomOptionValue3 = 0;
        randomOption4 = string.Empty;
        randomOptionValue4 = 0;
        setOptionId = string.Empty;
        setOptionValue = 0;

        //db 에서 불러온 값
        slotNum = 1;
        runeId = string.Empty;
        grade = 0;
        runeLevel = 0;
        runeExp = 0;
        rare = 1;
        runeType = string.Empty;
        runeName = string.Empty;
        price = 0;
        maxLevel = 0;
        upgradePoint = 0;

        //사본 설정된 값
        mana = 0;
        hp = 0;
        atk = 0;
        maxAtk = 0;
        minAtk = 0;
        pDef = 0;
        mDef = 0;
        criRate = 0;
        criDamRate = 0;
        hitRate = 0;
        evadeRate = 0;
        ignoreRate = 0;

        weakRate = 0;
        dotRegist = 0;
        stunRegist = 0;
        debufRegist = 0;
        registIgnore = 0;
        pierceRegist = 0;
        cancelRegist = 0;

        atkSpeed = 0;
        vamp = 0;
        hpGen = 0;
        manaGen = 0;
        skillCooltimeDown = 0;
        needManaDown = 0;
        skillDamage = 0;
    }

    /// <summary>
    /// Zeroes only the stat properties and leaves ids, option values and database fields as they
    /// are. Calling this and then settingOption for each stored option would rebuild the stats
    /// without reading the token again.
    /// </summary>
    void initializeOptions()
    {
        //사본 설정된 값
        mana = 0;
        hp = 0;
        atk = 0;
        maxAtk = 0;
        minAtk = 0;
        pDef = 0;
        mDef = 0;
        criRate = 0;
        criDamRate = 0;
        hitRate = 0;
        evadeRate = 0;
        ignoreRate = 0;

        weakRate = 0;
        dotRegist = 0;
        stunRegist = 0;
        debufRegist = 0;
        registIgnore = 0;
        pierceRegist = 0;
        cancelRegist = 0;

        atkSpeed = 0;
        vamp = 0;
        hpGen = 0;
        manaGen = 0;
        skillCooltimeDown = 0;
        needManaDown = 0;
        skillDamage = 0;
    }
    #endregion

    #region 설정된 옵션 계산해서 세팅하기
    /// <summary>
    /// Integer stats (hp, atk, p_def, m_def, max_atk, min_atk, mana) add value + incValue rounded
    /// with UnityEngine.Mathf.Round, which sends halves to the even neighbour, so 2.5 adds 2 and
    /// 3.5 adds 4. Float stats add the sum unrounded. Ids must match the case labels exactly,
    /// including case, and an id with no case leaves every stat unchanged.
    /// </summary>
    void settingOption(string id, float value, float incValue)
    {
        switch (id)
        {
            case "hp":
                hp += (int)UnityEngine.Mathf.Round(value + incValue);
                break;
            case "atk":
                atk += (int)UnityEngine.Mathf.Round(value + incValue);
                break;
            case "p_def":
                pDef += (int)UnityEngine.Mathf.Round(value + incValue);
                break;
            case "m_def":
                mDef += (int)UnityEngine.Mathf.Round(value + incValue);
                break;
            case "cri":
                criRate += value + incValue;
                break;
            case "cri_dam":
                criDamRate += value + incValue;
                break;
            case "hit":
                hitRate += value + incValue;
                break;
            case "evade":
                evadeRate += value + incValue;
                break;
            case "ignore_rate":
                ignoreRate += value + incValue;
                break;

            case "atk_speed":
                atkSpeed += value + incValue;
                break;
            case "max_atk":
                maxAtk += (int)UnityEngine.Mathf.Round(value + incValue);
                break;
            case "min_atk":
                minAtk += (int)UnityEngine.Mathf.Round(value + incValue);
                break;
            case "vamp":
                vamp += value + incValue;
                break;

            case "hp_regen":
                hpGen += value + incValue;
                break;
            case "mana":
                mana += (int)UnityEngine.Mathf.Round(value + incValue);
                break;
            case "mana_regen":
                manaGen += value + incValue;
                break;
            case "skillcooltime_down":
                skillCooltimeDown += value + incValue;
                break;
            case "need_mana_down":
                needManaDown += value + incValue;
                break;
            case "skilldamage":
                skillDamage += value + incValue;
                break;

        }
    }
    #endregion

    #region 기타
    /// <summary>
    /// Linear bonus of baseVal times incLevel. For example, 2.5 and 4 give 10, and a negative level
    /// gives a negative bonus.
    /// </summary>
    float getIncValue(float baseVal, int incLevel)
    {
        return baseVal * incLevel;
    }

    /// <summary>
    /// Clamps level into the table's index range before reading. With 10 entries, level 12 reads
    /// index 9 and level -3 reads index 0. Returns 0 only when needExpTable has been set to null,
    /// since the constructor always allocates it.
    /// </summary>
    public int getMaxExp(int level)
    {
        if(needExpTable != null)
        {
            if (level >= needExpTable.Length)
                level = needExpTable.Length - 1;
            else if (level < 0)
                level = 0;

            return needExpTable[level];
        }
        return 0;
    }

    #endregion
}
