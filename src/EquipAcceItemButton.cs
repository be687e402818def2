/*
 * Inventory tile for one accessory or one upgrade gem, with a separate setup for each screen: init
 * for the inventory list, init_acceup or gemInit for the upgrade dialog, and init_sell for the
 * sell screen. The setup call decides which of parent, acceUpDlg and sellParent is set, and
 * clicked, release and Update branch on which of them is non-null. A press released before
 * ServerData.LONG_PRESS_DELAY counts as a click, while Update turns a longer press into the option
 * panel of the sell or upgrade parent. In the upgrade dialog a click toggles isSelect and
 * registers the item or gem with the dialog, and upgradeTweenStart with tweenCompleteCallback
 * animates a used tile before it is destroyed.
 */
using JsonFx.Json;
using System;
using EVNEREN;
using HTTPREQUEST;
using UnityEngine;
using Beebyte.Obfuscator;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class EquipAcceItemButton : MonoBehaviour
{
    #region Variables
    private UISprite itemSprite;
    private UISprite starSprite;
    private UILabel levelLabel;
    private GameObject selectedSprite;
    private GameObject sellSelectedSprite;
    private GameObject lockSprite;
    private UISprite outline;

    /// <summary>
    /// Set by each item setup and reset to null when the item id is null; gemInit never sets it, so
    /// gem tiles have a null model.
    /// </summary>
    public InvenAccessoryModel model;
    private int myindx;
    private InvenEquipDialogManager parent;
    private EquipItemUpDialog acceUpDlg;
    private GameObject typeCheck;
    /// <summary>
    /// True only after gemInit; init_acceup sets it back to false.
    /// </summary>
    private bool isGemButton;
    private string gemItemId;
    /// <summary>
    /// Whether this tile's serverid is in the sell list, so repeated clicks alternate between
    /// adding and removing it.
    /// </summary>
    private bool thisSell;
    private EquipItemSellManager sellParent;
    private UILabel Gemcount;
    /// <summary>
    /// Selection in the upgrade dialog, flipped by clicked and composeChangeSelect and read by
    /// Update for the stone count.
    /// </summary>
    public bool isSelect;
    private int gemCount;
    /// <summary>
    /// Set when gemInit receives the item id "E5005"; nothing here sets it back to false.
    /// </summary>
    private bool isAcceUpGem;
    
    /// <summary>
    /// Long-press state: press starts it, Update adds frame time while it is set, and release, drag
    /// or a completed long press clear it.
    /// </summary>
    private bool isPress;
    private float pressTime;
    /// <summary>
    /// Starts at zero and is changed only in OnDrag.
    /// </summary>
    private Vector3 currentPosition;
    #endregion
    #region Mono Callbacks
    private void Awake()
    {
        outline = transform.FindChild("SpriteBG/Sprite_outline").GetComponent<UISprite>();
        itemSprite = transform.FindChild("SpriteBG/itemSprite").GetComponent<UISprite>();
        starSprite = transform.FindChild("StarSprite/star").GetComponent<UISprite>();
        levelLabel = transform.FindChild("LabelPanel/Level").GetComponent<UILabel>();
        typeCheck = transform.FindChild("typeCheckPanel").gameObject;
        selectedSprite = transform.FindChild("SelectPanel").gameObject;
        sellSelectedSprite = transform.FindChild("SellSelectPanel").gameObject;
        Gemcount = transform.FindChild("LabelPanel/gemcount").GetComponent<UILabel>();
        lockSprite = transform.FindChild("LockPanel").gameObject;
    }
    /// <summary>
    /// Runs when the tween item finishes: the dialog is told first, then this tile's GameObject is
    /// destroyed.
    /// </summary>
    [SkipRename]
    public void tweenCompleteCallback()
    {
        acceUpDlg.tweenCompleteCallback(this);
        GameObject.Destroy(gameObject);    
    }

    /// <summary>
    /// Spawns the tween copy at the item sprite's world position with z lowered by 0.01; a gem has
    /// no model, so it passes grade 1.
    /// </summary>
    public void upgradeTweenStart(Vector3 targetGlobalPos)
    {
        GameObject obj = NGUITools.AddChild(acceUpDlg.getTweenItemParent(),ResourceFactory.Load("prefabs/InvenItem/InvenAcceItemTweenItem") as GameObject);
        Vector3 vec = itemSprite.transform.position;
        vec.z -= 0.01f;
        obj.transform.position = vec;
        if(!isGemButton)
        {
            obj.GetComponent<InvenAcceItemTweenItem>().init(gameObject,levelLabel.text,model.grade,itemSprite.spriteName,targetGlobalPos);
        }
        else
        {
            obj.GetComponent<InvenAcceItemTweenItem>().init(gameObject,levelLabel.text,1,itemSprite.spriteName,targetGlobalPos);
        }
    }
    #endregion
    #region Other Logics
    /// <summary>
    /// Draws like init but is tied to the upgrade dialog, reaching the selected hero through
    /// acceupDlg.equipBaseInfoPaent.parent.parent; model must not be null because its itemid is
    /// read first.
    /// </summary>
    public void init_acceup(InvenAccessoryModel model, EquipItemUpDialog acceupDlg)
    {
        this.model = model;
        string itemId = model.itemid;
        acceUpDlg = acceupDlg;
        
        if(itemId != null)
        {
            itemSprite.atlas = ServerData.changeStringToAtlas(model.itemid);
            itemSprite.spriteName = model.itemid + model.grade;
            starSprite.spriteName = "Star" + model.grade;
            // At or above ACCESSORYMAXLEVEL the label reads "MAX", above 0 it reads "+level"
            // (level 3 gives "+3"), otherwise it is empty.
            if(model.level >= ServerData.ACCESSORYMAXLEVEL)
            {
                levelLabel.text = "MAX";
            }
            else if(model.level >0)
            {
                levelLabel.text = "+" + model.level;
            }
            else
            {
                levelLabel.text = string.Empty;
            }
            // A type 4 item whose weaponType differs from the selected hero's shows the type-check
            // panel; nothing here hides it again.
            if(acceupDlg.equipBaseInfoPaent.parent.parent.nowSelectHeroModel != null 
            && model.type ==  4 && model.weaponType != acceupDlg.equipBaseInfoPaent.parent.parent.nowSelectHeroModel.weaponType)
            {
                typeCheck.SetActive(true);
            }
            
            outline.spriteName = ServerData.getItemGradeFrame(model.itemid);
            if(model.itemLock)
            {
                lockSprite.SetActive(true);
            }
            else
            {
                lockSprite.SetActive(false);
            }
        }
        else
        {
            this.model = null;
            itemSprite.spriteName = "default";
        }
        isGemButton = false;
    }
    /// <summary>
    /// Sell-screen setup; setting sellParent makes clicks toggle sell-list membership and long
    /// presses open the sell option panel.
    /// </summary>
    public void init_sell(InvenAccessoryModel model, EquipItemSellManager sellParent)
    {
        this.model = model;
        string itemId = model.itemid;
        this.sellParent = sellParent;
        if(itemId != null)
        {
            itemSprite.atlas = ServerData.changeStringToAtlas(model.itemid);
            itemSprite.spriteName = model.itemid + model.grade;
            starSprite.spriteName = "Star" + model.grade;
            if(model.level >= ServerData.ACCESSORYMAXLEVEL)
            {
                levelLabel.text = "MAX";
            }
            else if(model.level >0)
            {
                levelLabel.text = "+" + model.level;
            }
            else
            {
                levelLabel.text = string.Empty;
            }
            outline.spriteName = ServerData.getItemGradeFrame(model.itemid);
            if(model.itemLock)
            {
                lockSprite.SetActive(true);
            }
            else
            {
                lockSprite.SetActive(false);
            }
        }
        else
        {
            this.model = null;
            itemSprite.spriteName = "default";
        }
    }
    /// <summary>
    /// Inventory-list setup; without a parent there is no weapon-type check and clicks open no
    /// detail view.
    /// </summary>
    public void init(InvenAccessoryModel model, int indx, InvenEquipDialogManager parent = null)
    {
        this.model = model;
        string itemId = model.itemid;
        this.myindx = indx;
        this.parent = parent;
        
        if(itemId != null)
        {
            itemSprite.atlas = ServerData.changeStringToAtlas(model.itemid);
            itemSprite.spriteName = model.itemid + model.grade;
            starSprite.spriteName = "Star" + model.grade;
            if(model.level >= ServerData.ACCESSORYMAXLEVEL)
            {
                levelLabel.text = "MAX";
            }
            else if(model.level >0)
            {
                levelLabel.text = "+" + model.level;
            }
            else
            {
                levelLabel.text = string.Empty;
            }
            if(parent != null && parent.nowSelectHeroModel != null 
            && model.type ==  4 && model.weaponType != parent.nowSelectHeroModel.weaponType)
            {
                typeCheck.SetActive(true);
            }
            outline.spriteName = ServerData.getItemGradeFrame(model.itemid);
            if(model.itemLock)
            {
                lockSprite.SetActive(true);
            }
            else
            {
                lockSprite.SetActive(false);
            }
        }
        else
        {
            this.model = null;
            itemSprite.spriteName = "default";
        }
    }
    /// <summary>
    /// Gem tile: no model is set, the star is hidden and the count label shown; a null itemId makes
    /// the Equals call throw.
    /// </summary>
    public void gemInit(EquipItemUpDialog unitAcceParent, string itemId, int count)
    {
        acceUpDlg = unitAcceParent;
        gemItemId = itemId;
        gemCount = count;
        
        if(itemId.Equals("E5005"))
        {
            isAcceUpGem = true;
        }
        
        itemSprite.atlas = ServerData.changeStringToAtlas(gemItemId);
        itemSprite.spriteName = gemItemId;
        starSprite.gameObject.SetActive(false);
        levelLabel.text = string.Empty;
        Gemcount.gameObject.SetActive(true);
        Gemcount.text = count.ToString();
        
        isGemButton = true;
    }
    [SkipRename]
    private void press()
    {
        isPress = true;
        pressTime = 0.0f;
    }
    /// <summary>
    /// A release before LONG_PRESS_DELAY counts as a click; after a long press Update has already
    /// cleared isPress, so the release does nothing.
    /// </summary>
    [SkipRename]
    private void release()
    {
        if(isPress && pressTime < ServerData.LONG_PRESS_DELAY)
        {
            clicked();
            resetPress();
            if(this.sellParent != null)
            {
                sellParent.disableOptionPanel();
            }
        }
    }
    /// <summary>
    /// Cancels the pending press when the delta's y is 5 or more away from the stored y, then
    /// stores the tile's local position.
    /// </summary>
    [SkipRename]
    private void OnDrag(Vector2 delta)
    {
        if(delta.y - 5.0f >= currentPosition.y|| delta.y+5.0f <=currentPosition.y)
        {
            resetPress();
            currentPosition = transform.localPosition;
        }
    }
    private void setUpGemLabel(int count)
    {
        Gemcount.text = count.ToString();
    }
    /// <summary>
    /// The upgrade stone shows the dialog's acceUpstoneCount while selected and the gemInit count
    /// otherwise, and returns early, so it never opens an option panel.
    /// </summary>
    private void Update()
    {
        if(isAcceUpGem)
        {
            if(isSelect)
            {
                setUpGemLabel(acceUpDlg.acceUpstoneCount);
            }
            else
            {
                setUpGemLabel(gemCount);
            }
            return;
        }
        // Long presses count only once the tutorial is complete; when the delay is reached the
        // option panel opens and isPress is cleared so it opens once per press.
        if(this.sellParent != null && isPress && TutorialManager.tutorialmanager.getTutorialComplete())
        {
            float s = 0.0f;
            
            pressTime +=Time.deltaTime;
            if(pressTime >=ServerData.LONG_PRESS_DELAY || s > 1.0f)
            {
                sellParent.setOptionPanel(model);
                isPress = false;
            }
        }
        if(this.acceUpDlg != null && isPress && TutorialManager.tutorialmanager.getTutorialComplete())
        {
            float s = 0.0f;
            
            pressTime +=Time.deltaTime;
            if(pressTime >=ServerData.LONG_PRESS_DELAY || s > 1.0f)
            {
                acceUpDlg.setOptionPanel(model);
                isPress = false;
            }
        }
    }
    [SkipRename]
    private void resetPress()
    {
        isPress = false;
        pressTime = 0.0f;
    }
    /// <summary>
    /// The upgrade-dialog, inventory-list and sell-screen branches run one after another, so every
    /// one whose parent is set takes effect.
    /// </summary>
    [SkipRename]
    public void clicked()
    {
        // Clicks are ignored while the dialog reports that it is processing.
        if(acceUpDlg != null && !acceUpDlg.getIsProcessingNow())
        {
            isSelect = !isSelect;
            // In UPGRADE mode the upgrade button is locked first, and each rejected selection and
            // each deselection releases it again.
            if(acceUpDlg.type == EquipItemUpDialog.ACC_UP_TYPE.UPGRADE)
            {
                //acceupbtn lock
                acceUpDlg.SetAccUpButtonLock();
                if(isSelect)
                {
                    if(!isGemButton)
                    {
                        // When the dialog already has a max-level registration, the selection is
                        // undone and a toast shown.
                        if(acceUpDlg.isMaxLevelRegistered())
                        {
                            isSelect = !isSelect;
                            ServerData.showToast(Lang.getString("CL00294"));
                            acceUpDlg.releaseButtonLock();
                            return;
                        }
                        acceUpDlg.registerItemSelected_equip(this,true);
                    }
                    else
                    {
                        if(acceUpDlg.isMaxLevelRegistered())
                        {
                            isSelect = !isSelect;
                            ServerData.showToast(Lang.getString("CL00294"));
                            acceUpDlg.releaseButtonLock();
                            return;
                        }
                        acceUpDlg.OnUpgradeStone(this);
                    }
                }
                else
                {
                    acceUpDlg.releaseButtonLock();
                    if(!isGemButton)
                    {
                        acceUpDlg.registerItemSelected_equip(this,false);
                    }
                    else
                    {
                        acceUpDlg.UnregisterUpStoneAll();
                    }
                }
                changeSelect();
            }
            else
            {
                // Other modes keep a single compose item: a new selection deselects the previous
                // one via composeChangeSelect, then the needed gold is recalculated for the mode.
                if(isSelect)
                {
                    selectedSprite.SetActive(true);
                    if(acceUpDlg.composeItem_equip != null)
                    {
                        acceUpDlg.composeItem_equip.composeChangeSelect();
                    }
                    acceUpDlg.composeItem_equip = this;
                    if(acceUpDlg.type == EquipItemUpDialog.ACC_UP_TYPE.EVOLVE)
                    {
                        acceUpDlg.getEvolveNeedGold();
                    }
                    else if(acceUpDlg.type == EquipItemUpDialog.ACC_UP_TYPE.TRADE)
                    {
                        acceUpDlg.getTradeNeedGold();
                    }
                    else
                    {
                        acceUpDlg.getEmptyGold();
                    }
                }
                else
                {
                    acceUpDlg.releaseButtonLock();
                    selectedSprite.SetActive(false);
                    acceUpDlg.composeItem_equip = null;
                    acceUpDlg.getEmptyGold();
                }
                changeSelect();
            }
        }
        // Opens the detail view for this tile's index unless the parent is in sell mode.
        if(parent != null && !parent.isSell)
        {
            parent.OnAcceDetail(myindx);
            CCLog.Log("input Clicked command on EquipAcceItemButton");
        }
        if(this.sellParent != null)
        {
            if(thisSell)
            {
                sellSelectedSprite.SetActive(false);
                sellParent.subSellList(model.serverid);
                thisSell = false;
            }
            else
            {
                sellSelectedSprite.SetActive(true);
                sellParent.addSellList(model.serverid);
                thisSell = true;
            }
        }
    }
    /// <summary>
    /// Returns isGemButton, true only for tiles set up by gemInit.
    /// </summary>
    public bool getIsGetmButton()
    {
        return isGemButton;
    }
    public string getGemItemId()
    {
        return gemItemId;
    }
    /// <summary>
    /// Flips isSelect without telling the dialog; clicked uses it to deselect the previous compose
    /// item.
    /// </summary>
    [SkipRename]
    public void composeChangeSelect()
    {
        isSelect = !isSelect;
        if(isSelect)
        {
            selectedSprite.SetActive(true);
        }
        else
        {
            selectedSprite.SetActive(false);
        }
    }
    /// <summary>
    /// Makes the selection sprite match isSelect.
    /// </summary>
    [SkipRename]
    public void changeSelect()
    {
        if(isSelect)
        {
            selectedSprite.SetActive(true);
        }
        else
        {
            selectedSprite.SetActive(false);
        }
    }
    #endregion
}
