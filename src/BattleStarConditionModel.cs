/*
 * Holds a stage's three star conditions, each a condition key with a number, and whether each star
 * was earned, all read from a JSON token. getConditionScript turns one condition into the
 * localised sentence shown to the player and fills in its number, or a minutes-and-seconds text
 * for time_attack. setModel reads both the conditions and the earned flags; setBattleModel reads
 * only the conditions and leaves the flags as they were.
 */
using Newtonsoft.Json.Linq;
using EVNEREN;

public class BattleStarConditionModel
{
	
	/// <summary>
	/// The token last passed to setModel or setBattleModel.
	/// </summary>
	public JToken result;
	
	public bool starClear1;
	public bool starClear2;
	public bool starClear3;

	
	public string condition1;
	public int value1;
	
	public string condition2;
	public int value2;
	
	public string condition3;
	public int value3;
	
	/// <summary>
	/// num selects condition 1, 2 or 3; any other number leaves the key empty, so the result is an
	/// empty string, as it is for any key not listed below. Keys without a count, such as
	/// stage_clear, no_death and enemyskill_all_cancel, ignore the value.
	/// </summary>
	public string getConditionScript(int num)
	{
		string script = string.Empty;
		string condition = string.Empty;
		int value = 0;

		switch (num)
		{
			case 1:
				condition = this.condition1;
				value = this.value1;
				break;
	
			case 2:
				condition = this.condition2;
				value = this.value2;
				break;
	
			case 3:
				condition = this.condition3;
				value = this.value3;
				break;
		}

		switch (condition)
		{
			case "stage_clear":
				script = Lang.getString("CL00388");
				break;
	
			case "time_attack":
				script = LangFormatString.formatString(Lang.getString("CL00389"), getTimeTxt(value));
				break;
	
			case "no_death":
				script = Lang.getString("CL00390");
				break;
	
			case "enemyskill_cancel":
				script = LangFormatString.formatString(Lang.getString("CL00391"), value.ToString());
				break;
	
			case "perfect_cancel":
				script = LangFormatString.formatString(Lang.getString("CL00392"), value.ToString());
				break;
	
			case "area_attack":
				script = LangFormatString.formatString(Lang.getString("CL00393"), value.ToString());
				break;
	
			case "party_male":
				script = LangFormatString.formatString(Lang.getString("CL00394"), value.ToString());
				break;
	
			case "party_female":
				script = LangFormatString.formatString(Lang.getString("CL00395"), value.ToString());
				break;
	
			case "party_physics":
				script = LangFormatString.formatString(Lang.getString("CL00396"), value.ToString());
				break;
	
			case "party_magic":
				script = LangFormatString.formatString(Lang.getString("CL00397"), value.ToString());
				break;
	
			case "party_human":
				script = LangFormatString.formatString(Lang.getString("CL00398"), value.ToString());
				break;
	
			case "party_machine":
				script = LangFormatString.formatString(Lang.getString("CL00399"), value.ToString());
				break;
	
			case "party_angel":
				script = LangFormatString.formatString(Lang.getString("CL00400"), value.ToString());
				break;
	
			case "party_devil":
				script = LangFormatString.formatString(Lang.getString("CL00401"), value.ToString());
				break;
	
			case "party_animal":
				script = LangFormatString.formatString(Lang.getString("CL00402"), value.ToString());
				break;
	
			case "type_defence":
				script = LangFormatString.formatString(Lang.getString("CL00404"), value.ToString());
				break;
	
			case "type_support":
				script = LangFormatString.formatString(Lang.getString("CL00405"), value.ToString());
				break;
	
			case "type_attack":
				script = LangFormatString.formatString(Lang.getString("CL00406"), value.ToString());
				break;
	
			case "type_magic":
				script = LangFormatString.formatString(Lang.getString("CL00407"), value.ToString());
				break;
	
			case "hit_count":
				script = LangFormatString.formatString(Lang.getString("CL01332"), value.ToString());
				break;
	
			case "enemyskill_all_cancel":
				script = Lang.getString("CL01861");
				break;
		}

		return script;
	}

	/// <summary>
	/// Splits seconds into minutes and seconds: 125 gives 2 and 5, each followed by its localised
	/// unit word, with a space between the two parts.
	/// </summary>
	private string getTimeTxt(int time)
	{
		int minute = time / 60;
		int second = time % 60;
		return minute + Lang.getString("CL00061") + " " + second + Lang.getString("CL00062");
	}

	public void setModel(JToken result)
	{
		this.result = result;
		// A star counts as earned only when its field is exactly 1; any other number clears it.
		if (result.Value<int>("starClear1") == 1)
		{
			this.starClear1 = true;
		}
		else
		{
			this.starClear1 = false;
		}

		if (result.Value<int>("starClear2") == 1)
		{
			this.starClear2 = true;
		}
		else
		{
			this.starClear2 = false;
		}

		if (result.Value<int>("starClear3") == 1)
		{
			this.starClear3 = true;
		}
		else
		{
			this.starClear3 = false;
		}

		this.condition1 = result.Value<string>("condition1");
		this.condition2 = result.Value<string>("condition2");
		this.condition3 = result.Value<string>("condition3");
		this.value1 = result.Value<int>("value1");
		this.value2 = result.Value<int>("value2");
		this.value3 = result.Value<int>("value3");
	}

	/// <summary>
	/// Used where only the conditions are needed; starClear1 to starClear3 keep whatever values
	/// they already had.
	/// </summary>
	public void setBattleModel(JToken result)
	{
		this.result = result;
		this.condition1 = result.Value<string>("condition1");
		this.condition2 = result.Value<string>("condition2");
		this.condition3 = result.Value<string>("condition3");
		this.value1 = result.Value<int>("value1");
		this.value2 = result.Value<int>("value2");
		this.value3 = result.Value<int>("value3");
	}


}
