/*
 * Shows the zodiac entries of one unit as a grid of buttons. Awake caches the labels and the grid.
 * init then stores the manager and model, sets the type label, empties the grid and adds one
 * ZodiacListItemButton per entry of model.zodiacList. Awake must run before init, because init
 * uses these cached references.
 */
using UnityEngine;
using Beebyte.Obfuscator;
using EVNEREN;

public class ZodiacSelectManager : MonoBehaviour
{
	ZodiacManager zodiacManager;
	UnitCommonModel model;

	UILabel typeLabel;
	UILabel nameLabel;

	Transform gridPanel;
	UIGrid grid;
	GameObject gridObject;

	void Awake()
	{
		typeLabel = transform.FindChild("LabelPanel/typeLabel").GetComponent<UILabel>();
		nameLabel = transform.FindChild("LabelPanel/nameLabel").GetComponent<UILabel>();

		gridPanel = transform.FindChild("GridPanel");
		grid = gridPanel.FindChild("Grid").GetComponent<UIGrid>();
		gridObject = grid.gameObject;
	}

	public void init(ZodiacManager zodiacManager, UnitCommonModel model)
	{
        this.zodiacManager = zodiacManager;
        this.model = model;

		typeLabel.text = ServerData.getUnitTypeName(model.type);

		ServerData.deleteItem(gridObject);
		GameObject settingUnitButtonInstance = ResourceFactory.Load("prefabs/ZodiacDialog/zodiacListItemButton") as GameObject;
		for(int i = 0, count = model.zodiacList.Count;i<count;i++)
		{
			Newtonsoft.Json.Linq.JToken data = model.zodiacList[i];
			NGUITools.AddChild(gridObject, settingUnitButtonInstance).GetComponentInParent<ZodiacListItemButton>().init(zodiacManager, data, model);
		}
		// Reposition lays out the children added above; without it the new buttons keep their
		// spawn positions.
		grid.Reposition();
	}

	[SkipRename]
	void close()
	{
		Destroy(gameObject);
	}
}
