/*
 * Holds one costume's shop and stat data. Each property setter stores the result of
 * ServerData.xorOperateFunc, and each getter passes the stored field through the same function
 * again before returning it. The JToken constructor resets defaults, copies the server fields, and
 * maps up to three op/opvalue pairs onto stats through setStat. It then hands the finished model
 * to CostumeFactory.setProperty. shopName, isBulletCostume, isSkillBulletCostume and both effect
 * paths are plain fields and skip the transform.
 */
using System.Collections.Generic;
using EVNEREN;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class costumeModel
{
	//강화단계
	private int _unit_grade;
	public int unit_grade
	{
		// Read and write go through the same function, so code must use the property; reading
		// _unit_grade directly yields the stored form. Nothing in this class sets unit_grade.
		get { return (int) ServerData.xorOperateFunc(_unit_grade); }
		set { _unit_grade = (int) ServerData.xorOperateFunc(value); }
	}
	//코스튬ID
	private string _costume_id;
	public string costume_id
	{
		// When the function yields null, the getter returns null. Otherwise it returns the
		// result's ToString. The string setters follow the same rule.
		get { object decoded = ServerData.xorOperateFunc (_costume_id); return decoded != null ? decoded.ToString () : null; }
		set { object encoded = ServerData.xorOperateFunc (value); _costume_id = encoded != null ? encoded.ToString () : null; }
	}
	//카테고리
	private int _category_id;
	public int category_id
	{
		get { return (int)ServerData.xorOperateFunc(_category_id); }
		set { _category_id = (int)ServerData.xorOperateFunc(value); }
	}
	//적용할 캐릭터
	private string _unit_id;
	public string unit_id
	{
		get { object decoded = ServerData.xorOperateFunc (_unit_id); return decoded != null ? decoded.ToString () : null; }
		set { object encoded = ServerData.xorOperateFunc (value); _unit_id = encoded != null ? encoded.ToString () : null; }
	}
	//상점에 노출하는 코스튬명
	public string shopName;
	//가격타입
	private string _cos_pricetype;
	public string cos_pricetype
	{
		get { object decoded = ServerData.xorOperateFunc (_cos_pricetype); return decoded != null ? decoded.ToString () : null; }
		set { object encoded = ServerData.xorOperateFunc (value); _cos_pricetype = encoded != null ? encoded.ToString () : null; }
	}
	//가격
	private int _cos_price;
	public int cos_price
	{
		get { return (int)ServerData.xorOperateFunc(_cos_price); }
		set { _cos_price = (int)ServerData.xorOperateFunc(value); }
	}
	//스토리
	private string _cos_story;
	public string cos_story
	{
		get { object decoded = ServerData.xorOperateFunc (_cos_story); return decoded != null ? decoded.ToString () : null; }
		set { object encoded = ServerData.xorOperateFunc (value); _cos_story = encoded != null ? encoded.ToString () : null; }
	}
	//고유 닉네임
	private string _nick_name;
	public string nick_name
	{
		get { object decoded = ServerData.xorOperateFunc (_nick_name); return decoded != null ? decoded.ToString () : null; }
		set { object encoded = ServerData.xorOperateFunc (value); _nick_name = encoded != null ? encoded.ToString () : null; }
	}
	//오픈 여부
	private int _isOpen;
	public int isOpen
	{
		get { return (int)ServerData.xorOperateFunc(_isOpen); }
		set { _isOpen = (int)ServerData.xorOperateFunc(value); }
	}

	//스텟정보 COL1
	//힘
	private int _attack_power;
	public int attack_power
	{
		get { return (int)ServerData.xorOperateFunc(_attack_power); }
		set { _attack_power = (int)ServerData.xorOperateFunc(value); }
	}
	//공격력
	private int _attack;
	public int attack
	{
		get { return (int)ServerData.xorOperateFunc(_attack); }
		set { _attack = (int)ServerData.xorOperateFunc(value); }
	}
	//방어력
	private int _pDef;
	public int pDef
	{
		get { return (int)ServerData.xorOperateFunc(_pDef); }
		set { _pDef = (int)ServerData.xorOperateFunc(value); }
	}
	//마법 방어력
	private int _mDef;
	public int mDef
	{
		get { return (int)ServerData.xorOperateFunc(_mDef); }
		set { _mDef = (int)ServerData.xorOperateFunc(value); }
	}
	//체력
	private int _hp;
	public int hp
	{
		get { return (int)ServerData.xorOperateFunc(_hp); }
		set { _hp = (int)ServerData.xorOperateFunc(value); }
	}
	//스텟정보 COL2
	//마나(소실)
	private int _mana;
	public int mana
	{
		get { return (int)ServerData.xorOperateFunc(_mana); }
		set { _mana = (int)ServerData.xorOperateFunc(value); }
	}
	//회피(민첩)
	private int _evade;
	public int evade
	{
		get { return (int)ServerData.xorOperateFunc(_evade); }
		set { _evade = (int)ServerData.xorOperateFunc(value); }
	}
	//마나 재생
	private int _manaRegen;
	public int manaRegen
	{
		get { return (int)ServerData.xorOperateFunc(_manaRegen); }
		set { _manaRegen = (int)ServerData.xorOperateFunc(value); }
	}
	//공격속도
	private float _attackSpeed;
	public float attackSpeed
	{
		// This is the only float stat. setStat assigns it without flooring, so fractional values
		// such as 0.5 survive.
		get { return (float)ServerData.xorOperateFunc(_attackSpeed); }
		set { _attackSpeed = (float)ServerData.xorOperateFunc(value); }
	}
	/// <summary>
	/// 0: 기본
	/// 1: NEW! 아이콘 표시
	/// 1 이외 : 기본
	/// </summary>
	private int _isnew;
	/// <summary>
	/// 0: 기본
	/// 1: NEW! 아이콘 표시
	/// 1 이외 : 기본
	/// </summary>
	public int isnew{
		set{
			_isnew = (int)ServerData.xorOperateFunc(value); 
		}
		get { 
			return (int)ServerData.xorOperateFunc(_isnew);
		}
	}

	//사출체일 경우만 해당
	//사출체 여부
	public bool isBulletCostume;
	//사출체 스킬 여부
	public bool isSkillBulletCostume;
	//사출체 히트 이팩트 (파일명만 넣어줌)
	public string hitEffectPath;
	//사출체 스킬 히트 이팩트 (파일명만 넣어줌)
	public string skillHitEffectPath;


	/// <summary>
	/// 인게임에서 표현될 능력치 밸류가 올바르지 않아 표정보정 해줘야하는 정보
	/// <string, int > Scale(단위 Value)
	/// </summary>
	private static Dictionary<string, int> amr;

	/// <summary>
	/// Used when no server data exists yet, for example by playerCostume's field initializer; all
	/// defaults come from setValues.
	/// </summary>
	public costumeModel ()
	{
		setValues ();
	}

	/// <summary>
	/// setValues runs first so that any stat not named by op1–op3 stays 0 instead of keeping an
	/// earlier value.
	/// </summary>
	public costumeModel (JToken obj)
	{
		setValues ();
		this.category_id = obj.Value<int>("category_id");
		this.unit_id = obj.Value<string>("unit_id");
		this.cos_pricetype = obj.Value<string>("cos_pricetype");
		this.cos_price = obj.Value<int>("cos_price");
		this.cos_story = obj.Value<string>("cos_story");
		this.nick_name = obj.Value<string>("nick_name");
		this.isOpen = obj.Value<int>("isopen");
		this.costume_id = obj.Value<string>("costume_id");
		this.shopName = obj.Value<string>("shopname");
		// Stats arrive as three name/value pairs rather than one column per stat. For example, op1
		// "atk" with op1value 12.7 sets attack to 12. If two pairs name the same stat, the later
		// pair wins.
		string op1 = obj.Value<string>("op1");
		float op1value = obj.Value<float>("op1value");
		setStat(op1, op1value);
		string op2 = obj.Value<string>("op2");
		float op2value = obj.Value<float>("op2value");
		setStat(op2, op2value);
		string op3 = obj.Value<string>("op3");
		float op3value = obj.Value<float>("op3value");
		setStat(op3, op3value);
		this.isnew = obj.Value<int>("isnew");

		// Called last, so CostumeFactory.setProperty sees every field above already filled in.
		CostumeFactory.setProperty (this);
	}

	/// <summary>
	/// Public because playerCostume calls it to reset its own modelData. category_id starts at -1
	/// and isOpen at 1, while stats start at 0. unit_grade, costume_id, unit_id, the price fields,
	/// cos_story, nick_name and isnew are not reset here.
	/// </summary>
	public void setValues ()
	{
		category_id = -1;
		attack = 0;
		pDef = 0;
		mDef = 0;
		hp = 0;
		attack_power = 0;
		evade = 0;
		mana = 0;
		manaRegen = 0;
		attackSpeed = 0;
		isOpen = 1;
		isBulletCostume = false;
		isSkillBulletCostume = false;
		hitEffectPath = null;
		skillHitEffectPath = null;
		shopName = null;
	}

	/// <summary>
	/// Every option except atk_speed is floored with Mathf.FloorToInt, so 12.7 becomes 12 and -2.5
	/// becomes -3. A null or unknown option matches no case and changes nothing, and no case writes
	/// attack_power.
	/// </summary>
	private void setStat(string option, float val)
	{
		switch(option)
		{
			case "atk" : attack = Mathf.FloorToInt(val); break; 
			case "hp" : hp = Mathf.FloorToInt(val); break; 
			case "mana" : mana = Mathf.FloorToInt(val); break; 
			case "evade" : evade = Mathf.FloorToInt(val); break; 
			case "p_def" : pDef = Mathf.FloorToInt(val); break; 
			case "m_def" : mDef = Mathf.FloorToInt(val); break; 
			case "mana_regen" : manaRegen  = Mathf.FloorToInt(val); break; 
			case "atk_speed" : attackSpeed  = val; break;
		}
	}

}
