/*
 * Holds one unit's stat and equipment snapshot. Each scalar and id is kept in its underscore field
 * in the form returned by EVNEREN.ServerData.xorOperateFunc, and its getter runs that function
 * again on the stored form. The class reads and writes these values only through the properties.
 * parseData fills a model from a split token array and resolves the six item ids to BaseItemModel
 * objects. createCloneItemModel copies one model into a new one through the same properties.
 */
using UnityEngine;

public class MarkItemModel
{
	/// <summary>
	/// No code in this class reads or writes these backing fields outside their own properties, so
	/// the conversion in the accessors is applied on every store and load.
	/// </summary>
	private string _unitId;
	private int _enchantLevel;
	private int _maxMana;
	private int _baseMaxHp;
	private int _baseAtk;
	private int _maxAtk;
	private int _minAtk;
	private int _basePDef;
	private int _baseMDef;
	private float _criRate;
	private float _criDamRate;
	private float _hitRate;
	private float _evadeRate;
	private float _ignoreRate;
	private float _weakRate;
	private float _dotRegist;
	private float _stunRegist;
	private float _debufRegist;
	private float _registIgnore;
	private float _pierceRegist;
	private float _cancelRegist;
	private float _atkSpeed = 1;
	private float _vamp;
	private int _hpGen;
	private int _manaGen;
	private int _rageGainKill;
	private int _rageGainHitted;
	private int _baseRage;
	private string _itemid1;
	private string _itemid2;
	private string _itemid3;
	private string _itemid4;
	private string _itemid5;
	private string _itemid6;
	/// <summary>
	/// Resolved item objects for itemid1 to itemid6. Unlike the ids, these are public fields stored
	/// as they are, with no conversion.
	/// </summary>
	public BaseItemModel item1;
	public BaseItemModel item2;
	public BaseItemModel item3;
	public BaseItemModel item4;
	public BaseItemModel item5;
	public BaseItemModel item6;

	/// <summary>
	/// String properties can hold null: the setter stores null when xorOperateFunc returns null,
	/// and otherwise stores its result's ToString().
	/// </summary>
	public string unitId
	{
		// The getter returns null or the ToString() of the converted value, so callers must allow
		// for a null id.
		get { object obj = EVNEREN.ServerData.xorOperateFunc(_unitId); return obj != null ? obj.ToString() : null; }
		set { object obj = EVNEREN.ServerData.xorOperateFunc(value); _unitId = obj != null ? obj.ToString() : null; }
	}
	
	/// <summary>
	/// Int properties follow one pattern. The setter stores the converted value cast to int, and
	/// the getter casts the converted stored value back to int.
	/// </summary>
	public int enchantLevel
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_enchantLevel); }
		set { _enchantLevel = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public int maxMana
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_maxMana); }
		set { _maxMana = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public int baseMaxHp
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_baseMaxHp); }
		set { _baseMaxHp = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public int baseAtk
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_baseAtk); }
		set { _baseAtk = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public int maxAtk
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_maxAtk); }
		set { _maxAtk = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public int minAtk
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_minAtk); }
		set { _minAtk = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public int basePDef
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_basePDef); }
		set { _basePDef = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public int baseMDef
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_baseMDef); }
		set { _baseMDef = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	/// <summary>
	/// Float properties use the same pattern as the int ones, with a float cast. parseData fills
	/// these rate and resistance values from float tokens.
	/// </summary>
	public float criRate
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_criRate); }
		set { _criRate = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public float criDamRate
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_criDamRate); }
		set { _criDamRate = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public float hitRate
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_hitRate); }
		set { _hitRate = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public float evadeRate
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_evadeRate); }
		set { _evadeRate = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public float ignoreRate
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_ignoreRate); }
		set { _ignoreRate = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}

	public float weakRate
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_weakRate); }
		set { _weakRate = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}

	public float dotRegist
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_dotRegist); }
		set { _dotRegist = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public float stunRegist
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_stunRegist); }
		set { _stunRegist = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}

	public float debufRegist
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_debufRegist); }
		set { _debufRegist = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}

	public float registIgnore
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_registIgnore); }
		set { _registIgnore = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}

	public float pierceRegist
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_pierceRegist); }
		set { _pierceRegist = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}

	public float cancelRegist
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_cancelRegist); }
		set { _cancelRegist = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}

	public float atkSpeed
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_atkSpeed); }
		set { _atkSpeed = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public float vamp
	{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_vamp); }
		set { _vamp = (float)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public int hpGen
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_hpGen); }
		set { _hpGen = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public int manaGen
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_manaGen); }
		set { _manaGen = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public int rageGainKill
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_rageGainKill); }
		set { _rageGainKill = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}

	public int rageGainHitted
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_rageGainHitted); }
		set { _rageGainHitted = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	public int baseRage
	{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_baseRage); }
		set { _baseRage = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	/// <summary>
	/// Item id properties share the unitId pattern. parseData reads them back through these getters
	/// when it resolves item1 to item6.
	/// </summary>
	public string itemid1
	{
		get { object obj = EVNEREN.ServerData.xorOperateFunc(_itemid1); return obj != null ? obj.ToString() : null; }
		set { object obj = EVNEREN.ServerData.xorOperateFunc(value); _itemid1 = obj != null ? obj.ToString() : null; }
	}
	
	public string itemid2
	{
		get { object obj = EVNEREN.ServerData.xorOperateFunc(_itemid2); return obj != null ? obj.ToString() : null; }
		set { object obj = EVNEREN.ServerData.xorOperateFunc(value); _itemid2 = obj != null ? obj.ToString() : null; }
	}
	
	public string itemid3
	{
		get { object obj = EVNEREN.ServerData.xorOperateFunc(_itemid3); return obj != null ? obj.ToString() : null; }
		set { object obj = EVNEREN.ServerData.xorOperateFunc(value); _itemid3 = obj != null ? obj.ToString() : null; }
	}
	
	public string itemid4
	{
		get { object obj = EVNEREN.ServerData.xorOperateFunc(_itemid4); return obj != null ? obj.ToString() : null; }
		set { object obj = EVNEREN.ServerData.xorOperateFunc(value); _itemid4 = obj != null ? obj.ToString() : null; }
	}
	
	public string itemid5
	{
		get { object obj = EVNEREN.ServerData.xorOperateFunc(_itemid5); return obj != null ? obj.ToString() : null; }
		set { object obj = EVNEREN.ServerData.xorOperateFunc(value); _itemid5 = obj != null ? obj.ToString() : null; }
	}
	
	public string itemid6
	{
		get { object obj = EVNEREN.ServerData.xorOperateFunc(_itemid6); return obj != null ? obj.ToString() : null; }
		set { object obj = EVNEREN.ServerData.xorOperateFunc(value); _itemid6 = obj != null ? obj.ToString() : null; }
	}

	/// <summary>
	/// Builds a new model from the argument only; the instance it is called on is not read. Returns
	/// null for a null argument. Each value is read through the source's getter and written through
	/// the clone's setter, so the clone holds its own converted fields.
	/// </summary>
	public MarkItemModel createCloneItemModel(MarkItemModel model)
	{
		MarkItemModel cloneModel = new MarkItemModel();
		if(model == null) return null;
		cloneModel.unitId = model.unitId;
		cloneModel.enchantLevel = model.enchantLevel;
		cloneModel.maxMana = model.maxMana;
		cloneModel.baseMaxHp = model.baseMaxHp;
		cloneModel.baseAtk = model.baseAtk;
		cloneModel.maxAtk = model.maxAtk;
		cloneModel.minAtk = model.minAtk;
		cloneModel.basePDef = model.basePDef;
		cloneModel.baseMDef = model.baseMDef;
		cloneModel.criRate = model.criRate;
		cloneModel.criDamRate = model.criDamRate;
		cloneModel.hitRate = model.hitRate;
		cloneModel.evadeRate = model.evadeRate;
		cloneModel.ignoreRate = model.ignoreRate;
		cloneModel.weakRate = model.weakRate;
		cloneModel.dotRegist = model.dotRegist;
		cloneModel.stunRegist = model.stunRegist;
		cloneModel.debufRegist = model.debufRegist;
		cloneModel.registIgnore = model.registIgnore;
		cloneModel.pierceRegist = model.pierceRegist;
		cloneModel.cancelRegist = model.cancelRegist;
		cloneModel.atkSpeed = model.atkSpeed;
		cloneModel.vamp = model.vamp;
		cloneModel.hpGen = model.hpGen;
		cloneModel.manaGen = model.manaGen;
		cloneModel.rageGainKill = model.rageGainKill;
		cloneModel.rageGainHitted = model.rageGainHitted;
		cloneModel.baseRage = model.baseRage;
		cloneModel.itemid1 = model.itemid1;
		cloneModel.itemid2 = model.itemid2;
		cloneModel.itemid3 = model.itemid3;
		cloneModel.itemid4 = model.itemid4;
		cloneModel.itemid5 = model.itemid5;
		cloneModel.itemid6 = model.itemid6;
		// The item objects are assigned, not cloned, so the source and the clone share the same
		// BaseItemModel instances.
		cloneModel.item1 = model.item1;
		cloneModel.item2 = model.item2;
		cloneModel.item3 = model.item3;
		cloneModel.item4 = model.item4;
		cloneModel.item5 = model.item5;
		cloneModel.item6 = model.item6;
		return cloneModel;
	}
	
	/// <summary>
	/// Reads a fixed positional layout and needs at least 36 tokens; fewer makes indexing throw
	/// IndexOutOfRangeException. The layout is: 0 unitId, 1 enchantLevel, 2 and 3 skipped, 4 to 8
	/// baseMaxHp, baseAtk, basePDef, baseMDef and maxMana. Tokens 9 to 21 hold the float rates from
	/// criRate to atkSpeed, then 22 maxAtk, 23 minAtk and 24 vamp. Tokens 25 to 29 hold hpGen,
	/// manaGen, rageGainKill, rageGainHitted and baseRage, and 30 to 35 hold the six item ids.
	/// </summary>
	public void parseData(string[] token)
	{

		// i and j are reused. TryParse sets them to 0 when a token does not parse, so a bad or
		// empty token stores 0 rather than throwing.
		int  i;
		float j;
		int  tmpI = 0;
		unitId = token[tmpI++];
		
		int.TryParse(token[tmpI++], out i);
		enchantLevel = i;
		// Tokens 2 and 3 are stepped over without being read. maxMana comes later from token 8,
		// and maxAtk and minAtk come from tokens 22 and 23.
		tmpI++;
		tmpI++;
		
		int.TryParse(token[tmpI++], out i);
		baseMaxHp = i;
		
		int.TryParse(token[tmpI++], out i);
		baseAtk = i;
		
		int.TryParse(token[tmpI++], out i);
		basePDef = i;
		
		int.TryParse(token[tmpI++], out i);
		baseMDef = i;
		
		int.TryParse(token[tmpI++], out i);
		maxMana = i;
		
		// float.TryParse here uses the current culture, so a token like 1.5 parses as expected
		// only where the period is the decimal separator.
		float.TryParse(token[tmpI++], out j);
		criRate = j;
		
		float.TryParse(token[tmpI++], out j);
		criDamRate = j;
		
		float.TryParse(token[tmpI++], out j);
		hitRate = j;
		
		float.TryParse(token[tmpI++], out j);
		evadeRate = j;
		
		float.TryParse(token[tmpI++], out j);
		ignoreRate = j;
		
		float.TryParse(token[tmpI++], out j);
		weakRate = j;
		
		float.TryParse(token[tmpI++], out j);
		dotRegist = j;
		
		float.TryParse(token[tmpI++], out j);
		stunRegist = j;

		float.TryParse(token[tmpI++], out j);
		debufRegist = j;

		float.TryParse(token[tmpI++], out j);
		registIgnore = j;

		float.TryParse(token[tmpI++], out j);
		pierceRegist = j;

		float.TryParse(token[tmpI++], out j);
		cancelRegist = j;

		float.TryParse(token[tmpI++], out j);
		atkSpeed = j;

		// maxAtk and minAtk follow atkSpeed in the token order, not baseAtk, so inserting a column
		// shifts every later field.
		int.TryParse(token[tmpI++], out i);
		maxAtk = i;

		int.TryParse(token[tmpI++], out i);
		minAtk = i;
		
		float.TryParse(token[tmpI++], out j);
		vamp = j;
		
		int.TryParse(token[tmpI++], out i);
		hpGen = i;
		
		int.TryParse(token[tmpI++], out i);
		manaGen = i;
		
		int.TryParse(token[tmpI++], out i);
		rageGainKill= i;
		
		int.TryParse(token[tmpI++], out i);
		rageGainHitted = i;
		
		int.TryParse(token[tmpI++], out i);
		baseRage = i;
		
		itemid1 = token[tmpI++];
		itemid2 = token[tmpI++];
		itemid3 = token[tmpI++];
		itemid4 = token[tmpI++];
		itemid5 = token[tmpI++];
		itemid6 = token[tmpI++];
		
		// Only slots whose id reads back non-null and non-empty are looked up. Other slots are
		// left untouched, so they stay null on a fresh model or keep an item already set.
		if(itemid1 != null && itemid1.Length > 0)
		{
			// The lookup result is cast directly, so an entry of another type throws
			// InvalidCastException, while a null result leaves the slot null.
			item1 = (BaseItemModel)EVNEREN.ServerData.itemId2BaseItemModelHash[itemid1];
		}
		if(itemid2 != null && itemid2.Length > 0)
		{
			item2 = (BaseItemModel)EVNEREN.ServerData.itemId2BaseItemModelHash[itemid2];
		}
		if(itemid3 != null && itemid3.Length > 0)
		{
			item3 = (BaseItemModel)EVNEREN.ServerData.itemId2BaseItemModelHash[itemid3];
		}
		if(itemid4 != null && itemid4.Length > 0)
		{
			item4 = (BaseItemModel)EVNEREN.ServerData.itemId2BaseItemModelHash[itemid4];
		}
		if(itemid5 != null && itemid5.Length > 0)
		{
			item5 = (BaseItemModel)EVNEREN.ServerData.itemId2BaseItemModelHash[itemid5];
		}
		if(itemid6 != null && itemid6.Length > 0)
		{
			item6 = (BaseItemModel)EVNEREN.ServerData.itemId2BaseItemModelHash[itemid6];
		}

		
	}
}
