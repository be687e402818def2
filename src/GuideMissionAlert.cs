/*
 * A short-lived banner for the current guide mission. init removes any toast popup, writes the
 * mission title, writes a target line chosen by mission type with a "( progress / clearcount )"
 * suffix, and schedules its own destruction. Awake caches the labels, so init must come after it.
 * Every type has its own text key filled with clearcount, except STAGE_CLEAR, which uses a stage
 * label built from clearcondition.
 */
using UnityEngine;
using EVNEREN;

public class GuideMissionAlert : MonoBehaviour {

	private UILabel missionLabel = null;

	private UILabel targetLabel = null;

	void Awake(){
		missionLabel = transform.FindChild ("LabelPanel").FindChild ("MissionLabel").GetComponent<UILabel> ();
		targetLabel = transform.FindChild ("LabelPanel").FindChild ("TargetInfoLabel").GetComponent<UILabel> ();
	}

	public void init(){

		CCLog.Log ("start init guide mission alert");

		// An existing toast under the PopUp object is destroyed before the banner shows.
		Transform trans = GameObject.Find ("PopUp").transform.FindChild ("toastPopup");

		if (trans != null) {
			NGUITools.Destroy (trans.gameObject);
		}

		// With no guideModel both labels keep their prefab text, but the banner is still destroyed
		// after the delay below.
		if (ServerData.guideModel != null) {
			CCLog.Log ("start check model " + ServerData.guideModel.currentType );
			missionLabel.text = LangFormatString.formatString (Lang.getString ("CL01751", false),new string[]{
				ServerData.guideModel.title
			});

			// Each branch appends the raw counts: with progress 2 and clearcount 5 the line ends
			// in "( 2 / 5 )". A type not listed here leaves the target label unchanged.
			if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.BLACKMARKET_PURCHASE) {
				targetLabel.text = LangFormatString.formatString (Lang.getString ("CL01743", false), new string[]{
					ServerData.guideModel.clearcount.ToString ()
				}) +"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";

			} else if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.DAILY_STAGE_CLEAR ) {
				targetLabel.text = LangFormatString.formatString (Lang.getString ("CL01744", false), new string[]{
					ServerData.guideModel.clearcount.ToString ()
				})+"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";
				
			} else if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.PVP_JOIN ) {
				targetLabel.text = LangFormatString.formatString (Lang.getString ("CL01745", false), new string[]{
					ServerData.guideModel.clearcount.ToString ()
				}) +"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";
				
			} else if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.RAID_JOIN ) {
				targetLabel.text = LangFormatString.formatString (Lang.getString ("CL01746", false), new string[]{
					ServerData.guideModel.clearcount.ToString ()
				}) +"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";
				
			} else if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.STAGE_CLEAR ) {
				// clearcondition holds the stage as major*100+minor, so 305 gives "3-5" and 1210
				// gives "12-10".
				string stageLevel = (ServerData.guideModel.clearcondition/100).ToString() + "-" + ( ServerData.guideModel.clearcondition % 100).ToString();
				
				targetLabel.text = LangFormatString.formatString (Lang.getString ("CL01748", false), new string[]{
					stageLevel
				})+"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";
				
			} else if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.TOWER_CLEAR ) {
				targetLabel.text = LangFormatString.formatString (Lang.getString ("CL01747", false), new string[]{
					ServerData.guideModel.clearcount.ToString ()
				})+"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";
				
			} else if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.STAGE_KILL )  {
				targetLabel.text = LangFormatString.formatString (Lang.getString ("TN20183", false), new string[]{
					ServerData.guideModel.clearcount.ToString ()
				})+"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";
				
			} else if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.PVP_TRY )  {
				targetLabel.text = LangFormatString.formatString (Lang.getString ("TN20182", false), new string[]{
					ServerData.guideModel.clearcount.ToString ()
				})+"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";
				
			} else if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.UNIT_TRADE )  {
				targetLabel.text = LangFormatString.formatString (Lang.getString ("TN20179", false), new string[]{
					ServerData.guideModel.clearcount.ToString ()
				})+"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";
				
			} else if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.EQUIPMENT_LEVELUP )  {
				targetLabel.text = LangFormatString.formatString (Lang.getString ("TE10005", false), new string[]{
					ServerData.guideModel.clearcount.ToString ()
				})+"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";
				
			} else if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.RAID_KILL )  {
				targetLabel.text = LangFormatString.formatString (Lang.getString ("TR10024", false), new string[]{
					ServerData.guideModel.clearcount.ToString ()
				})+"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";
				
			} else if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.UNIT_UPGRADE )  {
				targetLabel.text = LangFormatString.formatString (Lang.getString ("TN20181", false), new string[]{
					ServerData.guideModel.clearcount.ToString ()
				})+"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";
				
			} else if (ServerData.guideModel.currentType == GuideMissionModel.TYPE.ACC_UPGRADE )  {
				targetLabel.text = LangFormatString.formatString (Lang.getString ("TE10001", false), new string[]{
					ServerData.guideModel.clearcount.ToString ()
				})+"( "+ServerData.guideModel.progress+" / "+ServerData.guideModel.clearcount+" )";
				
			} 
		}

		// The delay is 3 seconds multiplied by Time.timeScale: at timeScale 2 it is 6, and at 0 it
		// is zero.
		Destroy (gameObject,3f * Time.timeScale);
	}
}
