/*
 * Drives one recipe row in a crafting list. Awake caches the row's widgets, and init, called by
 * the owning ProductionItemDialog, fills the icon, name, price and option text, builds the
 * material buttons and lights the new marker when one item can already be made. Holding plus or
 * minus changes itemcount with an accelerating repeat in Update, and setStuffCount pushes each new
 * count to the material buttons, count label and total price. Every handler does nothing while the
 * parent's buttonFlag is set. Otherwise the craft handler checks resources and passes the recipe
 * and count to the parent.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;

public class ProductionItemButton : MonoBehaviour {
	
	UISprite itemSprite;
	UISprite itemOutline;
	UISprite starSprite;
	
	UISprite productionButtonSprite;
	UILabel nameLabel;
	UILabel countLabel;
	UILabel optionLabel;
	
	UISprite priceIcon;
	UILabel price;
	
	GameObject newAnim;
	
	GameObject stuffGridObj;
	UIGrid grid;
	ProductionItemDialog parent;
	
	recipeModel model;
	string optionid1;
	string optionid2;
	
	/// <summary>
	/// Number of items to craft. Update keeps it at 1 or more and stops raising it at
	/// limitMaxCount.
	/// </summary>
	int itemcount = 1;
	BetterList<StuffListItemButton> stuffList = new BetterList<StuffListItemButton>();
	int limitMaxCount;
	float upDeltaTime;
	/// <summary>
	/// The plus and minus repeats share timeDelay and upDeltaTime. While timeDelay is still exactly
	/// 1, no repeat has fired during the current press.
	/// </summary>
	float timeDelay;
	/// <summary>
	/// goPlus and goMinus are 0 when idle, 1 while the button is held, and 2 once it is released
	/// and waiting for the next Update.
	/// </summary>
	int goPlus;
	int goMinus;
	UILabel productionLabel;
	
	void Awake()
	{
		itemSprite = transform.FindChild("ItemButton/itemSprite").GetComponent<UISprite>();
		itemOutline = transform.FindChild("ItemButton/outline").GetComponent<UISprite>();
		starSprite = transform.FindChild("ItemButton/starSprite").GetComponent<UISprite>();
		productionButtonSprite = transform.FindChild("ButtonPanel/productionButton/BackButton").GetComponent<UISprite>();
		
		priceIcon = transform.FindChild("ButtonPanel/productionButton/goldIcon").GetComponent<UISprite>();
		price = transform.FindChild("ButtonPanel/productionButton/priceLabel").GetComponent<UILabel>();
		
		nameLabel = transform.FindChild("LabelPanel/nameLabel").GetComponent<UILabel>();
		countLabel = transform.FindChild("LabelPanel/countLabel").GetComponent<UILabel>();
		optionLabel = transform.FindChild("LabelPanel/optionLabel").GetComponent<UILabel>();
		
		newAnim = transform.FindChild("newAnim").gameObject;
		
		stuffGridObj = transform.FindChild("StuffItemPanel/GridPanel/Grid").gameObject;
		grid = transform.FindChild("StuffItemPanel/GridPanel/Grid").GetComponent<UIGrid>();
		
		// The first held repeat waits one full second.
		timeDelay = 1;
		upDeltaTime = timeDelay;
		
		productionLabel = transform.FindChild("ButtonPanel/productionButton/Label").GetComponent<UILabel>();
	}
	
	public void init(ProductionItemDialog prParent,recipeModel prModel)
	{
		parent = prParent;
		model = prModel;
		
		itemSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(model.productionItemId);
		itemSprite.spriteName = model.productionItemId + model.grade;
		itemOutline.spriteName = EVNEREN.ServerData.getItemGradeFrame(model.productionItemId);
		starSprite.spriteName = "Star"+model.grade;
		nameLabel.text = EVNEREN.Lang.getString(model.productName);
		countLabel.text = itemcount.ToString();
		// The upper bound on itemcount comes from the parent dialog and is read once, here.
		limitMaxCount = parent.limitProductCount;
		
		priceIcon.spriteName = model.costType;
    	price.text = model.cost.ToString();
		
    	setStuffListItem();
    	setoption();
    	
    	
    	productionLabel.text = EVNEREN.Lang.getString("CL00101");

		// Checks a quantity of one against both the materials and the currency.
		if(parent.chkMatCount(model,1)
			&& parent.chkCost(model,1))
		{
			newAnim.SetActive(true);
		}
		else
		{
			newAnim.SetActive(false);	
		}
	}
	
	/// <summary>
	/// Builds five fixed material buttons plus a sixth for the rare material of advanced recipes.
	/// Each one is kept in stuffList so that later count changes reach it.
	/// </summary>
	void setStuffListItem()
	{
		EVNEREN.ServerData.deleteItem(stuffGridObj);
		// Cleared so that setStuffCount only updates the buttons built below.
		stuffList.Clear();
		
		GameObject stuffItem = ResourceFactory.Load("prefabs/InvenItem/ProductionItem/stuffListItemButton")as GameObject;
		
		GameObject sObj = NGUITools.AddChild(stuffGridObj, stuffItem);
		sObj.GetComponent<StuffListItemButton>().init(parent,model.materialItem1,model.materialAmount1);
		stuffList.Add(sObj.GetComponent<StuffListItemButton>());
		sObj = NGUITools.AddChild(stuffGridObj, stuffItem);
		sObj.GetComponent<StuffListItemButton>().init(parent,model.materialItem2,model.materialAmount2);
		stuffList.Add(sObj.GetComponent<StuffListItemButton>());
		sObj = NGUITools.AddChild(stuffGridObj, stuffItem);
		sObj.GetComponent<StuffListItemButton>().init(parent,model.materialItem3,model.materialAmount3);
		stuffList.Add(sObj.GetComponent<StuffListItemButton>());
		sObj = NGUITools.AddChild(stuffGridObj, stuffItem);
		sObj.GetComponent<StuffListItemButton>().init(parent,model.materialItem4,model.materialAmount4);
		stuffList.Add(sObj.GetComponent<StuffListItemButton>());
		sObj = NGUITools.AddChild(stuffGridObj, stuffItem);
		sObj.GetComponent<StuffListItemButton>().init(parent,model.uniqueItem1,model.uniqueAmount1);
		stuffList.Add(sObj.GetComponent<StuffListItemButton>());

		// The sixth slot is always created. When advancedCraftingType is 0 or below, it is hidden
		// instead of initialised.
		sObj = NGUITools.AddChild(stuffGridObj, stuffItem);
		
		if(model.advancedCraftingType > 0)
		{
			if(model.advancedCraftingType == 1)
			{
				sObj.GetComponent<StuffListItemButton>().init(parent,model.rareItemId1,model.rareAmount1);
				stuffList.Add(sObj.GetComponent<StuffListItemButton>());
			}
			else if(model.advancedCraftingType == 2)
			{
				sObj.GetComponent<StuffListItemButton>().init(parent,model.rareItemId1,model.rareAmount2);
				stuffList.Add(sObj.GetComponent<StuffListItemButton>());
			}
			else if(model.advancedCraftingType == 3)
			{
				sObj.GetComponent<StuffListItemButton>().init(parent,model.rareItemId1,model.rareAmount3);
				stuffList.Add(sObj.GetComponent<StuffListItemButton>());
			}
		}
		else
		{
			sObj.SetActive(false);
		}
		
		grid.Reposition();
	}

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void production()
	{
		if(parent.buttonFlag)
			return;
		
		// Checks run in order: materials, then gold, then ruby, and only the first one that fails
		// shows a message. Costs scale with the count, so a cost of 500 for 3 items needs 1500
		// gold.
		if(!parent.chkMatCount(model,itemcount))
		{
			EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL02966"), false);//재료가부족합니다.
		}
		else if(model.costType.Equals("GOLD") && model.cost*itemcount>EVNEREN.ServerData.gold )
		{
			EVNEREN.ServerData.showToast(LangFormatString.formatString(EVNEREN.Lang.getString("CL02967"),EVNEREN.Lang.getString("CL00493")),false); //골드가 부족합니다.
		}
		else if(model.costType.Equals("RUBY") && model.cost*itemcount>EVNEREN.ServerData.cash)
		{
			EVNEREN.ServerData.showToast(LangFormatString.formatString(EVNEREN.Lang.getString("CL02967"),EVNEREN.Lang.getString("CL00237")),false); //루비가 부족합니다.
		}
		else
		{
			// A shortfall in ELLAN_SEAL opens a notice dialog instead of a toast and returns
			// before the option panel.
			if(model.costType.Equals("ELLAN_SEAL") && model.cost*itemcount>EVNEREN.ServerData.ellan)
			{
				CCLog.Log("check confirm dialog");
				EVNEREN.ServerData.UserNotifyDialog(EVNEREN.Lang.getString("CL03105"),null,null);
				return;
			}
			parent.callOptionSelectPanel(model,itemcount);
		}
	}

	void setoption()
	{
		if(model.advancedCraftingType == 0)
		{
			optionLabel.gameObject.SetActive(false);
		}
		else if(model.advancedCraftingType == 1)
		{
			optionLabel.gameObject.SetActive(true);
			optionLabel.text = EVNEREN.Lang.getString("CL02958");//그랜드 제작가능
		}
		else if(model.advancedCraftingType == 2)
		{
			optionLabel.gameObject.SetActive(true);
			optionLabel.text = EVNEREN.Lang.getString("CL02959");//프리미엄 제작가능
		}
		else if(model.advancedCraftingType == 3)
		{
			optionLabel.gameObject.SetActive(true);
			optionLabel.text = EVNEREN.Lang.getString("CL03042");//엘리트 제작가능
		}
	}
	
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void itemget()
	{
		if(parent.buttonFlag)
			return;
		
		GameObject win = NGUITools.AddChild(EVNEREN.ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/ProductionItem/productionItemInfoPrefab")as GameObject);
		win.GetComponent<ProductionItemInfoDialog>().init(parent,model);
	}
	
	/// <summary>
	/// Each material button is given itemcount as its multiplier, and the price label shows the
	/// total. For example, a cost of 200 at count 4 shows 800.
	/// </summary>
	void setStuffCount()
	{
		for(int i=0;i<stuffList.size;i++)
		{
			stuffList[i].setcountLabel(itemcount);
		}
		countLabel.text = itemcount.ToString();
		price.text = (itemcount*(model.cost)).ToString();
	}
	
	void Update()
	{
		// While plus is held, upDeltaTime counts down. Each time it runs out, the count rises by
		// one only if materials and cost allow the new total.
		if(goPlus == 1)
		{
			upDeltaTime-=Time.deltaTime;
			if(upDeltaTime<=0)
			{
				// Reaching limitMaxCount ends the hold, resets the delay and shows a toast with
				// the limit.
				if(limitMaxCount <= itemcount){
					timeDelay = 1;
					upDeltaTime = timeDelay;
					goPlus = 0;
					EVNEREN.ServerData.showToast(LangFormatString.formatString(EVNEREN.Lang.getString("CL02969"),limitMaxCount.ToString()),false);
					return;
				}
				upDeltaTime = timeDelay;
				// The repeat speeds up. Each step reloads the wait and then lowers timeDelay by
				// 0.2, clamping it to 0.1 once it is no longer above 0.1. So the waits run 1, 1,
				// 0.8, 0.6 and keep shrinking until timeDelay settles at 0.1.
				if(timeDelay>0.1f){
					timeDelay-=0.2f;
				}
				else{
					timeDelay=0.1f;
				}
				
				if(parent.chkMatCount(model,itemcount+1)
					&& parent.chkCost(model,itemcount+1))
				{
					itemcount++;
					setStuffCount();
				}
			}
		}
		else if(goPlus == 2)
		{
			// On release, a timeDelay of 1 means no repeat fired, so a quick tap adds exactly one
			// item under the same limit and resource checks.
			if(timeDelay==1)
			{
				if(limitMaxCount <= itemcount){
					timeDelay = 1;
					upDeltaTime = timeDelay;
					goPlus = 0;
					EVNEREN.ServerData.showToast(LangFormatString.formatString(EVNEREN.Lang.getString("CL02969"),limitMaxCount.ToString()),false);
					return;
				}
				if(parent.chkMatCount(model,itemcount+1)
					&& parent.chkCost(model,itemcount+1))
				{
					itemcount++;
					setStuffCount();
				}
			}
			// Every release resets the repeat state for the next press.
			timeDelay = 1;
			upDeltaTime = timeDelay;
			goPlus = 0;
		}
		if(goMinus == 1)
		{
			upDeltaTime-=Time.deltaTime;
			if(upDeltaTime<=0)
			{
				// The count never drops below 1, and unlike plus, lowering it needs no resource
				// check.
				if(1 >= itemcount){
					timeDelay = 1;
					upDeltaTime = timeDelay;
					goMinus = 0;
					return;
				}
				upDeltaTime = timeDelay;
				if(timeDelay>0.1f){
					timeDelay-=0.2f;
				}
				else{
					timeDelay=0.1f;
				}
				
				itemcount--;
				setStuffCount();
			}
		}
		else if(goMinus == 2)
		{
			// A quick tap of minus removes one item, in the same way as the plus release.
			if(timeDelay==1)
			{
				if(1 >= itemcount){
					timeDelay = 1;
					upDeltaTime = timeDelay;
					goMinus = 0;
					return;
				}
				itemcount--;
				setStuffCount();
			}
			timeDelay = 1;
			upDeltaTime = timeDelay;
			goMinus = 0;
		}
	}
	
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void OnClickMinus()
	{
		if(parent.buttonFlag)
			return;
		
		// Only raises a flag; Update does the counting so that the hold can repeat across frames.
		goMinus = 1;
	}

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void OffMinus()
	{
		if(parent.buttonFlag)
			return;
		
		// On release, Update handles the single-step tap case in the next frame.
		goMinus = 2;
	}
	

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void OnClickPlus()
	{
		if(parent.buttonFlag)
			return;
		
		goPlus = 1;
	}

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void OffClickPlus()
	{
		if(parent.buttonFlag)
			return;
		
		goPlus = 2;
	}
}
