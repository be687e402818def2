/*
 * Drives a PvP help window with tab buttons that each select one help page. Each tab handler
 * stores a HelpType and calls setcontent. setcontent turns on the matching button highlight and
 * page, tints the matching label, and for the downgrade tab fills the rank rows from fixed tables.
 * Awake caches the widgets, fills five season-reset page labels with fixed numbers, and shows the
 * rank tab, because type starts at its default of RANK. init writes rank thresholds from a reward
 * array into the rank-up page labels.
 */
using UnityEngine;
using AssetBundles;
using Newtonsoft.Json.Linq;

public class PvpHelpManager : MonoBehaviour {
	Transform buttonPanel;
	Transform helpPanel;

	GameObject rankObj;
	GameObject rankupObj;
	GameObject downgradeObj;
	GameObject resetObj;
	GameObject arenaObj;

	UILabel rankLabel;
	UILabel rankupLabel;
	UILabel downgradeLabel;
	UILabel resetLable;
	UILabel arenaLabel;

	GameObject rankDescObj;
	GameObject rankupDescObj;
	GameObject downgradeDescObj;
	GameObject resetDescObj;
	GameObject arenaDescObj;

	UILabel curRankLabel;
	UILabel winLabel;
	UILabel totalRankLabel;
	UILabel winningStreakLabel;
	UILabel battlePointValueLabel;

	/// <summary>
	/// Currently selected tab; its default value RANK is what Awake's setcontent call shows first.
	/// </summary>
	HelpType type;

	/// <summary>
	/// These are filled only when the rank-up page has a rankTextLabel1 child. init writes to
	/// labels 3 through 12; labels 1 and 2 are not written in this class.
	/// </summary>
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
	/// PARTY and SYSTEM have no button or page in setcontent, so selecting them hides every page
	/// and leaves all five labels white.
	/// </summary>
	enum HelpType {
		RANK,
		RANKUP,
		DOWNGRADE,
		RESET,
		PARTY,
		SYSTEM,
		ARENA,
	}

	/// <summary>
	/// Reads the "min" field of fixed entries of rewardArray (7 to 28 in steps of 3, then 29), so
	/// the array needs at least 30 entries. Label 12 gets a fixed localized string instead.
	/// </summary>
	public void init(JArray rewardArray) {
		rankTextLabel3.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00172"), new string[]{ rewardArray[7].Value<string>("min")});
		rankTextLabel4.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00172"), new string[]{ rewardArray[10].Value<string>("min")});
		rankTextLabel5.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00172"), new string[]{ rewardArray[13].Value<string>("min")});
		rankTextLabel6.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00172"), new string[]{ rewardArray[16].Value<string>("min")});
		rankTextLabel7.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00172"), new string[]{ rewardArray[19].Value<string>("min")});
		rankTextLabel8.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00172"), new string[]{ rewardArray[22].Value<string>("min")});
		rankTextLabel9.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00172"), new string[]{ rewardArray[25].Value<string>("min")});
		rankTextLabel10.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00172"), new string[]{ rewardArray[28].Value<string>("min")});
		rankTextLabel11.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00172"), new string[]{ rewardArray[29].Value<string>("min")});
		rankTextLabel12.text = EVNEREN.Lang.getString ("CL00960");

	}

	[Beebyte.Obfuscator.SkipRename]
	void rank() {
		type = HelpType.RANK;
		setcontent ();
	}

	[Beebyte.Obfuscator.SkipRename]
	void arena() {
		type = HelpType.ARENA;
		setcontent ();
	}

	[Beebyte.Obfuscator.SkipRename]
	void rankup() {
		type = HelpType.RANKUP;
		setcontent ();
	}

	[Beebyte.Obfuscator.SkipRename]
	void downgrade() {
		type = HelpType.DOWNGRADE;
		setcontent ();
	}

	[Beebyte.Obfuscator.SkipRename]
	void reset() {
		type = HelpType.RESET;
		setcontent ();
	}

	[Beebyte.Obfuscator.SkipRename]
	void party() {
		type = HelpType.PARTY;
		setcontent ();
	}

	[Beebyte.Obfuscator.SkipRename]
	void system() {
		type = HelpType.SYSTEM;
		setcontent ();
	}



	[Beebyte.Obfuscator.SkipRename]
	void close() {
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Each widget is switched by comparing with the current type, so for the five listed types
	/// exactly one tab's highlight and page are on.
	/// </summary>
	void setcontent() {
		rankObj.SetActive (type == HelpType.RANK);
		rankupObj.SetActive (type == HelpType.RANKUP);
		downgradeObj.SetActive (type == HelpType.DOWNGRADE);
		resetObj.SetActive (type == HelpType.RESET);
		arenaObj.SetActive (type == HelpType.ARENA);
		

		rankDescObj.SetActive (type == HelpType.RANK);
		rankupDescObj.SetActive (type == HelpType.RANKUP);
		downgradeDescObj.SetActive (type == HelpType.DOWNGRADE);
		resetDescObj.SetActive (type == HelpType.RESET);
		arenaDescObj.SetActive (type == HelpType.ARENA);
		
		
		// The selected tab's label is tinted orange (1, 0.69, 0); every other label is reset to
		// white.
		rankLabel.color = type == HelpType.RANK ? new Color (1f, 0.69f, 0f) : Color.white;
		rankupLabel.color = type == HelpType.RANKUP ? new Color (1f, 0.69f, 0f) : Color.white;
		downgradeLabel.color = type == HelpType.DOWNGRADE ? new Color (1f, 0.69f, 0f) : Color.white;
		resetLable.color = type == HelpType.RESET ? new Color (1f, 0.69f, 0f) : Color.white;
		arenaLabel.color = type == HelpType.ARENA ? new Color (1f, 0.69f, 0f) : Color.white;

		// The downgrade rows are rewritten on every visit to this tab, so their text comes from
		// these tables rather than the prefab.
		if (type == HelpType.DOWNGRADE) {
			// Row i uses rankTxt[i] and rankValue[i]; dailyValue and weeklyValue cover only the
			// first eight rows.
			string[] rankTxt = { "CL02726", "CL02726", "CL02726", "CL02727", "CL02728", "CL02729", "CL02730", "CL02731", "CL02732", "CL02732" };
			int[] rankValue = { 0, 0, 0, 25, 20, 20, 20, 10, 10, 5};
			string txt2 = "CL02733";
			int[] dailyValue = { 5, 5, 5, 3, 3, 1, 1, 1};
			int[] weeklyValue = { 150, 150, 150, 100, 100, 100, 50, 50};
			
			
			Transform grid = downgradeDescObj.transform.FindChild ("DragPanel/Grid").transform;
			
			
			// Rows are children named rankItemButton1 to rankItemButton10 under DragPanel/Grid, so
			// the page needs all ten.
			for (int i = 0; i < 10; i++) {
				Debug.LogWarning("help "+i);
				
				Transform item = grid.FindChild ("rankItemButton" + (i + 1));
				
				UILabel rankLabel = item.FindChild ("LabelPanel/SeasonLabel").GetComponent<UILabel > ();
				// The first three rows show their text unformatted; from the fourth on, the value
				// is inserted. For example, i = 3 fills rankItemButton4 with "25".
				if (i <= 2) {
					rankLabel.text = EVNEREN.Lang.getString (rankTxt [i]);
				} else {
					rankLabel.text = LangFormatString.formatString (EVNEREN.Lang.getString (rankTxt [i]), new string[]{ rankValue [i].ToString () });
				}
				
				// Rows 9 and 10 have no daily or weekly entry, so their DailyLabel is not touched.
				// For i = 3 the inserted pair is 3 and 100.
				if (i < 8) {
					UILabel dailyLabel = item.FindChild ("LabelPanel/DailyLabel").GetComponent<UILabel > ();
					dailyLabel.text = LangFormatString.formatString (EVNEREN.Lang.getString (txt2), new string[]{ dailyValue [i].ToString (), weeklyValue [i].ToString () });
				}
				
				
			}
		} 
	}



	void Awake () {
		buttonPanel = transform.FindChild ("buttonPanel");
		helpPanel = transform.FindChild ("helpPanel");

		// Each tab button has a select child, toggled as its highlight, and a text label. The
		// arena tab's label is found under a child named "Season Reset", like the reset tab's.
		rankObj = buttonPanel.FindChild ("PvpRankButton").FindChild ("select").gameObject;
		rankupObj = buttonPanel.FindChild ("RankUpButton").FindChild ("select").gameObject;
		downgradeObj = buttonPanel.FindChild ("DownGradeButton").FindChild ("select").gameObject;
		resetObj = buttonPanel.FindChild ("SeasonResetButton").FindChild ("select").gameObject;
		arenaObj = buttonPanel.FindChild ("ArenaSeasonButton").FindChild ("select").gameObject;

		rankLabel = buttonPanel.FindChild ("PvpRankButton").FindChild ("Arena Ranking").GetComponent<UILabel> ();
		rankupLabel = buttonPanel.FindChild ("RankUpButton").FindChild ("Rank Up").GetComponent<UILabel> ();
		downgradeLabel = buttonPanel.FindChild ("DownGradeButton").FindChild ("Rank Down").GetComponent<UILabel> ();
		resetLable = buttonPanel.FindChild ("SeasonResetButton").FindChild ("Season Reset").GetComponent<UILabel> ();
		arenaLabel = buttonPanel.FindChild ("ArenaSeasonButton").FindChild ("Season Reset").GetComponent<UILabel> ();

		rankDescObj = helpPanel.FindChild ("PvpRankPage").gameObject;
		rankupDescObj = helpPanel.FindChild ("RankUpPage").gameObject;
		downgradeDescObj = helpPanel.FindChild ("DownGradePage").gameObject;
		resetDescObj = helpPanel.FindChild ("SeasonResetPage").gameObject;
		arenaDescObj = helpPanel.FindChild ("ArenaSeasonPage").gameObject;

		// These season-reset labels are filled once here with fixed numbers and are not touched by
		// setcontent.
		curRankLabel = resetDescObj.transform.FindChild ("Label").FindChild ("UILabel").FindChild ("RankLabel").GetComponent<UILabel> ();
		curRankLabel.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00170"), new string[]{ "12" });

		winLabel = resetDescObj.transform.FindChild ("Label").FindChild ("UILabel").FindChild ("WinLabel").GetComponent<UILabel> ();
		winLabel.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00169"), new string[]{ "5", "2" });

		totalRankLabel = resetDescObj.transform.FindChild ("Label").FindChild ("UILabel").FindChild ("TotalRankLabel").GetComponent<UILabel> ();
		totalRankLabel.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00170"), new string[]{ "17" });

		winningStreakLabel = resetDescObj.transform.FindChild ("Label").FindChild ("UILabel").FindChild ("WinningStreakLabel").GetComponent<UILabel> ();
		winningStreakLabel.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00847"), new string[]{ "1" });

		battlePointValueLabel = resetDescObj.transform.FindChild ("Label").FindChild ("UILabel").FindChild ("battlePointValueLabel").GetComponent<UILabel> ();
		battlePointValueLabel.text = LangFormatString.formatString (EVNEREN.Lang.getString ("CL00171"), new string[]{ "562" });

		// The rank-up labels are looked up only if the first one exists; otherwise all twelve
		// fields stay null.
		if (rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel1") != null) {
			rankTextLabel1 = rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel1").GetComponent<UILabel> ();
			rankTextLabel2 = rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel2").GetComponent<UILabel> ();
			rankTextLabel3 = rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel3").GetComponent<UILabel> ();
			rankTextLabel4 = rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel4").GetComponent<UILabel> ();
			rankTextLabel5 = rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel5").GetComponent<UILabel> ();
			rankTextLabel6 = rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel6").GetComponent<UILabel> ();
			rankTextLabel7 = rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel7").GetComponent<UILabel> ();
			rankTextLabel8 = rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel8").GetComponent<UILabel> ();
			rankTextLabel9 = rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel9").GetComponent<UILabel> ();
			rankTextLabel10 = rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel10").GetComponent<UILabel> ();
			rankTextLabel11 = rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel11").GetComponent<UILabel> ();	
			rankTextLabel12 = rankupDescObj.transform.FindChild ("Label").FindChild ("rankTextLabel12").GetComponent<UILabel> ();
		}

		// Runs last so every cached widget exists, and shows the RANK tab by default.
		setcontent ();
		


	}
}
