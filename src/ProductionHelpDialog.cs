/*
 * Runs a three-tab help dialog. Awake caches each tab's selection marker, label and help page,
 * then calls setContet to draw the current tab. Because type starts at its default PRODUCTION, the
 * production page is shown first. Each tab click handler only changes type and redraws, and close
 * destroys the dialog.
 */
using UnityEngine;

public class ProductionHelpDialog : MonoBehaviour {
	
	GameObject productionSelectObj;
	GameObject randomSelectObj;
	GameObject heroequipSelectObj;
	
	UILabel productionSelectLabel;
	UILabel randomSelectLabel;
	UILabel heroequipSelectLabel;
	
	GameObject productionSelectDescObj;
	GameObject randomSelectDescObj;
	GameObject heroequipSelectDescObj;
	
	enum HelpType
	{
		PRODUCTION,
		RANDOM,
		HEROEQUIP,
	}
	HelpType type;
	
	void Awake () {
		productionSelectObj = transform.FindChild("buttonPanel/ProductionButton/select").gameObject;
		randomSelectObj = transform.FindChild("buttonPanel/RandomButton/select").gameObject;
		heroequipSelectObj = transform.FindChild("buttonPanel/HeroequipButton/select").gameObject;
		
		productionSelectLabel = transform.FindChild("buttonPanel/ProductionButton/Label").GetComponent<UILabel>();
		randomSelectLabel = transform.FindChild("buttonPanel/RandomButton/Label").GetComponent<UILabel>();
		heroequipSelectLabel = transform.FindChild("buttonPanel/HeroequipButton/Label").GetComponent<UILabel>();
		
		productionSelectDescObj = transform.FindChild("helpPanel/ProductionPage").gameObject;
		randomSelectDescObj = transform.FindChild("helpPanel/RandomPage").gameObject;
		heroequipSelectDescObj = transform.FindChild("helpPanel/HeroequipPage").gameObject;
		
		setContet();
	}
	
	/// <summary>
	/// Redraws all three tabs from type alone, so one marker and one page are active and one label
	/// is highlighted, whatever was shown before.
	/// </summary>
	void setContet()
	{
		productionSelectObj.SetActive(type==HelpType.PRODUCTION);
		randomSelectObj.SetActive(type==HelpType.RANDOM);
		heroequipSelectObj.SetActive(type==HelpType.HEROEQUIP);
		
		// The selected tab's label is tinted orange (1, 0.69, 0), and the other two go back to
		// white.
		productionSelectLabel.color = type==HelpType.PRODUCTION?new Color(1.0f,0.69f,0f):Color.white;
		randomSelectLabel.color = type==HelpType.RANDOM?new Color(1.0f,0.69f,0f):Color.white;
		heroequipSelectLabel.color = type==HelpType.HEROEQUIP?new Color(1.0f,0.69f,0f):Color.white;

		productionSelectDescObj.SetActive(type==HelpType.PRODUCTION);
		randomSelectDescObj.SetActive(type==HelpType.RANDOM);
		heroequipSelectDescObj.SetActive(type==HelpType.HEROEQUIP);
		
		
	}

	#region click event
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void close()
	{
		Destroy(gameObject);
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void productionClicked()
	{
		// type must be set before setContet runs, because the redraw reads nothing else.
		type = HelpType.PRODUCTION;
		setContet();
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void randomClicked()
	{
		type = HelpType.RANDOM;
		setContet();
	}
	
	[Beebyte.Obfuscator.SkipRenameAttribute]
	void heroequipClicked()
	{
		type = HelpType.HEROEQUIP;
		setContet();
	}
}
#endregion
