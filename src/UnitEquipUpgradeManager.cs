/*
 * Runs an equipment upgrade dialog for one equipment slot of a unit. It loads the current and next
 * item states from the server, shows them side by side, lists the reply's items as buttons,
 * previews the experience that pending items would add, and sends the upgrade and level-up
 * requests. init must run first, because every request and every model write-back reads the unit
 * model and slot number from the stored UnitEquipItemManager. All server replies arrive in
 * ServerConnect, which branches on the reply's command field and rebuilds bModel and aModel.
 * stuffList and addPoint hold the pending selection between the add/sub methods and the upgrade
 * request. isUpgrade blocks a second upgrade request, and closing, while one is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HTTPREQUEST;
using Newtonsoft.Json.Linq;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class UnitEquipUpgradeManager : UnityEngine.MonoBehaviour
{
    private UnitEquipItemManager equipItemManager;
    private UnityEngine.Transform labelPanel;
    private UnityEngine.Transform itemPanel;
    private UnityEngine.Transform buttonPanel;
    private UnityEngine.Transform dragPanel;
    private UIGrid grid;
    private UnityEngine.GameObject gridObject;
    private UILabel titleLabel;
    private UILabel upgradeTitleLabel;
    private UILabel upgradeLabel;
    private UILabel optionTitleLabel1;
    private UILabel optionTitleLabel2;
    private UILabel optionTitleLabel3;
    private UILabel optionTitleLabel4;
    private UILabel beforeOptionLabel1;
    private UILabel beforeOptionLabel2;
    private UILabel beforeOptionLabel3;
    private UILabel beforeOptionLabel4;
    private UILabel afterOptionLabel1;
    private UILabel afterOptionLabel2;
    private UILabel afterOptionLabel3;
    private UILabel afterOptionLabel4;
    private UISlider upgradeGage;
    private UnityEngine.GameObject upgradeGageEffect;
    private UnityEngine.GameObject upgradeGageEffect2;
    private UISlider upgradeGage2;
    private UnityEngine.GameObject upgradeButton;
    private UnityEngine.GameObject upgradeNextButton;
    private UnityEngine.GameObject buttonEffect;
    private UnityEngine.Transform beforeItem;
    private UnityEngine.Transform afterItem;
    private UILabel beforeLevelLabel;
    private UISprite beforeItemSprite;
    private UISprite beforeItemFrame;
    private UISprite beforeStarSprite;
    private UILabel afterLevelLabel;
    private UISprite afterItemSprite;
    private UISprite afterItemFrame;
    private UISprite afterStarSprite;
    /// <summary>
    /// bModel is built from the reply's item1 and aModel from item2. bModel supplies the exp, grade
    /// and max exp for all gauge and button math. aModel is shown as the after state and is written
    /// back to the unit after an itemUpgrade reply.
    /// </summary>
    private UnitStatUpModel bModel;
    private UnitStatUpModel aModel;
    /// <summary>
    /// Maps item id to a boxed int count. A new table replaces it on every upgradeload reply, and
    /// upgrade() sends it as a nested JSON string.
    /// </summary>
    private Hashtable stuffList = new Hashtable();
    private UnityEngine.GameObject arrowSprite1;
    private UnityEngine.GameObject arrowSprite2;
    private UnityEngine.GameObject arrowSprite3;
    private UnityEngine.GameObject arrowSprite4;
    /// <summary>
    /// Net points added minus points removed since the last upgradeload reply. Nothing clamps it,
    /// so more subtractions than additions make it negative.
    /// </summary>
    private int addPoint = 0;
    /// <summary>
    /// Starts true. upgrade() clears it; a notice reply or the end of delayComplete sets it again.
    /// While it is false, upgrade() and close() do nothing.
    /// </summary>
    private bool isUpgrade;

    /// <summary>
    /// Every child is looked up by a fixed name. A renamed or missing child makes FindChild return
    /// null, and the following .gameObject or GetComponent call throws.
    /// </summary>
    void Awake()
    {
        isUpgrade = true;
        this.labelPanel = this.transform.FindChild("labelPanel");
        this.itemPanel = this.transform.FindChild("itemPanel");
        this.buttonPanel = this.transform.FindChild("buttonPanel");
        upgradeButton = buttonPanel.FindChild("upgradeButton").gameObject;
        upgradeNextButton = buttonPanel.FindChild("upgradeNextButton").gameObject;
        buttonEffect = transform.FindChild("effect").gameObject;
        this.dragPanel = this.transform.FindChild("dragPanel");
        this.grid = this.dragPanel.FindChild("grid").GetComponent<UIGrid>();
        gridObject = this.grid.gameObject;
        titleLabel = this.labelPanel.FindChild("titleLabel").GetComponent<UILabel>();
        upgradeTitleLabel = this.labelPanel.FindChild("upgradeTitleLabel").GetComponent<UILabel>();
        upgradeLabel = this.labelPanel.FindChild("upgradeLabel").GetComponent<UILabel>();
        optionTitleLabel1 = labelPanel.FindChild("optionTitleLabel1").GetComponent<UILabel>();
        optionTitleLabel2 = labelPanel.FindChild("optionTitleLabel2").GetComponent<UILabel>();
        optionTitleLabel3 = labelPanel.FindChild("optionTitleLabel3").GetComponent<UILabel>();
        optionTitleLabel4 = labelPanel.FindChild("optionTitleLabel4").GetComponent<UILabel>();

        beforeOptionLabel1 = labelPanel.FindChild("beforeOptionLabel1").GetComponent<UILabel>();
        beforeOptionLabel2 = labelPanel.FindChild("beforeOptionLabel2").GetComponent<UILabel>();
        beforeOptionLabel3 = labelPanel.FindChild("beforeOptionLabel3").GetComponent<UILabel>();
        beforeOptionLabel4 = labelPanel.FindChild("beforeOptionLabel4").GetComponent<UILabel>();
        afterOptionLabel1 = labelPanel.FindChild("afterOptionLabel1").GetComponent<UILabel>();
        afterOptionLabel2 = labelPanel.FindChild("afterOptionLabel2").GetComponent<UILabel>();
        afterOptionLabel3 = labelPanel.FindChild("afterOptionLabel3").GetComponent<UILabel>();
        afterOptionLabel4 = labelPanel.FindChild("afterOptionLabel4").GetComponent<UILabel>();

        upgradeGage = itemPanel.FindChild("upgradeGage").GetComponent<UISlider>();
        upgradeGageEffect = upgradeGage.transform.FindChild("UpgradeEffect").FindChild("Fevereffect").gameObject;
        upgradeGageEffect2 = upgradeGage.transform.FindChild("UpgradeEffect").FindChild("reinforceeffect").gameObject;
        upgradeGage2 = itemPanel.FindChild("upgradeGage2").GetComponent<UISlider>();
        beforeItem = itemPanel.FindChild("beforeItem");
        afterItem = itemPanel.FindChild("afterItem");
        beforeLevelLabel = beforeItem.FindChild("LevelLabel").GetComponent<UILabel>();
        beforeItemSprite = beforeItem.FindChild("itemSprite").GetComponent<UISprite>();
        beforeItemFrame = beforeItem.FindChild("frameSprite").GetComponent<UISprite>();
        beforeStarSprite = beforeItem.FindChild("starSprite").GetComponent<UISprite>();
        afterLevelLabel = afterItem.FindChild("LevelLabel").GetComponent<UILabel>();
        afterItemSprite = afterItem.FindChild("itemSprite").GetComponent<UISprite>();
        afterItemFrame = afterItem.FindChild("frameSprite").GetComponent<UISprite>();
        afterStarSprite = afterItem.FindChild("starSprite").GetComponent<UISprite>();

        arrowSprite1 = this.transform.FindChild("BgPanelButton").FindChild("UpgradeBG").FindChild("arrowSprite1").gameObject;
        arrowSprite2 = this.transform.FindChild("BgPanelButton").FindChild("UpgradeBG").FindChild("arrowSprite2").gameObject;
        arrowSprite3 = this.transform.FindChild("BgPanelButton").FindChild("UpgradeBG").FindChild("arrowSprite3").gameObject;
        arrowSprite4 = this.transform.FindChild("BgPanelButton").FindChild("UpgradeBG").FindChild("arrowSprite4").gameObject;
        // Both gauges start empty, so the first upgrade tween on upgradeGage runs from 0.
        upgradeGage.value = 0;
        upgradeGage2.value = 0;
    }
    /// <summary>
    /// Fills the before and after panels from bModel and aModel; if either is null it only logs.
    /// Option 1 is always shown. Options 2 to 4 each take one of three cases: if the before item
    /// has the option, both values are shown; if only the after item has it, the title gets an NGUI
    /// color tag and a "+" and the before value reads "0"; if neither has it, all three labels are
    /// blanked and that row's arrow is hidden.
    /// </summary>
    private void itemSetting()
    {
        if (bModel != null && aModel != null)
        {
            // Hidden on every load. Later in the same upgradeload reply, after itemSetting has
            // run, it is turned back on when the reply reports an upgrade, so it shows only during
            // that gauge animation.
            upgradeGageEffect.SetActive(false);
            //before start
            beforeLevelLabel.text = "Lv." + bModel.level;
            beforeItemSprite.spriteName = bModel.icon;
            ServerData.setOutLineCol(beforeItemFrame, bModel.grade);
            // The star sprite name is built from the grade, so grade 3 gives "6Star3".
            beforeStarSprite.spriteName = "6Star" + bModel.grade;

            //after start
            afterLevelLabel.text = "Lv." + aModel.level;
            afterItemSprite.spriteName = aModel.icon;
            ServerData.setOutLineCol(afterItemFrame, aModel.grade);
            afterStarSprite.spriteName = "6Star" + aModel.grade;

            // Earlier calls may have hidden arrows 2 to 4, so all four are re-enabled before the
            // option checks decide again.
            arrowSprite1.SetActive(true);
            arrowSprite2.SetActive(true);
            arrowSprite3.SetActive(true);
            arrowSprite4.SetActive(true);
            optionTitleLabel1.text = ServerData.changeStateName(bModel.option1);
            beforeOptionLabel1.text = bModel.getOptionValue1().ToString();
            afterOptionLabel1.text = aModel.getOptionValue1().ToString();
            if (bModel.option2 != null && bModel.option2.Length > 0)
            {
                optionTitleLabel2.text = ServerData.changeStateName(bModel.option2);
                beforeOptionLabel2.text = bModel.getOptionValue2().ToString();
                afterOptionLabel2.text = aModel.getOptionValue2().ToString();
            }
            else if ((bModel.option2 == null || bModel.option2.Length <= 0) && aModel.option2 != null && aModel.option2.Length > 0)
            {
                optionTitleLabel2.text = "[00F00A]+" + ServerData.changeStateName(aModel.option2);
                beforeOptionLabel2.text = "0";
                afterOptionLabel2.text = aModel.getOptionValue2().ToString();
            }
            else
            {
                optionTitleLabel2.text = String.Empty;
                beforeOptionLabel2.text = String.Empty;
                afterOptionLabel2.text = String.Empty;
                arrowSprite2.SetActive(false);
            }

            if (bModel.option3 != null && bModel.option3.Length > 0)
            {
                optionTitleLabel3.text = ServerData.changeStateName(bModel.option3);
                beforeOptionLabel3.text = bModel.getOptionValue3().ToString();
                afterOptionLabel3.text = aModel.getOptionValue3().ToString();
            }
            else if ((bModel.option3 == null || bModel.option3.Length <= 0) && aModel.option3 != null && aModel.option3.Length > 0)
            {
                optionTitleLabel3.text = "[00F00A]+" + ServerData.changeStateName(aModel.option3);
                beforeOptionLabel3.text = "0";
                afterOptionLabel3.text = aModel.getOptionValue3().ToString();
            }
            else
            {
                optionTitleLabel3.text = String.Empty;
                beforeOptionLabel3.text = String.Empty;
                afterOptionLabel3.text = String.Empty;
                arrowSprite3.SetActive(false);
            }

            if (bModel.option4 != null && bModel.option4.Length > 0)
            {
                optionTitleLabel4.text = ServerData.changeStateName(bModel.option4);
                beforeOptionLabel4.text = bModel.getOptionValue4().ToString();
                afterOptionLabel4.text = aModel.getOptionValue4().ToString();
            }
            else if ((bModel.option4 == null || bModel.option4.Length <= 0) && aModel.option4 != null && aModel.option4.Length > 0)
            {
                optionTitleLabel4.text = "[00F00A]+" + ServerData.changeStateName(aModel.option4);
                beforeOptionLabel4.text = "0";
                afterOptionLabel4.text = aModel.getOptionValue4().ToString();
            }
            else
            {
                optionTitleLabel4.text = String.Empty;
                beforeOptionLabel4.text = String.Empty;
                afterOptionLabel4.text = String.Empty;
                arrowSprite4.SetActive(false);
            }
        }
        else
        {
            CCLog.Log("model is null");
        }
    }
    /// <summary>
    /// Returns false once current exp plus pending points reach the max for the grade. For example,
    /// exp 80 with addPoint 20 and max 100 gives 100 &gt;= 100, so the result is false.
    /// </summary>
    public bool isStuffAdd()
    {
        if ((bModel.exp + this.addPoint) >= bModel.getMaxExp(bModel.grade))
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Counts how many of each item id are selected; the first add creates the entry with count 1.
    /// </summary>
    public void addStuffFunc(string itemid)
    {
        if(stuffList.ContainsKey(itemid))
        {
            int count = (int)stuffList[itemid];
            stuffList[itemid] = count + 1;
        }
        else
        {
            stuffList.Add(itemid, 1);
        }
    }
    /// <summary>
    /// Adds the points, then updates both the label and the preview gauge upgradeGage2. Only the
    /// label is capped at the max; the fraction sent to the tween is not. For example, exp 60 and
    /// max 100 with addPoint 30 gives the label "90/100" and a target of 0.9. With addPoint 50 it
    /// gives "100/100" and a target of 1.1.
    /// </summary>
    public void addPointFunc(int point)
    {
        this.addPoint += point;
        int maxExp = bModel.getMaxExp(bModel.grade);
        float exep = (this.bModel.exp + this.addPoint) / (float)maxExp;
        if ((bModel.exp + this.addPoint) >= bModel.getMaxExp(bModel.grade))
        {
            this.upgradeLabel.text = this.bModel.getMaxExp(this.bModel.grade) + "/" + this.bModel.getMaxExp(this.bModel.grade);
        }
        else
        {
            this.upgradeLabel.text = (this.bModel.exp + this.addPoint) + "/" + this.bModel.getMaxExp(this.bModel.grade);
        }
        // Stops any preview gauge tween still running so it cannot keep writing an old value over
        // the new one.
        iTween.StopByName(this.gameObject, "pointTween");
        StartCoroutine(delayPointAdd(exep));
    }
    private IEnumerator delayPointAdd(float to)
    {
        // Waits one frame after iTween.StopByName so the stopped tween is gone before the new one is
        // created.
        yield return null;
        // Tweens upgradeGage2 from its current value to the target over 0.1 s, calling pointAddExe
        // by name on each update, so renaming that method breaks the animation.
        iTween.ValueTo(this.gameObject, iTween.Hash("name", "pointTween", "from", this.upgradeGage2.value, "to", to, "time", 0.1f, "onupdatetarget", this.gameObject, "onupdate", "pointAddExe"));
        yield break;
    }
    private void pointAddExe(float temp)
    {
        this.upgradeGage2.value = temp;
    }
    /// <summary>
    /// Decrements the count and removes the key when it reaches zero, so stuffList never holds a
    /// count of 0. An unknown id is only logged.
    /// </summary>
    public void subStuffFunc(string itemid)
    {
        if (stuffList.ContainsKey(itemid))
        {
            int count = (int)stuffList[itemid];
            if (count == 1)
            {
                stuffList.Remove(itemid);
            }
            else
            {
                stuffList[itemid] = count - 1;
            }
        }
        else
        {
            CCLog.Log("not exist item : " + itemid);
        }
    }
    /// <summary>
    /// Mirrors addPointFunc with subtraction. The preview tween runs for 0.2 s instead of 0.1 s.
    /// </summary>
    public void subPointFunc(int point)
    {
        this.addPoint -= point;
        int maxExp = bModel.getMaxExp(bModel.grade);
        float exep = (this.bModel.exp + this.addPoint) / (float)maxExp;
        if ((bModel.exp + this.addPoint) >= bModel.getMaxExp(bModel.grade))
        {
            this.upgradeLabel.text = this.bModel.getMaxExp(this.bModel.grade) + "/" + this.bModel.getMaxExp(this.bModel.grade);
        }
        else
        {
            this.upgradeLabel.text = (this.bModel.exp + this.addPoint) + "/" + this.bModel.getMaxExp(this.bModel.grade);
        }
        iTween.StopByName(this.gameObject, "pointTween");
        StartCoroutine(delayPointSub(exep));
    }
    /// <summary>
    /// Same one-frame wait as delayPointAdd, so the stopped tween is gone before the new tween
    /// under the same name starts.
    /// </summary>
    private IEnumerator delayPointSub(float to)
    {
        yield return null;
        // pointSubExe is called by name on each tween update.
        iTween.ValueTo(this.gameObject, iTween.Hash("name", "pointTween", "from", this.upgradeGage2.value, "to", to, "time", 0.2f, "onupdatetarget", this.gameObject, "onupdate", "pointSubExe"));
        yield break;
    }
    private void pointSubExe(float temp)
    {
        this.upgradeGage2.value = temp;
    }
    /// <summary>
    /// Must run before any request method, because all of them dereference equipItemManager.
    /// </summary>
    public void init(UnitEquipItemManager equipItemManager)
    {
        this.equipItemManager = equipItemManager;
        getInfo();
    }
    /// <summary>
    /// Requests the current state with command "upgradeload" and no stuffList. The loading
    /// indicator shown here is removed at the start of ServerConnect.
    /// </summary>
    private void getInfo()
    {
        ServerData.ServerLoading();
        Hashtable sendData = new Hashtable();
        sendData.Add("lang", ServerData.lang);
        sendData.Add("svr", ServerData.svr);
        sendData.Add("platform", ServerData.platform);
        sendData.Add("uid", ServerData.uid);
        sendData.Add("playerunit_id", equipItemManager.getUnitCommonModel().serverId);
        sendData.Add("equipNum", equipItemManager.getCurrentEquipNum());

        sendData.Add("command", "upgradeload");
        string str = JsonFx.Json.JsonWriter.Serialize(sendData);

        // The reply is routed to the handler named "ServerConnect" on this object.
        HttpRequest r = new HttpRequest(HttpUrlFactory.UNIT, this.gameObject, str, 1, 0, "ServerConnect");
        StartCoroutine(r.send());
    }
    /// <summary>
    /// Sends the same "upgradeload" command as getInfo, but with the pending stuffList. A reply
    /// containing an "upgrade" field then takes the animated branch in ServerConnect. isUpgrade is
    /// cleared first, so repeated calls send only one request until a notice reply or delayComplete
    /// sets it again.
    /// </summary>
    private void upgrade()
    {
        if (isUpgrade)
        {
            isUpgrade = false;
            ServerData.ServerLoading();
            Hashtable sendData = new Hashtable();
            sendData.Add("lang", ServerData.lang);
            sendData.Add("svr", ServerData.svr);
            sendData.Add("platform", ServerData.platform);
            sendData.Add("uid", ServerData.uid);
            sendData.Add("playerunit_id", equipItemManager.getUnitCommonModel().serverId);
            sendData.Add("equipNum", equipItemManager.getCurrentEquipNum());
            sendData.Add("stuffList", JsonFx.Json.JsonWriter.Serialize(stuffList));
            sendData.Add("command", "upgradeload");
            string str = JsonFx.Json.JsonWriter.Serialize(sendData);

            HttpRequest r = new HttpRequest(HttpUrlFactory.UNIT, this.gameObject, str, 1, 0, "ServerConnect");
            StartCoroutine(r.send());
        }
    }
    /// <summary>
    /// Requests the level-up with command "itemUpgrade". Unlike upgrade(), it has no isUpgrade
    /// guard.
    /// </summary>
    private void upgradeNext()
    {
        ServerData.ServerLoading();
        Hashtable sendData = new Hashtable();
        sendData.Add("lang", ServerData.lang);
        sendData.Add("svr", ServerData.svr);
        sendData.Add("platform", ServerData.platform);
        sendData.Add("uid", ServerData.uid);
        sendData.Add("playerunit_id", equipItemManager.getUnitCommonModel().serverId);
        sendData.Add("equipNum", equipItemManager.getCurrentEquipNum());

        sendData.Add("command", "itemUpgrade");
        string str = JsonFx.Json.JsonWriter.Serialize(sendData);

        HttpRequest r = new HttpRequest(HttpUrlFactory.UNIT, this.gameObject, str, 1, 0, "ServerConnect");
        StartCoroutine(r.send());
    }

    [Beebyte.Obfuscator.SkipRename]
    public void ServerConnect(string text)
    {
        ServerData.ServerLoadingDelete();
        JToken job = Newtonsoft.Json.JsonConvert.DeserializeObject<JToken>(text);
        string command = job.Value<string>("command");

        switch (command)
        {
            case "upgradeload":
                // A fresh load discards any pending selection, so stale counts or points cannot
                // carry into the next request.
                addPoint = 0;
                stuffList = new Hashtable();

                bModel = new UnitStatUpModel();
                bModel.init(job.Value<JToken>("item1"), equipItemManager.getUnitCommonModel());
                aModel = new UnitStatUpModel();
                aModel.init(job.Value<JToken>("item2"), equipItemManager.getUnitCommonModel());
                itemSetting();

                // Old buttons are removed before the list is rebuilt from itemList.
                ServerData.deleteItem(gridObject);
                JArray array = job.Value<JArray>("itemList");
                UnityEngine.GameObject buttonObj = ResourceFactory.Load("prefabs/UnitDialog/unitEquipItemButton") as UnityEngine.GameObject;
                // Three passes set the button order: ids containing "E1", then "E0", then "E2". An
                // id containing "E3" is always skipped. An id that contains more than one of the
                // other markers gets a button in each matching pass.
                for (int i = 0; i < array.Count; i++)
                {
                    JToken data = array[i];
                    if ((data != null) && (!data.Value<string>("itemid").Contains("E3")) && data.Value<string>("itemid").Contains("E1"))
                    {
                        UnityEngine.GameObject obj = NGUITools.AddChild(gridObject, buttonObj);
                        UnitEquipStuffItem temp = obj.GetComponent<UnitEquipStuffItem>();
                        temp.init(data, this);
                    }
                }
                for (int i = 0; i < array.Count; i++)
                {
                    JToken data = array[i];
                    if ((data != null) && (!data.Value<string>("itemid").Contains("E3")) && data.Value<string>("itemid").Contains("E0"))
                    {
                        UnityEngine.GameObject obj = NGUITools.AddChild(gridObject, buttonObj);
                        UnitEquipStuffItem temp = obj.GetComponent<UnitEquipStuffItem>();
                        temp.init(data, this);
                    }
                }
                for (int i = 0; i < array.Count; i++)
                {
                    JToken data = array[i];
                    if ((data != null) && (!data.Value<string>("itemid").Contains("E3")) && data.Value<string>("itemid").Contains("E2"))
                    {
                        UnityEngine.GameObject obj = NGUITools.AddChild(gridObject, buttonObj);
                        UnitEquipStuffItem temp = obj.GetComponent<UnitEquipStuffItem>();
                        temp.init(data, this);
                    }
                }

                // An "upgrade" field in the reply marks an upgrade result rather than a plain
                // load. The new bModel is written into the unit's slot, and upgradeGage2 jumps
                // straight to the new fraction. upgradeGage then tweens from its old value over 1
                // s, with upgradeComplete running at the end.
                if (job.Value<string>("upgrade") != null)
                {
                    stuffList = new Hashtable();
                    this.parentSetModel(this.bModel);
                    upgradeLabel.text = bModel.exp + "/" + bModel.getMaxExp(bModel.grade);
                    upgradeGage2.value = bModel.exp / (float)bModel.getMaxExp(bModel.grade);
                    float exep = bModel.exp / (float)bModel.getMaxExp(bModel.grade);
                    iTween.ValueTo(this.gameObject, iTween.Hash("from", upgradeGage.value, "to", exep, "time", 1.0f, "onupdatetarget", this.gameObject, "oncomplete", "upgradeComplete", "onupdate", "upgradeValue"));
                    upgradeGageEffect.SetActive(true);
                }
                else
                {
                    // On a plain load, both gauges are set directly. Once exp reaches the max, the
                    // level-up button replaces the upgrade button; for example, exp 100 with max
                    // 100 shows upgradeNextButton.
                    upgradeLabel.text = bModel.exp + "/" + bModel.getMaxExp(bModel.grade);
                    upgradeGage.value = bModel.exp / (float)bModel.getMaxExp(bModel.grade);
                    upgradeGage2.value = bModel.exp / (float)bModel.getMaxExp(bModel.grade);
                    if (bModel.exp >= bModel.getMaxExp(bModel.grade))
                    {
                        upgradeButton.SetActive(false);
                        upgradeNextButton.SetActive(true);
                    }
                    else
                    {
                        upgradeButton.SetActive(true);
                        upgradeNextButton.SetActive(false);
                    }
                }

                // Lays out the newly added buttons.
                grid.Reposition();
                break;
            case "itemUpgrade":
                // After a level-up, aModel becomes the slot's model and a result popup opens under
                // the scene object named "PopUp".
                this.parentSetModel(this.aModel);
                UnityEngine.GameObject resultObj = ResourceFactory.Load("prefabs/UnitDialog/unitEquipUpgradeResult") as UnityEngine.GameObject;
                NGUITools.AddChild(UnityEngine.GameObject.Find("PopUp"), resultObj).GetComponent<UnitEquipUpgradeResultManager>().init(this, this.aModel);
                break;
            case "notice":
                // An error or notice reply re-allows upgrading and closing, because no animation
                // will run to reset the flag.
                isUpgrade = true;
                ServerData.showToast(job.Value<string>("msg"), false);
                break;
        }
    }
    /// <summary>
    /// Writes the model into the unit's field for the current slot. Slots 1, 2, 3 and 5 each map to
    /// a field; 4, 6 and any other number leave the unit unchanged.
    /// </summary>
    private void parentSetModel(UnitStatUpModel model)
    {
        switch (equipItemManager.getCurrentEquipNum())
        {
            case 1:
                equipItemManager.getUnitCommonModel().statupAtkModel = model;
                break;
            case 2:
                equipItemManager.getUnitCommonModel().statupDefModel = model;
                break;
            case 3:
                equipItemManager.getUnitCommonModel().statupMdefModel = model;
                break;
            case 4:
                break;
            case 5:
                equipItemManager.getUnitCommonModel().statupHpModel = model;
                break;
            case 6:
                break;
        }
    }
    /// <summary>
    /// Per-frame target of the 1 s upgradeGage tween started for an upgrade reply.
    /// </summary>
    private void upgradeValue(float value)
    {
        upgradeGage.value = value;
    }
    private void upgradeComplete()//level up complete
    { 
        StartCoroutine(delayComplete());
    }
    /// <summary>
    /// Sequence after the upgrade tween: wait 0.1 s, swap the fever effect for the reinforce
    /// effect, and hide it after 2.5 s. Then show the level-up or upgrade button depending on
    /// whether exp reached the max. isUpgrade is set last, so closing stays blocked for the whole
    /// animation.
    /// </summary>
    private IEnumerator delayComplete()
    {
        yield return new UnityEngine.WaitForSeconds(0.1f);
        upgradeGageEffect2.SetActive(true);
        upgradeGageEffect.SetActive(false);
        yield return new UnityEngine.WaitForSeconds(2.5f);
        upgradeGageEffect2.SetActive(false);
        buttonEffect.SetActive(false);
        if (bModel.exp >= bModel.getMaxExp(bModel.grade))
        {
            buttonEffect.SetActive(true);
            upgradeNextButton.SetActive(true);
            upgradeButton.SetActive(false);
            yield return new UnityEngine.WaitForSeconds(1f);
            upgradeButton.SetActive(false);
        }
        else
        {
            upgradeButton.SetActive(true);
            upgradeNextButton.SetActive(false);
        }
        isUpgrade = true;
    }
    /// <summary>
    /// Does nothing while an upgrade request or its animation is in progress. The result popup
    /// calls this partway through its own effects.
    /// </summary>
    public void close()
    {
        if (isUpgrade)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
