/*
 * Runs the grind dialog for an accessory or equipment item. Awake finds the child widgets. Then
 * `init` (inventory or hero) or `init_equip` (equipment) stores the model and its owning dialog.
 * `setPanel` picks the material panel from `model.type`, and the labels are filled with stone
 * counts, the price and the model's random options. `grinditem1`, `grinditem2` and `grinditem3`
 * switch the chosen material by updating `stoneModel` and `nowGrindItem`. `grindClicked` checks
 * the currency and the stone count, then opens a confirm dialog whose callback sends the request
 * through the owner's main info dialog. `showList` opens the option list once, until `resetButton`
 * clears its guard.
 */
using UnityEngine;
using EVNEREN;
using UITools;

using Newtonsoft.Json.Linq;

public class InvenGrindOptionSelectDialog  : MonoBehaviour{

    /// <summary>
    /// Set by `init` or `init_equip`. Its `type` picks the material panel in `setPanel`, and its
    /// `grindingCount` decides between the ruby price (first grind) and the gold price (later
    /// grinds).
    /// </summary>
    public InvenAccessoryModel model;	
    
    /// <summary>
    /// Set only by `init`. `isInven`, also set there, decides which close method `closeClicked`
    /// calls on it.
    /// </summary>
    InvenAcceBaseDialog parentDialog;
    bool isInven;

    /// <summary>
    /// These count labels point under `equipItemPanel` after Awake. For accessory types, `setPanel`
    /// re-points all of them, and `stoneCountLabel`, to one label in `acceItemPanel`.
    /// </summary>
    UILabel itemCountLabel;
    UILabel itemCountLabel2;
    UILabel itemCountLabel3;
    UILabel itemNameLabel2;

    UILabel goldValueLabel;

    UILabel option1Label;
    UILabel option2Label;
    UILabel option3Label;


    UILabel stoneCountLabel;

    UILabel grindingCountLabel;

    GameObject discountObj;

    UILabel discountLabel;

    GameObject optionObj1;
    GameObject optionObj2;
    GameObject optionObj3;

    GameObject selectedObj1;
    GameObject selectedObj2;
    GameObject selectedObj3;
    
    /// <summary>
    /// Set from the model's first random option in both init methods. Later both values go to
    /// `requestAcceGrind`.
    /// </summary>
    string selectedOptionName;
    float selectedOptionValue;


    /// <summary>
    /// This value is not used in any price check. The price the player actually sees
    /// comes from model.grindGold or model.grindPrice.
    /// </summary>
    long grindPrice = 2000;
    /// <summary>
    /// The inventory entry of the material chosen now, found by item id in
    /// `ServerData.myInvenHash`. Null means the player holds none of it, and `grindClicked` treats
    /// that like a count below `needStoneCount`.
    /// </summary>
    InvenItemModel stoneModel;

    /// <summary>
    /// The minimum stone count that `grindClicked` requires. The labels show the required amount as
    /// a literal "/ 1".
    /// </summary>
    int needStoneCount = 1;

    /// <summary>
    /// Set only by `init_equip`. The confirm callbacks and `showList` check this field and
    /// `parentDialog` for null, and act through whichever is set.
    /// </summary>
    equipItemBaseDialog baseEquipdialog;

    GameObject equipPanel;
    GameObject accePanel;
    bool isequip = false;
    UISprite priceIconSprite;

    GameObject grindingLabel;

    GameObject grindItem1SelObj;
    GameObject grindItem2SelObj;
    GameObject grindItem3SelObj;

    UISprite grinditemSprite;

    /// <summary>
    /// Item id of the chosen material. It is sent with the grind request and to the option list,
    /// and it picks the material name in the missing-stone toast.
    /// </summary>
    public string nowGrindItem = "";

    /// <summary>
    /// Set only when `showList` opens the list under `baseEquipdialog`. While it refers to a live
    /// object, `closeClicked` does not close the equipment grind dialog.
    /// </summary>
    GameObject optionlistObj = null;

    /// <summary>
    /// Blocks `showList` from opening a second option list until `resetButton` sets it back to
    /// false.
    /// </summary>
    bool buttonFlag = false;
    
    void Awake()
    {
        Transform trans = this.transform;
        Transform buttonTrans = trans.FindChild("ButtonPanel");
        Transform selTrans = trans.FindChild("SelectLine");
        itemCountLabel = trans.FindChild("equipItemPanel/Item1").FindChild("itemcount").GetComponent<UILabel>();                 // 내꺼에 있는 숫자
        itemCountLabel2 = trans.FindChild("equipItemPanel/Item2").FindChild("itemcount").GetComponent<UILabel>();                 // 내꺼에 있는 숫자
        itemCountLabel3 = trans.FindChild("equipItemPanel/Item3").FindChild("itemcount").GetComponent<UILabel>();                 // 내꺼에 있는 숫자
        itemNameLabel2 = base.transform.FindChild("equipItemPanel/Item2/nameLabel").GetComponent<UILabel>();                       // 내꺼에 있는 숫자

        goldValueLabel = buttonTrans.FindChild("goldValue").GetComponent<UILabel>();                            // 가격 표시

        option1Label = buttonTrans.FindChild("option1").FindChild("label").GetComponent<UILabel>();             // 옵션 표시
        option2Label = buttonTrans.FindChild("option2").FindChild("label").GetComponent<UILabel>();             // 옵션 표시
        option3Label = buttonTrans.FindChild("option3").FindChild("label").GetComponent<UILabel>();             // 옵션 표시

       

        // Same path as `itemCountLabel` above, so both fields refer to one label in the equipment
        // panel.
        stoneCountLabel = trans.FindChild("equipItemPanel/Item1").FindChild("itemcount").GetComponent<UILabel>();               // 아이템 개수 표시
        grindingCountLabel = trans.FindChild("LabelPanel").FindChild("grindingCountLabel").GetComponent<UILabel>();             // 얼마나 여러번 개조했ㄴㅡㄴ지
        // Kept as a GameObject so it can be hidden together with the counter on a first grind.
        grindingLabel = trans.FindChild("LabelPanel").FindChild("grindingLabel").gameObject;										// 얼마나 여러번 개조했ㄴㅡㄴ지 바로 위에 "개조횟수" 라고 쓰여있는 ^^ 

        selectedObj1 = selTrans.FindChild("option1").gameObject;
        selectedObj2 = selTrans.FindChild("option2").gameObject;
        selectedObj3 = selTrans.FindChild("option3").gameObject;

        optionObj1 = buttonTrans.FindChild("option1").gameObject;
        optionObj2 = buttonTrans.FindChild("option2").gameObject;
        optionObj3 = buttonTrans.FindChild("option3").gameObject;


        // The sale badge under the grind button. The init methods show it only on a first grind
        // while `ServerData.grindDiscountRate` is above zero.
        discountObj = buttonTrans.FindChild("GrindingButton/SalePanel").gameObject;
        discountLabel = discountObj.transform.FindChild("SaleLabel").GetComponent<UILabel>();		// 할인 얼마나 들어갔는지 나옴 


        equipPanel = base.transform.FindChild("equipItemPanel").gameObject;
        accePanel = base.transform.FindChild("acceItemPanel").gameObject;

        grindItem1SelObj = base.transform.FindChild("equipItemPanel/Item1/SelectPanel").gameObject;
        grindItem2SelObj = base.transform.FindChild("equipItemPanel/Item2/SelectPanel").gameObject;
        grindItem3SelObj = base.transform.FindChild("equipItemPanel/Item3/SelectPanel").gameObject;

        grinditemSprite = base.transform.FindChild("equipItemPanel/Item2/itemSprite").GetComponent<UISprite>();

        priceIconSprite = trans.FindChild("ButtonPanel/goldimg").GetComponent<UISprite>();

    }

    /// <summary>
    /// Types above 3 use the equipment panel with three material slots, and slot 1 starts selected.
    /// Types 4, 5 and 6 map slot 2 to E5006, E5007 and E5008, and slot 3 always counts E5009. Other
    /// types get the accessory panel, which has a single slot.
    /// </summary>
    void setPanel()
    {
        if (model.type > 3)
        {
            equipPanel.SetActive(true);
            accePanel.SetActive(false);

            grindItem1SelObj.SetActive(true);
            grindItem2SelObj.SetActive(false);
            grindItem3SelObj.SetActive(false);


            // Only types 4, 5 and 6 set slot 2's sprite and name. Higher types leave the prefab's
            // values.
            if (model.type == 4)
            {
                grinditemSprite.spriteName = "E5006";
				itemNameLabel2.text = Lang.getString("SI01217");
            }
            if (model.type == 5)
            {
                grinditemSprite.spriteName = "E5007";
				itemNameLabel2.text = Lang.getString("SI01219");

            }
            if (model.type == 6)
            {
                grinditemSprite.spriteName = "E5008";
				itemNameLabel2.text = Lang.getString("SI01221");

            }



            if (model.type == 4)
            {
                stoneModel = ServerData.myInvenHash["E5006"] as InvenItemModel;
                nowGrindItem = "E5006";
            }
            else if (model.type == 5)
            {
                stoneModel = ServerData.myInvenHash["E5007"] as InvenItemModel;
                nowGrindItem = "E5007";
            }
            else if (model.type == 6)
            {
                stoneModel = ServerData.myInvenHash["E5008"] as InvenItemModel;
                nowGrindItem = "E5008";
            }

            if (stoneModel != null)
            {
                // `[FF0000]...[-]` is NGUI colour markup, so a missing material shows its 0 in
                // red.
                itemCountLabel2.text = "( " + stoneModel.count + " / 1 )";
            }
            else
            {
                itemCountLabel2.text = "( [FF0000]0[-] / 1 )";
            }

            // Reuses `stoneModel` for slot 3, which has the same material for every equipment
            // type.
            stoneModel = ServerData.myInvenHash["E5009"] as InvenItemModel;
            if (stoneModel != null)
            {
                itemCountLabel3.text = "( " + stoneModel.count + " / 1 )";
            }
            else
            {
                itemCountLabel3.text = "( [FF0000]0[-] / 1 )";
            }
        }
        else
        {
            equipPanel.SetActive(false);
            accePanel.SetActive(true);

            // All four fields end up on the same label. Any later count write, such as in `init`
            // or `grinditem1`, lands in the one accessory material slot.
            itemCountLabel = base.transform.FindChild("acceItemPanel/Item1/itemcount").GetComponent<UILabel>();                 // 내꺼에 있는 숫자
            itemCountLabel2 = base.transform.FindChild("acceItemPanel/Item1/itemcount").GetComponent<UILabel>();                 // 내꺼에 있는 숫자
            itemCountLabel3 = base.transform.FindChild("acceItemPanel/Item1/itemcount").GetComponent<UILabel>();                 // 내꺼에 있는 숫자
            stoneCountLabel = base.transform.FindChild("acceItemPanel/Item1/itemcount").GetComponent<UILabel>();               // 아이템 개수 표시
        }
    }

    /// <summary>
    /// Formats through `changeStateValue` and appends "%" when `statePercent` flags the stat. For
    /// example, if the formatted value is "5" and the stat is a percentage, the option label reads
    /// the stat name followed by "  +5%".
    /// </summary>
    string makeOptionValue(string type, float value)
    {
        System.Text.StringBuilder toret = new System.Text.StringBuilder();
        toret.Append(ServerData.changeStateValue(type, value));

        if (ServerData.statePercent(type))
        {
            toret.Append("%");
        }

        return toret.ToString();
    }

    /// <summary>
    /// Entry point from the equipment dialog. It mirrors `init`, but stores `baseEquipdialog`,
    /// passes false to `setAccUp`, and has no inventory flag. Awake must already have run, because
    /// every label written here is found there.
    /// </summary>
    public void init_equip(InvenAccessoryModel equipmodel, equipItemBaseDialog baseDialog)
    {
        isequip = true;
        baseEquipdialog = baseDialog;
        model = equipmodel;

        // Must come before the count write below, because for accessory types `setPanel` re-points
        // `stoneCountLabel`.
        setPanel();

        // After `setPanel`, the default material is E0999, which matches slot 1 being highlighted.
        stoneModel = ServerData.myInvenHash["E0999"] as InvenItemModel;
        if (stoneModel != null)
        {
            stoneCountLabel.text = "( " + stoneModel.count + " / 1 )";
        }
        else
        {
            stoneCountLabel.text = "( [FF0000]0[-] / 1 )";
        }
        nowGrindItem = "E0999";

        baseEquipdialog.getMainInfoDialog().setAccUp(false);


        // The counter text is filled even when the branch below hides it.
        grindingCountLabel.text = LangFormatString.formatString(Lang.getString("CL00645"), new string[] { model.grindingCount.ToString() });


        // A first grind is priced in rubies from `model.grindPrice`, with the discount badge.
        // Later grinds are priced in gold from `model.grindGold` and show the counter. For
        // example, a `grindDiscountRate` of 0.15 gives RoundToInt(15f) = 15 in the badge.
        if (model.grindingCount < 1)
        {// 개조 처음.. 
            grindingCountLabel.gameObject.SetActive(false);
            grindingLabel.SetActive(false);

            priceIconSprite.spriteName = "RUBY";
            goldValueLabel.text = ServerData.getNumberFormatComma(model.grindPrice);
            if (ServerData.grindDiscountRate > 0)
            {
                discountObj.SetActive(true);
                int discountPercent = Mathf.RoundToInt(ServerData.grindDiscountRate * 100f);                            // 몇 퍼센트가 할인됐을까요~ 
                discountLabel.text = LangFormatString.formatString(Lang.getString("CL02870"), new string[] { discountPercent.ToString() }); 
            }
            else
            {
                discountObj.SetActive(false);
            }
        }
        else
        {
			grindingCountLabel.gameObject.SetActive(true);
            grindingLabel.SetActive(true);

            priceIconSprite.spriteName = "GOLD";
            goldValueLabel.text = ServerData.getNumberFormatComma(model.grindGold);
        }

        // The default choice is option 1, even when option 1 is empty and its row is hidden below.
        selectedOptionName = model.random_option1;
        selectedOptionValue = model.random_option1_value;

        if (model.random_option1 != null && model.random_option1.Length > 0)
        {
            string type = model.random_option1;
            string stateStr = ServerData.changeStateName(type);
            option1Label.text = stateStr + "  +" + makeOptionValue(type, model.random_option1_value);
        }
        else
        {
            optionObj1.SetActive(false);
        }


        // An empty option 2 also hides its selection line. Options 1 and 3 only hide their rows.
        if (model.random_option2 != null && model.random_option2.Length > 0)
        {
            string type = model.random_option2;
            string stateStr = ServerData.changeStateName(type);
            option2Label.text = stateStr + "  +" + makeOptionValue(type, model.random_option2_value);
        }
        else
        {
            selectedObj2.SetActive(false);
            optionObj2.SetActive(false);
        }


        if (model.random_option3 != null && model.random_option3.Length > 0)
        {
            string type = model.random_option3;
            string stateStr = ServerData.changeStateName(type);
            option3Label.text = stateStr + "  +" + makeOptionValue(type, model.random_option3_value);
        }
        else
        {
            optionObj3.SetActive(false);
        }

    }


    /// <summary>
    /// Entry point from the inventory or hero screen. `isInven` is stored for `closeClicked`, and
    /// `setAccUp` gets true where `init_equip` passes false.
    /// </summary>
    public void init(InvenAccessoryModel model, InvenAcceBaseDialog parentDialog, bool isInven)
    {
        this.isInven = isInven;
        this.parentDialog = parentDialog;
        this.model = model;

        setPanel();

        stoneModel = ServerData.myInvenHash["E0999"] as InvenItemModel;
        if (stoneModel != null)
        {
            stoneCountLabel.text = "( " + stoneModel.count + " / 1 )";
        }
        else
        {
            stoneCountLabel.text = "( [FF0000]0[-] / 1 )";
        }
        nowGrindItem = "E0999";

        parentDialog.getMainInfoDialog().setAccUp(true);


        grindingCountLabel.text = LangFormatString.formatString(Lang.getString("CL00645"), new string[] { model.grindingCount.ToString() });         // 개조횟수


        if (model.grindingCount < 1)
        {// 개조 처음.. 
            grindingCountLabel.gameObject.SetActive(false);
            grindingLabel.SetActive(false);

            priceIconSprite.spriteName = "RUBY";
            goldValueLabel.text = ServerData.getNumberFormatComma(model.grindPrice);
            if (ServerData.grindDiscountRate > 0)
            {
                discountObj.SetActive(true);
                int discountPercent = Mathf.RoundToInt(ServerData.grindDiscountRate * 100f);                            // 몇 퍼센트가 할인됐을까요~ 
                discountLabel.text = LangFormatString.formatString(Lang.getString("CL02870"), new string[] { discountPercent.ToString() });            // discount rate
            }
            else
            {
                discountObj.SetActive(false);
            }
        }
        else
        {
            grindingCountLabel.gameObject.SetActive(true);
            grindingLabel.SetActive(true);

            priceIconSprite.spriteName = "GOLD";
            goldValueLabel.text = ServerData.getNumberFormatComma(model.grindGold);
        }

        selectedOptionName = model.random_option1;
        selectedOptionValue = model.random_option1_value;

        if (model.random_option1 != null && model.random_option1.Length > 0)
        {
            string type = model.random_option1;
            string stateStr = ServerData.changeStateName(type);
            option1Label.text = stateStr + "  +" + makeOptionValue(type, model.random_option1_value);
        }
        else
        {
            optionObj1.SetActive(false);
        }


        if (model.random_option2 != null && model.random_option2.Length > 0)
        {
            string type = model.random_option2;
            string stateStr = ServerData.changeStateName(type);
            option2Label.text = stateStr + "  +" + makeOptionValue(type, model.random_option2_value);
        }
        else
        {
            optionObj2.SetActive(false);
            selectedObj2.SetActive(false);
        }


        if (model.random_option3 != null && model.random_option3.Length > 0)
        {
            string type = model.random_option3;
            string stateStr = ServerData.changeStateName(type);
            option3Label.text = stateStr + "  +" + makeOptionValue(type, model.random_option3_value);
        }
        else
        {
            optionObj3.SetActive(false);
        }

    }


    /// <summary>
    /// The two branches check in different orders. A repeat grind checks gold, then stones, then
    /// opens `ConfirmDialog`. A first grind checks stones, then rubies (`ServerData.cash`), then
    /// opens `consumeDialog`. The string passed to each dialog names the method on this object that
    /// runs on confirm, so it must match `grindConfirmed` or `cashGrindConfirmed` if they are
    /// renamed.
    /// </summary>
    void grindClicked()
    {
        if (model.grindingCount > 0)
        {// 두 번째 개조시.. 
            // The check uses model.grindGold, the same amount the confirm message
            // quotes.
            if (model.grindGold > ServerData.gold)
            {
                ServerData.showToast(Lang.getString("CL00110"));			// 보유중인 골드가 부족합니다.
                return;
            }

            if (stoneModel == null || stoneModel.count < needStoneCount)
            {
                string stoneName = Lang.getString("SI00199");	// 원소석
                // An id outside these cases keeps the default name set just above.
                switch (nowGrindItem)
				{
				case "E0999":
					stoneName = Lang.getString("SI00199");	// 원소석
					break;
				case "E5006":
					stoneName = Lang.getString("SI01217");	// 소울소스톤
					break;
				case "E5007":
					stoneName = Lang.getString("SI01219");	// 숨겨진의 소울스톤
					break;
				case "E5008":
					stoneName = Lang.getString("SI01221");	// 디바인 소울스톤
					break;
				case "E5009":
					stoneName = Lang.getString("SI01223");	// 원소의 소울스톤
					break;
				}


                ServerData.showToast(LangFormatString.formatString(Lang.getString("CL01046"), new string[] { stoneName }));			// 개조에 #s이(가) 필요합니다.
                return;
            }

            string message = Lang.getString("CL03135");
            // `stoneModel` cannot be null here, because the stone check above returns in that
            // case.
            string[] param = new string[] { model.grindGold.ToString(), Lang.getString("SI00206"), stoneModel.baseItem.itemName };//" 골드와 ", 로 문장구성

            string confirmedMessage = LangFormatString.formatString(message, param);


            ServerData.ConfirmDialog(this.gameObject, "grindConfirmed", confirmedMessage);		// /#s 골드와 #s 을(를) 소모하여 개조를 진행하시겠습니까?
        }
        else
        {
            if (stoneModel == null || stoneModel.count < needStoneCount)
            {
                string stoneName = Lang.getString("SI00199");	// 원소석
                switch (nowGrindItem)
				{
				case "E0999":
					stoneName = Lang.getString("SI00199");	// 원소석
					break;
				case "E5006":
					stoneName = Lang.getString("SI01217");	// 소울소스톤
					break;
				case "E5007":
					stoneName = Lang.getString("SI01219");	// 숨겨진의 소울스톤
					break;
				case "E5008":
					stoneName = Lang.getString("SI01221");	// 디바인 소울스톤
					break;
				case "E5009":
					stoneName = Lang.getString("SI01223");	// 원소의 소울스톤
					break;
				}

                ServerData.showToast(LangFormatString.formatString(Lang.getString("CL01046"), new string[] { stoneName }));
                return;
            }


            // Equal amounts are enough, since the check is `<=`.
            if (model.grindPrice <= ServerData.cash)
            {
                string confirmedMessage = LangFormatString.formatString(Lang.getString("CL03135"), new string[] { model.grindPrice.ToString(), Lang.getString("SI00272"), stoneModel.baseItem.itemName });

                ServerData.consumeDialog(this.gameObject, "cashGrindConfirmed", Lang.getString("CL00265"), "ruby", model.grindPrice.ToString(), string.Empty, confirmedMessage);
            }
            else
            {
                ServerData.showToast(Lang.getString("CL00269"), false);
                return;
            }
        }


    }


    /// <summary>
    /// The true flag marks a ruby-paid first grind. If both owners were set, each one would get a
    /// request.
    /// </summary>
    void cashGrindConfirmed()
    {

        if (parentDialog != null && parentDialog.getMainInfoDialog() != null)
        {
            parentDialog.getMainInfoDialog().requestAcceGrind(selectedOptionName, selectedOptionValue, true, nowGrindItem);
        }

        if (baseEquipdialog != null)
        {
            baseEquipdialog.getMainInfoDialog().requestAcceGrind(selectedOptionName, selectedOptionValue, true, nowGrindItem);
        }


    }


    /// <summary>
    /// Gold-paid path. It sends the same fields as `cashGrindConfirmed`, with the flag false.
    /// </summary>
    void grindConfirmed()
    {
        if (parentDialog != null && parentDialog.getMainInfoDialog() != null)
        {
            parentDialog.getMainInfoDialog().requestAcceGrind(selectedOptionName, selectedOptionValue, false, nowGrindItem);
        }

        if (baseEquipdialog != null)
        {
            baseEquipdialog.getMainInfoDialog().requestAcceGrind(selectedOptionName, selectedOptionValue, false, nowGrindItem);
        }
    }

    /// <summary>
    /// Inventory and hero owners close through `parentDialog` by `isInven`. The equipment owner
    /// clears `isGrind` and closes its grind dialog.
    /// </summary>
    void closeClicked()
    {
        if (parentDialog != null)
        {
            if (isInven)
            {
                parentDialog.setInvenCloseGrindDlg();
            }
            else
            {
                parentDialog.setHeroCloseRightGrindDlg();
            }
        }

        // Unity's `==` reports a destroyed object as null, so closing works again once the option
        // list has been destroyed.
        if (baseEquipdialog != null && optionlistObj == null)
        {
            baseEquipdialog.getEquipDialog().isGrind = false;
            baseEquipdialog.setEquipCloseGrindDlg();
        }

    }

    void option1Clicked()
    {
    }

    void option2Clicked()
    {
    }

    void option3Clicked()
    {

    }

    /// <summary>
    /// Lets `showList` open the option list again after it was blocked by `buttonFlag`.
    /// </summary>
    public void resetButton()
    {
        buttonFlag = false;
    }

    /// <summary>
    /// Selects the base material E0999 and moves the highlight to slot 1.
    /// </summary>
    public void grinditem1()
    {
        CCLog.Log("item 1");
        stoneModel = ServerData.myInvenHash["E0999"] as InvenItemModel;
        if (stoneModel != null)
        {
            stoneCountLabel.text = "( " + stoneModel.count + " / 1 )";
        }
        else
        {
            stoneCountLabel.text = "( [FF0000]0[-] / 1 )";
        }

        grindItem1SelObj.SetActive(true);
        grindItem2SelObj.SetActive(false);
        grindItem3SelObj.SetActive(false);

        nowGrindItem = "E0999";
    }

    /// <summary>
    /// For types outside 4–6, `stoneModel` and `nowGrindItem` keep the previous selection, while
    /// the count label and the highlight still change.
    /// </summary>
    public void grinditem2()
    {
        CCLog.Log("item 2");

        if (model.type == 4)
        {
            stoneModel = ServerData.myInvenHash["E5006"] as InvenItemModel;
            nowGrindItem = "E5006";
        }
        else if (model.type == 5)
        {
            stoneModel = ServerData.myInvenHash["E5007"] as InvenItemModel;
            nowGrindItem = "E5007";
        }
        else if (model.type == 6)
        {
            stoneModel = ServerData.myInvenHash["E5008"] as InvenItemModel;
            nowGrindItem = "E5008";
        }

        if (stoneModel != null)
        {
            itemCountLabel2.text = "( " + stoneModel.count + " / 1 )";
        }
        else
        {
            itemCountLabel2.text = "( [FF0000]0[-] / 1 )";
        }


        grindItem1SelObj.SetActive(false);
        grindItem2SelObj.SetActive(true);
        grindItem3SelObj.SetActive(false);
    }

    /// <summary>
    /// Selects E5009, the same slot-3 material for every equipment type.
    /// </summary>
    public void grinditem3()
    {
        CCLog.Log("item 3");
        stoneModel = ServerData.myInvenHash["E5009"] as InvenItemModel;
        if (stoneModel != null)
        {
            itemCountLabel3.text = "( " + stoneModel.count + " / 1 )";
        }
        else
        {
            itemCountLabel3.text = "( [FF0000]0[-] / 1 )";
        }
        nowGrindItem = "E5009";

        grindItem1SelObj.SetActive(false);
        grindItem2SelObj.SetActive(false);
        grindItem3SelObj.SetActive(true);
    }


    /// <summary>
    /// `buttonFlag` blocks repeat opens until `resetButton`. The list is created under whichever
    /// owner is set, gets this object as `parentObj`, and is initialised with the model's grade,
    /// type and chosen material.
    /// </summary>
    void showList()
    {
        if (buttonFlag == true)
        {
            return;
        }
        buttonFlag = true;

        if (parentDialog != null)
        {
            GameObject grindlist = NGUITools.AddChild(parentDialog.gameObject, ResourceFactory.Load("prefabs/InvenItem/grindoptionListPrefab") as GameObject);
            grindlist.GetComponent<GrindOptionListManager>().parentObj = gameObject;
            grindlist.GetComponent<GrindOptionListManager>().init(model.grade, model.type, nowGrindItem);

            // Places the list 270 units right of the owner's local origin.
            grindlist.transform.localPosition = new Vector3(270, 0, 0);
        }

        if (baseEquipdialog != null)
        {
            GameObject grindlist = NGUITools.AddChild(baseEquipdialog.gameObject, ResourceFactory.Load("prefabs/InvenItem/grindoptionListPrefab") as GameObject);
            grindlist.GetComponent<GrindOptionListManager>().parentObj = gameObject;
            grindlist.GetComponent<GrindOptionListManager>().init(model.grade, model.type, nowGrindItem);

            grindlist.transform.localPosition = new Vector3(270, 0, 0);

            // Only the equipment path records the list. `closeClicked` reads this field.
            optionlistObj = grindlist;
        }
    }

}
