/*
 * Runs a crafting dialog in which the player picks a target stone from 21 fixed slots, picks a
 * quantity and asks the server to make it, with each unit consuming ten of the previous-tier item.
 * Awake caches the scene objects and builds the slot list. init hides or destroys the calling
 * dialog and starts showFadeInOut, which resets the view and sends a "load" request. Every server
 * reply comes back by name to ServerConnect: "load" rebuilds slot counts, the discount rate and
 * the hot-time buttons, and "create" reloads, updates gold and opens the result popup.
 * clickedItem, itemAmount and currentCost together describe the pending order, and
 * isPossableClicked locks input while a combination is in flight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Beebyte.Obfuscator;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EVNEREN;

using Tapjoy;

public class FragmentsCombinationDialog : MonoBehaviour {

    /// <summary>
    /// Number of target items to make in one request; each unit needs ten previous-tier items, so 3
    /// means 30 are consumed. It is reset to 1 on each new selection and tab switch, and
    /// minusAmount never takes it below 1.
    /// </summary>
    private int itemAmount = 1;



    private GameObject fragmentsParentObj;
    private GameObject evolParentObj;
    /// <summary>
    /// Holds 21 slots in a fixed order: indices 0–14 are the fragment tab (three tiers for each of
    /// five classes) and 15–20 are the evolve tab, with 15 holding E3000, the source item for the
    /// other five. Lookups by ID go through GetBeforeItem.
    /// </summary>
    private List<InvenFragmentItem> fItems;
    private GameObject fragmentButton;
    private GameObject evolButton;

    /// <summary>
    /// Input lock. OnClickStart clears it, and it is set again when a load list is applied
    /// (initItemsInfo), on an "error" reply or when the gold check fails; close, the tab handlers
    /// and goldPurchase return early while it is false.
    /// </summary>
    private bool isPossableClicked = true;
    /// <summary>
    /// True while the fragment tab is shown; it picks which language key fills the empty-state and
    /// stone labels.
    /// </summary>
    private bool isClickedFragTab = true;

    /// <summary>
    /// Overlay on the combination button. OnClickStart acts only while it is inactive, so its
    /// active state also means "nothing is selected".
    /// </summary>
    private GameObject disableStartObj;
    private UILabel itemCostLabel;
    private UILabel itemCountLabel;

    private SkeletonAnimation pressDownAni;
    private SkeletonAnimation pressUpAni;

    private GameObject resultItem;

    private GameObject centerNoneObj;
    private GameObject centerSelectedObj;

    private GameObject leftDownUpgradeFragmentObj;
    private UILabel hasFragmentLabel;

    private GameObject LoadingBlock;
    private GameObject unitDialogObj;

    /// <summary>
    /// When true, the caller's dialog is only hidden, is shown again on close, and the evolve tab
    /// is opened after each load reply.
    /// </summary>
    private bool forCombine = false;
    /// <summary>
    /// When false, closing adds the inventory item dialog under DialogPanel.
    /// </summary>
    private bool isUnitFrom = false;

    private GameObject tempDeleteObj;

    /// <summary>
    /// Hold-to-repeat timer shared by plus and minus; the release handlers zero it.
    /// </summary>
    private float fTimer;

    private bool bMinusClick;
    private bool bPlusClick;

    /// <summary>
    /// True until the first repeat of a hold fires, so the first step waits 0.5s and later steps
    /// wait 0.15s.
    /// </summary>
    private bool isPressFirstUpdate;

    /// <summary>
    /// Per-unit price after any evolve-stone discount; the total shown and checked against gold is
    /// this times itemAmount.
    /// </summary>
    private long currentCost;

    private InvenFragmentItem clickedItem;

    /// <summary>
    /// Keeps the selection across the reload that a "hottimeEndNow" reply triggers, because that
    /// reload's RefreshItemInfo sets clickedItem to null.
    /// </summary>
    private InvenFragmentItem hotTimeEndItem;

    /// <summary>
    /// Count of E3000 taken from the last load list, shown in the lower-left panel of the evolve
    /// tab.
    /// </summary>
    private int itemUpgradeFragmentAmount = 0;

    private UnitDialog parentDialog = null;

    JArray list;

    /// <summary>
    /// Fraction taken off evolve-stone prices, set from the server's percentage divided by 100; for
    /// example 20 becomes 0.2.
    /// </summary>
    float evolveStoneDiscountRate;

    void Awake()
    {
        // Found by its global object name; if no object has that name, init leaves parentDialog
        // null and the unit reloads after a combination are skipped.
        unitDialogObj = GameObject.Find("unitDialog(Clone)");

        fragmentsParentObj = transform.FindChild("SelectItemPanel/FragmentsItemPanel").gameObject;
        evolParentObj = transform.FindChild("SelectItemPanel/RankStoneItemPanel").gameObject;

        fragmentButton = transform.FindChild("SelectItemPanel/TapButton/ButtonBG/FragmentsButton/TapButton1").gameObject;
        evolButton = transform.FindChild("SelectItemPanel/TapButton/ButtonBG/RankupStoneButton/TapButton1").gameObject;

        disableStartObj = transform.FindChild("SelectItemPanel/CombinationPanel/ButtonPanel/CombinationButton/DisableSprite").gameObject;
        itemCostLabel = transform.FindChild("SelectItemPanel/CombinationPanel/CostPanel/LabelPanel/costLabel").GetComponent<UILabel>();
        itemCountLabel = transform.FindChild("SelectItemPanel/CombinationPanel/CostPanel/LabelPanel/countLabel").GetComponent<UILabel>();

        pressDownAni = transform.FindChild("AnimPanel/MachineAnim/machine_down").GetComponent<SkeletonAnimation>();
        pressUpAni = transform.FindChild("AnimPanel/MachineAnim/machine_up").GetComponent<SkeletonAnimation>();

        resultItem = transform.FindChild("MaterialStonePanel/SelectItem").gameObject;

        centerNoneObj = transform.FindChild("CombinationInfoPanel/StoneInfoPanel/NoneObj").gameObject;
        centerSelectedObj = transform.FindChild("CombinationInfoPanel/StoneInfoPanel/SelectedObj").gameObject;

        leftDownUpgradeFragmentObj = transform.FindChild("UpgradeStonePanel").gameObject;
        hasFragmentLabel = transform.FindChild("UpgradeStonePanel/AmountLabel").GetComponent<UILabel>();

        LoadingBlock = transform.FindChild("SelectItemPanel/CombinationPanel/ButtonPanel/loadingBlock").gameObject;

        // Builds the slot list once here; each "load" reply builds it again before it applies
        // counts.
        resetItemDefaultInfo();

    }

    /// <summary>
    /// Replaces fItems with a new list of the 21 slot components and gives each one its ID. The
    /// third argument matches the grade initItemsInfo later assigns: 0, 1 and 2 for basic,
    /// intermediate and advanced fragments, and 10 for every evolve-tab slot.
    /// </summary>
    void resetItemDefaultInfo()
    {
        fItems = new List<InvenFragmentItem>(21);

        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/tankerStoneItem/basicItem").GetComponent<InvenFragmentItem>());
        fItems[0].initDefaultItem(false, 0, 0, "E2002");
        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/tankerStoneItem/intermediateItem").GetComponent<InvenFragmentItem>());
        fItems[1].initDefaultItem(false, 0, 1, "E2012");
        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/tankerStoneItem/advancedItem").GetComponent<InvenFragmentItem>());
        fItems[2].initDefaultItem(false, 0, 2, "E2022");

        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/meleeStoneItem/basicItem").GetComponent<InvenFragmentItem>());
        fItems[3].initDefaultItem(false, 0, 0, "E2001");
        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/meleeStoneItem/intermediateItem").GetComponent<InvenFragmentItem>());
        fItems[4].initDefaultItem(false, 0, 1, "E2011");
        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/meleeStoneItem/advancedItem").GetComponent<InvenFragmentItem>());
        fItems[5].initDefaultItem(false, 0, 2, "E2021");

        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/rangeStoneItem/basicItem").GetComponent<InvenFragmentItem>());
        fItems[6].initDefaultItem(false, 0, 0, "E2003");
        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/rangeStoneItem/intermediateItem").GetComponent<InvenFragmentItem>());
        fItems[7].initDefaultItem(false, 0, 1, "E2013");
        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/rangeStoneItem/advancedItem").GetComponent<InvenFragmentItem>());
        fItems[8].initDefaultItem(false, 0, 2, "E2023");

        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/mageStoneItem/basicItem").GetComponent<InvenFragmentItem>());
        fItems[9].initDefaultItem(false, 0, 0, "E2004");
        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/mageStoneItem/intermediateItem").GetComponent<InvenFragmentItem>());
        fItems[10].initDefaultItem(false, 0, 1, "E2014");
        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/mageStoneItem/advancedItem").GetComponent<InvenFragmentItem>());
        fItems[11].initDefaultItem(false, 0, 2, "E2024");

        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/supportStoneItem/basicItem").GetComponent<InvenFragmentItem>());
        fItems[12].initDefaultItem(false, 0, 0, "E2005");
        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/supportStoneItem/intermediateItem").GetComponent<InvenFragmentItem>());
        fItems[13].initDefaultItem(false, 0, 1, "E2015");
        fItems.Add(transform.FindChild("SelectItemPanel/FragmentsItemPanel/supportStoneItem/advancedItem").GetComponent<InvenFragmentItem>());
        fItems[14].initDefaultItem(false, 0, 2, "E2025");
           

        // Evolve-tab slots; GetBeforItemID maps each of E3001–E3005 to E3000, so this first slot
        // is the shared material.
        fItems.Add(transform.FindChild("SelectItemPanel/RankStoneItemPanel/fragmentStonItem").GetComponent<InvenFragmentItem>());
        fItems[15].initDefaultItem(false, 0, 10, "E3000");
         fItems.Add(transform.FindChild("SelectItemPanel/RankStoneItemPanel/tankerStoneItem").GetComponent<InvenFragmentItem>());
        fItems[16].initDefaultItem(false, 0, 10, "E3002");
        fItems.Add(transform.FindChild("SelectItemPanel/RankStoneItemPanel/meleeStoneItem").GetComponent<InvenFragmentItem>());
        fItems[17].initDefaultItem(false, 0, 10, "E3001");
        fItems.Add(transform.FindChild("SelectItemPanel/RankStoneItemPanel/mageStoneItem").GetComponent<InvenFragmentItem>());
        fItems[18].initDefaultItem(false, 0, 10, "E3003");
        fItems.Add(transform.FindChild("SelectItemPanel/RankStoneItemPanel/rangeStoneItem").GetComponent<InvenFragmentItem>());
        fItems[19].initDefaultItem(false, 0, 10, "E3004");
        fItems.Add(transform.FindChild("SelectItemPanel/RankStoneItemPanel/supportStoneItem").GetComponent<InvenFragmentItem>());
        fItems[20].initDefaultItem(false, 0, 10, "E3005");

            
           
    }

    /// <summary>
    /// Reads unitDialogObj found in Awake, so it must run after Awake. deleteObj must be non-null,
    /// because showFadeInOut either destroys it or deactivates it.
    /// </summary>
    public void init(GameObject deleteObj, bool isUnitInfoForm = false, bool forcombine = false)
    {

		if (unitDialogObj == null)
        {
            parentDialog = null;
        }
        else
        {
            parentDialog = unitDialogObj.GetComponent<UnitDialog>();
        }

        tempDeleteObj = deleteObj;
        isUnitFrom = isUnitInfoForm;

        this.forCombine = forcombine;

        StartCoroutine(showFadeInOut());

    }

    public List<InvenFragmentItem> getFItems()
    {
        return fItems;
    }

    public int getItemAmount()
    {
        return itemAmount;
    }

    IEnumerator showFadeInOut()
    {
        // With forCombine the caller is only deactivated so that closeInterval can show it again;
        // otherwise it is destroyed.
        if (!forCombine)
        {
            Destroy(tempDeleteObj);
        }
        else
        {
            tempDeleteObj.SetActive(false);
        }

        // Destroy takes effect only at the end of the frame, so this short wait lets the caller go
        // away before the view is reset.
        yield return new WaitForSeconds(0.01f);

        isPossableClicked = true;
        LoadingBlock.SetActive(false);

        isClickedFragTab = true;

        fragmentsParentObj.SetActive(true);
        evolParentObj.SetActive(false);

        fragmentButton.SetActive(true);
        evolButton.SetActive(false);

        disableStartObj.SetActive(true);
        itemCostLabel.text = "0";
        itemCountLabel.text = "0";

        resultItem.SetActive(false);

        // Each slot's count label is zeroed and the slot is given this dialog; the real counts
        // arrive later in the load reply.
        for (int i = 0; i < fItems.Count; i++)
        {
            fItems[i].transform.FindChild("ItemPanel/CountLabel").GetComponent<UILabel>().text = "0";
            fItems[i].init(this);
        }


        centerNoneObj.transform.FindChild("emptyLabel").GetComponent<UILabel>().text = Lang.getString("CL01904");
        centerNoneObj.SetActive(true);
        centerSelectedObj.SetActive(false);

        leftDownUpgradeFragmentObj.SetActive(false);

        requestLoad();
    }

    [SkipRename()]
    void close()
    {
        // Closing is ignored while a combination request is pending.
        if (!isPossableClicked)
        {
            return;
        }

        StartCoroutine(closeInterval());

    }

    IEnumerator closeInterval()
    {

        // Restores the town view, map and family check before the 0.6s wait; the second
        // dialogFadeIn call comes after that wait.
        ServerData.dialogFadeIn(true,true);
        ServerData.setVisibleTown(true);
        if (!ServerData.returnUiObject())
        {
            ServerData.setCharacterInfoPanel(false);
        }
        ServerData.viewmap();
        ServerData.familyNewCheck();
        
        yield return new WaitForSeconds(0.6f);

        ServerData.dialogFadeIn();

        // Shows the hidden caller again, first refreshing its medal panel if it is a
        // UnitEvolveDialog.
        if (forCombine)
        {
            if (tempDeleteObj.GetComponent<UnitEvolveDialog>() != null)
            {
                tempDeleteObj.GetComponent<UnitEvolveDialog>().setMedalPanel();
            }
            tempDeleteObj.SetActive(true);
            CCLog.Log("chk here");
        }
        // The destroy is delayed by 0.1s, so the lines below still run in this frame.
        Destroy(gameObject, 0.1f);

        if (!isUnitFrom)
        {
            NGUITools.AddChild(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/InvenItem/InvenItemDialog") as GameObject);
        }
    }

    void Update()
    {
        // Hold-to-repeat. Holding plus for about one second runs plusAmount on the press, at 0.5s,
        // and then at about 0.65s, 0.8s and 0.95s, so itemAmount goes from 1 to 6 if enough
        // material exists.
        if (bPlusClick)
        {
            fTimer += Time.deltaTime;
            if (isPressFirstUpdate)
            {

                if (fTimer >= 0.5f)
                {
                    plusAmount();
                    fTimer = 0;

                    isPressFirstUpdate = false;
                }
            }
            else
            {
                if (fTimer >= 0.15f)
                {
                    plusAmount();
                    fTimer = 0;

                }
            }




        }

        // Uses the same timer and first-step flag as plus, so each release handler zeroes the
        // shared timer.
        if (bMinusClick)
        {
            fTimer += Time.deltaTime;

            if (isPressFirstUpdate)
            {
                if (fTimer >= 0.5f)
                {
                    minusAmount();
                    fTimer = 0;

                    isPressFirstUpdate = false;
                }
            }
            else
            {
                if (fTimer >= 0.15f)
                {
                    minusAmount();
                    fTimer = 0;

                }
            }





        }
    }

    [SkipRename()]
    void OffMinus()
    {
        bMinusClick = false;
        fTimer = 0;
    }

    [SkipRename()]
    void OffClickPlus()
    {
        bPlusClick = false;
        fTimer = 0;
    }

    [SkipRename()]
    void OnClickMinus()
    {
        if (clickedItem == null)
        {
            return;
        }

        // At 1 the hold does not even start, so the minus button cannot take the amount below 1.
        if (itemAmount <= 1)
        {
            return;
        }

        bMinusClick = true;
        isPressFirstUpdate = true;

        minusAmount();
    }

    [SkipRename()]
    void OnClickPlus()
    {
        if (clickedItem == null)
        {
            return;
        }

        // No upper limit is checked here; plusAmount checks it on every step, including the
        // repeats from Update.
        bPlusClick = true;
        isPressFirstUpdate = true;

        plusAmount();
    }

    void plusAmount()
    {
        // The upper limit comes from how many previous-tier items the player holds in the matching
        // slot.
        int possMaxCombine = GetBeforeItem(GetBeforItemID(clickedItem)).GetItemCount();

        // Goes up only if there is material for one more unit: with 35 items and itemAmount 3 it
        // needs 40, so the amount stays at 3.
        if (possMaxCombine >= (itemAmount + 1) * 10)
        {
            itemAmount++;
            UpdateAmountChangeInfo(true);
        }
    }

    void minusAmount()
    {
        if (itemAmount <= 1)
        {

            return;
        }

        itemAmount--;
        UpdateAmountChangeInfo(false);
    }

    /// <summary>
    /// Redraws the centre panel, cost and count for the new amount; it runs after every plus or
    /// minus step.
    /// </summary>
    void UpdateAmountChangeInfo(bool isPlus)
    {
        centerSelectedObj.transform.FindChild("BeforeItem/ItemSprite").GetComponent<UISprite>().spriteName = GetBeforItemID(clickedItem);

        string fontColor = string.Empty;

        // Red is used only when fewer than ten items are held, meaning not even one unit can be
        // made, even though the label's denominator grows with the amount.
        if (GetBeforeItem(GetBeforItemID(clickedItem)).GetItemCount() < 10)
        {
            fontColor = "[ff1111]";
        }


        // Shows held/required; for example 25 held and itemAmount 2 gives "25/20".
        centerSelectedObj.transform.FindChild("BeforeItem/LabelPanel/AmountLabel").GetComponent<UILabel>().text = string.Format("{0}{1}/{2}", fontColor, GetBeforeItem(GetBeforItemID(clickedItem)).GetItemCount(), 10 * itemAmount);

        centerSelectedObj.transform.FindChild("AfterItem/ItemSprite").GetComponent<UISprite>().spriteName = clickedItem.GetItemID();
        centerSelectedObj.transform.FindChild("AfterItem/LabelPanel/AmountLabel").GetComponent<UILabel>().text = string.Format("{0}", itemAmount);

        if (isClickedFragTab)
        {
            centerSelectedObj.transform.FindChild("LabelPanel/StoneLabel").GetComponent<UILabel>().text = Lang.getString("CL01445");
        }
        else
        {
            centerSelectedObj.transform.FindChild("LabelPanel/StoneLabel").GetComponent<UILabel>().text = Lang.getString("CL01896");
        }

        centerSelectedObj.SetActive(true);

        // Total price is the per-unit cost times the amount; for example 150 × 3 shows 450.
        itemCostLabel.text = string.Format("{0}", currentCost * itemAmount);
        itemCountLabel.text = string.Format("{0}", itemAmount);

        // Refreshes the material preview to show x(10 × itemAmount).
        initResultBeforInfo(clickedItem);
    }

    public bool IsGetPossableClicked()
    {
        return isPossableClicked;
    }

    [SkipRename()]
    void OnClickStart()
    {
        if (!isPossableClicked)
        {
            return;
        }

        // The start overlay is hidden only after RefreshCenterItemInfo selects an item, so this
        // guard also requires a selection.
        if (!(disableStartObj.activeSelf))
        {

            disableStartObj.SetActive(true);
            LoadingBlock.SetActive(true);

            // Locking before the animation coroutine makes repeated taps during the two-second
            // animation do nothing.
            isPossableClicked = false;

            // Compares the total cost, not the per-unit cost, with the player's gold.
            if (currentCost * itemAmount <= ServerData.gold)
            {
                StartCoroutine(createEventStart());

            }
            else
            {
                // Opens the shop dialog with goldPurchase as the callback name, then clears the
                // whole selection and releases the lock so the player can start again.
                ServerData.ShopConfirmDialog(gameObject, "goldPurchase", Lang.getString("CL00590"), Lang.getString("CL00591"));

                LoadingBlock.SetActive(false);
                isPossableClicked = true;

                if (isClickedFragTab)
                {
                    centerNoneObj.transform.FindChild("emptyLabel").GetComponent<UILabel>().text = Lang.getString("CL01904");
                }
                else
                {
                    centerNoneObj.transform.FindChild("emptyLabel").GetComponent<UILabel>().text = Lang.getString("CL01761");
                }



                clickedItem.SetItemChecked(false);
                (clickedItem.gameObject.transform.FindChild("SelectSprite")).gameObject.SetActive(false);



                centerNoneObj.SetActive(true);
                centerSelectedObj.SetActive(false);


                itemCountLabel.text = "0";
                itemCostLabel.text = "0";
                disableStartObj.SetActive(true);

                resultItem.SetActive(false);

                clickedItem = null;
            }
        }

    }

    IEnumerator createEventStart()
    {
        // Both machine halves play their one-shot animation once and go back to the looping idle
        // after the request is sent.
        pressDownAni.AnimationName = "att";
        pressDownAni.loop = false;
        pressDownAni.Reset();

        pressUpAni.AnimationName = "att";
        pressUpAni.loop = false;
        pressUpAni.Reset();

        // In total: sound at 0.3s, preview hidden at 1.0s and request sent at 2.0s after the
        // start.
        yield return new WaitForSeconds(0.3f);

        ServerData.playEffectSound(ResourceFactory.Load("sound/effectsound/skill_C0057_shot") as AudioClip);

        yield return new WaitForSeconds(0.7f);

        resultItem.SetActive(false);

        yield return new WaitForSeconds(1.0f);

        // Uses whatever clickedItem, itemAmount and currentCost hold at this moment; the lock
        // stays set until a reply reaches ServerConnect.
        requestgetCreate(clickedItem);

        pressDownAni.AnimationName = "stand";
        pressDownAni.loop = true;
        pressDownAni.Reset();

        pressUpAni.AnimationName = "stand";
        pressUpAni.loop = true;
        pressUpAni.Reset();
    }

    [SkipRename()]
    void goldPurchase()
    {
        if (!isPossableClicked)
        {
            return;
        }

        // Hands this dialog's object to the town info's gold handler; reached by name from the
        // shop dialog opened in OnClickStart.
        ServerData.townmanager.info.goldClicked(gameObject);

    }

    [SkipRename()]
    void OnClickFragTab()
    {
        if (!isPossableClicked)
        {
            return;
        }
        // Clicking the tab that is already shown does nothing, so the current selection is kept.
        if(fragmentsParentObj.activeSelf)
        {
            return;
        }

        isClickedFragTab = true;

        fragmentButton.SetActive(true);
        evolButton.SetActive(false);

        fragmentsParentObj.SetActive(true);
        evolParentObj.SetActive(false);

        leftDownUpgradeFragmentObj.SetActive(false);

        resetSettingInfo(isClickedFragTab);
    }

    [SkipRename()]
    void OnClickEvolTab()
    {
        if (!isPossableClicked)
        {
            return;
        }
        if(evolParentObj.activeSelf)
        {
            return;
        }

        isClickedFragTab = false;

        fragmentButton.SetActive(false);
        evolButton.SetActive(true);

        fragmentsParentObj.SetActive(false);
        evolParentObj.SetActive(true);

        // The evolve tab also shows how many E3000 are held, taken from the last load list.
        leftDownUpgradeFragmentObj.SetActive(true);
        hasFragmentLabel.text = "" + itemUpgradeFragmentAmount;

        resetSettingInfo(isClickedFragTab);
    }

    /// <summary>
    /// Clears the centre panel, the preview and the selection for the tab being shown. itemAmount
    /// is reset before the null check, so it goes back to 1 even when nothing was selected.
    /// </summary>
    void resetSettingInfo(bool isFragMent)
    {
        if (isFragMent)
        {
            centerNoneObj.transform.FindChild("emptyLabel").GetComponent<UILabel>().text = Lang.getString("CL01904");
        }
        else
        {
            centerNoneObj.transform.FindChild("emptyLabel").GetComponent<UILabel>().text = Lang.getString("CL01761");
        }

        centerNoneObj.SetActive(true);
        centerSelectedObj.SetActive(false);


        resultItem.SetActive(false);

        disableStartObj.SetActive(true);
        itemCostLabel.text = "0";
        itemCountLabel.text = "0";

        itemAmount = 1;

        if (clickedItem == null)
        {

            return;
        }

        (clickedItem.gameObject.transform.FindChild("SelectSprite")).gameObject.SetActive(false);
        clickedItem.SetItemChecked(false);

        clickedItem = null;
    }






    /// <summary>
    /// Runs at the start of every "load" reply and does something only if an item is selected,
    /// which is the case right after a combination.
    /// </summary>
    public void RefreshItemInfo()
    {
        if (clickedItem != null)
        {
            disableStartObj.SetActive(true);
            itemCostLabel.text = "0";
            itemCountLabel.text = "0";

            for (int i = 0; i < fItems.Count; i++)
            {
                fItems[i].transform.FindChild("ItemPanel/CountLabel").GetComponent<UILabel>().text = "0";
                fItems[i].init(this);
            }

            if (isClickedFragTab)
            {
                centerNoneObj.transform.FindChild("emptyLabel").GetComponent<UILabel>().text = Lang.getString("CL01904");
            }
            else
            {
                centerNoneObj.transform.FindChild("emptyLabel").GetComponent<UILabel>().text = Lang.getString("CL01761");
            }



            centerNoneObj.SetActive(true);
            centerSelectedObj.SetActive(false);

            // Because itemAmount has not been reset yet, the result slot shows the item just made
            // with the amount made, for example "x3".
            initResultAfterInfo(clickedItem);

            // Clearing the selection here is why the "hottimeEndNow" branch saves clickedItem
            // before it reloads.
            clickedItem = null;

        }
    }


    /// <summary>
    /// 아이템 ID 를 넣었을때, 조합에 필요한 하위 단계의 아이템 ID를 불러온다
    /// </summary>
    public string GetBeforItemID(InvenFragmentItem item)
    {
        // Walks the tier chain one step down, for example E2022 → E2012 → E2002. Basic IDs
        // (E2001–E2005), E3000 and unknown IDs return the empty string.
        string beforItemID = string.Empty;
        if (item.GetItemID().Equals("E2012"))
        {
            beforItemID = "E2002";
        }
        else if (item.GetItemID().Equals("E2022"))
        {
            beforItemID = "E2012";
        }
        else if (item.GetItemID().Equals("E2011"))
        {
            beforItemID = "E2001";
        }
        else if (item.GetItemID().Equals("E2021"))
        {
            beforItemID = "E2011";
        }
        else if (item.GetItemID().Equals("E2013"))
        {
            beforItemID = "E2003";
        }
        else if (item.GetItemID().Equals("E2023"))
        {
            beforItemID = "E2013";
        }
        else if (item.GetItemID().Equals("E2014"))
        {
            beforItemID = "E2004";
        }
        else if (item.GetItemID().Equals("E2024"))
        {
            beforItemID = "E2014";
        }
        else if (item.GetItemID().Equals("E2015"))
        {
            beforItemID = "E2005";
        }
        else if (item.GetItemID().Equals("E2025"))
        {
            beforItemID = "E2015";
        }
        else if (item.GetItemID().Equals("E3001")||item.GetItemID().Equals("E3002")||item.GetItemID().Equals("E3003")||item.GetItemID().Equals("E3004")||item.GetItemID().Equals("E3005"))
        {
            beforItemID = "E3000";
        }


        return beforItemID;
    }


    public int GetItemType(InvenFragmentItem item)
    {
        // Unmatched IDs, including E3000, keep the MAGIC default. The enum is returned cast to
        // int.
        InvenFragmentItem.eItemType iType = InvenFragmentItem.eItemType.MAGIC;
        if (item.GetItemID().Equals("E2001")||item.GetItemID().Equals("E2011") || item.GetItemID().Equals("E2021")||item.GetItemID().Equals("E3001"))
        {
            iType = InvenFragmentItem.eItemType.SHORT;
        }

        else if (item.GetItemID().Equals("E2002") || item.GetItemID().Equals("E2012") || item.GetItemID().Equals("E2022")||item.GetItemID().Equals("E3002"))
        {
            iType = InvenFragmentItem.eItemType.TANKER;
        }
        else if (item.GetItemID().Equals("E2003")||item.GetItemID().Equals("E2013") || item.GetItemID().Equals("E2023")||item.GetItemID().Equals("E3004"))
        {
            iType = InvenFragmentItem.eItemType.RANGE;
        }
        else if (item.GetItemID().Equals("E2004")||item.GetItemID().Equals("E2014") || item.GetItemID().Equals("E2024")||item.GetItemID().Equals("E3003"))
        {
            iType = InvenFragmentItem.eItemType.MAGIC;
        }
        else if (item.GetItemID().Equals("E2005")||item.GetItemID().Equals("E2015") || item.GetItemID().Equals("E2025")||item.GetItemID().Equals("E3005"))
        {
            iType = InvenFragmentItem.eItemType.SUPPORT;
        }

        return (int)iType;
    }



    public InvenFragmentItem GetBeforeItem(string itemID)
    {
        // Linear search that returns the first slot with the exact ID, or null if none matches,
        // including for the empty ID GetBeforItemID gives to base items.
        for (int i = 0; i < fItems.Count; i++)
        {
            if (fItems[i].GetItemID() == itemID)
            {
                return fItems[i];
            }
        }

        return null;
    }



    public void RefreshCenterItemInfo(InvenFragmentItem item)
    {

        // A null item clears the selection and puts the centre panel back to its empty state for
        // the tab being shown.
        if (item == null)
        {

            clickedItem = null;

            if (isClickedFragTab)
            {
                centerNoneObj.transform.FindChild("emptyLabel").GetComponent<UILabel>().text = Lang.getString("CL01904");
            }
            else
            {
                centerNoneObj.transform.FindChild("emptyLabel").GetComponent<UILabel>().text = Lang.getString("CL01761");
            }

            centerNoneObj.SetActive(true);
            centerSelectedObj.SetActive(false);

            itemCountLabel.text = "0";
            itemCostLabel.text = "0";

            disableStartObj.SetActive(true);

            resultItem.SetActive(false);
            return;
        }

        string fontColor = string.Empty;
        //조합 가능한 이전 단계 아이템의 수가 10개 미만일 시,
        //빨간색으로 폰트 색상을 지정한다.
        if (GetBeforeItem(GetBeforItemID(item)).GetItemCount() < 10)
        {
            fontColor = "[ff1111]";
        }


        centerSelectedObj.transform.FindChild("BeforeItem/ItemSprite").GetComponent<UISprite>().spriteName = GetBeforItemID(item);
        // The denominator is always 10 here because a new selection starts at one unit.
        centerSelectedObj.transform.FindChild("BeforeItem/LabelPanel/AmountLabel").GetComponent<UILabel>().text = string.Format("{0}{1}/{2}", fontColor, GetBeforeItem(GetBeforItemID(item)).GetItemCount(), 10);

        // Set before initResultBeforInfo so that the preview shows x10 for the new selection.
        itemAmount = 1;


        initResultBeforInfo(item);

        centerSelectedObj.transform.FindChild("AfterItem/ItemSprite").GetComponent<UISprite>().spriteName = item.GetItemID();
        centerSelectedObj.transform.FindChild("AfterItem/LabelPanel/AmountLabel").GetComponent<UILabel>().text = "1";

        centerSelectedObj.SetActive(true);

        if (isClickedFragTab)
        {
            centerSelectedObj.transform.FindChild("LabelPanel/StoneLabel").GetComponent<UILabel>().text = Lang.getString("CL01445");
        }
        else
        {
            centerSelectedObj.transform.FindChild("LabelPanel/StoneLabel").GetComponent<UILabel>().text = Lang.getString("CL01896");
        }

        // Turns off the previous slot's highlight and check mark before the new item becomes the
        // selection.
        if (clickedItem != null)
        {
            (clickedItem.gameObject.transform.FindChild("SelectSprite")).gameObject.SetActive(false);
            clickedItem.SetItemChecked(false);
        }

        centerNoneObj.SetActive(false);
        clickedItem = item;

        itemCountLabel.text = "" + 1;

        // The per-unit price comes from the global item table keyed by the target's ID.
        BaseItemModel bModel = (BaseItemModel)ServerData.itemId2BaseItemModelHash[item.GetItemID()];
        currentCost = bModel.makePrice;

        // The discount applies only to the six evolve-tab IDs. For example, makePrice 1000 and
        // rate 0.15 give RoundToInt(150) = 150, so currentCost becomes 850.
        if(bModel.itemId.Equals("E3000")||bModel.itemId.Equals("E3001")||bModel.itemId.Equals("E3002")||bModel.itemId.Equals("E3003")||bModel.itemId.Equals("E3004")||bModel.itemId.Equals("E3005"))
        {
            if(evolveStoneDiscountRate>0)
            {
                currentCost -= Mathf.RoundToInt(currentCost * evolveStoneDiscountRate);
            }
        }


        itemCostLabel.text = "" + currentCost;

        // Hiding the overlay enables the combination button and lets OnClickStart go ahead.
        disableStartObj.SetActive(false);


    }




    /// <summary>
    /// Material preview: previous-tier icon and the amount needed, for example itemAmount 3 shows
    /// "x30".
    /// </summary>
    public void initResultBeforInfo(InvenFragmentItem item)
    {
        resultItem.gameObject.SetActive(true);
        resultItem.transform.FindChild("ItemIcon").gameObject.SetActive(true);
        resultItem.transform.FindChild("countLabel").gameObject.SetActive(true);

        resultItem.transform.FindChild("ItemIcon").GetComponent<UISprite>().spriteName = GetBeforItemID(item);
        resultItem.transform.FindChild("countLabel").GetComponent<UILabel>().text = "x" + (10 * itemAmount);
    }

    /// <summary>
    /// Only swaps the icon and text; it does not activate resultItem, so it relies on the panel
    /// already being active.
    /// </summary>
    public void initResultAfterInfo(InvenFragmentItem item)
    {
        resultItem.transform.FindChild("ItemIcon").GetComponent<UISprite>().spriteName = item.GetItemID();
        resultItem.transform.FindChild("countLabel").GetComponent<UILabel>().text = "x" + itemAmount;
    }


    /// <summary>
    /// Each list entry that has an itemid becomes a temporary InvenFragmentItem with grade, type
    /// and count, which are then copied into the slot with the same ID.
    /// </summary>
    public void initItemsInfo(JArray itemArr)
    {
        // Zeroed first so the label reads 0 if the list has no E3000 entry.
        itemUpgradeFragmentAmount = 0;
        hasFragmentLabel.text = "" + itemUpgradeFragmentAmount;

        for (int i = 0; i < itemArr.Count; ++i)
        {
            // Entries without an itemid are skipped.
            if (itemArr[i].Value<string>("itemid") != null)
            {
                string itemID = itemArr[i].Value<string>("itemid");
                int count = itemArr[i].Value<int>("count");

                // Used only as a temporary holder; only the matching slot in fItems is kept.
                InvenFragmentItem fItem = new InvenFragmentItem();

                if (itemID.Equals("E2001") || itemID.Equals("E2011") || itemID.Equals("E2021"))
                {
                    fItem.SetItemID(itemID);
                    if (itemID.Equals("E2001"))
                    {
                        fItem.SetItemGrade(0);
                    }
                    else if (itemID.Equals("E2011"))
                    {
                        fItem.SetItemGrade(1);
                    }
                    else if (itemID.Equals("E2021"))
                    {
                        fItem.SetItemGrade(2);
                    }
                    fItem.SetItemCount(count);
                    fItem.SetITemType(InvenFragmentItem.eItemType.SHORT);

                }
                else if (itemID.Equals("E2002") || itemID.Equals("E2012") || itemID.Equals("E2022"))
                {
                    fItem.SetItemID(itemID);
                    if (itemID.Equals("E2002"))
                    {
                        fItem.SetItemGrade(0);
                    }
                    else if (itemID.Equals("E2012"))
                    {
                        fItem.SetItemGrade(1);
                    }
                    else if (itemID.Equals("E2022"))
                    {
                        fItem.SetItemGrade(2);
                    }
                    fItem.SetItemCount(count);
                    fItem.SetITemType(InvenFragmentItem.eItemType.TANKER);
                }
                else if (itemID.Equals("E2003") || itemID.Equals("E2013") || itemID.Equals("E2023"))
                {
                    fItem.SetItemID(itemID);
                    if (itemID.Equals("E2003"))
                    {
                        fItem.SetItemGrade(0);
                    }
                    else if (itemID.Equals("E2013"))
                    {
                        fItem.SetItemGrade(1);
                    }
                    else if (itemID.Equals("E2023"))
                    {
                        fItem.SetItemGrade(2);
                    }
                    fItem.SetItemCount(count);
                    fItem.SetITemType(InvenFragmentItem.eItemType.RANGE);
                }
                else if (itemID.Equals("E2004") || itemID.Equals("E2014") || itemID.Equals("E2024"))
                {
                    fItem.SetItemID(itemID);
                    if (itemID.Equals("E2004"))
                    {
                        fItem.SetItemGrade(0);
                    }
                    else if (itemID.Equals("E2014"))
                    {
                        fItem.SetItemGrade(1);
                    }
                    else if (itemID.Equals("E2024"))
                    {
                        fItem.SetItemGrade(2);
                    }
                    fItem.SetItemCount(count);
                    fItem.SetITemType(InvenFragmentItem.eItemType.MAGIC);
                }
                else if (itemID.Equals("E2005") || itemID.Equals("E2015") || itemID.Equals("E2025"))
                {
                    fItem.SetItemID(itemID);
                    if (itemID.Equals("E2005"))
                    {
                        fItem.SetItemGrade(0);
                    }
                    else if (itemID.Equals("E2015"))
                    {
                        fItem.SetItemGrade(1);
                    }
                    else if (itemID.Equals("E2025"))
                    {
                        fItem.SetItemGrade(2);
                    }
                    fItem.SetItemCount(count);
                    fItem.SetITemType(InvenFragmentItem.eItemType.SUPPORT);
                }
                else if (itemID.Equals("E3000") || itemID.Equals("E3001") || itemID.Equals("E3002") || itemID.Equals("E3003") || itemID.Equals("E3004") || itemID.Equals("E3005"))
                {
                    // Every evolve-tab stone gets grade 10, which the "create" branch tests for to
                    // tell the two tabs apart.
                    fItem.SetItemGrade(10);
                    fItem.SetItemID(itemID);

                    if (itemID.Equals("E3000"))
                    {
                        fItem.SetITemType(InvenFragmentItem.eItemType.FRAGMENT);
                        itemUpgradeFragmentAmount = count;

                        hasFragmentLabel.text = "" + count;
                    }
                    else if (itemID.Equals("E3001"))
                    {
                        fItem.SetITemType(InvenFragmentItem.eItemType.SHORT);
                    }
                    else if (itemID.Equals("E3002"))
                    {
                        fItem.SetITemType(InvenFragmentItem.eItemType.TANKER);
                    }
                    else if (itemID.Equals("E3003"))
                    {
                        fItem.SetITemType(InvenFragmentItem.eItemType.MAGIC);
                    }
                    else if (itemID.Equals("E3004"))
                    {
                        fItem.SetITemType(InvenFragmentItem.eItemType.RANGE);
                    }
                    else if (itemID.Equals("E3005"))
                    {
                        fItem.SetITemType(InvenFragmentItem.eItemType.SUPPORT);
                    }

                    fItem.SetItemCount(count);
                }


                // Copies grade and count into the first slot with a matching ID and stops there.
                for (int a = 0; a < fItems.Count; a++)
                {
                    if (fItems[a].GetItemID() == fItem.GetItemID())
                    {
                        fItems[a].SetItemGrade(fItem.GetItemGrade());
                        fItems[a].SetItemCount(fItem.GetItemCount());
                        // The slot label shows the raw count from the list.
                        fItems[a].transform.FindChild("ItemPanel/CountLabel").GetComponent<UILabel>().text = "" + count;
                        break;
                    }
                }

            }
        }
        // This is where the lock is released after a successful combination, because the "create"
        // reply triggers a new load.
        LoadingBlock.SetActive(false);
        isPossableClicked = true;
    }

    public void requestLoad()
    {
        // The loading indicator is removed at the top of ServerConnect.
        ServerData.ServerLoading();

        Hashtable reqHash = new Hashtable();
        reqHash.Add("lang", ServerData.lang);
        reqHash.Add("svr", ServerData.svr);
        reqHash.Add("platform", ServerData.platform);
        reqHash.Add("uid", ServerData.uid);
        reqHash.Add("command", "load");

        string hashJson = JsonFx.Json.JsonWriter.Serialize(reqHash);

        // The reply is passed by method name to ServerConnect on this object.
        HTTPREQUEST.HttpRequest session = new HTTPREQUEST.HttpRequest(HttpUrlFactory.INVEN, gameObject, hashJson, 1, 0, "ServerConnect");

        StartCoroutine(session.send());
    }

    public void requestgetCreate(InvenFragmentItem item)
    {
        //creating event block back key event during server connect.
        ServerData.isBackKeyLock = true;

        // Sends the target ID, the discounted per-unit cost and the unit count. The back-key lock
        // set above is released at the top of ServerConnect or in cancelHotTimeEndNowCallback.
        ServerData.ServerLoading();

        Hashtable reqHash = new Hashtable();
        reqHash.Add("lang", ServerData.lang);
        reqHash.Add("svr", ServerData.svr);
        reqHash.Add("platform", ServerData.platform);
        reqHash.Add("uid", ServerData.uid);
        reqHash.Add("itemid", item.GetItemID());
        reqHash.Add("cost", currentCost);
        reqHash.Add("num", itemAmount);
        reqHash.Add("command", "combination");

        string hashJson = JsonFx.Json.JsonWriter.Serialize(reqHash);

        HTTPREQUEST.HttpRequest session = new HTTPREQUEST.HttpRequest(HttpUrlFactory.ITEM, gameObject, hashJson, 1, 0, "ServerConnect");

        StartCoroutine(session.send());

    }


    [SkipRename()]
    public void ServerConnect(string text)
    {
        // Every reply unlocks the back key and removes the loader before the command is
        // dispatched.
        ServerData.isBackKeyLock = false;

        ServerData.ServerLoadingDelete();

        string command;

        JToken json = JsonConvert.DeserializeObject<JToken>(text);
        command = json.Value<string>("command");
        switch (command)
        {
            case "load":
                // Runs before the slots are rebuilt so that the result slot can show what was just
                // made with the old itemAmount.
                RefreshItemInfo();
                evolveStoneDiscountRate = json.Value<float>("combinehottime_rate");
                // The server sends a percentage; dividing by 100 gives the fraction used in
                // RefreshCenterItemInfo.
                evolveStoneDiscountRate = evolveStoneDiscountRate / 100f;

                if (list != null)
                {
                    list.Clear();
                }

                list = json.Value<JArray>("list");

                // A fresh slot list is built before the counts from the new list are applied.
                resetItemDefaultInfo();

                initItemsInfo(list);


                UIGrid hotTimeGridTable = transform.FindChild("HotTimePanel/GridPanel/grid").GetComponent<UIGrid>();

                // Old hot-time buttons are removed on every load so they are not duplicated.
                ServerData.deleteItem(hotTimeGridTable.gameObject);


                string[] hotTimeKeys = { "combineFamily", "combine" };

                bool isFirstHotTimeCreateCheck = false;
                // Adds a button for each active hot-time model; the "combine" branch is guarded by
                // a flag so it adds at most one button.
                for (int i = 0; i < hotTimeKeys.Length; i++)
                {
                    HotTimeModel model = ServerData.getHotTimeModel(hotTimeKeys[i]);

                    if (model != null && model.isOn)
                    {
                        if (hotTimeKeys[i].Equals("combineFamily"))
                        {
                            GameObject limitItem = NGUITools.AddChild(
                                hotTimeGridTable.gameObject,
                                ResourceFactory.Load("prefabs/INTERFACE/hotTimeItemButton") as GameObject);

                            limitItem.GetComponent<HotTimeItemButton>().init(
                                model,
                                HotTimeItemButton.POPUP_ALIGN.RIGHT);
                        }
                        else
                        {
                            if (!isFirstHotTimeCreateCheck)
                            {
                                GameObject limitItem = NGUITools.AddChild(
                                    hotTimeGridTable.gameObject,
                                    ResourceFactory.Load("prefabs/INTERFACE/hotTimeItemButton") as GameObject);

                                limitItem.GetComponent<HotTimeItemButton>().init(
                                    model,
                                    HotTimeItemButton.POPUP_ALIGN.RIGHT);

                                isFirstHotTimeCreateCheck = true;
                            }
                        }
                    }
                }

                hotTimeGridTable.Reposition();


                // only evolve mode
                if (forCombine)
                {
                    // The lock was released by initItemsInfo just above, so OnClickEvolTab does
                    // not return early for that reason.
                    OnClickEvolTab();
                }

                break;
            case "create":
                // Reloads first; the lock is released only when that load reply is applied.
                requestLoad();

                // Gold is updated only when the reply carries a non-empty gold field.
                if (!string.IsNullOrEmpty(json.Value<string>("gold")))
                {
                    ServerData.gold = json.Value<long>("gold");
                    ServerData.refreshGoldNCash();
                }

                if (ServerData.isTapjoyOn)
                {
                    // Grade 10 marks an evolve-tab stone. The event key is built from a fixed
                    // prefix and a name chosen per ID; for E3000 the name stays null, so the key
                    // is just the prefix.
                    if (clickedItem.GetItemGrade() == 10) //승급석
                    {
                        string evolName = null;

                        switch (clickedItem.GetItemID())
                        {
                            case "E3001": evolName = "돌격"; break;
                            case "E3002": evolName = "방어"; break;
                            case "E3003": evolName = "마법"; break;
                            case "E3004": evolName = "사격"; break;
                            case "E3005": evolName = "지원"; break;
                        }

                        JToken token = json.Value<JToken>("tapjoygolddata");
                        string event_key = "승급석조합_" + evolName;
                        string parameter = TapjoyUnityManager.getGoldParameter(token);
                        TapjoyUnityManager.trackEvent("Currency", "골드", event_key, parameter, 0L);
                    }
                    else
                    {
                        JToken token = json.Value<JToken>("tapjoygolddata");
                        // Grade 0 gets one suffix and any other fragment grade gets the other.
                        string event_key = "파편조합" + (clickedItem.GetItemGrade() == 0 ? "_하급" : "_중급");
                        string parameter = TapjoyUnityManager.getGoldParameter(token);
                        TapjoyUnityManager.trackEvent("Currency", "골드", event_key, parameter, 0L);
                    }
                }

                if(parentDialog != null)
                {
                    parentDialog.requestOneUnitLoad();
                }

                // The popup gets the item just made and this dialog.
                GameObject complete = NGUITools.AddChild(ServerData.dialogPanel, ResourceFactory.Load("prefabs/InvenItem/fragmentsCompletePopup") as GameObject);
                complete.GetComponent<InvenFragmentResultPopup>().initItemInfo(clickedItem, this);


                break;
            case "hottimeEndNow":
                // Saved because the reload below runs RefreshItemInfo, which sets clickedItem to
                // null.
                hotTimeEndItem = clickedItem;
                requestLoad();

                if (parentDialog != null)
                {
                    parentDialog.requestOneUnitLoad();
                }

                string serverPrice = json.Value<string>("serverprice");


                // Confirming calls hotTimeEndNowCallback and cancelling calls
                // cancelHotTimeEndNowCallback, both by name; the server's price is passed on as a
                // string.
                ServerData.consumeDialog(gameObject, "hotTimeEndNowCallback", Lang.getString("CL00763"), "gold", serverPrice, Lang.getString("CL02377"), string.Empty, "cancelHotTimeEndNowCallback");
                break;

            case "error":
                LoadingBlock.SetActive(false);
                // On an error the lock is released so the player can try again.
                isPossableClicked = true;
                break;
        }
    }

    [SkipRename()]
    void hotTimeEndNowCallback()
    {
        // Resends the same combination with the saved item and the current itemAmount and
        // currentCost.
        clickedItem = hotTimeEndItem;
        requestgetCreate(clickedItem);
    }

    [SkipRename()]
    void cancelHotTimeEndNowCallback()
    {
        //UNBLOCK BACK KEY EVENT.
        ServerData.isBackKeyLock = false;

        // Removes the loader and reloads so the view and the parent unit dialog match the server
        // again.
        ServerData.ServerLoadingDelete();
        requestLoad();

        if (parentDialog != null)
        {
            parentDialog.requestOneUnitLoad();
        }
    }
}
