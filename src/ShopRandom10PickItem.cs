/*
 * Runs one card of a ten-box reward reveal. init reads a server result token, shows the box for
 * its grade and fills in the unit, equipment or item panel ahead of time. Start slides the card to
 * endPos and starts a side-to-side wobble that ends by creating a hidden gold or blue reveal
 * effect. Once setCanClick has been called, a click or a call to itemOpen plays the box's opening
 * motion, turns on the effect and the panel chosen by myType, and then calls the parent dialog's
 * itemOpenCallback. Start and the wobble use endPos and boxObj, so init is expected to run before
 * Start.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using Newtonsoft.Json.Linq;

public class ShopRandom10PickItem : MonoBehaviour
{
    /// <summary>
    /// Dialog that owns this card; delayOpen reports back to it once the card's panel is shown.
    /// </summary>
    private shopRandom10PickDialog parentDlg;
    private Transform myTran;
    /// <summary>
    /// Local position the card slides to in Start; init sets it.
    /// </summary>
    private Vector3 endPos;
    
    private UISprite img;
    /// <summary>
    /// Box shown for this card's grade. Awake gives it a placeholder object so it is never null;
    /// init then replaces it with one of the four grade boxes.
    /// </summary>
    private GameObject boxObj;
    
    private UISprite itemImg;
    
    private UISprite outlineImg;
    private GameObject openEffectObj;
    private GameObject unitInfoObj;
    private UILabel unitNameLabel, unitGradeLabel;
    private UISprite unitStarImg;
    private GameObject animPanel;
    private GameObject equipUnitInfoObj;
    private UILabel equipNameLabel, equipGradeLabel;
    private UISprite equipStarImg, equipItemImg, equipOutlineImg;
    private GameObject itemInfoPanel;
    private UISprite itemSprite;
    private UILabel itemName, itemCount;
    private UISprite itemOutline;
    /// <summary>
    /// Set as soon as opening begins, so isOpened returns true during the whole reveal delay and
    /// OnClick ignores further clicks.
    /// </summary>
    private bool isClicked;
    /// <summary>
    /// Stays false until the parent calls setCanClick, so clicks made while the card is still
    /// moving are ignored.
    /// </summary>
    private bool canClick;
    private JToken result;
    private GameObject cBox, bBox, aBox, sBox, diciple;
    private string itemname;
    private int count;
    /// <summary>
    /// Chosen in init from "maintype"; delayOpen uses it to decide which info panel to show.
    /// </summary>
    private int myType; //0,1,2=unit,equip,item
    /// <summary>
    /// Chooses the gold reveal effect instead of the blue one; init sets it only for accessories or
    /// units whose grade is above 3.
    /// </summary>
    private bool isElite;
    private UnitBaseStatModel stat;
    private int unitGrade;
    /// <summary>
    /// Value 1 makes setDiciple, shakeBeforeOpen and showUnit act on the diciple object instead of
    /// boxObj. Only the unit branch of init sets it.
    /// </summary>
    private int unitRarity; //0,1=unit,diciple
    private string unitRefcol;
    private string unitName;
    private int itemGrade;

    private GameObject introEffct;
    /// <summary>
    /// Reveal effect created at the end of delayPingpong and left hidden until delayOpen shows it.
    /// </summary>
    private GameObject effectObj;

    void Awake()
    {
        myTran = transform;

        openEffectObj = myTran.FindChild("EffectPanel").gameObject;
        unitInfoObj = myTran.FindChild("UnitInfoPanel").gameObject;
        unitNameLabel = myTran.FindChild("UnitInfoPanel/unitnameLabel").GetComponent<UILabel>();
        animPanel = myTran.FindChild("UnitInfoPanel/AnimPanel").gameObject;
        unitStarImg = myTran.FindChild("UnitInfoPanel/StarSprite").GetComponent<UISprite>();

        equipUnitInfoObj = myTran.FindChild("EquipItemInfoPanel").gameObject;
        equipNameLabel = equipUnitInfoObj.transform.FindChild("LabelPanel/nameLabel").GetComponent<UILabel>();
        equipGradeLabel = equipUnitInfoObj.transform.FindChild("LabelPanel/gradeLabel").GetComponent<UILabel>();
        equipItemImg = equipUnitInfoObj.transform.FindChild("itemSprite").GetComponent<UISprite>();
        equipOutlineImg = equipUnitInfoObj.transform.FindChild("outline").GetComponent<UISprite>();
        equipStarImg = equipUnitInfoObj.transform.FindChild("StarSprite/star").GetComponent<UISprite>();

        itemInfoPanel = myTran.FindChild("ItemInfoPanel").gameObject;
        itemSprite = itemInfoPanel.transform.FindChild("itemSprite").GetComponent<UISprite>();
        itemName = itemInfoPanel.transform.FindChild("LabelPanel/nameLabel").GetComponent<UILabel>();
        itemCount = itemInfoPanel.transform.FindChild("LabelPanel/countLabel").GetComponent<UILabel>();
        itemOutline = itemInfoPanel.transform.FindChild("outline").GetComponent<UISprite>();

        // All four grade boxes are looked up here; init turns on the one whose name matches
        // "rangrade".
        cBox = myTran.FindChild("ItemSprite/C_RBX").gameObject;
        bBox = myTran.FindChild("ItemSprite/B_RBX").gameObject;
        aBox = myTran.FindChild("ItemSprite/A_RBX").gameObject;
        sBox = myTran.FindChild("ItemSprite/S_RBX").gameObject;
        diciple = myTran.FindChild("ItemSprite/Disciple").gameObject;

        //미리 만들어놓기..
        boxObj = new GameObject();

        // 연출
        introEffct = myTran.FindChild("EffectPanel").gameObject;
        // This is the same EffectPanel child as openEffectObj. It stays hidden until delayOpen
        // turns it on.
        introEffct.SetActive(false);
    }

    void Start()
    {
        // Moves the card from its spawn position to endPos over 1.3 seconds with an overshoot
        // ease, while delayPingpong runs at the same time.
        iTween.MoveTo(gameObject, iTween.Hash(
            "x", endPos.x, "y", endPos.y,
            "islocal", true,
            "time", 1.3f,
            "easetype", iTween.EaseType.easeOutBack
        ));

        StartCoroutine(delayPingpong());
    }

    public void init(shopRandom10PickDialog parent, JToken result, Vector3 endPos)
    {
        parentDlg = parent;
        this.result = result;
        this.endPos = endPos;

        // "maintype" decides which panel is filled below, and "rangrade" decides which box is
        // shown.
        string maintype = result.Value<string>("maintype");
        string rangrade = result.Value<string>("rangrade");

        cBox.SetActive(false);

        // If "rangrade" matches none of the four names, boxObj keeps the placeholder from Awake,
        // and that placeholder is what gets activated.
        if (rangrade.Equals("C_RBX"))
        {
            boxObj = cBox;
        }
        else if (rangrade.Equals("B_RBX"))
        {
            boxObj = bBox;
        }
        else if (rangrade.Equals("A_RBX"))
        {
            boxObj = aBox;
        }
        else if (rangrade.Equals("S_RBX"))
        {
            boxObj = sBox;
        }
        boxObj.SetActive(true);
        // Read for every type, but only the non-SOUL item branch displays it.
        count = result.Value<int>("count");

        // Reward, gold and SOUL results all use the plain item panel (myType 2).
        if (maintype.Equals("reward") || maintype.Equals("gold") || maintype.Equals("SOUL"))
        {
            myType = 2;
            string itemRef = result.Value<string>("rid");

            isElite = false;
            // Hashtable returns null for a missing key, so an unknown rid skips the name and
            // sprite setup and leaves the prefab's defaults.
            BaseItemModel model = (BaseItemModel)ServerData.itemId2BaseItemModelHash[itemRef];

            if (model != null)
            {
                string gradeColor = ServerData.getUnitNameColor(model.grade);
                string itemName = model.itemName;
                if (!string.IsNullOrEmpty(itemName))
                    this.itemName.text = (gradeColor + itemName);
                else
                    this.itemName.text = string.Empty;

                if (!string.IsNullOrEmpty(itemRef))
                {
                    // Checks against the lowercased id, so a sprite is set only for ids that start
                    // with "E" or contain one of these words. Other ids keep the prefab sprite
                    // unless the gold/TICKET check below matches.
                    if (itemRef.StartsWith("E") || itemRef.ToLower().Contains("crystal") || itemRef.ToLower().Contains("stone") ||
                        itemRef.ToLower().Contains("_fragment") || itemRef.ToLower().Contains("powder") || itemRef.ToLower().Contains("spirit") ||
                        itemRef.ToLower().Contains("will") || itemRef.ToLower().Contains("essense"))
                    {
                        UIAtlas itemAtlas = ServerData.changeStringToAtlas(itemRef);
                        itemSprite.atlas = itemAtlas;
                        itemOutline.atlas = itemAtlas;
                        itemSprite.spriteName = itemRef;
                    }
                }
            }
            // This check is case-sensitive and sits outside the model test, so gold and ticket
            // sprites are set even when the catalogue has no entry.
            if (itemRef.Contains("gold") || itemRef.Contains("TICKET"))
            {
                UIAtlas itemAtlas = ServerData.changeStringToAtlas(itemRef);
                itemSprite.atlas = itemAtlas;
                itemOutline.atlas = itemAtlas;
                itemSprite.spriteName = itemRef;
            }

            // Non-SOUL results show the top-level count with a prefix, e.g. count 5 gives "X 5".
            // SOUL results show itemdata's own count with no prefix.
            if (!maintype.Equals("SOUL"))
                itemCount.text = "X " + count.ToString();
            else
            {
                JToken itemdata = result.Value<JToken>("itemdata");
                int soulCount = itemdata.Value<int>("count");
                itemCount.text = soulCount.ToString();
            }

        }
        else if (maintype.Equals("accessory")) //장비
        {
            myType = 1;
            JToken itemdata = result.Value<JToken>("itemdata");

            string itemid = itemdata.Value<string>("itemid");
            int itemGrade = itemdata.Value<int>("grade");
            string itemName = itemdata.Value<string>("name");

            // Grade 4 and above counts as elite, which gives the gold reveal effect.
            if (itemGrade > 3)
            {
                isElite = true;
            }
            // Outline colour follows the grade.
            Color itemColor = ServerData.getUnitOutLineColor(itemGrade);
            equipOutlineImg.color = itemColor;

            InvenAccessoryModel model = new InvenAccessoryModel(itemdata);

            string gradeStr = ServerData.getItemGradeName(model.itemid);
            string colorStr = ServerData.getUnitNameColor(model.grade);
            gradeStr = colorStr + gradeStr;
            equipGradeLabel.text = gradeStr;
            equipNameLabel.text = colorStr + model.acceName;
            UIAtlas acceAtlas = ServerData.changeStringToAtlas(model.itemid);
            equipItemImg.atlas = acceAtlas;
            // Sprite name is the item id with the grade appended, and the star sprite uses the
            // same grade, e.g. grade 4 uses the id followed by "4" and "Star4".
            equipItemImg.spriteName = model.itemid + itemGrade;
            equipStarImg.spriteName = "Star" + itemGrade;
        }
        else if (maintype.Equals("unit")) //유닛
        {
            myType = 0;
            JToken itemdata = result.Value<JToken>("itemdata");

            unitRarity = itemdata.Value<int>("rarity");
            unitGrade = itemdata.Value<int>("grade");
            unitRefcol = itemdata.Value<string>("itemid");
            // showUnit later needs this model for its prefab path, name and maxGrade.
            stat = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash[unitRefcol];

            string itemName = itemdata.Value<string>("name");

            GameObject temp = ResourceFactory.Load("prefabs/battle/UNIT/" + stat.prefabs) as GameObject;

            // Same elite rule as accessories: grade above 3.
            if (unitGrade > 3)
            {
                isElite = true;
            }
        }
    }

    /// <summary>
    /// For rarity 1, swaps the grade box for the diciple object. shakeBeforeOpen and showUnit then
    /// act on that object instead of the box.
    /// </summary>
    public void setDiciple()
    {
        if (unitRarity == 1)
        {
            boxObj.SetActive(false);
            diciple.SetActive(true);
        }
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void setCanClick()
    {
        canClick = true;
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void OnClick()
    {
        if (!isClicked && canClick)
        {
            itemOpen();

        }
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    public bool isOpened()
    {
        return isClicked;
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    public void itemOpen()
    {
        // Set before the coroutine starts, so OnClick rejects clicks during the 0.9-second delay
        // before the panel appears.
        isClicked = true;
        StartCoroutine(delayOpen());
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    IEnumerator delayOpen()
    {
        // The 0.6-second wait below matches the shake length, so the effect appears as the shake
        // ends.
        shakeBeforeOpen();
        yield return new WaitForSeconds(.6f);
        openEffectObj.SetActive(true);
        effectObj.SetActive(true);

        //openeffect
        ServerData.playEffectSound(ResourceFactory.Load("sound/Effect/equip_enhance") as AudioClip, 1f);

        yield return new WaitForSeconds(.3f);

        // The unit branch does not hide boxObj here; showUnit hides the box or the diciple,
        // depending on rarity.
        if (myType == 0)
        {
            unitInfoObj.SetActive(true);
            equipUnitInfoObj.SetActive(false);
            itemInfoPanel.SetActive(false);

            showUnit();
        }
        else if (myType == 1)
        {
            boxObj.SetActive(false);
            unitInfoObj.SetActive(false);
            equipUnitInfoObj.SetActive(true);
            itemInfoPanel.SetActive(false);
        }
        else if (myType == 2)
        {
            boxObj.SetActive(false);
            unitInfoObj.SetActive(false);
            equipUnitInfoObj.SetActive(false);
            itemInfoPanel.SetActive(true);

        }

        // Called 0.9 seconds after opening begins, after the right panel is active.
        parentDlg.itemOpenCallback();
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    void showUnit()
    {
        // Creates a copy of the unit's battle prefab under animPanel, and removes its UnitManager
        // so the copy only plays animation.
        GameObject unitObj = NGUITools.AddChild(animPanel, ResourceFactory.Load("prefabs/battle/UNIT/" + stat.prefabs) as GameObject);
        Destroy(unitObj.GetComponent<UnitManager>());

        // Sets the mesh's sorting order to 8 for this preview.
        unitObj.GetComponentInChildren<MeshRenderer>().sortingOrder = 8;

        SkeletonAnimation skelAni = unitObj.GetComponentInChildren<SkeletonAnimation>();
        if (skelAni != null)
        {
            // Loops the "stand" animation on track 0.
            skelAni.state.SetAnimation(0, "stand", true);
        }

        unitNameLabel.text = stat.unitName;
        // Sprite name combines maximum and current grade, e.g. maxGrade 5 and grade 3 give
        // "5Star3".
        unitStarImg.spriteName = stat.maxGrade + "Star" + unitGrade;
        unitStarImg.MakePixelPerfect();
        // Hides whichever object stood in for the box: the grade box for rarity 0, the diciple
        // object for rarity 1.
        if (unitRarity == 0)
        {
            boxObj.SetActive(false);
        }
        else if (unitRarity == 1)
        {
            diciple.SetActive(false);
        }
    }

    // 박스 연출
    [Beebyte.Obfuscator.SkipRenameAttribute]
    void shakeBeforeOpen()
    {
        // Rarity 1 shakes the diciple 20 units along x for 0.6 seconds. Any other rarity plays the
        // box skeleton's "open" animation once, which needs a SkeletonAnimation under boxObj.
        if (unitRarity == 1)
        {
            iTween.ShakePosition(diciple, iTween.Hash("x", 20f, "time", .6f, "islocal", true));
        }
        else
        {
            SkeletonAnimation skelAni = boxObj.GetComponentInChildren<SkeletonAnimation>();
            skelAni.state.SetAnimation(0, "open", false);
        }
    }

    [Beebyte.Obfuscator.SkipRenameAttribute]
    IEnumerator delayPingpong()
    {
        float time = .6f;
        float x = 100f;
        // Picks a random direction, so the box moves 100 units left or right.
        if (Random.value > 0.5f)
        {
            x = x * -1;
        }

        iTween.MoveTo(boxObj, iTween.Hash(
            "x", x,
            "time", time,
            "islocal", true,
            "easetype", iTween.EaseType.linear
        ));

        // Waits out the 0.6-second move before sending the box back to x = 0.
        yield return new WaitForSeconds(time);

        iTween.MoveTo(boxObj, iTween.Hash(
            "x", 0,
            "time", time,
            "islocal", true,
            "easetype", iTween.EaseType.linear
        ));

        yield return new WaitForSeconds(time + .5f);

        // Runs 1.7 seconds after Start. The effect is placed 60 units above the card and kept
        // inactive for delayOpen to show.
        if (isElite)
        {
            effectObj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/ShopDialog/SummonEffectGoldPrefab") as GameObject);
            effectObj.transform.localPosition = new Vector3(0, 60, 0);
            effectObj.SetActive(false);
        }
        else
        {
            effectObj = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/ShopDialog/SummonEffectBluePrefab") as GameObject);
            effectObj.transform.localPosition = new Vector3(0, 60, 0);
            effectObj.SetActive(false);
        }
    }
}
