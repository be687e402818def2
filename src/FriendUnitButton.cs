using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

/// <summary>
/// One friend in the friend-unit dialog before a stage: the friend's name and level and the hero
/// the friend lends. A tap selects it through the dialog, which keeps at most one selected; a tap
/// on the selected one clears the selection.
/// </summary>
public class FriendUnitButton : MonoBehaviour {
	public UISprite bgSprite;
	public UISprite selectSprite;
	public bool isselect;

	private FriendUnitDialog parent;
	private int index;

	private UILabel nameLabel;
	private UILabel levelLabel;
	private UISprite unitSprite;

	void Awake() {
		bgSprite = transform.FindChild("BGSprite").GetComponent<UISprite>();
		selectSprite = transform.FindChild("SelectButton").GetComponent<UISprite>();
		nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
		levelLabel = transform.FindChild("LevelLabel").GetComponent<UILabel>();
		unitSprite = transform.FindChild("UnitSprite").GetComponent<UISprite>();
	}

	/// <summary>
	/// entry is one friend of the "friendunitload" list: "name", "level" and the lent hero's "unitid"
	/// and "grade".
	/// </summary>
	public void init(JSONObject entry, FriendUnitDialog parent, int index) {
		this.parent = parent;
		this.index = index;
		JToken token = JToken.Parse(entry.ToString());
		nameLabel.text = token.Value<string>("name");
		levelLabel.text = "Lv." + token.Value<int>("level");
		string key = token.Value<string>("unitid") + token.Value<int>("grade");
		UnitBaseStatModel stat = ServerData.unitidGrade2UnitBaseStatModelHash[key] as UnitBaseStatModel;
		unitSprite.atlas = ServerData.changeStringToAtlas(key);
		unitSprite.spriteName = stat != null ? stat.prefabs : key;
		bgSprite.spriteName = "friend_window";
		selectSprite.spriteName = "button_1";
		isselect = false;
	}

	[Beebyte.Obfuscator.SkipRename]
	void clicked() {
		if (isselect) {
			parent.friendNonSelect();
		} else {
			parent.friendSelect(index);
		}
	}
}
