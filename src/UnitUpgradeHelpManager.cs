/*
 * A three-tab help screen for trade, upgrade and soul items. Awake caches, for each tab, a
 * button's select marker, its label and a description page. Every tab handler only sets type and
 * calls setcontent, which redraws all nine objects from that single value. Because type defaults
 * to TRADE, the first enum member, the trade tab is shown when the screen opens.
 */
using UnityEngine;

public class UnitUpgradeHelpManager : MonoBehaviour {

	enum HelpType
	{
		TRADE,
		UPGRADE,
		SOUL
	}

	Transform buttonPanel;
	Transform helpPanel;

	GameObject tradeObj;
	GameObject upgradeObj;
	GameObject soulObj;

	UILabel tradeLabel;
	UILabel upgradeLabel;
	UILabel soulLabel;

	GameObject tradeDescObj;
	GameObject upgradeDescObj;
	GameObject soulDescObj;

	/// <summary>
	/// The single source of truth for which tab is shown. setcontent must run after any change to
	/// it.
	/// </summary>
	HelpType type;

	void Awake()
	{
		buttonPanel = transform.FindChild ("buttonPanel");
		helpPanel = transform.FindChild ("helpPanel");
		tradeObj = buttonPanel.FindChild ("TradeButton").FindChild ("select").gameObject;
		upgradeObj = buttonPanel.FindChild ("UpgradeButton").FindChild ("select").gameObject;
		soulObj = buttonPanel.FindChild ("SoulItemButton").FindChild ("select").gameObject;

		tradeLabel = buttonPanel.FindChild ("TradeButton").FindChild ("Label").GetComponent<UILabel> ();
		upgradeLabel = buttonPanel.FindChild ("UpgradeButton").FindChild ("Label").GetComponent<UILabel> ();
		soulLabel = buttonPanel.FindChild ("SoulItemButton").FindChild ("Label").GetComponent<UILabel> ();

		tradeDescObj = helpPanel.FindChild ("TradePage").gameObject;
		upgradeDescObj = helpPanel.FindChild ("UpgradePage").gameObject;
		soulDescObj = helpPanel.FindChild ("SoulItemPage").gameObject;

		// Applies the default TRADE state right away, so every other tab's page and marker start
		// hidden.
		setcontent ();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void trade()
	{
		type = HelpType.TRADE;
		
		setcontent ();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void upgrade()
	{
		type = HelpType.UPGRADE;

		setcontent ();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void soul()
	{
		type = HelpType.SOUL;

		setcontent ();
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		Destroy (gameObject);
	}

	/// <summary>
	/// For each tab it sets the select marker, the description page and the label colour from the
	/// same comparison. So exactly one tab is highlighted at a time: its label turns RGB (1, 0.69,
	/// 0) and the other two are white.
	/// </summary>
	void setcontent()
	{

		tradeObj.SetActive (type == HelpType.TRADE);
		upgradeObj.SetActive (type == HelpType.UPGRADE);
		soulObj.SetActive (type == HelpType.SOUL);

		tradeDescObj.SetActive (type == HelpType.TRADE);
		upgradeDescObj.SetActive (type == HelpType.UPGRADE);
		soulDescObj.SetActive (type == HelpType.SOUL);

		tradeLabel.color = (type == HelpType.TRADE) ? new Color (1f, 0.69f, 0) : Color.white;
		upgradeLabel.color = (type == HelpType.UPGRADE) ? new Color (1f, 0.69f, 0) : Color.white;
		soulLabel.color = (type == HelpType.SOUL) ? new Color (1f, 0.69f, 0) : Color.white;
	}
}
