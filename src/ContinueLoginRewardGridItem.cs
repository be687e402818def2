/*
 * Shows one day's cell with up to three reward slots. Awake looks up the child widgets by fixed
 * names, so init must run after Awake, which Unity calls first when the object is created or
 * activated. init fills each slot from a LOGINDATA value and hides any slot that has no item. It
 * then marks the day against the current login day. The cell for today shows its reward effect
 * after a short delay, and earlier days show the complete marker.
 */
using System;
using System.Collections;

using UnityEngine;

using EVNEREN;

public class ContinueLoginRewardGridItem : MonoBehaviour
{
    private String serverId;
    private int rewardDay;

    private ContinuousLoginRewardDialog parentDialog;

    private GameObject rewardItem1;
    private GameObject rewardItem2;
    private GameObject rewardItem3;

    /// <summary>
    /// Complete marker: shown for days before the current day, hidden for later days, and hidden by
    /// the delayed coroutine on today's cell.
    /// </summary>
    private GameObject completeObj;

    private GameObject rewardEffect;

    private UISprite itemSprite1;
    private UISprite itemFrame1;
    private UILabel itemCountLabel1;
    private UISprite itemSprite2;
    private UISprite itemFrame2;
    private UILabel itemCountLabel2;
    private UISprite itemSprite3;
    private UISprite itemFrame3;
    private UILabel itemCountLabel3;
    private UILabel continueDayLabel;
    /// <summary>
    /// True only when the data's day equals the currentDay passed to init.
    /// </summary>
    private bool isTodayReward;

    /// <summary>
    /// Every lookup uses a fixed child name. If a child is renamed, FindChild returns null and the
    /// following .gameObject or GetComponent call throws.
    /// </summary>
    void Awake()
    {
        Transform tran = transform;
        Transform rewardItemObj = tran.FindChild("RewardItem");

        completeObj = tran.FindChild("CompleteSprite").gameObject;
        rewardEffect = tran.FindChild("RewardEffect").gameObject;

        rewardItem1 = rewardItemObj.FindChild("rewardItemButton1").gameObject;
        rewardItem2 = rewardItemObj.FindChild("rewardItemButton2").gameObject;
        rewardItem3 = rewardItemObj.FindChild("rewardItemButton3").gameObject;
        // All three buttons share the same child layout (itemsprite, bg1, Value), so each slot
        // gets the same three widgets from its own button.
        itemSprite1 = rewardItem1.transform.FindChild("itemsprite").GetComponent<UISprite>();
        itemFrame1 = rewardItem1.transform.FindChild("bg1").GetComponent<UISprite>();
        itemCountLabel1 = rewardItem1.transform.FindChild("Value").GetComponent<UILabel>();
        itemSprite2 = rewardItem2.transform.FindChild("itemsprite").GetComponent<UISprite>();
        itemFrame2 = rewardItem2.transform.FindChild("bg1").GetComponent<UISprite>();
        itemCountLabel2 = rewardItem2.transform.FindChild("Value").GetComponent<UILabel>();
        itemSprite3 = rewardItem3.transform.FindChild("itemsprite").GetComponent<UISprite>();
        itemFrame3 = rewardItem3.transform.FindChild("bg1").GetComponent<UISprite>();
        itemCountLabel3 = rewardItem3.transform.FindChild("Value").GetComponent<UILabel>();
        continueDayLabel = tran.FindChild("LabelPanel").FindChild("day").GetComponent<UILabel>();
    }

    /// <summary>
    /// Sets up the cell from one day's data. For example, with currentDay 3: a day-3 cell starts
    /// the effect coroutine, a day-1 cell shows the complete marker, and a day-5 cell hides it.
    /// </summary>
    public void init(ContinuousLoginRewardDialog.LOGINDATA data, ContinuousLoginRewardDialog parentDlg, int currentDay)
    {
        parentDialog = parentDlg;

        if (data.day == currentDay)
        {
            isTodayReward = true;
        }
        else
        {
            isTodayReward = false;
        }

        rewardDay = data.day;
        String item1 = data.item1;
        String item2 = data.item2;
        String item3 = data.item3;
        int count1 = data.count1;
        int count2 = data.count2;
        int count3 = data.count3;

        // The day label is the localized format string filled with the reward day number.
        continueDayLabel.text = LangFormatString.formatString(Lang.getString("CL00369"), new String[] { rewardDay.ToString() });

        // A slot is filled only when its item string is non-null, non-empty and not the literal
        // text "null". Otherwise the whole button is deactivated. Nothing here turns a slot back
        // on, so a slot hidden by one init call stays hidden if init is called again.
        if (item1 != null && item1.Length > 0 && item1.CompareTo("null") != 0)
        {
            // The frame takes the same atlas as the icon, but only the icon's sprite name is
            // replaced. The frame keeps the sprite name set on the prefab.
            UIAtlas itemAtlas = ServerData.changeStringToAtlas(item1);
            itemSprite1.atlas = itemAtlas;
            itemFrame1.atlas = itemAtlas;
            itemSprite1.spriteName = item1;
            // The count shows with an X prefix; for example, count 5 shows "X5".
            itemCountLabel1.text = "X" + count1;
        }
        else
        {
            rewardItem1.SetActive(false);
        }

        if (item2 != null && item2.Length > 0 && item2.CompareTo("null") != 0)
        {
            UIAtlas itemAtlas = ServerData.changeStringToAtlas(item2);
            itemSprite2.atlas = itemAtlas;
            itemFrame2.atlas = itemAtlas;
            itemSprite2.spriteName = item2;
            itemCountLabel2.text = "X" + count2;
        }
        else
        {
            rewardItem2.SetActive(false);
        }

        if (item3 != null && item3.Length > 0 && item3.CompareTo("null") != 0)
        {
            UIAtlas itemAtlas = ServerData.changeStringToAtlas(item3);
            itemSprite3.atlas = itemAtlas;
            itemFrame3.atlas = itemAtlas;
            itemSprite3.spriteName = item3;
            itemCountLabel3.text = "X" + count3;
        }
        else
        {
            rewardItem3.SetActive(false);
        }

        // For today, completeObj is not changed right away; the coroutine hides it once the effect
        // appears.
        if (isTodayReward)
        {
            StartCoroutine(delayShowRewardEffect());
        }
        else
        {
            if (data.day < currentDay)
            {
                completeObj.SetActive(true);
            }
            else
            {
                completeObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Waits 0.4 seconds of scaled game time, then shows the effect and hides the complete marker.
    /// The coroutine stops if this object is disabled or destroyed first.
    /// </summary>
    IEnumerator delayShowRewardEffect()
    {
        yield return new WaitForSeconds(0.4f);
        rewardEffect.SetActive(true);
        completeObj.SetActive(false);
    }

}
