/// <summary>
/// Combat base stats for one character. Most values live in private backing fields and every get
/// and set goes through EVNEREN.ServerData.xorOperateFunc, so a backing field should only be
/// written through its property.
/// </summary>
public class UnitBaseStatModel {
	// 暗号化項目 ***********************************
	private string _unitName;
	public string unitName{
		// On each read the stored string is passed through xorOperateFunc. A null result comes
		// back as null, and any other result is turned into text with ToString. skinName and
		// visualUnitId use the same pattern.
		get{object decoded = EVNEREN.ServerData.xorOperateFunc(_unitName); return decoded != null ? decoded.ToString() : null;}
		// The value is passed through xorOperateFunc before it is stored, so the backing field
		// holds that function's output, not the string that was assigned.
		set{object encoded = EVNEREN.ServerData.xorOperateFunc(value); _unitName = encoded != null ? encoded.ToString() : null;}
	}
	private string _skinName;
	public string skinName{
		get{object decoded = EVNEREN.ServerData.xorOperateFunc(_skinName); return decoded != null ? decoded.ToString() : null;}
		set{object encoded = EVNEREN.ServerData.xorOperateFunc(value); _skinName = encoded != null ? encoded.ToString() : null;}
	}
	private string _visualUnitId;
	public string visualUnitId{
		get{object decoded = EVNEREN.ServerData.xorOperateFunc(_visualUnitId); return decoded != null ? decoded.ToString() : null;}
		set{object encoded = EVNEREN.ServerData.xorOperateFunc(value); _visualUnitId = encoded != null ? encoded.ToString() : null;}
	}
	/// <summary>
	/// A plain field that skips xorOperateFunc; parseData sets it to true only when its column
	/// parses to exactly 1.
	/// </summary>
	public bool isHero = false;
	/// <summary>
	/// A plain field; parseData fills it from token[1], clamped into the minGrade to maxGrade range
	/// once both grades are known.
	/// </summary>
	public int variationAniNum;

	/// <summary>
	/// This starting 0 is stored directly, not through the setter, so a getter called before any
	/// assignment passes that raw 0 through xorOperateFunc. Every zero-initialized backing field
	/// below starts the same way.
	/// </summary>
	private int _maxMana = 0;
	public int maxMana{
		// The (int) cast unboxes the object that comes back, which works only if it is a boxed
		// int; a boxed long or float would throw InvalidCastException. The same holds for every
		// int property below.
		get{return (int)EVNEREN.ServerData.xorOperateFunc(_maxMana);}
		set{_maxMana = (int)EVNEREN.ServerData.xorOperateFunc(value);}
	}
	private int _baseMaxHp = 0;
	public int baseMaxHp{
		get{return (int)EVNEREN.ServerData.xorOperateFunc(_baseMaxHp);}
		set{_baseMaxHp = (int)EVNEREN.ServerData.xorOperateFunc(value);}
	}
	private float _incMaxHp = 0;
	/// <summary>
	/// Float properties follow the same round trip with a (float) unboxing cast, so the returned
	/// object must be a boxed float, not a double.
	/// </summary>
	public float incMaxHp { 
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_incMaxHp); } 
		set { _incMaxHp = (float)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private int _baseAtk = 0;
	public int baseAtk { 
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_baseAtk); } 
		set { _baseAtk = (int)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private float _incAtk = 0;
	public float incAtk { 
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_incAtk); } 
		set { _incAtk = (float)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private int _maxAtk = 0;
	public int maxAtk { 
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_maxAtk); } 
		set { _maxAtk = (int)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private int _minAtk = 0;
	public int minAtk { 
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_minAtk); } 
		set { _minAtk = (int)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private int _basePDef = 0;
	public int basePDef { 
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_basePDef); } 
		set { _basePDef = (int)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private float _incPDef = 0;
	public float incPDef { 
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_incPDef); } 
		set { _incPDef = (float)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private int _baseMDef = 0;
	public int baseMDef { 
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_baseMDef); } 
		set { _baseMDef = (int)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private float _incMDef = 0;
	public float incMDef { 
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_incMDef); } 
		set { _incMDef = (float)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private int _basePoten = 0;
	public int basePoten { 
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_basePoten); } 
		set { _basePoten = (int)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private float _incPoten = 0;
	public float incPoten { 
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_incPoten); } 
		set { _incPoten = (float)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private float _criRate = 0;
	public float criRate{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_criRate); } 
		set { _criRate = (float)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private float _criDamRate = 0;
	public float criDamRate{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_criDamRate); } 
		set { _criDamRate = (float)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private float _hitRate = 0;
	public float hitRate{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_hitRate); } 
		set { _hitRate = (float)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private float _evadeRate = 0;
	public float evadeRate{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_evadeRate); } 
		set { _evadeRate = (float)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private float _ignoreRate = 0;
	public float ignoreRate{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_ignoreRate); } 
		set { _ignoreRate = (float)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private float _weakRate = 0;
	public float weakRate{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_weakRate); } 
		set { _weakRate = (float)EVNEREN.ServerData.xorOperateFunc(value); } 
	}
	private float _dotRegist = 0;
	public float dotRegist{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_dotRegist); } 
		set { _dotRegist = (float)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private float _stunRegist = 0;
	public float stunRegist{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_stunRegist); } 
		set { _stunRegist = (float)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private float _debufRegist = 0;
	public float debufRegist{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_debufRegist); } 
		set { _debufRegist = (float)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private float _registIgnore = 0;
	public float registIgnore{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_registIgnore); } 
		set { _registIgnore = (float)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private float _pierceRegist = 0;
	public float pierceRegist{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_pierceRegist); } 
		set { _pierceRegist = (float)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private float _cancelRegist = 0;
	public float cancelRegist{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_cancelRegist); } 
		set { _cancelRegist = (float)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private float _atkSpeed;
	public float atkSpeed{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_atkSpeed); } 
		set { _atkSpeed = (float)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private float _vamp = 0;
	public float vamp{
		get { return (float)EVNEREN.ServerData.xorOperateFunc(_vamp); } 
		set { _vamp = (float)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private int _hpGen = 0;
	public int hpGen{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_hpGen); } 
		set { _hpGen = (int)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private int _manaGen = 0;
	public int manaGen{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_manaGen); } 
		set { _manaGen = (int)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private int _rageGainKill = 0;
	public int rageGainKill{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_rageGainKill); } 
		set { _rageGainKill = (int)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private int _rageGainHitted = 0;
	public int rageGainHitted{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_rageGainHitted); } 
		set { _rageGainHitted = (int)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private int _baseRage = 0;
	public int baseRage{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_baseRage); } 
		set { _baseRage = (int)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}
	private int _sex = 0;
	public int sex{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_sex); } 
		set { _sex = (int)EVNEREN.ServerData.xorOperateFunc(value); }		 
	}

	private int _activeMaxSkillLevel = 0;
	public int activeMaxSkillLevel{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_activeMaxSkillLevel); }
		set { _activeMaxSkillLevel = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	private int _passiveMaxSkillLevel1 = 0;
	public int passiveMaxSkillLevel1{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_passiveMaxSkillLevel1); }
		set { _passiveMaxSkillLevel1 = (int)EVNEREN.ServerData.xorOperateFunc(value); }

	}
	private int _passiveMaxSkillLevel2 = 0;
	public int passiveMaxSkillLevel2{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_passiveMaxSkillLevel2); }
		set { _passiveMaxSkillLevel2 = (int)EVNEREN.ServerData.xorOperateFunc(value); }

	}
	private int _passiveMaxSkillLevel3 = 0;
	public int passiveMaxSkillLevel3{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_passiveMaxSkillLevel3); }
		set { _passiveMaxSkillLevel3 = (int)EVNEREN.ServerData.xorOperateFunc(value); }

	}
	private int _unlockPassiveNum = 0;
	public int unlockPassiveNum{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_unlockPassiveNum); }
		set { _unlockPassiveNum = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	private string _apo_buf1;
	public string apo_buf1 {
		// Unlike the string properties at the top, the result is cast straight to string, so a
		// null stays null and any result that is not a string throws InvalidCastException.
		get { return (string)EVNEREN.ServerData.xorOperateFunc (_apo_buf1); }
		set { _apo_buf1 = (string)EVNEREN.ServerData.xorOperateFunc (value); }
	}
	private string _apo_buf2;
	public string apo_buf2 {
		get { return (string)EVNEREN.ServerData.xorOperateFunc (_apo_buf2); }
		set { _apo_buf2 = (string)EVNEREN.ServerData.xorOperateFunc (value); }
	}
	private string _apo_buf3;
	public string apo_buf3 {
		get { return (string)EVNEREN.ServerData.xorOperateFunc (_apo_buf3); }
		set { _apo_buf3 = (string)EVNEREN.ServerData.xorOperateFunc (value); }
	}
	private int _popular = 0;
	public int popular{
		get { return (int)EVNEREN.ServerData.xorOperateFunc(_popular); }
		set { _popular = (int)EVNEREN.ServerData.xorOperateFunc(value); }
	}
	
	// 暗号化しない項目 ***********************************
	public float unitHeight = 0;
	/// <summary>
	/// Fields from here down skip xorOperateFunc; parseData assigns them directly from the row.
	/// </summary>
	public string combat_script;
	public string story_script;
	public string type;
	public string heroSkillBufId;
	public int minGrade;
	public int maxGrade;
	public string category;
	public string prefabs;
	public string unitnickname;//nullあり
	public string voice;
	/// <summary>
	/// Stays 0 on a new instance when the row has no weapon column.
	/// </summary>
	public int weaponType = 0;
	/// <summary>
	/// parseData never assigns this field, so it keeps 0 unless it is set somewhere else.
	/// </summary>
	public float unitMinDistance = 0.0f;
	
	//2013/12/09　ユニットデータのＣＳＶへの入力順番が変更になったので変更
	public void parseData(string[] token){
		// test and test2 are reused for every column. A failed TryParse sets the out value to 0,
		// so a blank or malformed cell stores 0 and never the previous column's value.
		int test;
		float test2;
		// Of columns 0 to 2 only token[1] is used, near the end, for variationAniNum. Each read
		// post-increments the index, so the order of these statements is the column order: moving
		// or removing one line shifts every later column.
		int elementCounter = 3;
		// Read first because the default voice further down is built from it.
		visualUnitId = token[elementCounter++];
		// These cells are passed to EVNEREN.Lang.getString and its result is stored, not the raw
		// cell text.
		skinName = EVNEREN.Lang.getString(token[elementCounter++], false);
		unitName = EVNEREN.Lang.getString(token[elementCounter++], false);
		// Any value other than exactly 1 gives false, including a blank or unparsable cell, since
		// that parses as 0.
		int.TryParse(token[elementCounter++], out test);
		if(test == 1){
			isHero = true;
		}else{
			isHero = false;
		}
		int.TryParse(token[elementCounter++], out test); baseMaxHp = test;
		int.TryParse(token[elementCounter++], out test); baseAtk = test;
		int.TryParse(token[elementCounter++], out test); basePDef = test;
		int.TryParse(token[elementCounter++], out test); baseMDef = test;
		int.TryParse(token[elementCounter++], out test); basePoten = test;
		// float.TryParse uses the current culture here, so whether a cell such as 1.5 parses as
		// expected depends on that culture's decimal separator.
		float.TryParse(token[elementCounter++], out test2); incMaxHp = test2;
		float.TryParse(token[elementCounter++], out test2); incAtk = test2;
		float.TryParse(token[elementCounter++], out test2); incPDef = test2;
		float.TryParse(token[elementCounter++], out test2); incMDef = test2;
		float.TryParse(token[elementCounter++], out test2); incPoten = test2;
		int.TryParse(token[elementCounter++], out test); maxMana = test;
		float.TryParse(token[elementCounter++], out test2); criRate = test2;
		float.TryParse(token[elementCounter++], out test2); criDamRate = test2;
		float.TryParse(token[elementCounter++], out test2); hitRate = test2;
		float.TryParse(token[elementCounter++], out test2); evadeRate = test2;
		float.TryParse(token[elementCounter++], out test2); ignoreRate = test2;
		float.TryParse(token[elementCounter++], out test2); weakRate = test2;
		float.TryParse(token[elementCounter++], out test2); dotRegist = test2;
		float.TryParse(token[elementCounter++], out test2); stunRegist = test2;
		float.TryParse(token[elementCounter++], out test2); debufRegist = test2;
		float.TryParse(token[elementCounter++], out test2); registIgnore = test2;
		float.TryParse(token[elementCounter++], out test2); pierceRegist = test2;
		float.TryParse(token[elementCounter++], out test2); cancelRegist = test2;
		float.TryParse(token[elementCounter++], out test2); atkSpeed = test2;
		// maxAtk and minAtk sit after atkSpeed in the row, not next to baseAtk; the order of
		// properties in the class does not follow the column order.
		int.TryParse(token[elementCounter++], out test); maxAtk = test;
		int.TryParse(token[elementCounter++], out test); minAtk = test;
		float.TryParse(token[elementCounter++], out test2); vamp = test2;
		int.TryParse(token[elementCounter++], out test); hpGen = test;
		int.TryParse(token[elementCounter++], out test); manaGen = test;
		int.TryParse(token[elementCounter++], out test); rageGainKill = test;
		int.TryParse(token[elementCounter++], out test); rageGainHitted = test;
		int.TryParse(token[elementCounter++], out test); baseRage = test;
		float.TryParse(token[elementCounter++], out test2); unitHeight = test2;
		
		// The two script columns also go through Lang.getString, while type, heroSkillBufId,
		// category and prefabs are stored as raw cell text.
		combat_script = EVNEREN.Lang.getString(token[elementCounter++], false);
		story_script = EVNEREN.Lang.getString(token[elementCounter++], false);
		type = token[elementCounter++];
		heroSkillBufId = token[elementCounter++];
		// These two grades also bound variationAniNum later, so they must be parsed before that
		// clamp runs.
		int.TryParse(token[elementCounter++], out test); minGrade = test;
		int.TryParse(token[elementCounter++], out test); maxGrade = test;
		category = token[elementCounter++];
		prefabs = token[elementCounter++];
		// A blank cell skips getString and leaves unitnickname untouched, so on a new instance it
		// stays null.
		string nicknameLangToken = token[elementCounter++];
		if(!string.IsNullOrEmpty(nicknameLangToken)){
			unitnickname = EVNEREN.Lang.getString(nicknameLangToken, false);
		}
		int.TryParse(token[elementCounter++], out test); sex = test;
		int.TryParse(token[elementCounter++], out test); activeMaxSkillLevel = test;
		int.TryParse(token[elementCounter++], out test); passiveMaxSkillLevel1 = test;
		int.TryParse(token[elementCounter++], out test); passiveMaxSkillLevel2 = test;
		int.TryParse(token[elementCounter++], out test); passiveMaxSkillLevel3 = test;
		// This is the last required column, at index 54. A row with fewer than 55 cells throws
		// IndexOutOfRangeException on one of the reads above.
		int.TryParse(token[elementCounter++], out test); unlockPassiveNum = test;
		
		// The trailing columns are optional and read in the order voice, weaponType, the three
		// apo_buf cells, then popular. Because they are read in sequence, once one is missing none
		// after it is read.
		if(token.Length > elementCounter){
			voice = token[elementCounter++];
		}else{
			// For example, visualUnitId u001 with no voice column gives u001_v.
			voice = visualUnitId + "_v";
		}

		if(token.Length > elementCounter){
			// Without this column weaponType keeps its current value.
			int.TryParse(token[elementCounter++], out test); weaponType = test;
		}
		
		// These are running maxima shared through EVNEREN.ServerData. A row can only raise them,
		// so after all rows are parsed each holds the largest value seen in any order; rows with
		// baseMaxHp 500, 1200 and 800 leave 1200. The values are read back through the getters.
		if(baseMaxHp > EVNEREN.ServerData.unitMaxBaseHp){
			EVNEREN.ServerData.unitMaxBaseHp = baseMaxHp;
		}
		if(baseAtk > EVNEREN.ServerData.unitMaxBaseAtk){
			EVNEREN.ServerData.unitMaxBaseAtk = baseAtk;
		}
		if(baseAtk > EVNEREN.ServerData.unitMaxBaseMAtk){
			EVNEREN.ServerData.unitMaxBaseMAtk = baseAtk;
		}
		if(basePDef > EVNEREN.ServerData.unitMaxBasePDef){
			EVNEREN.ServerData.unitMaxBasePDef = basePDef;
		}
		if(baseMDef > EVNEREN.ServerData.unitMaxBaseMDef){
			EVNEREN.ServerData.unitMaxBaseMDef = baseMDef;
		}
		//ガチャリストからgradeを指定された場合、何かしらの補正を行う
		int tempVariationAniNum;
		// A blank or unparsable token[1] parses as 0, which the clamp below then raises to
		// minGrade.
		int.TryParse(token[1], out tempVariationAniNum);
		// With minGrade 3 and maxGrade 5, a token[1] of 1 gives 3, 4 stays 4 and 7 gives 5. If
		// minGrade exceeds maxGrade, values below minGrade become minGrade and all others become
		// maxGrade.
		if(tempVariationAniNum < minGrade){
			tempVariationAniNum = minGrade;
		}else if(tempVariationAniNum > maxGrade){
			tempVariationAniNum = maxGrade;
		}
		variationAniNum = tempVariationAniNum;
		// These three are read only when the row has the column. They come after the optional voice and
		// weapon columns, so the index depends on whether those columns were present.
		if(token.Length > elementCounter){
			// A missing column leaves the property unassigned, so on a new instance its backing
			// field stays null.
			apo_buf1 = token[elementCounter++];
		}
		if(token.Length > elementCounter){
			apo_buf2 = token[elementCounter++];
		}
		if(token.Length > elementCounter){
			apo_buf3 = token[elementCounter++];
		}

		if(token.Length > elementCounter){
			// popular is the last column read; any cells beyond it are ignored.
			int.TryParse (token[elementCounter++], out test); popular = test;
		}
	}
	

				}
