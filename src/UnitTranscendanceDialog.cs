/*
 * Runs a dialog for picking a material unit to spend on the transcendance of the unit held by an
 * EquipPanel, and then plays the result sequence. Awake caches child transforms and labels by
 * fixed paths and parks the panels off-screen. init must run next: it copies the unit models from
 * the EquipPanel, fills the left slot, builds the candidate grid and slides the hero and text
 * panel in. Picking a grid item goes through setSelect and setStuffUnit, which fill the right slot
 * and record stuffid and transcendanceCount. upgradeClicked then checks gold and confirmations
 * before the request goes to the inventory parent. transcendanceStart sets isTrade, which blocks
 * the help, shop and immediate-close handlers, and runs the animation coroutine that ends by
 * closing the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Newtonsoft.Json.Linq;
using EVNEREN;

[Beebyte.Obfuscator.Skip]
public class UnitTranscendanceDialog : MonoBehaviour {
    /// <summary>
    /// Holds the "dragPanel" child; grid is its "grid" child, and gridObject is the parent of every
    /// item button that setGrid creates.
    /// </summary>
    private Transform girdPanel;
    private UIGrid grid;
    private GameObject gridObject;
    /// <summary>
    /// common and stat are copied from equipParent in init and describe the unit in the base (left)
    /// slot; common.transcendance indexes the gold table and picks the star sprite.
    /// </summary>
    private UnitCommonModel common;
    private UnitBaseStatModel stat;
    /// <summary>
    /// The inventory's sortedList; setGrid checks every token in it, and itemList is sized to match
    /// it.
    /// </summary>
    private JArray allUnitList;
    public EquipPanel equipParent { get; set; }

    //unit box
    private Transform upgradePanelTrans;
    private Transform ScrollCameraTrans;

    private List<JToken> allTokenList;

    //BG Sprite Panel
    //기본슬롯 트랜스폼
    private Transform anim1Trans;
    //보조슬롯 트랜스폼
    private Transform anim2Trans;

    //text panel
    private Transform leftAnimPanel;
    private Transform unitBoxTrans;

    /// <summary>
    /// baseAnim is created at most once, in init, because of its null check; stuffAnim is destroyed
    /// and rebuilt on each selection. For both, transform.parent.parent is the loaded unit prefab
    /// root, which is the object that gets moved or destroyed.
    /// </summary>
    private SkeletonAnimation baseAnim;
    private SkeletonAnimation stuffAnim;

    //unit box top
    //upgrade label
    private UILabel titleLabel;

    //ButtonPanel trasnform
    private GameObject screencaptureButton;
    private UILabel mygoldLabel;
    private UILabel mycashLabel;

    //cost Label
    private UILabel goldLabel;

    //UnitBoxChild ListChild
    //기본슬롯 유닛의 라벨
    private UILabel base_nameLabel;
    private UILabel base_upCountLabel;
    //강화 버튼의 라벨값
    private UILabel buttonLabel;

    //기본슬롯 type으로 나눈 이미지 !
    private GameObject baseTypeShort;
    private GameObject baseTypeLong;
    private GameObject baseTypeTanker;
    private GameObject baseTypeSupport;
    private GameObject baseTypeMage;

    //보조슬롯
    private UILabel stuff_nameLabel;
    private UILabel stuff_upCountLabel;
    //보조슬롯 type으로 나눈 타입 
    private GameObject stuffTypeShort;
    private GameObject stuffTypeLong;
    private GameObject stuffTypeTanker;
    private GameObject stuffTypeSupport;
    private GameObject stuffTypeMage;
    //보조슬롯의 별 값
    private UISprite stuffStarSprite;

    private UISprite starSprite;


    //etc object
    private GameObject effectTrade;

    private InvenItemModel itemModel;

    private string itemid;

    /// <summary>
    /// Set to stat.category in init; upgradeClicked does nothing while this string is empty, so the
    /// upgrade button does nothing before init runs.
    /// </summary>
    private string selectType;//strong,balance,weak
    private Transform textPanelTrans;

    private UILabel textLabel;

    private Transform unitAnimPanel;

    /// <summary>
    /// stuffid and transcendanceCount are written only in setStuffUnit, from the chosen material; a
    /// transcendanceCount above zero makes requestTranscendance ask for confirmation first.
    /// </summary>
    private long stuffid;
    private int transcendanceCount;
    /// <summary>
    /// Cost read from the gold table at index common.transcendance; upgradeClicked compares it with
    /// ServerData.gold.
    /// </summary>
    private int transcendanceGold;

    /// <summary>
    /// Parallel to allUnitList by index; entries stay null for tokens that setGrid filtered out, so
    /// every loop over this array checks for null.
    /// </summary>
    private UnitTranscendanceItemButton[] itemList;
    private GameObject tradeUnitBgObj;

    /// <summary>
    /// Makes touchClicked one-shot, so the text-to-unit-box swap is not tweened twice.
    /// </summary>
    private bool isClicked;

    public bool buttonFlag { get; set; }

    private SkeletonAnimation heroAnim;

    /// <summary>
    /// Set in transcendanceStart and never cleared here; while true, help, goldClicked, cashClicked
    /// and immediClose do nothing.
    /// </summary>
    private bool isTrade;

    void Awake() {
        //transform 찾기
        Transform tran = this.transform;

        // The text panel starts at y -500, below the view; appearTextPanel tweens it up to -80.
        textPanelTrans = tran.FindChild("TextPanel");
        textPanelTrans.localPosition = new Vector3(0f, -500f, -3f);
        textLabel = textPanelTrans.GetComponentInChildren<UILabel>();

        leftAnimPanel = tran.FindChild("leftAnimPanel");
        // The hero panel starts at x -1500, off to the left; appearHero slides it to -380.
        leftAnimPanel.localPosition = new Vector3(-1500f, -25f, -2f);

        // The hero illustration prefab is chosen by ServerData.firstHero, and its renderer is
        // sorted one above this dialog's UIPanel so it draws on top of it.
        GameObject heroGO = NGUITools.AddChild(leftAnimPanel.gameObject, ResourceFactory.Load("prefabs/Heroillust/" + ServerData.firstHero) as GameObject);

        int sortingOrder = GetComponent<UIPanel>().sortingOrder + 1;
        heroGO.GetComponentInChildren<Renderer>().sortingOrder = sortingOrder;
        heroAnim = heroGO.GetComponentInChildren<SkeletonAnimation>();

        Transform _tradePanel = tran.FindChild("_TradePanel");

        tradeUnitBgObj = _tradePanel.FindChild("BG_SpritePanel").gameObject;

        effectTrade = tran.FindChild("Effect").gameObject;
        // Kept hidden; no method here turns it back on.
        effectTrade.SetActive(false);

        Transform ButtonPanel = _tradePanel.FindChild("ButtonPanel");

        mygoldLabel = ButtonPanel.FindChild("GoldButton").FindChild("GoldLabel").GetComponent<UILabel>();
        mycashLabel = ButtonPanel.FindChild("CashButton").FindChild("CashLabel").GetComponent<UILabel>();

        Transform mainBGTrans = tran.FindChild("MainBG");
        unitBoxTrans = mainBGTrans.FindChild("UnitBox");
        upgradePanelTrans = unitBoxTrans.FindChild("UpgradePanel");
        ScrollCameraTrans = upgradePanelTrans.FindChild("ScrollCameraButton");



        Transform LabelChild = unitBoxTrans.FindChild("LabelChild");

        goldLabel = LabelChild.FindChild("GOLD").GetComponent<UILabel>();

        Transform TradeLabelPanel = _tradePanel.FindChild("LabelPanel");
        // The title is found under the dialog's own ButtonPanel, not under _TradePanel, and init
        // replaces this text with a different key.
        titleLabel = this.transform.FindChild("ButtonPanel").FindChild("LabelPanel").FindChild("Title").GetComponent<UILabel>();
        titleLabel.text = Lang.getString("CL00816");

        // The capture button is only added when this check passes, so screencaptureButton stays
        // null otherwise.
        if (UtilFactory.CheckGooglerecordingAPI()) {
            screencaptureButton = NGUITools.AddChild(this.transform.FindChild("ButtonPanel").gameObject, ResourceFactory.Load("prefabs/INTERFACE/ScreencaptureButton") as GameObject);
            screencaptureButton.transform.localPosition = new Vector3(-593f, -311f, 0);
        }

        buttonLabel = unitBoxTrans.FindChild("ButtonChild").FindChild("TradeButton").FindChild("Label").GetComponent<UILabel>();
        buttonLabel.text = Lang.getString("CL02097");
        //Unit1 + Unit2
        unitAnimPanel = _tradePanel.FindChild("unitAnimPanel");

        Transform BGPanelTrans = _tradePanel.FindChild("BG_SpritePanel");

        anim1Trans = BGPanelTrans.FindChild("Unit1");
        Transform anim1LabelTrans = anim1Trans.FindChild("Label");
        base_nameLabel = anim1LabelTrans.FindChild("Name").GetComponent<UILabel>();
        base_upCountLabel = anim1LabelTrans.FindChild("UpgradeCount").GetComponent<UILabel>();

        Transform anim1PositionTrans = anim1Trans.FindChild("Positon");

        baseTypeLong = anim1PositionTrans.FindChild("Long").gameObject;
        baseTypeShort = anim1PositionTrans.FindChild("Short").gameObject;
        baseTypeTanker = anim1PositionTrans.FindChild("Tanker").gameObject;
        baseTypeSupport = anim1PositionTrans.FindChild("Support").gameObject;
        baseTypeMage = anim1PositionTrans.FindChild("Mage").gameObject;

        starSprite = anim1Trans.FindChild("Star").GetComponentInChildren<UISprite>();

        anim2Trans = BGPanelTrans.FindChild("Unit2");
        Transform anim2LabelTrans = anim2Trans.FindChild("Label");
        stuff_nameLabel = anim2LabelTrans.FindChild("Name").GetComponent<UILabel>();
        stuff_upCountLabel = anim2LabelTrans.FindChild("UpgradeCount").GetComponent<UILabel>();

        Transform anim2PositionTrans = anim2Trans.FindChild("Positon");
        stuffTypeLong = anim2PositionTrans.FindChild("Long").gameObject;
        stuffTypeShort = anim2PositionTrans.FindChild("Short").gameObject;
        stuffTypeTanker = anim2PositionTrans.FindChild("Tanker").gameObject;
        stuffTypeSupport = anim2PositionTrans.FindChild("Support").gameObject;
        stuffTypeMage = anim2PositionTrans.FindChild("Mage").gameObject;
        stuffStarSprite = anim2Trans.FindChild("Star").GetComponentInChildren<UISprite>();

        ////

        selectType = string.Empty;

        //인벤 리스트
        girdPanel = unitBoxTrans.FindChild("dragPanel");
        grid = girdPanel.FindChild("grid").GetComponent<UIGrid>();
        gridObject = grid.gameObject;

        // Called at the end of Awake, after every child lookup above has succeeded; a missing
        // child makes an earlier chained FindChild call throw first.
        ServerData.setVisibleTown(true);
    }

    private void appearHero() {
        // Tweens in local space over 0.5 seconds, from the -1500 set in Awake to x -380.
        iTween.MoveTo(leftAnimPanel.gameObject, iTween.Hash("x", (-380), "time", 0.5f, "islocal", true));
    }

    private void appearTextPanel(string txt) {
        // Takes a language key, not display text, and looks it up before showing it.
        textLabel.text = Lang.getString(txt);
        iTween.MoveTo(textPanelTrans.gameObject, iTween.Hash("y", -80, "time", 0.5f, "islocal", true));
    }

    private void disappearTextPanel() {
        // Moves to y -860, further down than the -500 start, over one second.
        iTween.MoveTo(textPanelTrans.gameObject, iTween.Hash("y", -860, "time", 1f, "islocal", true));
    }

    private void appearUnitBox() {
        // The unit box rests at local y 0 when shown; disappearUnitBox sends it to -860.
        iTween.MoveTo(unitBoxTrans.gameObject, iTween.Hash("y", 0, "time", 1f, "islocal", true));
    }

    private void disappearUnitBox() {
        iTween.MoveTo(unitBoxTrans.gameObject, iTween.Hash("y", -860, "time", 1f, "islocal", true));
    }

    [Beebyte.Obfuscator.SkipRename]
    void touchClicked() {
        // Runs its body once per dialog: it swaps the text panel for the unit box. init also calls
        // it during tutorial step T40.
        if (isClicked == false) {
            isClicked = true;
            disappearTextPanel();
            appearUnitBox();
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    void upgradeClicked() {

        // A non-empty selectType stands for init having run. Example: with 900 gold and a cost of
        // 1000, the shop confirm dialog opens with "goldPurchase" as its action name; with 1000
        // gold or more the request continues.
        if (selectType.Length > 0) {
            if (ServerData.gold < transcendanceGold) {
                ServerData.ShopConfirmDialog(gameObject, "goldPurchase", Lang.getString("CL00590"), Lang.getString("CL00591"));
            } else {
                requestTranscendance();
            }
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    void help() {
        if (isTrade == false) {
            GameObject temp = NGUITools.AddChild(GameObject.Find("PopUp"), ResourceFactory.Load("prefabs/HelpDialog/unitHelpDialog") as GameObject);
            UnitHelpDialog helpDlg = temp.GetComponent<UnitHelpDialog>();
            helpDlg.transcendanceClicked();
        }
    }


    [Beebyte.Obfuscator.SkipRename]
    void requestTranscendance() {

        // A material that has transcended itself needs an extra confirmation, which passes
        // "requestTrans" by name; a material with count 0 goes straight to requestTrans.
        if (transcendanceCount > 0) {
            ServerData.ConfirmDialog(gameObject, "requestTrans", Lang.getString("CL02773"));
        } else {
            requestTrans();
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    void requestTrans() {
        // Sends the base unit's serverId and the chosen stuffid through the inventory parent, with
        // this dialog and false as the last two arguments.
        equipParent.unitParent.invenParent.requestUnitTranscendance(common.serverId, stuffid, this, false);
    }


    //초월소환 버튼, 골드버튼 추가 상점 다이얼로그 오픈
    [Beebyte.Obfuscator.SkipRename]
    void goldPurchase() {
        // Opens the gold shop the same way goldClicked does, but without the isTrade check, since
        // it is reached from the confirm dialog in upgradeClicked.
        GameObject Temp = ServerData.add_NewDialog(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as GameObject, 50, new Vector3(0, 0, 0));
        ShopDialog tempDia = Temp.GetComponent<ShopDialog>();
        tempDia.initbuy("gold", gameObject);
    }

    public void transcendanceStart(int transcendanceCount, int nextTranscedanceNeedLevel) {
        // isTrade is set before the coroutine starts, so the shop, help and close handlers are
        // already blocked during its first yield.
        isTrade = true;
        StartCoroutine(startTranscendanceAnimation(transcendanceCount, nextTranscedanceNeedLevel));
    }

    /// <summary>
    /// The parameters shadow the fields of the same name, so the result screen shows the values
    /// passed to transcendanceStart. Timeline: 0.3 s fade, effect dialog, 3.7 s, fade, 0.45 s, then
    /// the result dialog, about 4.45 s in all.
    /// </summary>
    IEnumerator startTranscendanceAnimation(int transcendanceCount, int nextTranscedanceNeedLevel) {
        disappearUnitBox();
        tradeUnitBgObj.SetActive(false);
        ServerData.dialogFadeIn(true, true);
        yield return new WaitForSeconds(0.3f);

        //effectDlg 오픈
        GameObject effectDlgObj = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/UnitDialog/unitTranscendanceEffect") as GameObject);
        Transform effectTran = effectDlgObj.transform;

        Transform baseContainer = effectTran.FindChild("Unit1").FindChild("AnimPanel");
        Transform stuffContainer = effectTran.FindChild("Unit2").FindChild("AnimPanel");

        // Moves the whole unit prefab root, not just the skeleton, into the effect dialog's slot.
        // It resets position and scale to the new parent and raises sorting from 4 to 7.
        baseAnim.transform.parent.parent.SetParent(baseContainer);
        baseAnim.transform.parent.parent.localPosition = Vector3.zero;
        baseAnim.transform.parent.parent.localScale = Vector3.one;
        baseAnim.GetComponentInChildren<MeshRenderer>().sortingOrder = 7;

        // Needs stuffAnim to exist, which happens only once setStuffUnit has loaded a material.
        stuffAnim.transform.parent.parent.SetParent(stuffContainer);
        stuffAnim.transform.parent.parent.localPosition = Vector3.zero;
        stuffAnim.GetComponentInChildren<MeshRenderer>().sortingOrder = 7;
        stuffAnim.transform.parent.parent.localScale = Vector3.one;


        ServerData.dialogFadeIn(false, true);
        yield return new WaitForSeconds(3.7f);

        ServerData.dialogFadeIn(true, true);
        yield return new WaitForSeconds(0.45f);

        //result dialog
        GameObject resultDlg = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/UnitDialog/unitTranscendanceResult") as GameObject);
        // TranscendanceResult receives this dialog; resultCallback is the method here that brings
        // the unit box back.
        resultDlg.GetComponent<TranscendanceResult>().init(this);

        // Only the base unit moves on to the result dialog; the material unit stays under
        // effectDlgObj and goes away when that object is destroyed further down.
        baseAnim.transform.parent.parent.SetParent(resultDlg.transform.FindChild("unitPanel"));
        baseAnim.transform.parent.parent.localPosition = Vector3.zero;
        baseAnim.transform.parent.parent.localScale = Vector3.one;

        ServerData.dialogFadeIn(false, true);

        Transform resultTran = resultDlg.transform;
        Transform infoPanel = resultTran.FindChild("UnitInfoPanel");
        // The lookup key is the unit id and grade joined as text, so unit id "U1" with grade 5
        // looks up "U15".
        string refcol = common.unitId + common.grade;
        UnitBaseStatModel resultStat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[refcol];
        infoPanel.FindChild("nameLabel").GetComponent<UILabel>().text = Lang.getString(resultStat.unitName);

        infoPanel.FindChild("typeSprite").GetComponent<UISprite>().spriteName = common.type;
        // The star sprite uses the passed count, e.g. 3 gives "7Star3".
        infoPanel.FindChild("starSprite").GetComponent<UISprite>().spriteName = "7Star" + transcendanceCount;

        Transform levelInfoPanel = resultTran.FindChild("LevelInfoPanel");
        levelInfoPanel.FindChild("BeforeLevel").GetComponent<UILabel>().text = common.level.ToString();
        int afterLevel = nextTranscedanceNeedLevel;
        levelInfoPanel.FindChild("AfterLevel").GetComponent<UILabel>().text = afterLevel.ToString();

        Transform upgradeBoxPanel = resultTran.FindChild("UpgradeInfoPanel");

        Transform skillDescLabel = upgradeBoxPanel.FindChild("SkillDescLabel");
        Transform stateDescLabel = upgradeBoxPanel.FindChild("StateDescLabel");
        Transform runeDescLabel = upgradeBoxPanel.FindChild("RuneDescLabel");

        string skilldescString = string.Empty;
        // Counts 1, 3 and 5 each get a skill line, formatted with "6", and three rows at y 40, 0
        // and -40. Any other count gets no skill text, and the two remaining rows are re-centred
        // at 20 and -20.
        if (transcendanceCount == 1) {
            skilldescString = LangFormatString.formatString(Lang.getString("CL02200"), "6");
            skillDescLabel.localPosition = new Vector3(skillDescLabel.localPosition.x, 40.0f, skillDescLabel.localPosition.z);
            stateDescLabel.localPosition = new Vector3(stateDescLabel.localPosition.x, 0.0f, stateDescLabel.localPosition.z);
            runeDescLabel.localPosition = new Vector3(runeDescLabel.localPosition.x, -40.0f, runeDescLabel.localPosition.z);
        } else if (transcendanceCount == 3) {
            skilldescString = LangFormatString.formatString(Lang.getString("CL02201"), "6");
            skillDescLabel.localPosition = new Vector3(skillDescLabel.localPosition.x, 40.0f, skillDescLabel.localPosition.z);
            stateDescLabel.localPosition = new Vector3(stateDescLabel.localPosition.x, 0.0f, stateDescLabel.localPosition.z);
            runeDescLabel.localPosition = new Vector3(runeDescLabel.localPosition.x, -40.0f, runeDescLabel.localPosition.z);
        } else if (transcendanceCount == 5) {
            skilldescString = LangFormatString.formatString(Lang.getString("CL02202"), "6");
            skillDescLabel.localPosition = new Vector3(skillDescLabel.localPosition.x, 40.0f, skillDescLabel.localPosition.z);
            stateDescLabel.localPosition = new Vector3(stateDescLabel.localPosition.x, 0.0f, stateDescLabel.localPosition.z);
            runeDescLabel.localPosition = new Vector3(runeDescLabel.localPosition.x, -40.0f, runeDescLabel.localPosition.z);
        } else {
            skilldescString = string.Empty;
            stateDescLabel.localPosition = new Vector3(stateDescLabel.localPosition.x, 20.0f, stateDescLabel.localPosition.z);
            runeDescLabel.localPosition = new Vector3(runeDescLabel.localPosition.x, -20.0f, runeDescLabel.localPosition.z);
        }
        upgradeBoxPanel.FindChild("SkillDescLabel").GetComponent<UILabel>().text = skilldescString;
        // The state line shows nextTranscedanceNeedLevel, which is also the "after" level above;
        // the rune label is only repositioned, never given text here.
        upgradeBoxPanel.FindChild("StateDescLabel").GetComponent<UILabel>().text = LangFormatString.formatString(Lang.getString("CL02101"), afterLevel.ToString());

        // Destroying the effect dialog also destroys the material unit parented under it.
        Destroy(effectDlgObj);
        effectDlgObj = null;

        // Tells the unit panel to close, then starts this dialog's own 0.3 s delayed destroy,
        // which leaves the result dialog in place.
        equipParent.unitParent.closeCallback();
        close();
    }

    [Beebyte.Obfuscator.SkipRename]
    void resultCallback() {
        // Slides the unit box back to y 0.
        appearUnitBox();
    }

    void heroUnitFadeout(float temp) {
        // Sets the alpha of the hero skeleton directly, so temp is an opacity value.
        heroAnim.skeleton.a = temp;
    }

    ///////////////////

    //init position
    public void init(EquipPanel equipParent) {
        // Must be called after Awake, because it writes to labels and objects cached there.
        this.equipParent = equipParent;
        common = equipParent.common;
        stat = equipParent.stat;
        allUnitList = equipParent.unitParent.invenParent.sortedList;

        // The gold table is indexed by the base unit's current transcendance, e.g. a unit at 2
        // pays unitTranscendanceGoldTable[2].
        transcendanceGold = equipParent.unitParent.invenParent.unitTranscendanceGoldTable[common.transcendance];
        goldLabel.text = ServerData.getWealthFormatComma(transcendanceGold);
        // "{0:N0}" adds group separators and no decimals, e.g. 1234567 becomes "1,234,567" under
        // an English culture.
        mygoldLabel.text = string.Format("{0:N0}", ServerData.gold);
        mycashLabel.text = string.Format("{0:N0}", ServerData.cash);
        //Unit1
        base_nameLabel.text = stat.unitName;
        // An enchant level of 0 shows nothing; level 3 shows "+3".
        if (common.weapon_enchantLevel == 0)
            base_upCountLabel.text = string.Empty;
        else
            base_upCountLabel.text = "+" + common.weapon_enchantLevel;

        // Shows one type icon and hides the other four. Only the hidden ones are null-checked, and
        // a type outside these five leaves the icons as they are in the prefab.
        if (stat.type == "tanker") {
            baseTypeTanker.SetActive(true);
            if (baseTypeLong != null)
                baseTypeLong.SetActive(false);
            if ((baseTypeShort) != null)
                baseTypeShort.SetActive(false);
            if ((baseTypeSupport) != null)
                baseTypeSupport.SetActive(false);
            if ((baseTypeMage) != null)
                baseTypeMage.SetActive(false);

        } else if (stat.type == "long") {
            baseTypeLong.SetActive(true);
            if ((baseTypeTanker) != null)
                baseTypeTanker.SetActive(false);
            if ((baseTypeShort) != null)
                baseTypeShort.SetActive(false);
            if ((baseTypeSupport) != null)
                baseTypeSupport.SetActive(false);
            if ((baseTypeMage) != null)
                baseTypeMage.SetActive(false);

        } else if (stat.type == "short") {
            baseTypeShort.SetActive(true);
            if (baseTypeTanker != null)
                baseTypeTanker.SetActive(false);
            if (baseTypeLong != null)
                baseTypeLong.SetActive(false);
            if ((baseTypeSupport) != null)
                baseTypeSupport.SetActive(false);
            if ((baseTypeMage) != null)
                baseTypeMage.SetActive(false);

        } else if (stat.type == "support") {
            baseTypeSupport.SetActive(true);
            if (baseTypeTanker != null)
                baseTypeTanker.SetActive(false);
            if (baseTypeLong != null)
                baseTypeLong.SetActive(false);
            if (baseTypeShort != null)
                baseTypeShort.SetActive(false);
            if ((baseTypeMage) != null)
                baseTypeMage.SetActive(false);

        } else if (stat.type == "mage") {
            baseTypeMage.SetActive(true);
            if ((baseTypeSupport) != null)
                baseTypeSupport.SetActive(false);
            if (baseTypeTanker != null)
                baseTypeTanker.SetActive(false);
            if (baseTypeLong != null)
                baseTypeLong.SetActive(false);
            if (baseTypeShort != null)
                baseTypeShort.SetActive(false);
        }

        // Builds the base unit only on the first init. An equipped costume's model id takes
        // precedence over stat.prefabs as the prefab name.
        if (baseAnim == null) {
            string prefabName = null;
            //코스튬체크
            playerCostume costume = ServerData.getUseCostume(common.serverId);
            if (costume != null) {
                prefabName = costume.modelData.costume_id;
            } else {
                prefabName = stat.prefabs;
            }

            GameObject temp = ResourceFactory.Load("prefabs/battle/UNIT/" + prefabName) as GameObject;
            if (temp != null) {
                GameObject unitGo = NGUITools.AddChild(unitAnimPanel.gameObject, temp);
                // UnitManager is removed so the battle prefab only displays; it sits at x 60,
                // while the material unit sits at x 420 on the same panel.
                Destroy(unitGo.GetComponent<UnitManager>());
                unitGo.transform.localPosition = new Vector3(60.0f, 135.0f, 0.0f);
                baseAnim = unitGo.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();

                baseAnim.GetComponentInChildren<MeshRenderer>().sortingOrder = 4;
            }
            baseAnim.state.SetAnimation(0, "stand", true);
        }

        //Unit2
        titleLabel.text = Lang.getString("CL00817");
        // A unit that has not transcended shows maxGrade, "Star", grade, e.g. maxGrade 6 and grade
        // 4 give "6Star4". A transcended unit shows "7Star" plus its count, e.g. "7Star2".
        starSprite.spriteName = common.transcendance == 0 ? stat.maxGrade + "Star" + common.grade : "7Star" + common.transcendance;
        selectType = stat.category;
        // The material slot stays hidden until setStuffUnit shows it.
        anim2Trans.gameObject.SetActive(false);

        appearHero();
        appearTextPanel("CL02228");

        setGrid();

        //튜토리얼
        if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T40) {
            touchClicked();
            ServerData.nextTutorial(this.gameObject.name);
        }
    }

    //create unit item list
    void setGrid() {
        // One button prefab is loaded here and instantiated for each token that passes every
        // filter.
        GameObject itemButton = ResourceFactory.Load("prefabs/UnitDialog/UnitTranscendanceItemButton") as GameObject;

        // Sized to the whole list, so indexes match allUnitList and rejected tokens leave null
        // slots.
        itemList = new UnitTranscendanceItemButton[allUnitList.Count];
        // The material must have exactly stuffGrade and at least stuffLv level; both come from the
        // base unit's model. originTranscendanceLv is not read below.
        int stuffLv = common.transcendanceStuffLevel;
        int stuffGrade = common.transcendanceStuffGrade;
        int originTranscendanceLv = common.transcendance;
        for (int ii = 0; ii < allUnitList.Count; ii++) {
            //item : lowLevel -> highLevel
            var token = allUnitList[ii];
            CCLog.Log("token is : " + token.ToString());

            string contents = token.Value<string>("contents");

            int tokenTrancendance = 0;
            // A missing or non-numeric "transcendance" value leaves tokenTrancendance at 0.
            int.TryParse(token.Value<string>("transcendance"), out tokenTrancendance);

            // The unit counts as locked only when "islock" is exactly the string "true"; null or
            // any other text counts as unlocked.
            bool isLock = token.Value<string>("islock") != null && token.Value<string>("islock").CompareTo("true") == 0 ? true : false;
            // A token whose unitid equals this literal bypasses the unit, grade, level and stat
            // comparisons below.
            bool isNone = token.Value<string>("unitid").CompareTo("C0136") == 0;

            // Locked units and the base unit itself are never offered.
            if (isLock == false && token.Value<long>("id") != common.serverId) { //lock인것은 제외

                // Example: base weapon enchant 2 and transcendance 1, with stuffLv 30. A token
                // with the same unitid, grade equal to stuffGrade, level 35, weaponenlev 2 and
                // transcendance 0 passes; one with transcendance 2 fails.
                if ((token.Value<string>("unitid").CompareTo(common.unitId) == 0 && token.Value<int>("grade") == stuffGrade
                    && token.Value<int>("level") >= stuffLv && token.Value<int>("weaponenlev") >= common.weapon_enchantLevel && tokenTrancendance <= common.transcendance) || isNone) { //재료로 사용할 유닛먼저 확인(unitId,grade,level로)

                    // The four equip slots 1, 2, 3 and 5 are compared position by position with
                    // the base unit's atk, def, mdef and hp stat-up levels in commonCenter.
                    var statAr = new JToken[]{token.Value<JToken>("equipitem1"), token.Value<JToken>("equipitem2")
                        ,token.Value<JToken>("equipitem3"),token.Value<JToken>("equipitem5")};

                    int matchCount = 0;
                    var stuffStat = new int[statAr.Length];
                    //유닛스탯 4개 비교
                    var commonCenter = new int[] { common.statupAtkModel.level, common.statupDefModel.level, common.statupMdefModel.level, common.statupHpModel.level };


                    var ress = equipParent.unitParent.invenParent.teamlist;

                    bool isSame = false;
                    // The serverid match is tried whenever the team list holds at least one entry.
                    if (ress.Count >= 1) {
                        var newRes = ress.Find(x => x.Value<string>("serverid").Equals(token.Value<long>("id").ToString()));
                        if (newRes != null)
                            isSame = true;
                    }

                    int nowSlotLevel = 0;
                    for (int jj = 0; jj < statAr.Length; jj++) {
                        stuffStat[jj] = statAr[jj].Value<int>("level");

                        // A slot counts only when its level equals the token's unit level and does
                        // not exceed the base's level in that position. Example: token level 30,
                        // slots [30,30,30,29] and base [30,30,30,30] give 3 matches, so the token
                        // is rejected.
                        if (commonCenter[jj] >= stuffStat[jj] && stuffStat[jj] == token.Value<int>("level")) {
                            matchCount++;
                        }
                    }

                    // The literal-id token is treated as matching every slot.
                    if (isNone) {
                        matchCount = statAr.Length;
                    }

                    //스텐이 같거나 재료 스텐이 높은 경우만 통과
                    if (matchCount == statAr.Length && !isSame) {
                        // When the base unit is a disciple unit (stat.apo_buf1 set), the
                        // literal-id token is not offered.
                        if (!(getIsDiscipleUnit() && isNone)) {
                            // Tokens whose contents is "GUILDWARDEFENSE" are skipped; null or
                            // empty contents pass.
                            if (string.IsNullOrEmpty(contents) || !contents.Equals("GUILDWARDEFENSE")) {
                                Debug.Log("transcendanceLv => common : " + common.transcendance + " / stuff : " + tokenTrancendance);

                                GameObject temp = NGUITools.AddChild(gridObject, itemButton);
                                UnitTranscendanceItemButton item = temp.GetComponent<UnitTranscendanceItemButton>();
                                item.init(this, token);
                                itemList[ii] = item;

                                // Buttons are shrunk to 80% before the single Reposition at the
                                // end of the loop lays them out.
                                temp.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                            }
                        }
                    }
                }
            }
        }
        grid.Reposition();
    }

    public void setSelect(long serverid) {
        // Every other non-null button is deselected, and the button with this serverid is left as
        // it is, before the right slot is filled.
        for (int i = 0; i < itemList.Length; i++) {
            if (itemList[i] != null && itemList[i].common.serverId != serverid) {
                itemList[i].notSelect();
            }
        }
        setStuffUnit(serverid);
    }

    void setStuffUnit(long serverid) {

        // Step T41 advances the tutorial on any selection.
        if (TutorialManager.tutorialmanager != null && TutorialManager.tutorialmanager.getCurrentStep() == TutorialFactory.TUTORIALSTEP.T41) {
            ServerData.nextTutorial(this.gameObject.name);
        }

        anim2Trans.gameObject.SetActive(true);
        //다음재료로 선택된 유닛 2return 시키기
        if (stuffAnim != null) {
            Destroy(stuffAnim.transform.parent.parent.gameObject);
            stuffAnim = null;
        }

        UnitTranscendanceItemButton item = null;
        // The first non-null button with a matching serverId wins. If none matches, the slot is
        // shown but stuffid and the labels keep their previous values.
        for (int i = 0; i < itemList.Length; i++) {
            if (itemList[i] != null && itemList[i].common.serverId == serverid) {
                item = itemList[i];
                break;
            }
        }

        if (item != null) {
            string prefabName = null;
            //코스튬체크
            playerCostume costume = ServerData.getUseCostume(item.common.serverId);
            if (costume != null) {
                prefabName = costume.modelData.costume_id;
            } else {
                prefabName = item.stat.prefabs;
            }

            // Uses the same costume-first prefab choice as init, placed at x 420 beside the base
            // unit.
            GameObject temp = ResourceFactory.Load("prefabs/battle/UNIT/" + prefabName) as GameObject;
            if (temp != null) {
                GameObject unitGo = NGUITools.AddChild(unitAnimPanel.gameObject, temp);
                Destroy(unitGo.GetComponent<UnitManager>());
                unitGo.transform.localPosition = new Vector3(420.0f, 135.0f, 0.0f);
                stuffAnim = unitGo.transform.FindChild("animMon").FindChild("anim").GetComponent<SkeletonAnimation>();

                stuffAnim.GetComponentInChildren<MeshRenderer>().sortingOrder = 4;
            }
            // These two values drive requestTrans and the confirmation check in
            // requestTranscendance.
            stuffid = serverid;
            transcendanceCount = item.common.transcendance;

            stuffAnim.state.SetAnimation(0, "stand", true);
            // Uses the same star-sprite rule as the base slot in init.
            stuffStarSprite.spriteName = item.common.transcendance == 0 ? item.stat.maxGrade + "Star" + item.common.grade : "7Star" + item.common.transcendance;

            stuff_nameLabel.text = item.stat.unitName;

            if (item.common.weapon_enchantLevel == 0)
                stuff_upCountLabel.text = string.Empty;
            else
                stuff_upCountLabel.text = "+" + item.common.weapon_enchantLevel;

            // Shows one type icon and hides the other four, matching the base slot's logic.
            if (item != null && item.stat.type == "tanker") {
                stuffTypeTanker.SetActive(true);
                if (stuffTypeLong != null)
                    stuffTypeLong.SetActive(false);
                if (stuffTypeShort != null)
                    stuffTypeShort.SetActive(false);
                if (stuffTypeSupport != null)
                    stuffTypeSupport.SetActive(false);
                if (stuffTypeMage != null)
                    stuffTypeMage.SetActive(false);

            } else if (item != null && item.stat.type == "long") {
                stuffTypeLong.SetActive(true);
                if (stuffTypeTanker != null)
                    stuffTypeTanker.SetActive(false);
                if (stuffTypeShort != null)
                    stuffTypeShort.SetActive(false);
                if (stuffTypeSupport != null)
                    stuffTypeSupport.SetActive(false);
                if (stuffTypeMage != null)
                    stuffTypeMage.SetActive(false);

            } else if (item != null && item.stat.type == "short") {
                stuffTypeShort.SetActive(true);
                if (stuffTypeTanker != null)
                    stuffTypeTanker.SetActive(false);
                if (stuffTypeLong != null)
                    stuffTypeLong.SetActive(false);
                if (stuffTypeSupport != null)
                    stuffTypeSupport.SetActive(false);
                if (stuffTypeMage != null)
                    stuffTypeMage.SetActive(false);

            } else if (item != null && item.stat.type == "support") {
                stuffTypeSupport.SetActive(true);
                if (stuffTypeTanker != null)
                    stuffTypeTanker.SetActive(false);
                if (stuffTypeLong != null)
                    stuffTypeLong.SetActive(false);
                if (stuffTypeShort != null)
                    stuffTypeShort.SetActive(false);
                if (stuffTypeMage != null)
                    stuffTypeMage.SetActive(false);

            } else if (item != null && item.stat.type == "mage") {
                stuffTypeMage.SetActive(true);
                if ((stuffTypeSupport) != null)
                    stuffTypeSupport.SetActive(false);
                if (stuffTypeTanker != null)
                    stuffTypeTanker.SetActive(false);
                if (stuffTypeLong != null)
                    stuffTypeLong.SetActive(false);
                if (stuffTypeShort != null)
                    stuffTypeShort.SetActive(false);
            }
        }
    }
    #region golod,cashStore button
    void goldClicked() {
        // Both shop buttons are blocked during the transcendance sequence and pass this gameObject
        // to the shop dialog.
        if (isTrade == false) {
            GameObject Temp = ServerData.add_NewDialog(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as GameObject, 50, new Vector3(0, 0, 0));
            ShopDialog tempDia = Temp.GetComponent<ShopDialog>();
            tempDia.initbuy("gold", gameObject);
        }
    }

    void cashClicked() {
        if (isTrade == false) {
            GameObject Temp = ServerData.add_NewDialog(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/ShopDialog/ShopDialog") as GameObject, 50, new Vector3(0, 0, 0));
            ShopDialog tempDia = Temp.GetComponent<ShopDialog>();
            tempDia.initbuy("cash", gameObject);
        }
    }

    /// <summary>
    /// 재화 값 갱신..
    /// </summary>
    void goldReset() {
        // Re-reads ServerData, using the same N0 format as init.
        mygoldLabel.text = string.Format("{0:N0}", ServerData.gold);
        mycashLabel.text = string.Format("{0:N0}", ServerData.cash);
    }

    void immediClose() {
        // Does nothing while the sequence is running, because the coroutine still reparents
        // objects and writes labels.
        if (isTrade == false)
            Destroy(gameObject);
    }

    public void close() {
        // The delay lets the 0.3 s tweens and fades finish before the object is destroyed.
        StartCoroutine(delayClose());
    }

    IEnumerator delayClose() {
        yield return new WaitForSeconds(0.3f);
        Destroy(gameObject);
    }

    bool getIsDiscipleUnit() {
        // Reads the base unit's stat, so the result depends on the unit being transcended, not on
        // the candidate material.
        return !string.IsNullOrEmpty(stat.apo_buf1);
    }
    #endregion
}
