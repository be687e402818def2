//==============================================
//
// AttendanceItme group to show attendance checking
//
//==============================================

using UnityEngine;
using EVNEREN;
using Newtonsoft.Json.Linq;


public class AttendItemButton : MonoBehaviour {
	
	/// <summary>
	/// Loaded in Awake from its asset bundle through ResourceFactory.Load; showReceive adds it as a
	/// child.
	/// </summary>
	private GameObject receivedPrefab = null;
	
	private GameObject completeReward = null;
	private UISprite itemSprite = null;
	private UILabel dailyLabel = null;
	private UILabel countLabel = null;
	private UILabel nameLabel = null;
	private bool isShowReceive = false;
	private GameObject bgSprite = null;
	
	/// <summary>
	/// Looks up children by fixed names, so the prefab must contain CompleteReward,
	/// item/itemSprite, dailyLabel, countLabel, nameLabel and bgSprite, or these calls throw.
	/// </summary>
	void Awake () {
		receivedPrefab = ResourceFactory.Load("prefabs/Attendance/attendancereceivePrefab") as GameObject;
		completeReward = transform.FindChild("CompleteReward").gameObject;
		itemSprite = transform.FindChild("item").FindChild("itemSprite").GetComponent<UISprite>();
		dailyLabel = transform.FindChild("dailyLabel").GetComponent<UILabel>();
		countLabel = transform.FindChild("countLabel").GetComponent<UILabel>();
		nameLabel = transform.FindChild("nameLabel").GetComponent<UILabel>();
		bgSprite = transform.FindChild("bgSprite").gameObject;
	}

	/// <summary>
	/// Adds a fresh receive marker every time it runs while the flag is set, and keeps no reference
	/// to the instance it adds.
	/// </summary>
	public void showReceive() {
		if (isShowReceive) {
			NGUITools.AddChild(gameObject, receivedPrefab);
		}
	}

	/// <summary>
	/// Fills one day cell, where day is the player's attendance count. Example: with day 5, the
	/// cell for day 3 is dimmed grey with its background shown; the cell for day 5 is dimmed too,
	/// gets the receive marker and hides its completed mark; the cell for day 9 keeps white labels.
	/// </summary>
	public void init(JToken result, int day) {
		if (result != null) {
			string item = result.Value<string>("item");
			int daily = result.Value<int>("day");
			int count = result.Value<int>("amount");
			string nameStr = Lang.getString(result.Value<string>("itemname"));

			itemSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(item);
			itemSprite.spriteName = item;
			
			dailyLabel.text = daily.ToString();
			// A nonempty localized name replaces the count; otherwise an amount of 3 shows as x3.
			if (nameStr != null && nameStr.Length > 0) {
				countLabel.text = string.Empty;
				nameLabel.text = nameStr;
			}
			else {
				countLabel.text = "x"+count;
				nameLabel.text = string.Empty;
			}
			
			if (result.Value<int>("check") == 0) {
				completeReward.SetActive(false);
			}
			else {
				completeReward.SetActive(true);
			}
			
			if (day >= daily) {
				bgSprite.gameObject.SetActive(true);
				dailyLabel.color = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1.0f);
				countLabel.color = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1.0f);
				if (day == daily){
					isShowReceive = true;
					completeReward.SetActive(false);
					showReceive();
				}
			}
			else {
				bgSprite.gameObject.SetActive(false);
				dailyLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				countLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
		}
	}
}
