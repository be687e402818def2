//==============================================
//
// AttendanceWeekItme group to show attendance checking
//
//==============================================

using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;


public class AttendanceWeekItemButton : MonoBehaviour {

	private GameObject receivedPrefab = null;
	
	private GameObject completeReward = null;
	/// <summary>
	/// Kept so that the receive marker is added at most once and only toggled on later init calls,
	/// because these buttons are reused when the week changes.
	/// </summary>
	private GameObject showReceiveObj = null;
	private UISprite itemSprite = null;
	private UILabel dailyLabel = null;
	private UILabel countLabel = null;
	private UILabel nameLabel = null;
	private bool isShowReceive = false;
	private GameObject bgSprite = null;
	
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
	/// Creates the marker the first time it is needed, then shows or hides it to match
	/// isShowReceive.
	/// </summary>
	void showReceive() {
		if (isShowReceive && showReceiveObj == null) {
			showReceiveObj = NGUITools.AddChild(gameObject, receivedPrefab);
		}
		
		if (showReceiveObj != null) {
			showReceiveObj.SetActive(isShowReceive);	
		}
	}

	/// <summary>
	/// langVal is the index of the week's first entry and is used to build the day label key: day 8
	/// with langVal 7 gives 23 + 8 - 7 = 24, so the key is CL02024.
	/// </summary>
	public void init(JToken result, int day, int langVal) {
		if (result != null) {
			string item = result.Value<string>("item");
			int daily = result.Value<int>("day");
			int count = result.Value<int>("amount");
			string nameStr = Lang.getString(result.Value<string>("itemname"));
			
			itemSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(item);
			itemSprite.spriteName = item;
			
			dailyLabel.text = Lang.getString("CL020"+(23 + daily - langVal));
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
			
			// Past and current days are dimmed grey with the background shown, and only the
			// current day hides the completed mark and shows the receive marker. Future days clear
			// the flag, which matters because a reused button may still carry it from the previous
			// week.
			if (day >= daily) {
				bgSprite.gameObject.SetActive(true);
				dailyLabel.color = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1.0f);
				countLabel.color = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1.0f);
				isShowReceive = day == daily;
				completeReward.SetActive(!isShowReceive);
			}
			else {
				isShowReceive = false;
				bgSprite.gameObject.SetActive(false);
				dailyLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				countLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			
			showReceive();
		}
	}
}
