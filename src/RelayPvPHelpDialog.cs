/*
 * Drives a tabbed relay PvP help screen with six tabs. Each tab has a highlight object, a label
 * and a content page. The tab handlers set type and call setcontent, which shows exactly the
 * selected tab's highlight and page and recolours the labels. Awake caches every reference, writes
 * fixed sample numbers into the season-reset page and shows the default tab. init, called
 * afterwards with reward data, fills the rank-up page texts, and the rank-down page texts are
 * written each time that tab is opened.
 */
using UnityEngine;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class RelayPvPHelpDialog : MonoBehaviour {

	/// <summary>
	/// Each value selects one tab; RANK is 0, so the type field starts on it before any click.
	/// </summary>
	enum HelpType
	{
		RANK = 0,
		RANKUP,
		DOWNGRADE,
		RESET,
		PARTY,
		SYSTEM
	};

	Transform buttonPanel;
	Transform helpPanel;
	
	GameObject rankObj;
	GameObject rankupObj;
	GameObject downgradeObj;
	GameObject resetObj;
	GameObject partyObj;
	GameObject systemObj;
	
	UILabel rankLabel;
	UILabel rankupLabel;
	UILabel downgradeLabel;
	UILabel resetLable;
	UILabel partyLabel;
	UILabel systemLabel;
	
	GameObject rankDescObj;
	GameObject rankupDescObj;
	GameObject downgradeDescObj;
	GameObject resetDescObj;
	GameObject partyDescObj;
	GameObject systemDescObj;
	
	UILabel curRankLabel;
	UILabel winLabel;
	UILabel totalRankLabel;
	UILabel winningStreakLabel;
	UILabel battlePointValueLabel;
	
	HelpType type;
	
	UILabel rankTextLabel1;
	UILabel rankTextLabel2;
	UILabel rankTextLabel3;
	UILabel rankTextLabel4;
	UILabel rankTextLabel5;
	UILabel rankTextLabel6;
	UILabel rankTextLabel7;
	UILabel rankTextLabel8;
	UILabel rankTextLabel9;
	UILabel rankTextLabel10;
	UILabel rankTextLabel11;
	UILabel rankTextLabel12;

	/// <summary>
	/// Reads the "min" field of reward entries 7, 10, 13 and so on up to 28, then 29, into rank
	/// labels 3 to 11, so the array needs at least 30 entries. Label 12 gets a fixed localized
	/// string, and labels 1 and 2 keep their prefab text. It relies on the labels that Awake looked
	/// up.
	/// </summary>
	public void init(JArray rewardArray){

		//rankupRewardArray
		rankTextLabel3.text = LangFormatString.formatString(Lang.getString("CL00172"),new string[]{rewardArray[7].Value<string>("min")});
		rankTextLabel4.text = LangFormatString.formatString(Lang.getString("CL00172"),new string[]{rewardArray[10].Value<string>("min")});
		rankTextLabel5.text = LangFormatString.formatString(Lang.getString("CL00172"),new string[]{rewardArray[13].Value<string>("min")});
		rankTextLabel6.text = LangFormatString.formatString(Lang.getString("CL00172"),new string[]{rewardArray[16].Value<string>("min")});
		rankTextLabel7.text = LangFormatString.formatString(Lang.getString("CL00172"),new string[]{rewardArray[19].Value<string>("min")});
		rankTextLabel8.text = LangFormatString.formatString(Lang.getString("CL00172"),new string[]{rewardArray[22].Value<string>("min")});
		rankTextLabel9.text = LangFormatString.formatString(Lang.getString("CL00172"),new string[]{rewardArray[25].Value<string>("min")});
		rankTextLabel10.text = LangFormatString.formatString(Lang.getString("CL00172"),new string[]{rewardArray[28].Value<string>("min")});
		rankTextLabel11.text = LangFormatString.formatString(Lang.getString("CL00172"),new string[]{rewardArray[29].Value<string>("min")});
		rankTextLabel12.text = Lang.getString("CL00960");

	}
	/// <summary>
	/// Each tab handler only records the tab and redraws, so the order of clicks does not matter.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void rank()
	{
		type = HelpType.RANK;
		setcontent();
	}

	[Beebyte.Obfuscator.SkipRename]
	void rankup()
	{
		type = HelpType.RANKUP;
		setcontent();
	}

	[Beebyte.Obfuscator.SkipRename]
	void downgrade()
	{
		type = HelpType.DOWNGRADE;
		setcontent();
	}

	[Beebyte.Obfuscator.SkipRename]
	void reset()
	{
		type = HelpType.RESET;
		setcontent();
	}

	[Beebyte.Obfuscator.SkipRename]
	void party()
	{
		type = HelpType.PARTY;
		setcontent();
	}

	[Beebyte.Obfuscator.SkipRename]
	void system()
	{
		type = HelpType.SYSTEM;
		setcontent();
	}

	/// <summary>
	/// Destroys immediately, without the fade used by the friend dialog.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	void close()
	{
		Destroy(gameObject);
		
	}

	/// <summary>
	/// Each of the six tab groups is set from a single comparison with type, so exactly one
	/// highlight and one page are active. The selected label gets the RGB (1, 0.69, 0) highlight
	/// colour and all others turn white.
	/// </summary>
	void setcontent()
	{
		rankObj.SetActive(type == HelpType.RANK);
		rankupObj.SetActive(type == HelpType.RANKUP);
		downgradeObj.SetActive(type == HelpType.DOWNGRADE);
		resetObj.SetActive(type == HelpType.RESET);
		partyObj.SetActive(type == HelpType.PARTY);
		systemObj.SetActive(type == HelpType.SYSTEM);
		
		rankDescObj.SetActive(type == HelpType.RANK);
		rankupDescObj.SetActive(type == HelpType.RANKUP);
		downgradeDescObj.SetActive(type == HelpType.DOWNGRADE);
		resetDescObj.SetActive(type == HelpType.RESET);
		partyDescObj.SetActive(type == HelpType.PARTY);
		systemDescObj.SetActive(type == HelpType.SYSTEM);
		
		
		rankLabel.color = type == HelpType.RANK ? new Color(1f,0.69f,0f) : Color.white;
		rankupLabel.color = type == HelpType.RANKUP ? new Color(1f,0.69f,0f) : Color.white;
		downgradeLabel.color = type == HelpType.DOWNGRADE ? new Color(1f,0.69f,0f) : Color.white;
		resetLable.color = type == HelpType.RESET ? new Color(1f,0.69f,0f) : Color.white;
		partyLabel.color = type == HelpType.PARTY ? new Color(1f,0.69f,0f) : Color.white;
		systemLabel.color = type == HelpType.SYSTEM ? new Color(1f,0.69f,0f) : Color.white;

		if(type == HelpType.DOWNGRADE)
		{
			// Parallel tables indexed by rank item 0 to 9; the daily tables have only 8 entries,
			// which is why the daily label is written only for the first eight items.
			string[] seasonStringArr = new string[]{"CL02726","CL02726","CL02726","CL02727","CL02728","CL02729","CL02730","CL02731","CL02732","CL02732"} ;
			int[] seasonValueArr = new int[]{0,0,0,4,3,3,3,2,2,1} ;
			string dailyString = "CL02733";
			int[] dailyStringArr = new int[]{5,5,5,3,3,1,1,1} ;
			int[] dailyValueArr = new int[]{12,12,12,6,6,6,3,3} ;

			
			// Rewrites the same text on every visit to this tab. The loop expects children
			// rankItemButton1 to rankItemButton10 under DragPanel/Grid.
			Transform grid = downgradeDescObj.transform.FindChild("DragPanel/Grid").transform;
			for(int i = 0; i < 10; i++)
			{
				Debug.LogWarning("help " + i);
				Transform rankItemTransform  = grid.transform.FindChild("rankItemButton" + (i+1));
				UILabel descLabel = rankItemTransform.FindChild("LabelPanel/SeasonLabel").GetComponent<UILabel>();
				// Items 0 to 2 use their key as plain text, while later items fill in one number.
				// For example, item 3 formats CL02727 with "4" and its daily label formats CL02733
				// with "3" and "6".
				if(i<=2)
				{
					descLabel.text = Lang.getString(seasonStringArr[i]);
				}
				else
				{
					descLabel.text = LangFormatString.formatString(Lang.getString(seasonStringArr[i]),new string[]{seasonValueArr[i].ToString()});
				}
				
				
				if(i<8)
				{
					UILabel dailyLabel = rankItemTransform.FindChild("LabelPanel/DailyLabel").GetComponent<UILabel>();
					
					dailyLabel.text = LangFormatString.formatString(Lang.getString(dailyString),new string[]{dailyStringArr[i].ToString(),dailyValueArr[i].ToString()});
					
				}
				
				
			}
		}
	}

	// Use this for initialization
	void Awake () {
		// Tab highlights come from each button's select child and labels from its named text
		// child; pages are looked up by name under helpPanel.
		buttonPanel = transform.FindChild("buttonPanel");
		helpPanel = transform.FindChild("helpPanel");

		rankObj =  buttonPanel.FindChild("PvpRankButton")
			.FindChild("select").gameObject;
		rankupObj = buttonPanel.FindChild("RankUpButton")
			.FindChild("select").gameObject;
		downgradeObj = buttonPanel.FindChild("DownGradeButton")
			.FindChild("select").gameObject;
		resetObj = buttonPanel.FindChild("SeasonResetButton")
			.FindChild("select").gameObject;
		partyObj = buttonPanel.FindChild("BattlePartyButton")
			.FindChild("select").gameObject;
		systemObj = buttonPanel.FindChild("BattleSystemButton")
			.FindChild("select").gameObject;

		rankLabel = buttonPanel.FindChild("PvpRankButton")
			.FindChild("Arena Ranking").GetComponent<UILabel>();
		rankupLabel = buttonPanel.FindChild("RankUpButton")
			.FindChild("Rank Up").GetComponent<UILabel>();
		downgradeLabel = buttonPanel.FindChild("DownGradeButton")
			.FindChild("Rank Down").GetComponent<UILabel>();
		resetLable = buttonPanel.FindChild("SeasonResetButton")
			.FindChild("Season Reset").GetComponent<UILabel>();
		partyLabel = buttonPanel.FindChild("BattlePartyButton")
			.FindChild("Label").GetComponent<UILabel>();
		systemLabel = buttonPanel.FindChild("BattleSystemButton")
			.FindChild("Label").GetComponent<UILabel>();

		rankDescObj = helpPanel.FindChild("PvpRankPage").gameObject;
		rankupDescObj = helpPanel.FindChild("RankUpPage").gameObject;
		downgradeDescObj = helpPanel.FindChild("DownGradePage").gameObject;
		resetDescObj = helpPanel.FindChild("SeasonResetPage").gameObject;
		partyDescObj = helpPanel.FindChild("BattlePartyPage").gameObject;
		systemDescObj = helpPanel.FindChild("BattleSystemPage").gameObject;

		// The season-reset page gets fixed example figures written into its labels, not values
		// from the player's data.
		curRankLabel = resetDescObj.transform.FindChild("Label")
			.FindChild("UILabel").FindChild("RankLabel").GetComponent<UILabel>();
		curRankLabel.text = LangFormatString.formatString(Lang.getString("CL00170"),new string[]{"12"});
		
		winLabel = resetDescObj.transform.FindChild("Label")
			.FindChild("UILabel").FindChild("WinLabel").GetComponent<UILabel>();
		winLabel.text = LangFormatString.formatString(Lang.getString("CL00169"),new string[]{"5","2"});
		
		totalRankLabel = resetDescObj.transform.FindChild("Label")
			.FindChild("UILabel").FindChild("TotalRankLabel").GetComponent<UILabel>();
		totalRankLabel.text = LangFormatString.formatString(Lang.getString("CL00170"),new string[]{"17"});
		
		winningStreakLabel = resetDescObj.transform.FindChild("Label")
			.FindChild("UILabel").FindChild("WinningStreakLabel").GetComponent<UILabel>();
		winningStreakLabel.text = LangFormatString.formatString(Lang.getString("CL00847"),new string[]{"1"});
		
		battlePointValueLabel = resetDescObj.transform.FindChild("Label")
			.FindChild("UILabel").FindChild("battlePointValueLabel").GetComponent<UILabel>();
		battlePointValueLabel.text = LangFormatString.formatString(Lang.getString("CL00171"),new string[]{"562"});
		
		// The rank-up labels are bound only when the first one exists in the prefab; otherwise the
		// fields stay null.
		if(rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel1") != null)
		{
			rankTextLabel1 = rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel1").GetComponent<UILabel>();
			rankTextLabel2 = rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel2").GetComponent<UILabel>();
			rankTextLabel3 = rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel3").GetComponent<UILabel>();
			rankTextLabel4 = rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel4").GetComponent<UILabel>();
			rankTextLabel5 = rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel5").GetComponent<UILabel>();
			rankTextLabel6 = rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel6").GetComponent<UILabel>();
			rankTextLabel7 = rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel7").GetComponent<UILabel>();
			rankTextLabel8 = rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel8").GetComponent<UILabel>();
			rankTextLabel9 = rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel9").GetComponent<UILabel>();
			rankTextLabel10 = rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel10").GetComponent<UILabel>();
			rankTextLabel11 = rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel11").GetComponent<UILabel>();
			rankTextLabel12 = rankupDescObj.transform.FindChild("Label").FindChild("rankTextLabel12").GetComponent<UILabel>();
		}

		// Shows the default RANK tab, since type has not been set yet.
		setcontent();
	}
}
