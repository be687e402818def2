/*
 * One row of the option list. init stores the option id and its min and max scaled by
 * guardian_factor, and shows the name with the converted range. A click flips the row's highlight
 * and passes the option to the dialog's setSelectOption, which keeps the real selection.
 */
using UnityEngine;

public class ProductionOptionListButton : MonoBehaviour
{
	private UILabel label;
	private GameObject selectObj;

	private string myoptionname;
	private float maxValue;
	private float minValue;
	private float guardian_factor;

	private ProductionOptionDialog parent;

	private void Awake()
	{
		label = transform.FindChild("Label").GetComponent<UILabel>();
		selectObj = transform.FindChild("selectSprite").gameObject;
	}

	public void init(ProductionOptionDialog opParent, Newtonsoft.Json.Linq.JToken token)
	{
		myoptionname = token.Value<string>("option_id");
		guardian_factor = token.Value<float>("guardian_factor");
		// Both bounds are multiplied by guardian_factor: min 10 with factor 1.5 is stored as 15.
		// These scaled bounds are what the dialog and its parent receive.
		minValue = float.Parse((token.Value<float>("min") * guardian_factor).ToString());
		maxValue = float.Parse((token.Value<float>("max") * guardian_factor).ToString());
		parent = opParent;

		label.text = EVNEREN.ServerData.changeStateName(myoptionname) + " " + EVNEREN.ServerData.changeStateValue(myoptionname, minValue) + " ~ " +
			EVNEREN.ServerData.changeStateValue(myoptionname, maxValue);
	}

	[Beebyte.Obfuscator.SkipRenameAttribute]
	private void clicked()
	{
		// The highlight can flip only while slots remain. With none left it is forced off, which
		// is the right look for a deselect but also for a rejected pick.
		if (parent.selectLimit > 0)
		{
			selectObj.SetActive(!selectObj.activeSelf);
		}
		else
		{
			selectObj.SetActive(false);
		}

		// The dialog never updates this row's highlight, so the highlight tracks only this row's
		// own clicks.
		parent.setSelectOption(myoptionname, minValue, maxValue);
	}
}
