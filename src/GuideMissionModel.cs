/*
 * Holds one guide mission read from a JSON token. init copies each field by key, turns the title
 * and explain keys into text through Lang, and then sets currentType from the cleartype string.
 * Call init before reading currentType, because setCurrentType runs only as its last step.
 */
using UnityEngine;
using System;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class GuideMissionModel
{


	/// <summary>
	/// Each member matches one cleartype string in setCurrentType; that switch is the only place
	/// the strings are mapped to members.
	/// </summary>
	public enum TYPE
	{
		STAGE_CLEAR,
		TOWER_CLEAR,
		RAID_JOIN,
		BLACKMARKET_PURCHASE,
		PVP_JOIN,
		DAILY_STAGE_CLEAR,
		STAGE_KILL, 
		PVP_TRY, 
		UNIT_TRADE, 
		EQUIPMENT_LEVELUP, 
		RAID_KILL, 
		UNIT_UPGRADE,
		ACC_UPGRADE
	}

	public TYPE currentType;

	public int id;
	public int grade;
	public int clearcondition, clearcount;
	public string cleartype;
	
	public string title, explain;
	public string reward;
	public int rewardcount;
	public int progress;
	public bool isEnd;


	public void init(JToken result){
		id = result.Value<int> ("id");
				grade = result.Value<int> ("grade");
				cleartype = result.Value<string> ("cleartype");
				clearcondition = result.Value<int> ("clearcondition");
				
				clearcount = result.Value<int> ("clearcount");
				
				title = Lang.getString (result.Value<string> ("title"));
		progress = result.Value<int> ("progress");
				explain = Lang.getString (result.Value<string>("explain"));
				// If the localized explain contains '#', it is built again with clearcount as the
				// only format argument, so a clearcount of 5 passes "5".
				if(explain.Contains("#")){
			CCLog.Log("clearcount is : " + clearcount);
					explain = LangFormatString.formatString(Lang.getString(result.Value<string>("explain")),new string[]{clearcount.ToString()});
				}
				reward = result.Value<string> ("reward");
				
				rewardcount = result.Value<int> ("rewardcount");
				isEnd = result.Value<bool> ("isEnd");
		setCurrentType ();
	}

	void setCurrentType(){

		// A cleartype with no matching case leaves currentType unchanged, which on a new model is
		// the default STAGE_CLEAR.
		switch(cleartype){
		case "stage_clear_target":
		{
			currentType = GuideMissionModel.TYPE.STAGE_CLEAR;
			
		}
			break;
		case "challenge_clear":
		{
			currentType = GuideMissionModel.TYPE.TOWER_CLEAR;
		}
			break;
		case "raid_join":
		{
			currentType = GuideMissionModel.TYPE.RAID_JOIN;
		}
			break;
		case "blackmarket_buy":
		{
			currentType = GuideMissionModel.TYPE.BLACKMARKET_PURCHASE;
		}
			break;
		case "pvp_join":
		{
			currentType = GuideMissionModel.TYPE.PVP_JOIN;
		}
			break;
		case "daily_stage_clear":
		{
			currentType = GuideMissionModel.TYPE.DAILY_STAGE_CLEAR;
		}
			break;
		case "stage_kill":
		{
			currentType = GuideMissionModel.TYPE.STAGE_KILL;
		}
			break;
		case "pvp_try":
		{
			currentType = GuideMissionModel.TYPE.PVP_TRY;
		}
			break;
		case "unit_trade":
		{
			currentType = GuideMissionModel.TYPE.UNIT_TRADE;
		}
			break;
		case "equipment_levelup":
		{
			currentType = GuideMissionModel.TYPE.EQUIPMENT_LEVELUP;
		}
			break;
		case "raid_kill":
		{
			currentType = GuideMissionModel.TYPE.RAID_KILL;
		}
			break;
		case "unit_upgrade":
		{
			currentType = GuideMissionModel.TYPE.UNIT_UPGRADE;
		}
			break;
		case "acc_upgrade":
		{
			currentType = GuideMissionModel.TYPE.ACC_UPGRADE;
		}
			break;
		}
	}
}
