/*
 * Holds the data of one attack or skill: ranges, rates, timings, sound and effect paths, and enums
 * that name hit effects, camera shakes and extra effects. parseData fills most fields from one row
 * of string tokens in a fixed order, starting at index 4. Fields it never touches keep their
 * initializer values. getAddEffectPath looks up an extra effect path by ADD_EFFECT_TYPE in
 * addEffectPathHash, which this class reads but never fills.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

public class AttackModel
{
	
	/// <summary>
	/// Keys of addEffectPathHash. Values are implicit, with SKILLCANCEL as 0, so inserting a member
	/// shifts the value of every later one.
	/// </summary>
	public enum ADD_EFFECT_TYPE
	{
		SKILLCANCEL ,
		COOLTIME_READY,
		STACK,
		STACK_HIT,
		HELLEN_VAMP,
		NORMAL1,
		NORMAL2,
		NORMAL3,
		SKILL1,
		SKILL2,
		SKILL3,
		NORMAL_HIT1,
		NORMAL_HIT2,
		NORMAL_HIT3,
		SKILL_HIT1,
		SKILL_HIT2,
		SKILL_HIT3,
		BUF_P_DEF_UP,
		BUF_P_DEF_UP_ING,
		BUF_RESURRECTION,
		BUF_COOLTIME_BACK,
		BUF_COOLTIME_SLOW,
		BUF_HP_BUMPUP,
		IM_DEAD,
		BUF_HIT_DOWN,
		COLD_WAVE,
		DEBUF_IM_DEAD,
		STATE_POISON,
		BUF_DOTHEAL2_4,
		BUF_DOTHEAL2_5,
		BUF_DOTHEAL2_6,
		BUF_DOT_DOWN,
		JULIANA_PARAL4,
		JULIANA_PARAL5,
		JULIANA_PARAL6,
		DEBUF_BLIND,
		BUF_IGNORE_IMMUNE,
		DEBUF_HITDOWN,
		DEBUF_ARMOR_BREAK,
		DEBUF_SKILLDMG_RETURN,
		BUF_HEALUP,
		DEBUF_WEAPON_BREAK,
		BUF_METAMORPHOSIS,
	}
	
	/// <summary>
	/// Values are given explicitly, so they stay fixed if members are reordered; NONE (0) is also
	/// the default of cameraShakeType.
	/// </summary>
	public enum CAMERA_SHAKE
	{
		NONE = 0,
		LONG_RIGHT = 1,
		MIDDLE_RIGHT = 2,
		SHORT_RIGHT = 3,
		LONG_DOWN = 4,
		MIDDLE_DOWN = 5,
		SHORT_DOWN = 6,
		LONG_LEFT = 7,
		LONG_UP = 8,
		SHORT_UP = 9,
		LONG_SHAKE_RIGHT = 10,
		MIDDLE_SHAKE_RIGHT = 11,
		LONG_SHAKE_DOWN = 12,
		MIDDLE_SHAKE_DOWN = 13,
	}
	
	/// <summary>
	/// Numbered implicitly from NONE = 0, so hitEffectType and hitExtraEffectType start as NONE
	/// until assigned.
	/// </summary>
	public enum HITEFFECT_TYPE
	{
		NONE,
		SWORD,
		ELECTRIC,
		FIRE,
		ICE,
		BOW,
		C0037SKILL,
		C0017SKILL,
		C0045SKILL,
		SMALLMETEO,
		NAILSCRATCH,
		NORMAL,
		MACE,
		BLEED,
		C0016SKILL,
		SMALLEXPLOSION,
		POISONEXPLOSION,
		SMALLSTONE,
		ICEPIERCING,
		C0057SKILL,
		C0063SKILL,
		LASERHIT,
		MACHINEGUN,
		SMALLBULLET,
		ICEARROW,
		C00454SKILL,
		C0044SKILL,
		C00441SKILL,
		C00442SKILL,
		C00443SKILL,
		C0047SKILL,
		C00473SKILL,
		L005SKILL,
		C0049SKILL,
		C0015SKILL,
		L014SKILL,
		C0031SKILL,
		C0018SKILL,
		FIRE_MEDIUM,
		C0104STACK,
		C0088SKILL,
		C00881SKILL,
		C00882SKILL,
		C0088ATTACK,
		C00881ATTACK,
		C00882ATTACK,
		C0088STACK,
		C0090SKILL,
		C0115SKILL,
		FIRE_EXPLOSION,
		C0085SKILL,
		C0139ATTACK,
		C0139SKILL,
		C0036SKILL,
		C0141SKILL,
	}
	
	public string atkName;
	
	public string atkDesc;
	public string atkInfoDesc;
  public bool isMagicAttack;
	public bool isAreaAttack;
	/// <summary>
	/// Starts true, but parseData always overwrites it from its melee token.
	/// </summary>
	public bool isMeleeUnit = true;

	public float attackRange;
	public float areaRange;

	public float forceKnockback;
	public float cancelRegist;
	public float forceCancel;
	public float vamp;
	
	public string incRef;
	public float incRate;
	public float levelIncRate;
	public float criRate;
	public float criDamRate;
	public float hitRate;
	public float ignoreRate;

	public float coolTime;
	public int needMana;
	/// <summary>
	/// Defaults to one target; parseData overwrites it, and an unparseable token gives 0.
	/// </summary>
	public int targetingCount = 1;
	public bool isVariationBullet;
	public bool isVariationMaxBullet;
	public bool isVariationHittedEffect;

	public bool isMeleeButNotPerfectCancel;
	/// <summary>
	/// parseData sets neither these three-slot flag arrays nor the timing, tween, bullet and effect
	/// fields that follow, so those keep their initializers until assigned.
	/// </summary>
	public bool[] isVariationAnim = new bool[3];
	public bool[] isVariationMaxAnim = new bool[3];
	
	/// <summary>
	/// Timing fields default to half a second, and the resume and force-cancel times to one second.
	/// </summary>
	public float perfectCancelTime = 0.5f;
	public float hitTimeAfterAttackStart = 0.5f;
	public float hitTimeOriginal = 0.5f;
	public float hitTimeAfterExtraAttackStart = 0.5f;
	public float shotTimeAfterExtraAttackStart = 0.5f;
	public float shotTimeOriginal = 0.5f;
	public float resumeTimeAfterSkillStart = 1.0f;
	public float forceCancelTimeAfterStart = 1.0f;
	public float atkFullDelay;
	public bool isVariationChargingEffect;
	public bool isSpecialChargingEffect;
	public bool isStopSkillCancel;
	public bool isVariationBoom;
	public float shotTimeAfterSkillStart;

	public bool needAttackTween;
	public float tweenFowardAniTime;
	public float tweenFowardDelay = 0.4f;
	public float tweenBackAniTime;
	public float tweenBackDelay = 0.4f;
	public bool isSuperArmor;

	public float superArmorTime;
	
	public string soundShotPath = string.Empty;
	public string soundHitPath = string.Empty;
	public string soundBoomPath = string.Empty;
	public string soundShotVoicePath = string.Empty;
	public string stackSoundShotPath = string.Empty;
	public string stackSoundHitPath = string.Empty;
	public string stackSoundBoomPath = string.Empty;
	public string stackSoundShotVoicePath = string.Empty;
	public string rangeObjPath = string.Empty;
	public string addEffectObjPath = string.Empty;
	public Vector3 hitEffectRotationVec = Vector3.zero;
	public string debufId1;
	public string debufId2;
	public string debufId3;
	/// <summary>
	/// Stays null until assigned; getAddEffectPath treats null as having no entries.
	/// </summary>
	public Hashtable addEffectPathHash;
	public bool isSkillUseEffect;
	public bool isSkillBullet;
	public bool isRangeHitEffect;
	public bool isStackBullet;

	public float atkAniDelay;

	public HITEFFECT_TYPE hitEffectType;
	public HITEFFECT_TYPE hitExtraEffectType;
	public CAMERA_SHAKE cameraShakeType;

	public int soundType;

	public bool isSkill;
	public float forcex;
	public float forcey;

	public bool isStraightBullet;

	/// <summary>
	/// Reads a row whose first four tokens are skipped. Fixed fields run from index 4 to 36, so the
	/// row needs at least 37 tokens or the indexer throws. Indices 37 to 40 are optional and read
	/// only while tokens remain. Numeric tokens use TryParse, which yields 0 on failure, so a blank
	/// or malformed cell becomes 0 or false rather than an error.
	/// </summary>
	public void parseData(string[] token)
	{
		int i;
		float f;

		int tokenCnt = 4;

		// Name text is looked up through Lang, then remapped: angle brackets become square
		// brackets, '|' a line break and '@' a comma. So 'A<B>|C@D' becomes A[B], a line break,
		// then C,D.
		atkName = Lang.getString(token[tokenCnt++], false);
		atkName = atkName.Replace("<", "[");
		atkName = atkName.Replace(">", "]");
		atkName = atkName.Replace("|", "\n");
		atkName = atkName.Replace("@", ",");
		atkDesc = Lang.getString(token[tokenCnt++], false);
		
		// A flag counts as set when its token parses to a positive integer: '1' or '3' gives true,
		// while '0', '-1' or 'x' gives false.
		int.TryParse(token[tokenCnt++], out i);
		if (i > 0)
		{
			isMeleeUnit = true;
		}
		else
		{
			isMeleeUnit = false;
		}

		int.TryParse(token[tokenCnt++], out i);
		if (i > 0)
		{
			isMagicAttack = true;
		}
		else
		{
			isMagicAttack = false;
		}
		
		int.TryParse(token[tokenCnt++], out i);
		if (i > 0)
		{
			isAreaAttack = true;
		}
		else
		{
			isAreaAttack = false;
		}

		int.TryParse(token[tokenCnt++], out i);
		targetingCount = i;

		// Ranges are parsed as integers, so '2.5' fails to parse and yields 0 rather than 2.
		int.TryParse(token[tokenCnt++], out i);
		attackRange = i;

		int.TryParse(token[tokenCnt++], out i);
		areaRange = i;

		float.TryParse(token[tokenCnt++], out f);
		cancelRegist = f;
		
		float.TryParse(token[tokenCnt++], out f);
		forceCancel = f;

		float.TryParse(token[tokenCnt++], out f);
		coolTime = f;

		int.TryParse(token[tokenCnt++], out i);
		needMana = i;

		float.TryParse(token[tokenCnt++], out f);
		criRate = f;
		
		float.TryParse(token[tokenCnt++], out f);
		criDamRate = f;

		float.TryParse(token[tokenCnt++], out f);
		hitRate = f;
		
		float.TryParse(token[tokenCnt++], out f);
		ignoreRate = f;

		float.TryParse(token[tokenCnt++], out f);
		vamp = f;

		// incRef, the debuff IDs and the sound paths are stored as raw tokens with no lookup.
		incRef = token[tokenCnt++];
		
		float.TryParse(token[tokenCnt++], out f);
		incRate = f;

		float.TryParse(token[tokenCnt++], out f);
		levelIncRate = f;

		float.TryParse(token[tokenCnt++], out f);
		atkFullDelay = f;

		debufId1 = token[tokenCnt++];
		debufId2 = token[tokenCnt++];
		debufId3 = token[tokenCnt++];
		soundShotPath = token[tokenCnt++];
		soundHitPath = token[tokenCnt++];
		soundBoomPath = token[tokenCnt++];

		float.TryParse(token[tokenCnt++], out f);
		forcex = f;

		float.TryParse(token[tokenCnt++], out f);
		forcey = f;

		// An empty token leaves atkInfoDesc as it was, which is null on a new model. Otherwise it
		// gets the same lookup and character remapping as atkName.
		string tempStr = token[tokenCnt++];
		if (string.IsNullOrEmpty(tempStr) == false)
		{
			atkInfoDesc = Lang.getString(tempStr, false);
			atkInfoDesc = atkInfoDesc.Replace("<", "[");
			atkInfoDesc = atkInfoDesc.Replace(">", "]");
			atkInfoDesc = atkInfoDesc.Replace("|", "\n");
			atkInfoDesc = atkInfoDesc.Replace("@", ",");
		}

		stackSoundShotPath = token[tokenCnt++];
		stackSoundHitPath = token[tokenCnt++];
		stackSoundBoomPath = token[tokenCnt++];

		// The four trailing fields are read in order only while tokens remain, so a 38-token row
		// sets the shot voice path and nothing after it.
		if (token.Length > tokenCnt)
		{
			soundShotVoicePath = token[tokenCnt++];
		}

		if (token.Length > tokenCnt)
		{
			stackSoundShotVoicePath = token[tokenCnt++];
		}

		if (token.Length > tokenCnt)
		{
			int.TryParse(token[tokenCnt++], out i);
			// Unlike the other flags, only exactly 1 turns super armor on; 2 gives false.
			isSuperArmor = i == 1;
		}

		if (token.Length > tokenCnt)
		{
			float.TryParse(token[tokenCnt++], out f);
			// A zero, negative or unparseable time leaves superArmorTime at its previous value.
			if (f > 0)
			{
				superArmorTime = f;
			}
		}
	}
	
	/// <summary>
	/// Returns the stored value's string form, or null when the table is unset or lacks the key.
	/// Keys must be stored as ADD_EFFECT_TYPE values, because a boxed int with the same number does
	/// not match a boxed enum in a Hashtable.
	/// </summary>
	public string getAddEffectPath(ADD_EFFECT_TYPE type)
	{
		if (addEffectPathHash != null && addEffectPathHash.ContainsKey(type))
		{
			return addEffectPathHash[type].ToString();
		}
		else
		{
			return null;
		}
	}
}
