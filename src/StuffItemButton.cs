/*
 * Shows one inventory material entry (icon, name, grade name, count and a new-item mark) from a
 * JSON token, and opens a detail dialog when clicked. init looks the item up in the global item
 * table. decreaseItemCount lowers the shown count by one; once the last item is used, it destroys
 * the button and asks the owning InvenItemDialog to lay out its grid again.
 */
using UnityEngine;
using Spine;
using EVNEREN;
using Newtonsoft.Json;
using JsonFx.Json;
using Newtonsoft.Json.Linq;

public class StuffItemButton : MonoBehaviour
{
	private UILabel gradeLabel;
	private UILabel nameLabel;
	private UILabel countLabel;
	private GameObject newMark;
	
	private UISprite itemSprite;
	
	private int count;
	private int newCheck;
	
	private string itemid;
	
	private InvenItemDialog parent;
	private BaseItemModel model;
	private InvenAccessoryModel acce;
	
	void Awake()
	{
		gradeLabel = transform.FindChild("Grade").GetComponent<UILabel>();
		nameLabel = transform.FindChild("Name").GetComponent<UILabel>();
		countLabel = transform.FindChild("Count").GetComponent<UILabel>();
		newMark = transform.FindChild("newMark").gameObject;
		itemSprite = transform.FindChild("Sprite").GetComponent<UISprite>();
	}
	
	public void init(InvenItemDialog itemParent, JToken token)
	{
		parent = itemParent;
		itemid = token.Value<string>("itemid");
		count = token.Value<int>("count");
		newCheck = token.Value<int>("newcheck");
		
		// A newcheck of 0 shows the new mark; any other value hides it.
		if(newCheck == 0)
		{
			newMark.SetActive(true);
		}
		else
		{
			newMark.SetActive(false);
		}
		
		int grade = 0;
		model = (BaseItemModel)ServerData.itemId2BaseItemModelHash[itemid];
		// An unknown id shows a toast and leaves the icon, name and grade unset; model stays null,
		// so the first decreaseItemCount call removes the button.
		if(model == null)
		{
			ServerData.showToast("item not found : " + itemid, false);
			return;
		}
	
		itemSprite.atlas = ServerData.changeStringToAtlas(model.itemId);
		itemSprite.spriteName = itemid;
		
		nameLabel.text = model.itemName;
		
		grade = model.grade;
	
		gradeLabel.text = ServerData.getItemGradeName(grade);

			
		countLabel.text = "x" + count;
	}
	
	public void decreaseItemCount()
	{
		// At a count of 1 or less, or with no model, the button is removed instead of showing x0.
		if(model != null && count > 1)
		{
			count -= 1;
			countLabel.text = "x" + count;
		}
		else
		{
			destroyAndGridReposition();
		}
	}
	
	void destroyAndGridReposition()
	{
		Destroy(gameObject);
		// The parent re-lays its grid so the remaining entries close the gap.
		parent.repositionGrid();
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void clicked()
	{
		GameObject obj = NGUITools.AddChild(ServerData.dialogPanel, 
			ResourceFactory.Load("prefabs/InvenItem/stuffItemInfoDialog") as GameObject);
		// The detail dialog gets the model, the current count and the same InvenItemDialog, so its
		// sell request goes back through that parent.
		obj.GetComponent<StuffItemInfoDialog>().init(model, count, parent);
	}
}
