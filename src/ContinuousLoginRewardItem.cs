/*
 * Shows one day tile in the continuous-login dialog's reward row. Awake caches child widgets by
 * name, and init then draws the tile from a LOGINDATA value. Unit rewards get a star sprite from
 * their unit model, and item rewards get a name or count label. Today's tile turns its effect on
 * immediately, and earlier days show the complete mark. delayShowRewardEffect raises the panel's
 * sorting order for two seconds and shows the effect after 0.4 seconds.
 */
using System;
using System.Collections;

using UnityEngine;

using EVNEREN;

public class ContinuousLoginRewardItem : MonoBehaviour
{
    private String serverId;
    private int rewardDay;

    private ContinuousLoginRewardDialog parentDialog;

    private GameObject rewardItem1;

    private GameObject completeObj;

    private GameObject completeEffectObj;
    private UISprite itemSprite1;
    private UISprite startSprite;
    private UILabel itemCountLabel1;
    private UILabel continueDayLabel;

    private bool isTodayReward;

    private bool isShowCompleteEffect;

    void Awake()
    {
        Transform tran = transform;
        Transform rewardItemObj = tran.FindChild("RewardItem");

        completeEffectObj = tran.FindChild("CompleteEffect").gameObject;
        completeObj = tran.FindChild("completeMark").gameObject;

        itemSprite1 = rewardItemObj.FindChild("itemsprite").GetComponent<UISprite>();
        startSprite = rewardItemObj.FindChild("starSprite").GetComponent<UISprite>();
        itemCountLabel1 = tran.FindChild("LabelPanel").FindChild("rewardLabel").GetComponent<UILabel>();
        continueDayLabel = tran.FindChild("LabelPanel").FindChild("dayLabel").GetComponent<UILabel>();
    }

    /// <summary>
    /// Example with currentDay 3: a day-3 tile shows the effect, a day-2 tile the complete mark,
    /// and a day-5 tile neither. When the dialog passes 8, every day below 8 shows as complete.
    /// </summary>
    public void init(ContinuousLoginRewardDialog.LOGINDATA data, ContinuousLoginRewardDialog parentDlg, int currentDay, bool isShowCompleteEffect)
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

        this.isShowCompleteEffect = isShowCompleteEffect;

        rewardDay = data.day;
        String item1 = data.item1;
        int count1 = data.count1;

        // Day 8 is the weekly entry and is labelled with the week number; other days use the
        // day-number format.
        if (rewardDay == 8)
        {
            continueDayLabel.text = LangFormatString.formatString(Lang.getString("CL01314"), new String[] { data.week.ToString() });
        }
        else
        {
            continueDayLabel.text = LangFormatString.formatString(Lang.getString("CL00369"), new String[] { rewardDay.ToString() });
        }

        String path = null;

        // Any ID starting with "C", except "CLEAR_TICKET", is treated as a unit and must be in the
        // unit table. The icon uses the model's prefab name rather than the reward ID.
        if ((item1.StartsWith("C")) && item1.CompareTo("CLEAR_TICKET") != 0)
        {
            UnitBaseStatModel unitModel = ServerData.unitidGrade2UnitBaseStatModelHash[item1] as UnitBaseStatModel;
            path = unitModel.prefabs;
            itemCountLabel1.text = String.Empty;

            startSprite.gameObject.SetActive(true);
            // The star sprite name is maxGrade + "Star" + the ID's last character; for example,
            // maxGrade 6 and an ID ending in 4 give "6Star4".
            startSprite.spriteName = unitModel.maxGrade + "Star" + item1.Substring(item1.Length - 1);
            UIAtlas itemAtlas = ServerData.changeStringToAtlas(path);
            itemSprite1.atlas = itemAtlas;
            itemSprite1.spriteName = path;
            itemSprite1.transform.localScale = new Vector3(1.21f, 1.21f, 1f);
        }
        else
        {
            BaseItemModel itemModel = ServerData.itemId2BaseItemModelHash[item1] as BaseItemModel;
            path = item1;

            // A single item shows the model's itemName as stored, without a Lang lookup. Larger
            // counts show as "X" plus the count, such as "X10".
            if (count1 == 1)
            {
                itemCountLabel1.text = itemModel.itemName;
            }
            else
            {
                itemCountLabel1.text = "X" + count1;
            }

            startSprite.gameObject.SetActive(false);
            UIAtlas itemAtlas = ServerData.changeStringToAtlas(path);
            itemSprite1.atlas = itemAtlas;
            itemSprite1.spriteName = path;
        }

        if (isTodayReward)
        {
            completeEffectObj.SetActive(true);
            completeObj.SetActive(false);
            
        }
        else
        {
            completeEffectObj.SetActive(false);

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
    /// Puts the panel back to sorting order 0 two seconds after delayShowRewardEffect raised it.
    /// </summary>
    IEnumerator delay() 
    {
        yield return new WaitForSeconds(2.0f);
        gameObject.GetComponent<UIPanel>().sortingOrder = 0;
    }
    /// <summary>
    /// Raises the panel's sorting order to 2 immediately and starts the two-second reset, then
    /// shows the effect after 0.4 seconds. It needs a UIPanel on this same object.
    /// </summary>
    public IEnumerator delayShowRewardEffect()
    {
        gameObject.GetComponent<UIPanel>().sortingOrder = 2;
        StartCoroutine(delay());
        yield return new WaitForSeconds(0.4f);
        completeEffectObj.SetActive(true);

    }

}
