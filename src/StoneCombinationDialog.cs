/*
 * Runs a dialog that combines ten stones of one tier into one stone of the next tier, within a
 * family of low, mid and high stones. init maps the given item id to its family and reads
 * inventory models and unit prices from ServerData. Start then fills the three stone slots. The
 * player picks a source tier and holds plus or minus to set how many to make, and
 * refreshCountNGold keeps the labels, colours and the target item id in step. combinationClicked
 * checks gold and materials, then sends a request, and ServerConnect applies the server's reply to
 * ServerData, the labels and the parent dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;
using Obfuscator = Beebyte.Obfuscator;

public class StoneCombinationDialog : MonoBehaviour {

    private enum STONE_TYPE
    {
        SHORT = 0, TANKER, RANGE, MAGIC, SUPPORT,
    };

    private ItemCreateInfoDialog parentDialog;

    /// <summary>
    /// Gold for one combination into the mid or high tier, taken from that result item's makePrice.
    /// The cost belongs to the item being made, not to the material used.
    /// </summary>
    private long midCombinationGold;
    private long highCombinationGold;

    /// <summary>
    /// 1 makes mid from low and 2 makes high from mid. The third slot cannot be selected, because
    /// item3Clicked does nothing.
    /// </summary>
    private int selectedItemNum;
    /// <summary>
    /// Auto-repeat state for holding plus or minus: seconds left until the next step, and how many
    /// steps the current hold has taken.
    /// </summary>
    private float pressDelay;
    private int changecount;

    private STONE_TYPE currentStoneType;
    /// <summary>
    /// Number of result items to make. Each one uses 10 of the tier below, so 3 needs 30 materials.
    /// refreshCountNGold keeps it at 1 or more.
    /// </summary>
    private int combiCount = 1;
    private string lowStoneItemId = string.Empty;
    private string midStoneItemId = string.Empty;
    private string highStoneItemId = string.Empty;
    private string parentItemId;
    /// <summary>
    /// Id of the item the request asks the server to make. Only refreshCountNGold sets it, so
    /// requestgetCreate relies on that method having run for the current selection.
    /// </summary>
    private string currentCombinationItemId;

    /// <summary>
    /// Inventory entries for each tier. A model is null when the player holds none of that stone,
    /// and the code shows that as a count of 0.
    /// </summary>
    private InvenItemModel lowInvenModel;
    private InvenItemModel midInvenModel;
    private InvenItemModel highInvenModel;

	// Use this for initialization
	void Awake () {

        // Caches the UI parts by child name. The names must match the prefab hierarchy, because a
        // missing child fails here before any other method runs.
        Transform combiPanelTrs = transform.FindChild("CombinationPanel");
        Transform selectPanelTrs = transform.FindChild("SelectStonePanel");

        Transform labelPanelTrs = combiPanelTrs.FindChild("LabelPanel");
        combiCountLabel = labelPanelTrs.FindChild("countLabel").GetComponent<UILabel>();
        goldLabel = labelPanelTrs.FindChild("costLabel").GetComponent<UILabel>();

        descLabel = labelPanelTrs.FindChild("DescLabel").GetComponent<UILabel>();

        Transform item1Trs = selectPanelTrs.FindChild("Item1");
        item1Img = item1Trs.FindChild("ItemSprite").GetComponent<UISprite>();
        item1CountLabel = item1Trs.FindChild("AmountLabel").GetComponent<UILabel>();
        item1NameLabel = item1Trs.FindChild("NameLabel").GetComponent<UILabel>();
        item1SelectedObj = item1Trs.FindChild("SelectPanel").gameObject;

        Transform item2Trs = selectPanelTrs.FindChild("Item2");
        item2Img = item2Trs.FindChild("ItemSprite").GetComponent<UISprite>();
        item2CountLabel = item2Trs.FindChild("AmountLabel").GetComponent<UILabel>();
        item2NameLabel = item2Trs.FindChild("NameLabel").GetComponent<UILabel>();
        item2SelectedObj = item2Trs.FindChild("SelectPanel").gameObject;

        Transform item3Trs = selectPanelTrs.FindChild("Item3");
        item3Img = item3Trs.FindChild("ItemSprite").GetComponent<UISprite>();
        item3CountLabel = item3Trs.FindChild("AmountLabel").GetComponent<UILabel>();
        item3NameLabel = item3Trs.FindChild("NameLabel").GetComponent<UILabel>();
        item3SelectedObj = item3Trs.FindChild("SelectPanel").gameObject;

        Transform beforeTrs = combiPanelTrs.FindChild("BeforeItem");
        beforeImg = beforeTrs.FindChild("ItemSprite").GetComponent<UISprite>();
        beforeCountLabel = beforeTrs.FindChild("AmountLabel").GetComponent<UILabel>();
        beforeEffectObj = beforeTrs.FindChild("CompleteEffect").gameObject;

        Transform afterTrs = combiPanelTrs.FindChild("AfterItem");
        afterImg = afterTrs.FindChild("ItemSprite").GetComponent<UISprite>();
        afterCountLabel = afterTrs.FindChild("AmountLabel").GetComponent<UILabel>();
        afterEffectObj = afterTrs.FindChild("CompleteEffect").gameObject;
	}
	
    /// <summary>
    /// Must run before Start, since Start reads the stone ids and models set here. Any tier of a
    /// family gives the same triple: "E2013" gives low "E2003", mid "E2013" and high "E2023". An id
    /// that matches no branch leaves all three ids empty.
    /// </summary>
    public void init(string itemId, ItemCreateInfoDialog parentDialog) {

        this.parentDialog = parentDialog;

        parentItemId = itemId;

        if (itemId.Equals("E2001")) {
            currentStoneType = STONE_TYPE.SHORT;
            lowStoneItemId = "E2001";
            midStoneItemId = "E2011";
            highStoneItemId = "E2021";
        } else if (itemId.Equals("E2002")) {
            currentStoneType = STONE_TYPE.TANKER;
            lowStoneItemId = "E2002";
            midStoneItemId = "E2012";
            highStoneItemId = "E2022";
        } else if (itemId.Equals("E2003")) {
            currentStoneType = STONE_TYPE.RANGE;
            lowStoneItemId = "E2003";
            midStoneItemId = "E2013";
            highStoneItemId = "E2023";
        } else if (itemId.Equals("E2004")) {
            currentStoneType = STONE_TYPE.MAGIC;
            lowStoneItemId = "E2004";
            midStoneItemId = "E2014";
            highStoneItemId = "E2024";
        } else if (itemId.Equals("E2005")) {
            currentStoneType = STONE_TYPE.SUPPORT;
            lowStoneItemId = "E2005";
            midStoneItemId = "E2015";
            highStoneItemId = "E2025";
        } else if (itemId.Equals("E2011")) {
            currentStoneType = STONE_TYPE.SHORT;
            lowStoneItemId = "E2001";
            midStoneItemId = "E2011";
            highStoneItemId = "E2021";
        } else if (itemId.Equals("E2012")) {
            currentStoneType = STONE_TYPE.TANKER;
            lowStoneItemId = "E2002";
            midStoneItemId = "E2012";
            highStoneItemId = "E2022";
        } else if (itemId.Equals("E2013")) {
            currentStoneType = STONE_TYPE.RANGE;
            lowStoneItemId = "E2003";
            midStoneItemId = "E2013";
            highStoneItemId = "E2023";
        } else if (itemId.Equals("E2014")) {
            currentStoneType = STONE_TYPE.MAGIC;
            lowStoneItemId = "E2004";
            midStoneItemId = "E2014";
            highStoneItemId = "E2024";
        } else if (itemId.Equals("E2015")) {
            currentStoneType = STONE_TYPE.SUPPORT;
            lowStoneItemId = "E2005";
            midStoneItemId = "E2015";
            highStoneItemId = "E2025";
        } else if (itemId.Equals("E2021")) {
            currentStoneType = STONE_TYPE.SHORT;
            lowStoneItemId = "E2001";
            midStoneItemId = "E2011";
            highStoneItemId = "E2021";
        } else if (itemId.Equals("E2022")) {
            currentStoneType = STONE_TYPE.TANKER;
            lowStoneItemId = "E2002";
            midStoneItemId = "E2012";
            highStoneItemId = "E2022";
        } else if (itemId.Equals("E2023")) {
            currentStoneType = STONE_TYPE.RANGE;
            lowStoneItemId = "E2003";
            midStoneItemId = "E2013";
            highStoneItemId = "E2023";
        } else if (itemId.Equals("E2024")) {
            currentStoneType = STONE_TYPE.MAGIC;
            lowStoneItemId = "E2004";
            midStoneItemId = "E2014";
            highStoneItemId = "E2024";
        } else if (itemId.Equals("E2025")) {
            currentStoneType = STONE_TYPE.SUPPORT;
            lowStoneItemId = "E2005";
            midStoneItemId = "E2015";
            highStoneItemId = "E2025";
        }

        if (!string.IsNullOrEmpty(lowStoneItemId)) {
            // Looks up the player's stack of each tier. Mid and high also read the gold price for
            // making one of that tier.
            lowInvenModel = (InvenItemModel) ServerData.myInvenHash[lowStoneItemId];
        }

        if (!string.IsNullOrEmpty(midStoneItemId)) {
            midInvenModel = (InvenItemModel) ServerData.myInvenHash[midStoneItemId];

            midCombinationGold = (ServerData.itemId2BaseItemModelHash[midStoneItemId] as BaseItemModel).makePrice;
        }
        if (!string.IsNullOrEmpty(highStoneItemId)) {
            highInvenModel = (InvenItemModel) ServerData.myInvenHash[highStoneItemId];

            highCombinationGold = (ServerData.itemId2BaseItemModelHash[highStoneItemId] as BaseItemModel).makePrice;
        }
    }

	// Use this for initialization
	void Start () {
        // Selecting slot 1 calls refreshSelected, which resets the count and sets
        // currentCombinationItemId before any combine request is possible.
        selectedItemNum = 1;
        refreshSelected();
        descLabel.text = Lang.getString("CL01445", false);
        
        item1Img.spriteName = lowStoneItemId;
        item2Img.spriteName = midStoneItemId;
        item3Img.spriteName = highStoneItemId;

        BaseItemModel lowBIMO = ServerData.itemId2BaseItemModelHash[lowStoneItemId] as BaseItemModel;
        item1NameLabel.text = lowBIMO.itemName;
        BaseItemModel midBIMO = ServerData.itemId2BaseItemModelHash[midStoneItemId] as BaseItemModel;
        item2NameLabel.text = midBIMO.itemName;
        BaseItemModel highBIMO = ServerData.itemId2BaseItemModelHash[highStoneItemId] as BaseItemModel;
        item3NameLabel.text = highBIMO.itemName;

        if(lowInvenModel != null) {
            item1CountLabel.text = lowInvenModel.count.ToString();
        } else {
            item1CountLabel.text = "0";
        }
        if(midInvenModel != null) {
            item2CountLabel.text = midInvenModel.count.ToString();
        } else {
            item2CountLabel.text = "0";
        }
        if(highInvenModel != null) {
            item3CountLabel.text = highInvenModel.count.ToString();
        } else {
            item3CountLabel.text = "0";
        }

	}

    /// <summary>
    /// Setting pressDelay to 0 makes the next Update step the count at once. Clearing changecount
    /// restarts the slow-then-fast repeat.
    /// </summary>
    [Obfuscator.SkipRename]
    void plusPress() {
        isPlusPressing = true;
        pressDelay = 0.0f;
        changecount = 0;
    }

    [Obfuscator.SkipRename]
    void plusRelease() {
        isPlusPressing = false;
    }

    [Obfuscator.SkipRename]
    void minusPress() {
        isMinusPressing = true;
        pressDelay = 0.0f;
        changecount = 0;
    }

    [Obfuscator.SkipRename]
    void minusRelease() {
        isMinusPressing = false;
    }

    /// <summary>
    /// Clicking the slot that is already selected does nothing, so the current count is kept.
    /// Switching slots resets the count to 1.
    /// </summary>
    [Obfuscator.SkipRename]
    void item1Clicked() {
        if(selectedItemNum != 1) {
            selectedItemNum = 1;
            refreshSelected();
        }
    }

    [Obfuscator.SkipRename]
    void item2Clicked() {
        if(selectedItemNum != 2) {
            selectedItemNum = 2;
            refreshSelected();
        }
    }

    [Obfuscator.SkipRename]
    void item3Clicked() {
        //최상급은 선택못하게
    }

    /// <summary>
    /// Resets the count first, so refreshCountNGold sees the new slot with a count of 1. It then
    /// shows the selection marker and the before/after pair, low→mid for slot 1 and mid→high for
    /// slot 2.
    /// </summary>
    [Obfuscator.SkipRename]
    private void refreshSelected() {
        combiCount = 1;
        refreshCountNGold();
        switch(selectedItemNum) {
            case 1:
                item1SelectedObj.SetActive(true); item2SelectedObj.SetActive(false); 
                beforeImg.spriteName = lowStoneItemId;
                afterImg.spriteName = midStoneItemId;
                break;
            case 2:
                item1SelectedObj.SetActive(false); item2SelectedObj.SetActive(true); 
                beforeImg.spriteName = midStoneItemId;
                afterImg.spriteName = highStoneItemId;
                break;
            case 0:
                break;
        }
    }

    /// <summary>
    /// Checks gold before materials, so a player short of both sees only the gold message. For slot
    /// 1 with combiCount 2, it needs 2 × midCombinationGold gold and at least 20 low stones before
    /// the request goes out.
    /// </summary>
    [Obfuscator.SkipRename]
    void combinationClicked() {

        long needGold = midCombinationGold;
        if(selectedItemNum == 1) {
            needGold = midCombinationGold;
        } else if(selectedItemNum == 2) {
            needGold = highCombinationGold;
        }
        long currentCost = combiCount * needGold;
        if(currentCost > ServerData.gold) {
            ServerData.showToast(Lang.getString("CL00110", false));
        } else {
            if(selectedItemNum == 1) {
                if(lowInvenModel != null && lowInvenModel.count >= (combiCount * 10)) {
                    requestgetCreate();
                } else {
                    ServerData.showToast(Lang.getString("CL00106", false));
                }
            } else if(selectedItemNum == 2) {
                if(midInvenModel != null && midInvenModel.count >= (combiCount * 10)) {
                    requestgetCreate();
                } else {
                    ServerData.showToast(Lang.getString("CL00106", false));
                }
            }
        }
    }

    /// <summary>
    /// Called by name from the request built in requestgetCreate, so the name must stay as the
    /// string there. It first clears the back-key lock and loading indicator set before sending.
    /// Replies other than "notice" and "create" are ignored.
    /// </summary>
    [Obfuscator.SkipRename]
    public void ServerConnect(string text)
    {
        ServerData.isBackKeyLock = false;
        ServerData.ServerLoadingDelete();
        string command;

        JToken token = JsonConvert.DeserializeObject<JToken>(text);
        command = token.Value<string>("command");
        switch (command)
        {
            case "notice":
                ServerData.showToast(token.Value<string>("msg"));
                break;
            case "create":
                // The server's gold total replaces the local value, so the cost set by the server
                // wins over the local estimate.
                ServerData.gold = token.Value<long>("gold");
                ServerData.refreshGoldNCash();

                // matcount becomes the new material stack size and combicount becomes the new size
                // of the result stack, so both are totals, not deltas.
                int matcount = token.Value<int>("matcount");
                int combicount = token.Value<int>("combicount");

                // Branches on the selection at reply time, so the tier the reply is applied to is
                // whichever slot is selected when it arrives.
                if(selectedItemNum == 1) {       // low
                    lowInvenModel.count = matcount;
                    ServerData.myInvenHash[lowInvenModel.itemid] = lowInvenModel;
                    item1CountLabel.text = "" + matcount;

                    // When the player had no stone of the result tier, a new inventory model is
                    // built and added to ServerData, so later lookups and combinations find it.
                    if(midInvenModel == null) {
                        BaseItemModel newMidBIMO = (BaseItemModel)ServerData.itemId2BaseItemModelHash[midStoneItemId];
                        if(newMidBIMO != null) {
                            midInvenModel = new InvenItemModel();
                            midInvenModel.baseItem = newMidBIMO;
                            midInvenModel.itemid = midStoneItemId;
                            midInvenModel.count = combicount;
                            ServerData.myInvenHash.Add(midInvenModel.itemid, midInvenModel);
                        }
                    } else {
                        midInvenModel.count = combicount;
                        ServerData.myInvenHash[midInvenModel.itemid] = midInvenModel;
                    }
                    item2CountLabel.text = "" + combicount;
                }
                else if (selectedItemNum == 2)     // mid
                {
                    midInvenModel.count = matcount;
                    ServerData.myInvenHash[midInvenModel.itemid] = midInvenModel;
                    item2CountLabel.text = "" + matcount;

                    if (highInvenModel == null)
                    {
                        BaseItemModel newHighBIMO = (BaseItemModel)ServerData.itemId2BaseItemModelHash[highStoneItemId];
                        if (newHighBIMO != null)
                        {
                            highInvenModel = new InvenItemModel();
                            highInvenModel.baseItem = newHighBIMO;
                            highInvenModel.itemid = highStoneItemId;
                            highInvenModel.count = combicount;
                            ServerData.myInvenHash.Add(highInvenModel.itemid, highInvenModel);
                        }
                    }
                    else
                    {
                        highInvenModel.count = combicount;
                        ServerData.myInvenHash[highInvenModel.itemid] = highInvenModel;
                    }
                    item3CountLabel.text = "" + combicount;
                }

                // Resets to one combination and recomputes the colours against the counts and gold
                // just received.
                combiCount = 1;
                refreshCountNGold();

                JArray familyJA = token.Value<JArray>("familycomple");  //가문 임무 관련
                if (familyJA != null)
                {
                    MissionCompleteToastFactory.showFamillyMissionToast(familyJA);
                }

                // Lets the parent dialog and the unit screen behind it reload, since the material
                // counts and gold they show have changed.
                parentDialog.refreshMaterialItem();
                parentDialog.getItemInfoDialog().equipParent.unitParent.requestOneUnitLoad();

                StartCoroutine(delayShowEffect());
                // When tracking is on, reports the gold spent, tagged by the source tier, with the
                // gold data the server sent back.
                if (ServerData.isTapjoyOn == true)
                {
                    JToken tapjoygolddata = token.Value<JToken>("tapjoygolddata");
                    string subject = "파편조합" + (selectedItemNum == 1 ? "_하급" : "_중급");
                    string golddata = TapjoyUnityManager.getGoldParameter(tapjoygolddata);
                    TapjoyUnityManager.trackEvent("Currency", "골드", subject, golddata, 0);
                }
                break;
        }
    }

    /// <summary>
    /// Turning each effect off and on again sends it through enable again, so it plays even if it
    /// was left active by an earlier combine. The result effect starts 0.5 s after the material
    /// effect, and its skeleton animation is reset to the start.
    /// </summary>
    IEnumerator delayShowEffect() {
        beforeEffectObj.SetActive(false);
        beforeEffectObj.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        afterEffectObj.SetActive(false);
        afterEffectObj.SetActive(true);
        afterEffectObj.GetComponentInChildren<SkeletonAnimation>().Reset();
    }

    /// <summary>
    /// Locks the back key and shows loading until ServerConnect clears them. It sends the result
    /// item id and combiCount, and the reply comes back through ServerConnect on this game object.
    /// </summary>
    public void requestgetCreate() {
        ServerData.isBackKeyLock = true;
        ServerData.ServerLoading();
        Hashtable uploadData = new Hashtable();

        uploadData.Add("lang", ServerData.lang);
        uploadData.Add("svr", ServerData.svr);
        uploadData.Add("platform", ServerData.platform);
        uploadData.Add("uid", ServerData.uid);
        uploadData.Add("itemid", currentCombinationItemId);
        uploadData.Add("num", combiCount);
        uploadData.Add("command", "combination");

        string sendData = JsonFx.Json.JsonWriter.Serialize(uploadData);
        HTTPREQUEST.HttpRequest request = new HTTPREQUEST.HttpRequest(HttpUrlFactory.ITEM, this.gameObject, sendData, 1, 0, "ServerConnect");
        StartCoroutine(request.send());
    }

    /// <summary>
    /// Set by the press and release handlers. Update reads them to step combiCount.
    /// </summary>
    bool isPlusPressing;
    bool isMinusPressing;
    UILabel combiCountLabel;
    UILabel goldLabel;
    UILabel descLabel;

    UISprite item1Img;
    UILabel item1CountLabel;
    UILabel item1NameLabel;
    GameObject item1SelectedObj;
    UISprite item2Img;
    UILabel item2CountLabel;
    UILabel item2NameLabel;
    GameObject item2SelectedObj;
    UISprite item3Img;
    UILabel item3CountLabel;
    UILabel item3NameLabel;
    GameObject item3SelectedObj;

    UISprite beforeImg;
    UILabel beforeCountLabel;
    GameObject beforeEffectObj;
    UISprite afterImg;
    UILabel afterCountLabel;
    GameObject afterEffectObj;

	// Update is called once per frame
	void Update () {
        // Auto-repeat trace: press sets delay 0, so the first frame adds 1 and sets changecount to
        // 1, then waits 0.5 s. The next step sets changecount to 2 and every later step waits 0.1
        // s. Plus wins if both flags are set.
        if(isPlusPressing) {
            if (pressDelay <= 0) {
                combiCount++;
                changecount++;

                if (changecount > 1) {
                    pressDelay = 0.1f;
                } else {
                    pressDelay = 0.5f;
                }
                refreshCountNGold();
            } else {
                // Counts down by frame time, so the repeat rate does not depend on frame rate.
                pressDelay -= Time.deltaTime;
            }

        } else if(isMinusPressing) {
            if (pressDelay <= 0) {
                combiCount--;
                changecount++;
                if (changecount > 1) {
                    pressDelay = 0.1f;
                } else {
                    pressDelay = 0.5f;
                }
                refreshCountNGold();
            } else {
                pressDelay -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// When minus takes the count below 1, this puts it back to 1 and stops the minus hold, so
    /// holding minus stops at 1.
    /// </summary>
    private void refreshCountNGold()
    {
        if(combiCount < 1) {
            isMinusPressing = false;
            combiCount = 1;
        }
        long needGold = midCombinationGold;

        if (selectedItemNum == 1)
        {
            needGold = midCombinationGold;

            // The material count turns red when the stack is missing or below count × 10. For
            // example, 25 low stones turn it red at a count of 3.
            if(lowInvenModel != null && lowInvenModel.count >= (combiCount * 10)) {
                beforeCountLabel.color = Color.white;
            } else {
                beforeCountLabel.color = Color.red;
            }

            currentCombinationItemId = midStoneItemId;
        }
        else if (selectedItemNum == 2)
        {
            needGold = highCombinationGold;

            if (midInvenModel != null && midInvenModel.count >= (combiCount * 10))
            {
                beforeCountLabel.color = Color.white;
            }
            else
            {
                beforeCountLabel.color = Color.red;
            }

            currentCombinationItemId = highStoneItemId;
        }

        // Cost is count × unit price. With a price of 500 and a count of 4, it shows 2000, red if
        // the player has less gold.
        long currentCost = combiCount * needGold;
        if(currentCost > ServerData.gold) {
            goldLabel.color = Color.red;
        } else {
            goldLabel.color = Color.white;
        }

        beforeCountLabel.text = "" + combiCount * 10;
        afterCountLabel.text = "" + combiCount;

        combiCountLabel.text = combiCount.ToString();
        goldLabel.text = currentCost.ToString();
    }

    /// <summary>
    /// Destroys the whole dialog. Any reply still coming back is sent to this game object by name.
    /// </summary>
    [Obfuscator.SkipRename]
    void close() {
        Destroy(gameObject);
    }
}
