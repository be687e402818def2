/*
 * Popup where the player picks ruby or ellan as payment before opening a special summon. init
 * fills both cost labels, hides both selection marks and stores the button to report to. The two
 * click handlers set the choice and show only the matching mark. ok refuses with a toast until a
 * choice is made, then passes the choice to OpenStart and destroys the popup.
 */
using UnityEngine;
using EVNEREN;

public class specialSummonSelectPopupManager : MonoBehaviour {

	private GameObject rubySelObj;
	private GameObject ellanSelObj;
	private SpecialSummonItemButton buParent;
	private UILabel selectrubycost;
	private UILabel selectellancost;
	/// <summary>
	/// 0 means ruby and 1 means ellan. The value is passed straight to OpenStart.
	/// </summary>
	private int isEllanCheck=0;
	/// <summary>
	/// Stays false until either option is clicked, and ok uses it to block an empty choice.
	/// </summary>
	private bool isFirstCheck=false;
	void Awake()
	{
		rubySelObj=transform.FindChild("SelectPanel/Ruby/SelectSprite").gameObject;
		ellanSelObj=transform.FindChild("SelectPanel/Ellan/SelectSprite").gameObject;
		selectrubycost=transform.FindChild("SelectPanel/Ruby/rubyLabel").GetComponent<UILabel>();
		selectellancost=transform.FindChild("SelectPanel/Ellan/ellanLabel").GetComponent<UILabel>();
	}

	[Beebyte.Obfuscator.SkipRename]
	void rubyclick()
	{
		isEllanCheck=0;
		isFirstCheck=true;
		rubySelObj.SetActive(true);
		ellanSelObj.SetActive(false);
	}

	[Beebyte.Obfuscator.SkipRename]
	void ellanclick()
	{
		isEllanCheck=1;
		isFirstCheck=true;
		rubySelObj.SetActive(false);
		ellanSelObj.SetActive(true);
	}

	[Beebyte.Obfuscator.SkipRename]
	void ok()
	{
		// The ruby default in isEllanCheck is never sent unless the player actually clicked an
		// option.
		if(isFirstCheck==false)
		{
			ServerData.showToast(Lang.getString("CL03159"));
			return;
		}
		buParent.OpenStart(isEllanCheck);
		close();
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void close()
	{
		Destroy(gameObject);
	}
	
	public void init(SpecialSummonItemButton buttonParent)
	{
		selectrubycost.text=LangFormatString.formatString(Lang.getString("CL01048"),new string[]{buttonParent.parent.selectrubycost.ToString()});
		selectellancost.text=LangFormatString.formatString(Lang.getString("CL03140"),new string[]{buttonParent.parent.selectellancost.ToString()});
		// Both marks start hidden, so nothing looks selected before the first click.
		rubySelObj.SetActive(false);
		ellanSelObj.SetActive(false);
		buParent=buttonParent;
	}
}
