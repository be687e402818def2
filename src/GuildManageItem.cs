/*
 * A member row in the guild management list. init builds a UnitCommonModel from the member JToken,
 * copies the member fields, and shows the leader sprite, "Lv.<level> <name>", the time since the
 * last update, a special bonus marker and the attendance mark. It then picks the action buttons
 * from the FUNC_TYPE and the member's grade. Each button handler passes the stored uid to the
 * matching GuildManagementManager method.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using EVNEREN;

public class GuildManageItem : MonoBehaviour {

	private GuildManagementManager manager;
	private GuildManagementManager.FUNC_TYPE currentType;

	private UISprite unitSprite;
	private UILabel nameLabel;
	private UILabel timeLabel;
	private GameObject appointmentButton;
	private GameObject exileButton;
	private GameObject dismissalButton;
	private GameObject commissionButton;

	private string uid;
	private int level;
    private string name;
	private int upddate;
	private string leaderid;
	private int grade;
	private bool attendanceComplete = false;

	private string costumeid;

	private GameObject attendanceCheck;

	//특수 보너스 존재 여부 Sprite Object가 있다.
	private GameObject specialAddSpriteObj;

	/// <summary>
	/// Built in init from the whole member JToken with the arguments false and 0.
	/// </summary>
	public UnitCommonModel common { get; set; }


	[Beebyte.Obfuscator.SkipRename]
	private void appointment() {
		manager.appointment(uid);
	}

	[Beebyte.Obfuscator.SkipRename]
	private void commission() {
		manager.commission(uid);
	}

	[Beebyte.Obfuscator.SkipRename]
	private void exile() {
		manager.exile(uid);
	}

	[Beebyte.Obfuscator.SkipRename]
	private void dismissal() {
		manager.dismissal(uid);
	}

	public void init(GuildManagementManager.FUNC_TYPE currentType, JToken result, GuildManagementManager manager) {

		JToken m_k = result;

		common = new UnitCommonModel ();
		common.setUnitInfo (m_k,false,0);
		

		this.manager = manager;
		this.currentType = currentType;

		uid = result.Value<string>("uid");
		level = result.Value<int>("level");
		name = result.Value<string>("name");
		upddate = result.Value<int>("upddate");
		leaderid = result.Value<string> ("leaderid");
		grade = result.Value<int>("grade");
		costumeid = result.Value<string> ("costume");
		attendanceComplete = result.Value<bool>("attendanceComplete");

		UnitBaseStatModel unit = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash [leaderid] as UnitBaseStatModel;

		if ( unit != null ) {

			unitSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(unit.prefabs);
			unitSprite.spriteName = (string.IsNullOrEmpty(costumeid)) ? unit.prefabs : costumeid;
		}

		nameLabel.text = "Lv."+level+" "+name;

		// upddate is bucketed and truncated by integer division. Below 3600 it is shown in units
		// of 60 (150 gives 2). Below 86400 it is shown in units of 3600 (7300 gives 2). Otherwise
		// it is shown in units of 86400 (200000 gives 2). Each range has its own format string.
		if (upddate < 3600) {
			int min = upddate / 60;
			timeLabel.text = LangFormatString.formatString( Lang.getString ("CL00141"), new string[]{min.ToString()});

		} else if (upddate < 86400) {
			int hour = upddate / 3600;
			timeLabel.text = LangFormatString.formatString( Lang.getString ("CL00142"), new string[]{hour.ToString()});
		} else {
			int day = upddate / 86400;
			timeLabel.text = LangFormatString.formatString( Lang.getString ("CL00143"), new string[]{day.ToString()});
		}

		// The marker appears only when the leader unit was found and its apo_buf1 is non-empty.
		if (unit != null && !string.IsNullOrEmpty(unit.apo_buf1)) {
			specialAddSpriteObj.gameObject.SetActive(true);
		} else {
			specialAddSpriteObj.gameObject.SetActive(false);
		}

		// In MASTER mode the only action is to commission the member.
		if ( currentType == GuildManagementManager.FUNC_TYPE.MASTER ) {
			commissionButton.SetActive(true);
			appointmentButton.SetActive(false);
			exileButton.SetActive(false);
			dismissalButton.SetActive(false);
		} else if ( currentType == GuildManagementManager.FUNC_TYPE.MANAGE ) {
			commissionButton.SetActive(false);

			if ( grade == 1 ) {
				appointmentButton.SetActive(false);
				exileButton.SetActive(true);
				dismissalButton.SetActive(true);
			} else {
				appointmentButton.SetActive(true);
				exileButton.SetActive(true);
				dismissalButton.SetActive(false);
			}
		}

		// The attendance mark follows the server's "attendanceComplete" flag, hidden when it is
		// false.
		attendanceCheck.SetActive (attendanceComplete);

	}

	/// <summary>
	/// Caches the children that init toggles; DisciplesBG is found with a single slash-separated
	/// path.
	/// </summary>
	void Awake() {
		unitSprite = transform.FindChild("spriteBGPanel").FindChild("unitSprite").GetComponent<UISprite>();
		nameLabel = transform.FindChild("labelPanel").FindChild("nameLabel").GetComponent<UILabel>();
		timeLabel = transform.FindChild("labelPanel").FindChild("timeLabel").GetComponent<UILabel>();
		appointmentButton = transform.FindChild("buttonPanel").FindChild("appointmentButton").gameObject;
		exileButton = transform.FindChild("buttonPanel").FindChild("exileButton").gameObject;
		dismissalButton = transform.FindChild("buttonPanel").FindChild("dismissalButton").gameObject;
		commissionButton = transform.FindChild("buttonPanel").FindChild("commissionButton").gameObject;
		specialAddSpriteObj = transform.FindChild("spriteBGPanel/DisciplesBG").gameObject;
		attendanceCheck = transform.FindChild("attendancePaenl").gameObject;
	}
}
