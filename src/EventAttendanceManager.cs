using UnityEngine;
using Newtonsoft.Json.Linq;

/// <summary>
/// The attendance event popup: one EventAttendanceButton per day of the event's list, with the days
/// received marked and today's reward shown as received.
/// </summary>
public class EventAttendanceManager : MonoBehaviour {
	private UIGrid grid;

	void Awake() {
		grid = transform.FindChild("GridPanel/Grid").GetComponent<UIGrid>();
	}

	public void init(JArray list) {
		EVNEREN.ServerData.deleteItem(grid.gameObject);
		GameObject prefab = ResourceFactory.Load("prefabs/Attendance/eventAttendanceButton") as GameObject;
		for (int i = 0; list != null && i < list.Count; i++) {
			NGUITools.AddChild(grid.gameObject, prefab).GetComponent<EventAttendanceButton>().init(list[i]);
		}
		grid.Reposition();
		DialogPopUpAnimation.scaleUpDialog(gameObject, true, false);
	}

	[Beebyte.Obfuscator.SkipRename]
	void close() {
		Destroy(gameObject);
	}
}
