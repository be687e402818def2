/*
 * Shows the player's material bag. Start fills the cash and gold labels and asks the server for
 * the item list, and ServerConnect routes each reply by its command. A load reply replaces the
 * shared ServerData.myInvenHash and rebuilds the tiles. A sell reply, sent through
 * requestSellItem, updates gold when the reply carries it, shows the message and loads the list
 * again.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// The bag of materials (InvenItemDialog): one InvenItemButton per item the player holds. A tile
/// opens InvenItemInfo, whose sell button comes back here through requestSellItem.
/// </summary>
public class InvenItemDialog : MonoBehaviour
{
	private UIGrid grid;
	private GameObject gridObj;
	private UILabel cashLabel;
	private UILabel goldLabel;

	void Awake()
	{
		grid = transform.FindChild("GridPanel/Grid").GetComponent<UIGrid>();
		gridObj = grid.gameObject;
		cashLabel = transform.FindChild("ButtonPanel/CashButton/CashLabel").GetComponent<UILabel>();
		goldLabel = transform.FindChild("ButtonPanel/goldButton/GoldLabel").GetComponent<UILabel>();
	}

	void Start()
	{
		setMoneyLabel();
		requestLoad();
	}

	private void setMoneyLabel()
	{
		cashLabel.text = string.Format("{0:N0}", ServerData.cash);
		goldLabel.text = string.Format("{0:N0}", ServerData.gold);
	}

	private void requestLoad()
	{
		ServerData.request(this, HttpUrlFactory.INVEN, "load");
	}

	public void requestSellItem(string itemid, int count)
	{
		Hashtable extra = new Hashtable();
		extra.Add("itemid", itemid);
		extra.Add("count", count);
		ServerData.request(this, HttpUrlFactory.ITEM, "sell", extra);
	}

	[Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text)
	{
		ServerData.ServerLoadingDelete();
		JToken json = JsonConvert.DeserializeObject<JToken>(text);
		switch(json.Value<string>("command")) {
		case "load":
			JArray itemList = json.Value<JArray>("itemlist");
			// A fresh table means items missing from the reply drop out of the shared hash, which
			// other screens such as ItemCreateInfoDialog read for counts.
			ServerData.myInvenHash = new Hashtable();
			for(int i = 0; i < itemList.Count; i++) {
				InvenItemModel model = new InvenItemModel(itemList[i]);
				ServerData.myInvenHash[model.itemid] = model;
			}
			setItem(itemList);
			break;
		case "sell":
			// Gold is overwritten only when the reply carries a non-empty gold value; the labels
			// refresh either way from whatever ServerData holds.
			if(!string.IsNullOrEmpty(json.Value<string>("gold"))) {
				ServerData.gold = json.Value<long>("gold");
				ServerData.refreshGoldNCash();
			}
			setMoneyLabel();
			ServerData.showToast(json.Value<string>("msg"));
			// Reloading after each sale rebuilds the tiles from the server's counts, so an item
			// sold down to 0 loses its tile.
			requestLoad();
			break;
		case "notice":
			ServerData.showToast(json.Value<string>("msg"));
			break;
		}
	}

	/// <summary>
	/// Rebuilds the tiles from an item list (itemid, count, newcheck); items with no count left get
	/// no tile.
	/// </summary>
	public void setItem(JArray itemList)
	{
		ServerData.deleteItem(gridObj);
		GameObject prefab = ResourceFactory.Load("prefabs/InvenItem/InvenItemButton") as GameObject;
		for(int i = 0; i < itemList.Count; i++) {
			if(itemList[i].Value<int>("count") <= 0) {
				continue;
			}
			GameObject obj = NGUITools.AddChild(gridObj, prefab);
			// The name uses the list index, not the tile count, so skipped items leave gaps: with
			// counts 3, 0 and 5 the tiles are named 000 and 002.
			obj.name = i.ToString("000") + "InvenItemButton";
			obj.GetComponent<InvenItemButton>().init(itemList[i], this);
		}
		repositionGrid();
	}

	public void repositionGrid()
	{
		grid.Reposition();
	}

	[Beebyte.Obfuscator.SkipRename]
	public void close()
	{
		Destroy(gameObject);
	}
}
