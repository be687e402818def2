/*
 * Shows one guild war history entry as a clickable text line. init copies a JToken record into
 * fields and writes the date label. It then picks one of four localized templates by attack or
 * defense and by victory or defeat, and wraps the own and enemy team names in url tags. When the
 * row is clicked, OnClick finds which tag lies under the hit point and opens a friend detail
 * dialog for the own uid or the enemy uid, with a GUILDWAR or GUILDWARDEFENSE argument. Awake must
 * run before init, because init writes to the labels Awake finds.
 */
using UnityEngine;
using System.Collections;

using EVNEREN;
using Newtonsoft.Json.Linq;

public class GuildWarHistoryButton : MonoBehaviour
{
	UILabel historyLabel;
	UILabel dateLabel;

	string guild;
	string name;
	string type;
	bool isVictory;
	string areaName;
	string domainName;
	string enemyGuild;
	string enemyName;
	int enemyGrade;
	int occupationPer;
	bool isDummy;
	string regDate;
	string uid;
	string enemyUid;

	public void init(JToken result)
	{
		guild = result.Value<string>("guild");
		name = Lang.getString(result.Value<string>("name"));
		type = result.Value<string>("type");
		// Only the integer 1 counts as a victory; 0 or any other value takes the defeat templates.
		isVictory = result.Value<int>("victory")==1?true:false;
		areaName = Lang.getString(result.Value<string>("area_name"));
		domainName = Lang.getString(result.Value<string>("domain_name"));
		enemyGuild = Lang.getString(result.Value<string>("enemy_guild"));
		enemyName = Lang.getString(result.Value<string>("enemy_name"));
		enemyGrade = result.Value<int>("enemy_grade");
		occupationPer = result.Value<int>("occupation_per");
		isDummy = result.Value<int>("isdummy")==1?true:false;
		regDate = result.Value<string>("regdate");
		uid = result.Value<string>("uid");
		enemyUid = result.Value<string>("enemy_uid");

		// Drops the last two characters of regdate; a 10-character string shows its first 8. A
		// regdate shorter than two characters gives Substring a negative length and throws.
		dateLabel.text = regDate.Substring(0, regDate.Length-2);

		// Only the exact string "atk" selects the attack templates; every other type value is
		// treated as a defense record.
		if(type.CompareTo("atk")==0)
		{
			if(isVictory)
			{
				// Attack victory passes six arguments, the sixth being occupationPer, while attack
				// defeat passes five. On defense it is the other way round. The url tag texts must
				// match the strings OnClick searches for.
				historyLabel.text = LangFormatString.formatString(Lang.getString("CL02371"),new string[6]{areaName, LangFormatString.formatString(Lang.getString("CL02198"), new string[1]{domainName}), "[url=guildwarhistory myAttackTeam][u]" + name + "[/u][/url]", enemyGuild, "[url=guildwarhistory enemyDefenseTeam][u]" + enemyName + "[/u][/url]", occupationPer.ToString()});
			}
			else
			{
				historyLabel.text = LangFormatString.formatString(Lang.getString("CL02370"),new string[5]{areaName, LangFormatString.formatString(Lang.getString("CL02198"), new string[1]{domainName}), "[url=guildwarhistory myAttackTeam][u]" + name + "[/u][/url]", enemyGuild, "[url=guildwarhistory enemyDefenseTeam][u]" + enemyName + "[/u][/url]" });
			}
		}
		else
		{
			if(isVictory)
			{
				historyLabel.text = LangFormatString.formatString(Lang.getString("CL02368"),new string[5]{areaName, LangFormatString.formatString(Lang.getString("CL02198"), new string[1]{domainName}), "[url=guildwarhistory myDefenseTeam][u]" + name + "[/u][/url]", enemyGuild, "[url=guildwarhistory enemyAttackTeam][u]" + enemyName + "[/u][/url]" });
			}
			else
			{
				historyLabel.text = LangFormatString.formatString(Lang.getString("CL02369"),new string[6]{areaName, LangFormatString.formatString(Lang.getString("CL02198"), new string[1]{domainName}), "[url=guildwarhistory myDefenseTeam][u]" + name + "[/u][/url]", enemyGuild, "[url=guildwarhistory enemyAttackTeam][u]" + enemyName + "[/u][/url]", occupationPer.ToString()});
			}
		}
	}

	/// <summary>
	/// Opens nothing for an empty uid or for any uid containing "dummy" in any letter case.
	/// Otherwise it fades in, waits 0.3 seconds, creates the friend detail dialog under the object
	/// named DialogPanel, initializes it with the uid and contents, and fades back out.
	/// </summary>
	IEnumerator delayShowView(string uid, string contents)
	{
		if(!string.IsNullOrEmpty(uid))
		{
			if (!uid.ToLower ().Contains ("dummy")) 
			{
				ServerData.dialogFadeIn (true);
				yield return new WaitForSeconds (0.3f);
				GameObject go = ServerData.add_NewDialog (GameObject.Find ("DialogPanel"), ResourceFactory.Load ("prefabs/FriendDialog/FriendDetailDialog") as GameObject);
				FriendDetailDialog fdd = go.GetComponent<FriendDetailDialog> ();
				fdd.init (uid, contents);
				ServerData.dialogFadeIn (false);
			}
		}
	}

	[Beebyte.Obfuscator.SkipRename]
	private void OnClick()
	{
		// Returns the url of the link under the last UICamera hit on the history label; a click
		// outside any link gives no url, so none of the branches below runs.
		string url = historyLabel.GetUrlAtPosition(UICamera.lastHit.point);

		if (!string.IsNullOrEmpty(url) && url.Contains ("guildwarhistory myAttackTeam"))
		{
			// The player's own team tags use uid and the enemy tags use enemyUid; the Team suffix
			// (Attack or Defense) decides which contents string the dialog gets.
			StartCoroutine(delayShowView(uid, "GUILDWAR"));
		}
		else if (!string.IsNullOrEmpty(url) && url.Contains ("guildwarhistory myDefenseTeam"))
		{
			StartCoroutine(delayShowView(uid, "GUILDWARDEFENSE"));
		}
		else if (!string.IsNullOrEmpty(url) && url.Contains ("guildwarhistory enemyAttackTeam"))
		{
			StartCoroutine(delayShowView(enemyUid, "GUILDWAR"));
		}
		else if (!string.IsNullOrEmpty(url) && url.Contains ("guildwarhistory enemyDefenseTeam"))
		{
			StartCoroutine(delayShowView(enemyUid, "GUILDWARDEFENSE"));
		}
	}

	/// <summary>
	/// Maps grade 0, 1 and 2 to three localized strings; any other grade, for example 5, returns an
	/// empty string.
	/// </summary>
	private string getGuildGradeString(int grade)
	{
		switch(grade)
		{
		case 0:
			return Lang.getString("CL01645");
		case 1:
			return Lang.getString("CL01885");
		case 2:
			return Lang.getString("CL00168");
		}

		return string.Empty;
	}

	/// <summary>
	/// Both labels sit under LabelPanel; init relies on them being set here first.
	/// </summary>
	void Awake()
	{
		historyLabel = transform.FindChild("LabelPanel/HistoryLabel").GetComponent<UILabel>();
		dateLabel = transform.FindChild("LabelPanel/dateLabel").GetComponent<UILabel>();
	}
}
