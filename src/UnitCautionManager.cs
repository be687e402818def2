/*
 * Drives a caution popup with three child panels and shows one of them, chosen by a numeric type.
 * For an equipment item, it looks up the upgrade stone for the item's category and fills the
 * stone's sprite, name, owned/needed count and progress slider from ServerData's inventory and
 * item tables. Awake caches every child by path, so init only works once Awake has run. A
 * daily-stage handler checks stage progress, then after a short delay destroys this popup and
 * opens the daily stage dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using EVNEREN;

[Skip]
public class UnitCautionManager : MonoBehaviour {

	GameObject tradePanel, upgradePanel, transcendancePanel;
	
	string selectType;
	UISprite stoneSprite;
	UILabel stoneLabel;
	UISlider stoneSlider;
	UILabel stoneCountLabel;
	
	static Dictionary<string, int> evolveMedalTable;
	
	/// <summary>
	/// Type 0 shows trade, 1 shows upgrade and 2 shows transcendence; any other value hides all
	/// three. The stone display is filled whenever a parent is passed, whatever the type.
	/// </summary>
	public void init(int type, EquipPanel parent = null)
	{
		tradePanel.SetActive(type == 0);
		upgradePanel.SetActive(type == 1);
		
		if(parent != null)
		{
			selectType = parent.stat.category;
			string item_id = changeTypeToItemid(selectType);
			stoneSprite.atlas = ServerData.changeStringToAtlas(item_id);
			stoneSprite.spriteName = item_id;
			
			// With no inventory entry, the else branch shows zero owned against the same needed
			// count.
			if(ServerData.myInvenHash[item_id] != null)
			{
				InvenItemModel iim = ServerData.myInvenHash[item_id] as InvenItemModel;

				int myCount = iim.count;
				
				int needCount = parent.unitParent.invenParent.evolveMedalTable[parent.common.grade];
			
				stoneCountLabel.text = myCount + "/" + needCount;
				// The float cast avoids integer division; with 3 owned and 5 needed, the label
				// reads "3/5" and the slider is 0.6 rather than 0.
				stoneSlider.value = myCount / (float)needCount;
				
				BaseItemModel bim = ServerData.itemId2BaseItemModelHash[item_id] as BaseItemModel;
				
				stoneLabel.text = bim.itemName;
			}
			else
			{
				int needCount = parent.unitParent.invenParent.evolveMedalTable[parent.common.grade];
				stoneCountLabel.text = 0 + "/" + needCount;
				stoneSlider.value = 0 / (float)needCount;
				
				BaseItemModel bim = ServerData.itemId2BaseItemModelHash[item_id] as BaseItemModel;
				
				stoneLabel.text = bim.itemName;
			}
		}
		
		transcendancePanel.SetActive(type == 2);
	}

	void close()
	{
		Destroy(this.gameObject);
	}

	void Awake()
	{
		tradePanel = transform.FindChild("tradePanel").gameObject;
		upgradePanel = transform.FindChild("upgradePanel").gameObject;
		transcendancePanel = transform.FindChild("transcendancePanel").gameObject;
		
		stoneSprite = transform.FindChild("upgradePanel/SpriteBG/UpgradeStone").GetComponent<UISprite>();
		stoneLabel = transform.FindChild("upgradePanel/LabelPanel/UpgradeStoneLabel").GetComponent<UILabel>();
		stoneSlider = transform.FindChild("upgradePanel/ProgressBar").GetComponent<UISlider>();
		stoneCountLabel = transform.FindChild("upgradePanel/ProgressBar/Label").GetComponent<UILabel>();
	}
	
	[SkipRename]
	void goDailyStage()
	{
		if(ServerData.stageNum >= ServerData.DAILYLOCK)
		{
			ServerData.dialogFadeIn(true, true);		
			StartCoroutine(delayDailyDungeon());
		}
		else
		{
			ServerData.showToast(Lang.getString("CL00453", false), false);	
		}
	}
	
	/// <summary>
	/// Waits 0.35 seconds after the fade starts, then destroys this popup and adds the daily stage
	/// prefab under the object named DialogPanel.
	/// </summary>
	IEnumerator delayDailyDungeon()
	{
		yield return new WaitForSeconds(0.35f);
		close();
		
		GameObject item = NGUITools.AddChild(GameObject.Find("DialogPanel"),ResourceFactory.Load("prefabs/DailyStage/dailyStageDialogPrefab") as GameObject);
	}
	
	/// <summary>
	/// Maps category "1" through "5" to "E3001" through "E3005"; any other category returns an
	/// empty string.
	/// </summary>
	string changeTypeToItemid(string type)
	{
		string retval = string.Empty;
		
		switch(type)
		{
		case "1":
			retval = "E3001";
			break;
		case "2":
			retval = "E3002";
			break;
		case "3":
			retval = "E3003";
			break;
		case "4":
			retval = "E3004";
			break;
		case "5":
			retval = "E3005";
			break;
		}
			
		return retval;
	}
}
