/*
 * Lets the player pick material accessories to upgrade a target accessory, or one partner to
 * compose it with. init sets the mode and requests the player's accessory list. ServerConnect
 * filters that list, sortItemList orders it, and loadList builds one UnitAcceUpItemButton per
 * item. The buttons report back through registerItemSelected (upgrade) or composeItem (compose),
 * which keep the gold label current. upgradeClicked sends the request through the parent
 * UnitAcceInfoPanel, and later upgradeTweenStart animates the selected cells; when every tween has
 * reported in, the parent is told, the selection is cleared and the button lock is released.
 */
using Beebyte.Obfuscator;
using HTTPREQUEST;
using JsonFx.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EVNEREN;

[Skip]
public class UnitAcceUpDialog : MonoBehaviour
{
	/// <summary>
	/// The target accessory; its grade and level index the gold tables.
	/// </summary>
	private InvenAccessoryModel model;

	/// <summary>
	/// Supplied by init; used for every gold and experience lookup.
	/// </summary>
	private UnitAcceTableModel dataTableModel;

	/// <summary>
	/// While this is true, upgradeClicked ignores clicks; releaseButtonLock clears it.
	/// </summary>
	private bool isProcessingNow;

	private Transform buttonPanelTrans;

	private Transform labelPanelTrans;

	private UIPanel gridPanel;

	private UIGrid grid;

	private GameObject gridObj;

	private UILabel textLabel;

	private UILabel upButtonLabel;

	private UILabel goldLabel;

	private UISprite upButtonSprite;

	private BetterList<InvenAccessoryModel> itemList = new BetterList<InvenAccessoryModel>();

	/// <summary>
	/// Running cost shown in goldLabel; it is adjusted per selection in upgrade mode and replaced
	/// outright in compose mode.
	/// </summary>
	private int gold;

	/// <summary>
	/// Keyed by the material's serverid; the item buttons add and remove entries here.
	/// </summary>
	public Hashtable selectList = new Hashtable();

	private BetterList<UnitAcceUpItemButton> selectedAccItemList = new BetterList<UnitAcceUpItemButton>();

	/// <summary>
	/// Copy of the selection taken when tweens start; it is non-null only while tweens are running.
	/// </summary>
	private BetterList<UnitAcceUpItemButton> tweeningItemList;

	public UnitAcceInfoPanel unitAcceInfoPanelParent
	{
		get;
		set;
	}

	public bool isUpgrade
	{
		get;
		set;
	}

	public UnitAcceUpItemButton composeItem
	{
		get;
		set;
	}

	private void Awake()
	{
		this.buttonPanelTrans = base.transform.FindChild("ButtonPanel");
		this.labelPanelTrans = base.transform.FindChild("LabelPanel");
		this.gridPanel = base.transform.FindChild("GridPanel").GetComponent<UIPanel>();
		this.grid = this.gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>();
		this.gridObj = this.grid.gameObject;
		this.upButtonSprite = this.buttonPanelTrans.FindChild("UpgradeButton").FindChild("Background").GetComponent<UISprite>();
		this.textLabel = this.labelPanelTrans.FindChild("Text").GetComponent<UILabel>();
		this.upButtonLabel = this.labelPanelTrans.FindChild("Button").GetComponent<UILabel>();
		this.goldLabel = this.labelPanelTrans.FindChild("Gold").GetComponent<UILabel>();
		this.upButtonLabel.text = EVNEREN.Lang.getString("CL00262", false);
		this.goldLabel.text = "0";
		this.gold = 0;
	}

	public void init(InvenAccessoryModel model, UnitAcceInfoPanel acceInfoParent, bool isUpgrade, UnitAcceTableModel dataTableModel)
	{
		this.unitAcceInfoPanelParent = acceInfoParent;
		this.model = model;
		this.dataTableModel = dataTableModel;
		this.isUpgrade = isUpgrade;
		if (isUpgrade)
		{
			this.textLabel.text = EVNEREN.Lang.getString("CL00608", false);
			this.upButtonLabel.text = EVNEREN.Lang.getString("CL00262", false);
		}
		else
		{
			this.textLabel.text = EVNEREN.Lang.getString("CL00609", false);
			this.upButtonLabel.text = EVNEREN.Lang.getString("CL00109", false);
		}
		this.requestAcceLoad();
	}

	private void requestAcceLoad()
	{
		ServerData.ServerLoading();
		Hashtable hashtable = new Hashtable();
		hashtable.Add("lang", ServerData.lang);
		hashtable.Add("svr", ServerData.svr);
		hashtable.Add("platform", ServerData.platform);
		hashtable.Add("uid", ServerData.uid);
		hashtable.Add("command", "accessoryload");
		string postData = JsonWriter.Serialize(hashtable);
		// The reply is delivered by method name to this gameObject, so ServerConnect must keep
		// that name.
		HttpRequest httpRequest = new HttpRequest(HttpUrlFactory.ACCESSORY, base.gameObject, postData, 1, 0, "ServerConnect");
		base.StartCoroutine(httpRequest.send());
	}

	[SkipRename]
	public void ServerConnect(string text)
	{
		JToken jToken = JsonConvert.DeserializeObject<JToken>(text);
		string command = jToken.Value<string>("command");
		// Only the accessoryload reply is handled, and it is the only case that removes the
		// loading indicator.
		if (command != null && command == "accessoryload")
		{
			ServerData.ServerLoadingDelete();
			this.itemList.Clear();
			JArray jArray = jToken.Value<JArray>("list");
			for (int i = 0; i < jArray.Count; i++)
			{
				InvenAccessoryModel invenAccessoryModel = new InvenAccessoryModel(jArray[i]);
				// The target itself and any equipped accessory (non-zero equip_id) are never
				// offered. Compose mode further requires the same grade and level 5 or higher.
				if (!invenAccessoryModel.serverid.Equals(this.model.serverid) && invenAccessoryModel.equip_id == 0L)
				{
					if (this.isUpgrade)
					{
						this.itemList.Add(invenAccessoryModel);
					}
					else if (invenAccessoryModel.grade == this.model.grade && invenAccessoryModel.level >= 5)
					{
						this.itemList.Add(invenAccessoryModel);
					}
				}
			}
			this.sortItemList();
			this.loadList();
		}
	}

	/// <summary>
	/// Selection sort by ascending grade, then ascending level; the earliest of equal items is
	/// taken first. For example, (g2 l3), (g1 l5), (g1 l2) becomes (g1 l2), (g1 l5), (g2 l3). The
	/// work grows with the square of the list length.
	/// </summary>
	private void sortItemList()
	{
		BetterList<InvenAccessoryModel> betterList = new BetterList<InvenAccessoryModel>();
		InvenAccessoryModel invenAccessoryModel = null;
		InvenAccessoryModel invenAccessoryModel2 = null;
		while (this.itemList.size > 0)
		{
			invenAccessoryModel2 = this.itemList[0];
			int index = 0;
			for (int i = 1; i < this.itemList.size; i++)
			{
				invenAccessoryModel = this.itemList[i];
				if (invenAccessoryModel.grade < invenAccessoryModel2.grade)
				{
					invenAccessoryModel2 = invenAccessoryModel;
					index = i;
				}
				else if (invenAccessoryModel.grade == invenAccessoryModel2.grade && invenAccessoryModel.level < invenAccessoryModel2.level)
				{
					invenAccessoryModel2 = invenAccessoryModel;
					index = i;
				}
			}
			betterList.Add(invenAccessoryModel2);
			this.itemList.RemoveAt(index);
		}
		this.itemList = null;
		this.itemList = betterList;
	}

	private void loadList()
	{
		// Clears the old cells before adding new ones, so a repeated load does not stack them.
		ServerData.deleteItem(this.gridObj);
		foreach (InvenAccessoryModel current in this.itemList)
		{
			GameObject gameObject = NGUITools.AddChild(this.gridObj, ResourceFactory.Load("prefabs/UnitDialog/UnitAcceUpItemButton") as GameObject);
			gameObject.GetComponent<UnitAcceUpItemButton>().init(current, this);
		}
		this.grid.repositionNow = true;
	}

	public void releaseButtonLock()
	{
		this.isProcessingNow = false;
	}

	/// <summary>
	/// Upgrade mode sends every selected material's serverid in one request. Compose mode sends
	/// only the single composeItem.
	/// </summary>
	private void upgradeClicked()
	{
		if (this.isProcessingNow)
		{
			return;
		}
		if (this.isUpgrade)
		{
			if (this.selectedAccItemList.size <= 0)
			{
				ServerData.showToast(EVNEREN.Lang.getString("CL00270", false), false);
				return;
			}
			JArray jArray = new JArray();
			foreach (UnitAcceUpItemButton current in this.selectedAccItemList)
			{
				jArray.Add(current.accModel.serverid);
			}
			this.unitAcceInfoPanelParent.requestAcceUpgrade(jArray, 0);
		}
		else
		{
			// Uses Unity's object truth test, which also treats a destroyed button as absent.
			if (!this.composeItem)
			{
				ServerData.showToast(EVNEREN.Lang.getString("CL00270", false), false);
				return;
			}
			this.unitAcceInfoPanelParent.requestAcceCompose(this.composeItem.accModel.serverid);
		}
	}

	/// <summary>
	/// Compares the material experience against what the target still needs to reach max level.
	/// Example: level thresholds 10, 20, 30, 40, 50 with a max level of 5, and a target at level 2
	/// with 5 exp. The target has 10 + 20 + 5 = 35, max needs 150, so the gap is 115. Materials
	/// worth 120 give true. The item button calls this before adding itself, so it judges the
	/// existing selection.
	/// </summary>
	public bool isMaxLevelRegistered()
	{
		int materialExp = 0;
		for (int i = 0; i < this.selectedAccItemList.size; i++)
		{
			materialExp += this.dataTableModel.getGradeExp(this.selectedAccItemList[i].accModel);
		}
		InvenAccessoryModel accModel = this.unitAcceInfoPanelParent.AcceModel;
		int currentExp = 0;
		for (int j = 0; j < accModel.level; j++)
		{
			int maxExp = this.dataTableModel.getMaxExp(accModel.type, accModel.grade, j);
			currentExp += maxExp;
		}
		currentExp += accModel.exp;
		int maxLevelExp = 0;
		for (int k = 0; k < ServerData.ACCESSORYMAXLEVEL; k++)
		{
			int levelMaxExp = this.dataTableModel.getMaxExp(accModel.type, accModel.grade, k);
			maxLevelExp += levelMaxExp;
		}
		return materialExp >= maxLevelExp - currentExp;
	}

	/// <summary>
	/// Keeps the gold label and the parent's exp preview in step with each toggle, adding or
	/// removing that material's grade exp.
	/// </summary>
	public void registerItemSelected(UnitAcceUpItemButton item, bool isSelected)
	{
		if (isSelected)
		{
			this.selectedAccItemList.Add(item);
			this.setAddGold();
			this.unitAcceInfoPanelParent.setAddExp(this.dataTableModel.getGradeExp(item.accModel));
		}
		else
		{
			this.selectedAccItemList.Remove(item);
			this.setMinusGold();
			this.unitAcceInfoPanelParent.setMinusExp(this.dataTableModel.getGradeExp(item.accModel));
		}
	}

	public void setAddGold()
	{
		this.upButtonSprite.spriteName = "BasicButton3";
		// Every material adds the same fee, taken from the target's grade and level. Three
		// materials at 500 each show 1,500, with group separators from the n0 format.
		this.gold += this.dataTableModel.upgGoldTable[this.model.grade, this.model.level];
		this.goldLabel.text = string.Format("{0:n0}", this.gold);
	}

	public void setMinusGold()
	{
		this.gold -= this.dataTableModel.upgGoldTable[this.model.grade, this.model.level];
		this.goldLabel.text = string.Format("{0:n0}", this.gold);
		if (this.gold <= 0)
		{
			// The button returns to its idle sprite once the total falls to 0 or below.
			this.upButtonSprite.spriteName = "BasicButton1";
		}
	}

	/// <summary>
	/// Ignored when no tween is running. The grid is repositioned as each finished cell removes
	/// itself.
	/// </summary>
	public void tweenCompleteCallback(UnitAcceUpItemButton item)
	{
		if (this.tweeningItemList != null)
		{
			this.tweeningItemList.Remove(item);
			this.grid.repositionNow = true;
			if (this.tweeningItemList.size <= 0)
			{
				this.unitAcceInfoPanelParent.upgradeTweenCompleteCallback();
				this.tweeningItemList = null;
				this.selectedAccItemList.Clear();
				this.releaseButtonLock();
			}
		}
	}

	/// <summary>
	/// Starts one cell's tween every 0.3 seconds, in selection order.
	/// </summary>
	private IEnumerator delayUpgradeTween(Vector3 targetGlobalPos)
	{
		for (int i = 0; i < this.selectedAccItemList.size; i++)
		{
			this.selectedAccItemList[i].upgradeTweenStart(targetGlobalPos);
			yield return new WaitForSeconds(0.3f);
		}
		yield break;
	}

	public void upgradeTweenStart(Vector3 targetGlobalPos)
	{
		// The clone lets tweenCompleteCallback remove finished cells while selectedAccItemList
		// stays whole for the coroutine; the selection is cleared only after the last cell
		// finishes.
		this.tweeningItemList = this.selectedAccItemList.Clone();
		base.StartCoroutine(this.delayUpgradeTween(targetGlobalPos));
	}

	/// <summary>
	/// Compose mode replaces the total with the target grade's evolve fee, and deselecting resets
	/// it to 0.
	/// </summary>
	public void getNeedGold(bool isEvolve)
	{
		if (isEvolve)
		{
			this.upButtonSprite.spriteName = "BasicButton3";
			this.gold = this.dataTableModel.evolveGoldTable[this.model.grade];
			this.goldLabel.text = string.Format("{0:n0}", this.gold);
		}
		else
		{
			this.upButtonSprite.spriteName = "BasicButton1";
			this.gold = 0;
			this.goldLabel.text = "0";
		}
	}

	public void closeFromParent()
	{
		this.close();
	}

	/// <summary>
	/// The parent is notified first; then the dialog shrinks over 0.5 seconds and destroys itself.
	/// </summary>
	private void close()
	{
		this.unitAcceInfoPanelParent.upDialogCloseCallback();
		base.StartCoroutine(this.delayClose());
	}

	private IEnumerator delayClose()
	{
		iTween.ScaleTo(base.gameObject, new Vector3(0.01f, 0.01f, 0.01f), 0.5f);
		yield return new WaitForSeconds(0.5f);
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}
}
