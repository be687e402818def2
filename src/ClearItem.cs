/*
 * Builds one reward row on the stage-clear list from a JSON result entry. Each id in its
 * "droplist" becomes a rune, unit or item icon, laid out in a four-column grid under the Contents
 * child. A repeat of an item id that already has an icon raises that icon's count instead of
 * adding a new icon. Awake must run before init, because it caches the children and creates the
 * list that init and checkItemid read. After layout, the row's box collider and background are
 * sized to the number of grid lines, and the contents are shown after a short delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ClearItem : MonoBehaviour
{
	private StageClearManager parent;
	
	private Transform contents;
	private UILabel countLabel;
	
	private UISprite bgSprite;
	private int itemCount;
	
	/// <summary>
	/// Only plain item icons are stored here, never rune or unit icons, so each duplicate rune or
	/// unit id gets its own icon.
	/// </summary>
	BetterList<ItemSmallItem> itemList;
	
	public void init(Newtonsoft.Json.Linq.JToken result, int clearCount, GameObject addPanel, StageClearManager parent)
	{		
		this.parent = parent;
		countLabel.text = LangFormatString.formatString(EVNEREN.Lang.getString("CL00563"), new string[]{clearCount.ToString()});
		Newtonsoft.Json.Linq.JArray dropitemarray = result.Value<Newtonsoft.Json.Linq.JArray>("droplist");
		
		GameObject itemobj = ResourceFactory.Load("prefabs/Guild/itemSmallItem") as GameObject;
		GameObject uitemobj = ResourceFactory.Load("prefabs/Guild/unitSmallItem") as GameObject;
		GameObject ritemobj = ResourceFactory.Load("prefabs/ZodiacDialog/runeSmallItem") as GameObject;
		
		for(int i = 0; i < dropitemarray.Count; i++)
		{			
			string itemid = dropitemarray[i].ToObject<string>();
			if(!checkItemid(itemid))
			{
				GameObject obj = null;
				// Any id containing one of these words, in any letter case, takes the rune prefab.
				// This test runs before the unit test, so an id that starts with C or L and also
				// contains such a word becomes a rune.
				if(itemid.ToLower().Contains("red") || itemid.ToLower().Contains("blue") || itemid.ToLower().Contains("yellow") || itemid.ToLower().Contains("special"))
				{
					obj = NGUITools.AddChild(contents.gameObject, ritemobj);
					obj.GetComponent<RuneSmallItem>().init(itemid);					
					obj.GetComponent<RuneSmallItem>().initAddPanel(addPanel);	
					
					float gabX = -186f;
					float gabY = 124f;
					float gabH = 180f;
					// itemCount picks the slot: column itemCount % 4, row floor(itemCount / 4).
					// For itemCount 5 that is column 1, row 1, so x = -186 + 124 = -62 and y = -12
					// - 180 = -192.
					obj.transform.localPosition = new Vector3(gabX + (gabY * (itemCount % 4)), -12 - (gabH * Mathf.Floor(itemCount / 4f)), 0);
				}
				else if((itemid[0] == 'C' || itemid[0] == 'L') && !itemid.Contains("TICKET"))
				{
					obj = NGUITools.AddChild(contents.gameObject, uitemobj);
					obj.GetComponent<UnitSmallItem>().init(itemid);					
					obj.GetComponent<UnitSmallItem>().initAddPanel(addPanel);	
					
					float gabX = -186f;
					float gabY = 124f;
					float gabH = 180f;
					// Unit icons sit 14 units lower than rune and item icons in the same row.
					obj.transform.localPosition = new Vector3(gabX + (gabY * (itemCount % 4)), -26 - (gabH * Mathf.Floor(itemCount / 4f)), 0);
				}
				else{
					
					obj = NGUITools.AddChild(contents.gameObject, itemobj);
					ItemSmallItem item = obj.GetComponent<ItemSmallItem>();
					item.init(itemid, 1, false);				
					item.initAddPanel(addPanel);
					itemList.Add(item);
					if(itemid.StartsWith("A")){
						// For ids starting with "A", the first equipment entry whose "itemid" is
						// contained in this id is attached to the icon; the search stops at that
						// match.
						Newtonsoft.Json.Linq.JArray equipArray = parent.getDropEquipmentInfoList();
						for(int l=0; l<equipArray.Count; l++){
							if(itemid.Contains(equipArray[l].Value<string>("itemid"))){
								item.setDropAccinfo(equipArray[l]);
								break;
							}
						}
					}
					if(EVNEREN.ServerData.PATHLOAD && EVNEREN.ServerData.selectPathItemid != null && EVNEREN.ServerData.selectPathItemid.CompareTo(itemid)==0)
					{
						item.setPathItem();
					}
	
					float gabX = -186f;
					float gabY = 124f;
					float gabH = 180f;
					obj.transform.localPosition = new Vector3(gabX + (gabY * (itemCount % 4)), -12 - (gabH * Mathf.Floor(itemCount / 4f)), 0);
				}
				
				// Counts icons placed, not drops; duplicates handled by addCount leave it
				// unchanged.
				itemCount ++;
			}
			else
			{
				addCount(itemid);
			}	
		}
		
		// Number of grid lines; for example, 5 icons give 2 lines. The collider grows 200 per line
		// and its centre drops 100 per extra line, so its top edge stays put. With no icons it
		// keeps the one-line size.
		int lineCount = Mathf.CeilToInt(itemCount / 4f);
		if(lineCount < 1){			
			transform.GetComponent<BoxCollider>().center = new Vector3(0,0,0);
			transform.GetComponent<BoxCollider>().size = new Vector3(520, 200, 0);
		}else{
			transform.GetComponent<BoxCollider>().size = new Vector3(520, 200*lineCount, 0);
			transform.GetComponent<BoxCollider>().center = new Vector3(0, -100*(lineCount-1), 0);
		}
		// Any row with two or more lines gets the same 360 height; it does not grow further with
		// more lines.
		if(lineCount > 1)
			bgSprite.height = 360;
		
		StartCoroutine(startDelay());
	}
	
	IEnumerator startDelay()
	{
		yield return new WaitForSeconds(.3f);
		contents.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Linear search by id over the item icons; it returns true when an earlier drop already
	/// created an icon for this id.
	/// </summary>
	bool checkItemid(string itemid)
	{
		bool result = false;
		
		for(int i=0; i<itemList.size; i++){
			ItemSmallItem item = itemList[i]; 
			if(item != null && item.itemid == itemid){
				result = true;
				break;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Raises the count on the first matching icon only; it does nothing when no icon matches.
	/// </summary>
	public void addCount(string itemid)
	{		
		for(int i=0; i<itemList.size; i++){
			ItemSmallItem item = itemList[i]; 
			if(item != null && item.itemid == itemid){
				item.countAdd();
				break;
			}
		}
	}
	
	/// <summary>
	/// StageClearManager reads this to decide how many spacer cells to add after the row.
	/// </summary>
	public int getItemTypeCount()
	{
		return itemCount;
	}
	
	void Awake()
	{
		contents = transform.FindChild("Contents");
		countLabel = contents.FindChild("CountLabel").GetComponent<UILabel>();		
		bgSprite = contents.FindChild("MainBG").FindChild("ItemBG3").GetComponent<UISprite>();
		itemList = new BetterList<ItemSmallItem>();
	}
}
