using UnityEngine;
using EVNEREN;

/// <summary>
/// Info popup of an evolve stone the hero's evolve page needs: picture, name, grade and how many the
/// bag holds, with a button that opens the stone workshop (StoneCombinationDialog). The workshop
/// calls back refreshMaterialItem after a combination and reloads the hero of the evolve page.
/// </summary>
public class ItemCreateInfoDialog : MonoBehaviour
{
	private UISprite itemSprite;
	private UILabel nameLabel;
	private UILabel gradeLabel;
	private UILabel countLabel;

	private string itemId;
	private UnitEvolveDialog itemInfoDialog;

	void Awake()
	{
		Transform panel = transform.FindChild("PanelButton");
		itemSprite = panel.FindChild("SpritePanel/Sprite").GetComponent<UISprite>();
		nameLabel = panel.FindChild("LabelPanel/NameLabel").GetComponent<UILabel>();
		gradeLabel = panel.FindChild("LabelPanel/GradeLabel").GetComponent<UILabel>();
		countLabel = panel.FindChild("LabelPanel/CountLabel").GetComponent<UILabel>();
	}

	public void init(string itemId, UnitEvolveDialog itemInfoDialog)
	{
		this.itemId = itemId;
		this.itemInfoDialog = itemInfoDialog;

		BaseItemModel model = ServerData.itemId2BaseItemModelHash[itemId] as BaseItemModel;
		itemSprite.atlas = ServerData.changeStringToAtlas(itemId);
		itemSprite.spriteName = itemId;
		if(model != null) {
			nameLabel.text = model.itemName;
			gradeLabel.text = ServerData.getItemGradeName(model.grade);
		}
		refreshMaterialItem();
	}

	public UnitEvolveDialog getItemInfoDialog()
	{
		return itemInfoDialog;
	}

	/// <summary>
	/// Shows the count the bag holds now; an item never owned counts 0.
	/// </summary>
	public void refreshMaterialItem()
	{
		InvenItemModel invenModel = ServerData.myInvenHash[itemId] as InvenItemModel;
		countLabel.text = "x" + (invenModel != null ? invenModel.count : 0);
	}

	[Beebyte.Obfuscator.SkipRename]
	void createClicked()
	{
		GameObject obj = ServerData.add_NewDialog(ServerData.dialogPanel,
			ResourceFactory.Load("prefabs/InvenItem/stoneCombinationDialog") as GameObject, 50f, Vector3.zero);
		obj.GetComponent<StoneCombinationDialog>().init(itemId, this);
	}

	[Beebyte.Obfuscator.SkipRename]
	void close()
	{
		Destroy(gameObject);
	}
}
