/*
 * Drives the shop's summon tab. requestSummonLoad posts a summonload command to the shop endpoint,
 * and the reply arrives in ServerConnect. ServerConnect stores the inventory limits and mileage
 * thresholds, fills the mileage bar, tier markers and labels, and rebuilds the grid of summon
 * buttons from the response list. Claiming a mileage reward runs reward, which opens a confirm
 * dialog that leads to requestReward; a mileage_reward reply shows a toast and reloads the whole
 * panel. Awake must run before any reply arrives, because ServerConnect writes to the widgets
 * Awake looks up, while left, right and a polling coroutine scroll the grid and toggle its arrow
 * buttons from the panel's clip offset.
 */
using System.Collections;
using UnityEngine;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class ShopSummonPanel : MonoBehaviour
{
    /// <summary>
    /// Owning dialog, set by init; after each load its refreshNewSummon and setLabel are called.
    /// </summary>
    public ShopDialog shopParent { get; set; }

    protected UIPanel gridPanel;
    protected UIGrid grid;
    protected GameObject gridObj;
    protected GameObject leftButtonObj;
    protected GameObject rightButtonObj;

    /// <summary>
    /// Unit capacity and current unit count from the last summonload reply; isGetUnit compares
    /// their difference with a requested summon size.
    /// </summary>
    protected int maxUnitCount;

    protected int currentUnitCount;
    /// <summary>
    /// Starts as the server's count on each load and is then raised locally by addCurrentAcceCount,
    /// so isGetAccessory also counts summons made since that load.
    /// </summary>
    protected int currentAcceCount;

    protected GameObject mileagePanel;

    protected UISlider mileageBar;
    protected GameObject mileageDisable1;
    protected GameObject mileageDisable2;
    protected GameObject mileageDisable3;
    protected GameObject mileageDisable4;
    protected GameObject mileageEffect1;
    protected GameObject mileageEffect2;
    protected GameObject mileageEffect3;
    protected GameObject mileageEffect4;
    protected GameObject rewardDisable;

    protected UILabel mileagePointLabel;
    protected UILabel mileage1Label;
    protected UILabel mileage2Label;
    protected UILabel mileage3Label;
    protected UILabel mileage4Label;

    /// <summary>
    /// mileage / maxMileage gives the progress bar fill in ServerConnect.
    /// </summary>
    protected int mileage;
    protected int maxMileage;
    /// <summary>
    /// Thresholds for the four reward tiers, each paired below with an item id that reward looks up
    /// in ServerData.itemId2BaseItemModelHash to get the name shown in the confirm text.
    /// </summary>
    protected int needMileageC;
    protected int needMileageB;
    protected int needMileageA;
    protected int needMileageS;
    protected string itemidC;
    protected string itemidB;
    protected string itemidA;
    protected string itemidS;

    [Beebyte.Obfuscator.SkipRename]
    private void reward()
    {
        // Tiers are tested from S down to C, so the first match is the highest tier reached; e.g.
        // with needMileageC 100, needMileageB 300 and mileage 250, the B test fails and the C
        // item's name is shown. Below needMileageC no dialog opens.
        if (mileage >= needMileageS)
        {
            setDialogAndRequest(((BaseItemModel)ServerData.itemId2BaseItemModelHash[itemidS]).itemName);
        }
        else if (mileage >= needMileageA)
        {
            setDialogAndRequest(((BaseItemModel)ServerData.itemId2BaseItemModelHash[itemidA]).itemName);
        }
        else if (mileage >= needMileageB)
        {
            setDialogAndRequest(((BaseItemModel)ServerData.itemId2BaseItemModelHash[itemidB]).itemName);
        }
        else if (mileage >= needMileageC)
        {
            setDialogAndRequest(((BaseItemModel)ServerData.itemId2BaseItemModelHash[itemidC]).itemName);
        }
    }

    private void setDialogAndRequest(string rewardText)
    {
        // The string "requestReward" is passed to the dialog as the name of the handler on this
        // object, matching the method below that posts the claim; the item name is inserted into a
        // localized format string.
        ConfirmDialog confirmDialog = ServerData.ConfirmDialog(base.gameObject, "requestReward", LangFormatString.formatString(Lang.getString("CL02584", false), rewardText), null, 0);
        base.StartCoroutine(this.delaySetConfirmDialogText(confirmDialog));
    }

    private IEnumerator delaySetConfirmDialogText(ConfirmDialog confirmDialog)
    {
        // Two frames pass before the buttons are relabelled; the null check covers a dialog that
        // was closed and destroyed in that time.
        yield return null;
        yield return null;
        if (confirmDialog != null)
        {
            confirmDialog.setButtonText(Lang.getString("CL00302", false), Lang.getString("CL00151", false), Lang.getString("CL02583", false));
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    private void requestReward()
    {
        // The Disable overlay on the reward button is on exactly when mileage is below
        // needMileageC (set in ServerConnect), so no claim is sent when no tier is reached.
        if (!this.rewardDisable.activeSelf)
        {
            // The loading state shown here is cleared by ServerLoadingDelete in the matching
            // ServerConnect branch.
            ServerData.ServerLoading();
            Hashtable body = new Hashtable();
            body.Add("lang", ServerData.lang);
            body.Add("svr", ServerData.svr);
            body.Add("platform", ServerData.platform);
            body.Add("uid", ServerData.uid);
            body.Add("command", "mileage_reward");
            string jsonParameter = JsonFx.Json.JsonWriter.Serialize(body);
            // The reply is passed to ServerConnect on this object, which dispatches on the command
            // field.
            HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.SHOP, base.gameObject, jsonParameter, 1, 0, "ServerConnect");
            base.StartCoroutine(httpRequest.send());
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    private void help()
    {
        // The help dialog is added under the scene object named PopUp; when the placement flag is
        // on, each of the two shop-section flags that is set shows its own placement, so both can
        // fire.
        NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/HelpDialog/mileageHelpDialog") as GameObject);
        if (ServerData.isTapjoyOn)
        {
            if (ServerData.isRecommend)
            {
                CCLog.Log("call Show Placement Shop_Recommendes_Mileage_Help");
                TapjoyUnityManager.showPlacement("Shop_Recommendes_Mileage_Help");
            }
            if (ServerData.isHeroItem)
            {
                CCLog.Log("call Show Placement Shop_Hero&item_Mileage_Help");
                TapjoyUnityManager.showPlacement("Shop_Hero&item_Mileage_Help");
            }
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    protected void left()
    {
        UIScrollView component = this.gridPanel.GetComponent<UIScrollView>();
        Bounds bounds = component.bounds;
        float x = this.gridPanel.clipOffset.x;
        // The sum of the scroll bounds' max.x and min.x serves as the far limit for clipOffset.x
        // in these methods.
        float num2 = component.bounds.max.x + component.bounds.min.x;
        // Scrolls only when not already at the left edge; e.g. offset 1200 gives target.x -270,
        // while offset 500 is within 930 and gives 0. SpringPanel then eases the panel toward the
        // target with strength 8.
        if (x > 0f)
        {
            Vector3 target = Vector3.zero;
            if (x > 930f)
            {
                target.x = -(x - 930f);
            }
            else
            {
                target.x = 0f;
            }
            target.x = Mathf.Round(target.x);
            SpringPanel panel = SpringPanel.Begin(this.gridPanel.gameObject, target, 13f);
            panel.strength = 8f;
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    protected void right()
    {
        UIScrollView component = this.gridPanel.GetComponent<UIScrollView>();
        Bounds bounds = component.bounds;
        float x = this.gridPanel.clipOffset.x;
        float num2 = component.bounds.max.x + component.bounds.min.x;
        // Scrolls only while the offset is short of the far limit; e.g. with a limit of 2000,
        // offset 500 is below 1070 and gives target.x -1430, while offset 1500 gives -2000.
        if (x < num2)
        {
            Vector3 target = Vector3.zero;
            if (x < (num2 - 930f))
            {
                target.x = -(x + 930f);
            }
            else
            {
                target.x = -num2;
            }
            target.x = Mathf.Round(target.x);
            SpringPanel panel = SpringPanel.Begin(this.gridPanel.gameObject, target, 13f);
            panel.strength = 8f;
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    private void refreshMoveButtonActive()
    {
        UIScrollView component = this.gridPanel.GetComponent<UIScrollView>();
        Bounds bounds = component.bounds;
        float num = component.bounds.max.x + component.bounds.min.x;
        float x = this.gridPanel.clipOffset.x;
        // A one-unit margin at each edge decides the arrows: the left one shows past offset 1, the
        // right one until the offset is within 1 of the far limit.
        if (x > 1f)
        {
            this.leftButtonObj.SetActive(true);
        }
        else
        {
            this.leftButtonObj.SetActive(false);
        }
        if (x < (num - 1f))
        {
            this.rightButtonObj.SetActive(true);
        }
        else
        {
            this.rightButtonObj.SetActive(false);
        }
    }

    private IEnumerator delayInitMoveButtonActive()
    {
        // Loops for the life of the coroutine, refreshing the arrows one frame after each 0.15 s
        // wait; it stops only when Unity stops the coroutine with this object.
        while (true)
        {
            yield return null;
            refreshMoveButtonActive();
            yield return new WaitForSeconds(0.15f);
        }
    }

    protected void callDelayInitMoveButtonActive()
    {
        base.StartCoroutine(this.delayInitMoveButtonActive());
    }

    private void Awake()
    {
        // All lookups depend on the prefab's child names; a missing child leaves FindChild
        // returning null and the following member access throws.
        gridPanel = (base.transform.FindChild("GridPanel").GetComponent<UIPanel>());
        grid = (gridPanel.transform.FindChild("Grid").GetComponent<UIGrid>());
        gridObj = grid.gameObject;
        mileagePanel = base.transform.FindChild("mileagePanel").gameObject;
        mileageBar = base.transform.FindChild("mileagePanel/Progress Bar").GetComponent<UISlider>();
        mileageDisable1 = base.transform.FindChild("mileagePanel/MileageItem1/Disable").gameObject;
        mileageDisable2 = base.transform.FindChild("mileagePanel/MileageItem2/Disable").gameObject;
        mileageDisable3 = base.transform.FindChild("mileagePanel/MileageItem3/Disable").gameObject;
        mileageDisable4 = base.transform.FindChild("mileagePanel/MileageItem4/Disable").gameObject;
        mileageEffect1 = base.transform.FindChild("mileagePanel/MileageItem1/EffectPanel").gameObject;
        mileageEffect2 = base.transform.FindChild("mileagePanel/MileageItem2/EffectPanel").gameObject;
        mileageEffect3 = base.transform.FindChild("mileagePanel/MileageItem3/EffectPanel").gameObject;
        mileageEffect4 = base.transform.FindChild("mileagePanel/MileageItem4/EffectPanel").gameObject;
        mileagePointLabel = base.transform.FindChild("mileagePanel/LabelPanel/MileagePointLabel").GetComponent<UILabel>();
        mileage1Label = base.transform.FindChild("mileagePanel/LabelPanel/GageLabel1").GetComponent<UILabel>();
        mileage2Label = base.transform.FindChild("mileagePanel/LabelPanel/GageLabel2").GetComponent<UILabel>();
        mileage3Label = base.transform.FindChild("mileagePanel/LabelPanel/GageLabel3").GetComponent<UILabel>();
        mileage4Label = base.transform.FindChild("mileagePanel/LabelPanel/GageLabel4").GetComponent<UILabel>();
        rewardDisable = base.transform.FindChild("mileagePanel/ButtonPanel/RewardButton/Disable").gameObject;
        leftButtonObj = base.transform.FindChild("ButtonPanel/LeftArrowButton").gameObject;
        rightButtonObj = base.transform.FindChild("ButtonPanel/RightArrowButton").gameObject;
    }

    public void init(ShopDialog shopParent)
    {
        this.shopParent = shopParent;
        // Loading starts at once, so shopParent must already be set when the reply reaches
        // ServerConnect.
        requestSummonLoad();
    }

    /// <summary>
    /// 영웅이 인벤토리보다 많은지 체크합니다.
    /// </summary>
    public bool isGetUnit(int summonCount)
    {
        // True when free unit slots cover the request; e.g. max 50 and current 45 allow a summon
        // of 5 but refuse 10.
        if (maxUnitCount - currentUnitCount >= summonCount)
        {
            return true;
        }
        return false;
    }

    public bool isGetAccessory(int summonCount)
    {
        // Capacity is accessoryMaxInven plus 100 per page in accessoryMaxPage; e.g. 200 + 2 * 100
        // = 400 slots with 390 held allows a summon of 10.
        if (ServerData.accessoryMaxInven + ServerData.accessoryMaxPage * 100 - currentAcceCount >= summonCount)
        {
            CCLog.Log("maxAcceSlot[" + ServerData.accessoryMaxInven + "] / currentAcceCount[" + currentAcceCount + "]");
            return true;
        }
        return false;
    }

    public void addCurrentAcceCount(int addVal)
    {
        currentAcceCount += addVal;
    }

    [Beebyte.Obfuscator.SkipRename]
    public void ServerConnect(string text)
    {
        string str;
        // The command field picks the branch; a command not listed here is ignored, and its
        // loading state is not cleared.
        JToken responseObj = JsonConvert.DeserializeObject<JToken>(text);
        str = responseObj.Value<string>("command");
        switch (str)
        {
            case "summonload":
                ServerData.ServerLoadingDelete();
                ServerData.newFreeSummon = responseObj.Value<bool>("newFreeSummon");
                ServerData.societypoint = responseObj.Value<int>("societypoint");
                // refreshNewSummon runs after newFreeSummon and societypoint have been stored, so
                // it sees this reply's values.
                shopParent.refreshNewSummon();
                maxUnitCount = responseObj.Value<int>("maxUnitCount");
                currentUnitCount = responseObj.Value<int>("currentUnitCount");
                ServerData.accessoryMaxInven = ServerData.accessoryMaxInven = responseObj.Value<int>("maxacceslot");
                ServerData.accessoryMaxPage = responseObj.Value<int>("maxpage");
                currentAcceCount = responseObj.Value<int>("currentaccecount");
                mileage = responseObj.Value<int>("mileage");
                maxMileage = responseObj.Value<int>("maxMileage");
                needMileageC = responseObj.Value<int>("needMileageC");
                needMileageB = responseObj.Value<int>("needMileageB");
                needMileageA = responseObj.Value<int>("needMileageA");
                needMileageS = responseObj.Value<int>("needMileageS");
                itemidC = responseObj.Value<string>("itemidC");
                itemidB = responseObj.Value<string>("itemidB");
                itemidA = responseObj.Value<string>("itemidA");
                itemidS = responseObj.Value<string>("itemidS");
                mileagePointLabel.text = mileage.ToString();
                mileage1Label.text = responseObj.Value<string>("mileagemax1");
                mileage2Label.text = responseObj.Value<string>("mileagemax2");
                mileage3Label.text = responseObj.Value<string>("mileagemax3");
                mileage4Label.text = responseObj.Value<string>("mileagemax4");
                // E.g. mileage 150 with maxMileage 600 sets the bar to 0.25.
                mileageBar.value = ((float)mileage) / ((float)maxMileage);
                // For each tier the Disable overlay and EffectPanel are opposites: the overlay
                // shows below the threshold and the effect at or above it.
                mileageDisable1.SetActive(mileage < needMileageC);
                mileageDisable2.SetActive(mileage < needMileageB);
                mileageDisable3.SetActive(mileage < needMileageA);
                mileageDisable4.SetActive(mileage < needMileageS);
                mileageEffect1.SetActive(mileage >= needMileageC);
                mileageEffect2.SetActive(mileage >= needMileageB);
                mileageEffect3.SetActive(mileage >= needMileageA);
                mileageEffect4.SetActive(mileage >= needMileageS);
                // The reward button's overlay mirrors tier C's, which is the flag requestReward
                // checks before sending.
                rewardDisable.SetActive(mileageDisable1.activeSelf);
                // Old buttons are removed before the rebuild so repeated loads do not stack
                // entries.
                ServerData.deleteItem(gridObj);
                JArray responseList = responseObj.Value<JArray>("list");
                GameObject itemPrefab = ResourceFactory.Load("prefabs/ShopDialog/ShopSummonItemButton") as GameObject;
                for (int i = 0; i < responseList.Count; i++)
                {
                    // The listed kinds all share the summon item button; a "premium" entry gets
                    // the random box button only when its restDate is 0 or more, and any other
                    // kind is skipped.
                    if (responseList[i].Value<string>("kind").Equals("unit") || responseList[i].Value<string>("kind").Equals("accessory") || responseList[i].Value<string>("kind").Equals("item") || responseList[i].Value<string>("kind").Equals("soci_unit") || responseList[i].Value<string>("kind").Equals("char_unit") || responseList[i].Value<string>("kind").Equals("mage_unit") || responseList[i].Value<string>("kind").Equals("defe_unit") || responseList[i].Value<string>("kind").Equals("supp_unit") || responseList[i].Value<string>("kind").Equals("rang_unit") || responseList[i].Value<string>("kind").Equals("rename") || responseList[i].Value<string>("kind").Equals("punit"))
                    {
                        GameObject child = NGUITools.AddChild(gridObj, itemPrefab);
                        child.GetComponent<ShopSummonItemButton>().init(this, responseList[i]);
                        child.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    else if (responseList[i].Value<string>("kind").Equals("premium"))
                    {
                        JToken freePray = responseList[i];
                        if (freePray != null && freePray.Value<int>("restDate") >= 0)
                        {
                            GameObject obj4 = ResourceFactory.Load("prefabs/ShopDialog/shopRandomBoxButton") as GameObject;
                            GameObject obj5 = NGUITools.AddChild(gridObj, obj4);
                            ShopRandomBoxButton component = obj5.GetComponent<ShopRandomBoxButton>();
                            component.init(this.shopParent, this, freePray);
                            obj5.transform.localScale = new Vector3(1f, 1f, 1f);
                        }
                    }
                }
                // Makes the UIGrid lay out the buttons just added.
                this.grid.repositionNow = true;
                ServerData.nextTutorial(base.gameObject.name);
                // Grid scrolling is switched off while the tutorial is at step 4 or earlier, or is
                // of type SLOTOPEN4; nothing in this method switches it back on.
                if ((TutorialManager.tutorialmanager != null) && ((int)TutorialManager.tutorialmanager.getCurrentStep() <= 4))
                {
                    this.gridPanel.GetComponent<UIScrollView>().enabled = false;
                }
                else if ((TutorialManager.tutorialmanager != null) && (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.SLOTOPEN4))
                {
                    this.gridPanel.GetComponent<UIScrollView>().enabled = false;
                }
                // For the DEFEAT4 tutorial the tutorial is advanced a second time during the same
                // load.
                if ((TutorialManager.tutorialmanager != null) && (TutorialManager.tutorialmanager.tutorialType == TutorialManager.TUTORIAL_TYPE.DEFEAT4))
                {
                    ServerData.nextTutorial(base.gameObject.name);
                }
                shopParent.setLabel();
                // Starts the arrow-polling coroutine once the grid has been rebuilt.
                callDelayInitMoveButtonActive();
                break;
            case "mileage_reward":
                ServerData.ServerLoadingDelete();
                ServerData.showToast(responseObj.Value<string>("msg"), false);
                // Reloading refreshes mileage, tier markers and the grid after the claim.
                requestSummonLoad();
                break;
            case "notice":
                ServerData.ServerLoadingDelete();
                // Here msg is a localization key passed through Lang, whereas the mileage_reward
                // msg is shown as received.
                ServerData.showToast(Lang.getString(responseObj.Value<string>("msg"), false), false);
                break;
        }
    }

    public virtual void requestSummonLoad()
    {
        ServerData.ServerLoading();
        Hashtable body = new Hashtable();
        body.Add("lang", ServerData.lang);
        body.Add("svr", ServerData.svr);
        body.Add("platform", ServerData.platform);
        body.Add("uid", ServerData.uid);
        body.Add("command", "summonload");
        string jsonParameter = JsonFx.Json.JsonWriter.Serialize(body);
        HTTPREQUEST.HttpRequest httpRequest = new HTTPREQUEST.HttpRequest(HttpUrlFactory.SHOP, base.gameObject, jsonParameter, 1, 0, "ServerConnect");
        base.StartCoroutine(httpRequest.send());
    }
}
