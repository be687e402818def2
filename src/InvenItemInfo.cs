using UnityEngine;
using EVNEREN;

/// <summary>
/// Detail dialog of a bag item (InvenItemInfoDialog), opened by InvenItemButton: the material's
/// picture, grade, text and sell panel of StuffItemInfoDialog, kept for the bag that opened it. The
/// upgrade-stone material (E3000) also opens the stone workshop.
/// </summary>
public class InvenItemInfo : StuffItemInfoDialog
{
	private const string STONE_MATERIAL_ID = "E3000";

	private BaseItemModel itemModel;

	public InvenItemDialog itemParent
	{
		get { return parent; }
	}

	public new void init(BaseItemModel item, int count, InvenItemDialog itemParent)
	{
		itemModel = item;
		base.init(item, count, itemParent);
	}

	[Beebyte.Obfuscator.SkipRename]
	void combinationClicked()
	{
		if(itemModel == null || itemModel.itemId != STONE_MATERIAL_ID) {
			return;
		}
		GameObject obj = ServerData.add_NewDialog(ServerData.dialogPanel,
			ResourceFactory.Load("prefabs/InvenItem/evolveStoneCombinationDialog") as GameObject, 50f, Vector3.zero);
		obj.GetComponent<EvolveStoneCombinationManager>().init(this);
	}
}
