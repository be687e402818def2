/*
 * Represents one selectable mark in the guild management mark list. init reads the mark id and
 * price from a JSON token, then shows the item name and the mark sprite. It turns on an extra
 * frame when the price is positive. A click passes the mark name back to
 * GuildManagementManager.setMark.
 */
using UnityEngine;
using EVNEREN;
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;

public class GuildMarkChangeItem : MonoBehaviour {
	private GuildManagementManager manager;
	
	private UILabel numberLabel;
	private UISprite markSprite;
	private GameObject paidGuildMarkFrameObj;
	private GameObject selectSprite;
	
	private bool isPaidMark;

	private string markName;

	[SkipRename]
	private void markSelect() {
		manager.setMark(markName);
	}
	
	/// <summary>
	/// Ordinal string comparison against the stored name; markName is null until init runs, so
	/// calling this earlier throws.
	/// </summary>
	public bool isSameMark(string markName) {
		return this.markName.Equals(markName);
	}
	
	public void setSelectSprite(bool isSelect) {
		selectSprite.SetActive(isSelect);
	}
	
	public void init(GuildManagementManager manager, JToken token) {
		this.manager = manager;
		
		this.markName = token.Value<string>("mark");
		
		// When the mark id has no item model, the name label keeps its prefab text.
		BaseItemModel model = ServerData.itemId2BaseItemModelHash[markName] as BaseItemModel;
		if(model != null) {
			numberLabel.text = model.itemName;
		}
		
		markSprite.spriteName = markName;
		
		int price = token.Value<int>("price");
		// A price of 0 or less counts as free; the paid frame is only switched on here, never off.
		isPaidMark = price > 0;
		if(isPaidMark) {
			paidGuildMarkFrameObj.SetActive(true);
		}
	}
	
	void Awake () {
		numberLabel = transform.FindChild("numberLabel").GetComponent<UILabel>();
		markSprite = transform.FindChild("markSprite").GetComponent<UISprite>();
		selectSprite = transform.FindChild("SelectSprite").gameObject;
		paidGuildMarkFrameObj = transform.FindChild("AddPanel").gameObject;
	}
	

}
