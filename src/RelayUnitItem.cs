/*
 * Fills one unit card for relay PvP team selection from a UnitCommonModel. When clicked, the card
 * adds that unit to the battle manager's team while the team holds fewer than five units. Awake
 * caches the card's widgets, so it must have run before init writes to them.
 */
using System;
using HTTPREQUEST;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;

public class RelayUnitItem : MonoBehaviour {
	
	RelayPvpBattleManager battlemanager;

	#region init	
	/// <summary>
	/// Set by init; getCommon returns it, and clicked inserts this same model.
	/// </summary>
	UnitCommonModel commonModel;
	UnitBaseStatModel stat;
	#endregion
	
	#region Unity Object
	Transform unitTran, bossTran;
	UISprite unitSprite, outlineSprite;
	UISprite typeSprite, skillTypeSprite;
	UILabel levelLabel;
	
	UISprite unitCardBgSprite;
	#endregion
	
	public UnitCommonModel getCommon() { return commonModel; }

	public void init(RelayPvpBattleManager battlemanager, UnitCommonModel commonModel)
	{
		this.battlemanager = battlemanager;
		this.commonModel = commonModel;
		string key = commonModel.unitId + commonModel.grade;
		UnitBaseStatModel baseStatModel = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
		string prefabs = baseStatModel.prefabs;
		// An equipped costume replaces the base prefab name, and that name picks both the atlas
		// and the sprite.
		playerCostume costume = ServerData.getUseCostume(commonModel.serverId);
		if(costume != null)
		{
			prefabs = costume.costume_id;
		}
		
		unitSprite.atlas = ServerData.changeStringToAtlas(prefabs);
		unitSprite.spriteName = prefabs;
		// The outline grade is capped at the model's maxGrade; for example, grade 7 with maxGrade
		// 5 uses "unitcard5".
		if(commonModel.grade > baseStatModel.maxGrade ) outlineSprite.spriteName = "unitcard" + baseStatModel.maxGrade ;
		else outlineSprite.spriteName = "unitcard" + commonModel.grade;
		typeSprite.spriteName = commonModel.type;
		// Icon priority is toggle, then aim, then charge; a unit with none of these hides the
		// icon.
		if(commonModel.isToggleControlUnit || commonModel.isSkillToggleControlUnit) skillTypeSprite.spriteName =  "toggle";
		else if(commonModel.isAimControlUnit) skillTypeSprite.spriteName = "aim";
		else if(commonModel.isChargingUnit) skillTypeSprite.spriteName =  "charge";
		else skillTypeSprite.gameObject.SetActive(false);
		levelLabel.text = "Lv." + commonModel.level;
		
		  // The background reflects how many of the three acc flags are open; two open gives
		  // "LimitBG2". With none open, the prefab's background is left as it is.
		  int limitCnt = 0;
		   if ( commonModel.isAccOpen1 ) limitCnt += 1;
		   if ( commonModel.isAccOpen2 ) limitCnt += 1;
		   if ( commonModel.isAccOpen3 ) limitCnt += 1;
		   if ( limitCnt > 0)
			unitCardBgSprite.spriteName = "LimitBG" + limitCnt ;
	
	}


	#region init Component Setting
	[SkipRename]
	void clicked()
	{
		// Clicks are ignored once the team holds five units.
		if(battlemanager.MyUnitList.size < 5)
		{
			battlemanager.insertMyUnit(commonModel);
		}

	}
	void Awake()
	{
		unitTran = this.transform.FindChild("unitSmallItem");
		unitSprite = unitTran.FindChild("UnitSprite").GetComponent<UISprite>();
		outlineSprite = unitTran.FindChild("OutLine").GetComponent<UISprite>();
		typeSprite = unitTran.FindChild("typeSprite").GetComponent<UISprite>();
		skillTypeSprite = unitTran.FindChild("skillTypeSprite").GetComponent<UISprite>();		
		levelLabel = unitTran.FindChild("LevelLabel").GetComponent<UILabel>();
		
		unitCardBgSprite = unitTran.FindChild("UnitcardBG").GetComponent<UISprite>();
	}

	#endregion
	
}
