/*
 * Tracks one equipment item's level, grades, option stats and the stat bonuses it adds to a unit,
 * and prices its level-ups. init must run first. It stores the JSON result and the
 * UnitCommonModel, looks up the unit's base stats in ServerData, copies the item fields from the
 * JSON, and then calls refreshStat to rebuild the bonus totals. Option values grow geometrically
 * with level from a base stat chosen by option name, and level-up gold comes from per-grade tables
 * in ServerData. Every property setter passes its value through ServerData.xorOperateFunc and
 * every getter passes the stored value back through it, so the backing fields never hold the plain
 * value.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using JsonFx.Json;
using EVNEREN;

public class UnitStatUpModel
{ 
    /// <summary>
    /// Set only by init. getMaxLevel reads it, so that method and the level-up checks built on it
    /// need init to have run.
    /// </summary>
    UnitCommonModel common;
    /// <summary>
    /// Base stat row looked up in init. getBaseStatValue reads it for every option calculation, so
    /// option values need init to have run.
    /// </summary>
    UnitBaseStatModel stat;

    /// <summary>
    /// Backing fields hold whatever ServerData.xorOperateFunc returned. Read and write them only
    /// through the matching properties, because a direct read gives the transformed value.
    /// </summary>
    int _level;
    int _exp;
    int _grade;

    /// <summary>
    /// JSON token passed to init, kept as given. A null token is stored too.
    /// </summary>
    public JToken result;
    int _equipnum;
    string _unitid;
    int _unitgrade;

    string _name;
    string _icon;
    
    /// <summary>
    /// Each option name (for example "atk" or "cri") chooses a base stat in getBaseStatValue and a
    /// total in setStat. Only option1 is ever read from JSON or used in calculations.
    /// </summary>
    string _option1;
    float _base_stat1;   
    float _levelup_stat1;

    string _option2;
    float _base_stat2;   
    float _levelup_stat2;

    string _option3;
    float _base_stat3;   
    float _levelup_stat3;

    string _option4;
    float _base_stat4;   
    float _levelup_stat4;
    
    #region 생성자 & 프로퍼티
    /// <summary>
    /// Sets every field through its property rather than leaving the default zero in the backing
    /// field. That way each backing field starts in the form the getters expect, and a fresh
    /// instance reads back level 1, grade 1 and zero or empty for the rest.
    /// </summary>
    public UnitStatUpModel()
    {
        level = 1;
        exp = 0;
        grade = 1;
        equipnum = 0;
        unitid = string.Empty;
        unitgrade = 0;    
        name = string.Empty;
        icon = string.Empty;     

        option1 = string.Empty;
        base_stat1 = 0;
        levelup_stat1 = 0;

        option2 = string.Empty;
        base_stat2 = 0;
        levelup_stat2 = 0;

        option3 = string.Empty;
        base_stat3 = 0;
        levelup_stat3 = 0;

        option4 = string.Empty;
        base_stat4 = 0;
        levelup_stat4 = 0;      


        equipItemUnitMaxHp = 0;
        equipItemUnitAtk = 0;
        equipItemUnitPDef = 0;
        equipItemUnitMDef = 0;
        equipItemMaxMana = 0;
        equipItemCriRate = 0;
        equipItemHitRate = 0;
        equipItemEvadeRate = 0;
        equipItemAtkSpeed = 0;
        equipItemCriDamRate = 0;
    }
    public int level
    {
        get
        {
            // The getter and setter both apply ServerData.xorOperateFunc. A value read back
            // therefore equals the value set only because that function reverses its own result.
            return (int)ServerData.xorOperateFunc(_level);
        }
        set
        {
            _level = (int)ServerData.xorOperateFunc(value);
        }
    }
    public int exp
    {
        get
        {
            return (int)ServerData.xorOperateFunc(_exp);
        }
        set
        {
            _exp = (int)ServerData.xorOperateFunc(value);
        }
    }
    public int grade
    {
        get
        {
            return (int)ServerData.xorOperateFunc(_grade);
        }
        set
        {
            _grade = (int)ServerData.xorOperateFunc(value);
        }
    }
    public int equipnum
    {
        get
        {
            return (int)ServerData.xorOperateFunc(_equipnum);
        }
        set
        {
            _equipnum = (int)ServerData.xorOperateFunc(value);
        }
    }
    public string unitid
    {
        get
        {
            // If the function returns null, the getter returns null instead of calling ToString on
            // it. The setter below handles a null result the same way.
            object decoded = ServerData.xorOperateFunc(_unitid);
            return decoded != null ? decoded.ToString() : null;
        }
        set
        {
            object encoded = ServerData.xorOperateFunc(value);
            _unitid = encoded != null ? encoded.ToString() : null;
        }
    }
    public int unitgrade
    {
        get
        {
            return (int)ServerData.xorOperateFunc(_unitgrade);
        }
        set
        {
            _unitgrade = (int)ServerData.xorOperateFunc(value);
        }
    }
    public string name
    {
        get
        {
            object decoded = ServerData.xorOperateFunc(_name);
            return decoded != null ? decoded.ToString() : null;
        }
        set
        {
            object encoded = ServerData.xorOperateFunc(value);
            _name = encoded != null ? encoded.ToString() : null;
        }
    }
    public string icon
    {
        get
        {
            object decoded = ServerData.xorOperateFunc(_icon);
            return decoded != null ? decoded.ToString() : null;
        }
        set
        {
            object encoded = ServerData.xorOperateFunc(value);
            _icon = encoded != null ? encoded.ToString() : null;
        }
    }

    public string option1
    {
        get
        {
            object decoded = ServerData.xorOperateFunc(_option1);
            return decoded != null ? decoded.ToString() : null;
        }
        set
        {
            object encoded = ServerData.xorOperateFunc(value);
            _option1 = encoded != null ? encoded.ToString() : null;
        }
    }

    public float base_stat1
    {
        get
        {
            // The object returned by ServerData.xorOperateFunc is unboxed straight to float. This
            // cast works only if that function returns a boxed float for float input.
            return (float)ServerData.xorOperateFunc(_base_stat1);
        }
        set
        {
            _base_stat1 = (float)ServerData.xorOperateFunc(value);
        }
    }

    public float levelup_stat1
    {
        get
        {
            return (float)ServerData.xorOperateFunc(_levelup_stat1);
        }
        set
        {
            _levelup_stat1 = (float)ServerData.xorOperateFunc(value);
        }
    }

    // 옵션2

    public string option2
    {
        get
        {
            object decoded = ServerData.xorOperateFunc(_option2);
            return decoded != null ? decoded.ToString() : null;
        }
        set
        {
            object encoded = ServerData.xorOperateFunc(value);
            _option2 = encoded != null ? encoded.ToString() : null;
        }
    }

    public float base_stat2
    {
        get
        {
            return (float)ServerData.xorOperateFunc(_base_stat2);
        }
        set
        {
            _base_stat2 = (float)ServerData.xorOperateFunc(value);
        }
    }

    public float levelup_stat2
    {
        get
        {
            return (float)ServerData.xorOperateFunc(_levelup_stat2);
        }
        set
        {
            _levelup_stat2 = (float)ServerData.xorOperateFunc(value);
        }
    }

    // 옵션3

    public string option3
    {
        get
        {
            object decoded = ServerData.xorOperateFunc(_option3);
            return decoded != null ? decoded.ToString() : null;
        }
        set
        {
            object encoded = ServerData.xorOperateFunc(value);
            _option3 = encoded != null ? encoded.ToString() : null;
        }
    }

    public float base_stat3
    {
        get
        {
            return (float)ServerData.xorOperateFunc(_base_stat3);
        }
        set
        {
            _base_stat3 = (float)ServerData.xorOperateFunc(value);
        }
    }

    public float levelup_stat3
    {
        get
        {
            return (float)ServerData.xorOperateFunc(_levelup_stat3);
        }
        set
        {
            _levelup_stat3 = (float)ServerData.xorOperateFunc(value);
        }
    }

    // 옵션4

    public string option4
    {
        get
        {
            object decoded = ServerData.xorOperateFunc(_option4);
            return decoded != null ? decoded.ToString() : null;
        }
        set
        {
            object encoded = ServerData.xorOperateFunc(value);
            _option4 = encoded != null ? encoded.ToString() : null;
        }
    }

    public float base_stat4
    {
        get
        {
            return (float)ServerData.xorOperateFunc(_base_stat4);
        }
        set
        {
            _base_stat4 = (float)ServerData.xorOperateFunc(value);
        }
    }

    public float levelup_stat4
    {
        get
        {
            return (float)ServerData.xorOperateFunc(_levelup_stat4);
        }
        set
        {
            _levelup_stat4 = (float)ServerData.xorOperateFunc(value);
        }
    }



    /// <summary>
    /// Totals of the stat bonuses this item gives, stored in the same transformed form as the other
    /// fields. refreshStat zeroes them and setStat adds to them.
    /// </summary>
    int _equipItemUnitMaxHp;
    int _equipItemUnitAtk;
    int _equipItemUnitPDef;
    int _equipItemUnitMDef;
    int _equipItemMaxMana;
    float _equipItemCriRate;
    float _equipItemCriDamRate;
    float _equipItemHitRate;
    float _equipItemEvadeRate;
    float _equipItemAtkSpeed;

    public int equipItemUnitMaxHp
    {
        get
        {
            return (int)ServerData.xorOperateFunc(_equipItemUnitMaxHp);
        }
        set
        {
            _equipItemUnitMaxHp = (int)ServerData.xorOperateFunc(value);
        }
    }

    public int equipItemUnitAtk
    {
        get
        {
            return (int)ServerData.xorOperateFunc(_equipItemUnitAtk);
        }
        set
        {
            _equipItemUnitAtk = (int)ServerData.xorOperateFunc(value);
        }
    }

    public int equipItemUnitPDef
    {
        get
        {
            return (int)ServerData.xorOperateFunc(_equipItemUnitPDef);
        }
        set
        {
            _equipItemUnitPDef = (int)ServerData.xorOperateFunc(value);
        }
    }

    public int equipItemUnitMDef
    {
        get
        {
            return (int)ServerData.xorOperateFunc(_equipItemUnitMDef);
        }
        set
        {
            _equipItemUnitMDef = (int)ServerData.xorOperateFunc(value);
        }
    }

    public int equipItemMaxMana
    {
        get
        {
            return (int)ServerData.xorOperateFunc(_equipItemMaxMana);
        }
        set
        {
            _equipItemMaxMana = (int)ServerData.xorOperateFunc(value);
        }
    }

    public float equipItemCriRate
    {
        get
        {
            return (float)ServerData.xorOperateFunc(_equipItemCriRate);
        }
        set
        {
            _equipItemCriRate = (float)ServerData.xorOperateFunc(value);
        }
    }

    public float equipItemCriDamRate
    {
        get
        {
            return (float)ServerData.xorOperateFunc(_equipItemCriDamRate);
        }
        set
        {
            _equipItemCriDamRate = (float)ServerData.xorOperateFunc(value);
        }
    }

    public float equipItemHitRate
    {
        get
        {
            return (float)ServerData.xorOperateFunc(_equipItemHitRate);
        }
        set
        {
            _equipItemHitRate = (float)ServerData.xorOperateFunc(value);
        }
    }

    public float equipItemEvadeRate
    {
        get
        {
            return (float)ServerData.xorOperateFunc(_equipItemEvadeRate);
        }
        set
        {
            _equipItemEvadeRate = (float)ServerData.xorOperateFunc(value);
        }
    }

    public float equipItemAtkSpeed
    {
        get
        {
            return (float)ServerData.xorOperateFunc(_equipItemAtkSpeed);
        }
        set
        {
            _equipItemAtkSpeed = (float)ServerData.xorOperateFunc(value);
        }
    }

    /// <summary>
    /// Gives the bonus above the base: base × levelup_stat1^level − base. For example, base 100,
    /// multiplier 1.05 and level 2 give 100 × 1.1025 − 100 = 10.25, and level 1 gives 5. An unknown
    /// option gives base 0, so the result is 0.
    /// </summary>
    public float getOptionValue1()
    {
        return getBaseStatValue(this.option1) * Mathf.Pow(this.levelup_stat1, this.level) - getBaseStatValue(this.option1);
    }
        
    public float getOptionValue2()
    {
        return getBaseStatValue(this.option2) * Mathf.Pow(this.levelup_stat2, this.level) - getBaseStatValue(this.option2);
    }

    public float getOptionValue3()
    {
        return getBaseStatValue(this.option3) * Mathf.Pow(this.levelup_stat3, this.level) - getBaseStatValue(this.option3);
    }

    public float getOptionValue4()
    {
        return getBaseStatValue(this.option4) * Mathf.Pow(this.levelup_stat4, this.level) - getBaseStatValue(this.option4);
    }

    /// <summary>
    /// Gives option1's bonus at subLevel levels below the current one, never below level 1. For
    /// example, level 5 with subLevel 2 uses level 3, while level 2 with subLevel 3 gives −1, which
    /// is raised to 1.
    /// </summary>
    public float getBeforeOptionValue1(int subLevel)
    {
        int tmpLevel = this.level - subLevel;
        if (tmpLevel < 1) tmpLevel = 1;   

        return getBaseStatValue(this.option1) * Mathf.Pow(this.levelup_stat1, tmpLevel) - getBaseStatValue(this.option1);
    }   

    /// <summary>
    /// Records how much option1 gained over the last subLevel levels. For example, base 100,
    /// multiplier 1.05, level 3 and subLevel 1 give 15.7625 − 10.25 = 5.5125. A gain of zero or
    /// less leaves upStat and upStatValue unchanged, so call clearUpStat first to avoid showing an
    /// older gain.
    /// </summary>
    public void setLevelUpStat(int subLevel)
    {
        if (this.option1 != null && this.option1.Length > 0)
        {
            float beforeLevelValue = getOptionValue1() - getBeforeOptionValue1(subLevel);
            if (beforeLevelValue > 0)
            {
                upStat = this.option1;
                upStatValue = beforeLevelValue;
            }
        }
    }   

    public void clearUpStat()
    {
        upStat = null;
        upStatValue = 0;
    }
    /// <summary>
    /// Stat name and amount of the latest positive gain found by setLevelUpStat. clearUpStat resets
    /// them to null and 0.
    /// </summary>
    public string upStat;
    public float upStatValue;

    /// <summary>
    /// Maps an option name to the matching base stat from stat. A null or unknown name falls
    /// through to default and returns 0, which makes every option value 0.
    /// </summary>
    float getBaseStatValue(string option)
    {
        float value = 0;
        switch (option)
        {
            case "hp":
                value = this.stat.baseMaxHp;
                break;
            case "atk":
                value = this.stat.baseAtk;
                break;
            case "p_def":
                value = this.stat.basePDef;
                break;
            case "m_def":
                value = this.stat.baseMDef;
                break;
            case "mana":
                value = this.stat.maxMana;
                break;
            case "cri":
                value = this.stat.criRate;
                break;
            case "cri_dam":
                value = this.stat.criDamRate;
                break;
            case "hit":
                value = this.stat.hitRate;
                break;
            case "evade":
                value = this.stat.evadeRate;
                break;
            case "atk_speed":
                value = this.stat.atkSpeed;
                break;
            default:
                break;
        }
        return value;
    }
    

    #endregion

    #region 데이터 계산
    /// <summary>
    /// The maximum level is taken from the UnitCommonModel passed to init, not from this item's own
    /// data.
    /// </summary>
    public int getMaxLevel()
    {
        return common.level;
    }

    /// <summary>
    /// A grade at or past the end of ServerData.equipitemExpTable returns 0 instead of indexing
    /// beyond the array.
    /// </summary>
    public int getMaxExp(int grade)
    {
        if(grade >= ServerData.equipitemExpTable.Length)
        {
            return 0;
        }

        return ServerData.equipitemExpTable[grade];
    }

    /// <summary>
    /// True while level is below the maximum from getMaxLevel. At or above the maximum it is false.
    /// </summary>
    public bool isLevelUp()
    {
        if (level < getMaxLevel())
            return true;
        else
            return false;
    }    

    /// <summary>
    /// Gold for the next level, indexed by the current level in the table for unitgrade 1 to 6. Any
    /// other unitgrade, including the constructor default 0, uses the first table. Level must be a
    /// valid index in the chosen table.
    /// </summary>
    public int getLevelUpPrice()
    {
        switch (unitgrade)
        {
            case 1:
                return ServerData.equipitemLevelupGoldTable[level];

            case 2:
                return ServerData.equipitemLevelupGoldTable2[level];

            case 3:
                return ServerData.equipitemLevelupGoldTable3[level];

            case 4:
                return ServerData.equipitemLevelupGoldTable4[level];

            case 5:
                return ServerData.equipitemLevelupGoldTable5[level];

            case 6:
                return ServerData.equipitemLevelupGoldTable6[level];

            default:
                return ServerData.equipitemLevelupGoldTable[level];

        }
    }

    /// <summary>
    /// Sums the price entries from the current level up to getMaxLevel − 1, using the same table
    /// choice as getLevelUpPrice. For example, level 3 with maximum 5 adds entries 3 and 4. When
    /// level is at or above the maximum the loop does not run and the result is 0.
    /// </summary>
    public int getMaxLevelUpprice()
    {
        int iLevel = level;
        int iMaxLevel = getMaxLevel();
        int price = 0;

        for(int i = iLevel; i < iMaxLevel; i++)
        {
            switch (unitgrade)
            {
                case 1:
                    price += ServerData.equipitemLevelupGoldTable[i];
                    break;

                case 2:
                    price += ServerData.equipitemLevelupGoldTable2[i];
                    break;

                case 3:
                    price += ServerData.equipitemLevelupGoldTable3[i];
                    break;

                case 4:
                    price += ServerData.equipitemLevelupGoldTable4[i];
                    break;

                case 5:
                    price += ServerData.equipitemLevelupGoldTable5[i];
                    break;

                case 6:
                    price += ServerData.equipitemLevelupGoldTable6[i];
                    break;

                default:
                    price += ServerData.equipitemLevelupGoldTable[i];
                    break;
            }
        }

        return price;
    }


    /// <summary>
    /// Adds value to the total named by option. Integer totals truncate the float through the cast,
    /// so 10.25 adds 10. Each += reads the total through its getter and writes it back through its
    /// setter. Unknown names change nothing.
    /// </summary>
    void setStat(string option, float value)
    {
        switch (option)
        {
            case "hp":
                this.equipItemUnitMaxHp += (int)value;
                break;
            case "atk":
                this.equipItemUnitAtk += (int)value;
                break;
            case "p_def":
                this.equipItemUnitPDef += (int)value;
                break;
            case "m_def":
                this.equipItemUnitMDef += (int)value;
                break;
            case "mana":
                this.equipItemMaxMana += (int)value;
                break;
            case "cri":
                this.equipItemCriRate += value;
                break;
            case "cri_dam":
                this.equipItemCriDamRate += value;
                break;
            case "hit":
                this.equipItemHitRate += value;
                break;
            case "evade":
                this.equipItemEvadeRate += value;
                break;
            case "atk_speed":
                this.equipItemAtkSpeed += value;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Zeroes all totals first so that repeated calls rebuild the totals rather than adding to
    /// them. Only option1 contributes after that, and only when it is non-empty.
    /// </summary>
    public void refreshStat()
    {
        this.equipItemUnitMaxHp = 0;
        this.equipItemUnitAtk = 0;
        this.equipItemUnitPDef = 0;
        this.equipItemUnitMDef = 0;
        this.equipItemMaxMana = 0;
        this.equipItemCriRate = 0;
        this.equipItemHitRate = 0;
        this.equipItemEvadeRate = 0;
        this.equipItemAtkSpeed = 0;
        this.equipItemCriDamRate = 0;        

        if (this.option1 != null && this.option1.Length > 0)
            setStat(this.option1, getOptionValue1());
    }
    #endregion
    #region 초기화 함수

    /// <summary>
    /// Binds the item to its unit and base stats. The stats are found in
    /// ServerData.unitidGrade2UnitBaseStatModelHash under the key common.unitId + common.grade, and
    /// the entry is cast to UnitBaseStatModel.
    /// </summary>
    public void init(JToken result, UnitCommonModel common)
    {
        this.result = result;
        this.common = common;
        this.stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[common.unitId+common.grade];        

        // A null result leaves every field at its constructor default and does not refresh the
        // totals.
        if (result != null)
        {
            // Only these keys and option1/levelup_stat1 are read. exp, grade, name, icon, every
            // base_stat field and options 2 to 4 keep their earlier values.
            level = result.Value<int>("level");
            equipnum = result.Value<int>("equipnum");
            unitid = result.Value<string>("unitid");
            unitgrade = result.Value<int>("unitgrade");                      

            option1 = result.Value<string>("option1");
            levelup_stat1 = result.Value<float>("levelup_stat1");

            // Must come after level, option1 and levelup_stat1 are set, because the option value
            // is computed from them.
            refreshStat();
        }
    }

    #endregion
}
