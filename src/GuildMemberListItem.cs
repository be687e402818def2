/*
 * Renders one row of the guild member list from a member JSON token and routes its two buttons.
 * init builds a UnitCommonModel, picks the portrait and formats the last-update time. It also
 * marks special-growth units, sets the grade title and chooses between the attendance button and
 * the profile button. Attendance clicks go to GuildInfoManager.checkAttendance; profile clicks
 * open a friend detail dialog for the stored uid after a short fade.
 */
using UnityEngine;
using System.Collections;
using EVNEREN;
using Beebyte.Obfuscator;
using Newtonsoft.Json.Linq;

public class GuildMemberListItem : MonoBehaviour {
	/// <summary>
	/// Unit data parsed from the same token that init receives.
	/// </summary>
	public UnitCommonModel common { get; set; }
	
	private GuildInfoManager manager;
	
	private UISprite unitSprite;
	
	private UILabel nameLabel, timeLabel;
	
	private GameObject attendanceButton, userInfoButton;
	
	//특수성장
	private GameObject specialAddSpriteObj;
	
	private UILabel gradeLabel;
	
	private GameObject attendancePaenl;
	
	/// <summary>
	/// Member id kept for the profile dialog opened by delayShowUserinfo.
	/// </summary>
	private string uid;
	
	public void init(JToken result, GuildInfoManager manager) {
		JToken token = result;
		common = new UnitCommonModel();
		common.setUnitInfo(token);
		this.manager = manager;
		
		string unitId = result.Value<string>("leaderid");
		string costume = result.Value<string>("costume");
		int grade = result.Value<int>("grade");
		uid = result.Value<string>("uid");
		
		// The completed-attendance panel simply mirrors the attendanceComplete flag.
		attendancePaenl.SetActive(result.Value<bool>("attendanceComplete"));
		
		UnitBaseStatModel unitModel = ServerData.unitidGrade2UnitBaseStatModelHash[unitId] as UnitBaseStatModel;
		
		if(unitModel != null) {
			string imageString = null;
			
			// A costume sprite name overrides the unit's default prefab sprite; the atlas is still
			// chosen from the unit id.
			if(costume != null)
				imageString = costume;
			else
				imageString = unitModel.prefabs;
			
			unitSprite.atlas = ServerData.changeStringToAtlas(unitId);
			unitSprite.spriteName = imageString;
		}
		
		nameLabel.text = "Lv."+result.Value<string>("level")+" "+result.Value<string>("name");
		
		// Treated as elapsed seconds. Under 86400 it shows whole hours, so 7200 gives 2; otherwise
		// it shows whole days, so 200000 gives 2.
		long time = result.Value<long>("upddate");
		
		if(time < 86400) {
			int hour = (int) (time/3600);
			timeLabel.text = LangFormatString.formatString(Lang.getString("CL00142"), new string[] { hour.ToString() });
		} else {
			int day = (int) (time/(3600*24));
			timeLabel.text = LangFormatString.formatString(Lang.getString("CL00143"), new string[] { day.ToString() });
		}
		
		// The special-growth background shows only for a known unit whose apo_buf1 is non-empty.
		if(unitModel != null && !string.IsNullOrEmpty(unitModel.apo_buf1)) {
			specialAddSpriteObj.gameObject.SetActive(true);
		} else {
			specialAddSpriteObj.gameObject.SetActive(false);
		}
		
		bool attendance = result.Value<bool>("attendance");
		
		// When attendance is true, the attendance button replaces the profile button. Otherwise
		// the profile button shows; on the player's own row its UIButtonMessage is disabled and a
		// disabled sprite is overlaid, so that row cannot open a profile.
		if(attendance) {
			attendanceButton.SetActive(true);
			userInfoButton.SetActive(false);
		} else {
			if(result.Value<string>("uid").CompareTo(ServerData.uid) == 0) {
				attendanceButton.SetActive(false);
        userInfoButton.SetActive(true);
        userInfoButton.GetComponent<UIButtonMessage>().enabled = false;
        userInfoButton.transform.FindChild("DisableSprite").gameObject.SetActive (true);
			
			} else {
				attendanceButton.SetActive(false);
				userInfoButton.SetActive(true);
			}
		}
		
		// Only grades 0 and 1 get a title; every other grade leaves the label empty.
		if(grade == 0) {
			gradeLabel.text = Lang.getString("CL01645");
		} else if(grade == 1){
			gradeLabel.text = Lang.getString("CL01885");
		} else {
			gradeLabel.text = string.Empty;
		}
	}
	
	[SkipRename]
	private void attendance() {		
		manager.checkAttendance();
	}
	
	[SkipRename]
	private void userinfo() {
		StartCoroutine(delayShowUserinfo());
	}
	
	/// <summary>
	/// Fades the dialog layer in and waits 0.3 seconds. It then adds the friend detail dialog under
	/// the object named DialogPanel and fades back out.
	/// </summary>
	private IEnumerator delayShowUserinfo() {
		ServerData.dialogFadeIn(true, true);
    
		yield return new WaitForSeconds(0.3f);
    
		GameObject obj = ServerData.add_NewDialog(GameObject.Find("DialogPanel"), ResourceFactory.Load("prefabs/FriendDialog/FriendDetailDialog") as GameObject, 50);
		obj.GetComponent<FriendDetailDialog>().init(uid, "STAGE");
	
		ServerData.dialogFadeIn(false, true);
	}
	
	/// <summary>
	/// Child names, including the attendancePaenl spelling, must match the prefab hierarchy
	/// exactly.
	/// </summary>
	void Awake () {
		unitSprite = transform.FindChild("unitSprite").GetComponent<UISprite>();
		nameLabel = transform.FindChild("nameLabel").GetComponent<UILabel>();
		timeLabel = transform.FindChild("timeLabel").GetComponent<UILabel>();
		
		attendanceButton = transform.FindChild("attendanceButton").gameObject;
		userInfoButton = transform.FindChild("userInfoButton").gameObject;
		
		gradeLabel = transform.FindChild("GuildMasterPanel").FindChild("guildMasterLabel").GetComponent<UILabel>();
		
		attendancePaenl = transform.FindChild("attendancePaenl").gameObject;
		
		//특수성장
		specialAddSpriteObj = transform.FindChild("SpriteBGPanel/DisciplesBG").gameObject;
	}
}
