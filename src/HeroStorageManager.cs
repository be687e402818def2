/*
 * Runs a screen that moves hero units between the player's unit list and a separate storage. It
 * also takes stored units back out for gold and buys extra storage slots for cash. init calls
 * getInfo, which posts a "load" command; ServerConnect handles each server reply. A "load" reply
 * resets all selection state and rebuilds both views: a draggable, type-filtered panel of units
 * and a grid of storage slots. Item buttons report picks through setStorageUnitDic and
 * setRemoveUnitDic, keyed by server id. storage, remove and storageadd post those picks, and each
 * success reply triggers a fresh load.
 */
using WINGS.SkyWar.DataModel;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using ICSharpCode.SharpZipLib.Zip;
using System.Linq;


public class HeroStorageManager : MonoBehaviour
{
    /// <summary>
    /// Dialog that opened this screen; close asks it to reload its units. It stays null until init
    /// runs.
    /// </summary>
    private InvenHeroDialog parent;

    private UIPanel unitPanel;
    private Transform ScrollCameraTrans;

    /// <summary>
    /// Starts as STORAGE, the enum's first member, which matches the label colours Awake sets.
    /// </summary>
    public TAPTYPE currentTapType;

    /// <summary>
    /// Copy of unitList in the current sort order; setUnitList filters it by unit type into
    /// allunitJtokenList.
    /// </summary>
    public JArray sortedList { get; set; }
    /// <summary>
    /// Defaults to ALL, the enum's first member. A load reply does not reset it, so the chosen type
    /// filter survives reloads.
    /// </summary>
    public UNITTYPE currentSortUnitType { get; set; }

    private CameraDragSet cameraDragSet;
    private GameObject viewDragObj;
    private Transform cameraTransPos;

    /// <summary>
    /// Units picked in the storage tab, keyed by server id. Switching to the remove tab or
    /// receiving a load reply clears it.
    /// </summary>
    private Dictionary<string, UnitCommonModel> storageUnitDic = new Dictionary<string, UnitCommonModel>();
    /// <summary>
    /// Units picked in the remove tab, keyed by server id. Its count multiplied by removePrice is
    /// the gold cost shown and checked.
    /// </summary>
    private Dictionary<string, UnitCommonModel> removeUnitDic = new Dictionary<string, UnitCommonModel>();

    /// <summary>
    /// Text colour of the selected tab label; enableColor below is for the tab that is not
    /// selected.
    /// </summary>
    private Color activeColor = new Color(246f / 255f, 207f / 255f, 100f / 255f);
    private Color enableColor = new Color(1f, 1f, 1f, 1f);

    private Transform gridPanel;
    private UIGrid grid;
    private GameObject gridObject;

    /// <summary>
    /// Filtered result of setUnitList, from which setGridItem creates one button per entry.
    /// </summary>
    private JArray allunitJtokenList = new JArray();

    private UILabel cashLabel;
    private UILabel goldLabel;
    private UILabel storageCountLabel;
    private UILabel unitCountLabel;
    private UILabel storageLabel;
    private UILabel frequencyLabel;
    private GameObject storageButtonObj;
    private GameObject frequencyButtonObj;
    private GameObject storageAddButton;
    private GameObject frequencyButton;

    private UILabel sortTypeChangeLebel;

    private GameObject typeAddPanel;

    private UISprite sortTypeSprite;

    private UILabel priceLabel;
    private UILabel infoLabel;

    /// <summary>
    /// The "list" array from the last load reply; it feeds sortedList and the unit count label.
    /// </summary>
    private JArray unitList;
    /// <summary>
    /// The "list2" array from the last load reply, sorted by grade descending; one storage slot is
    /// filled per entry.
    /// </summary>
    private JArray storageList;

    public InvenHeroDialog.eSortType CurrentSortType { get; set; }

    public List<StorageUnitItemButton> storageUnitItemButtonList { get; set; }
    public List<HeroStorageItemButton> heroStorageItemButtonList { get; set; }

    private int removePrice;
    /// <summary>
    /// Slot counts from the load reply. storageList.Count is shown over inven, and the grid is
    /// padded with more slots up to invenMax.
    /// </summary>
    private int invenMax;
    private int inven;
    private int unitInvenMaxCount;
    private int currentPrice;
    private int addPrice;
    private int storageValue;

    /// <summary>
    /// Caches child objects by fixed hierarchy paths, so renaming a child in the prefab breaks the
    /// lookup. It also spawns the drag panel under ViewDrag and sets the tab labels to their start
    /// colours.
    /// </summary>
    void Awake()
    {
        this.ScrollCameraTrans = this.transform.FindChild("UnitPanel/ScrollCameraButton");

        this.viewDragObj = this.transform.FindChild("ViewDrag").gameObject;

        GameObject cameraDragSetObj = NGUITools.AddChild(this.viewDragObj, ResourceFactory.Load("prefabs/TeamDialog/TeamUnitAddDrag") as GameObject);
        cameraDragSet = cameraDragSetObj.GetComponent<CameraDragSet>();
        cameraDragSet.Setting(this.ScrollCameraTrans);
        // Alphabetic sorting lets the button names built in setGridItem fix the display order.
        cameraDragSet.panelObj.GetComponent<UITable>().sorting = UITable.Sorting.Alphabetic;

        this.gridPanel = this.transform.FindChild("StoragePanel/GridPanel");
        this.grid = this.gridPanel.FindChild("Grid").GetComponent<UIGrid>();
        this.gridObject = grid.gameObject;

        this.cashLabel = this.transform.FindChild("ButtonPanel/CashButton/CashLabel").GetComponent<UILabel>();
        this.goldLabel = this.transform.FindChild("ButtonPanel/goldButton/goldLabel").GetComponent<UILabel>();
        this.storageCountLabel = this.transform.FindChild("ButtonPanel/StorageAddButton/countLabel").GetComponent<UILabel>();
        this.unitCountLabel = this.transform.FindChild("ButtonPanel/invenAddButton/countLabel").GetComponent<UILabel>();
        this.storageLabel = this.transform.FindChild("TapButton/_ButtonLabel/StorageLabel").GetComponent<UILabel>();
        this.frequencyLabel = this.transform.FindChild("TapButton/_ButtonLabel/FrequencyLabel").GetComponent<UILabel>();

        this.storageLabel.color = this.activeColor;
        this.frequencyLabel.color = this.enableColor;
        this.storageButtonObj = this.transform.FindChild("TapButton/_ButtonBG/StorageButton").gameObject;
        this.frequencyButtonObj = this.transform.FindChild("TapButton/_ButtonBG/FrequencyButton").gameObject;
        this.storageAddButton = this.transform.FindChild("ButtonPanel/StorageButton").gameObject;
        this.frequencyButton = this.transform.FindChild("ButtonPanel/FrequencyButton").gameObject;

        this.priceLabel = this.transform.FindChild("ButtonPanel/FrequencyButton/GoldLabel").GetComponent<UILabel>();
        this.priceLabel.text = "0";
        this.currentPrice = 0;


        this.sortTypeChangeLebel = this.transform.FindChild("ButtonPanel/GradeSortButton/shEnableLabel").GetComponent<UILabel>();
        this.sortTypeSprite = this.transform.FindChild("ButtonPanel/TypeButton/TypeIcon").GetComponent<UISprite>();
        this.sortTypeChangeLebel.text = EVNEREN.Lang.getString("CL01898");

        this.typeAddPanel = this.transform.FindChild("ButtonPanel/TypeButton/AddPanel").gameObject;

        this.infoLabel = this.transform.FindChild("TapButton/_ButtonLabel/InfoLabel").GetComponent<UILabel>();
        this.infoLabel.text = EVNEREN.Lang.getString("CL02509");
    }

    /// <summary>
    /// Must be called after instantiation; it keeps the parent dialog and starts the first load
    /// request.
    /// </summary>
    public void init(InvenHeroDialog parent)
    {
        this.parent = parent;

        this.getInfo();
    }

    /// <summary>
    /// Posts the "load" command with the player's session fields; ServerConnect handles the reply
    /// under the "load" case.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void getInfo()
    {
        // Starts the loading indicator, which ServerConnect removes when the reply arrives.
        EVNEREN.ServerData.ServerLoading();
        Hashtable jsonData = new Hashtable();
        jsonData.Add("lang", EVNEREN.ServerData.lang);
        jsonData.Add("svr", EVNEREN.ServerData.svr);
        jsonData.Add("platform", EVNEREN.ServerData.platform);
        jsonData.Add("uid", EVNEREN.ServerData.uid);
        jsonData.Add("command", "load");

        string bodyData = JsonFx.Json.JsonWriter.Serialize(jsonData);

        HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT_STORAGE, this.gameObject, bodyData);
        StartCoroutine(req.send());
    }

    /// <summary>
    /// Sends the server ids in storageUnitDic with the "storage" command. With nothing picked, no
    /// request is made.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void storage()
    {
        if (storageUnitDic != null && storageUnitDic.Count > 0)
        {
            EVNEREN.ServerData.ServerLoading();
            JArray dataList = new JArray();

            foreach (KeyValuePair<string, UnitCommonModel> data in this.storageUnitDic)
            {
                dataList.Add(data.Value.serverId);
            }

            Hashtable jsonData = new Hashtable();
            jsonData.Add("lang", EVNEREN.ServerData.lang);
            jsonData.Add("svr", EVNEREN.ServerData.svr);
            jsonData.Add("platform", EVNEREN.ServerData.platform);
            jsonData.Add("uid", EVNEREN.ServerData.uid);
            // The id array goes in as a JSON string nested inside the serialized body, not as a
            // nested array.
            jsonData.Add("unitList", dataList.ToString());
            jsonData.Add("command", "storage");

            string bodyData = JsonFx.Json.JsonWriter.Serialize(jsonData);

            HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT_STORAGE, this.gameObject, bodyData);
            StartCoroutine(req.send());
        }
    }

    /// <summary>
    /// Sends the server ids in removeUnitDic with the "remove" command, but only if the player's
    /// gold covers removePrice for each unit. For example, 3 units at 100 each need at least 300
    /// gold. Otherwise a confirm dialog is shown.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void remove()
    {
        if (removeUnitDic != null && removeUnitDic.Count > 0)
        {
            if (EVNEREN.ServerData.gold >= (removePrice * removeUnitDic.Count))
            {
                EVNEREN.ServerData.ServerLoading();
                JArray dataList = new JArray();

                foreach (KeyValuePair<string, UnitCommonModel> data in this.removeUnitDic)
                {
                    dataList.Add(data.Value.serverId);
                }

                Hashtable jsonData = new Hashtable();
                jsonData.Add("lang", EVNEREN.ServerData.lang);
                jsonData.Add("svr", EVNEREN.ServerData.svr);
                jsonData.Add("platform", EVNEREN.ServerData.platform);
                jsonData.Add("uid", EVNEREN.ServerData.uid);
                jsonData.Add("unitList", dataList.ToString());
                jsonData.Add("command", "remove");

                string bodyData = JsonFx.Json.JsonWriter.Serialize(jsonData);

                HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT_STORAGE, this.gameObject, bodyData);
                StartCoroutine(req.send());
            }
            else
            {
                // The dialog is given the method name "OnClickGold" on this object, which leads to
                // the gold purchase screen.
                EVNEREN.ServerData.ConfirmDialog(this.gameObject, "OnClickGold", EVNEREN.Lang.getString("CL00590"));
            }
        }
    }

    /// <summary>
    /// Opens the cash screen through the scene's Interface object and registers this screen to
    /// return to. It hides the drag view meanwhile, and setViewDragObj can restore it. Nothing
    /// happens if either lookup fails.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void OnClickRuby()
    {
        GameObject intergaceObj = GameObject.Find("Interface");

        if (intergaceObj != null)
        {
            InterfaceManager interfaceManager = intergaceObj.GetComponent<InterfaceManager>();

            if (interfaceManager != null)
            {
                interfaceManager.stageCashClicked(this.gameObject);
                EVNEREN.ServerData.addBeforeUiObject(this.gameObject);
                this.viewDragObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same as OnClickRuby but opens the gold screen; remove's confirm dialog targets it by name.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void OnClickGold()
    {
        GameObject intergaceObj = GameObject.Find("Interface");

        if (intergaceObj != null)
        {
            InterfaceManager interfaceManager = intergaceObj.GetComponent<InterfaceManager>();

            if (interfaceManager != null)
            {
                interfaceManager.goldClicked(this.gameObject);
                EVNEREN.ServerData.addBeforeUiObject(this.gameObject);
                this.viewDragObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows or hides the unit drag view after a one-second delay, not at once.
    /// </summary>
    public void setViewDragObj(bool active)
    {
        StartCoroutine(this.delaySet(active));
    }

    private IEnumerator delaySet(bool active)
    {
        yield return new WaitForSeconds(1f);

        this.viewDragObj.SetActive(active);
    }

    /// <summary>
    /// Refreshes the currency and count labels; it relies on a load reply having set storageList
    /// and unitList.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void goldReset()
    {
        this.setLabel();
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so the parent reload below still runs
    /// on this call.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void close()
    {
        Destroy(this.gameObject);

        if (this.parent != null)
        {
            this.parent.requestUnitLoad(true);
        }
    }


    [Beebyte.Obfuscator.SkipRename]
    private void help()
    {
        NGUITools.AddChild(EVNEREN.ServerData.popUpPanel, ResourceFactory.Load("prefabs/HelpDialog/heroStorageHelpDialog") as GameObject);
    }

    /// <summary>
    /// Handles every reply posted by this class's requests, branching on the reply's "command"
    /// field; commands not listed are ignored.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
	public void ServerConnect(string text)
	{
        // Clears the loading indicator started before each request, whatever the reply turns out
        // to be.
        EVNEREN.ServerData.ServerLoadingDelete();
		string serverState="";
        JToken recivedData = JsonConvert.DeserializeObject<JToken>(text);

		serverState = recivedData.Value<string> ("command");
        switch (serverState)
        {
            case "load":
                // A load reply resets the price and both pick sets. This makes sure no pick from
                // before the reload is sent again.
                this.currentPrice = 0;
                this.storageUnitDic = new Dictionary<string, UnitCommonModel>();
                this.removeUnitDic = new Dictionary<string, UnitCommonModel>();


                this.unitList = recivedData.Value<JArray>("list");
                this.storageList = recivedData.Value<JArray>("list2");
                this.removePrice = recivedData.Value<int>("removePrice");
                this.invenMax = recivedData.Value<int>("invenMax");
                this.inven = recivedData.Value<int>("inven");
                this.addPrice = recivedData.Value<int>("addPrice");
                this.storageValue = recivedData.Value<int>("storageValue");
                this.unitInvenMaxCount = recivedData.Value<int>("unitInvenMaxCount");

                EVNEREN.ServerData.gold = recivedData.Value<long>("gold");
                EVNEREN.ServerData.cash = recivedData.Value<int>("cash");

                this.setLabel();

                this.CurrentSortType = InvenHeroDialog.eSortType.Grade;
                this.sortTypeChangeLebel.text = EVNEREN.Lang.getString("CL01898");

                // The unit panel always starts sorted by grade, descending, after a load, and the
                // sort label is reset to match.
                this.sortedList = SortUnitJArray.dynamicSortSellInvenHero(this.unitList, InvenHeroDialog.eSortUpDown.DESC, InvenHeroDialog.eSortType.Grade);

                this.setUnitList();

                this.heroStorageItemButtonList = new List<HeroStorageItemButton>();
                // Old storage slot objects are deleted before new ones are added, so the grid
                // holds only this load's slots.
                EVNEREN.ServerData.deleteItem(this.gridObject);

                GameObject gridItem = ResourceFactory.Load("prefabs/InvenHero/storageItemButton") as GameObject;

                this.storageList = SortUnitJArray.dynamicSortSellInvenHero(this.storageList, InvenHeroDialog.eSortUpDown.DESC, InvenHeroDialog.eSortType.Grade);

                // One filled slot per stored unit; only these filled slots go into
                // heroStorageItemButtonList, which storageTap uses to clear selections.
                for (int i = 0; i < storageList.Count; i++)
                {
                    GameObject gridObj = NGUITools.AddChild(this.gridObject, gridItem);
                    HeroStorageItemButton tmp = gridObj.GetComponent<HeroStorageItemButton>();
                    tmp.init(this, storageList[i]);
                    this.heroStorageItemButtonList.Add(tmp);
                }

                // Pads with empty slots up to inven, built with init(false). For example, 5 stored
                // units and inven 8 add 3 of them.
                if (this.storageList.Count < this.inven)
                {
                    for (int i = 0; i < this.inven - this.storageList.Count; i++)
                    {
                        GameObject gridObj = NGUITools.AddChild(this.gridObject, gridItem);
                        HeroStorageItemButton tmp = gridObj.GetComponent<HeroStorageItemButton>();
                        tmp.init(false);
                    }
                }

                // Adds slots beyond inven up to invenMax, built with init(true). With inven 8 and
                // invenMax 12 that is 4 more, so the grid holds 12 in all.
                if (this.inven < this.invenMax)
                {
                    for (int i = 0; i < this.invenMax - this.inven; i++)
                    {
                        GameObject gridObj = NGUITools.AddChild(this.gridObject, gridItem);
                        HeroStorageItemButton tmp = gridObj.GetComponent<HeroStorageItemButton>();
                        tmp.init(true);
                    }
                }

                this.grid.Reposition();
                break;
            // A success reply for storage, remove or slot purchase is followed by a full reload,
            // so lists, counts and currency come from the server.
            case "storage":
                this.getInfo();
                break;
            case "remove":
                this.getInfo();
                break;
            case "storageadd":
                EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL02522"), false);
                this.getInfo();
                break;
            case "notice":
                // The "msg" field is used as a localization key, not as display text.
                EVNEREN.ServerData.showToast(EVNEREN.Lang.getString(recivedData.Value<string>("msg")), false);
                break;
        }
	}

    /// <summary>
    /// Filters sortedList by the current unit type and rebuilds the unit panel. It looks up each
    /// unit's base stats by the string unitid followed by grade, such as "1001" and 3 giving
    /// "10013", and compares its sex field.
    /// </summary>
    private void setUnitList()
    {
        // The value -1 means no filter; MAN to MACHINE map to 0 through 5 in enum order.
        int i = 0;

        switch (this.currentSortUnitType)
        {
            case UNITTYPE.ALL:
                i = -1;
                break;
            case UNITTYPE.MAN:
                i = 0;
                break;
            case UNITTYPE.WOMAN:
                i = 1;
                break;
            case UNITTYPE.BEAST:
                i = 2;
                break;
            case UNITTYPE.DEMON:
                i = 3;
                break;
            case UNITTYPE.SOUL:
                i = 4;
                break;
            case UNITTYPE.MACHINE:
                i = 5;
                break;
            default:
                break;
        }

        // The shared list is cleared here and refilled, so setGridItem always sees only the latest
        // filter result.
        allunitJtokenList.Clear();

        for (int j = 0; j < sortedList.Count; j++)
        {
            JToken jToken = sortedList[j];

            String unitid   = jToken.Value<string>("unitid");
            int grade       = jToken.Value<int>("grade");
            UnitBaseStatModel baseStatModel = null;
            baseStatModel = (UnitBaseStatModel) EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash[unitid + grade];

            if (i == -1 || baseStatModel.sex == i)
            {
                allunitJtokenList.Add(sortedList[j]);
            }
        }
        StartCoroutine(this.setGridItem());
    }

    /// <summary>
    /// Rebuilds the unit buttons while the panel is invisible: alpha is set to 0 and the drag
    /// camera is reset to a fixed start position. The table is repositioned one frame later and
    /// then fades back in over 0.3 seconds.
    /// </summary>
    private IEnumerator setGridItem()
    {
        EVNEREN.ServerData.deleteItem(cameraDragSet.panelObj);

        UIPanel panel = cameraDragSet.panelObj.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.alpha = 0;
        }

        this.cameraTransPos = this.cameraDragSet.myDragCamera.transform;
        this.cameraTransPos.localPosition = new Vector3(347, -215, 0);
        this.cameraDragSet.myDragCamera.Press(true);

        GameObject gridItem = ResourceFactory.Load("prefabs/InvenHero/StorageUnitItemButton") as GameObject;
        if (this.storageUnitItemButtonList == null)
        {
            this.storageUnitItemButtonList = new List<StorageUnitItemButton>();
        }

        // Built into a new list and swapped in at the end, so storageUnitItemButtonList holds only
        // the buttons for this rebuild.
        List<StorageUnitItemButton> newUnitButtonList = new List<StorageUnitItemButton>();

        for (int i = 0; i < allunitJtokenList.Count; i++)
        {
            JToken tmpToken = allunitJtokenList[i];

            GameObject gridObj = NGUITools.AddChild(cameraDragSet.panelObj, gridItem);
            StorageUnitItemButton tmp = gridObj.GetComponent<StorageUnitItemButton>();
            tmp.init(allunitJtokenList[i], this);
            gridObj.GetComponent<UIDragCamera>().draggableCamera = cameraDragSet.myDragCamera;
            // The zero-padded index, such as 7 giving "007StorageUnitItemButton", keeps the
            // alphabetic table order equal to list order for up to 1000 items.
            gridObj.name = i.ToString("D3") + "StorageUnitItemButton";
            newUnitButtonList.Add(tmp);
        }
        this.storageUnitItemButtonList = newUnitButtonList;

        yield return null;

        this.repositionGrid();

        TweenAlpha.Begin(panel.gameObject, 0.3f, 1);
    }

    /// <summary>
    /// Replaces sortedList with the loaded unitList sorted by sortType. It does not rebuild the
    /// panel; setUnitList does that.
    /// </summary>
    public void sortAllUnits(JArray unitListm, int sortType = 0)
    {
        this.sortedList = SortUnitJArray.sortUnitJArrayInInvenHero(this.unitList, new long[0] { }, new long[0] { }, sortType);
    }

    /// <summary>
    /// Shows cash and gold, plus stored count over inven and unit count over unitInvenMaxCount, for
    /// example "5 / 8".
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    public void setLabel()
    {
        this.cashLabel.text = EVNEREN.ServerData.getNumberFormatComma(EVNEREN.ServerData.cash);
        this.goldLabel.text = EVNEREN.ServerData.getNumberFormatComma(EVNEREN.ServerData.gold);

        this.storageCountLabel.text = this.storageList.Count + " / " + this.inven;
        this.unitCountLabel.text = this.unitList.Count + " / " + this.unitInvenMaxCount;
    }

    /// <summary>
    /// Lays out the unit table in 4 columns with fixed padding; repositionNow makes it re-layout.
    /// </summary>
    private void repositionGrid()
    {
        this.cameraDragSet.ui_table.padding.x = 11f;
        this.cameraDragSet.ui_table.padding.y = 7f;
        this.cameraDragSet.ui_table.columns = 4;
        this.cameraDragSet.ui_table.repositionNow = true;
    }

    /// <summary>
    /// Switches between grade and level sorting, descending, and rebuilds the filtered panel. Any
    /// other sort type does nothing.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void OnClickSortTypeSelect()
    {
        switch (this.CurrentSortType)
        {
            case InvenHeroDialog.eSortType.Grade:
                this.CurrentSortType = InvenHeroDialog.eSortType.Level;
                this.sortTypeChangeLebel.text = EVNEREN.Lang.getString("CL01626");
                // Re-sorts the current sortedList, not unitList.
                this.sortedList = SortUnitJArray.dynamicSortSellInvenHero(this.sortedList, InvenHeroDialog.eSortUpDown.DESC, InvenHeroDialog.eSortType.Level);
                this.setUnitList();
                break;
            case InvenHeroDialog.eSortType.Level:
                this.CurrentSortType = InvenHeroDialog.eSortType.Grade;
                this.sortTypeChangeLebel.text = EVNEREN.Lang.getString("CL01898");
                this.sortedList = SortUnitJArray.dynamicSortSellInvenHero(this.sortedList, InvenHeroDialog.eSortUpDown.DESC, InvenHeroDialog.eSortType.Grade);
                this.setUnitList();
                break;
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    private void sortClicked()
    {
        this.OnClickSortTypeSelect();
    }

    /// <summary>
    /// Shows or hides the unit type picker panel.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void typeClicked()
    {
        this.typeAddPanel.SetActive(!this.typeAddPanel.activeSelf);
    }

    /// <summary>
    /// Each type handler closes the picker and sets the type icon, which MakePixelPerfect resizes
    /// to the sprite's own size. It then stores the filter and rebuilds the unit panel.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void manTypeClicked()
    {
        this.typeAddPanel.SetActive(false);        
        this.sortTypeSprite.spriteName = "Man";
        this.sortTypeSprite.MakePixelPerfect();

        this.currentSortUnitType = UNITTYPE.MAN;

        this.setUnitList();
    }

    [Beebyte.Obfuscator.SkipRename]
    private void womanTypeClicked()
    {
        this.typeAddPanel.SetActive(false);
        this.sortTypeSprite.spriteName = "Woman";
        this.sortTypeSprite.MakePixelPerfect();

        this.currentSortUnitType = UNITTYPE.WOMAN;

        this.setUnitList();
    }

    [Beebyte.Obfuscator.SkipRename]
    private void beastTypeClicked()
    {
        this.typeAddPanel.SetActive(false);
        this.sortTypeSprite.spriteName = "Beast";
        this.sortTypeSprite.MakePixelPerfect();

        this.currentSortUnitType = UNITTYPE.BEAST;

        this.setUnitList();
    }

    [Beebyte.Obfuscator.SkipRename]
    private void soulTypeClicked()
    {
        this.typeAddPanel.SetActive(false);
        this.sortTypeSprite.spriteName = "Soul";
        this.sortTypeSprite.MakePixelPerfect();

        this.currentSortUnitType = UNITTYPE.SOUL;

        this.setUnitList();
    }

    /// <summary>
    /// Sets the DEMON filter with the "Demon" icon.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void devilTypeClicked()
    {
        this.typeAddPanel.SetActive(false);
        this.sortTypeSprite.spriteName = "Demon";
        this.sortTypeSprite.MakePixelPerfect();

        this.currentSortUnitType = UNITTYPE.DEMON;

        this.setUnitList();
    }

    [Beebyte.Obfuscator.SkipRename]
    private void machineTypeClicked()
    {
        this.typeAddPanel.SetActive(false);
        this.sortTypeSprite.spriteName = "Machine";
        this.sortTypeSprite.MakePixelPerfect();

        this.currentSortUnitType = UNITTYPE.MACHINE;

        this.setUnitList();
    }

    /// <summary>
    /// ALL turns off type filtering, so every unit in sortedList is shown.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void allTypeClicked()
    {
        this.typeAddPanel.SetActive(false);
        this.sortTypeSprite.spriteName = "Icon_All";
        this.sortTypeSprite.MakePixelPerfect();
        
        this.currentSortUnitType = UNITTYPE.ALL;

        this.setUnitList();
    }

    /// <summary>
    /// Opens the expansion popup with price, slot step and current slots only while inven is below
    /// invenMax; at the cap it shows a toast.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void storageadd()
    {
        if (this.inven < this.invenMax)
        {
            GameObject obj = NGUITools.AddChild(EVNEREN.ServerData.popUpPanel, ResourceFactory.Load("prefabs/InvenHero/storageExpansionPopup") as GameObject);
            obj.GetComponent<StorageExpansionManager>().init(this, this.addPrice, this.storageValue, this.inven);
        }
        else
        {
            EVNEREN.ServerData.showToast(EVNEREN.Lang.getString("CL01291"), false);
        }
    }

    /// <summary>
    /// Sends the "storageadd" command if cash covers addPrice. Otherwise it shows a confirm dialog
    /// that targets OnClickRuby by name.
    /// </summary>
    public void invenaddExe()
    {
        if (this.addPrice <= EVNEREN.ServerData.cash)
        {
            EVNEREN.ServerData.ServerLoading();
            Hashtable jsonData = new Hashtable();
            jsonData.Add("lang", EVNEREN.ServerData.lang);
            jsonData.Add("svr", EVNEREN.ServerData.svr);
            jsonData.Add("platform", EVNEREN.ServerData.platform);
            jsonData.Add("uid", EVNEREN.ServerData.uid);
            jsonData.Add("command", "storageadd");

            string bodyData = JsonFx.Json.JsonWriter.Serialize(jsonData);

            HTTPREQUEST.HttpRequest req = new HTTPREQUEST.HttpRequest(HttpUrlFactory.UNIT_STORAGE, this.gameObject, bodyData);
            StartCoroutine(req.send());
        }
        else
        {
            EVNEREN.ServerData.ConfirmDialog(this.gameObject, "OnClickRuby", EVNEREN.Lang.getString("CL01475"));
        }
    }

    /// <summary>
    /// Switches from the remove tab to the storage tab. It clears every storage slot selection and
    /// removeUnitDic and resets the shown price. Nothing happens if the storage tab is already
    /// active.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void storageTap()
    {
        if (this.currentTapType == TAPTYPE.REMOVE)
        {
            this.currentTapType = TAPTYPE.STORAGE;

            this.storageButtonObj.SetActive(true);
            this.frequencyButtonObj.SetActive(false);
            this.storageAddButton.SetActive(true);
            this.frequencyButton.SetActive(false);

            this.storageLabel.color = this.activeColor;
            this.frequencyLabel.color = this.enableColor;

            for (int i = 0; i < this.heroStorageItemButtonList.Count; i++)
            {
                this.heroStorageItemButtonList[i].setSelect(false);
            }

            this.removeUnitDic = new Dictionary<string, UnitCommonModel>();

            this.infoLabel.text = EVNEREN.Lang.getString("CL02509");

            this.setPriceLabel();
        }
    }

    /// <summary>
    /// Switches from the storage tab to the remove tab. It clears unit button selections and
    /// storageUnitDic so the two pick sets never overlap.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    private void removeTap()
    {
        if (this.currentTapType == TAPTYPE.STORAGE)
        {
            this.currentTapType = TAPTYPE.REMOVE;

            this.storageButtonObj.SetActive(false);
            this.frequencyButtonObj.SetActive(true);
            this.storageAddButton.SetActive(false);
            this.frequencyButton.SetActive(true);

            this.storageLabel.color = this.enableColor;
            this.frequencyLabel.color = this.activeColor;

            for (int i = 0; i < this.storageUnitItemButtonList.Count; i++)
            {
                this.storageUnitItemButtonList[i].setSelect(false);
            }

            this.storageUnitDic = new Dictionary<string, UnitCommonModel>();

            this.infoLabel.text = EVNEREN.Lang.getString("CL02512");
        }
    }

    /// <summary>
    /// Assigning through the indexer makes a repeated add overwrite rather than throw. Removing an
    /// id that is not there changes nothing.
    /// </summary>
    public void setStorageUnitDic(string serverid, UnitCommonModel common, bool isAdd)
    {
        if (isAdd)
        {
            this.storageUnitDic[serverid] = common;
        }
        else
        {
            this.storageUnitDic.Remove(serverid);
        }
    }

    /// <summary>
    /// Same add or remove rule as setStorageUnitDic, then the gold price label is refreshed from
    /// the new count.
    /// </summary>
    public void setRemoveUnitDic(string serverid, UnitCommonModel common, bool isAdd)
    {
        if (isAdd)
        {
            this.removeUnitDic[serverid] = common;
        }
        else
        {
            this.removeUnitDic.Remove(serverid);
        }

        this.setPriceLabel();
    }

    /// <summary>
    /// Shows the total removal cost; for example, 4 units at a removePrice of 250 give 1000 before
    /// formatting.
    /// </summary>
    private void setPriceLabel()
    {
        this.priceLabel.text = EVNEREN.ServerData.getNumberFormatComma((this.removeUnitDic.Count * removePrice));
    }

    /// <summary>
    /// The active tab: STORAGE moves units into storage, REMOVE takes stored units out for gold.
    /// </summary>
    public enum TAPTYPE
    {
        STORAGE,
        REMOVE
    }

    /// <summary>
    /// Unit type filter; setUnitList maps each member after ALL to its position minus one, such as
    /// DEMON to 3 and SOUL to 4.
    /// </summary>
    public enum UNITTYPE
    {
        ALL,
        MAN,
        WOMAN,
        BEAST,
        DEMON,
        SOUL,
        MACHINE
    }
}
