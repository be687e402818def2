/*
 * Draws one attendance day from a server JSON entry, after Awake has cached its widgets. It shows
 * a complete mark when getDay is past the day. When getDay equals the day, it adds the receive
 * effect prefab as a child. For example, with getDay 3, day 2 is complete, day 3 gets the effect,
 * and day 4 gets neither.
 */
using System;

using UnityEngine;

using Newtonsoft.Json.Linq;

using EVNEREN;

public class EventAttendanceButton : MonoBehaviour
{
    private UILabel dailyLabel;
    private UILabel nameLabel;
    private UISprite itemSprite;
    private GameObject completeObj;

    public void init(JToken result) 
    {
        int day = result.Value<int>("day");
        int getDay = result.Value<int>("getDay");
        int rewardCount = result.Value<int>("rewardcount");
        String reward = result.Value<String>("reward");
        String rewardName = Lang.getString(result.Value<String>("rewardname"));
        dailyLabel.text = LangFormatString.formatString(Lang.getString("CL00369"), new String[] { day.ToString() });
        // The name and count go on two lines; for example, rewardcount 5 shows the name above
        // "x5".
        nameLabel.text = rewardName + "\nx" + rewardCount;
        itemSprite.atlas = ServerData.changeStringToAtlas(reward);
        itemSprite.spriteName = reward;

        if (getDay > day)
        {
            completeObj.SetActive(true);
        }
        else
        {
            completeObj.SetActive(false);
        }

        // Each init call adds a new effect child, so calling it twice for the same day leaves two
        // effects.
        if (getDay == day)
        {
            GameObject rewardEffect = NGUITools.AddChild(gameObject, ResourceFactory.Load("prefabs/Attendance/attendancereceivePrefab") as GameObject) as GameObject;
        }
    }

    void Awake()
    {
        dailyLabel = transform.FindChild("dailyLabel").GetComponent<UILabel>();
        nameLabel = transform.FindChild("nameLabel").GetComponent<UILabel>();
        itemSprite = transform.FindChild("itemSprite").GetComponent<UISprite>();
        completeObj = transform.FindChild("CompleteReward").gameObject;
    }
}
