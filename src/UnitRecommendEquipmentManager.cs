/*
 * Builds the list of recommended accessories from a JSON array and manages the detail dialog
 * beside it. init rebuilds the grid with one UnitRecommendEquipItem per entry. A row click calls
 * setInfoDialog, which creates the detail dialog once, refills it and slides the list aside. close
 * destroys both objects.
 */
using UnityEngine;
using EVNEREN;
using SimpleJSON;
using Newtonsoft.Json.Linq;

[Beebyte.Obfuscator.Skip]
public class UnitRecommendEquipmentManager : MonoBehaviour
{
	private UnitCommonModel common;

	private GameObject addPanel;
	private Transform dragPanel;
	private UIGrid grid;
	private GameObject gridObject;

	private GameObject infoDialog;

	public void init(JArray result, UnitCommonModel common)
	{
		this.common = common;
		GameObject itemObj = ResourceFactory.Load("prefabs/UnitDialog/unitRecommendEquipItem") as GameObject;
		// The grid object goes to ServerData.deleteItem before new rows are added, and Reposition
		// lays out the new children after the loop.
		ServerData.deleteItem(gridObject);

		for(int i=0; i<result.Count; ++i)
		{
			InvenAccessoryModel model = new InvenAccessoryModel(result[i]);

			if(model != null)
			{
				NGUITools.AddChild(gridObject, itemObj).GetComponent<UnitRecommendEquipItem>().init(model, this);
			}
		}

		grid.Reposition();
	}

	public void setInfoDialog(InvenAccessoryModel model)
	{
		// The dialog is created on the first click and reused afterwards, so later clicks only
		// re-init the same dialog.
		if(infoDialog == null)
		{
			infoDialog = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/UnitDialog/unitRecommendEquipInfoDialog") as GameObject);
		}

		infoDialog.GetComponent<UnitRecommendEquipInfoManager>().init(model, this, common);

		// The dialog sits at x -270 while the list slides to x 270 over 0.3 seconds, which places
		// them side by side.
		infoDialog.transform.localPosition = new Vector3(-270f, 0f, 0f);
		
		iTween.MoveTo(gameObject, iTween.Hash("x", 270f, "y", 1f, "islocal", true, "time", 0.3f));
	}

	void close()
	{
		if(infoDialog != null)
		{
			Destroy(infoDialog);
		}

		Destroy(gameObject);
	}

	private void Awake() 
	{
		addPanel = transform.FindChild("addPanel").gameObject;
		dragPanel = transform.FindChild("container").FindChild("dragPanel");
		grid = dragPanel.FindChild("grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
	}
}
