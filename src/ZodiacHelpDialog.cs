/*
 * Tabbed help dialog with seven topics. The single selectType field decides the whole view:
 * setContent tints the chosen tab label, shows that tab's marker sprite and page, and hides the
 * other six. Awake starts on the first tab. Each click handler only changes selectType and calls
 * setContent again, so the view never depends on the order of clicks. close destroys the dialog.
 */
using UnityEngine;
using Beebyte.Obfuscator;

public class ZodiacHelpDialog : MonoBehaviour {
	/// <summary>
	/// Each value pairs with one label, one marker sprite, one page and one click handler. A new
	/// topic needs all of these plus lines in Awake and setContent.
	/// </summary>
	private enum HelpType {
		APPLY,
		ZODIAC,
		RUNE,
		LEVELUP,
		UPGRADE,
		TRADE,
		SET_EFFECT,
	}
	
	/// <summary>
	/// The dialog's only state; every visible difference between tabs comes from it.
	/// </summary>
	private HelpType selectType;
	
	private UILabel applyLabel;
	private UILabel zodiacLabel;
	private UILabel runeLabel;
	private UILabel levelupLabelLabel;
	private UILabel upgradeLabelLabel;
	private UILabel tradeLabelLabel;
	private UILabel setEffectLabelLabel;
	
	private GameObject applyObj;
	private GameObject zodiacObj;
	private GameObject runeObj;
	private GameObject levelupObj;
	private GameObject upgradeObj;
	private GameObject tradeObj;
	private GameObject setEffectObj;
	
	private GameObject applyPage;
	private GameObject zodiacPage;
	private GameObject runePage;
	private GameObject levelupPage;
	private GameObject upgradePage;
	private GameObject tradePage;
	private GameObject setEffectPage;
	
	/// <summary>
	/// Looks up the controls under ButtonPanel and the pages under HelpPanel by name, then draws
	/// the first tab. A missing child throws here, before any click.
	/// </summary>
	void Awake() {
		Transform buttonPanel = transform.FindChild("ButtonPanel");
		Transform helpPanel = transform.FindChild("HelpPanel");
		
		applyLabel = buttonPanel.FindChild("ApplyButton/Label").GetComponent<UILabel>();
		zodiacLabel = buttonPanel.FindChild("ZodiacButton/Label").GetComponent<UILabel>();
		runeLabel = buttonPanel.FindChild("RuneButton/Label").GetComponent<UILabel>();
		levelupLabelLabel = buttonPanel.FindChild("LevelupButton/Label").GetComponent<UILabel>();
		upgradeLabelLabel = buttonPanel.FindChild("UpgradeButton/Label").GetComponent<UILabel>();
		tradeLabelLabel = buttonPanel.FindChild("TradeButton/Label").GetComponent<UILabel>();
		setEffectLabelLabel = buttonPanel.FindChild("SetButton/Label").GetComponent<UILabel>();
		
		applyObj = buttonPanel.FindChild("ApplyButton/Sprite (MainCloseIcon)").gameObject;
		zodiacObj = buttonPanel.FindChild("ZodiacButton/Sprite (MainCloseIcon)").gameObject;
		runeObj = buttonPanel.FindChild("RuneButton/Sprite (MainCloseIcon)").gameObject;
		levelupObj = buttonPanel.FindChild("LevelupButton/Sprite (MainCloseIcon)").gameObject;
		upgradeObj = buttonPanel.FindChild("UpgradeButton/Sprite (MainCloseIcon)").gameObject;
		tradeObj = buttonPanel.FindChild("TradeButton/Sprite (MainCloseIcon)").gameObject;
		setEffectObj = buttonPanel.FindChild("SetButton/Sprite (MainCloseIcon)").gameObject;
		
		applyPage = helpPanel.FindChild("ApplyPage").gameObject;
		zodiacPage = helpPanel.FindChild("ZodiacPage").gameObject;
		runePage = helpPanel.FindChild("RunePage").gameObject;
		levelupPage = helpPanel.FindChild("LevelupPage").gameObject;
		upgradePage = helpPanel.FindChild("UpgradePage").gameObject;
		tradePage = helpPanel.FindChild("TradePage").gameObject;
		setEffectPage = helpPanel.FindChild("SetPage").gameObject;
		
		selectType = HelpType.APPLY;
		
		setContent();
	}
	
	/// <summary>
	/// Every tab is set both ways on each call, so switching needs no record of the previous tab.
	/// The chosen label gets the orange tint (1, 0.69, 0) and the others get white.
	/// </summary>
	private void setContent() {
		applyLabel.color = (selectType == HelpType.APPLY) ? new Color(1, 0.69f, 0) : Color.white;
		zodiacLabel.color = (selectType == HelpType.ZODIAC) ? new Color(1, 0.69f, 0) : Color.white;
		runeLabel.color = (selectType == HelpType.RUNE) ? new Color(1, 0.69f, 0) : Color.white;
		levelupLabelLabel.color = (selectType == HelpType.LEVELUP) ? new Color(1, 0.69f, 0) : Color.white;
		upgradeLabelLabel.color = (selectType == HelpType.UPGRADE) ? new Color(1, 0.69f, 0) : Color.white;
		tradeLabelLabel.color = (selectType == HelpType.TRADE) ? new Color(1, 0.69f, 0) : Color.white;
		setEffectLabelLabel.color = (selectType == HelpType.SET_EFFECT) ? new Color(1, 0.69f, 0) : Color.white;
		
		// Marker sprite under each button, shown only on the chosen tab.
		applyObj.SetActive(selectType == HelpType.APPLY ? true : false);
		zodiacObj.SetActive(selectType == HelpType.ZODIAC ? true : false);
		runeObj.SetActive(selectType == HelpType.RUNE ? true : false);
		levelupObj.SetActive(selectType == HelpType.LEVELUP ? true : false);
		upgradeObj.SetActive(selectType == HelpType.UPGRADE ? true : false);
		tradeObj.SetActive(selectType == HelpType.TRADE ? true : false);
		setEffectObj.SetActive(selectType == HelpType.SET_EFFECT ? true : false);
		
		// Exactly one page is active after this block, since the enum value matches exactly one
		// comparison.
		applyPage.SetActive(selectType == HelpType.APPLY ? true : false);
		zodiacPage.SetActive(selectType == HelpType.ZODIAC ? true : false);
		runePage.SetActive(selectType == HelpType.RUNE ? true : false);
		levelupPage.SetActive(selectType == HelpType.LEVELUP ? true : false);
		upgradePage.SetActive(selectType == HelpType.UPGRADE ? true : false);
		tradePage.SetActive(selectType == HelpType.TRADE ? true : false);
		setEffectPage.SetActive(selectType == HelpType.SET_EFFECT ? true : false);
	}
	
	#region input events
	/// <summary>
	/// Every handler follows one pattern: set the topic, then redraw everything through setContent.
	/// </summary>
	[SkipRename]
	private void applyClicked() {
		selectType = HelpType.APPLY;
		setContent();
	}
	
	[SkipRename]
	private void zodiacClicked() {
		selectType = HelpType.ZODIAC;
		setContent();
	}
	
	[SkipRename]
	private void runeClicked() {
		selectType = HelpType.RUNE;
		setContent();
	}
	
	[SkipRename]
	private void levelupClicked() {
		selectType = HelpType.LEVELUP;
		setContent();
	}
	
	[SkipRename]
	private void upgradeClicked() {
		selectType = HelpType.UPGRADE;
		setContent();
	}
	
	[SkipRename]
	private void tradeClicked() {
		selectType = HelpType.TRADE;
		setContent();
	}
	
	[SkipRename]
	private void setClicked() {
		selectType = HelpType.SET_EFFECT;
		setContent();
	}
	#endregion input events

	#region public
	[SkipRename]
	public void close() {
		Destroy(gameObject);
	}
	#endregion public
}
