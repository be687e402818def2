/*
 * Tabbed help dialog with four pages. Each tab click records its HelpType and calls setcontent,
 * which shows only that tab's select mark and page and tints only its label. Awake caches the
 * buttons, labels and pages under ButtonPanel and HelpPanel and then calls setcontent once.
 * Because type starts at its default 0, the PROOF tab is the first one shown.
 */
using UnityEngine;
using EVNEREN;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;

public class GodJailHelpDialogManager : MonoBehaviour {
	private enum HelpType{
		PROOF = 0,
		JOIN,
		REPLAY,
		ENEMY
	}

	private Transform buttonPanel;
	private Transform helpPanel;

	private GameObject proofObj;
	private GameObject joinObj;
	private GameObject replayObj;
	private GameObject enemyObj;

	private UILabel proofLabel;
	private UILabel joinLabel;
	private UILabel replayLabel;
	private UILabel enemyLabel;

	private GameObject proofDescObj;
	private GameObject joinDescObj;
	private GameObject replayDescObj;
	private GameObject enemyDescObj;

	private UILabel curRankLabel;
	private UILabel winLabel;

	private UILabel totalRankLabel;
	private UILabel winningStreakLabel;
	private UILabel battlePointValueLabel;
	
	private HelpType type;

	[SkipRename]
	private void proofClicked()
	{
		type = HelpType.PROOF;
		setcontent();
	}

	[SkipRename]
	private void joinClicked()
	{
		type = HelpType.JOIN;
		setcontent();
	}

	[SkipRename]
	private void replayClicked()
	{
		type = HelpType.REPLAY;
		setcontent();
	}

	[SkipRename]
	private void enemyClicked()
	{
		type = HelpType.ENEMY;
		setcontent();
	}

	[SkipRename]
	private void close()
	{
		// Closes immediately, with no fade or delay.
		Destroy(gameObject);
	}

	private void setcontent()
	{
		// Every object's state is recomputed from type, so a tab switch needs no record of the
		// previous tab.
		proofObj.SetActive(type == HelpType.PROOF);
		joinObj.SetActive(type == HelpType.JOIN);
		replayObj.SetActive(type == HelpType.REPLAY);
		enemyObj.SetActive(type == HelpType.ENEMY);

		proofDescObj.SetActive(type == HelpType.PROOF);
		joinDescObj.SetActive(type == HelpType.JOIN);
		replayDescObj.SetActive(type == HelpType.REPLAY);
		enemyDescObj.SetActive(type == HelpType.ENEMY);

		// The selected label gets the colour (1, 0.69, 0), an orange, and the others turn white.
		proofLabel.color = type == HelpType.PROOF ? new Color(1,0.69f,0) : Color.white;
		joinLabel.color = type == HelpType.JOIN ? new Color(1,0.69f,0) : Color.white;
		replayLabel.color = type == HelpType.REPLAY ? new Color(1,0.69f,0) : Color.white;
		enemyLabel.color = type == HelpType.ENEMY ? new Color(1,0.69f,0) : Color.white;
	}

	private void Awake()
	{
		buttonPanel = transform.FindChild("ButtonPanel");
		helpPanel = transform.FindChild("HelpPanel");

		// Each tab button holds a "select" child as its highlight and a "Label" child.
		// GodjailButton, JoinButton, RetryButton and OpponentButton map to PROOF, JOIN, REPLAY and
		// ENEMY.
		proofObj = buttonPanel.FindChild("GodjailButton").FindChild("select").gameObject;
		joinObj = buttonPanel.FindChild("JoinButton").FindChild("select").gameObject;
		replayObj = buttonPanel.FindChild("RetryButton").FindChild("select").gameObject;
		enemyObj = buttonPanel.FindChild("OpponentButton").FindChild("select").gameObject;

		proofLabel = buttonPanel.FindChild("GodjailButton").FindChild("Label").GetComponent<UILabel>();
		joinLabel = buttonPanel.FindChild("JoinButton").FindChild("Label").GetComponent<UILabel>();
		replayLabel = buttonPanel.FindChild("RetryButton").FindChild("Label").GetComponent<UILabel>();
		enemyLabel = buttonPanel.FindChild("OpponentButton").FindChild("Label").GetComponent<UILabel>();

		proofDescObj = helpPanel.FindChild("GodjailPage").gameObject;
		joinDescObj = helpPanel.FindChild("JoinPage").gameObject;
		replayDescObj = helpPanel.FindChild("RetryPage").gameObject;
		enemyDescObj = helpPanel.FindChild("OpponentPage").gameObject;

		// This call must come after all the lookups above, because setcontent touches every cached
		// object.
		setcontent();
	}
}
