/*
 * Holds one item's definition: identity, grade and level limits, crafting materials and price, and
 * a long set of stat and metadata values. parseData fills an instance from a row already split
 * into 71 string tokens in a fixed order. createCloneItemModel builds a separate instance with the
 * same values. The plain public fields are stored as given. Every stat and metadata value lives in
 * a private field that is written and read only through ServerData.xorOperateFunc, so code outside
 * the class meets those values only via the properties.
 */
using UnityEngine;
using EVNEREN;


public class BaseItemModel
{	
	/// <summary>
	/// Not touched by parseData, so it keeps its default false until other code sets it;
	/// createCloneItemModel carries it over to the copy.
	/// </summary>
	public bool isEquip = false;		

	/// <summary>
	/// First token of a row (index 0); stored exactly as given, not passed through Lang.getString
	/// the way itemName is.
	/// </summary>
	public string itemId;			
	public string itemName;		

	/// <summary>
	/// Parsed from token 49, well after the stat columns; a non-numeric token leaves it 0.
	/// </summary>
	public int needLevel;			
	public int maxEnchantLevel;	

	public int grade;				

	/// <summary>
	/// Tokens 51 to 53, stored as raw strings with no parsing or lookup.
	/// </summary>
	public string get1;			
	public string get2;			
	public string get3;			
	
	/// <summary>
	/// Four id and count pairs read alternately from tokens 54 to 61, so id1, count1, id2, count2
	/// and so on; each count falls back to 0 if its token does not parse.
	/// </summary>
	public string materialItemId1;	
	public int materialItemCount1;	
	public string materialItemId2;	
	public int materialItemCount2;	
	public string materialItemId3;	
	public int materialItemCount3;	
	public string materialItemId4;		
	public int materialItemCount4;	
	/// <summary>
	/// Token 62, parsed with long.TryParse, so values beyond the int range are kept.
	/// </summary>
	public long makePrice;			
	
	/// <summary>
	/// Private backing fields like this one hold the value as returned by
	/// ServerData.xorOperateFunc, not the number the property exposes; reading or writing the field
	/// directly skips that step and mixes the two forms.
	/// </summary>
	int _maxMana;			
	/// <summary>
	/// The setter stores xorOperateFunc(value) and the getter returns xorOperateFunc of the stored
	/// field, so reading gives back what was written only if applying the function twice restores
	/// its input. The cast back to int is needed because the function's result is used as an
	/// object-typed value here.
	/// </summary>
	public int maxMana {
		get{return (int)ServerData.xorOperateFunc(_maxMana);}
		set{_maxMana = (int)ServerData.xorOperateFunc(value);}
	}
	float _incMaxMana;		
	public float incMaxMana {
		get{return (float)ServerData.xorOperateFunc(_incMaxMana);}
		set{_incMaxMana = (float)ServerData.xorOperateFunc(value);}
	}
	
	/// <summary>
	/// Filled from token 3, the first stat column after itemId, the itemName key and grade.
	/// </summary>
	int _baseMaxHp;			
	public int baseMaxHp {
		get{return (int)ServerData.xorOperateFunc(_baseMaxHp);}
		set{_baseMaxHp = (int)ServerData.xorOperateFunc(value);}
	}
	float _incMaxHp;		
	public float incMaxHp {
		get{return (float)ServerData.xorOperateFunc(_incMaxHp);}
		set{_incMaxHp = (float)ServerData.xorOperateFunc(value);}
	}
	

	int _baseAtk;			
	public int baseAtk {
		get{return (int)ServerData.xorOperateFunc(_baseAtk);}
		set{_baseAtk = (int)ServerData.xorOperateFunc(value);}
	}
	float _incAtk;			
	public float incAtk {
		get{return (float)ServerData.xorOperateFunc(_incAtk);}
		set{_incAtk = (float)ServerData.xorOperateFunc(value);}
	}
	int _maxAtk;			
	public int maxAtk {
		get{return (int)ServerData.xorOperateFunc(_maxAtk);}
		set{_maxAtk = (int)ServerData.xorOperateFunc(value);}
	}
	float _incMaxAtk;	
	public float incMaxAtk {
		get{return (float)ServerData.xorOperateFunc(_incMaxAtk);}
		set{_incMaxAtk = (float)ServerData.xorOperateFunc(value);}
	}
	int _minAtk;			
	public int minAtk {
		get{return (int)ServerData.xorOperateFunc(_minAtk);}
		set{_minAtk = (int)ServerData.xorOperateFunc(value);}
	}
	float _incMinAtk;		
	public float incMinAtk {
		get{return (float)ServerData.xorOperateFunc(_incMinAtk);}
		set{_incMinAtk = (float)ServerData.xorOperateFunc(value);}
	}


	int _basePDef;			
	public int basePDef {
		get{return (int)ServerData.xorOperateFunc(_basePDef);}
		set{_basePDef = (int)ServerData.xorOperateFunc(value);}
	}
	float _incPDef;		
	public float incPDef {
		get{return (float)ServerData.xorOperateFunc(_incPDef);}
		set{_incPDef = (float)ServerData.xorOperateFunc(value);}
	}
	int _baseMDef;			
	public int baseMDef {
		get{return (int)ServerData.xorOperateFunc(_baseMDef);}
		set{_baseMDef = (int)ServerData.xorOperateFunc(value);}
	}
	float _incMDef;		
	public float incMDef {
		get{return (float)ServerData.xorOperateFunc(_incMDef);}
		set{_incMDef = (float)ServerData.xorOperateFunc(value);}
	}

	
	float _criRate;		
	public float criRate {
		get{return (float)ServerData.xorOperateFunc(_criRate);}
		set{_criRate = (float)ServerData.xorOperateFunc(value);}
	}
	float _incCriRate;		
	public float incCriRate {
		get{return (float)ServerData.xorOperateFunc(_incCriRate);}
		set{_incCriRate = (float)ServerData.xorOperateFunc(value);}
	}
	float _criDamRate;		
	public float criDamRate {
		get{return (float)ServerData.xorOperateFunc(_criDamRate);}
		set{_criDamRate = (float)ServerData.xorOperateFunc(value);}
	}
	float _incCriDamRate;	
	public float incCriDamRate {
		get{return (float)ServerData.xorOperateFunc(_incCriDamRate);}
		set{_incCriDamRate = (float)ServerData.xorOperateFunc(value);}
	}
	

	float _hitRate;		
	public float hitRate {
		get{return (float)ServerData.xorOperateFunc(_hitRate);}
		set{_hitRate = (float)ServerData.xorOperateFunc(value);}
	}
	float _incHitRate;		
	public float incHitRate {
		get{return (float)ServerData.xorOperateFunc(_incHitRate);}
		set{_incHitRate = (float)ServerData.xorOperateFunc(value);}
	}
	float _evadeRate;		
	public float evadeRate {
		get{return (float)ServerData.xorOperateFunc(_evadeRate);}
		set{_evadeRate = (float)ServerData.xorOperateFunc(value);}
	}
	float _incEvadeRate;	
	public float incEvadeRate {
		get{return (float)ServerData.xorOperateFunc(_incEvadeRate);}
		set{_incEvadeRate = (float)ServerData.xorOperateFunc(value);}
	}
	float _ignoreRate;		
	public float ignoreRate {
		get{return (float)ServerData.xorOperateFunc(_ignoreRate);}
		set{_ignoreRate = (float)ServerData.xorOperateFunc(value);}
	}
	float _incIgnoreRate;	
	public float incIgnoreRate {
		get{return (float)ServerData.xorOperateFunc(_incIgnoreRate);}
		set{_incIgnoreRate = (float)ServerData.xorOperateFunc(value);}
	}
	float _weakRate;		
	public float weakRate {
		get{return (float)ServerData.xorOperateFunc(_weakRate);}
		set{_weakRate = (float)ServerData.xorOperateFunc(value);}
	}
	float _incWeakRate;	
	public float incWeakRate {
		get{return (float)ServerData.xorOperateFunc(_incWeakRate);}
		set{_incWeakRate = (float)ServerData.xorOperateFunc(value);}
	}
	
	float _dotRegist;		
	public float dotRegist {
		get{return (float)ServerData.xorOperateFunc(_dotRegist);}
		set{_dotRegist = (float)ServerData.xorOperateFunc(value);}
	}
	float _incDotRegist;	
	public float incDotRegist {
		get{return (float)ServerData.xorOperateFunc(_incDotRegist);}
		set{_incDotRegist = (float)ServerData.xorOperateFunc(value);}
	}
	float _stunRegist;		
	public float stunRegist {
		get{return (float)ServerData.xorOperateFunc(_stunRegist);}
		set{_stunRegist = (float)ServerData.xorOperateFunc(value);}
	}
	float _incStunRegist;	
	public float incStunRegist {
		get{return (float)ServerData.xorOperateFunc(_incStunRegist);}
		set{_incStunRegist = (float)ServerData.xorOperateFunc(value);}
	}
	float _debufRegist;		
	public float debufRegist {
		get{return (float)ServerData.xorOperateFunc(_debufRegist);}
		set{_debufRegist = (float)ServerData.xorOperateFunc(value);}
	}
	float _incDebufRegist;	
	public float incDebufRegist {
		get{return (float)ServerData.xorOperateFunc(_incDebufRegist);}
		set{_incDebufRegist = (float)ServerData.xorOperateFunc(value);}
	}
	float _registIgnore;		
	public float registIgnore {
		get{return (float)ServerData.xorOperateFunc(_registIgnore);}
		set{_registIgnore = (float)ServerData.xorOperateFunc(value);}
	}
	float _incRegistIgnore;	
	public float incRegistIgnore {
		get{return (float)ServerData.xorOperateFunc(_incRegistIgnore);}
		set{_incRegistIgnore = (float)ServerData.xorOperateFunc(value);}
	}
	float _pierceRegist;		
	public float pierceRegist {
		get{return (float)ServerData.xorOperateFunc(_pierceRegist);}
		set{_pierceRegist = (float)ServerData.xorOperateFunc(value);}
	}
	float _incPierceRegist;	
	public float incPierceRegist {
		get{return (float)ServerData.xorOperateFunc(_incPierceRegist);}
		set{_incPierceRegist = (float)ServerData.xorOperateFunc(value);}
	}
	float _cancelRegist;		
	public float cancelRegist {
		get{return (float)ServerData.xorOperateFunc(_cancelRegist);}
		set{_cancelRegist = (float)ServerData.xorOperateFunc(value);}
	}
	float _incCancelRegist;	
	public float incCancelRegist {
		get{return (float)ServerData.xorOperateFunc(_incCancelRegist);}
		set{_incCancelRegist = (float)ServerData.xorOperateFunc(value);}
	}
	

	float _atkSpeed = 1.0f;	
	public float atkSpeed {
		get{return (float)ServerData.xorOperateFunc(_atkSpeed);}
		set{_atkSpeed = (float)ServerData.xorOperateFunc(value);}
	}
	float _incAtkSpeed;	
	public float incAtkSpeed {
		get{return (float)ServerData.xorOperateFunc(_incAtkSpeed);}
		set{_incAtkSpeed = (float)ServerData.xorOperateFunc(value);}
	}
	

	float _vamp;			
	public float vamp {
		get{return (float)ServerData.xorOperateFunc(_vamp);}
		set{_vamp = (float)ServerData.xorOperateFunc(value);}
	}
	float _incVamp;		
	public float incVamp {
		get{return (float)ServerData.xorOperateFunc(_incVamp);}
		set{_incVamp = (float)ServerData.xorOperateFunc(value);}
	}
	int _hpGen;			
	public int hpGen {
		get{return (int)ServerData.xorOperateFunc(_hpGen);}
		set{_hpGen = (int)ServerData.xorOperateFunc(value);}
	}
	float _incHpGen;		
	public float incHpGen {
		get{return (float)ServerData.xorOperateFunc(_incHpGen);}
		set{_incHpGen = (float)ServerData.xorOperateFunc(value);}
	}
	int _manaGen;		
	public int manaGen {
		get{return (int)ServerData.xorOperateFunc(_manaGen);}
		set{_manaGen = (int)ServerData.xorOperateFunc(value);}
	}
	float _incManaGen;		
	public float incManaGen {
		get{return (float)ServerData.xorOperateFunc(_incManaGen);}
		set{_incManaGen = (float)ServerData.xorOperateFunc(value);}
	}
	
	int _type;			
	public int type {
		get{return (int)ServerData.xorOperateFunc(_type);}
		set{_type = (int)ServerData.xorOperateFunc(value);}
	}

	/// <summary>
	/// For the string properties the function's result is turned back into text with ToString, and
	/// a null result is kept as null rather than becoming an empty string.
	/// </summary>
	string _origin;			
	public string origin {
		get{object _obj = ServerData.xorOperateFunc(_origin); return _obj != null ? _obj.ToString() : null;}
		set{object _obj = ServerData.xorOperateFunc(value); _origin = _obj != null ? _obj.ToString() : null;}
	}
	int _need_count;		
	public int need_count {
		get{return (int)ServerData.xorOperateFunc(_need_count);}
		set{_need_count = (int)ServerData.xorOperateFunc(value);}
	}
	int _charge_exp;		
	public int charge_exp {
		get{return (int)ServerData.xorOperateFunc(_charge_exp);}
		set{_charge_exp = (int)ServerData.xorOperateFunc(value);}
	}
	/// <summary>
	/// Same pattern with a long cast, so the full 64-bit amount parsed from token 67 round-trips
	/// through the property.
	/// </summary>
	long _sellGold;
	public long sellGold {
		get{return (long)ServerData.xorOperateFunc(_sellGold);}
		set{_sellGold = (long)ServerData.xorOperateFunc(value);}
	}
	string _hero;			
	public string hero {
		get{object _obj = ServerData.xorOperateFunc(_hero); return _obj != null ? _obj.ToString() : null;}
		set{object _obj = ServerData.xorOperateFunc(value); _hero = _obj != null ? _obj.ToString() : null;}
	}
	/// <summary>
	/// Read from token 69 with int.TryParse, immediately after the hero string in token 68.
	/// </summary>
	int _hero_minimum_grade;
	public int hero_minimum_grade {
		get{return (int)ServerData.xorOperateFunc(_hero_minimum_grade);}
		set{_hero_minimum_grade = (int)ServerData.xorOperateFunc(value);}
	}

	string _iteminfo;
	public string iteminfo {
		get{object _obj = ServerData.xorOperateFunc(_iteminfo); return _obj != null ? _obj.ToString() : null;}
		set{object _obj = ServerData.xorOperateFunc(value); _iteminfo = _obj != null ? _obj.ToString() : null;}
	}
	
	/// <summary>
	/// Consumes tokens strictly by position: the array needs at least 71 entries (indices 0 to 70),
	/// fewer throws IndexOutOfRangeException part way through, with the earlier properties already
	/// overwritten, and any extra entries are ignored. Each numeric token goes through TryParse,
	/// and a failed parse writes 0 instead of throwing. For example, "abc" at index 3 sets
	/// baseMaxHp to 0 and the read moves on to index 4.
	/// </summary>
	public void parseData(string[] token)
	{		
		int _val;
		long _lVal;
		float _fVal;
		
		// Single cursor advanced by every read; inserting or removing one line shifts every later
		// column, so the order here must match the row layout exactly.
		int _count = 0;
		
		itemId = token[_count++];															
		// Token 1 is not kept as is: the stored name is whatever Lang.getString returns for it.
		itemName = Lang.getString(token[_count++], false);
		// The out value is reset to 0 by a failed TryParse, so a stale number from an earlier
		// column never carries over into grade or any later field.
		int.TryParse(token[_count++], out _val); grade = _val;
		
		int.TryParse(token[_count++], out _val); baseMaxHp = _val;
		int.TryParse(token[_count++], out _val); baseAtk = _val;
		int.TryParse(token[_count++], out _val); basePDef = _val;
		int.TryParse(token[_count++], out _val); baseMDef = _val;
		int.TryParse(token[_count++], out _val); maxMana = _val;

		// float.TryParse without a culture argument follows the current culture's decimal
		// separator, so under a comma-decimal culture a token like "0.5" fails and criRate becomes
		// 0.
		float.TryParse(token[_count++], out _fVal); criRate = _fVal;
		float.TryParse(token[_count++], out _fVal); criDamRate = _fVal;

		float.TryParse(token[_count++], out _fVal); hitRate = _fVal;
		float.TryParse(token[_count++], out _fVal); evadeRate = _fVal;
		float.TryParse(token[_count++], out _fVal); ignoreRate = _fVal;
		float.TryParse(token[_count++], out _fVal); weakRate = _fVal;

		float.TryParse(token[_count++], out _fVal); dotRegist = _fVal;
		float.TryParse(token[_count++], out _fVal); stunRegist = _fVal;
		float.TryParse(token[_count++], out _fVal); debufRegist = _fVal;
		float.TryParse(token[_count++], out _fVal); registIgnore = _fVal;
		float.TryParse(token[_count++], out _fVal); pierceRegist = _fVal;
		float.TryParse(token[_count++], out _fVal); cancelRegist = _fVal;

		// Tokens 20 to 25 mix float and int parsing; atkSpeed is read from here, so its declared
		// default of 1.0 only applies to instances that never call parseData.
		float.TryParse(token[_count++], out _fVal); atkSpeed = _fVal;
		int.TryParse(token[_count++], out _val); maxAtk = _val;
		int.TryParse(token[_count++], out _val); minAtk = _val;
		float.TryParse(token[_count++], out _fVal); vamp = _fVal;
		int.TryParse(token[_count++], out _val); hpGen = _val;
		int.TryParse(token[_count++], out _val); manaGen = _val;

		// From here the inc columns come after all base columns, tokens 26 to 48, in an order that
		// differs from the property declarations above.
		float.TryParse(token[_count++], out _fVal); incMaxHp = _fVal;
		float.TryParse(token[_count++], out _fVal); incAtk = _fVal;
		float.TryParse(token[_count++], out _fVal); incPDef = _fVal;
		float.TryParse(token[_count++], out _fVal); incMDef = _fVal;

		float.TryParse(token[_count++], out _fVal); incMaxMana = _fVal;

		float.TryParse(token[_count++], out _fVal); incCriRate = _fVal;
		float.TryParse(token[_count++], out _fVal); incCriDamRate = _fVal;

		float.TryParse(token[_count++], out _fVal); incHitRate = _fVal;
		float.TryParse(token[_count++], out _fVal); incEvadeRate = _fVal;
		float.TryParse(token[_count++], out _fVal); incIgnoreRate = _fVal;
		float.TryParse(token[_count++], out _fVal); incWeakRate = _fVal;

		float.TryParse(token[_count++], out _fVal); incDotRegist = _fVal;
		float.TryParse(token[_count++], out _fVal); incStunRegist = _fVal;
		float.TryParse(token[_count++], out _fVal); incDebufRegist = _fVal;
		float.TryParse(token[_count++], out _fVal); incRegistIgnore = _fVal;
		float.TryParse(token[_count++], out _fVal); incPierceRegist = _fVal;
		float.TryParse(token[_count++], out _fVal); incCancelRegist = _fVal;

		float.TryParse(token[_count++], out _fVal); incAtkSpeed = _fVal;

		// Parsed as an integer even though the property is a float, so a fractional token such as
		// "1.5" does not parse and sets 0.
		int.TryParse(token[_count++], out _val); incMaxAtk = _val;
		int.TryParse(token[_count++], out _val); incMinAtk = _val;
		float.TryParse(token[_count++], out _fVal); incVamp = _fVal;

		int.TryParse(token[_count++], out _val); incHpGen = _val;
		int.TryParse(token[_count++], out _val); incManaGen = _val;
		int.TryParse(token[_count++], out _val); needLevel = _val;
		int.TryParse(token[_count++], out _val); maxEnchantLevel = _val;
		// Tokens 51 to 61 are read in order: the three get strings, then the four material pairs.
		get1 = token[_count++];
		get2 = token[_count++];
		get3 = token[_count++];
		materialItemId1 = token[_count++];
		int.TryParse(token[_count++], out _val); materialItemCount1 = _val;
		materialItemId2 = token[_count++];
		int.TryParse(token[_count++], out _val); materialItemCount2 = _val;
		materialItemId3 = token[_count++];
		int.TryParse(token[_count++], out _val); materialItemCount3 = _val;
		materialItemId4 = token[_count++];
		int.TryParse(token[_count++], out _val); materialItemCount4 = _val;
		// Token 62, makePrice, then type from token 63 and the origin string from token 64, which
		// is stored through its property without parsing.
		long.TryParse(token[_count++], out _lVal); makePrice = _lVal;
		int.TryParse(token[_count++], out _val); type = _val;
		origin = token[_count++];
		int.TryParse(token[_count++], out _val); need_count = _val;
		int.TryParse(token[_count++], out _val); charge_exp = _val;
		long.TryParse(token[_count++], out _lVal); sellGold = _lVal;
		hero = token[_count++];	
		int.TryParse(token[_count++], out _val); hero_minimum_grade = _val;
		// Token 70 is the last column read; like itemName it is stored as the result of
		// Lang.getString.
		iteminfo = Lang.getString(token[_count++], false);
	}
	
	/// <summary>
	/// An instance method, but it reads only from the argument, never from the instance it is
	/// called on. It returns a new object holding the same values, or null when model is null.
	/// </summary>
	public BaseItemModel createCloneItemModel(BaseItemModel model)
	{
		// The new instance starts with class defaults; every one of its fields is then overwritten
		// below when model is non-null.
		BaseItemModel item = new BaseItemModel();
		if(model == null)
		{
			return null;
		}
		
		item.isEquip = model.isEquip;
		
		item.itemId = model.itemId;
		item.itemName = model.itemName;
		
		item.needLevel = model.needLevel;
		item.maxEnchantLevel = model.maxEnchantLevel;
	
		item.grade = model.grade;
		
		item.get1 = model.get1;
		item.get2 = model.get2;
		item.get3 = model.get3;
		
		item.materialItemId1 = model.materialItemId1;
		item.materialItemCount1 = model.materialItemCount1;
		item.materialItemId2 = model.materialItemId2;
		item.materialItemCount2 = model.materialItemCount2;
		item.materialItemId3 = model.materialItemId3;
		item.materialItemCount3 = model.materialItemCount3;
		item.materialItemId4 = model.materialItemId4;
		item.materialItemCount4 = model.materialItemCount4;
		item.makePrice = model.makePrice;
		
		// Copying through the properties decodes each value from model with its getter and
		// re-encodes it with the copy's setter, so the copy's backing fields are produced by its
		// own property writes rather than copied from model's fields.
		item.maxMana = model.maxMana;
		item.incMaxMana = model.incMaxMana;
		
		item.baseMaxHp = model.baseMaxHp;
		item.incMaxHp = model.incMaxHp;
		
		item.baseAtk = model.baseAtk;
		item.incAtk = model.incAtk;
		item.maxAtk = model.maxAtk;
		item.incMaxAtk = model.incMaxAtk;
		item.minAtk = model.minAtk;
		item.incMinAtk = model.incMinAtk;
		
		item.basePDef = model.basePDef;
		item.incPDef = model.incPDef;
		item.baseMDef = model.baseMDef;
		item.incMDef = model.incMDef;
		
		item.criRate = model.criRate;
		item.incCriRate = model.incCriRate;
		item.criDamRate = model.criDamRate;
		item.incCriDamRate = model.incCriDamRate;

		item.hitRate = model.hitRate;
		item.incHitRate = model.incHitRate;
		item.evadeRate = model.evadeRate;
		item.incEvadeRate = model.incEvadeRate;
		item.ignoreRate = model.ignoreRate;
		item.incIgnoreRate = model.incIgnoreRate;
		item.weakRate = model.weakRate;
		item.incWeakRate = model.incWeakRate;
		
		item.dotRegist = model.dotRegist;
		item.incDotRegist = model.incDotRegist;
		item.stunRegist = model.stunRegist;
		item.incStunRegist = model.incStunRegist;
		item.debufRegist = model.debufRegist;
		item.incDebufRegist = model.incDebufRegist;
		item.registIgnore = model.registIgnore;
		item.incRegistIgnore = model.incRegistIgnore;
		item.pierceRegist = model.pierceRegist;
		item.incPierceRegist = model.incPierceRegist;
		item.cancelRegist = model.cancelRegist;
		item.incCancelRegist = model.incCancelRegist;

		item.atkSpeed = model.atkSpeed;
		item.incAtkSpeed = model.incAtkSpeed;

		item.vamp = model.vamp;
		item.incVamp = model.incVamp;
		item.hpGen = model.hpGen;
		item.incHpGen = model.incHpGen;
		item.manaGen = model.manaGen;
		item.incManaGen = model.incManaGen;
		
		item.type = model.type;
		// Strings are immutable, so sharing the same origin, hero and iteminfo text between the
		// two objects cannot let a change to one show up in the other.
		item.origin = model.origin;
		item.need_count = model.need_count;
		item.charge_exp = model.charge_exp;
		item.sellGold = model.sellGold;
		item.hero = model.hero;
		item.hero_minimum_grade = model.hero_minimum_grade;
		// Any property added to the class also has to be copied here and read in parseData, or
		// copies and parsed rows will silently keep its default.
		item.iteminfo = model.iteminfo;		
		
		return item;
	}
}
