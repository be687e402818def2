/*
 * Runs a three-tab help popup for the special summon screen: each tab button sets the current tab,
 * then setcontent shows only that tab's marker and page and highlights its label. It starts on the
 * hero select tab, the enum's zero value. The reset page text takes its cost from ServerData,
 * which the summon dialog fills on load, and is written one frame later by a coroutine.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;

public class SpecialSummonHelpDialogManager : MonoBehaviour {

	private enum HelpType
	{
		HEROSELECT = 0,					//공략캐릭터 선택
		HEROSUMMON = 1,					//공략 캐릭터 소환
		RESET = 2,						//리셋
	}

	private GameObject heroSelectObj;
	private GameObject heroSummonObj;
	private GameObject resetObj;

	private UILabel heroSelectLabel;
	private UILabel heroSummonLabel;
	private UILabel resetLabel;
	private UILabel resetContentLabel;

	private GameObject heroSelectDescObj;
	private GameObject heroSummonDescObj;
	private GameObject resetDescObj;



	
	
	private HelpType type;
	

	
	void Awake () {
		heroSelectObj	= transform.FindChild("buttonPanel/HeroSelectButton/select").gameObject;
		heroSummonObj	= transform.FindChild("buttonPanel/HeroSummonButton/select").gameObject;
		resetObj	= transform.FindChild("buttonPanel/ResetButton/select").gameObject;
		
		heroSelectLabel	= transform.FindChild("buttonPanel/HeroSelectButton/Label").GetComponent<UILabel>();
		heroSummonLabel	= transform.FindChild("buttonPanel/HeroSummonButton/Label").GetComponent<UILabel>();
		resetLabel	= transform.FindChild("buttonPanel/ResetButton/Label").GetComponent<UILabel>();
		resetContentLabel	= transform.FindChild("helpPanel/ResetPage/Label/TextLabel").GetComponent<UILabel>();
		
		heroSelectDescObj	= transform.FindChild("helpPanel/HeroSelectPage").gameObject;
		heroSummonDescObj	= transform.FindChild("helpPanel/HeroSummonPage").gameObject;
		resetDescObj	= transform.FindChild("helpPanel/ResetPage").gameObject;
		
		
		setcontent();

		CCLog.Log("Iam calling");
		
	}

	


	
	[Beebyte.Obfuscator.SkipRename]
	void close() {

		Destroy(gameObject);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void heroselect() {
		
		
		type = HelpType.HEROSELECT;

		setcontent();
	}
	[Beebyte.Obfuscator.SkipRename]
	void herosummon() {

		
		
		type = HelpType.HEROSUMMON;
		
		setcontent();
	}


	[Beebyte.Obfuscator.SkipRename]
	void reset() {
		
		
		
		type = HelpType.RESET;
		
		setcontent();
	}

	/// <summary>
	/// Waits one frame, then fills the reset page text with the force reset cost from ServerData.
	/// </summary>
	private IEnumerator setlang() {

		yield return null;

		resetContentLabel.text = LangFormatString.formatString(Lang.getString("SC00040", false), new string[] {EVNEREN.ServerData.forceresetellancost.ToString()});


	}
	


	/// <summary>
	/// Shows the marker and page for the current tab only, and colours its label orange while the
	/// other labels stay white. Each call starts a new text-setting coroutine.
	/// </summary>
	private void setcontent() {
		
		heroSelectObj.SetActive((type == HelpType.HEROSELECT));
		heroSummonObj.SetActive((type == HelpType.HEROSUMMON));
		resetObj.SetActive((type == HelpType.RESET));
		
		
		
		heroSelectLabel.color  = (type == HelpType.HEROSELECT ? new Color(1f, 0.69f, 0f) : Color.white);
		heroSummonLabel.color = (type == HelpType.HEROSUMMON ? new Color(1f, 0.69f, 0f) : Color.white);
		resetLabel.color  = (type == HelpType.RESET ? new Color(1f, 0.69f, 0f) : Color.white);
		
		
		heroSelectDescObj.SetActive((type == HelpType.HEROSELECT));
		heroSummonDescObj.SetActive((type == HelpType.HEROSUMMON));
		resetDescObj.SetActive((type == HelpType.RESET));

		CCLog.Log("serverda for ellan" + ServerData.forceresetellancost);

		StartCoroutine(setlang());



		
	}
	
	
	
	
	
	
}
