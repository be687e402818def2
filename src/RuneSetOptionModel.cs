/*
 * Sums the stat bonuses of rune set options read from a JSON array and answers lookups by rune
 * server id. The constructor zeroes every stat, then walks each array entry once: it adds the rune
 * ids in rsid1 to rsid3 to containRuneList and adds the entry's optionId/optionValue pair onto the
 * matching stat. The array is kept, and the three lookup methods rescan it for the first entry
 * that names a given rune id. Each stat is stored only in the form returned by
 * ServerData.xorOperateFunc, and every read and write passes through that function.
 */
using System.Collections;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class RuneSetOptionModel
{
	/// <summary>
	/// Source array kept for the lookup methods; when it is null they return their empty defaults.
	/// </summary>
	private JArray list;

	/// <summary>
	/// Backing fields hold what ServerData.xorOperateFunc returns, not the plain numbers, so read
	/// and write them only through the properties; the constructor zeroes them that way before
	/// anything reads them.
	/// </summary>
	private int _mana;

	private int _hp;

	private int _atk;

	private int _maxAtk;

	private int _minAtk;

	private int _pDef;

	private int _mDef;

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

	private float _atkSpeed;

	private float _vamp;

	private float _hpGen;

	private float _manaGen;

	private float _skillCooltimeDown;

	private float _needManaDown;

	private float _skillDamage;

	/// <summary>
	/// Holds every non-negative rsid of every entry as boxed long values; an id named by several
	/// entries appears once per entry. The constructor replaces the instance created here.
	/// </summary>
	public ArrayList containRuneList = new ArrayList();

	/// <summary>
	/// Each stat property runs the stored field through ServerData.xorOperateFunc on get and runs
	/// the assigned value through it on set, so a compound update such as hp += 5 is a get, an add
	/// and a set.
	/// </summary>
	public int mana
	{
		get
		{
			return (int)ServerData.xorOperateFunc(_mana);
		}
		set
		{
			_mana = (int)ServerData.xorOperateFunc(value);
		}
	}

	public int hp
	{
		get
		{
			return (int)ServerData.xorOperateFunc(_hp);
		}
		set
		{
			_hp = (int)ServerData.xorOperateFunc(value);
		}
	}

	public int atk
	{
		get
		{
			return (int)ServerData.xorOperateFunc(_atk);
		}
		set
		{
			_atk = (int)ServerData.xorOperateFunc(value);
		}
	}

	public int maxAtk
	{
		get
		{
			return (int)ServerData.xorOperateFunc(_maxAtk);
		}
		set
		{
			_maxAtk = (int)ServerData.xorOperateFunc(value);
		}
	}

	public int minAtk
	{
		get
		{
			return (int)ServerData.xorOperateFunc(_minAtk);
		}
		set
		{
			_minAtk = (int)ServerData.xorOperateFunc(value);
		}
	}

	public int pDef
	{
		get
		{
			return (int)ServerData.xorOperateFunc(_pDef);
		}
		set
		{
			_pDef = (int)ServerData.xorOperateFunc(value);
		}
	}

	public int mDef
	{
		get
		{
			return (int)ServerData.xorOperateFunc(_mDef);
		}
		set
		{
			_mDef = (int)ServerData.xorOperateFunc(value);
		}
	}

	/// <summary>
	/// The float stats follow the same get and set pattern as the integer ones; only the casts
	/// differ.
	/// </summary>
	public float criRate
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_criRate);
		}
		set
		{
			_criRate = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float criDamRate
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_criDamRate);
		}
		set
		{
			_criDamRate = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float hitRate
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_hitRate);
		}
		set
		{
			_hitRate = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float evadeRate
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_evadeRate);
		}
		set
		{
			_evadeRate = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float ignoreRate
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_ignoreRate);
		}
		set
		{
			_ignoreRate = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float weakRate
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_weakRate);
		}
		set
		{
			_weakRate = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float dotRegist
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_dotRegist);
		}
		set
		{
			_dotRegist = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float stunRegist
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_stunRegist);
		}
		set
		{
			_stunRegist = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float debufRegist
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_debufRegist);
		}
		set
		{
			_debufRegist = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float registIgnore
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_registIgnore);
		}
		set
		{
			_registIgnore = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float pierceRegist
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_pierceRegist);
		}
		set
		{
			_pierceRegist = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float cancelRegist
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_cancelRegist);
		}
		set
		{
			_cancelRegist = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float atkSpeed
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_atkSpeed);
		}
		set
		{
			_atkSpeed = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float vamp
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_vamp);
		}
		set
		{
			_vamp = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float hpGen
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_hpGen);
		}
		set
		{
			_hpGen = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float manaGen
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_manaGen);
		}
		set
		{
			_manaGen = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float skillCooltimeDown
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_skillCooltimeDown);
		}
		set
		{
			_skillCooltimeDown = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float needManaDown
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_needManaDown);
		}
		set
		{
			_needManaDown = (float)ServerData.xorOperateFunc(value);
		}
	}

	public float skillDamage
	{
		get
		{
			return (float)ServerData.xorOperateFunc(_skillDamage);
		}
		set
		{
			_skillDamage = (float)ServerData.xorOperateFunc(value);
		}
	}

	/// <summary>
	/// initializeOptions must run before the loop because settingOption adds onto the current
	/// values. A null list leaves every stat at zero and containRuneList empty. An rsid of -1 marks
	/// an empty slot and is not added.
	/// </summary>
	public RuneSetOptionModel(JArray list)
	{
		this.list = list;
		initializeOptions();
		containRuneList = new ArrayList();
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			JToken jToken = list[i];
			CCLog.Log("tmp is : " + jToken);
			if (jToken.Value<long>("rsid1") > -1)
			{
				containRuneList.Add(jToken.Value<long>("rsid1"));
			}
			if (jToken.Value<long>("rsid2") > -1)
			{
				containRuneList.Add(jToken.Value<long>("rsid2"));
			}
			if (jToken.Value<long>("rsid3") > -1)
			{
				containRuneList.Add(jToken.Value<long>("rsid3"));
			}
			// An entry whose optionId settingOption does not recognise still contributes its rune
			// ids but changes no stat.
			string id = jToken.Value<string>("optionId");
			float value = jToken.Value<float>("optionValue");
			settingOption(id, value);
		}
	}

	/// <summary>
	/// Finds the first entry whose rsid1, rsid2 or rsid3 equals runeServerId and returns that
	/// entry's runeName strings for its filled slots, in slot order; later entries are not checked.
	/// Returns an empty list when nothing matches or list is null. For example, an entry with rsids
	/// 10, 11 and -1, queried with 11, yields runeName1 and runeName2.
	/// </summary>
	public ArrayList getRuneIds(long runeServerId)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; list != null && i < list.Count; i++)
		{
			JToken jToken = list[i];
			long num = jToken.Value<long>("rsid1");
			long num2 = jToken.Value<long>("rsid2");
			long num3 = jToken.Value<long>("rsid3");
			// A runeServerId of -1 also matches here, against the first entry that has an empty
			// slot.
			if (num == runeServerId || num2 == runeServerId || num3 == runeServerId)
			{
				if (num > -1)
				{
					arrayList.Add(jToken.Value<string>("runeName1"));
				}
				if (num2 > -1)
				{
					arrayList.Add(jToken.Value<string>("runeName2"));
				}
				if (num3 > -1)
				{
					arrayList.Add(jToken.Value<string>("runeName3"));
				}
				break;
			}
		}
		return arrayList;
	}

	/// <summary>
	/// Uses the same first-match scan as getRuneIds and returns that entry's optionId, or null when
	/// no entry holds the id.
	/// </summary>
	public string getOptionId(long runeServerId)
	{
		string result = null;
		for (int i = 0; list != null && i < list.Count; i++)
		{
			JToken jToken = list[i];
			long num = jToken.Value<long>("rsid1");
			long num2 = jToken.Value<long>("rsid2");
			long num3 = jToken.Value<long>("rsid3");
			if (num == runeServerId || num2 == runeServerId || num3 == runeServerId)
			{
				result = jToken.Value<string>("optionId");
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the same scan and returns the first matching entry's optionValue, or 0 when none
	/// matches, which looks the same as a stored value of 0.
	/// </summary>
	public float getOptionValue(long runeServerId)
	{
		float result = 0f;
		for (int i = 0; list != null && i < list.Count; i++)
		{
			JToken jToken = list[i];
			long num = jToken.Value<long>("rsid1");
			long num2 = jToken.Value<long>("rsid2");
			long num3 = jToken.Value<long>("rsid3");
			if (num == runeServerId || num2 == runeServerId || num3 == runeServerId)
			{
				result = jToken.Value<float>("optionValue");
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Adds one option value onto the stat named by id. Integer stats take (int)value, which
	/// truncates toward zero, so 12.7 adds 12 and -3.9 adds -3; float stats add the whole value.
	/// Ids not listed are ignored, so weakRate, dotRegist, stunRegist, debufRegist, registIgnore,
	/// pierceRegist and cancelRegist are never raised here and stay at zero.
	/// </summary>
	private void settingOption(string id, float value)
	{
		switch (id)
		{
		case "hp":
			hp += (int)value;
			break;
		case "atk":
			atk += (int)value;
			break;
		case "p_def":
			pDef += (int)value;
			break;
		case "m_def":
			mDef += (int)value;
			break;
		case "cri":
			criRate += value;
			break;
		case "cri_dam":
			criDamRate += value;
			break;
		case "hit":
			hitRate += value;
			break;
		case "evade":
			evadeRate += value;
			break;
		case "ignore_rate":
			ignoreRate += value;
			break;
		case "atk_speed":
			atkSpeed += value;
			break;
		case "max_atk":
			maxAtk += (int)value;
			break;
		case "min_atk":
			minAtk += (int)value;
			break;
		case "vamp":
			vamp += value;
			break;
		case "hp_regen":
			hpGen += value;
			break;
		case "mana":
			mana += (int)value;
			break;
		case "mana_regen":
			manaGen += value;
			break;
		case "skillcooltime_down":
			skillCooltimeDown += value;
			break;
		case "need_mana_down":
			needManaDown += value;
			break;
		case "skilldamage":
			skillDamage += value;
			break;
		}
	}

	/// <summary>
	/// Writes zero through every property so that each backing field holds the function's result
	/// for zero rather than a raw default.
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
		criRate = 0f;
		criDamRate = 0f;
		hitRate = 0f;
		evadeRate = 0f;
		ignoreRate = 0f;
		weakRate = 0f;
		dotRegist = 0f;
		stunRegist = 0f;
		debufRegist = 0f;
		registIgnore = 0f;
		pierceRegist = 0f;
		cancelRegist = 0f;
		atkSpeed = 0f;
		vamp = 0f;
		hpGen = 0f;
		manaGen = 0f;
		skillCooltimeDown = 0f;
		needManaDown = 0f;
		skillDamage = 0f;
	}
}
