/*
 * Shows a material item's details and lets the player pick a sell quantity and sell, or open the
 * panel listing where to get the item. It is opened either from the inventory through init or from
 * the production screen through init_pro, and the parent that was set receives the sell request.
 * The plus and minus buttons only set press and release flags. Update turns those flags into one
 * step for a quick tap, or into repeated, quickening steps while a button is held, and refreshes
 * the count and gold after each step.
 */
using UnityEngine;
using Spine;
using System;
using Newtonsoft.Json;
using JsonFx.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class StuffItemInfoDialog : MonoBehaviour 
{
	private UISprite itemSprite;
	
	private UILabel gradeLabel;
	private UILabel nameLabel;
	private UILabel descLabel;
	
	private UILabel sellLabel;
	private UILabel sellCountLabel;
	
	private UILabel moveLabel;
	
	/// <summary>
	/// Chosen quantity; starts at 1 and is stepped by Update.
	/// </summary>
	private int sellCount;
	/// <summary>
	/// Owned count passed to init; holding plus stops once the quantity reaches it.
	/// </summary>
	private int maxCount;
	
	/// <summary>
	/// 0 means idle, 1 held and 2 just released; minusCheck uses the same values.
	/// </summary>
	private int plusCheck;
	private int minusCheck;
	/// <summary>
	/// Countdown to the next held step, reloaded from timeDelay after each step.
	/// </summary>
	private float upDeltaTime;
	/// <summary>
	/// Gap between held steps; a value of 0.5 marks the rest state, which the release branch uses
	/// to tell a tap from a hold.
	/// </summary>
	private float timeDelay;
	
	private bool itemCheck;
	
	public InvenItemDialog parent;
	public ProductionItemDialog dlgParent;
	
	private BaseItemModel model;
	
	private GameObject mainPanel;
	private GameObject getPanel;
	
	void Awake()
	{
		itemSprite = transform.FindChild("PanelButton/SpritePanel/Sprite").GetComponent<UISprite>();
		
		gradeLabel = transform.FindChild("PanelButton/LabelPanel/GradeLabel").GetComponent<UILabel>();
		nameLabel = transform.FindChild("PanelButton/LabelPanel/NameLabel").GetComponent<UILabel>();
		descLabel = transform.FindChild("PanelButton/LabelPanel/descLabel").GetComponent<UILabel>();
		
		
		sellLabel = transform.FindChild("PanelButton/SellPanel/SellLabel").GetComponent<UILabel>();
		sellCountLabel = transform.FindChild("PanelButton/SellPanel/SellCountLabel").GetComponent<UILabel>();
		
		mainPanel = transform.FindChild("PanelButton").gameObject;
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void plusClicked()
	{
		plusCheck = 1;
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void plusRelease()
	{
		plusCheck = 2;
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void minusClicked()
	{
		minusCheck = 1;
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void minusRelease()
	{
		minusCheck = 2;
	}

	[Beebyte.Obfuscator.SkipRename]
	void sellClicked()
	{
		// Nothing is sent when the quantity has been stepped down to 0.
		if(sellCount <= 0)
		{
			ServerData.showToast(Lang.getString("CL00825"), false);
		}
		else
		{
			// Both parents are tried, but only the one set by the init that was used is non-null.
			if(parent != null)
			{
				parent.requestSellItem(model.itemId, sellCount);
			}
			if(dlgParent != null)
			{
				dlgParent.requestSellItem(model.itemId, sellCount);
			}
		
			close();
		}
		
	}
	
	[Beebyte.Obfuscator.SkipRename]
	void getClicked()
	{
		addGetInfoDialog(model);
	}
	
	public void closegetInfo()
	{
		// Moves the main panel back to centre, undoing the 260-unit shift made in
		// addGetInfoDialog.
		mainPanel.transform.localPosition = new Vector3(0.0f, -20.0f, 0.0f);
	}
	
	public void addGetInfoDialog(BaseItemModel baseItem)
	{
		GameObject obj = NGUITools.AddChild(ServerData.dialogPanel, 
			ResourceFactory.Load("prefabs/InvenItem/stuffItemGet") as GameObject);
		obj.GetComponent<StuffItemGetManager>().init(this, baseItem);
		
		// Kept so close can destroy the get panel along with this dialog.
		getPanel = obj;
		
		mainPanel.transform.localPosition = new Vector3(-260.0f, -20.0f, 0.0f);
	}
	
	[Beebyte.Obfuscator.SkipRename]
	public void close()
	{
		if(getPanel != null) Destroy(getPanel);
		if(dlgParent != null)
		{
			// Clears the flag that init_pro set, so the production dialog's material buttons open
			// dialogs again.
			dlgParent.buttonFlag = false;
		}
		
		Destroy(gameObject);
	}
	
	public void init_pro(BaseItemModel item, int count, ProductionItemDialog prParent)
	{
		// Pops the dialog in from a tenth of its size over half a second.
		iTween.ScaleFrom(gameObject, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.5f, "islocal", true));
		
		dlgParent = prParent;
		
		if(item == null)
		{
			return;
		}
		
		// Set only when an item exists; while it is set, StuffListItemButton clicks are ignored.
		prParent.buttonFlag = true;
		
		model = item;
		
		itemSprite.atlas = ServerData.changeStringToAtlas(model.itemId);
		itemSprite.spriteName = model.itemId;
		
		nameLabel.text = model.itemName;

		maxCount = count;
		
		sellCountLabel.text = LangFormatString.formatString(Lang.getString ("CL00115"), maxCount.ToString ()); 
		
		gradeLabel.text = ServerData.getItemGradeName (model.grade);
		
		descLabel.text = item.iteminfo;
		
		// The quantity starts at 1 even when the owned count is 0.
		sellCount  = 1;
		
		goldSet();
	}
	
	public void init(BaseItemModel item, int count, InvenItemDialog itemParent)
	{
		iTween.ScaleFrom(gameObject, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 0.5f, "islocal", true));
		
		parent = itemParent;
		
		if(item == null)
		{
			return;
		}
		
		model = item;
	
		itemSprite.atlas = ServerData.changeStringToAtlas(model.itemId);
		itemSprite.spriteName = model.itemId;
		
		nameLabel.text = model.itemName;
		
		maxCount = count;
		
		sellCountLabel.text = LangFormatString.formatString(Lang.getString ("CL00115"), maxCount.ToString ());
		
		gradeLabel.text = ServerData.getItemGradeName (model.grade);
		
		descLabel.text = item.iteminfo;
		
		sellCount  = 1;
		
		goldSet();
	}

	private void goldSet()
	{
		sellCountLabel.text = sellCount.ToString();
		// Gold is the unit sell price times the quantity, held as a long; for example 1,250 × 12 =
		// 15,000, shown with thousands separators.
		long g = model.sellGold * sellCount;
		sellLabel.text = String.Format("{0:N0}", g);
	}
	
	void Update()
	{
		// While plus is held, steps happen whenever the countdown reaches 0. After a release has
		// reset timeDelay to 0.5, the first step comes after 0.5 s, the next after another 0.5 s,
		// and later gaps shrink by 0.2 per step toward 0.1.
		if(plusCheck == 1)
		{
			upDeltaTime -= Time.deltaTime;
			if(upDeltaTime <= 0.0f)
			{
				// At the owned count, holding stops and the rest state is restored.
				if(maxCount <= sellCount)
				{
					timeDelay = 0.5f;
					upDeltaTime = timeDelay;
					plusCheck = 0;
					return;
				}
				else
				{
					upDeltaTime = timeDelay;
					if(timeDelay > 0.1f)
					{
						timeDelay -= 0.2f;
					}
					else
					{
						timeDelay = 0.1f;
					}
					sellCount += 1;
					goldSet();
				}
			}
		}
		else if(plusCheck == 2)
		{
			// On release, timeDelay still at 0.5 means no held step ran, so the tap adds one step.
			// Otherwise the held steps have already counted. Either way the state returns to rest.
			if(timeDelay == 0.5f)
			{
				if(maxCount <= sellCount)
				{
					timeDelay = 0.5f;
					upDeltaTime = timeDelay;
					plusCheck = 0;
					return;
				}
				else
				{
					sellCount += 1;
					goldSet();
				}
			}
			timeDelay = 0.5f;
			upDeltaTime = timeDelay;
			plusCheck = 0;
		}
		
		// Minus mirrors plus, but it goes down to 0 instead of up to the owned count, and its
		// limit branch does not return early.
		if(minusCheck == 1)
		{
			upDeltaTime -= Time.deltaTime;
			if(upDeltaTime <= 0.0f)
			{
				if(0 >= sellCount)
				{
					timeDelay = 0.5f;
					upDeltaTime = timeDelay;
					minusCheck = 0;
				}
				else
				{
					upDeltaTime = timeDelay;
					if(timeDelay > 0.1f)
					{
						timeDelay -= 0.2f;
					}
					else
					{
						timeDelay = 0.1f;
					}
					sellCount -= 1;
					goldSet();
				}
			}
		}
		else if(minusCheck == 2)
		{
			if(timeDelay == 0.5f)
			{
				if(0 >= sellCount)
				{
					timeDelay = 0.5f;
					upDeltaTime = timeDelay;
					minusCheck = 0;
				}
				else
				{
					sellCount -= 1;
					goldSet();
				}
			}
			timeDelay = 0.5f;
			upDeltaTime = timeDelay;
			minusCheck = 0;
		}
	}
}
