/*
 * Builds a seven-tab help dialog. Awake looks up three objects by child name for each tab under
 * ButtonPanel and HelpPanel: a "select" highlight, a label and a page. It also fills four score
 * labels on the score page from values in ServerData, then opens the area tab. Each tab method
 * switches on its own page and highlight, switches off the other six of each, and colours its
 * label yellow and the rest white, so one tab is shown at a time. close destroys the whole dialog.
 */
using UnityEngine;

using EVNEREN;

public class GuildWarHelpDialog : MonoBehaviour
{
	// 버튼 셀렉트
	GameObject areaSelect;
	GameObject battleSelect;
	GameObject domainSelect;
	GameObject rewardSelect;
	GameObject defenseSelect;
	GameObject proclamationSelect;
	GameObject guildbattlescoreSelect;

	// 페이지
	GameObject areaSelectPage;
	GameObject guildBattlePage;
	GameObject domainPage;
	GameObject rewardPage;
	GameObject defensePage;
	GameObject proclamationPage;
	GameObject guildbattlescorePage;

	// 라벨
	UILabel areaLabel;
	UILabel guildBattleLabel;
	UILabel domainLabel;
	UILabel rewardLabel;
	UILabel defenseLabel;
	UILabel proclamationLabel;
	UILabel guildbattlescoreLabel;

	// 라벨
	UILabel scoreLabel1;
	UILabel scoreLabel2;
	UILabel scoreLabel3;
	UILabel scoreLabel4;

	/// <summary>
	/// Destroys the dialog's own GameObject, which removes ButtonPanel, HelpPanel and every page
	/// under them in one step.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void close()
	{
		Destroy (gameObject);
	}

	/// <summary>
	/// Shows the area tab; Awake also calls this to set the dialog's starting tab. Like every tab
	/// method, it sets all 21 objects explicitly instead of remembering the previous tab, so the
	/// result is the same whichever tab was open before.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void area()
	{
		// Pages go first: exactly one of the seven HelpPanel children is left active.
		areaSelectPage.SetActive (true);
		guildBattlePage.SetActive (false);
		domainPage.SetActive (false);
		rewardPage.SetActive (false);
		defensePage.SetActive (false);
		proclamationPage.SetActive (false);
		guildbattlescorePage.SetActive (false);

		// The "select" child under each button is the highlight that marks the current tab; only
		// this tab's highlight stays on.
		areaSelect.SetActive (true);
		battleSelect.SetActive (false);
		domainSelect.SetActive (false);
		rewardSelect.SetActive (false);
		defenseSelect.SetActive(false);
		proclamationSelect.SetActive(false);
		guildbattlescoreSelect.SetActive(false);

		// Yellow marks the current tab's label and white marks all others; the same two colours
		// are used in every tab method.
		areaLabel.color = Color.yellow;
		guildBattleLabel.color = Color.white;
		domainLabel.color = Color.white;
		rewardLabel.color = Color.white;
		defenseLabel.color = Color.white;
		proclamationLabel.color = Color.white;
		guildbattlescoreLabel.color = Color.white;
	}

	/// <summary>
	/// Shows the guild battle page, highlight and yellow label; all other tabs are turned off.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void battle()
	{
		areaSelectPage.SetActive (false);
		guildBattlePage.SetActive (true);
		domainPage.SetActive (false);
		rewardPage.SetActive (false);
		defensePage.SetActive (false);
		proclamationPage.SetActive (false);
		guildbattlescorePage.SetActive (false);

		areaSelect.SetActive (false);
		battleSelect.SetActive (true);
		domainSelect.SetActive (false);
		rewardSelect.SetActive (false);
		defenseSelect.SetActive(false);
		proclamationSelect.SetActive(false);
		guildbattlescoreSelect.SetActive (false);

		areaLabel.color = Color.white;
		guildBattleLabel.color = Color.yellow;
		domainLabel.color = Color.white;
		rewardLabel.color = Color.white;
		defenseLabel.color = Color.white;
		proclamationLabel.color = Color.white;
		guildbattlescoreLabel.color = Color.white;
	}
	/// <summary>
	/// Shows the domain tab and hides the other six.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void domain()
	{
		areaSelectPage.SetActive (false);
		guildBattlePage.SetActive (false);
		domainPage.SetActive (true);
		rewardPage.SetActive (false);
		defensePage.SetActive (false);
		proclamationPage.SetActive (false);
		guildbattlescorePage.SetActive (false);

		areaSelect.SetActive (false);
		battleSelect.SetActive (false);
		domainSelect.SetActive (true);
		rewardSelect.SetActive (false);
		defenseSelect.SetActive(false);
		proclamationSelect.SetActive(false);
		guildbattlescoreSelect.SetActive (false);

		areaLabel.color = Color.white;
		guildBattleLabel.color = Color.white;
		domainLabel.color = Color.yellow;
		rewardLabel.color = Color.white;
		defenseLabel.color = Color.white;
		proclamationLabel.color = Color.white;
		guildbattlescoreLabel.color = Color.white;
	}

	/// <summary>
	/// Shows the reward tab and hides the other six.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void reward()
	{
		areaSelectPage.SetActive (false);
		guildBattlePage.SetActive (false);
		domainPage.SetActive (false);
		rewardPage.SetActive (true);
		defensePage.SetActive (false);
		proclamationPage.SetActive (false);
		guildbattlescorePage.SetActive (false);

		areaSelect.SetActive (false);
		battleSelect.SetActive (false);
		domainSelect.SetActive (false);
		rewardSelect.SetActive (true);
		defenseSelect.SetActive(false);
		proclamationSelect.SetActive(false);
		guildbattlescoreSelect.SetActive (false);

		areaLabel.color = Color.white;
		guildBattleLabel.color = Color.white;
		domainLabel.color = Color.white;
		rewardLabel.color = Color.yellow;
		defenseLabel.color = Color.white;
		proclamationLabel.color = Color.white;
		guildbattlescoreLabel.color = Color.white;
	}

	/// <summary>
	/// Shows the defense tab, whose objects are named "Defence" in the hierarchy, and hides the
	/// other six.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void defense()
	{
		areaSelectPage.SetActive (false);
		guildBattlePage.SetActive (false);
		domainPage.SetActive (false);
		rewardPage.SetActive (false);
		defensePage.SetActive (true);
		proclamationPage.SetActive (false);
		guildbattlescorePage.SetActive (false);

		areaSelect.SetActive (false);
		battleSelect.SetActive (false);
		domainSelect.SetActive (false);
		rewardSelect.SetActive (false);
		defenseSelect.SetActive(true);
		proclamationSelect.SetActive(false);
		guildbattlescoreSelect.SetActive (false);

		areaLabel.color = Color.white;
		guildBattleLabel.color = Color.white;
		domainLabel.color = Color.white;
		rewardLabel.color = Color.white;
		defenseLabel.color = Color.yellow;
		proclamationLabel.color = Color.white;
		guildbattlescoreLabel.color = Color.white;
	}

	/// <summary>
	/// Shows the proclamation tab and hides the other six.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void proclamation()
	{
		areaSelectPage.SetActive (false);
		guildBattlePage.SetActive (false);
		domainPage.SetActive (false);
		rewardPage.SetActive (false);
		defensePage.SetActive (false);
		proclamationPage.SetActive (true);
		guildbattlescorePage.SetActive (false);

		areaSelect.SetActive (false);
		battleSelect.SetActive (false);
		domainSelect.SetActive (false);
		rewardSelect.SetActive (false);
		defenseSelect.SetActive(false);
		proclamationSelect.SetActive(true);
		guildbattlescoreSelect.SetActive (false);

		areaLabel.color = Color.white;
		guildBattleLabel.color = Color.white;
		domainLabel.color = Color.white;
		rewardLabel.color = Color.white;
		defenseLabel.color = Color.white;
		proclamationLabel.color = Color.yellow;
		guildbattlescoreLabel.color = Color.white;
	}

	/// <summary>
	/// Shows the guild battle score tab, the page whose four score labels Awake filled in, and
	/// hides the other six.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void guildbattlescore()
	{
		areaSelectPage.SetActive (false);
		guildBattlePage.SetActive (false);
		domainPage.SetActive (false);
		rewardPage.SetActive (false);
		defensePage.SetActive (false);
		proclamationPage.SetActive (false);
		guildbattlescorePage.SetActive (true);

		areaSelect.SetActive (false);
		battleSelect.SetActive (false);
		domainSelect.SetActive (false);
		rewardSelect.SetActive (false);
		defenseSelect.SetActive(false);
		proclamationSelect.SetActive(false);
		guildbattlescoreSelect.SetActive(true);

		areaLabel.color = Color.white;
		guildBattleLabel.color = Color.white;
		domainLabel.color = Color.white;
		rewardLabel.color = Color.white;
		defenseLabel.color = Color.white;
		proclamationLabel.color = Color.white;
		guildbattlescoreLabel.color = Color.yellow;
	}

	/// <summary>
	/// Resolves every reference from fixed child names before any tab method can run.
	/// Transform.FindChild returns null for a missing name, so a renamed or missing child makes the
	/// chained call throw at that line, and every field assigned after it stays null.
	/// </summary>
	void Awake()
	{
		Transform buttonPanel = transform.FindChild ("ButtonPanel");
		Transform helpPanel = transform.FindChild ("HelpPanel");

		areaSelect = buttonPanel.FindChild("AreaSelectButton").FindChild("select").gameObject;
		battleSelect = buttonPanel.FindChild("GuildBattleButton").FindChild("select").gameObject;
		domainSelect = buttonPanel.FindChild("DomainButton").FindChild("select").gameObject;
		rewardSelect = buttonPanel.FindChild("RewardButton").FindChild("select").gameObject;
		// The hierarchy spells this "DefenceButton" while the fields say defense; the lookup
		// string must match the scene object, not the field name.
		defenseSelect = buttonPanel.FindChild("DefenceButton").FindChild("select").gameObject;
		proclamationSelect = buttonPanel.FindChild("ProclamationButton").FindChild("select").gameObject;
		guildbattlescoreSelect = buttonPanel.FindChild("GuildBattleScoreButton").FindChild("select").gameObject;

		areaLabel = buttonPanel.FindChild("AreaSelectButton").FindChild("Label").GetComponent<UILabel>();
		guildBattleLabel = buttonPanel.FindChild("GuildBattleButton").FindChild("Label").GetComponent<UILabel>();
		domainLabel = buttonPanel.FindChild("DomainButton").FindChild("Label").GetComponent<UILabel>();
		rewardLabel = buttonPanel.FindChild("RewardButton").FindChild("Label").GetComponent<UILabel>();
		defenseLabel = buttonPanel.FindChild("DefenceButton").FindChild("Label").GetComponent<UILabel>();
		proclamationLabel = buttonPanel.FindChild("ProclamationButton").FindChild("Label").GetComponent<UILabel>();
		guildbattlescoreLabel = buttonPanel.FindChild("GuildBattleScoreButton").FindChild("Label").GetComponent<UILabel>();

		// Pages live under HelpPanel, a sibling of ButtonPanel, so both panels are looked up once
		// at the top and reused here.
		areaSelectPage = helpPanel.FindChild("AreaSelectPage").gameObject;
		guildBattlePage = helpPanel.FindChild("GuildBattlePage").gameObject;
		domainPage = helpPanel.FindChild("DomainPage").gameObject;
		rewardPage = helpPanel.FindChild("RewardPage").gameObject;
		defensePage = helpPanel.FindChild("DefencePage").gameObject;
		proclamationPage = helpPanel.FindChild("ProclamationPage").gameObject;
		guildbattlescorePage = helpPanel.FindChild("GuildBattleScorePage").gameObject;

		// A slash-separated name makes FindChild walk the nested path from this transform down to
		// each score label on the score page.
		scoreLabel1 = transform.FindChild("HelpPanel/GuildBattleScorePage/Label/scoreLabel1").GetComponent<UILabel>();
		scoreLabel2 = transform.FindChild("HelpPanel/GuildBattleScorePage/Label/scoreLabel2").GetComponent<UILabel>();
		scoreLabel3 = transform.FindChild("HelpPanel/GuildBattleScorePage/Label/scoreLabel3").GetComponent<UILabel>();
		scoreLabel4 = transform.FindChild("HelpPanel/GuildBattleScorePage/Label/scoreLabel4").GetComponent<UILabel>();

		// All four labels use the same template CL00171 with one argument. Only the ServerData
		// value differs: join, kill, master kill and last kill score. The values are read once
		// here, so later changes in ServerData do not show until the dialog is created again.
		scoreLabel1.text = LangFormatString.formatString(Lang.getString ("CL00171"), new string[1]{ ServerData.battleJoinScore.ToString() });
		scoreLabel2.text = LangFormatString.formatString(Lang.getString ("CL00171"), new string[1]{ ServerData.killScore.ToString() });
		scoreLabel3.text = LangFormatString.formatString(Lang.getString ("CL00171"), new string[1]{ ServerData.masterKillScore.ToString() });
		scoreLabel4.text = LangFormatString.formatString(Lang.getString ("CL00171"), new string[1]{ ServerData.lastKillScore.ToString() });

		// Runs last because area() touches all 21 tab fields, which must already be assigned
		// above.
		area ();
	}
}
