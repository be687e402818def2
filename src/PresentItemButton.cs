/*
 * Renders one present entry in the mail list and forwards its receive action. init reads a JSON
 * record, localizes the sender and message, and picks an atlas and sprite from the item id. It
 * also shortens long messages to two lines and shows either the remaining time or an unlimited
 * marker. The record's num is kept as the key for later requests. receiveClicked uses num and the
 * item name to call the owning MessageAddPanel, first checking for unit or accessory room for some
 * scroll and box items.
 */
using UnityEngine;
using EVNEREN;
using Newtonsoft.Json.Linq;
using Beebyte.Obfuscator;

public class PresentItemButton : MonoBehaviour {

	// local
	private UISprite itemSprite = null;
	private UILabel nameLabel = null;
	private UILabel msgLabel = null;
	private UILabel dateLabel = null;
	private UILabel countLabel = null;

	private string sendname;
	/// <summary>
	/// Present id from the record; it is the only value passed back to MessageAddPanel when
	/// receiving.
	/// </summary>
	private int num;

	// Presnet Item
	private string itemname = null;

	// property
	public MessageAddPanel parentGridPanel { get; set; }
	private GameObject newCheckObj;

	void Awake() {
		itemSprite = transform.FindChild("Sprite").GetComponent<UISprite>();
		nameLabel = transform.FindChild("ID").GetComponent<UILabel>();
		msgLabel = transform.FindChild("Contents").GetComponent<UILabel>();
		dateLabel = transform.FindChild("Date").GetComponent<UILabel>();
		countLabel = transform.FindChild("countLabel").GetComponent<UILabel>();
		newCheckObj = transform.FindChild("newCheck").gameObject;
	}

	public void init(MessageAddPanel msgParent, JToken result) {
		
		parentGridPanel = msgParent;
		
		num = result.Value<int>("num");

		sendname = Lang.getString(result.Value<string>("sendname"));
		string senddate = result.Value<string>("senddate");
		// Raw item id; both the sprite selection below and the routing in receiveClicked test
		// substrings of it.
		itemname = result.Value<string>("item");
		int itemamount = result.Value<int>("itemamount");
		long remainmils = result.Value<long>("remainmils");
		string msg_param1 = Lang.getString(result.Value<string>("msg_param1"));
		string msg_param1_original = result.Value<string>("msg_param1");
		string msg_param2 = Lang.getString (result.Value<string> ("msg_param2"));
		string msg_param3 = Lang.getString(result.Value<string>("msg_param3"));


		// For ids that start with C or L and contain S, the first parameter is replaced by the
		// localized shopName of the costume whose costume_id equals the raw value. The loop does
		// not stop at a match, so the last matching entry wins. If nothing matches, the plain
		// localized value stays.
		if (!string.IsNullOrEmpty(msg_param1_original)) {
			if (msg_param1_original.StartsWith("C") || msg_param1_original.StartsWith("L")) {
				if (msg_param1_original.Contains("S")) {
					for (int i = 0; i < ServerData.costumeList.size; i++) {
						if (ServerData.costumeList [i].costume_id.Equals (msg_param1_original)) {
							msg_param1 = Lang.getString (ServerData.costumeList [i].shopName);
						}
					}
				}
			}
		}

		string msg = LangFormatString.formatString(Lang.getString(result.Value<string>("msg")), new string[] {msg_param1, msg_param2, msg_param3});

		int permanence = result.Value<int>("permanence");

		countLabel.text = "x" + itemamount;

		string sprName = itemname;
		bool check = false;
		string unitId = null;

		// Ids that start with C or L and are neither CLEAR_TICKET nor contain POWDER are treated
		// as costumes when they contain S. Otherwise they are resolved through the unit table to a
		// prefab name. Every other id is used directly as the sprite name.
		if (!itemname.Equals ("CLEAR_TICKET")) {
			if (itemname.StartsWith ("C") || itemname.StartsWith ("L")) {
				if (!itemname.Contains ("POWDER")) {
					if (itemname.StartsWith ("C") || itemname.StartsWith ("L")) {
						if (itemname.Contains ("S")) {
							char charSplit = 'S';
							// Split cuts at every S, but only the part before the first S is kept.
							// For example, L12S3 gives the atlas key L12 while the sprite name
							// stays L12S3.
							string[] strArray = itemname.Split (charSplit);

							unitId = strArray [0];
							CCLog.Log ("original item name is : " + itemname + ", and unit id is : " + unitId);
							check = true;
						} else {
							// The hash lookup returns null for an unknown id; the item name then
							// stays as the sprite name.
							UnitBaseStatModel usm = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [itemname];
							if (usm != null)
								sprName = usm.prefabs;
						}
					} else {
						UnitBaseStatModel usm = (UnitBaseStatModel)ServerData.unitidGrade2UnitBaseStatModelHash [itemname];
						sprName = usm.prefabs;
					}
				}
			}
		}

		if (!check) {
			itemSprite.atlas = ServerData.changeStringToAtlas (sprName);
			itemSprite.spriteName = sprName;
		} else {
			itemSprite.atlas = ServerData.changeStringToAtlas (unitId);
			CCLog.Log ("costume sprite name is : " + itemSprite.atlas.ToString ());
			itemSprite.spriteName = itemname;
		}

		
		nameLabel.text = sendname;
		msgLabel.text = msg;

		// processedText is the text after the label has wrapped it, so counting newlines counts
		// the lines actually displayed.
		string mini_msg = msgLabel.processedText;

		string[] split_str = mini_msg.Split ('\n');
		int count = split_str.Length;

		// When there are three or more displayed lines, only the first two are kept and "..." is
		// appended; a message that wraps to four lines shows lines one and two plus the ellipsis.
		if (count > 2) {
			// temp is the same label object as msgLabel, not a copy. Its text is briefly set to
			// the second line alone so that line's width can be measured.
			UILabel temp = msgLabel;
			temp.text = split_str [1];

			float wid = temp.relativeSize.x;
			wid *= 18;

			//9펀트 짤림 확인
			if(wid > 470)
			{
				temp.lineWidth = 455;
			}

			msgLabel.text = split_str [0] + "\n" + temp.text + "...";
		}

		// A permanence of 0 gives a countdown from remainmils; any other value shows the unlimited
		// marker.
		if(permanence == 0)
			dateLabel.text = makeRemainDate(remainmils);
		else
			dateLabel.text = "[" + Lang.getString("CL00222") + " : ∞]";

		newCheckObj.SetActive (false);
	}

	/// <summary>
	/// Formats the remaining time with at most two units and truncates the rest. For example,
	/// 90,061,000 ms is 90,061 s, which is 1 day, 1 hour and 1 minute, and uses the days-and-hours
	/// form. 150,000 ms gives 0 days, 0 hours and 2 minutes, so only minutes are shown. Anything
	/// under 60 s shows 0 minutes.
	/// </summary>
	private string makeRemainDate(long mils) {

		string dateString = Lang.getString("CL00221");
		string hours = Lang.getString("CL00060");
		string minutes = Lang.getString("CL00061");

		string temp = Lang.getString ("CL00222");

		long seconds = mils / 1000;
		long days = seconds / 86400;
		long left_h = (seconds % 86400) / 3600;
		long left_m = ((seconds % 86400) % 3600) / 60;

		if(days > 0)
			temp += "[" + days +  dateString + " " + left_h + hours + "]";
		else if(left_h > 0)
			temp += "[" + left_h +  hours + " " + left_m + minutes + "]";
		else
			temp += "[" + left_m + minutes + "]";

		return temp;

	}


	/// <summary>
	/// Two kinds of item first ask the parent for room: UN_SCROLL items check isGetUnit(1), and BOX
	/// items naming ELITE, COMMON or APOSTLE check isGetAccessory(1). If the check fails, a toast
	/// is shown. Allowed and unchecked items follow the same route: CHO_UN_SCROLL and CHO_BOX send
	/// a selection request, and everything else is received directly.
	/// </summary>
	[SkipRename]
	void receiveClicked() {

		// The single & evaluates both sides; for plain bools this gives the same result as &&.
		bool isTransitionUnitBox = itemname.Contains ("BOX")
		                           & (itemname.Contains ("ELITE")
		                             || itemname.Contains ("COMMON")
		                             || itemname.Contains ("APOSTLE"));
		bool isTransUnitScroll = itemname.Contains("UN_SCROLL");
		bool isUpgradeUnitScroll = itemname.Contains("MIN1_MAX3_UN");
		// This flag only produces a log line; the routing below does not depend on it.
		if (isUpgradeUnitScroll) {
			CCLog.Log ("This is MIN1_MAX3_UNIT Scroll");
		}
		if (isTransUnitScroll || isTransitionUnitBox) {
			if ((isTransUnitScroll && parentGridPanel.isGetUnit(1)) || 
			    (isTransitionUnitBox && parentGridPanel.isGetAccessory(1))) {
				if (itemname.Contains ("CHO_UN_SCROLL")) {
					parentGridPanel.requestUnitSelectPresent (num);

					if(itemname.Contains ("TRAN_2LV_CHO_UN_SCROLL"))
						parentGridPanel.selectTransBox = true;
				}
				else if (itemname.Contains ("CHO_BOX")) {
					parentGridPanel.selectaccebox = true;
					parentGridPanel.requestUnitSelectPresent (num);
				}
				else {
					parentGridPanel.requestReceivePresent(num);
				}
			} else if (isTransUnitScroll) {
				ServerData.showToast (Lang.getString ("CL00589"), false);
			} else {
				ServerData.showToast (Lang.getString ("CL01342"), false);
			}
		} else {
			if (itemname.Contains ("CHO_UN_SCROLL")) {
				parentGridPanel.requestUnitSelectPresent (num);

				if(itemname.Contains ("TRAN_2LV_CHO_UN_SCROLL"))
					parentGridPanel.selectTransBox = true;
			}
			else if (itemname.Contains ("CHO_BOX")) {
				parentGridPanel.selectaccebox = true;
				parentGridPanel.requestUnitSelectPresent (num);
			}
			else {
				parentGridPanel.requestReceivePresent(num);
			}
		}
	}
}
