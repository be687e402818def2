/*
 * Shows one material that a production recipe needs, as owned/required with a shortfall in red,
 * and opens the item info dialog when clicked. init reads the owned count from the parent's
 * inventory hash. setcountLabel multiplies the per-unit requirement by the number of units being
 * produced.
 */
using UnityEngine;
using Spine;
using Newtonsoft.Json;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class StuffListItemButton : MonoBehaviour 
{
	private UISprite itemSprite;
	private UILabel countLabel;
	
	private string itemid;
	
	private ProductionItemDialog parent;
	
	private int count;
	private int haveStuffCount;
	public int productCount = 1;
	
	private BaseItemModel model;
	
	void Awake()
	{
		itemSprite = transform.FindChild("itemSprite").GetComponent<UISprite>();
		countLabel = transform.FindChild("countLabel").GetComponent<UILabel>();
	}

	public void init(ProductionItemDialog prParent, string prItemid, int prCount)
	{
		itemid = prItemid;
		parent = prParent;
		count = prCount;
		
		// An item missing from the inventory hash counts as 0 owned.
		if(parent.invenHash[itemid] != null)
		{
			haveStuffCount = (int)parent.invenHash[itemid];
		}
		else
		{
			haveStuffCount = 0;
		}
		
		itemSprite.spriteName = itemid;
		setcountLabel (1);
		
		model = (BaseItemModel)ServerData.itemId2BaseItemModelHash[itemid];
		if(model == null)
		{
			ServerData.showToast("item not found : " + itemid, false);
			return;
		}
	}
	
	public void setcountLabel(int pCount)
	{
		// Required equals the produce count times the per-unit count; for example 3 × 4 = 12, and
		// owning 10 shows [ff0000]10[-]/12, where the NGUI colour tag turns the owned part red.
		int aCount = pCount * count;

		if(haveStuffCount >= aCount)
		{
			countLabel.text = haveStuffCount.ToString() + "/" + aCount;
		}
		else
		{
			countLabel.text = "[ff0000]" + haveStuffCount.ToString() + "[-]/" + aCount;
		}
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void clicked()
	{
		// Ignored while a StuffItemInfoDialog opened from production is still up.
		if(parent.buttonFlag) return;
		
		GameObject obj = NGUITools.AddChild(ServerData.dialogPanel, 
			ResourceFactory.Load("prefabs/InvenItem/stuffItemInfoDialog") as GameObject);
		// The owned count becomes the dialog's maximum, so the player can sell at most what they
		// hold.
		obj.GetComponent<StuffItemInfoDialog>().init_pro(model, haveStuffCount, parent);
	}
}
