/*
 * Builds one accessory item from a server JSON token and keeps running totals of the stat bonuses
 * its options grant. The JToken constructor first resets fields through setValues and reads the
 * item fields. It then passes each non-empty base, random and set option to setting_option, which
 * adds value plus level scaling to the matching stat total. refreshStatAfterUpgrade later zeroes
 * those totals with initializeOptions and replays the same option sequence at a higher level. Most
 * values sit behind properties whose getter and setter both call ServerData.xorOperateFunc, so
 * each backing field holds that call's result rather than the value given.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

using EVNEREN;

public class InvenAccessoryModel
{
	/// <summary>
	/// Leaves backing fields at their language defaults (null strings, zero numbers) because
	/// setValues is not called; only the field initializers run, giving newcheck 1 and serverid,
	/// grindPrice and cashGrindCount 0.
	/// </summary>
	public InvenAccessoryModel(){}
	/// <summary>
	/// Order matters here: grade is set before acceName, and level before the option increments,
	/// because those later lines read the properties just written.
	/// </summary>
	public InvenAccessoryModel( JToken obj )
	{
		// Runs first so the properties, including those the token lacks or the conditional blocks
		// below skip, start at a known default written through their setters; level starts at 1,
		// not 0.
		setValues();

		serverid = obj.Value<long>("id");
		itemid = obj.Value<string>("itemid");
		getinfo = obj.Value<string>("getinfo");
		int isLock = obj.Value<int>("isLock");
		// Any nonzero isLock counts as locked, so 2 also yields true.
		itemLock = isLock == 0 ? false : true;
		grade = obj.Value<int>("grade");
		
		// Prefixes the string from ServerData.getUnitGradeColor for the grade set just above to
		// the localized name, so grade must be assigned before this line.
		acceName = ServerData.getUnitGradeColor(grade) + Lang.getString(obj.Value<string>("name"), false);
		level = obj.Value<int>("level");
		exp = obj.Value<int>("exp");
		equip_id = obj.Value<long>("equip_id");
		grindingCount = obj.Value<int>("repeat");
		grindGold = obj.Value<int>("grindGold");
		equip_unitid = obj.Value<string>("equip_unitid");
		// isEquip mirrors equip_id once, here: 0 means unequipped, any other id means equipped;
		// later changes to equip_id do not update it.
		if(equip_id == 0){
			isEquip = false;
		}else{
			isEquip = true;
		}
		type = obj.Value<int>("type");
		price = obj.Value<int>("buy_gold");

		// Zeroes the totals that setting_option accumulates into, so the first option is added
		// onto a zero starting point.
		initializeOptions();
		
		option_id1 = obj.Value<string>("oid1");
		option1_value = obj.Value<float>("ov1");
		option1_value_max = obj.Value<float>("ovm1");
		option1_baseinc = obj.Value<float>("oinc1");
		// Scaling is base increment times current level, the same formula as getIncValue: oinc1
		// 1.5 at level 4 gives 6, so an "atk" option with ov1 10 adds (int)16 to atk.
		option1_inc_value = option1_baseinc * level;
		// Null or empty ids are skipped; an id that setting_option has no case for is ignored as
		// well.
		if(option_id1 != null && option_id1 != string.Empty){
			setting_option(option_id1, option1_value, option1_inc_value);
		}
		
		option_id2 = obj.Value<string>("oid2");
		option2_value = obj.Value<float>("ov2");
		option2_value_max = obj.Value<float>("ovm2");
		option2_baseinc = obj.Value<float>("oinc2");
		option2_inc_value = option2_baseinc * level;
		if(option_id2 != null && option_id2 != string.Empty){
			setting_option(option_id2, option2_value, option2_inc_value);
		}

		option_id3 = obj.Value<string>("oid3");
		option3_value = obj.Value<float>("ov3");
		option3_value_max = obj.Value<float>("ovm3");
		option3_baseinc = obj.Value<float>("oinc3");
		option3_inc_value = option3_baseinc * level;
		if(option_id3 != null && option_id3 != string.Empty){
			setting_option(option_id3, option3_value, option3_inc_value);
		}

		// Snapshot of the attack totals after only the three base options; the random and set
		// options added below are not part of debufAtk, debufMaxAtk or debufMinAtk.
		debufAtk = atk;
		debufMaxAtk = maxAtk;
		debufMinAtk = minAtk;
		CCLog.Log("invenAccessoryModel / refreshStatAfterUpgrade() / debufAtk[" + debufAtk + "] / debufMaxAtk[" + debufMaxAtk + "] / debufMinAtk["+ debufMinAtk +"]");

		// Random options add their flat value with an increment of 0, so their contribution does
		// not scale with level.
		random_option1 = obj.Value<string>("ro1");
		random_option1_value = obj.Value<float>("rov1");
		if(random_option1 != null && random_option1 != string.Empty){
			setting_option(random_option1, random_option1_value, 0);
		}
		
		random_option2 = obj.Value<string>("ro2");
		random_option2_value = obj.Value<float>("rov2");
		if(random_option2 != null && random_option2 != string.Empty){
			setting_option(random_option2, random_option2_value, 0);
		}
		
		random_option3 = obj.Value<string>("ro3");
		random_option3_value = obj.Value<float>("rov3");
		if(random_option3 != null && random_option3 != string.Empty){
			setting_option(random_option3, random_option3_value, 0);
		}

		// The set option applies only when the unit currently wearing the item is one of the six
		// listed unit ids, and it also uses an increment of 0.
		s_option_id = obj.Value<string>("soid");
		s_option_value = obj.Value<float>("sov");
		s_unitid_1 = obj.Value<string>("sunit1");
		s_unitid_2 = obj.Value<string>("sunit2");
		s_unitid_3 = obj.Value<string>("sunit3");
		s_unitid_4 = obj.Value<string>("sunit4");
		s_unitid_5 = obj.Value<string>("sunit5");
		s_unitid_6 = obj.Value<string>("sunit6");
		if(isWornBySetUnit()){
			setting_option(s_option_id, s_option_value, 0);
		}

		// newcheck keeps its initializer 1 unless the token carries a non-empty string; int.Parse
		// throws FormatException if that string is not an integer.
		string strNewCheck = obj.Value<string>("newcheck");
		if(strNewCheck != null && strNewCheck.Length > 0){
			newcheck = int.Parse(strNewCheck);
		}

		weaponType = obj.Value<int>("weapontype");

		// Skill option details are read only when skoid is non-empty; otherwise the setValues
		// defaults stay, empty strings and zeros.
		skillOptionId = obj.Value<string>("skoid");
		if( !string.IsNullOrEmpty(skillOptionId) )
		{
			string skillOptionDescKeyValue = obj.Value<string>("skdes");
			// skdes is used as a language key, so skillOptionDesc holds the text that
			// Lang.getString returns for it.
			skillOptionDesc = Lang.getString( skillOptionDescKeyValue, false );

			skillOptionDuration = obj.Value<float>("skdur");
			skillOptionInvoke = obj.Value<int>("skinv");
			skillOptionIsBuf = obj.Value<int>("skisb");
			skillOptionBufId = obj.Value<string>("skbuf");
			skillOptionSuccessRate = obj.Value<float>("sksuc");
			skillOptionValue = obj.Value<float>("skval");

			skillicon = obj.Value<string>("skico");
		}

		unique_option_enable = obj.Value<int>("uoe");
		unique_option_id = obj.Value<string>("uoi");
		unique_option_value = obj.Value<float>("uov");

		grindPrice = obj.Value<int>("grindPrice");
		cashGrindCount = obj.Value<int>("cashGrindCount");
	}
	
	/// <summary>
	/// Clears the accumulated stat totals so setting_option can rebuild them; without it, replaying
	/// the options would add onto the old sums. weakRate, dotRegist, stunRegist, debufRegist,
	/// registIgnore, pierceRegist and cancelRegist have no case in setting_option, so this class
	/// only writes zero to them.
	/// </summary>
	private void initializeOptions()
	{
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
	/// Writes defaults through each property setter for the item, option, stat, set, skill and
	/// unique option fields; level defaults to 1. serverid, itemid, getinfo, itemLock, isEquip, the
	/// debuf attack fields, newcheck, grindPrice and cashGrindCount are not touched here.
	/// </summary>
	private void setValues(){
		acceName = string.Empty;
		grade = 0;
		level = 1;
		exp = 0;
		equip_id = 0;
		type = 0;
		price = 0;
		grindingCount = 0;
		grindGold = 0;
		option_id1 = string.Empty;
		option1_value = 0;
		option1_value_max = 0;
		option_id2 = string.Empty;
		option2_value = 0;
		option2_value_max = 0;
		option_id3 = string.Empty;
		option3_value = 0;
		option3_value_max = 0;
		random_option1 = string.Empty;
		random_option1_value = 0;
		random_option2 = string.Empty;
		random_option2_value = 0;
		random_option3 = string.Empty;
		random_option3_value = 0;
		option1_inc_value = 0;
		option2_inc_value = 0;
		option3_inc_value = 0;
		option1_baseinc = 0;
		option2_baseinc = 0;
		option3_baseinc = 0;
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
		s_option_id = string.Empty;
		s_option_value = 0;
		s_unitid_1 = string.Empty;
		s_unitid_2 = string.Empty;
		s_unitid_3 = string.Empty;
		s_unitid_4 = string.Empty;
		s_unitid_5 = string.Empty;
		s_unitid_6 = string.Empty;
		equip_unitid = string.Empty;

		weaponType = 0;

		skillOptionId = string.Empty;
		skillOptionDesc = string.Empty;
		skillOptionDuration = 0f;
		skillOptionInvoke = 0;
		skillOptionIsBuf = 0;
		skillOptionBufId = string.Empty;
		skillOptionSuccessRate = 0f;
		skillOptionValue = 0f;

		skillicon = string.Empty;

		unique_option_enable = 0;
		unique_option_id = string.Empty;
		unique_option_value = 0f;
	}
	
	/// <summary>
	/// Whether the item is equipped on a unit whose id equals one of the six set option ids.
	/// </summary>
	private bool isWornBySetUnit()
	{
		// equip_unitid must be non-empty, and a set slot counts only when it is non-empty and
		// equal to it, so blank slots never match; string.Equals here is ordinal and
		// case-sensitive. Example: equip_unitid "u7" with s_unitid_3 "u7" returns true.
		return !string.IsNullOrEmpty(equip_unitid)
			&& ( (!string.IsNullOrEmpty(s_unitid_1) && equip_unitid.Equals(s_unitid_1))
			   || (!string.IsNullOrEmpty(s_unitid_2) && equip_unitid.Equals(s_unitid_2))
			   || (!string.IsNullOrEmpty(s_unitid_3) && equip_unitid.Equals(s_unitid_3))
			   || (!string.IsNullOrEmpty(s_unitid_4) && equip_unitid.Equals(s_unitid_4))
			   || (!string.IsNullOrEmpty(s_unitid_5) && equip_unitid.Equals(s_unitid_5))
			   || (!string.IsNullOrEmpty(s_unitid_6) && equip_unitid.Equals(s_unitid_6)) );
	}

	/// <summary>
	/// Updates exp and, on a level increase, rebuilds the base, random and set option sums with the
	/// new level scaling.
	/// </summary>
	public void refreshStatAfterUpgrade( int level, int exp )
	{
		// exp is stored on every call, even when the level does not rise.
		this.exp = exp;
		
		// Only a strictly higher level triggers a rebuild; the same or a lower level leaves level
		// and every stat total unchanged.
		if(this.level < level)
		{
			this.level = level;
			// Totals must be cleared before the replay because setting_option adds with +=;
			// skipping this would stack the old and new bonuses.
			initializeOptions();
			
			// Recomputed for the new level: oinc1 1.5 going from level 4 to 5 moves the increment
			// from 6 to 7.5, so an "atk" option with value 10 now adds (int)17.5, which is 17.
			option1_inc_value = getIncValue(option1_baseinc, this.level);
			if(option_id1 != null && option_id1 != string.Empty){
				setting_option(option_id1, option1_value, option1_inc_value);
			}
			
			option2_inc_value = getIncValue(option2_baseinc, this.level);
			if(option_id2 != null && option_id2 != string.Empty){
				setting_option(option_id2, option2_value, option2_inc_value);
			}
			
			option3_inc_value = getIncValue(option3_baseinc, this.level);
			if(option_id3 != null && option_id3 != string.Empty){
				setting_option(option_id3, option3_value, option3_inc_value);
			}
			
			// Random and set options are replayed with an increment of 0, as in the constructor,
			// so their amount is unchanged but must be re-added after the reset.
			if(random_option1 != null && random_option1 != string.Empty){
				setting_option(random_option1, random_option1_value, 0);
			}
			
			if(random_option2 != null && random_option2 != string.Empty){
				setting_option(random_option2, random_option2_value, 0);
			}
			
			if(random_option3 != null && random_option3 != string.Empty){
				setting_option(random_option3, random_option3_value, 0);
			}

			if(isWornBySetUnit()){
				setting_option(s_option_id, s_option_value, 0);
			}
		}
	}
	
	/// <summary>
	/// Linear scaling, base times level; level 0 gives 0 and a negative base gives a negative
	/// increment.
	/// </summary>
	public float getIncValue(float baseVal, int incLevel){
		return (baseVal * incLevel);
	}
	
	/// <summary>
	/// Adds value plus inc_value to the stat named by id, so repeated calls for the same id
	/// accumulate. Integer stats (hp, atk, p_def, m_def, max_atk, min_atk, mana) truncate the sum
	/// toward zero first, so 16.9 adds 16 and -2.7 adds -2; the others add the float as is. An
	/// unmatched id, null included, matches no case and changes nothing.
	/// </summary>
	private void setting_option(string id, float value, float inc_value)
	{
		switch (id)
		{
		case ("hp"):
			hp += (int)(value + inc_value);
			break;
		case ("atk"):
			atk += (int)(value + inc_value);
			break;
		case ("p_def"):
			pDef += (int)(value + inc_value);
			break;
		case ("m_def"):
			mDef += (int)(value + inc_value);
			break;
		case ("cri"):
			criRate += (value + inc_value);
			break;
		case ("cri_dam"):
			criDamRate += (value + inc_value);
			break;
		case ("hit"):
			hitRate += (value + inc_value);
			break;
		case ("evade"):
			evadeRate += (value + inc_value);
			break;
		case ("ignore_rate"):
			ignoreRate += (value + inc_value);
			break;
		case ("atk_speed"):
			atkSpeed += (value + inc_value);
			break;
		case ("max_atk"):
			maxAtk += (int)(value + inc_value);
			break;
		case ("min_atk"):
			minAtk += (int)(value + inc_value);
			break;
		case ("vamp"):
			vamp += (value + inc_value);
			break;
		case ("hp_regen"):
			hpGen += (value + inc_value);
			break;
		case ("mana"):
			mana += (int)(value + inc_value);
			break;
		case ("mana_regen"):
			manaGen += (value + inc_value);
			break;
		case ("skillcooltime_down"):
			skillCooltimeDown += (value + inc_value);
			break;
		case ("need_mana_down"):
			needManaDown += (value + inc_value);
			break;
		case ("skilldamage"):
			skillDamage += (value + inc_value);
			break;
		}
	}
	

	/// <summary>
	/// serverid, itemid and getinfo are plain fields, stored exactly as read from the token without
	/// any ServerData.xorOperateFunc call.
	/// </summary>
	public long serverid = 0;
	
	public string itemid;
	public string getinfo;
	
	/// <summary>
	/// A plain wrapper: unlike most properties here it stores the value without calling
	/// ServerData.xorOperateFunc.
	/// </summary>
	private bool _itemLock;
	public bool itemLock { 
		get { return _itemLock; }
		set { _itemLock = value; }
	} 

	/// <summary>
	/// The setter stores the result of ServerData.xorOperateFunc in the backing field and the
	/// getter returns that function applied to the stored value, so code should read and write
	/// through the property, never the underscore field. The same pattern repeats for every
	/// property below that calls xorOperateFunc.
	/// </summary>
	private string _acceName;
	public string acceName {
		get { return (string)ServerData.xorOperateFunc (_acceName); }
		set { _acceName = (string)ServerData.xorOperateFunc (value); }
	}
	
	private int _grade;
	public int grade { 
		get { return (int)ServerData.xorOperateFunc (_grade); }
		set { _grade = (int)ServerData.xorOperateFunc (value); }
	}
	
	/// <summary>
	/// Read by the constructor and refreshStatAfterUpgrade to scale the three base options;
	/// setValues defaults it to 1.
	/// </summary>
	private int _level;
	public int level { 
		get { return (int)ServerData.xorOperateFunc (_level); }
		set { _level = (int)ServerData.xorOperateFunc (value); }
	}
	
	private int _exp;
	public int exp { 
		get { return (int)ServerData.xorOperateFunc (_exp); }
		set { _exp = (int)ServerData.xorOperateFunc (value); }
	}
	
	/// <summary>
	/// A value of 0 marks the item as unequipped when the constructor derives isEquip.
	/// </summary>
	private long _equip_id;
	public long equip_id { 
		get { return (long)ServerData.xorOperateFunc (_equip_id); }
		set { _equip_id = (long)ServerData.xorOperateFunc (value); }
	}
	
	/// <summary>
	/// Plain field set once by the constructor from equip_id.
	/// </summary>
	public bool isEquip;
	
	private int _type;
	public int type { 
		get { return (int)ServerData.xorOperateFunc (_type); }
		set { _type = (int)ServerData.xorOperateFunc (value); }
	}
	
	private int _price;
	public int price { 
		get { return (int)ServerData.xorOperateFunc (_price); }
		set { _price = (int)ServerData.xorOperateFunc (value); }
	}
	
	private int _grindingCount;
	public int grindingCount { 
		get { return (int)ServerData.xorOperateFunc (_grindingCount); }
		set { _grindingCount = (int)ServerData.xorOperateFunc (value); }
	}
	
	private int _grindGold;
	public int grindGold { 
		get { return (int)ServerData.xorOperateFunc (_grindGold); }
		set { _grindGold = (int)ServerData.xorOperateFunc (value); }
	}
	
	/// <summary>
	/// Each of the three base option slots has an id, a flat value, a max value and a per-level
	/// base increment; the max value is stored but does not enter the stat totals.
	/// </summary>
	private string _option_id1;
	public string option_id1 { 
		get { return (string)ServerData.xorOperateFunc (_option_id1); }
		set { _option_id1 = (string)ServerData.xorOperateFunc (value); }
	}
	
	private float _option1_value;
	public float option1_value { 
		get { return (float)ServerData.xorOperateFunc (_option1_value); }
		set { _option1_value = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _option1_value_max;
	public float option1_value_max { 
		get { return (float)ServerData.xorOperateFunc (_option1_value_max); }
		set { _option1_value_max = (float)ServerData.xorOperateFunc (value); }
	}
	
	private string _option_id2;
	public string option_id2 { 
		get { return (string)ServerData.xorOperateFunc (_option_id2); }
		set { _option_id2 = (string)ServerData.xorOperateFunc (value); }
	}
	
	private float _option2_value;
	public float option2_value { 
		get { return (float)ServerData.xorOperateFunc (_option2_value); }
		set { _option2_value = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _option2_value_max;
	public float option2_value_max { 
		get { return (float)ServerData.xorOperateFunc (_option2_value_max); }
		set { _option2_value_max = (float)ServerData.xorOperateFunc (value); }
	}
	
	private string _option_id3;
	public string option_id3 { 
		get { return (string)ServerData.xorOperateFunc (_option_id3); }
		set { _option_id3 = (string)ServerData.xorOperateFunc (value); }
	}
	
	private float _option3_value;
	public float option3_value { 
		get { return (float)ServerData.xorOperateFunc (_option3_value); }
		set { _option3_value = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _option3_value_max;
	public float option3_value_max { 
		get { return (float)ServerData.xorOperateFunc (_option3_value_max); }
		set { _option3_value_max = (float)ServerData.xorOperateFunc (value); }
	}
	
	/// <summary>
	/// Random option slots hold only an id and a flat value; they have no per-level increment.
	/// </summary>
	private string _random_option1;
	public string random_option1 { 
		get { return (string)ServerData.xorOperateFunc (_random_option1); }
		set { _random_option1 = (string)ServerData.xorOperateFunc (value); }
	}
	
	private float _random_option1_value;
	public float random_option1_value { 
		get { return (float)ServerData.xorOperateFunc (_random_option1_value); }
		set { _random_option1_value = (float)ServerData.xorOperateFunc (value); }
	}
	
	private string _random_option2;
	public string random_option2 { 
		get { return (string)ServerData.xorOperateFunc (_random_option2); }
		set { _random_option2 = (string)ServerData.xorOperateFunc (value); }
	}
	
	private float _random_option2_value;
	public float random_option2_value { 
		get { return (float)ServerData.xorOperateFunc (_random_option2_value); }
		set { _random_option2_value = (float)ServerData.xorOperateFunc (value); }
	}
	
	private string _random_option3;
	public string random_option3 { 
		get { return (string)ServerData.xorOperateFunc (_random_option3); }
		set { _random_option3 = (string)ServerData.xorOperateFunc (value); }
	}
	
	private float _random_option3_value;
	public float random_option3_value { 
		get { return (float)ServerData.xorOperateFunc (_random_option3_value); }
		set { _random_option3_value = (float)ServerData.xorOperateFunc (value); }
	}

	private string _skillOptionId;
	public string skillOptionId { 
		get { return (string)ServerData.xorOperateFunc (_skillOptionId); }
		set { _skillOptionId = (string)ServerData.xorOperateFunc (value); }
	}

	/// <summary>
	/// isWornBySetUnit compares this against s_unitid_1 through s_unitid_6 to decide whether
	/// s_option_id applies.
	/// </summary>
	private string _equip_unitid;
	public string equip_unitid { 
		get { return (string)ServerData.xorOperateFunc (_equip_unitid); }
		set { _equip_unitid = (string)ServerData.xorOperateFunc (value); }
	}
	
	private string _s_option_id;
	public string s_option_id { 
		get { return (string)ServerData.xorOperateFunc (_s_option_id); }
		set { _s_option_id = (string)ServerData.xorOperateFunc (value); }
	}
	
	private float _s_option_value;
	public float s_option_value { 
		get { return (float)ServerData.xorOperateFunc (_s_option_value); }
		set { _s_option_value = (float)ServerData.xorOperateFunc (value); }
	}
	
	private string _s_unitid_1;
	public string s_unitid_1 { 
		get { return (string)ServerData.xorOperateFunc (_s_unitid_1); }
		set { _s_unitid_1 = (string)ServerData.xorOperateFunc (value); }
	}
	
	private string _s_unitid_2;
	public string s_unitid_2 { 
		get { return (string)ServerData.xorOperateFunc (_s_unitid_2); }
		set { _s_unitid_2 = (string)ServerData.xorOperateFunc (value); }
	}
	
	private string _s_unitid_3;
	public string s_unitid_3 { 
		get { return (string)ServerData.xorOperateFunc (_s_unitid_3); }
		set { _s_unitid_3 = (string)ServerData.xorOperateFunc (value); }
	}
	
	private string _s_unitid_4;
	public string s_unitid_4 { 
		get { return (string)ServerData.xorOperateFunc (_s_unitid_4); }
		set { _s_unitid_4 = (string)ServerData.xorOperateFunc (value); }
	}
	
	private string _s_unitid_5;
	public string s_unitid_5 { 
		get { return (string)ServerData.xorOperateFunc (_s_unitid_5); }
		set { _s_unitid_5 = (string)ServerData.xorOperateFunc (value); }
	}
	
	private string _s_unitid_6;
	public string s_unitid_6 { 
		get { return (string)ServerData.xorOperateFunc (_s_unitid_6); }
		set { _s_unitid_6 = (string)ServerData.xorOperateFunc (value); }
	}
	
	/// <summary>
	/// Derived as base increment times level by the constructor and refreshStatAfterUpgrade; the
	/// stored result is kept, not recomputed when read.
	/// </summary>
	private float _option1_inc_value;
	public float option1_inc_value { 
		get { return (float)ServerData.xorOperateFunc (_option1_inc_value); }
		set { _option1_inc_value = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _option2_inc_value;
	public float option2_inc_value { 
		get { return (float)ServerData.xorOperateFunc (_option2_inc_value); }
		set { _option2_inc_value = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _option3_inc_value;
	public float option3_inc_value { 
		get { return (float)ServerData.xorOperateFunc (_option3_inc_value); }
		set { _option3_inc_value = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _option1_baseinc;
	public float option1_baseinc { 
		get { return (float)ServerData.xorOperateFunc (_option1_baseinc); }
		set { _option1_baseinc = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _option2_baseinc;
	public float option2_baseinc { 
		get { return (float)ServerData.xorOperateFunc (_option2_baseinc); }
		set { _option2_baseinc = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _option3_baseinc;
	public float option3_baseinc { 
		get { return (float)ServerData.xorOperateFunc (_option3_baseinc); }
		set { _option3_baseinc = (float)ServerData.xorOperateFunc (value); }
	}
	
	/// <summary>
	/// From here the stat totals are sums built by setting_option and reset by initializeOptions;
	/// the int ones only receive truncated sums.
	/// </summary>
	private int _mana;
	public int mana { 
		get { return (int)ServerData.xorOperateFunc (_mana); }
		set { _mana = (int)ServerData.xorOperateFunc (value); }
	}
	
	private int _hp;
	public int hp { 
		get { return (int)ServerData.xorOperateFunc (_hp); }
		set { _hp = (int)ServerData.xorOperateFunc (value); }
	}
	
	private int _atk;
	public int atk { 
		get { return (int)ServerData.xorOperateFunc (_atk); }
		set { _atk = (int)ServerData.xorOperateFunc (value); }
	}
	
	private int _maxAtk;
	public int maxAtk { 
		get { return (int)ServerData.xorOperateFunc (_maxAtk); }
		set { _maxAtk = (int)ServerData.xorOperateFunc (value); }
	}
	
	private int _minAtk;
	public int minAtk { 
		get { return (int)ServerData.xorOperateFunc (_minAtk); }
		set { _minAtk = (int)ServerData.xorOperateFunc (value); }
	}

	/// <summary>
	/// Copied by the constructor after the base options only; refreshStatAfterUpgrade does not
	/// write these three.
	/// </summary>
	private int _debufAtk;
	public int debufAtk {
		get { return (int)ServerData.xorOperateFunc (_debufAtk); }
		set { _debufAtk = (int)ServerData.xorOperateFunc (value); }
	}

	private int _debufMaxAtk;
	public int debufMaxAtk {
		get { return (int)ServerData.xorOperateFunc (_debufMaxAtk); }
		set { _debufMaxAtk = (int)ServerData.xorOperateFunc (value); }
	}

	private int _debufMinAtk;
	public int debufMinAtk {
		get { return (int)ServerData.xorOperateFunc (_debufMinAtk); }
		set { _debufMinAtk = (int)ServerData.xorOperateFunc (value); }
	}
	
	private int _pDef;
	public int pDef { 
		get { return (int)ServerData.xorOperateFunc (_pDef); }
		set { _pDef = (int)ServerData.xorOperateFunc (value); }
	}
	
	private int _mDef;
	public int mDef { 
		get { return (int)ServerData.xorOperateFunc (_mDef); }
		set { _mDef = (int)ServerData.xorOperateFunc (value); }
	}
	
	private float _criRate;
	public float criRate { 
		get { return (float)ServerData.xorOperateFunc (_criRate); }
		set { _criRate = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _criDamRate;
	public float criDamRate { 
		get { return (float)ServerData.xorOperateFunc (_criDamRate); }
		set { _criDamRate = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _hitRate;
	public float hitRate { 
		get { return (float)ServerData.xorOperateFunc (_hitRate); }
		set { _hitRate = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _evadeRate;
	public float evadeRate { 
		get { return (float)ServerData.xorOperateFunc (_evadeRate); }
		set { _evadeRate = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _ignoreRate;
	public float ignoreRate { 
		get { return (float)ServerData.xorOperateFunc (_ignoreRate); }
		set { _ignoreRate = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _weakRate;
	public float weakRate { 
		get { return (float)ServerData.xorOperateFunc (_weakRate); }
		set { _weakRate = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _dotRegist;
	public float dotRegist { 
		get { return (float)ServerData.xorOperateFunc (_dotRegist); }
		set { _dotRegist = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _stunRegist;
	public float stunRegist { 
		get { return (float)ServerData.xorOperateFunc (_stunRegist); }
		set { _stunRegist = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _debufRegist;
	public float debufRegist { 
		get { return (float)ServerData.xorOperateFunc (_debufRegist); }
		set { _debufRegist = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _registIgnore;
	public float registIgnore { 
		get { return (float)ServerData.xorOperateFunc (_registIgnore); }
		set { _registIgnore = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _pierceRegist;
	public float pierceRegist { 
		get { return (float)ServerData.xorOperateFunc (_pierceRegist); }
		set { _pierceRegist = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _cancelRegist;
	public float cancelRegist { 
		get { return (float)ServerData.xorOperateFunc (_cancelRegist); }
		set { _cancelRegist = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _atkSpeed;
	public float atkSpeed { 
		get { return (float)ServerData.xorOperateFunc (_atkSpeed); }
		set { _atkSpeed = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _vamp;
	public float vamp { 
		get { return (float)ServerData.xorOperateFunc (_vamp); }
		set { _vamp = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _hpGen;
	public float hpGen { 
		get { return (float)ServerData.xorOperateFunc (_hpGen); }
		set { _hpGen = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _manaGen;
	public float manaGen { 
		get { return (float)ServerData.xorOperateFunc (_manaGen); }
		set { _manaGen = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _skillCooltimeDown;
	public float skillCooltimeDown { 
		get { return (float)ServerData.xorOperateFunc (_skillCooltimeDown); }
		set { _skillCooltimeDown = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _needManaDown;
	public float needManaDown { 
		get { return (float)ServerData.xorOperateFunc (_needManaDown); }
		set { _needManaDown = (float)ServerData.xorOperateFunc (value); }
	}
	
	private float _skillDamage;
	public float skillDamage { 
		get { return (float)ServerData.xorOperateFunc (_skillDamage); }
		set { _skillDamage = (float)ServerData.xorOperateFunc (value); }
	}

	/// <summary>
	/// Read from the weapontype key; setValues defaults it to 0.
	/// </summary>
	private int _weaponType;
	public int weaponType { 
		get { return (int)ServerData.xorOperateFunc (_weaponType); }
		set { _weaponType = (int)ServerData.xorOperateFunc (value); }
	} 

	/// <summary>
	/// Plain field holding localized text, set only when skoid is present.
	/// </summary>
	public string skillOptionDesc;

	private float _skillOptionDuration;
	public float skillOptionDuration { 
		get { return (float)ServerData.xorOperateFunc (_skillOptionDuration); }
		set { _skillOptionDuration = (float)ServerData.xorOperateFunc (value); }
	} 

	private int _skillOptionInvoke;
	public int skillOptionInvoke { 
		get { return (int)ServerData.xorOperateFunc (_skillOptionInvoke); }
		set { _skillOptionInvoke = (int)ServerData.xorOperateFunc (value); }
	} 

	private int _skillOptionIsBuf;
	public int skillOptionIsBuf { 
		get { return (int)ServerData.xorOperateFunc (_skillOptionIsBuf); }
		set { _skillOptionIsBuf = (int)ServerData.xorOperateFunc (value); }
	} 

	/// <summary>
	/// Unlike the neighbouring skill option properties, this plain field is stored without a
	/// ServerData.xorOperateFunc call.
	/// </summary>
	public string skillOptionBufId;

	private float _skillOptionSuccessRate;
	public float skillOptionSuccessRate { 
		get { return (float)ServerData.xorOperateFunc (_skillOptionSuccessRate); }
		set { _skillOptionSuccessRate = (float)ServerData.xorOperateFunc (value); }
	} 

	private float _skillOptionValue;
	public float skillOptionValue { 
		get { return (float)ServerData.xorOperateFunc (_skillOptionValue); }
		set { _skillOptionValue = (float)ServerData.xorOperateFunc (value); }
	} 

	private string _skillicon;
	public string skillicon { 
		get { return (string)ServerData.xorOperateFunc (_skillicon); }
		set { _skillicon = (string)ServerData.xorOperateFunc (value); }
	} 

	/// <summary>
	/// The unique option values are stored as read and are never passed to setting_option, so they
	/// do not change the stat totals in this class.
	/// </summary>
	private int _unique_option_enable;
	public int unique_option_enable { 
		get { return (int)ServerData.xorOperateFunc (_unique_option_enable); }
		set { _unique_option_enable = (int)ServerData.xorOperateFunc (value); }
	}

	private string _unique_option_id;
	public string unique_option_id { 
		get { return (string)ServerData.xorOperateFunc (_unique_option_id); }
		set { _unique_option_id = (string)ServerData.xorOperateFunc (value); }
	}

	private float _unique_option_value;
	public float unique_option_value { 
		get { return (float)ServerData.xorOperateFunc (_unique_option_value); }
		set { _unique_option_value = (float)ServerData.xorOperateFunc (value); }
	}
	
	
	
	/// <summary>
	/// Defaults to 1 and is replaced only when the token carries a non-empty newcheck string.
	/// </summary>
	public int newcheck = 1;
	
	
	/// <summary>
	/// Plain fields read straight from the grindPrice and cashGrindCount keys; setValues does not
	/// reset them.
	/// </summary>
	public int grindPrice = 0;
	public int cashGrindCount = 0;



	private static Dictionary<string, int> aks;
}
