/*
 * Holds one guild mission parsed from a JSON token: reward ids and counts, progress, lock flag and
 * a localized condition sentence. init copies the fields first and builds the condition last,
 * because that step needs cleartype and clearcount already set.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class GuildMissionModel {

	public int id;
	public int level;
	public int membercount;
	public string cleartype;
	public int clearcount;
	public string title;
	public int exp;
    public string reward1;
	public int rewardcount1;
    public string reward2;
	public int rewardcount2;
	public int progress;

	/// <summary>
	/// True only when the caller passes true to init, as the accepted-mission load does.
	/// </summary>
	public bool isAccet;
	public string condition;
	public bool isLock;


	public GuildMissionModel(){
	}

	public void init(JToken result, bool isAccet = false){
		this.id = result.Value<int>("id");
		this.level = result.Value<int>("level");
		this.membercount = result.Value<int>("membercount");
		this.cleartype = result.Value<string>("cleartype");
		this.clearcount = result.Value<int>("clearcount");
		// In the JSON, title is a localization key; the field stores the looked-up text.
		this.title = Lang.getString(result.Value<string>("title"));
		this.exp = result.Value<int>("exp");
		this.reward1 = result.Value<string>("reward1");
		this.rewardcount1 = result.Value<int>("rewardcount1");
		this.reward2 = result.Value<string>("reward2");
		this.rewardcount2 = result.Value<int>("rewardcount2");
		this.progress = result.Value<int>("progress");
		this.isLock = result.Value<bool>("isLock");

		this.isAccet = isAccet;

		setConditionString();

	}

	/// <summary>
	/// Maps each listed cleartype to a localization key and formats it with clearcount as the only
	/// argument, e.g. clearcount 10 fills the slot with "10".
	/// </summary>
	void setConditionString(){

		string key = string.Empty;
				
		switch(cleartype){
			case "stage_kill":
				key = "CL01688";
				break;

			case "stage_clear":
				key = "CL01689";
				break;

			case "tower_clear":
				key = "CL01690";
				break;

			case "todaystage_clear":
				key = "CL01691";
				break;

			case "raid_kill":
				key = "CL01692";
				break;

			case "raid_join":
				key = "CL01693";
				break;

			case "unit_get":
				key = "CL01694";
				break;

			case "unit_levelup":
				key = "CL01695";
				break;

			case "pvp_win":
				key = "CL01696";
				break;

			case "pvp_join":
				key = "CL01697";
				break;
				
			case "colosseum_join":
				key = "TN20167";
				break;

			case "colosseum_win":
				key = "TN20168";
				break;

			case "guildwar_join":
				key = "TN20169";
				break;

			case "guildwar_win":
				key = "TN20170";
				break;
		}

		condition = LangFormatString.formatString(Lang.getString(key), new string[]{clearcount.ToString()});
	}
	
}
