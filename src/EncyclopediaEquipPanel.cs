/*
 * Shows attack, hp and both defences from the values already calculated in common, and the drop
 * place through the language table.
 */
using UnityEngine;
using EVNEREN;

/// <summary>
/// The encyclopedia's stat page of a unit: its stats at the shown grade and where it is found.
/// </summary>
public class EncyclopediaEquipPanel : MonoBehaviour
{
	private UILabel atkLabel;
	private UILabel hpLabel;
	private UILabel pdefLabel;
	private UILabel mdefLabel;
	private UILabel dropLabel;

	void Awake()
	{
		atkLabel = transform.FindChild("AtkLabel").GetComponent<UILabel>();
		hpLabel = transform.FindChild("HpLabel").GetComponent<UILabel>();
		pdefLabel = transform.FindChild("PDefLabel").GetComponent<UILabel>();
		mdefLabel = transform.FindChild("MDefLabel").GetComponent<UILabel>();
		dropLabel = transform.FindChild("DropLabel").GetComponent<UILabel>();
	}

	public void init(UnitCommonModel common, UnitBaseStatModel stat, EncyclopediaUnitModel model)
	{
		// These are the computed values as they stand; this panel does no stat math itself.
		atkLabel.text = common.calculatedUnitAtk.ToString();
		hpLabel.text = common.calculatedUnitMaxHp.ToString();
		pdefLabel.text = common.calculatedUnitPDef.ToString();
		mdefLabel.text = common.calculatedUnitMDef.ToString();
		// If there is no model or no dropInfo key, the drop label is left empty instead of looking
		// up a null key.
		dropLabel.text = model != null && model.dropInfo != null ? Lang.getString(model.dropInfo, false) : string.Empty;
	}
}
