/*
 * Confirmation popup for special summons with three modes, each chosen by which init method is
 * called. init_reset sets isDialog and confirms a forced reset. init_open sets isOpen and words
 * the prompt by an open count. init confirms a hero selection. ok sends the confirmation to
 * whichever parent the mode stored, then destroys the popup; close destroys it without confirming.
 */
using UnityEngine;
using EVNEREN;

public class specialSummonPopupManager : MonoBehaviour {

	private UILabel herotextLabel;
	private SpecialSummonSelectDialog spParent;
	private UILabel titleLabel;
	private UILabel cautionLabel;
	/// <summary>
	/// Set only by init_open. ok checks it first, so it wins over isDialog.
	/// </summary>
	private bool isOpen=false;
	private SpecialSummonItemButton buParent;
	private UnitBaseStatModel nowStat;
	private bool isDialog=false;
	/// <summary>
	/// Set only by init_reset. ok uses it when isOpen is false.
	/// </summary>
	private SpecialSummonDialog dlgParent;

	void Awake()
	{
		herotextLabel = transform.FindChild("TextLabel").GetComponent<UILabel>();
		titleLabel = transform.FindChild("TitleLabel").GetComponent<UILabel>();
		cautionLabel = transform.FindChild("CautionLabel").GetComponent<UILabel>();
	}

	[Beebyte.Obfuscator.SkipRename]
	void ok()
	{
		// The order is isOpen, then isDialog, then the hero-selection parent as the fallback, so a
		// popup set up with plain init goes to spParent.
		if(isOpen){
			// This path always passes 0 to OpenStart.
			buParent.OpenStart(0);
			close();
		}else if (isDialog) {
			// A reset confirmation always requests the reset with argument 1.
			dlgParent.requestResetSummon(1);
			close ();
		}else
		{
			spParent.requestSelectHero();
			close();
		}
		
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void close()
	{
		Destroy(gameObject);
	}

	public void init_reset(SpecialSummonDialog dialog)
	{
		isDialog = true;
		dlgParent = dialog;
		titleLabel.text = Lang.getString("CL03141");
		cautionLabel.text = Lang.getString("CL03143");
		// The forced-reset cost comes from the dialog and is inserted into the formatted text.
		herotextLabel.text = LangFormatString.formatString (Lang.getString("CL03142"), new string[] {dlgParent.forceresetellancost.ToString()});
	}


	/// <summary>
	/// Counts 0, 1, 2, 4 and 5 each have their own texts, and counts above 5 repeat in a cycle of
	/// six. A count of 3 or below 0 changes no label, so the prefab's texts stay.
	/// </summary>
	public void init_open(SpecialSummonItemButton buttonParent, int count){
		isOpen=true;
		buParent=buttonParent;
		if (count == 0)
		{
			titleLabel.text = Lang.getString("CL03144");
			cautionLabel.text = Lang.getString("CL03145");
			herotextLabel.text = Lang.getString("CL03158");

		}
		else if(count == 1)
		{
			titleLabel.text = Lang.getString("CL03001");
			// Counts 1, 2 and 4 insert the gold, ruby and ellan costs from the button's parent.
			cautionLabel.text = LangFormatString.formatString( Lang.getString("CL03007"), new string[]{buParent.parent.goldcost.ToString()});
			herotextLabel.text = Lang.getString("CL03006");
		}
		else if(count == 2)
		{
			titleLabel.text = Lang.getString("CL03002");
			cautionLabel.text = LangFormatString.formatString( Lang.getString("CL03008"), new string[]{buParent.parent.rubycost.ToString()});
			herotextLabel.text =Lang.getString("CL03009");
		}
		else if(count==4)
		{
			titleLabel.text=Lang.getString("CL03151");
			cautionLabel.text=LangFormatString.formatString(Lang.getString("CL03153"),new string[]{buParent.parent.ellancost.ToString()});
			herotextLabel.text=Lang.getString("CL03152");
		}
		else if (count == 5)
		{
			titleLabel.text = Lang.getString("CL03155");
			cautionLabel.text = Lang.getString("CL03157");
			herotextLabel.text = Lang.getString("CL03156");
		}
		else if (count > 5)
		{
			// The cycle starts at 6. Count 11 gives (11 − 6) % 6 = 5 and reuses the count-5 texts,
			// as do 17, 23 and so on. Count 12 gives 0 and shows the repeat ellan cost.
			int temp = (count - 6) % 6;
			if (temp == 5)
			{
				titleLabel.text = Lang.getString("CL03155");
				cautionLabel.text = Lang.getString("CL03157");
				herotextLabel.text = Lang.getString("CL03156");
			}
			else
			{
				titleLabel.text = Lang.getString("CL02454");
				cautionLabel.text = LangFormatString.formatString(Lang.getString("CL03154"),new string[]{buParent.parent.repeatellancost.ToString()});
				herotextLabel.text = Lang.getString("CL03075");
			}
		}
	}

	/// <summary>
	/// The selected unit's name is inserted into the confirmation text.
	/// </summary>
	public void init(SpecialSummonSelectDialog parent, UnitBaseStatModel stat){
		spParent = parent;
		nowStat = stat;
		titleLabel.text = Lang.getString("CL02998");
		cautionLabel.text = Lang.getString("CL03162");
		herotextLabel.text = LangFormatString.formatString(Lang.getString("CL02999"),new string[] {nowStat.unitName});
	}
}
