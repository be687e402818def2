/*
 * Shows a grid of buttons, one per unit that has at least one costume, and on close returns to
 * whatever dialog opened it. init records the parent dialog, then sends a costumedataload request.
 * The HTTP helper calls ServerConnect with the reply, which refills the shared ServerData costume
 * and player-unit lists, sends a playercostumeload request and starts setGridItem to rebuild the
 * grid. The rebuild replaces every old button and fades the panel in; on the first load it also
 * fades the dialog in and hides the town. Awake must run before init, because the request
 * callbacks use the drag objects it creates.
 */
using EVNEREN;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;

[SkipAttribute]
public class CostumeDialog : MonoBehaviour {

    /// <summary>
    /// init sets at most one of these three parent fields; close uses npcParent first, then the
    /// unit or shop parent, to decide what to restore.
    /// </summary>
    private NpcDialog npcParent = null;
    private UnitDialog unitDlgParent = null;
	private ShopDialog ShopDlgParent = null;
    private GameObject background = null;
    private GameObject viewDragObj = null;
    private GameObject objCloseBtn = null;
    private GameObject objGoldBtn = null;
    private GameObject objHelpBtn = null;
    private GameObject objCashBtn = null;
    private GameObject gridItem = null;

    private Transform unitPanelTrans = null;
    private Transform buttonPanelTrans = null;
    private Transform ScrollCameraTrans = null;
    private Transform cameraTransPos = null;

    private CameraDragSet cameraDragSet = null;

    /// <summary>
    /// Buttons currently in the grid; setGridItem destroys all of them and replaces the list with
    /// the freshly built one.
    /// </summary>
    public List<costumeUnitItemButton> invenUnitItemList { get; set; }

    private GameObject viewCameraObj = null;

	/// <summary>
	/// Raw costume array from the last costumedataload reply; the playercostumeload case uses a
	/// local of the same name.
	/// </summary>
	private JArray coslist = null;
    public JArray allunitJtokenList = new JArray();
    public JArray sortedList { get; set; }
    
    /// <summary>
    /// False until the first grid build completes; it chooses between the full dialog fade-in and a
    /// short alpha tween on later rebuilds.
    /// </summary>
    private bool isFirstLoaded = false;

    private UILabel CashLabel = null;
    private UILabel GoldLabel = null;
	// Use this for initialization
	void Awake () {
        // Children are found by fixed names; if one is missing, the chained .gameObject or
        // GetComponent call throws, so the prefab hierarchy must keep these names.
        buttonPanelTrans = this.transform.FindChild("ButtonPanel");
        background = this.transform.FindChild("SpriteBG").FindChild("background").gameObject;
        objCloseBtn = buttonPanelTrans.FindChild("CloseButton").gameObject;
        objGoldBtn = buttonPanelTrans.FindChild("goldButton").gameObject;
        objHelpBtn = buttonPanelTrans.FindChild("HelpButton").gameObject;
        objCashBtn = buttonPanelTrans.FindChild("CashButton").gameObject;

        CashLabel = objCashBtn.transform.FindChild("CashLabel").GetComponent<UILabel>();
        GoldLabel = objGoldBtn.transform.FindChild("GoldLabel").GetComponent<UILabel>();

        unitPanelTrans = this.transform.FindChild("UnitPanel");
        ScrollCameraTrans = unitPanelTrans.FindChild("ScrollCameraButton");
        

		viewDragObj = this.transform.FindChild ("ViewDrag").gameObject;
        // The drag-scroll prefab is created under ViewDrag; its CameraDragSet provides the panel,
        // table and drag camera that setGridItem and repositionGrid use.
        GameObject tmpScroll = NGUITools.AddChild(viewDragObj, ResourceFactory.Load("prefabs/TeamDialog/TeamUnitAddDrag") as GameObject);
        cameraDragSet = tmpScroll.GetComponent<CameraDragSet>();

        cameraDragSet.Setting(ScrollCameraTrans);
        // Alphabetic sorting orders table children by object name, which is why setGridItem gives
        // each button a zero-padded index prefix.
        cameraDragSet.panelObj.GetComponent<UITable>().sorting = UITable.Sorting.Alphabetic;



	}

    /// <summary>
    /// Matches the parent by its exact instantiated name, such as "unitDialog(Clone)". A null or
    /// other parent leaves all three parent fields null. The data load is requested in every case.
    /// </summary>
    public void init(GameObject parent)
    {
        if (parent != null && parent.name.Equals("NpcDialog(Clone)"))
        {
            this.npcParent = parent.gameObject.GetComponent<NpcDialog>();
        }
        else if (parent != null && parent.name.Equals("unitDialog(Clone)"))
        {
            this.unitDlgParent = parent.gameObject.GetComponent<UnitDialog>();
        }
		else if (parent != null && parent.name.Equals("ShopDialog(Clone)"))
		{
			this.ShopDlgParent =  parent.gameObject.GetComponent<ShopDialog>();
			
        }

        requestCostumeDataLoad();

        

    }


    /// <summary>
    /// Shows or hides the whole grid area; the gold and help actions hide it, and goldReset and
    /// show bring it back.
    /// </summary>
    [SkipRename]
    public void onShow(bool b)
    {
        viewDragObj.SetActive(b);

    }

    /// <summary>
    /// Shows the loading indicator and posts the costumedataload command with the player's identity
    /// fields; the reply is delivered to ServerConnect.
    /// </summary>
    public void requestCostumeDataLoad()
    {
        ServerData.ServerLoading();
        Hashtable tmpHashtable = new Hashtable();
        tmpHashtable.Add("lang", ServerData.lang);
        tmpHashtable.Add("svr", ServerData.svr);
        tmpHashtable.Add("platform", ServerData.platform);
        tmpHashtable.Add("uid", ServerData.uid);
        tmpHashtable.Add("command", "costumedataload");
        string setJson = JsonWriter.Serialize(tmpHashtable);

        HTTPREQUEST.HttpRequest www = new HTTPREQUEST.HttpRequest(HttpUrlFactory.COSTUME_LOAD, this.gameObject, setJson, 1, 0, "ServerConnect");
        StartCoroutine(www.send());

    }

    /// <summary>
    /// Same request shape and URL as the costume data load but with the playercostumeload command;
    /// ServerConnect fills the player's owned costumes from the reply.
    /// </summary>
    public void requestPlayerCostumeLoad()
    {
        ServerData.ServerLoading();
        Hashtable tmpHashtable = new Hashtable();
        tmpHashtable.Add("lang", ServerData.lang);
        tmpHashtable.Add("svr", ServerData.svr);
        tmpHashtable.Add("platform", ServerData.platform);
        tmpHashtable.Add("uid", ServerData.uid);
        tmpHashtable.Add("command", "playercostumeload");

        string setJson = JsonWriter.Serialize(tmpHashtable);

        HTTPREQUEST.HttpRequest www = new HTTPREQUEST.HttpRequest(HttpUrlFactory.COSTUME_LOAD, this.gameObject, setJson, 1, 0, "ServerConnect");
        StartCoroutine(www.send());
    }



    /// <summary>
    /// Callback for both requests, routed by the reply's command field. The grid is re-shown and
    /// the loading indicator cleared first, so an error or unknown command leaves the lists as they
    /// were but still removes the indicator.
    /// </summary>
    [SkipRename]
    public void ServerConnect(string text)
    {

        viewDragObj.SetActive(true);
        ServerData.ServerLoadingDelete();
        JToken root = JsonConvert.DeserializeObject<JToken>(text);
        string t_command = root.Value<string>("command");
        switch (t_command)
        {
            case "playercostumeload":
            {
                ServerData.gltPlayerCostume.Clear();
                JArray coslist = root.Value<JArray>("costumelist");
                // Owned costumes are matched against ServerData.costumeList, which the
                // costumedataload case fills before it sends this request.
                ServerData.addPlayerCostume(coslist, ServerData.costumeList);
            }break;
            
            case "costumedataload":
                {
                    // The costume list is cleared and rebuilt, with each array entry wrapped in a
                    // costumeModel.
                    ServerData.costumeList.Clear();
                    coslist = root.Value<JArray>("costumelist");
                    for (int i = 0; i < coslist.Count; i++)
                    {
                        costumeModel model = new costumeModel(coslist[i]);
                        ServerData.costumeList.Add(model);
                    }
                    

                    // Only the unit id and grade of each owned unit are kept; repeated ids are
                    // allowed, and setGridItem keeps the highest grade among them.
                    ServerData.playerUnitList.Clear();
                    JArray tmpUnitList = root.Value<JArray>("unitlist");
                    for (int i = 0; i < tmpUnitList.Count; i++)
                    {
                        playerUnit tmpUnit = new playerUnit();
                        tmpUnit.unit_id = tmpUnitList[i].Value<string>("unitid");
                        tmpUnit.grade = tmpUnitList[i].Value<int>("grade");

                        ServerData.playerUnitList.Add(tmpUnit);
                    }

					// The player costume request goes out before the grid is built, but the grid
					// only reads costumeList and playerUnitList, which are already filled above.
					requestPlayerCostumeLoad();

                    StartCoroutine(setGridItem());
                    ServerData.playerSetting();
                    
                }
                
                break;
            
            case "error":
                
                break;
        }
       
        
    }

    /// <summary>
    /// Hides the panel with alpha 0 and moves the drag camera to a fixed start position. It then
    /// builds one button per distinct unit id in costumeList, sorted by id, and gives each button
    /// an ownership flag and a grade.
    /// </summary>
    IEnumerator setGridItem()
    {
        UIPanel checkpanel = cameraDragSet.panelObj.GetComponent<UIPanel>();
        if (checkpanel != null)
        {
            checkpanel.alpha = 0;
        }

        cameraTransPos = cameraDragSet.myDragCamera.transform;
        cameraTransPos.localPosition = new Vector3(600, -220, 0);
        cameraDragSet.myDragCamera.Press(true);

        gridItem = ResourceFactory.Load("prefabs/CostumeDialog/costumeUnitItemButton") as GameObject;

        if (invenUnitItemList == null)
        {
            invenUnitItemList = new List<costumeUnitItemButton>();
        }

        List<costumeUnitItemButton> newUnitButtonList = new List<costumeUnitItemButton>();

        BetterList<costumeModel> tmpList = new BetterList<costumeModel>();
        bool check = false;
        // Keeps the first costume seen for each unit id; costumes for units A, A, B become A, B.
        // The nested scan grows with the square of the costume count.
        for (int i = 0; i < ServerData.costumeList.size; i++)
        {
            check = false;
            for (int j = 0; j < tmpList.size; j++)
            {
                if (ServerData.costumeList[i].unit_id == tmpList[j].unit_id)
                {
                    check = true;
                    break;
                }
            }

            if (!check)
            {
                tmpList.Add(ServerData.costumeList[i]);
            }

        }

        // Sorted by string comparison of unit ids; the index i in the next loop follows this
        // order.
        tmpList.Sort(delegate (costumeModel x, costumeModel y)
        {
            return x.unit_id.CompareTo(y.unit_id);
        });

        for (int i = 0; i < tmpList.size; i++)
        {
            costumeModel model = tmpList[i];
            GameObject gridObj = NGUITools.AddChild(cameraDragSet.panelObj, gridItem);
            costumeUnitItemButton tmpItemButton = gridObj.GetComponent<costumeUnitItemButton>();
            // The zero-padded index keeps alphabetic table order equal to sort order. Index 10
            // becomes "010", which sorts after "009"; unpadded, "10" would come before "9".
            gridObj.name = i.ToString("D3") + "costumeUnitItemButton";

            int grade = 0;
            bool bCheck = false;

            // Takes the highest grade among owned copies of this unit; owned grades 3 and 5 give
            // 5.
            for (int j = 0; j < ServerData.playerUnitList.size; j++)
            {
                if (ServerData.playerUnitList[j].unit_id == model.unit_id)
                {
                    if (grade < ServerData.playerUnitList[j].grade)
                        grade = ServerData.playerUnitList[j].grade;
                    bCheck = true;
                }
            }

            // Units the player owns none of are marked unowned and given grade 6.
            if (!bCheck)
                grade = 6;

            tmpItemButton.init(model, this, bCheck, grade);

            if (tmpItemButton)
            {
                newUnitButtonList.Add(tmpItemButton);
            }
            // Each button forwards drags to the shared drag camera, so dragging on a button
            // scrolls the grid.
            gridObj.GetComponent<UIDragCamera>().draggableCamera = cameraDragSet.myDragCamera;
        }

        // Old buttons are detached before Destroy, which only takes effect at frame end, so the
        // table no longer counts them when it repositions.
        while (invenUnitItemList.Count > 0)
        {
            costumeUnitItemButton unit = invenUnitItemList[0];
            invenUnitItemList.RemoveAt(0);
            unit.transform.parent = null;
            Destroy(unit.gameObject);
        }
        invenUnitItemList = newUnitButtonList;

        repositionGrid();
        // Waits one frame after the reposition request before the panel is shown.
        yield return null;
        // On the first build the dialog fades in, the town is hidden and the panel appears at
        // once. Later rebuilds tween the panel from 0 to 1 over 0.3 seconds.
        if (isFirstLoaded == false)
        {
            ServerData.dialogFadeIn(false);
            ServerData.setVisibleTown(false);
            checkpanel.alpha = 1;
            yield return new WaitForSeconds(0.2f);
            isFirstLoaded = true;
        }
        else
        {
            TweenAlpha.Begin(checkpanel.gameObject, 0.3f, 1f);
        }
    }


    /// <summary>
    /// Sets a 7-column layout with 11 by 7 padding and flags the table to lay out its children on
    /// its next update.
    /// </summary>
    private void repositionGrid()
    {
        cameraDragSet.ui_table.padding.x = 11;
        cameraDragSet.ui_table.padding.y = 7;
        cameraDragSet.ui_table.columns = 7;
        cameraDragSet.ui_table.repositionNow = true;

        StartCoroutine(delayShowNewMark());
    }

    /// <summary>
    /// Waits one frame and does nothing more.
    /// </summary>
    IEnumerator delayShowNewMark()
    {
        yield return null;
    }

    /// <summary>
    /// Restores whatever was under this dialog, then destroys it. With an NPC parent, it returns to
    /// the NPC dialog and resets town state: map, character panel, the mission and quest flags, and
    /// the tutorial check.
    /// </summary>
    [SkipRename]
    void close()
    {

        if (npcParent != null)
        {
            ServerData.setVisibleTown(true);
            this.npcParent.returnDialog();
            ServerData.setCharacterInfoPanel(false);
            ServerData.MISSIONLOAD = false;
            ServerData.QUESTLOAD = false;
            TweenAlpha.Begin(background, 0.3f, 0f);
            ServerData.viewmap();
            ServerData.familyNewCheck();
            if (ServerData.isTapjoyOn == true)
                TapjoyUnityManager.showPlacement("CloseShop");
            ServerData.packageFirstPopUpCheck(false);
            ServerData.townmanager.townLoader.reStartTutorialCheck();
        }
        else
        {
            // Without an NPC parent, any NpcDialog found in the scene is still told to return, and
            // earlier UI is cleared.
            GameObject tmpdialogpanel = GameObject.Find("NpcDialog(Clone)");

            if (tmpdialogpanel != null)
            {
                tmpdialogpanel.SendMessage("returnDialog", SendMessageOptions.DontRequireReceiver);
                ServerData.destroyAllBeforeUi();
            }

            // When returnUiObject returns false and fewer than two dialogs remain under
            // DialogPanel, a pending mission or quest flag reopens that screen and is cleared.
            // Otherwise both flags are simply cleared.
            if (!ServerData.returnUiObject())
            {
                if (GameObject.Find("DialogPanel").transform.childCount < 2)
                {
                    if (ServerData.MISSIONLOAD)
                    {
                        ServerData.MISSIONLOAD = false;
                        ServerData.townmanager.info.dailyMissionSelect("dailymission");
                    }
                    else if (ServerData.QUESTLOAD)
                    {
                        ServerData.QUESTLOAD = false;
                        ServerData.townmanager.info.familyMissionClicked();
                    }
                }
            }            
            else
            {
                ServerData.MISSIONLOAD = false;
                ServerData.QUESTLOAD = false;
            }

        }

        // The bool cast is Unity's object test, false for null or destroyed components; the unit
        // or shop parent is shown again before this object is destroyed.
        if ((bool)unitDlgParent)
        {
            this.unitDlgParent.onShow(true);
            Destroy(this.gameObject);
        }
        else if ((bool)ShopDlgParent)
        {
			ShopDlgParent.onShow(true);
			Destroy (this.gameObject);
        }
        else
            Destroy(this.gameObject);


    }
    /// <summary>
    /// Both labels read the current ServerData totals, so they must be called again after gold or
    /// cash changes.
    /// </summary>
    public void setGoldLabel()
    {
        GoldLabel.text = ServerData.getNumberFormatComma(ServerData.gold);
    }
    public void setCashLabel()
    {
        CashLabel.text = ServerData.getNumberFormatComma(ServerData.cash);
    }

    /// <summary>
    /// Refreshes both labels and re-shows the grid after 0.3 seconds, undoing the hide done by
    /// OnClickGold.
    /// </summary>
    [SkipRename]
    public void goldReset()
    {
        setGoldLabel();
        setCashLabel();
        StartCoroutine(delayonShow());
    }
    IEnumerator delayonShow()
    {
        yield return new WaitForSeconds(0.3f);
        onShow(true);
    }

    [SkipRename]
    void OnClickGold()
    {
        onShow(false);
    }
    [SkipRename]
    private void show()
    {
        onShow(true);
    }
    [SkipRename]
    private void help()
    {
        // Opens the costume help dialog under the shared dialog panel and passes it this object;
        // the grid stays hidden until show is called.
        GameObject domki = ServerData.add_NewDialog(ServerData.dialogPanel, ResourceFactory.Load("prefabs/HelpDialog/costumeHelpDialog") as GameObject);
        domki.GetComponent<costumeHelpDialog>().init(this.gameObject);
        onShow(false);
    }


	
}
