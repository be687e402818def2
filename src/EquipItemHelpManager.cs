/*
 * Drives a help window with five topic tabs. Awake finds each topic's button highlight, button
 * label and help page under the ButtonPanel and HelpPanel children. Each topic handler stores the
 * chosen topic in type and calls setcontent, which shows only that topic's highlight and page and
 * colors its label. The shared type field holds the selection, so a handler must set it before the
 * refresh runs, and close removes the whole window object.
 */
using UnityEngine;

public class EquipItemHelpManager : MonoBehaviour {
	private enum HelpType {
		ACCLEVELUP,
		ACCEVOLVE,
		ACCTRADE,
		ACCRELEASE,
		ACCGRINDING
	};
	
	private Transform buttonPanel;
	private Transform helpPanel;
	
	private GameObject acclevelupObj;
	private GameObject accevolveObj;
	private GameObject acctradeObj;
	private GameObject accreleaseObj;
	private GameObject accgrindingObj;
	
	private GameObject accgradeObj;
	
	private UILabel acclevelupLabel;
	private UILabel accevolveLabel;
	private UILabel acctradeLabel;
	private UILabel accreleaseLabel;
	private UILabel accgrindingLabel;
	
	private GameObject acclevelupDescObj;
	private GameObject accevolveDescObj;
	private GameObject acctradeDescObj;
	private GameObject accreleaseDescObj;
	private GameObject accgrindingDescObj;
	
	/// <summary>
	/// This starts as ACCLEVELUP, the enum's zero value, so the first refresh in Awake opens the
	/// level-up topic before any handler has run.
	/// </summary>
	private HelpType type;
	
	/// <summary>
	/// The five topic handlers differ only in the value they store before the shared refresh.
	/// Adding a topic needs a new enum value, new fields, new lookups in Awake and new lines in
	/// setcontent.
	/// </summary>
	[Beebyte.Obfuscator.SkipRename]
	private void acclevelup () {
		type = HelpType.ACCLEVELUP;
		setcontent();
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void accevolve () {
		type = HelpType.ACCEVOLVE;
		setcontent();
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void acctrade () {
		type = HelpType.ACCTRADE;
		setcontent();
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void accrelease () {
		type = HelpType.ACCRELEASE;
		setcontent();
	}
	
	[Beebyte.Obfuscator.SkipRename]
	private void accgrinding () {
		type = HelpType.ACCGRINDING;
		setcontent();
	}
		
	[Beebyte.Obfuscator.SkipRename]
	private void close () {
		// Destroys the object this component sits on, which also removes the button and help
		// panels beneath it.
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Every indicator is recomputed from type on each call instead of switching only the previous
	/// one off, so the result depends only on the current selection. For example, with ACCTRADE
	/// only the trade select and trade page stay active and only the trade label gets the highlight
	/// color, while the other four turn white.
	/// </summary>
	private void setcontent () {
		acclevelupObj.SetActive(type == HelpType.ACCLEVELUP);
		accevolveObj.SetActive(type == HelpType.ACCEVOLVE);
		acctradeObj.SetActive(type == HelpType.ACCTRADE);
		accreleaseObj.SetActive(type == HelpType.ACCRELEASE);
		accgrindingObj.SetActive(type == HelpType.ACCGRINDING);
		
		acclevelupDescObj.SetActive(type == HelpType.ACCLEVELUP);
		accevolveDescObj.SetActive(type == HelpType.ACCEVOLVE);
		acctradeDescObj.SetActive(type == HelpType.ACCTRADE);
		accreleaseDescObj.SetActive(type == HelpType.ACCRELEASE);
		accgrindingDescObj.SetActive(type == HelpType.ACCGRINDING);
		
		acclevelupLabel.color = type == HelpType.ACCLEVELUP ? new Color(1.000f, 0.690f, 0.000f, 1.000f) : Color.white;
		accevolveLabel.color = type == HelpType.ACCEVOLVE ? new Color(1.000f, 0.690f, 0.000f, 1.000f) : Color.white;
		acctradeLabel.color = type == HelpType.ACCTRADE ? new Color(1.000f, 0.690f, 0.000f, 1.000f) : Color.white;
		accreleaseLabel.color = type == HelpType.ACCRELEASE ? new Color(1.000f, 0.690f, 0.000f, 1.000f) : Color.white;
		accgrindingLabel.color = type == HelpType.ACCGRINDING ? new Color(1.000f, 0.690f, 0.000f, 1.000f) : Color.white;
	}
	
	void Awake () {
		// Lookups match exact child names. If a name is missing, FindChild returns null and the
		// next dereference throws, which stops Awake before setcontent runs.
		buttonPanel = transform.FindChild("ButtonPanel");
		helpPanel = transform.FindChild("HelpPanel");
		
		acclevelupObj = buttonPanel.FindChild("AccessoryUpgradeButton").FindChild("select").gameObject;
		accevolveObj = buttonPanel.FindChild("AccessoryEvolveButton").FindChild("select").gameObject;
		acctradeObj = buttonPanel.FindChild("AccessoryTradeButton").FindChild("select").gameObject;
		accreleaseObj = buttonPanel.FindChild("AccessoryReleaseButton").FindChild("select").gameObject;
		accgrindingObj = buttonPanel.FindChild("AccessoryGrindingButton").FindChild("select").gameObject;
		
		// Unlike the five topic buttons, the grade button is kept as a whole object and is hidden
		// below, so it has no page, label or handler here.
		accgradeObj = buttonPanel.FindChild("AccessoryGradeButton").gameObject;
		
		acclevelupLabel = buttonPanel.FindChild("AccessoryUpgradeButton").FindChild("Label").GetComponent<UILabel>();
		accevolveLabel = buttonPanel.FindChild("AccessoryEvolveButton").FindChild("Label").GetComponent<UILabel>();
		acctradeLabel = buttonPanel.FindChild("AccessoryTradeButton").FindChild("Label").GetComponent<UILabel>();
		accreleaseLabel = buttonPanel.FindChild("AccessoryReleaseButton").FindChild("Label").GetComponent<UILabel>();
		accgrindingLabel = buttonPanel.FindChild("AccessoryGrindingButton").FindChild("Label").GetComponent<UILabel>();
		
		acclevelupDescObj = helpPanel.FindChild("AccessoryUpgradePage").gameObject;
		accevolveDescObj = helpPanel.FindChild("AccessoryEvolvePage").gameObject;
		acctradeDescObj = helpPanel.FindChild("AccessoryTradePage").gameObject;
		accreleaseDescObj = helpPanel.FindChild("AccessoryReleasePage").gameObject;
		accgrindingDescObj = helpPanel.FindChild("AccessoryGrindingPage").gameObject;
		
		accgradeObj.SetActive(false);
		
		// This must run after every field is assigned, because setcontent dereferences all fifteen
		// references.
		setcontent();
	}
}
