/*
 * Runs the item-crafting dialog: it loads all craftable recipes and inventory counts from the
 * server, lists units and their recipes in two scroll grids, and sends craft and sell requests.
 * Awake looks up the UI children and immediately calls getInfo. Every request names ServerConnect
 * as its callback, and ServerConnect dispatches on the reply's "command" field. The getallrecipe
 * reply rebuilds invenHash, allRecipeList and allUnitList, and both currency-changing replies end
 * by calling getInfo again. setRecipe redraws the grids from those lists through the nowPtype,
 * nowOtype and nowunitid filters, which the tab and sort callbacks change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HTTPREQUEST;
using JsonFx.Json;
using EVNEREN;

public class ProductionItemDialog : MonoBehaviour
{
    /// <summary>
    /// Maps item id to owned count, taken from the "itemlist" of the getallrecipe reply;
    /// chkMatCount reads it, and an id missing here counts as not owned.
    /// </summary>
    public Hashtable invenHash = new Hashtable();

    private GameObject addPanel;
    private GameObject heroGridObj;
    private GameObject itemGridObj;

    private JArray normalRecipeList;
    private JArray highRecipeList;

    private bool addPanelOn = false;

    private UIScrollView itemScroll;
    private UIScrollView unitScroll;

    private UILabel nowGold;
    private UILabel nowRuby;
    private UILabel nowEllanSeal;
    private UILabel nowEllanPoint;

    private UIGrid heroGrid;
    private UIGrid itemGrid;

    public InvenEquipDialogManager parent;

    /// <summary>
    /// Unit ids that own at least one recipe, kept in the order they first appear in the recipe
    /// list; Contains checks keep it free of duplicates across refreshes.
    /// </summary>
    private  BetterList<string> allUnitList = new BetterList<string>();
    private BetterList<recipeModel> allRecipeList = new BetterList<recipeModel>();    //전체 리스트
    /// <summary>
    /// Read from "maxproductnum" on every getallrecipe reply.
    /// </summary>
    public int limitProductCount;

    /// <summary>
    /// Product-type filter for setRecipe, where 0 shows all types; each sort button sets its own
    /// value, for example weaponbutton sets 4.
    /// </summary>
    private int nowPtype = 0;
    /// <summary>
    /// Crafting-tier filter: 0 shows only recipes with advancedCraftingType 0, and any value of 1
    /// or more shows every recipe whose type is 1 or more.
    /// </summary>
    private int nowOtype = 0;
    /// <summary>
    /// Zero means nothing has been picked yet, so the first recipe of the next getallrecipe reply
    /// picks both this id and nowunitid.
    /// </summary>
    public int nowRecipeId = 0;

    private GameObject optionObj;
    public GameObject itemInfoObj;

    private GameObject normalObj;
    private GameObject specialObj;

    private UILabel normalLabel;
    private UILabel specialLabel;
    private UILabel normalCoverLabel;
    private UILabel specialCoverLabel;

    public string nowunitid;

    private UILabel addPanelLabel;
    private UILabel titleLabel;
    private UILabel selButtonLabel;

    private GameObject newNormalObj;
    private GameObject newRareObj;

    public bool fromspecial = false;
    /// <summary>
    /// While true, most button callbacks return at once; helpClicked and goldReset do not check it.
    /// </summary>
    public bool buttonFlag = false;

    static Dictionary<string ,int> anc;

    void Awake()
    {
        addPanel = transform.FindChild("ButtonPanel/SortButton/addPanel").gameObject;
        heroGridObj = transform.FindChild("UnitListPanel/GridPanel/Grid").gameObject;
        itemGridObj = transform.FindChild("ItemListPanel/GridPanel/Grid").gameObject;

        heroGrid = transform.FindChild("UnitListPanel/GridPanel/Grid").GetComponent<UIGrid>();
        itemGrid = transform.FindChild("ItemListPanel/GridPanel/Grid").GetComponent<UIGrid>();

        itemScroll = transform.FindChild("ItemListPanel/GridPanel").GetComponent<UIScrollView>();
        unitScroll = transform.FindChild("UnitListPanel/GridPanel").GetComponent<UIScrollView>();

        nowGold = transform.FindChild("ButtonPanel/GoldButton/GoldLabel").GetComponent<UILabel>();
        nowRuby = transform.FindChild("ButtonPanel/CashButton/CashLabel").GetComponent<UILabel>();
        nowEllanSeal = transform.FindChild("ButtonPanel/EllanButton/EllanLabel").GetComponent<UILabel>();
        nowEllanPoint = transform.FindChild("ButtonPanel/PointBUtton/PointLabel").GetComponent<UILabel>();

        normalObj = transform.FindChild("ButtonPanel/_ButtonBG/TapButton1").gameObject;
        specialObj = transform.FindChild("ButtonPanel/_ButtonBG/TapButton2").gameObject;

        normalLabel = transform.FindChild("ButtonPanel/_ButtonBG/TapButton1/Label").GetComponent<UILabel>();
        specialLabel = transform.FindChild("ButtonPanel/_ButtonBG/TapButton2/Label").GetComponent<UILabel>();
        normalCoverLabel = transform.FindChild("ButtonPanel/_ButtonCover/TapButton1/Label").GetComponent<UILabel>();
        specialCoverLabel = transform.FindChild("ButtonPanel/_ButtonCover/TapButton2/Label").GetComponent<UILabel>();

        addPanelLabel = transform.FindChild("ButtonPanel/SortButton/Label").GetComponent<UILabel>();
        titleLabel = transform.FindChild("ButtonPanel/CloseButton/titleLable").GetComponent<UILabel>();
        selButtonLabel = transform.FindChild("ButtonPanel/SortButton/Label").GetComponent<UILabel>();

        newNormalObj = transform.FindChild("ButtonPanel/_ButtonCover/TapButton1/newAnim").gameObject;
        newRareObj = transform.FindChild("ButtonPanel/_ButtonCover/TapButton2/newAnim").gameObject;

        // The recipe request is sent here, before init runs, so the lists fill in when
        // ServerConnect gets the reply.
        getInfo();

        // The four tab labels are set one frame after Awake, not within it.
        StartCoroutine(delayLangSet());

        titleLabel.text = Lang.getString("CL02955");
        selButtonLabel.text = Lang.getString("CL01479");
    }

    IEnumerator delayLangSet()
    {
        yield return null;
        normalLabel.text = Lang.getString("CL02956");
        specialLabel.text = Lang.getString("CL02957");

        normalCoverLabel.text = Lang.getString("CL02956");
        specialCoverLabel.text = Lang.getString("CL02957");
    }
    /// <summary>
    /// Forwards to the info dialog made by callOptionSelectPanel, so call it only between that call
    /// and callcloseoptionSelect, which clears itemInfoObj.
    /// </summary>
    public void setoptionData(string optionid, float minValue, float maxValue, int num)
    {
        itemInfoObj.GetComponent<ProductionItemInfoDialog>().setOptionValue(optionid, minValue, maxValue, num);
    }
    public void disSetoptionData(string optionid, int num)
    {
        itemInfoObj.GetComponent<ProductionItemInfoDialog>().resetOptionValue(optionid,num);
    }
    /// <summary>
    /// Opens two dialogs side by side: the option picker and the item info panel, whose inner panel
    /// is moved 260 units left.
    /// </summary>
    public void callOptionSelectPanel(recipeModel model, int itemcount)
    {
        optionObj = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/ProductionItem/productionOptionPrefab") as GameObject);
        optionObj.GetComponent<ProductionOptionDialog>().init(this,model, itemcount);
        itemInfoObj = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/ProductionItem/productionItemInfoPrefab") as GameObject);
        itemInfoObj.GetComponent<ProductionItemInfoDialog>().init(this, model);
        itemInfoObj.GetComponent<ProductionItemInfoDialog>().itemPanelObj.transform.localPosition = new Vector3(-260f, 0f, 0f);
    }
    public void callcloseoptionSelect()
    {
        if(optionObj != null)
            optionObj.GetComponent<ProductionOptionDialog>().callbackClose();
        itemInfoObj.GetComponent<ProductionItemInfoDialog>().callbackClose();
        itemInfoObj = null;
    }
    #region Server
    /// <summary>
    /// Sends the craft request; the reply returns to ServerConnect under the "productionitem" case,
    /// which shows the results and reloads all recipe data.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    public void requestProduction(int recipeid, int itemcount, string optionid1, string optionid2)
    {
        ServerData.ServerLoading();
        Hashtable sendData = new Hashtable();
        sendData.Add("lang", ServerData.lang);
        sendData.Add("svr", ServerData.svr);
        sendData.Add("platform", ServerData.platform);
        sendData.Add("uid", ServerData.uid);
        sendData.Add("recipeid", recipeid);
        sendData.Add("count", itemcount);
        sendData.Add("option1", optionid1);
        sendData.Add("option2", optionid2);
        sendData.Add("command", "productionitem");

        string jsonString = JsonWriter.Serialize(sendData);

        HTTPREQUEST.HttpRequest request = new HttpRequest(HttpUrlFactory.ITEM, gameObject, jsonString, 1, 0, "ServerConnect");
        StartCoroutine(request.send());
    }

    /// <summary>
    /// Asks for every recipe together with the inventory counts and currencies that the
    /// availability checks need; the reply fills the lists in the "getallrecipe" case.
    /// </summary>
    void getInfo()
    {
        ServerData.ServerLoading();
        Hashtable sendData = new Hashtable();
        sendData.Add("lang", ServerData.lang);
        sendData.Add("svr", ServerData.svr);
        sendData.Add("platform", ServerData.platform);
        sendData.Add("uid", ServerData.uid);
        sendData.Add("command", "getallrecipe");

        string jsonString = JsonWriter.Serialize(sendData);

        HTTPREQUEST.HttpRequest request = new HttpRequest(HttpUrlFactory.ITEM, gameObject, jsonString, 1, 0, "ServerConnect");
        StartCoroutine(request.send());
    }
    #endregion
    /// <summary>
    /// Only stores the caller and refreshes the currency labels; the data request was already sent
    /// in Awake.
    /// </summary>
    public void init(InvenEquipDialogManager invenParent = null)
    {
        parent = invenParent;
        setMoneyLabel();
    }

    /// <summary>
    /// 아이템 판매 요청
    /// </summary>
    /// <param name="itemid"></param>
    /// <param name="count"></param>
    public void requestSellItem(string itemid, int count)
    {
        // The reply is handled under "sell", which updates gold and then calls getInfo again so
        // inventory counts are reloaded.
        ServerData.ServerLoading();

        Hashtable sendData = new Hashtable();
        sendData.Add("lang", ServerData.lang);
        sendData.Add("svr", ServerData.svr);
        sendData.Add("platform", ServerData.platform);
        sendData.Add("uid", ServerData.uid);
        sendData.Add("itemid", itemid);
        sendData.Add("count", count);
        sendData.Add("command", "sell");

        string jsonString = JsonWriter.Serialize(sendData);

        HTTPREQUEST.HttpRequest request = new HttpRequest(HttpUrlFactory.ITEM, gameObject, jsonString, 1, 0, "ServerConnect");
        StartCoroutine(request.send());
    }

    /// <summary>
    /// 스크롤뷰에 뿌여주는 부분
    /// </summary>
    public void setRecipe()
    {
        // Both grids are emptied first, so each call redraws the grids from scratch instead of
        // adding to them.
        ServerData.deleteItem(itemGridObj);

        ServerData.deleteItem(heroGridObj);

        GameObject callButton = ResourceFactory.Load("prefabs/InvenItem/ProductionItem/productionItemButton") as GameObject;

        GameObject unitButton = ResourceFactory.Load("prefabs/InvenItem/ProductionItem/unitListItemButton") as GameObject;

        // A recipe gets a button only if it passes three filters: product type (or nowPtype 0),
        // crafting tier, and unit. For example, with nowPtype 4 and nowOtype 1, a recipe of
        // productType 4 with advancedCraftingType 2 is shown if its unitId equals nowunitid.
        for (int i = 0; i < allRecipeList.size; i ++)
        {
            recipeModel data = allRecipeList[i];

            if (data.productType == nowPtype || nowPtype == 0)
            {
                if ((data.advancedCraftingType == 0 && nowOtype == 0) || (data.advancedCraftingType >= 1 && nowOtype >= 1))
                {
                    if (data.unitId.Equals(nowunitid))
                    {
                        GameObject obj = NGUITools.AddChild(itemGridObj, callButton);
                        obj.GetComponent<ProductionItemButton>().init(this, data);
                    }
                }
            }
        }

        // Every known unit is listed whatever the filters are, and only the one that equals
        // nowunitid shows its selection marker.
        for(int i = 0; i < allUnitList.size; i ++)
        {
            string unitid = allUnitList[i];
            GameObject obj = NGUITools.AddChild(heroGridObj, unitButton);
            obj.GetComponent<UnitListItemButton>().init(this, unitid);
            if (nowunitid != null && nowunitid.Equals(unitid))
                obj.GetComponent<UnitListItemButton>().selectObj.SetActive(true);
            else
                obj.GetComponent<UnitListItemButton>().selectObj.SetActive(false);
        }
        // Grids are laid out again and the scroll views go back to the start, so a shorter list
        // after filtering does not stay scrolled past its end.
        heroGrid.Reposition();
        itemGrid.Reposition();
        itemScroll.ResetPosition();
        unitScroll.ResetPosition();

        unitScroll.enabled = true;
    }
    /// <summary>
    /// 골드, 루비, 엘란 보유량 확인
    /// </summary>
    public bool chkCost(recipeModel chkModel, int itemcount = 1)
    {
        // The cost is multiplied by the craft count before the compare: cost 1000 GOLD with
        // itemcount 3 and 2500 gold gives 3000 > 2500, so this returns false.
        if (chkModel.costType.Equals("GOLD"))
        {
            if(chkModel.cost*itemcount > ServerData.gold)
            {
                return false;
            }
        }
        else if (chkModel.costType.Equals("RUBY"))
        {
            if (chkModel.cost * itemcount > ServerData.cash)
            {
                return false;
            }
        }
        else if (chkModel.costType.Equals("ELLAN_SEAL"))
        {
            if (chkModel.cost*itemcount > ServerData.ellan)
            {
                return false;
            }
        }
        // A costType other than GOLD, RUBY or ELLAN_SEAL passes with no balance check.
        return true;
    }

    public bool chkMatCount(recipeModel chkModel, int count = 1)
    {
        // Each check below returns false as soon as an item is missing from invenHash or held in a
        // smaller amount than needed for count crafts.
        bool returnFlag = false;

        // Needed amount scales with count: materialAmount1 3 with count 2 needs 6, so holding 5
        // fails.
        if ((invenHash[chkModel.materialItem1] == null) ||
            ((int)invenHash[chkModel.materialItem1] < chkModel.materialAmount1 * count))
        {
            return returnFlag;
        }

        if ((invenHash[chkModel.materialItem2] == null) ||
            ((int)invenHash[chkModel.materialItem2] < chkModel.materialAmount2 * count))
        {
            return returnFlag;
        }

        if ((invenHash[chkModel.materialItem3] == null) ||
            ((int)invenHash[chkModel.materialItem3] < chkModel.materialAmount3 * count))
        {
            return returnFlag;
        }

        if ((invenHash[chkModel.materialItem4] == null) ||
            ((int)invenHash[chkModel.materialItem4] < chkModel.materialAmount4 * count))
        {
            return returnFlag;
        }
        if ((invenHash[chkModel.uniqueItem1] == null) ||
            ((int)invenHash[chkModel.uniqueItem1] < chkModel.uniqueAmount1 * count))
        {
            return returnFlag;
        }
        // Recipes of tier 0 need only the four materials and the unique item.
        if (chkModel.advancedCraftingType == 0)
            return true;
        // The three checks below each look up rareItemId1; the amount compare is applied only in
        // the check whose advancedCraftingType matches (rareAmount1, 2 or 3).
        if ((invenHash[chkModel.rareItemId1] == null)||
            ((chkModel.advancedCraftingType == 1) && ((int)invenHash[chkModel.rareItemId1] < chkModel.rareAmount1 * count)))
        {
            return returnFlag;
        }

        if ((invenHash[chkModel.rareItemId1] == null) ||
            ((chkModel.advancedCraftingType == 2) && ((int)invenHash[chkModel.rareItemId1] < chkModel.rareAmount2 * count)))
        {
            return returnFlag;
        }

        if ((invenHash[chkModel.rareItemId1] == null) ||
            ((chkModel.advancedCraftingType == 3) && ((int)invenHash[chkModel.rareItemId1] < chkModel.rareAmount3 * count)))
        {
            return returnFlag;
        }

        return true;
    }


    /// <summary>
    /// True if any recipe of the unit can be crafted once right now, judged by both materials and
    /// cost.
    /// </summary>
    public bool chkunitnewRecipe(string unitid)
    {
        for(int i = 0; i < allRecipeList.size; i ++)
        {
            recipeModel chkModel = allRecipeList[i];

            if(unitid.Equals(chkModel.unitId) && chkMatCount(chkModel) && chkCost(chkModel))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 서버 통신 결과값 반영
    /// </summary>
    /// <param name="text"></param>
    [Beebyte.Obfuscator.SkipRename]
    private void ServerConnect(string text)
    {
        // Callback for every request this dialog sends; it clears the loading indicator first and
        // then dispatches on the reply's "command" string. Each HttpRequest names this method by
        // string, so renaming it would stop replies from reaching it.
        ServerData.ServerLoadingDelete();

        string command = null;
        JToken json = JsonConvert.DeserializeObject<JToken>(text);
        command = json.Value<string>("command");

        switch(command)
        {
            case "getallrecipe":
                CCLog.Log("my all recipe is : " + json.ToString());

                // The inventory map is cleared before the refill because invenHash.Add fails on a
                // key that is already present.
                invenHash.Clear();
                JArray itemlist = json.Value<JArray>("itemlist");

                for(int i = 0; i < itemlist.Count;i ++)
                {
                    string itemid = itemlist[i].Value<string>("itemid");
                    int itemcount = itemlist[i].Value<int>("count");
                    invenHash.Add(itemid, itemcount);
                }

                bool isNewNormal = false;
                bool isNewRare = false;

                JArray recipelist = json.Value<JArray>("recipelist");

                allRecipeList.Clear();
                // allRecipeList is rebuilt, while allUnitList is not cleared and only grows
                // through the Contains check below.
                limitProductCount = json.Value<int>("maxproductnum");

                for (int i = 0; i < recipelist.Count;i++)
                {
                    recipeModel model = new recipeModel();
                    model.init(recipelist[i]);

                    // The first recipe of the first load sets the current recipe and unit, and
                    // later reloads keep that choice.
                    if(nowRecipeId == 0)
                    {
                        nowRecipeId = model.recipeId;
                        nowunitid = model.unitId;
                        allUnitList.Add(model.unitId);
                    }
                    if(!allUnitList.Contains(model.unitId))
                        allUnitList.Add(model.unitId);

                    // The tab "new" marks are set if at least one recipe of that tier can be
                    // crafted once with the inventory and currency known at this point in the
                    // loop.
                    if (chkMatCount(model) && chkCost(model))
                    {
                        if (model.advancedCraftingType == 0 && isNewNormal == false)
                            isNewNormal = true;
                        else if (model.advancedCraftingType > 0 && isNewRare == false)
                            isNewRare = true;
                    }

                    allRecipeList.Add(model);
                }

                // Currency is updated after the loop, so the chkCost calls above compare against
                // the balances held before this reply.
                ServerData.gold = json.Value<long>("gold");
                ServerData.cash = json.Value<int>("cash");
                ServerData.ellan = json.Value<int>("ellan");
                ServerData.ellanpoint = json.Value<long>("ellanpoint");

                if (isNewNormal)
                    newNormalObj.SetActive(true);
                else
                    newNormalObj.SetActive(false);

                if (isNewRare)
                    newRareObj.SetActive(true);
                else
                    newRareObj.SetActive(false);

                setMoneyLabel();
                // Grids are redrawn last, once every list and label is current.
                setRecipe();

            break;

            case "productionitem":
                // Shows the results in a new dialog and takes the new balances from the reply.
                JArray resultList = json.Value<JArray>("resultlist");
                GameObject productPrefab = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/ProductionItem/productionResultPrefab") as GameObject);
                productPrefab.GetComponent<ProductionResultManager>().init(resultList);
                ServerData.gold = json.Value<long>("gold");
                ServerData.cash = json.Value<int>("cash");
                ServerData.ellan = json.Value<int>("ellan");
                ServerData.ellanpoint = json.Value<long>("ellanpoint");
                ServerData.refreshGoldNCash();
                setMoneyLabel();
                // Reloads recipes and inventory because crafting used up materials, which changes
                // counts, availability and the new marks.
                getInfo();
            break;

            case "sell":
                ServerData.ServerLoadingDelete();
                // Gold is updated only when the reply has a non-empty "gold" field.
                if (!string.IsNullOrEmpty(json.Value<string>("gold")))
                {
                    ServerData.gold = json.Value<long>("gold");
                    ServerData.refreshGoldNCash();
                }
                getInfo();
                ServerData.showToast(json.Value<string>("msg"));

                if (ServerData.isTapjoyOn)
                {
                    string itemId = json.Value<string>( "itemid" );
                    string itemName = null;

	                // Turns the sold item id into a readable name by prefix for the tracking
	                // event. "E3000" is tested before "E300" because every E3000 id also starts
	                // with E300, and any id that matches no prefix is used as it is.
	                if ( itemId.StartsWith( "E200" ) )
	                {
	                    itemName = "하급문장파편";
	                }
	                else if ( itemId.StartsWith( "E201" ) )
	                {
	                    itemName = "중급문장파편";
	                }
	                else if ( itemId.StartsWith( "E202" ) )
	                {
	                    itemName = "상급문장파편";
	                }
	                else if ( itemId.StartsWith( "E3000" ) )
	                {
	                    itemName = "승급파편";
	                }
	                else if ( itemId.StartsWith( "E300" ) )
	                {
	                    itemName = "승급석";
	                }
	                else if ( itemId.StartsWith( "E0999" ) )
	                {
	                    itemName = "연마석";
	                }
	                else
	                {
	                    itemName = itemId;
	                }

	                // The gold data from the reply is turned into a parameter string and logged
	                // with the action name through TapjoyUnityManager.trackEvent.
	                JToken tapJoyGoldData = json.Value<JToken>( "tapjoygolddata" );

	                string action = "재료아이템판매_" + itemName;
	                string parameter = TapjoyUnityManager.getGoldParameter( tapJoyGoldData );

	                TapjoyUnityManager.trackEvent( "Currency", "골드",
	                    action,
	                    parameter,
	                    0
	                );
                }
                break;

            case "notice":
                ServerData.showToast(json.Value<string>("msg"));
                break;
        }
    }

    #region button callback
    [Beebyte.Obfuscator.SkipRename]
    public void close()
    {
        if (buttonFlag)
            return;
        // With a parent, only the parent is reset. Without one, fromspecial chooses between
        // reopening the special dungeon view through the town manager and resetting an open
        // SpecialDungeonDialog, which is found by its clone name.
        if(parent != null)
        {
            parent.reset();
        }
        else
        {
            if (fromspecial == false)
                ServerData.townmanager.info.specialDungeon(0);
            else
	            if ( GameObject.Find( "specialdungeonDialog(Clone)" ) != null )
                    GameObject.Find( "specialdungeonDialog(Clone)" ).GetComponent< SpecialDungeonDialog >().reset();
        }

        Destroy(gameObject);
    }

    [Beebyte.Obfuscator.SkipRename]
    private void helpClicked()
    {
        GameObject addPanelObj;
        addPanelObj = NGUITools.AddChild(ServerData.popUpPanel, ResourceFactory.Load("prefabs/HelpDialog/productionHelpDialog") as GameObject);
    }

    [Beebyte.Obfuscator.SkipRename]
    private void sortClicked()
    {
        if (buttonFlag)
            return;
        // Toggles the sort dropdown; each sort button also calls this, so choosing a filter hides
        // the dropdown again.
        addPanel.SetActive(!addPanel.activeSelf);
    }

    [Beebyte.Obfuscator.SkipRename]
    public void goldReset()
    {
        setMoneyLabel();
    }

    /// <summary>
    /// Formats each balance with the current culture's group separators and no decimals, so 1234567
    /// is shown as 1,234,567.
    /// </summary>
    public void setMoneyLabel()
    {
        nowGold.text = string.Format("{0:N0}", ServerData.gold);
        nowRuby.text = string.Format("{0:N0}", ServerData.cash);
        nowEllanPoint.text = string.Format("{0:N0}", ServerData.ellanpoint);
        nowEllanSeal.text = string.Format("{0:N0}", ServerData.ellan);
    }

    [Beebyte.Obfuscator.SkipRename]
    private void OnClickGold()
    {
        if (buttonFlag)
            return;
        // If the Interface object or its manager is missing, the click does nothing. Otherwise
        // this dialog is also recorded with ServerData.addBeforeUiObject.
        var castGo = GameObject.Find("Interface");

        if (castGo != null)
        {
            var interfaceManager = castGo.GetComponent<InterfaceManager>();

            if (interfaceManager != null)
            {
                interfaceManager.goldClicked(gameObject);
                ServerData.addBeforeUiObject(gameObject);
            }
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    private void OnClickRuby()
    {
        if (buttonFlag)
            return;
        var castGo = GameObject.Find("Interface");

        if (castGo != null)
        {
            var interfaceManager = castGo.GetComponent<InterfaceManager>();

            if (interfaceManager != null)
            {
                interfaceManager.stageCashClicked(gameObject);
                ServerData.addBeforeUiObject(gameObject);
            }
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    private void ellanClicked()
    {
        if (buttonFlag)
            return;

        // The point popup is given this dialog as its return object.
        GameObject ellanPointObj = NGUITools.AddChild(ServerData.popUpPanel, ResourceFactory.Load("prefabs/PackageShop/pointPopupPrefab") as GameObject);
        ellanPointObj.GetComponent<EllanPointChangeDialog>().setReturnObj(gameObject);
    }
#endregion
    [Beebyte.Obfuscator.SkipRename]
    void equipTap()
    {
        if (buttonFlag)
            return;
        // The normal tab resets both filters so that all product types of tier 0 are listed, and
        // shows the normal tab object.
        nowOtype = 0;
        nowPtype = 0;
        setRecipe();
        normalObj.SetActive(true);
        specialObj.SetActive(false);

        addPanelLabel.text = Lang.getString("CL01479");
    }

    [Beebyte.Obfuscator.SkipRename]
    void levelupTap()
    {
        if (buttonFlag)
            return;
        nowOtype = 1;
        nowPtype = 0;
        setRecipe();
        normalObj.SetActive( false );
        specialObj.SetActive( true );

        addPanelLabel.text = Lang.getString("CL01479");
    }

    [Beebyte.Obfuscator.SkipRename]
    void allbutton()
    {
        if (buttonFlag)
            return;
        // Each sort button sets nowPtype, redraws the grids, closes the dropdown and shows that
        // filter's text on the sort label; nowOtype and the selected unit stay the same.
        nowPtype = 0;
        setRecipe();
        sortClicked();
        addPanelLabel.text = Lang.getString("CL01479"); ;
    }
    [Beebyte.Obfuscator.SkipRename]
    void weaponbutton()
    {
        if (buttonFlag)
            return;
        nowPtype = 4;
        setRecipe();
        sortClicked();
        addPanelLabel.text = Lang.getString("CL01480"); ;
    }
    [Beebyte.Obfuscator.SkipRename]
    void coatbutton()
    {
        if (buttonFlag)
            return;
        nowPtype = 5;
        setRecipe();
        sortClicked();
        addPanelLabel.text = Lang.getString("CL01481"); ;
    }
    [Beebyte.Obfuscator.SkipRename]
    void assistbutton()
    {
        if (buttonFlag)
            return;
        nowPtype = 6;
        setRecipe();
        sortClicked();
        addPanelLabel.text = Lang.getString("CL01482"); ;
    }

    [Beebyte.Obfuscator.SkipRename]
    void earbutton()
    {
        if (buttonFlag)
            return;
        nowPtype = 1;
        setRecipe();
        sortClicked();
        addPanelLabel.text = Lang.getString("CL00341"); ;
    }
    [Beebyte.Obfuscator.SkipRename]
    void neckbutton()
    {
        if (buttonFlag)
            return;
        nowPtype = 2;
        setRecipe();
        sortClicked();
        addPanelLabel.text = Lang.getString("CL00342"); ;
    }
    [Beebyte.Obfuscator.SkipRename]
    void ringbutton()
    {
        if (buttonFlag)
            return;
        nowPtype = 3;
        setRecipe();
        sortClicked();
        addPanelLabel.text = Lang.getString("CL00343"); ;
    }
}
