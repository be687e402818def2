using UnityEngine;

/// <summary>
/// The hero picker of the equipment detail screen: one card (EquipUnitItemButton) per hero of the
/// equipment bag's list; a tap comes back as setHeroPanel.
/// </summary>
public partial class equipItemBaseDialog
{
	void setUnitPanel()
	{
		EVNEREN.ServerData.deleteItem(unitGridObj);
		GameObject prefab = ResourceFactory.Load("prefabs/InvenItem/EquipUnitItemButton") as GameObject;
		for(int i = 0; i < unitList.Count; i++)
		{
			GameObject button = NGUITools.AddChild(unitGridObj, prefab);
			button.name = i.ToString("000") + "EquipUnitItemButton";
			button.GetComponent<EquipUnitItemButton>().init_base(unitList[i], this);
		}
		unitGrid.Reposition();
	}
}
