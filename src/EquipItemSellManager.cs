/*
 * Builds and runs a panel for choosing accessory items to sell. init fills a grid with one button
 * per unlocked item on a 100-item page of the list, and the buttons then call addSellList or
 * subSellList as the player picks or drops items. The selection is kept twice: in a JArray that is
 * handed to the parent, and in a List<long> that is used for removals. After each change, the gold
 * total and the special flag are recomputed by looking each id up in ServerData.myInvenAcceHash.
 * Each tab, page, slot and sell handler forwards to the parent InvenEquipDialogManager and then
 * destroys this panel, and Awake must run before init, which uses the cached references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using EVNEREN;

public class EquipItemSellManager : MonoBehaviour
{
    /// <summary>
    /// Dialog that owns this panel, assigned in init; setPageButton, setSubpanel, setSlotLabel and
    /// every button handler read it, so they need init to have run first.
    /// </summary>
    private InvenEquipDialogManager parent;
    /// <summary>
    /// Full accessory list as passed to init; init reads only one 100-entry slice of it.
    /// </summary>
    private JArray accelist;

    private GameObject gridObj;
    private UIGrid grid;

    private UILabel goldLabel;
    /// <summary>
    /// Same ids as sellList, in the same order, kept as longs so subSellList can find and remove an
    /// id by value and then rebuild sellList from it.
    /// </summary>
    private List<long> tempSellList = new List<long>();
    /// <summary>
    /// Selected server ids, handed as this same JArray instance to the parent in sellclicked.
    /// </summary>
    private JArray sellList = new JArray();
    /// <summary>
    /// Gold for the current selection, rebuilt from zero by calculateGoldandSetLabel on every
    /// change.
    /// </summary>
    private int sellGold;
    /// <summary>
    /// True when any selected item has level above 0 or grade 4 or higher; recomputed by
    /// checkSpeicalEquiment and passed to the parent on sell.
    /// </summary>
    private bool isSpecial = false;
    private UILabel allLabel;
    private UILabel redLabel;
    private UILabel blueLabel;
    private UILabel yellowLabel;

    private UISprite allSprite;
    private UISprite redSprite;
    private UISprite blueSprite;
    private UISprite yellowSprite;

    private UILabel slotCountLabel;
    private GameObject optionPanel;
    /// <summary>
    /// Row i of this list and row i of stateValueLabelList form one name/value pair; Awake fills
    /// seven rows, which caps how many stat lines setOptionPanel can show.
    /// </summary>
    private BetterList<UILabel> stateLabelList;
    private BetterList<UILabel> stateValueLabelList;

    private UILabel equiplabel;

    private GameObject skillPanel;
    private UISprite skillSprite;
    private UILabel skillLabel;

    private UILabel conditionLabel;

    /// <summary>
    /// Label color of the selected tab in setSubpanel; enableColor below is used for the other
    /// three tabs.
    /// </summary>
    private Color activeColor = new Color(0.9647059f, 0.8117647f, 0.39215687f);
    private Color enableColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// Zero-based page index, so 0 to 4 map to page buttons 1 to 5.
    /// </summary>
    private int nowpage = 0;

    private GameObject page1SelObj;
    private GameObject page2SelObj;
    private GameObject page3SelObj;
    private GameObject page4SelObj;
    private GameObject page5SelObj;

    private GameObject page1LockObj;
    private GameObject page2LockObj;
    private GameObject page3LockObj;
    private GameObject page4LockObj;
    private GameObject page5LockObj;

    private GameObject page1PlusObj;
    private GameObject page2PlusObj;
    private GameObject page3PlusObj;
    private GameObject page4PlusObj;
    private GameObject page5PlusObj;

    private GameObject page1LockIconObj;
    private GameObject page2LockIconObj;
    private GameObject page3LockIconObj;
    private GameObject page4LockIconObj;
    private GameObject page5LockIconObj;


    /// <summary>
    /// Caches child objects by their hierarchy path. If a path is missing, FindChild returns null
    /// and the chained .gameObject or GetComponent call throws, so these paths must match the
    /// prefab.
    /// </summary>
    void Awake()
    {

        this.gridObj = this.transform.FindChild("GridPanel/Grid").gameObject;
        this.grid = this.transform.FindChild("GridPanel/Grid").GetComponent<UIGrid>();

        this.goldLabel = this.transform.FindChild("SellInfoPanel/SellLabel").GetComponent<UILabel>();
        this.slotCountLabel = this.transform.FindChild("ButtonPanel/SlotButton/countLabel").GetComponent<UILabel>();

        this.allSprite = this.transform.FindChild("TapButton/AllButton/sprite").GetComponent<UISprite>();
        this.redSprite = this.transform.FindChild("TapButton/WeaponButton/sprite").GetComponent<UISprite>();
        this.blueSprite = this.transform.FindChild("TapButton/CoatButton/sprite").GetComponent<UISprite>();
        this.yellowSprite = this.transform.FindChild("TapButton/AssistantButton/sprite").GetComponent<UISprite>();

        this.allLabel = this.transform.FindChild("TapButton/AllButton/label").GetComponent<UILabel>();
        this.redLabel = this.transform.FindChild("TapButton/WeaponButton/label").GetComponent<UILabel>();
        this.blueLabel = this.transform.FindChild("TapButton/CoatButton/label").GetComponent<UILabel>();
        this.yellowLabel = this.transform.FindChild("TapButton/AssistantButton/label").GetComponent<UILabel>();

        this.optionPanel = this.transform.FindChild("OptionPanel").gameObject;
        this.stateLabelList = new BetterList<UILabel>();
        this.stateValueLabelList = new BetterList<UILabel>();
        // Rows State1 to State7 and State1Value to State7Value are added in order, so list index 0
        // matches State1.
        var stateParent = this.optionPanel.transform.FindChild("State");


        this.stateLabelList.Add(stateParent.FindChild("State1").GetComponent<UILabel>());
        this.stateLabelList.Add(stateParent.FindChild("State2").GetComponent<UILabel>());
        this.stateLabelList.Add(stateParent.FindChild("State3").GetComponent<UILabel>());
        this.stateLabelList.Add(stateParent.FindChild("State4").GetComponent<UILabel>());
        this.stateLabelList.Add(stateParent.FindChild("State5").GetComponent<UILabel>());
        this.stateLabelList.Add(stateParent.FindChild("State6").GetComponent<UILabel>());
        this.stateLabelList.Add(stateParent.FindChild("State7").GetComponent<UILabel>());

        this.stateValueLabelList.Add(stateParent.FindChild("State1Value").GetComponent<UILabel>());
        this.stateValueLabelList.Add(stateParent.FindChild("State2Value").GetComponent<UILabel>());
        this.stateValueLabelList.Add(stateParent.FindChild("State3Value").GetComponent<UILabel>());
        this.stateValueLabelList.Add(stateParent.FindChild("State4Value").GetComponent<UILabel>());
        this.stateValueLabelList.Add(stateParent.FindChild("State5Value").GetComponent<UILabel>());
        this.stateValueLabelList.Add(stateParent.FindChild("State6Value").GetComponent<UILabel>());
        this.stateValueLabelList.Add(stateParent.FindChild("State7Value").GetComponent<UILabel>());

        this.skillPanel = this.transform.FindChild("OptionPanel/SkillPanel").gameObject;
        this.skillSprite = this.transform.FindChild("OptionPanel/SkillPanel/SkillSprite").GetComponent<UISprite>();
        this.skillLabel = this.transform.FindChild("OptionPanel/SkillPanel/SpecialOptionLabel").GetComponent<UILabel>();

        this.conditionLabel = this.transform.FindChild("OptionPanel/SkillPanel/ConditionLabel").GetComponent<UILabel>();
        this.equiplabel = this.transform.FindChild("LabelPanel/EquipLabel").GetComponent<UILabel>();

        // Five buttons each have a select marker and a lock panel, and the lock panel holds a plus
        // icon and a lock icon; setPageButton and setPageNum toggle these.
        this.page1SelObj = this.transform.FindChild("ButtonPanel/PageButton1/SelectPanel").gameObject;
        this.page2SelObj = this.transform.FindChild("ButtonPanel/PageButton2/SelectPanel").gameObject;
        this.page3SelObj = this.transform.FindChild("ButtonPanel/PageButton3/SelectPanel").gameObject;
        this.page4SelObj = this.transform.FindChild("ButtonPanel/PageButton4/SelectPanel").gameObject;
        this.page5SelObj = this.transform.FindChild("ButtonPanel/PageButton5/SelectPanel").gameObject;




        this.page1LockObj = this.transform.FindChild("ButtonPanel/PageButton1/LockPanel").gameObject;
        this.page2LockObj = this.transform.FindChild("ButtonPanel/PageButton2/LockPanel").gameObject;
        this.page3LockObj = this.transform.FindChild("ButtonPanel/PageButton3/LockPanel").gameObject;
        this.page4LockObj = this.transform.FindChild("ButtonPanel/PageButton4/LockPanel").gameObject;
        this.page5LockObj = this.transform.FindChild("ButtonPanel/PageButton5/LockPanel").gameObject;

        this.page1PlusObj = this.transform.FindChild("ButtonPanel/PageButton1/LockPanel/plusicon").gameObject;
        this.page2PlusObj = this.transform.FindChild("ButtonPanel/PageButton2/LockPanel/plusicon").gameObject;
        this.page3PlusObj = this.transform.FindChild("ButtonPanel/PageButton3/LockPanel/plusicon").gameObject;
        this.page4PlusObj = this.transform.FindChild("ButtonPanel/PageButton4/LockPanel/plusicon").gameObject;
        this.page5PlusObj = this.transform.FindChild("ButtonPanel/PageButton5/LockPanel/plusicon").gameObject;


        this.page1LockIconObj = this.transform.FindChild("ButtonPanel/PageButton1/LockPanel/lockicon").gameObject;
        this.page2LockIconObj = this.transform.FindChild("ButtonPanel/PageButton2/LockPanel/lockicon").gameObject;
        this.page3LockIconObj = this.transform.FindChild("ButtonPanel/PageButton3/LockPanel/lockicon").gameObject;
        this.page4LockIconObj = this.transform.FindChild("ButtonPanel/PageButton4/LockPanel/lockicon").gameObject;
        this.page5LockIconObj = this.transform.FindChild("ButtonPanel/PageButton5/LockPanel/lockicon").gameObject;
    }

    /// <summary>
    /// Page 1 is always shown unlocked. For page p (2 to 5), ServerData.accessoryMaxPage is
    /// compared with p - 2: a greater value unlocks the page. An equal value shows the plus icon
    /// when nowSlot equals maxslot and the lock icon otherwise. A smaller value shows the lock
    /// icon. For example, with accessoryMaxPage 1 and a full inventory, page 2 is open, page 3
    /// shows the plus icon, and pages 4 and 5 show the lock icon. The method only deactivates
    /// objects, so it relies on the prefab's initial active state.
    /// </summary>
    private void setPageButton()
    {
        this.page1LockObj.SetActive(false);
        this.page1SelObj.SetActive(true);

        int maxslot = parent.getMaxSlot();
        int nowSlot = parent.getNowSlot();


        // Each branch hides one of the three parts: the whole lock panel, just the lock icon
        // (leaving the plus), or just the plus (leaving the lock).
        if (ServerData.accessoryMaxPage > 0)
        {
            this.page2LockObj.SetActive(false);
        }
        else if (ServerData.accessoryMaxPage == 0 && nowSlot == maxslot)
        {
            this.page2LockIconObj.SetActive(false);
        }
        else
        {
            this.page2PlusObj.SetActive(false);
        }

        if (ServerData.accessoryMaxPage > 1)
        {
            this.page3LockObj.SetActive(false);
        }
        else if (ServerData.accessoryMaxPage == 1 && nowSlot == maxslot)
        {
            this.page3LockIconObj.SetActive(false);
        }
        else
        {
            this.page3PlusObj.SetActive(false);
        }

        if (ServerData.accessoryMaxPage > 2)
        {
            this.page4LockObj.SetActive(false);
        }
        else if (ServerData.accessoryMaxPage == 2 && nowSlot == maxslot)
        {
            this.page4LockIconObj.SetActive(false);
        }
        else
        {
            this.page4PlusObj.SetActive(false);
        }

        if (ServerData.accessoryMaxPage > 3)
        {
            this.page5LockObj.SetActive(false);
        }
        else if (ServerData.accessoryMaxPage == 3 && nowSlot == maxslot)
        {
            this.page5LockIconObj.SetActive(false);
        }
        else
        {
            this.page5PlusObj.SetActive(false);
        }
    }

    /// <summary>
    /// Activates the select marker of the button for nowpage and deactivates the other four; a
    /// nowpage outside 0 to 4 leaves every marker off.
    /// </summary>
    private void setPageNum()
    {
        if (this.nowpage == 0)
        {
            this.page1SelObj.SetActive(true);
        }
        else
        {
            this.page1SelObj.SetActive(false);
        }
        if (this.nowpage == 1)
        {
            this.page2SelObj.SetActive(true);
        }
        else
        {
            this.page2SelObj.SetActive(false);
        }
        if (this.nowpage == 2)
        {
            this.page3SelObj.SetActive(true);
        }
        else
        {
            this.page3SelObj.SetActive(false);
        }
        if (this.nowpage == 3)
        {
            this.page4SelObj.SetActive(true);
        }
        else
        {
            this.page4SelObj.SetActive(false);
        }
        if (this.nowpage == 4)
        {
            this.page5SelObj.SetActive(true);
        }
        else
        {
            this.page5SelObj.SetActive(false);
        }
    }

    [Beebyte.Obfuscator.SkipRename]
    public void disableOptionPanel()
    {
        optionPanel.SetActive(false);
    }

    /// <summary>
    /// Fills stat rows in a fixed order: options 1 to 3, random options 1 and 2, the special
    /// option, then the unique option. Each present entry takes the next free row, so with option 2
    /// empty, option 3 lands in row 1. Seven rows exist, which is exactly enough when every entry
    /// is present. Rows left over are blanked. The panel is then shown, along with the skill
    /// section if the item has a skill description.
    /// </summary>
    public void setOptionPanel(InvenAccessoryModel item)
    {
        int index = 0;
        StringBuilder refiningValueSb = new StringBuilder();

        // Percent stats are printed with one decimal. When level is above 0, the increase is added
        // after an NGUI color tag, and the % sign comes last. For example, value 12.5 with
        // increase 2 gives "12.5[cffe14]+2.0%", while a flat stat of 30 with increase 5 gives
        // "30[cffe14]+5".
        if (!string.IsNullOrEmpty(item.option_id1))
        {
            string id = item.option_id1;
            string name = ServerData.changeStateName(id);
            float value = ServerData.changeStateValue(id, item.option1_value);
            float plusvalue = 0;

            bool isPercent = ServerData.statePercent(id);

            this.stateLabelList[index].color = Color.white;
            this.stateLabelList[index].text = name;

            refiningValueSb = new StringBuilder();

            if (isPercent)
            {
                refiningValueSb.Append(string.Format("{0:F1}", value));
            }
            else
            {
                refiningValueSb.Append(value);
            }

            if (item.level > 0)
            {
                plusvalue = ServerData.changeStateValue(id, item.option1_inc_value);
                refiningValueSb.Append("[cffe14]+");
                if (isPercent)
                {
                    refiningValueSb.Append((string.Format("{0:F1}", plusvalue)));
                }
                else
                {
                    refiningValueSb.Append(plusvalue);
                }
            }
            if (isPercent)
            {
                refiningValueSb.Append("%");
            }

            this.stateValueLabelList[index].color = Color.white;
            this.stateValueLabelList[index].text = refiningValueSb.ToString();


            index++;
        }
        if (!string.IsNullOrEmpty(item.option_id2))
        {

            string id = item.option_id2;
            string name = ServerData.changeStateName(id);
            float value = ServerData.changeStateValue(id, item.option2_value);
            float plusvalue = 0;
            bool isPercent = ServerData.statePercent(id);


            this.stateLabelList[index].color = Color.white;
            this.stateLabelList[index].text = name;

            refiningValueSb = new StringBuilder();

            if (isPercent)
            {
                refiningValueSb.Append(string.Format("{0:F1}", value));
            }
            else
            {
                refiningValueSb.Append(value);
            }

            if (item.level > 0)
            {
                plusvalue = ServerData.changeStateValue(id, item.option2_inc_value);
                refiningValueSb.Append("[cffe14]+");
                if (isPercent)
                {
                    refiningValueSb.Append((string.Format("{0:F1}", plusvalue)));
                }
                else
                {
                    refiningValueSb.Append(plusvalue);
                }
            }
            if (isPercent)
            {
                refiningValueSb.Append("%");
            }

            this.stateValueLabelList[index].color = Color.white;
            this.stateValueLabelList[index].text = refiningValueSb.ToString();


            index++;
        }
        if (!string.IsNullOrEmpty(item.option_id3))
        {

            string id = item.option_id3;
            string name = ServerData.changeStateName(id);
            float value = ServerData.changeStateValue(id, item.option3_value);
            float plusvalue = 0;
            bool isPercent = ServerData.statePercent(id);


            this.stateLabelList[index].color = Color.white;
            this.stateLabelList[index].text = name;

            refiningValueSb = new StringBuilder();

            if (isPercent)
            {
                refiningValueSb.Append(string.Format("{0:F1}", value));
            }
            else
            {
                refiningValueSb.Append(value);
            }

            if (item.level > 0)
            {
                plusvalue = ServerData.changeStateValue(id, item.option3_inc_value);
                refiningValueSb.Append("[cffe14]+");

                if (isPercent)
                {
                    refiningValueSb.Append((string.Format("{0:F1}", plusvalue)));
                }
                else
                {
                    refiningValueSb.Append(plusvalue);
                }
            }
            if (isPercent)
            {
                refiningValueSb.Append("%");
            }


            this.stateValueLabelList[index].color = Color.white;
            this.stateValueLabelList[index].text = refiningValueSb.ToString();


            index++;
        }
        // NGUI color tag placed in front of both the name and the value of the two random-option
        // rows.
        string firstroll = "[A1DB00]";
        if (!string.IsNullOrEmpty(item.random_option1))
        {
            string id = item.random_option1;
            string name = ServerData.changeStateName(id);
            float value = ServerData.changeStateValue(id, item.random_option1_value);
            bool isPercent = ServerData.statePercent(id);

            this.stateLabelList[index].color = Color.white;
            this.stateLabelList[index].text = firstroll + name;

            refiningValueSb = new StringBuilder();

            // Random options show no increase part, so the % follows the value directly, as in
            // "7.5%".
            if (isPercent)
            {
                refiningValueSb.Append(string.Format("{0:F1}", value));
                refiningValueSb.Append("%");
            }
            else
            {
                refiningValueSb.Append(value);
            }

            this.stateValueLabelList[index].color = Color.white;
            this.stateValueLabelList[index].text = firstroll + refiningValueSb.ToString();
            index++;
        }

        if (!string.IsNullOrEmpty(item.random_option2))
        {
            string id = item.random_option2;
            string name = ServerData.changeStateName(id);
            float value = ServerData.changeStateValue(id, item.random_option2_value);
            bool isPercent = ServerData.statePercent(id);

            this.stateLabelList[index].color = Color.white;
            this.stateLabelList[index].text = firstroll + name;

            refiningValueSb = new StringBuilder();

            if (isPercent)
            {
                refiningValueSb.Append(string.Format("{0:F1}", value));
                refiningValueSb.Append("%");
            }
            else
            {
                refiningValueSb.Append(value);
            }

            this.stateValueLabelList[index].color = Color.white;
            this.stateValueLabelList[index].text = firstroll + refiningValueSb.ToString();
            index++;
        }


        // The special option is shown only when it has an id and at least one of the six s_unitid
        // fields is non-empty.
        if (!string.IsNullOrEmpty(item.s_option_id))
        {
            if (!string.IsNullOrEmpty(item.s_unitid_1) || !string.IsNullOrEmpty(item.s_unitid_2) || !string.IsNullOrEmpty(item.s_unitid_3) ||
                !string.IsNullOrEmpty(item.s_unitid_4) || !string.IsNullOrEmpty(item.s_unitid_5) || !string.IsNullOrEmpty(item.s_unitid_6))
            {


                string id = item.s_option_id;
                string name = ServerData.changeStateName(id);
                float value = ServerData.changeStateValue(id, item.s_option_value);
                bool isPercent = ServerData.statePercent(id);

                //special COlor
                this.stateLabelList[index].color = Color.white;
                // The color comes from an NGUI tag in the text, while the label's own color is set
                // to white.
                this.stateLabelList[index].text = "[FFF700FF]" + name;

                refiningValueSb = new StringBuilder();

                if (isPercent)
                {
                    refiningValueSb.Append(string.Format("{0:F1}", value));
                    refiningValueSb.Append("%");
                }
                else
                {
                    refiningValueSb.Append(value);
                }

                this.stateValueLabelList[index].text = "[FFF700FF]" + refiningValueSb.ToString();

                index++;
            }
        }

        // Shown only when unique_option_enable is exactly 1. Unlike the other rows, the color
        // comes from the label color (red) rather than a text tag.
        if (item.unique_option_enable == 1)
        {
            string id = item.unique_option_id;
            string name = ServerData.changeStateName(id);
            float value = ServerData.changeStateValue(id, item.unique_option_value);
            bool isPercent = ServerData.statePercent(id);

            this.stateLabelList[index].color = Color.red;
            this.stateLabelList[index].text = name;

            refiningValueSb = new StringBuilder();

            if (isPercent)
            {
                refiningValueSb.Append(string.Format("{0:F1}", value));
                refiningValueSb.Append("%");
            }
            else
            {
                refiningValueSb.Append(value);
            }

            this.stateValueLabelList[index].color = Color.red;
            this.stateValueLabelList[index].text = refiningValueSb.ToString();
            index++;
        }



        // Clears the text of any unused rows so values from an item shown earlier do not remain;
        // the row colors are left as they were.
        if (index < this.stateLabelList.size)
        {
            for (int i = index; i < this.stateLabelList.size; i++)
            {
                this.stateLabelList[i].text = string.Empty;
                this.stateValueLabelList[i].text = string.Empty;
            }

        }

        optionPanel.SetActive(true);


        // The skill value and success rate are multiplied by 100 before formatting, so 0.15
        // becomes "15", while the duration is passed unchanged. The three strings fill the
        // placeholders of the description through LangFormatString.buffFormatString.
        if (!string.IsNullOrEmpty(item.skillOptionDesc))
        {
            skillPanel.SetActive(true);
            skillSprite.spriteName = item.skillicon;
            skillLabel.text = LangFormatString.buffFormatString(item.skillOptionDesc, new string[] { (item.skillOptionValue * 100).ToString(), item.skillOptionDuration.ToString(), (item.skillOptionSuccessRate * 100).ToString() });
        }
        else
        {
            skillPanel.SetActive(false);
        }
    }

    #region 템 갯수 상자 채우기 이니시
    /// <summary>
    /// Shows a 100-item slice of accelist. For example, page 2 covers indices 200 to 299, cut to
    /// 200 to 249 when the list holds 250 items; a page past the end adds nothing. Locked items are
    /// skipped, so a page can show fewer than 100 buttons. Each button gets init_sell with this
    /// panel, which is how it reaches addSellList and subSellList.
    /// </summary>
    public void init(JArray accelist, InvenEquipDialogManager parent, int page = 0)
    {
        this.parent = parent;
        this.accelist = accelist;
        GameObject obj = ResourceFactory.Load("prefabs/InvenItem/EquipAcceItemButton") as GameObject;
        int startIndex = page * 100;
        int endIndex = (page + 1) * 100;
        this.nowpage = page;
        if (endIndex > accelist.Count)
        {
            endIndex = accelist.Count;
        }

        for (int i = startIndex; i < endIndex; i++)
        {
            InvenAccessoryModel model = new InvenAccessoryModel(accelist[i]);

            if (model.itemLock)
            {
                continue;
            }

            EquipAcceItemButton itemButton = NGUITools.AddChild(gridObj, obj).GetComponent<EquipAcceItemButton>();
            itemButton.init_sell(model, this);
        }

        // The label is reset after the buttons are added. The grid is then laid out, and the page,
        // slot and tab visuals are set from the parent's state.
        this.goldLabel.text = "0";
        this.grid.Reposition();
        this.setPageButton();
        this.setSlotLabel();
        this.setPageNum();
        this.transform.localPosition = new Vector3(345, 36);
        this.StartCoroutine(this.setSubpanel());
    }
    /// <summary>
    /// Waits at least one frame via WaitForSeconds before reading parent.currentType. Then, for
    /// type 0 to 3, it gives the All, Weapon, Coat or Assistant tab the SubTap2 sprite and
    /// activeColor, and sets the rest to SubTap1 and enableColor; any other type leaves the tabs
    /// unchanged.
    /// </summary>
    IEnumerator setSubpanel()
    {
        yield return new WaitForSeconds(0.001f);
        if (parent.currentType == 0)
        {
            allSprite.spriteName = "SubTap2";
            redSprite.spriteName = "SubTap1";
            blueSprite.spriteName = "SubTap1";
            yellowSprite.spriteName = "SubTap1";

            allLabel.color = activeColor;
            redLabel.color = enableColor;
            blueLabel.color = enableColor;
            yellowLabel.color = enableColor;
        }

        else if (parent.currentType == 1)
        {
            allSprite.spriteName = "SubTap1";
            redSprite.spriteName = "SubTap2";
            blueSprite.spriteName = "SubTap1";
            yellowSprite.spriteName = "SubTap1";

            allLabel.color = enableColor;
            redLabel.color = activeColor;
            blueLabel.color = enableColor;
            yellowLabel.color = enableColor;
        }

        else if (parent.currentType == 2)
        {
            allSprite.spriteName = "SubTap1";
            redSprite.spriteName = "SubTap1";
            blueSprite.spriteName = "SubTap2";
            yellowSprite.spriteName = "SubTap1";

            allLabel.color = enableColor;
            redLabel.color = enableColor;
            blueLabel.color = activeColor;
            yellowLabel.color = enableColor;
        }
        else if (parent.currentType == 3)
        {
            allSprite.spriteName = "SubTap1";
            redSprite.spriteName = "SubTap1";
            blueSprite.spriteName = "SubTap1";
            yellowSprite.spriteName = "SubTap2";

            allLabel.color = enableColor;
            redLabel.color = enableColor;
            blueLabel.color = enableColor;
            yellowLabel.color = activeColor;
        }

        // When parent.nowTapEquip is false, the three tab captions and the equip label are all
        // replaced from Lang keys; otherwise only the equip label changes.
        if (!parent.nowTapEquip)
        {
            this.redLabel.text = Lang.getString("CL00341", false);
            this.blueLabel.text = Lang.getString("CL00342", false);
            this.yellowLabel.text = Lang.getString("CL00343", false);
            this.equiplabel.text = Lang.getString("CL02940", false);
        }
        else
        {
            this.equiplabel.text = Lang.getString("CL01851", false);
        }
    }
    /// <summary>
    /// Writes the parent's item count against ServerData.accessoryMaxInven, for example "37 / 100".
    /// </summary>
    public void setSlotLabel()
    {
        this.slotCountLabel.text = this.parent.invencount + " / " + ServerData.accessoryMaxInven;
    }
    #endregion

    #region 판매 액션
    /// <summary>
    /// Parses each stored JToken back to a long and looks it up in ServerData.myInvenAcceHash,
    /// adding its price; a lookup that does not yield an InvenAccessoryModel adds nothing. For
    /// example, two items priced 300 and 500 give "800".
    /// </summary>
    private void calculateGoldandSetLabel()
    {
        this.sellGold = 0;
        for (int i = 0; i < this.sellList.Count; i++)
        {
            InvenAccessoryModel model = ServerData.myInvenAcceHash[long.Parse(this.sellList[i].ToString())] as InvenAccessoryModel;

            if (model != null)
            {
                this.sellGold += model.price;
            }
        }

        this.goldLabel.text = this.sellGold.ToString();

        CCLog.Log("Sell Gold is : " + sellGold.ToString());
    }

    /// <summary>
    /// Called from an item button when it is selected. It appends the id to both collections so
    /// they stay in the same order, then refreshes the gold label and the special flag.
    /// </summary>
    public void addSellList(long serverid)
    {
        if (!this.sellList.Contains(serverid))
        {
            this.sellList.Add(serverid);
            this.tempSellList.Add(serverid);
            calculateGoldandSetLabel();
            this.checkSpeicalEquiment();
        }
    }

    /// <summary>
    /// An id that is not in tempSellList changes nothing. Otherwise the first match is removed and
    /// sellList is rebuilt from tempSellList, so selecting 5, 9 and 12 and then removing 9 leaves 5
    /// and 12 in both collections. Gold and the special flag are then recomputed.
    /// </summary>
    public void subSellList(long serverid)
    {
        if (this.tempSellList.Contains(serverid))
        {
            this.tempSellList.Remove(serverid);
            this.sellList.Clear();
            for (int i = 0; i < this.tempSellList.Count; i++)
            {
                this.sellList.Add(this.tempSellList[i]);
            }
            calculateGoldandSetLabel();
            this.checkSpeicalEquiment();
        }
    }

    /// <summary>
    /// Stops at the first selected item with level above 0 or grade 4 or higher and sets the flag;
    /// an empty selection, or one with no such item, clears it. For example, a grade 3, level 0
    /// item alone leaves the flag false.
    /// </summary>
    void checkSpeicalEquiment()
    {
        for (int i = 0; i < this.sellList.Count; i++)
        {
            InvenAccessoryModel mm = ServerData.myInvenAcceHash[long.Parse(this.sellList[i].ToString())] as InvenAccessoryModel;
            if (mm != null)
            {
                if (mm.level > 0 || mm.grade >= 4)
                {
                    this.isSpecial = true;
                    return;
                }
            }
        }
        this.isSpecial = false;
    }
    #endregion

    #region 버튼 액션
    /// <summary>
    /// The selection and flag are assigned to the parent before parent.sellClicked runs, so both
    /// are in place when it is called; the panel is then destroyed.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    public void sellclicked()
    {
        this.parent.sellList = this.sellList;
        this.parent.isSpecial = this.isSpecial;
        this.parent.sellClicked();
        this.close();
    }

    /// <summary>
    /// Unity's Destroy removes this panel's GameObject, including the grid buttons under it, at the
    /// end of the frame.
    /// </summary>
    public void close()
    {
        Destroy(this.gameObject);
    }
    /// <summary>
    /// Tab handlers switch the parent's filter and then close this panel, so the parent must
    /// rebuild the view for the new type.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void allClicked()
    {
        this.parent.allClicked();
        this.close();
    }
    [Beebyte.Obfuscator.SkipRename]
    void redClicked()
    {
        this.parent.redClicked();
        this.close();
    }
    [Beebyte.Obfuscator.SkipRename]
    void blueClicked()
    {
        this.parent.blueClicked();
        this.close();
    }
    [Beebyte.Obfuscator.SkipRename]
    void yellowClicked()
    {
        this.parent.yellowClicked();
        this.close();
    }


    /// <summary>
    /// Forwards to the parent's slot expansion and closes this panel, as the tab handlers do.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void slotclicked()
    {
        this.parent.expansionSlotClicked();
        this.close();
    }
    /// <summary>
    /// Page handlers 1 to 5 each call the matching parent method and close this panel; the next
    /// panel receives the page number through init.
    /// </summary>
    [Beebyte.Obfuscator.SkipRename]
    void page1()
    {
        this.parent.page1();
        this.close();
    }

    [Beebyte.Obfuscator.SkipRename]
    void page2()
    {
        this.parent.page2();
        this.close();
    }

    [Beebyte.Obfuscator.SkipRename]
    void page3()
    {
        this.parent.page3();
        this.close();
    }

    [Beebyte.Obfuscator.SkipRename]
    void page4()
    {
        this.parent.page4();
        this.close();
    }

    [Beebyte.Obfuscator.SkipRename]
    void page5()
    {
        this.parent.page5();
        this.close();
    }
    #endregion 버튼 액션
}
