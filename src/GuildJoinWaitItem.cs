/*
 * A row in the list of guild join applicants. init copies the applicant's fields from a JToken and
 * shows their leader unit sprite, or the costume when one is set, with "Lv.<level> <name>". The
 * reject and admission handlers pass the stored uid to GuildManagementManager, and view opens a
 * friend detail dialog for that uid.
 */
using UnityEngine;
using System.Collections;
using Newtonsoft.Json.Linq;

public class GuildJoinWaitItem : MonoBehaviour {

	private GuildManagementManager manager;

	private UISprite unitSprite;
	private UILabel nameLabel;

	private string uid;
	private int level;
	private string userName;
	private int upddate;
	private string leaderid;
	private string costumeid;

	public void init(GuildManagementManager manager, JToken result) {
		this.manager = manager;


		uid = result.Value<string> ("uid");
		level = result.Value<int> ("level");
		userName = result.Value<string> ("name");
		upddate = result.Value<int> ("upddate");
		leaderid = result.Value<string> ("leaderid");
		costumeid = result.Value<string> ("costume");

		// The sprite is looked up by leaderid; if the entry is not a UnitBaseStatModel, the sprite
		// is left as the prefab had it.
		UnitBaseStatModel unit = EVNEREN.ServerData.unitidGrade2UnitBaseStatModelHash [leaderid] as UnitBaseStatModel;
		
		if ( unit != null ) {
			unitSprite.atlas = EVNEREN.ServerData.changeStringToAtlas(unit.prefabs);
			unitSprite.spriteName = (string.IsNullOrEmpty(costumeid)) ? unit.prefabs : costumeid;
		}

		nameLabel.text = "Lv."+level+" "+userName;
	}

	//가입 거절 처리
	[Beebyte.Obfuscator.SkipRename]
	private void reject() {
		manager.reject(uid);
	}

	//가입 승인 처리
	[Beebyte.Obfuscator.SkipRename]
	private void admission() {
		manager.admission(uid);
	}

	//친구 정보 보기
	[Beebyte.Obfuscator.SkipRename]
	private void view() {

		StartCoroutine( delayShowView() );
	}
	
	/// <summary>
	/// Fades in, waits 0.3 seconds, adds the friend detail dialog under "DialogPanel", initialises
	/// it with the uid and "STAGE", then fades out again.
	/// </summary>
	IEnumerator delayShowView()
	{

		EVNEREN.ServerData.dialogFadeIn (true, true);
		
		yield return new WaitForSeconds (0.3f);

		GameObject obj = EVNEREN.ServerData.add_NewDialog(
			GameObject.Find("DialogPanel"),
			ResourceFactory.Load("prefabs/FriendDialog/FriendDetailDialog") as GameObject
			,50f
			,new Vector3()
			);
		
		obj.GetComponent<FriendDetailDialog>().init(uid, "STAGE");

		EVNEREN.ServerData.dialogFadeIn (false, true);
		
	}

	/// <summary>
	/// Caches the child components that init writes to, so Awake has to run before init.
	/// </summary>
	void Awake() {
		unitSprite = transform.FindChild("spriteBGPanel").FindChild("unitSprite").GetComponent<UISprite>();
		nameLabel = transform.FindChild("labelPanel").FindChild("nameLabel").GetComponent<UILabel>();
	}
}
